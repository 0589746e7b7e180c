/*
 * Start-up screen: the title and a line that shows what is being loaded. Main shows it before
 * the main window; while it is the active form, M10data.MsgBoard writes its messages here.
 */
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class frmSplash : Form
    {
        private Label lblTitle;
        private Label lblMsg;

        public frmSplash()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblMsg = new Label();
            SuspendLayout();
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Font = new Font(Font.FontFamily, 24F, FontStyle.Bold);
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            lblTitle.Text = "家計簿マム10";
            lblMsg.Dock = DockStyle.Bottom;
            lblMsg.Height = 28;
            lblMsg.TextAlign = ContentAlignment.MiddleCenter;
            lblMsg.Text = "起動中・・・";
            BackColor = Color.White;
            ClientSize = new Size(420, 220);
            Controls.Add(lblTitle);
            Controls.Add(lblMsg);
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmSplash";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }

        public void SetMsg(string message)
        {
            lblMsg.Text = message;
            lblMsg.Refresh();
        }

        /// <summary>Takes the splash down; later calls do nothing.</summary>
        public void SplashOut()
        {
            if (!IsDisposed) Close();
        }
    }
}
