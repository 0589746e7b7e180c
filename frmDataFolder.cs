/*
 * データフォルダの指定画面。起動時にデータフォルダが無いとき（frmMain_Load）に開く。
 * OK で M10.m10d.setDataFolder に渡す（INI Setup/DataFolder に書き、無ければ作る）。
 * 呼び出し側は DialogResult.Cancel かどうかだけを見る。
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmDataFolder : Form
    {
        /// <summary>
        /// Prefills the box with the current DataFolder setting, so the dialog opens showing the
        /// existing value.
        /// </summary>
        public frmDataFolder()
        {
            InitializeComponent();
            txtFolder.Text = M10.m10d.DataFolder;
        }

        private void btnRef_Click(object sender, EventArgs e)
        {
            // The picker starts at the typed folder only when that folder exists, and replaces the
            // text only on OK, so cancelling the picker keeps whatever was typed.
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = lblMsg.Text;
            if (Directory.Exists(txtFolder.Text)) fbd.SelectedPath = txtFolder.Text;
            if (fbd.ShowDialog(this) == DialogResult.OK)
            {
                txtFolder.Text = fbd.SelectedPath;
            }
            fbd.Dispose();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string folder = txtFolder.Text.Trim();
            // Blank or whitespace-only input warns and returns without setting DialogResult, so
            // the dialog stays open.
            if (folder == "")
            {
                M10.m10d.MsgBox("データフォルダを指定してください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                return;
            }
            // データフォルダは末尾の \ まで含めて持つ（DataFolder + データ名 + 拡張子 でファイル名になり、
            // \ を含まない名前はデータフォルダ内の名前とみなされる）
            folder = folder.TrimEnd('\\', '/') + "\\";
            // By this point a value like C:\data/ has become C:\data\. Any exception from
            // setDataFolder is reported as a creation failure and the dialog stays open.
            try
            {
                M10.m10d.setDataFolder(folder);
            }
            catch (Exception)
            {
                M10.m10d.MsgBox("フォルダ「" + folder + "」を作成できませんでした。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            // Reached only after setDataFolder succeeds; setting DialogResult closes the modal
            // dialog with OK.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblMsg = new System.Windows.Forms.Label();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.btnRef = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Location = new System.Drawing.Point(12, 12);
            this.lblMsg.Size = new System.Drawing.Size(456, 36);
            this.lblMsg.Text = "家計簿データを保存するフォルダを指定してください。";
            // 
            // txtFolder
            // 
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.Location = new System.Drawing.Point(12, 52);
            this.txtFolder.Size = new System.Drawing.Size(370, 23);
            this.txtFolder.TabIndex = 0;
            // 
            // btnRef
            // 
            this.btnRef.Name = "btnRef";
            this.btnRef.Location = new System.Drawing.Point(388, 50);
            this.btnRef.Size = new System.Drawing.Size(80, 27);
            this.btnRef.TabIndex = 1;
            this.btnRef.Text = "参照...";
            this.btnRef.Click += new System.EventHandler(this.btnRef_Click);
            // 
            // btnOK
            // 
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new System.Drawing.Point(268, 92);
            this.btnOK.Size = new System.Drawing.Size(96, 29);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(372, 92);
            this.btnCancel.Size = new System.Drawing.Size(96, 29);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "キャンセル";
            // 
            // frmDataFolder
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(480, 133);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.btnRef);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDataFolder";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "データフォルダ";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.TextBox txtFolder;
        private System.Windows.Forms.Button btnRef;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
