/*
 * データの復元画面（openRestore から開く）。バックアップファイル（旧バージョンのデータファイルも）か、
 * マム1のデータフォルダ（mom.def のあるフォルダ）と、復元先のデータ名を受け取る。
 * 復元先は新しい名前か開いているデータ（置き換えるか確かめる）に限る。OK で restorefile と NewDataName を置く。
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmRestore : Form
    {
        /// <summary>復元するファイル、またはマム1のデータフォルダ</summary>
        public string restorefile = "";
        /// <summary>復元先のデータ名（データフォルダ内の名前、拡張子なし）</summary>
        public string NewDataName = "";

        public frmRestore()
        {
            InitializeComponent();
            if (M10.m10d.CheckOpenDB())
            {
                txtName.Text = Path.GetFileNameWithoutExtension(M10.m10d.DataName);
            }
            else
            {
                // 起動時の旧バージョンの取り込み: ドキュメントのマムデータ、家計簿マム* のフォルダ
                string doc = M10.getPersonalFolder();
                string[] dirs = Directory.Exists(doc) ? Directory.GetDirectories(doc, "家計簿マム*") : new string[0];
                txtFile.Text = Directory.Exists(doc + "\\マムデータ") ? doc + "\\マムデータ" : (dirs.Length > 0 ? dirs[0] : "");
            }
        }

        private void btnFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            string bfol = M10.m10d.CheckOpenDB() ? M10.m10d.getDefStr2("BackupDir", "") : "";
            dlg.InitialDirectory = (bfol != "") ? bfol : M10.m10d.DataFolder + "backup";
            dlg.Filter = "データファイル(*.m10d)|*.m10d|すべてのファイル(*.*)|*.*";
            dlg.Title = "復元するファイルを指定してください";
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                txtFile.Text = dlg.FileName;
                txtName.Text = Path.GetFileNameWithoutExtension(dlg.FileName);
            }
            dlg.Dispose();
        }

        private void btnFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "旧バージョン（マム1）のデータフォルダを指定してください";
            if (Directory.Exists(txtFile.Text)) fbd.SelectedPath = txtFile.Text;
            if (fbd.ShowDialog(this) == DialogResult.OK)
            {
                txtFile.Text = fbd.SelectedPath;
            }
            fbd.Dispose();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string src = txtFile.Text.Trim();
            string name = txtName.Text;
            string opened = M10.m10d.CheckOpenDB() ? M10.m10d.DataName : "";
            if (src == "" || (!File.Exists(src) && !Directory.Exists(src)))
            {
                M10.m10d.MsgBox("復元するファイルを指定してください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                return;
            }
            if (Directory.Exists(src) && !File.Exists(Path.Combine(src, "mom.def")))
            {
                M10.m10d.MsgBox("このフォルダには旧バージョンのデータがありません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            if (name == "" || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                M10.m10d.MsgBox("データ名を正しく入力してください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                return;
            }
            if (string.Compare(Path.GetFullPath(src), Path.GetFullPath(M10.m10d.DataFolder + name + M10data.DataEXT), true) == 0)
            {
                M10.m10d.MsgBox("同じファイル同士で復元はできません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                return;
            }
            if (name == opened)
            {
                if (M10.m10d.MsgBox("開いているデータ「" + name + "」を復元するデータで置き換えます。\nよろしいですか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            }
            else if (M10.m10d.ExistsDB(name))
            {
                M10.m10d.MsgBox("すでに同じ名前のデータがあります。\nデータ名を別の名前にしてください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            restorefile = src;
            NewDataName = name;
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblMsg = new System.Windows.Forms.Label();
            this.txtFile = new System.Windows.Forms.TextBox();
            this.btnFile = new System.Windows.Forms.Button();
            this.btnFolder = new System.Windows.Forms.Button();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.Location = new System.Drawing.Point(12, 12);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(456, 36);
            this.lblMsg.Text = "復元するバックアップファイル、または旧バージョンのデータフォルダを指定してください。";
            // 
            // txtFile
            // 
            this.txtFile.Location = new System.Drawing.Point(12, 52);
            this.txtFile.Name = "txtFile";
            this.txtFile.Size = new System.Drawing.Size(456, 23);
            this.txtFile.TabIndex = 0;
            // 
            // btnFile
            // 
            this.btnFile.Location = new System.Drawing.Point(268, 82);
            this.btnFile.Name = "btnFile";
            this.btnFile.Size = new System.Drawing.Size(96, 27);
            this.btnFile.TabIndex = 1;
            this.btnFile.Text = "ファイル...";
            this.btnFile.Click += new System.EventHandler(this.btnFile_Click);
            // 
            // btnFolder
            // 
            this.btnFolder.Location = new System.Drawing.Point(372, 82);
            this.btnFolder.Name = "btnFolder";
            this.btnFolder.Size = new System.Drawing.Size(96, 27);
            this.btnFolder.TabIndex = 2;
            this.btnFolder.Text = "フォルダ...";
            this.btnFolder.Click += new System.EventHandler(this.btnFolder_Click);
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(12, 124);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(120, 20);
            this.lblName.Text = "復元先のデータ名";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(136, 121);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(332, 23);
            this.txtName.TabIndex = 3;
            this.txtName.Text = "家計簿";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(268, 160);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 29);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "復元";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(372, 160);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 29);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "キャンセル";
            // 
            // frmRestore
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(480, 201);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.txtFile);
            this.Controls.Add(this.btnFile);
            this.Controls.Add(this.btnFolder);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRestore";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "データの復元";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.TextBox txtFile;
        private System.Windows.Forms.Button btnFile;
        private System.Windows.Forms.Button btnFolder;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
