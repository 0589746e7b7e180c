/*
 * 体験版の起動時に出る登録画面（frmMain_Load から開く）。
 * 結果: Cancel = 終了、No = 体験版のまま使う、OK = 認証済み（製品版）。
 * 製品版にするのはネットワーク認証（M10.ActivateOnline）が通ったときだけで、
 * 入力されたシリアル番号をこの画面で判定することはない。
 */
using System;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmRegst : Form
    {
        public frmRegst()
        {
            InitializeComponent();
        }

        private void btnRegst_Click(object sender, EventArgs e)
        {
            if (txtSerial.Text.Trim() == "")
            {
                M10.m10d.MsgBox("シリアル番号を入力してください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                txtSerial.Focus();
                return;
            }
            Cursor = Cursors.WaitCursor;
            bool ok = M10.ActivateOnline(txtSerial.Text.Trim(), txtEMail.Text.Trim());
            Cursor = Cursors.Default;
            if (!ok)
            {
                M10.m10d.MsgBox("認証できませんでした。\nシリアル番号とメールアドレス、インターネットの接続を確かめてください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblMsg = new System.Windows.Forms.Label();
            this.lblSerial = new System.Windows.Forms.Label();
            this.txtSerial = new System.Windows.Forms.TextBox();
            this.lblEMail = new System.Windows.Forms.Label();
            this.txtEMail = new System.Windows.Forms.TextBox();
            this.btnRegst = new System.Windows.Forms.Button();
            this.btnTrial = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Location = new System.Drawing.Point(12, 12);
            this.lblMsg.Size = new System.Drawing.Size(456, 84);
            this.lblMsg.Text = "家計簿マム10 体験版をお使いいただきありがとうございます。\n体験版は、データごとに30日間すべての機能をお使いいただけます。\n\n製品版のシリアル番号をお持ちの方は、シリアル番号とメールアドレスを入力して「認証」を押してください（インターネットで認証します）。";
            // 
            // lblSerial
            // 
            this.lblSerial.Name = "lblSerial";
            this.lblSerial.Location = new System.Drawing.Point(12, 107);
            this.lblSerial.Size = new System.Drawing.Size(120, 20);
            this.lblSerial.Text = "シリアル番号";
            // 
            // txtSerial
            // 
            this.txtSerial.Name = "txtSerial";
            this.txtSerial.Location = new System.Drawing.Point(136, 104);
            this.txtSerial.Size = new System.Drawing.Size(332, 23);
            this.txtSerial.TabIndex = 0;
            // 
            // lblEMail
            // 
            this.lblEMail.Name = "lblEMail";
            this.lblEMail.Location = new System.Drawing.Point(12, 138);
            this.lblEMail.Size = new System.Drawing.Size(120, 20);
            this.lblEMail.Text = "メールアドレス";
            // 
            // txtEMail
            // 
            this.txtEMail.Name = "txtEMail";
            this.txtEMail.Location = new System.Drawing.Point(136, 135);
            this.txtEMail.Size = new System.Drawing.Size(332, 23);
            this.txtEMail.TabIndex = 1;
            // 
            // btnRegst
            // 
            this.btnRegst.Name = "btnRegst";
            this.btnRegst.Location = new System.Drawing.Point(12, 176);
            this.btnRegst.Size = new System.Drawing.Size(110, 29);
            this.btnRegst.TabIndex = 2;
            this.btnRegst.Text = "認証";
            this.btnRegst.Click += new System.EventHandler(this.btnRegst_Click);
            // 
            // btnTrial
            // 
            this.btnTrial.Name = "btnTrial";
            this.btnTrial.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnTrial.Location = new System.Drawing.Point(240, 176);
            this.btnTrial.Size = new System.Drawing.Size(120, 29);
            this.btnTrial.TabIndex = 3;
            this.btnTrial.Text = "体験版で使う";
            // 
            // btnExit
            // 
            this.btnExit.Name = "btnExit";
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnExit.Location = new System.Drawing.Point(368, 176);
            this.btnExit.Size = new System.Drawing.Size(100, 29);
            this.btnExit.TabIndex = 4;
            this.btnExit.Text = "終了";
            // 
            // frmRegst
            // 
            this.AcceptButton = this.btnTrial;
            this.CancelButton = this.btnExit;
            this.ClientSize = new System.Drawing.Size(480, 217);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.lblSerial);
            this.Controls.Add(this.txtSerial);
            this.Controls.Add(this.lblEMail);
            this.Controls.Add(this.txtEMail);
            this.Controls.Add(this.btnRegst);
            this.Controls.Add(this.btnTrial);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmRegst";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "家計簿マム10 体験版";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.Label lblSerial;
        private System.Windows.Forms.TextBox txtSerial;
        private System.Windows.Forms.Label lblEMail;
        private System.Windows.Forms.TextBox txtEMail;
        private System.Windows.Forms.Button btnRegst;
        private System.Windows.Forms.Button btnTrial;
        private System.Windows.Forms.Button btnExit;
    }
}
