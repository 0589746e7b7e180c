/*
 * Confirms a new password and collects an optional hint question and answer for it. SetupStat must
 * run before the dialog is shown: it stores the new password in pass, and an empty password turns
 * the dialog into a removal prompt with the confirm and hint boxes disabled. btnOK_Click sets OK
 * only when the retyped text matches pass and any hint question has an answer. After that, GetHint
 * and GetHintA return the hint pair, or empty strings for a removal.
 */
using System;
using System.Windows.Forms;

namespace mom10
{
    /// <summary>
    /// パスワードの設定・変更の確認とヒント。frmSystem.set_para から起動パスワード("起動")と
    /// 日記パスワード("日記の")で開かれる。確認の入力が違えば OK で閉じない。
    /// パスワードを空にする(解除する)ときは確認もヒントも要らない。
    /// </summary>
    public partial class frmPassHint : Form
    {
        string pass = "";

        private Label lblMsg;
        private Label lblConfirm;
        private TextBox txtConfirm;
        private Label lblHint;
        private TextBox txtHint;
        private Label lblHintA;
        private TextBox txtHintA;
        private Button btnOK;
        private Button btnCancel;

        public frmPassHint()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblMsg = new Label { Location = new System.Drawing.Point(16, 14), Size = new System.Drawing.Size(340, 30) };
            lblConfirm = new Label { Text = "確認のため、もう一度入力", Location = new System.Drawing.Point(16, 52), AutoSize = true };
            txtConfirm = new TextBox { Name = "txtConfirm", Location = new System.Drawing.Point(170, 49), Size = new System.Drawing.Size(185, 19), MaxLength = 16, PasswordChar = '●' };
            lblHint = new Label { Text = "忘れたときのヒント(質問)", Location = new System.Drawing.Point(16, 86), AutoSize = true };
            txtHint = new TextBox { Name = "txtHint", Location = new System.Drawing.Point(170, 83), Size = new System.Drawing.Size(185, 19), MaxLength = 40 };
            lblHintA = new Label { Text = "ヒントの答え", Location = new System.Drawing.Point(16, 116), AutoSize = true };
            txtHintA = new TextBox { Name = "txtHintA", Location = new System.Drawing.Point(170, 113), Size = new System.Drawing.Size(185, 19), MaxLength = 40 };
            btnOK = new Button { Name = "btnOK", Text = "OK", Location = new System.Drawing.Point(180, 152), Size = new System.Drawing.Size(84, 26) };
            btnCancel = new Button { Name = "btnCancel", Text = "キャンセル", Location = new System.Drawing.Point(272, 152), Size = new System.Drawing.Size(84, 26), DialogResult = DialogResult.Cancel };
            btnOK.Click += new EventHandler(btnOK_Click);
            Controls.AddRange(new Control[] { lblMsg, lblConfirm, txtConfirm, lblHint, txtHint, lblHintA, txtHintA, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(374, 192);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmPassHint";
        }

        /// <summary>
        /// what: "起動" / "日記の"、mode: 0 = 設定・変更、password: 新しいパスワード、hint / hintAnswer: 今のヒントと答え
        /// </summary>
        public void SetupStat(string what, int mode, string password, string hint, string hintAnswer)
        {
            pass = password;
            Text = what + "パスワード";
            txtHint.Text = hint;
            txtHintA.Text = hintAnswer;
            // An empty password means removal, so every input box is disabled and only OK or
            // cancel remain.
            bool set = pass != "";
            lblMsg.Text = set ? what + "パスワードを設定します。" : what + "パスワードを解除します。";
            foreach (Control c in new Control[] { lblConfirm, txtConfirm, lblHint, txtHint, lblHintA, txtHintA }) c.Enabled = set;
        }

        public string GetHint()
        {
            // A removal always yields an empty hint, even if the disabled box still shows the old
            // one.
            return pass == "" ? "" : txtHint.Text;
        }

        public string GetHintA()
        {
            return pass == "" ? "" : txtHintA.Text;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With an empty pass the match check is skipped. On a mismatch the confirm box is
            // cleared and refocused, and DialogResult stays unset so the dialog remains open.
            if (pass != "" && txtConfirm.Text != pass)
            {
                M10.m10d.MsgBox("確認のパスワードが一致しません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                txtConfirm.Text = "";
                txtConfirm.Focus();
                return;
            }
            // ヒントの質問を書いたら答えも要る
            if (GetHint() != "" && GetHintA() == "")
            {
                M10.m10d.MsgBox("ヒントの答えを入力してください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね);
                txtHintA.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
