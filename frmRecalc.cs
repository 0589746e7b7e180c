/*
 * Recalculation dialog: when shown it runs M10data.Recalc, which reports its steps through the
 * top-level controls lblMsg and prgStat (0..100), and closes with OK when done.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class frmRecalc : Form
    {
        private Label lblMsg;
        private ProgressBar prgStat;

        public frmRecalc()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblMsg = new Label();
            prgStat = new ProgressBar();
            SuspendLayout();
            lblMsg.Location = new Point(12, 12);
            lblMsg.Name = "lblMsg";
            lblMsg.Size = new Size(336, 24);
            lblMsg.Text = "再計算中です。しばらくお待ちください。";
            prgStat.Location = new Point(12, 44);
            prgStat.Maximum = 100;
            prgStat.Name = "prgStat";
            prgStat.Size = new Size(336, 20);
            ClientSize = new Size(360, 78);
            ControlBox = false;
            Controls.Add(lblMsg);
            Controls.Add(prgStat);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "frmRecalc";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "再計算";
            Shown += new EventHandler(frmRecalc_Shown);
            ResumeLayout(false);
        }

        private void frmRecalc_Shown(object sender, EventArgs e)
        {
            // The form is painted before Recalc blocks the UI thread.
            Refresh();
            Cursor = Cursors.WaitCursor;
            try
            {
                M10.m10d.Recalc(this);
            }
            finally
            {
                // The cursor is restored even if Recalc throws. In that case DialogResult is never
                // set to OK.
                Cursor = Cursors.Default;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
