/*
 * データ削除画面（mnuDataDel_Click から開く）。データフォルダの家計簿データを一覧にし、選んだものを
 * 確かめてから DeleteDB で削除する（ごみ箱へ移すときは mode 1）。開いているデータは削除できない。
 * 削除は別の M10data で行う（DeleteDB は自分の接続を閉じるので、開いているデータに触れないように）。
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmDataDel : Form
    {
        public frmDataDel()
        {
            InitializeComponent();
            foreach (string f in Directory.GetFiles(M10.m10d.DataFolder, "*" + M10data.DataEXT))
            {
                lstData.Items.Add(Path.GetFileNameWithoutExtension(f));
            }
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            if (lstData.SelectedItem == null) return;
            string name = lstData.SelectedItem.ToString();
            if (name == M10.m10d.DataName)
            {
                M10.m10d.MsgBox("開いているデータは削除できません。\n別のデータを開いてから削除してください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                return;
            }
            if (M10.m10d.MsgBox("データ「" + name + "」を削除します。\nよろしいですか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            M10data d = new M10data();
            bool ok = d.DeleteDB(name, chkRecycle.Checked ? 1 : 0);
            d.Dispose();
            if (!ok || File.Exists(M10.m10d.DataFolder + name + M10data.DataEXT))
            {
                M10.m10d.MsgBox("データ「" + name + "」を削除できませんでした。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblData = new System.Windows.Forms.Label();
            this.lstData = new System.Windows.Forms.ListBox();
            this.chkRecycle = new System.Windows.Forms.CheckBox();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblData
            // 
            this.lblData.Location = new System.Drawing.Point(12, 12);
            this.lblData.Name = "lblData";
            this.lblData.Size = new System.Drawing.Size(336, 20);
            this.lblData.Text = "削除するデータを選んでください。";
            // 
            // lstData
            // 
            this.lstData.Location = new System.Drawing.Point(12, 36);
            this.lstData.Name = "lstData";
            this.lstData.Size = new System.Drawing.Size(336, 140);
            this.lstData.TabIndex = 0;
            // 
            // chkRecycle
            // 
            this.chkRecycle.Location = new System.Drawing.Point(12, 186);
            this.chkRecycle.Name = "chkRecycle";
            this.chkRecycle.Size = new System.Drawing.Size(336, 24);
            this.chkRecycle.TabIndex = 1;
            this.chkRecycle.Text = "ごみ箱へ移す";
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(148, 224);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(96, 29);
            this.btnDel.TabIndex = 2;
            this.btnDel.Text = "削除";
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(252, 224);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 29);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "閉じる";
            // 
            // frmDataDel
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 265);
            this.Controls.Add(this.lblData);
            this.Controls.Add(this.lstData);
            this.Controls.Add(this.chkRecycle);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDataDel";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "データの削除";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblData;
        private System.Windows.Forms.ListBox lstData;
        private System.Windows.Forms.CheckBox chkRecycle;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnCancel;
    }
}
