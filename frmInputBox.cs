/*
 * One-line text input: setupmsg sets the prompt, resstr holds the text after OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class frmInputBox : Form
    {
        private Label lblMsg;
        private TextBox txtInput;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>The text entered; set when the dialog closes with OK.</summary>
        public string resstr = "";

        public frmInputBox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblMsg = new Label();
            txtInput = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblMsg.AutoSize = true;
            lblMsg.Location = new Point(12, 12);
            lblMsg.MaximumSize = new Size(360, 0);
            txtInput.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            txtInput.ImeMode = ImeMode.On;
            txtInput.Location = new Point(12, 64);
            txtInput.Size = new Size(360, 23);
            btnOK.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(216, 100);
            btnOK.Size = new Size(75, 27);
            btnOK.Text = "OK";
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(297, 100);
            btnCancel.Size = new Size(75, 27);
            btnCancel.Text = "キャンセル";
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(384, 139);
            Controls.AddRange(new Control[] { lblMsg, txtInput, btnOK, btnCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmInputBox";
            ShowInTaskbar = false;
            Text = M10.mytitle;
            ResumeLayout(false);
            PerformLayout();
        }

        public void setupmsg(string prompt)
        {
            // The label wraps at 360 pixels, so a long prompt moves its Bottom down. The height
            // never drops below 139; for example, a label bottom of 100 gives 180. The input box
            // and buttons are anchored to the bottom, so they move down with it.
            lblMsg.Text = prompt;
            // A prompt of several lines pushes the input box and buttons down.
            ClientSize = new Size(ClientSize.Width, Math.Max(139, lblMsg.Bottom + 80));
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // btnOK also carries DialogResult.OK, so the dialog closes after this handler stores
            // the text; resstr stays "" when the dialog is cancelled.
            resstr = txtInput.Text;
        }
    }
}
