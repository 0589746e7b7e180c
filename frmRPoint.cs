/*
 * 復元ポイントの選択画面（mnuRPoint_Click から開く）。データを閉じたときに getRPointFolder の下へ
 * 「データ名__yyMMdd」として作られた、開いているデータの復元ポイントを新しい順に並べる。
 * 選んで確かめたら selectedfile にそのファイルを置いて OK で閉じる。
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmRPoint : Form
    {
        /// <summary>選ばれた復元ポイントのデータファイル</summary>
        public string selectedfile = "";
        private List<string> files = new List<string>();

        public frmRPoint()
        {
            InitializeComponent();
            string name = Path.GetFileNameWithoutExtension(M10.m10d.DataName);
            // Only folders whose names begin with the open data's name followed by two underscores
            // are listed.
            string[] dirs = Directory.GetDirectories(M10.m10d.getRPointFolder(), name + "__*");
            // Sorting and then reversing puts the highest folder names first, which with the date
            // suffix means the newest point comes first.
            Array.Sort(dirs);
            Array.Reverse(dirs);
            foreach (string d in dirs)
            {
                string f = Path.Combine(d, name + M10data.DataEXT);
                // A folder without the data file is skipped before anything is added. This keeps
                // files and the list items index-aligned, and btnOK_Click relies on that.
                if (!File.Exists(f)) continue;
                files.Add(f);
                // The entry shows the file's last write time, not the date in the folder name.
                lstPoint.Items.Add(File.GetLastWriteTime(f).ToString("yyyy/MM/dd HH:mm") + " の状態");
            }
            if (files.Count == 0)
            {
                lblMsg.Text = "データ「" + name + "」の復元ポイントはありません。";
                btnOK.Enabled = false;
            }
            else lstPoint.SelectedIndex = 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A double-click with nothing selected, including on an empty list, does nothing.
            if (lstPoint.SelectedIndex < 0) return;
            if (M10.m10d.MsgBox(lstPoint.SelectedItem.ToString() + "に戻します。\n今のデータは置き換えられます。よろしいですか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            selectedfile = files[lstPoint.SelectedIndex];
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblMsg = new System.Windows.Forms.Label();
            this.lstPoint = new System.Windows.Forms.ListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.Location = new System.Drawing.Point(12, 12);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(336, 36);
            this.lblMsg.Text = "戻す時点を選んでください。復元ポイントはデータを閉じたときに作られます。";
            // 
            // lstPoint
            // 
            this.lstPoint.Location = new System.Drawing.Point(12, 52);
            this.lstPoint.Name = "lstPoint";
            this.lstPoint.Size = new System.Drawing.Size(336, 160);
            this.lstPoint.TabIndex = 0;
            this.lstPoint.DoubleClick += new System.EventHandler(this.btnOK_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(148, 224);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 29);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "戻す";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(252, 224);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 29);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            // 
            // frmRPoint
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 265);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.lstPoint);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRPoint";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "復元ポイント";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.ListBox lstPoint;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
