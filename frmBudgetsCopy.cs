/*
 * 予算のコピー: 予算画面で選んだ月(to)の予算を、ほかの月から作り直す方法を選ぶ。
 * mode 0 = 選んだ月(eday)の予算をコピー、1 = 選んだ月の実績を予算にする、2 = 1年間の実績の月平均を予算にする。
 * 書き込みは呼び出し側(frmMain.BudgetsCopy)が mode と eday で行う。
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class frmBudgetsCopy : Form
    {
        private Label lblTo;
        private RadioButton rdoBudgets;
        private RadioButton rdoResult;
        private RadioButton rdoAverage;
        private Label lblFrom;
        private ComboBox cmbFrom;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>0 = 予算のコピー、1 = 実績を予算に、2 = 実績の年間平均を予算に</summary>
        public int mode;
        /// <summary>コピー元の月(mode 2 では使われない)</summary>
        public DateTime eday;

        // コピー元に選べる月: 前月から 24 か月前まで(前年同月を含む)
        private DateTime[] months = new DateTime[24];

        public frmBudgetsCopy()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lblTo = new Label();
            rdoBudgets = new RadioButton();
            rdoResult = new RadioButton();
            rdoAverage = new RadioButton();
            lblFrom = new Label();
            cmbFrom = new ComboBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            lblTo.Name = "lblTo";
            lblTo.AutoSize = true;
            lblTo.Location = new Point(12, 12);
            rdoBudgets.Name = "rdoBudgets";
            rdoBudgets.AutoSize = true;
            rdoBudgets.Checked = true;
            rdoBudgets.Location = new Point(24, 40);
            rdoBudgets.Text = "ほかの月の予算をコピーする";
            rdoResult.Name = "rdoResult";
            rdoResult.AutoSize = true;
            rdoResult.Location = new Point(24, 66);
            rdoResult.Text = "ほかの月の実績を予算にする";
            rdoAverage.Name = "rdoAverage";
            rdoAverage.AutoSize = true;
            rdoAverage.Location = new Point(24, 92);
            rdoAverage.Text = "前年からの1年間の実績の平均を予算にする";
            rdoAverage.CheckedChanged += new EventHandler(rdoAverage_CheckedChanged);
            lblFrom.Name = "lblFrom";
            lblFrom.AutoSize = true;
            lblFrom.Location = new Point(24, 126);
            lblFrom.Text = "コピー元の月";
            cmbFrom.Name = "cmbFrom";
            cmbFrom.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbFrom.Location = new Point(130, 122);
            cmbFrom.Size = new Size(140, 23);
            btnOK.Name = "btnOK";
            btnOK.Location = new Point(176, 164);
            btnOK.Size = new Size(75, 27);
            btnOK.Text = "OK";
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Name = "btnCancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(257, 164);
            btnCancel.Size = new Size(75, 27);
            btnCancel.Text = "キャンセル";
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(344, 203);
            Controls.AddRange(new Control[] { lblTo, rdoBudgets, rdoResult, rdoAverage, lblFrom, cmbFrom, btnOK, btnCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmBudgetsCopy";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "予算のコピー";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>from = 初めに選ぶコピー元の月、to = 予算を作り直す月</summary>
        public void setupstat(DateTime from, DateTime to)
        {
            lblTo.Text = to.ToString("yyyy年M月") + "の予算を、次の方法で作り直します（今の予算は消えます）。";
            cmbFrom.Items.Clear();
            for (int i = 0; i < months.Length; i++)
            {
                months[i] = to.AddMonths(-1 - i);
                cmbFrom.Items.Add(months[i].ToString("yyyy年M月"));
            }
            cmbFrom.SelectedIndex = Math.Max(0, Array.IndexOf(months, from));
        }

        private void rdoAverage_CheckedChanged(object sender, EventArgs e)
        {
            cmbFrom.Enabled = !rdoAverage.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            mode = rdoBudgets.Checked ? 0 : rdoResult.Checked ? 1 : 2;
            eday = months[cmbFrom.SelectedIndex];
            DialogResult = DialogResult.OK;
        }
    }
}
