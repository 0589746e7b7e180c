/*
 * Progress window (M10data.MsgProgress): a message and a bar over its owner, modeless. Each
 * ShowBoard call moves the bar to offset + pos / length * maxrage percent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class frmProgress : Form
    {
        private Label lblMsg;
        private ProgressBar prgStat;

        public frmProgress()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblMsg = new Label();
            prgStat = new ProgressBar();
            SuspendLayout();
            lblMsg.Location = new Point(12, 12);
            lblMsg.Size = new Size(336, 24);
            prgStat.Location = new Point(12, 44);
            prgStat.Size = new Size(336, 20);
            prgStat.Maximum = 100;
            ClientSize = new Size(360, 78);
            ControlBox = false;
            Controls.Add(lblMsg);
            Controls.Add(prgStat);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "frmProgress";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = M10.mytitle;
            ResumeLayout(false);
        }

        public void ShowBoard(Form owner, string msg, long pos, long length, double maxrage, double offset)
        {
            ShowBoard((Control)owner, msg, pos, length, maxrage, offset);
        }

        public void ShowBoard(Control owner, string msg, long pos, long length, double maxrage, double offset)
        {
            lblMsg.Text = msg;
            // For example, offset 50, maxrage 50, pos 3 and length 4 give 50 + 37.5 = 87.5, which
            // shows as 87. A length of 0 leaves the bar at offset.
            double p = offset + (length > 0 ? (double)pos / length * maxrage : 0);
            // The value is clamped because offset plus maxrage can fall outside the bar's 0..100
            // range.
            prgStat.Value = (int)Math.Max(0, Math.Min(100, p));
            if (!Visible)
            {
                // Placement happens only on the first call. The window is centred on the owner's
                // client area, or on the primary screen's working area when there is no visible
                // owner.
                Rectangle r = owner != null && owner.Visible ? owner.RectangleToScreen(owner.ClientRectangle) : Screen.PrimaryScreen.WorkingArea;
                Location = new Point(r.Left + (r.Width - Width) / 2, r.Top + (r.Height - Height) / 2);
                Form of = owner?.FindForm();
                // When the owner's form is visible, the window is shown as owned by that form and
                // stays above it.
                if (of != null && of.Visible) Show(of);
                else Show();
            }
            Refresh();
        }
    }
}
