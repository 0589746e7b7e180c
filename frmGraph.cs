/*
 * グラフ（mnuGraph/tbGraph、非モーダル）: 一年（年度の始めの月 YearTop から 12 か月）の月ごとの収入と支出を
 * 棒グラフで描く。値は月計の集計 GetCalc(締めの月, 1) の、収入・支出の合計行（dsprow が inoutkomoku[0]/[1]）。
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class frmGraph : Form
    {
        /// <summary>描いている年度の最初の月（1 日）と、その月からの 12 か月の収入・支出</summary>
        public DateTime TopMonth;
        public readonly long[] InMoney = new long[12], OutMoney = new long[12];

        private static readonly Color INCOLOR = Color.FromArgb(12, 149, 201), OUTCOLOR = Color.FromArgb(100, 168, 45);
        private Button btnPrev, btnNext;
        private Label lblYear;
        private Panel pnlGraph;

        public frmGraph()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            btnPrev = new Button { Name = "btnPrev", Text = "◀", Location = new Point(8, 8), Size = new Size(32, 25) };
            lblYear = new Label { Name = "lblYear", Location = new Point(44, 8), Size = new Size(160, 25), TextAlign = ContentAlignment.MiddleCenter };
            btnNext = new Button { Name = "btnNext", Text = "▶", Location = new Point(208, 8), Size = new Size(32, 25) };
            pnlGraph = new Panel { Name = "pnlGraph", Location = new Point(8, 40), Size = new Size(624, 352), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, BackColor = Color.White };
            typeof(Panel).GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(pnlGraph, true, null);
            btnPrev.Click += (s, e) => setupstat(TopMonth.AddYears(-1));
            btnNext.Click += (s, e) => setupstat(TopMonth.AddYears(1));
            pnlGraph.Paint += (s, e) => Draw(e.Graphics, pnlGraph.ClientRectangle);
            pnlGraph.Resize += (s, e) => pnlGraph.Invalidate();
            ClientSize = new Size(640, 400);    // 先に大きさを決めてから置く（下・右に付けたものがずれないように）
            Controls.AddRange(new Control[] { btnPrev, lblYear, btnNext, pnlGraph });
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmGraph";
            Text = "グラフ";
        }

        /// <summary>日 d の入る年度を読む</summary>
        public void setupstat(DateTime d)
        {
            int top = M10.m10d.YearTop;
            TopMonth = new DateTime(d.Month < top ? d.Year - 1 : d.Year, top, 1);
            lblYear.Text = TopMonth.Year.ToString() + "年" + (top == 1 ? "" : "度");
            for (int i = 0; i < 12; i++)
            {
                InMoney[i] = OutMoney[i] = 0;
                DataTable dt = M10.m10d.GetCalc(TopMonth.AddMonths(i), 1);
                foreach (DataRow r in dt.Rows)
                {
                    int row = Convert.ToInt32(r["dsprow"]);
                    if (row == M10.m10d.inoutkomoku[0]) InMoney[i] += Convert.ToInt64(r["money"]);
                    else if (row == M10.m10d.inoutkomoku[1]) OutMoney[i] += Convert.ToInt64(r["money"]);
                }
                dt.Dispose();
            }
            pnlGraph.Invalidate();
        }

        /// <summary>棒グラフを rc に描く: 月ごとに収入（左）と支出（右）の棒、目盛りと凡例</summary>
        public void Draw(Graphics g, Rectangle rc)
        {
            g.Clear(Color.White);
            long max = 1;
            for (int i = 0; i < 12; i++) max = Math.Max(max, Math.Max(Math.Abs(InMoney[i]), Math.Abs(OutMoney[i])));
            // 目盛りは 1,2,5×10^n 刻みで 4～10 本
            long step = 1;
            for (int k = 0; max / step > 10; k++) step = (k % 3 == 1) ? step * 5 / 2 : step * 2;
            long scale = (max + step - 1) / step * step;
            Font f = Font;
            Rectangle plot = new Rectangle(rc.Left + 80, rc.Top + 28, rc.Width - 96, rc.Height - 56);
            using (Pen grid = new Pen(Color.Gainsboro))
            using (Brush inb = new SolidBrush(INCOLOR), outb = new SolidBrush(OUTCOLOR))
            {
                for (long v = 0; v <= scale; v += step)
                {
                    int y = plot.Bottom - (int)(plot.Height * v / scale);
                    g.DrawLine(grid, plot.Left, y, plot.Right, y);
                    TextRenderer.DrawText(g, v.ToString("#,0"), f, new Rectangle(rc.Left, y - 8, 76, 16), Color.Black, TextFormatFlags.Right);
                }
                float w = plot.Width / 12f;
                for (int i = 0; i < 12; i++)
                {
                    float x = plot.Left + w * i;
                    int hin = (int)(plot.Height * Math.Abs(InMoney[i]) / scale), hout = (int)(plot.Height * Math.Abs(OutMoney[i]) / scale);
                    g.FillRectangle(inb, x + w * 0.15f, plot.Bottom - hin, w * 0.35f, hin);
                    g.FillRectangle(outb, x + w * 0.5f, plot.Bottom - hout, w * 0.35f, hout);
                    TextRenderer.DrawText(g, TopMonth.AddMonths(i).Month.ToString() + "月", f, new Rectangle((int)x, plot.Bottom + 4, (int)w, 16), Color.Black, TextFormatFlags.HorizontalCenter);
                }
                g.DrawRectangle(Pens.Gray, plot);
                g.FillRectangle(inb, plot.Left, rc.Top + 8, 12, 12);
                TextRenderer.DrawText(g, "収入", f, new Point(plot.Left + 16, rc.Top + 6), Color.Black);
                g.FillRectangle(outb, plot.Left + 64, rc.Top + 8, 12, 12);
                TextRenderer.DrawText(g, "支出", f, new Point(plot.Left + 80, rc.Top + 6), Color.Black);
            }
        }
    }
}
