/*
 * Message board (M10data.MsgBoard): a small borderless note with an icon that appears over its
 * owner without taking the focus and closes itself after a time or when clicked. Tag holds the
 * message, so MsgBoard can find and close it again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class frmMessageBoard : Form
    {
        private PictureBox picIcon;
        private Label lblMsg;
        private Timer tmrClose;

        public frmMessageBoard()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            picIcon = new PictureBox();
            lblMsg = new Label();
            tmrClose = new Timer();
            SuspendLayout();
            picIcon.Location = new Point(10, 10);
            picIcon.Size = new Size(32, 32);
            picIcon.Click += new EventHandler(board_Click);
            lblMsg.AutoSize = true;
            lblMsg.Location = new Point(50, 16);
            lblMsg.MaximumSize = new Size(400, 0);
            lblMsg.Click += new EventHandler(board_Click);
            tmrClose.Tick += new EventHandler(board_Click);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.LightYellow;
            Controls.Add(picIcon);
            Controls.Add(lblMsg);
            FormBorderStyle = FormBorderStyle.None;
            Name = "frmMessageBoard";
            Padding = new Padding(0, 0, 12, 10);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Click += new EventHandler(board_Click);
            ResumeLayout(false);
            PerformLayout();
        }

        protected override bool ShowWithoutActivation => true;

        /// <summary>
        /// Shows the message for timer milliseconds: inside the owner's window at its centre
        /// (inForm), else at the bottom right of the owner's screen.
        /// </summary>
        public void ShowBoard(Form owner, string message, MessageBoxIcon icon, int timer, bool inForm)
        {
            Icon ic = icon == MessageBoxIcon.Question ? SystemIcons.Question : icon == MessageBoxIcon.Warning ? SystemIcons.Warning
                : icon == MessageBoxIcon.Error ? SystemIcons.Error : SystemIcons.Information;
            picIcon.Image = ic.ToBitmap();
            lblMsg.Text = message;
            if (M10.m10d != null && M10.m10d.sfont != null) lblMsg.Font = M10.m10d.sfont;
            PerformLayout();
            Rectangle r = owner != null && owner.Visible ? owner.Bounds : Screen.PrimaryScreen.WorkingArea;
            Rectangle wa = Screen.GetWorkingArea(r);
            Location = inForm ? new Point(r.Left + (r.Width - Width) / 2, r.Top + (r.Height - Height) / 2)
                              : new Point(wa.Right - Width - 8, wa.Bottom - Height - 8);
            tmrClose.Interval = Math.Max(1, timer);
            tmrClose.Start();
            if (owner != null && owner.Visible) Show(owner);
            else Show();
            Refresh();
        }

        private void board_Click(object sender, EventArgs e)
        {
            tmrClose.Stop();
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) tmrClose.Dispose();
            base.Dispose(disposing);
        }
    }
}
