/*
 * 新規データ作成画面（openNewdata から開く）。データ名を受け取り、データフォルダに
 * M10.m10d.CreateDB で家計簿データを作る。空の名前、ファイル名に使えない文字、すでにある名前は
 * 断る（frmSystem.set_para のデータ名の確認と同じ）。作れたら NewDataName に名前を置いて OK で閉じる。
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmNewdata : Form
    {
        /// <summary>作成したデータ名（データフォルダ内の名前、拡張子なし）</summary>
        public string NewDataName = "";

        public frmNewdata()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Checks run in this order: empty, bad characters, existing name, then creation. The first
        /// failure shows a message and leaves the dialog open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The name is not trimmed, so leading or trailing spaces become part of it.
            string name = txtName.Text;
            if (name == "")
            {
                M10.m10d.MsgBox("データ名を入力してください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                txtName.Focus();
                return;
            }
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            if (name.IndexOfAny(invalidFileNameChars) >= 0)
            {
                // Joins the characters with spaces for display. The regex removes each run of a
                // space followed by a control character (U+0000 to U+001F), and the remaining
                // double spaces are then collapsed.
                string pName = new Regex("( [\\u0000-\\u001f])+").Replace(string.Join(" ", invalidFileNameChars), "").Replace("  ", " ");
                M10.m10d.MsgBox("データ名には次の文字は使えません。\n　　 " + pName, MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                txtName.Focus();
                return;
            }
            if (M10.m10d.ExistsDB(name))
            {
                M10.m10d.MsgBox("すでに同じ名前のデータがあります。\nデータ名を別の名前にしてください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                txtName.Focus();
                return;
            }
            // CreateDB は失敗で true を返す。テンプレートは文書要素（IncomeItem/ExpenseItem の親）を渡す
            if (M10.m10d.CreateDB(name, M10.m10d.GetDataTemplate().DocumentElement))
            {
                // The dialog stays open and NewDataName stays unchanged.
                M10.m10d.MsgBox("データ「" + name + "」を作成できませんでした。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            NewDataName = name;
            // Setting DialogResult on a modal form closes it, so the caller reads NewDataName only
            // after OK.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblMsg = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Location = new System.Drawing.Point(12, 12);
            this.lblMsg.Size = new System.Drawing.Size(376, 36);
            this.lblMsg.Text = "新しく作るデータの名前を入力してください。";
            // 
            // txtName
            // 
            this.txtName.Name = "txtName";
            this.txtName.Location = new System.Drawing.Point(12, 52);
            this.txtName.Size = new System.Drawing.Size(376, 23);
            this.txtName.TabIndex = 0;
            this.txtName.Text = "家計簿";
            // 
            // btnOK
            // 
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new System.Drawing.Point(188, 92);
            this.btnOK.Size = new System.Drawing.Size(96, 29);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "作成";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(292, 92);
            this.btnCancel.Size = new System.Drawing.Size(96, 29);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "キャンセル";
            // 
            // frmNewdata
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(400, 133);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNewdata";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "新規データ作成";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
