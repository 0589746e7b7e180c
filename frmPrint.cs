/*
 * Builds a print preview and printout of a grid sheet. CopySheet takes a snapshot of the visible
 * columns into lines as plain strings: the header first, then the data rows, then the footer rows.
 * It then calls MakePages, which renders every page into an A4 bitmap by calling
 * pdSheet_BeginPrint and pdSheet_PrintPage itself. The same two handlers draw the real printout,
 * so preview and paper share one layout. Paging state lives in nextLine and pageCount, and
 * BeginPrint must reset it before the first page of each run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

namespace mom10
{
    /// <summary>
    /// 表の印刷プレビュー。CopySheet で表の見えている列の見出し・入力のある行・見えているフッター行の文字を写し取り、
    /// 題名と副題を付けてプレビューを出す。「印刷」でプリンタを選んで印刷する。
    /// プレビューは印刷と同じ描き方で A4 の紙の絵に描く（プリンタが無くても見られる）。
    /// 列幅は colWidths の見本文字列の幅（空ならその列の画面の幅）で、用紙の幅に収まらなければ縮める。
    /// </summary>
    public class frmPrint : Form
    {
        private Panel pnlTool;
        private Button btnPrint;
        private Button btnPrev;
        private Button btnNext;
        private Button btnClose;
        private Label lblPage;
        private PictureBox picPage;
        private PrintDocument pdSheet;

        string title = "", subtitle = "";
        List<string[]> lines = new List<string[]>();     // 0 行目が見出し
        int headCount = 1, footCount = 0;                // 見出し行と、最後のフッター行の数
        bool[] rightAlign;
        string[] samples;
        float[] screenWidths;
        int nextLine;                                    // 次のページの最初の明細行
        int pageCount;
        readonly List<Bitmap> pages = new List<Bitmap>();   // プレビューの各ページ（1/100 インチ＝1 ドット）
        int pageNo;

        public frmPrint()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            pnlTool = new Panel { Dock = DockStyle.Top, Height = 34 };
            btnPrint = new Button { Name = "btnPrint", Text = "印刷...", Location = new Point(6, 4), Size = new Size(90, 26) };
            btnPrev = new Button { Name = "btnPrev", Text = "◀", Location = new Point(110, 4), Size = new Size(36, 26) };
            lblPage = new Label { Name = "lblPage", Location = new Point(150, 9), Size = new Size(70, 20), TextAlign = ContentAlignment.TopCenter };
            btnNext = new Button { Name = "btnNext", Text = "▶", Location = new Point(224, 4), Size = new Size(36, 26) };
            btnClose = new Button { Name = "btnClose", Text = "閉じる", Location = new Point(274, 4), Size = new Size(90, 26), DialogResult = DialogResult.Cancel };
            pdSheet = new PrintDocument();
            picPage = new PictureBox { Name = "picPage", Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.DimGray };
            btnPrint.Click += new EventHandler(btnPrint_Click);
            btnPrev.Click += new EventHandler(btnPrev_Click);
            btnNext.Click += new EventHandler(btnNext_Click);
            pdSheet.BeginPrint += new PrintEventHandler(pdSheet_BeginPrint);
            pdSheet.PrintPage += new PrintPageEventHandler(pdSheet_PrintPage);
            pnlTool.Controls.AddRange(new Control[] { btnPrint, btnPrev, lblPage, btnNext, btnClose });
            Controls.Add(picPage);
            Controls.Add(pnlTool);
            CancelButton = btnClose;
            ClientSize = new Size(640, 720);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmPrint";
        }

        /// <summary>
        /// 表を写し取ってプレビューを開く（閉じるまで戻らない）。
        /// </summary>
        public void CopySheet(SheetView sheet, string title, string subtitle, Form owner, string[] colWidths)
        {
            this.title = title;
            this.subtitle = subtitle;
            Text = title + subtitle + " - 印刷";
            var cols = new List<int>();
            for (int c = 0; c < sheet.Columns.Count; c++)
                if (sheet.Columns[c].Visible) cols.Add(c);
            rightAlign = new bool[cols.Count];
            samples = new string[cols.Count];
            screenWidths = new float[cols.Count];
            string[] head = new string[cols.Count];
            for (int i = 0; i < cols.Count; i++)
            {
                head[i] = sheet.ColumnHeader.Cells[0, cols[i]].Text;
                if (head[i] == "") head[i] = sheet.Columns[cols[i]].Label ?? "";
                // colWidths is indexed by the sheet's column number, not the visible position. A
                // column without an entry gets an empty sample, and PrintPage then uses its screen
                // width.
                samples[i] = colWidths != null && cols[i] < colWidths.Length ? colWidths[cols[i]] : "";
                screenWidths[i] = sheet.Columns[cols[i]].Width;
            }
            lines.Clear();
            lines.Add(head);
            // Rows after the last one holding text are not copied, and hidden rows are skipped. A
            // sheet with no text gives -1, so only the header is added.
            int last = sheet.GetLastNonEmptyRow(NonEmptyItemFlag.Text);
            for (int r = 0; r <= last; r++)
                if (sheet.Rows[r].Visible) lines.Add(CopyRow(sheet.Cells, r, cols));
            footCount = 0;
            if (sheet.ColumnFooter.Visible)
                for (int r = 0; r < sheet.ColumnFooter.Rows.Count; r++)
                    if (sheet.ColumnFooter.Rows[r].Visible) { lines.Add(CopyRow(sheet.ColumnFooter.Cells, r, cols)); footCount++; }
            MakePages();
            M10.ShowDialog(this, owner);
        }

        // 1 行の文字。数値は桁区切りにして右寄せの列にする（コンボのセルは見えている文字）
        private string[] CopyRow(Cells cells, int r, List<int> cols)
        {
            string[] s = new string[cols.Count];
            for (int i = 0; i < cols.Count; i++)
            {
                object v = cells[r, cols[i]].Value;
                // Only numeric values other than strings, dates, booleans and combo cells are
                // reformatted, for example 1234.5 becomes "1,234.5" and 1000 becomes "1,000". Once
                // any row sets rightAlign for a column, it stays set for that column.
                if (v != null && !(v is string) && !(v is DateTime) && !(v is bool) && v is IConvertible && !(cells[r, cols[i]].CellType is FarPoint.Win.Spread.CellType.ComboBoxCellType))
                {
                    s[i] = Convert.ToDecimal(v).ToString("#,0.##");
                    rightAlign[i] = true;
                }
                else s[i] = cells[r, cols[i]].Text;
            }
            return s;
        }

        private void pdSheet_BeginPrint(object sender, PrintEventArgs e)
        {
            // Index 0 of lines is the header, so body lines start at headCount. Resetting here
            // lets a printout made after the preview start again from the first line.
            nextLine = headCount;
            pageCount = 0;
        }

        private void pdSheet_PrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle m = e.MarginBounds;
            Font f = M10.m10d.sfont ?? Font;     // 表は画面の字で（窓のボタンは既定の字のまま、高さに収まるように）
            float lh = f.GetHeight(g) + 6;
            float y = m.Top;
            pageCount++;
            using (Font tf = new Font(f.FontFamily, f.Size * 1.4f, FontStyle.Bold))
            {
                g.DrawString(title + subtitle, tf, Brushes.Black, m.Left, y);
                y += tf.GetHeight(g) + 8;
            }
            // 列幅：見本文字列（空なら画面の幅）、用紙からはみ出すなら比で縮める
            float[] w = new float[samples.Length];
            float total = 0;
            for (int i = 0; i < w.Length; i++)
            {
                // A screen width in 96-dpi pixels becomes hundredths of an inch, so 96 pixels
                // gives 100 units.
                w[i] = samples[i] != "" ? g.MeasureString(samples[i], f).Width + 6 : screenWidths[i] * 100f / 96f;
                total += w[i];
            }
            // For example, columns totalling 900 on a 627-wide margin give k about 0.70, so every
            // column keeps its share of the width.
            float k = total > m.Width ? m.Width / total : 1f;
            for (int i = 0; i < w.Length; i++) w[i] *= k;
            if (k < 1f) f = new Font(f.FontFamily, f.Size * k);   // 列が収まらないときは字も縮める

            y = DrawLine(g, lines[0], w, m.Left, y, lh, f, true);
            int body = lines.Count - headCount - footCount;
            // Room is kept at the bottom for the footer lines. At least one row is printed per
            // page, so the loop in MakePages always moves forward.
            int rows = Math.Max(1, (int)((m.Bottom - y - lh * footCount) / lh));
            // end is exclusive and never passes the last body line, which sits just before the
            // footer lines.
            int end = Math.Min(nextLine + rows, headCount + body);
            for (; nextLine < end; nextLine++) y = DrawLine(g, lines[nextLine], w, m.Left, y, lh, f, false);
            // HasMorePages is decided before the footer lines are drawn, so they appear only once,
            // under the last body row.
            e.HasMorePages = nextLine < headCount + body;
            // 合計などのフッター行は最後のページに
            if (!e.HasMorePages)
                for (int i = lines.Count - footCount; i < lines.Count; i++) y = DrawLine(g, lines[i], w, m.Left, y, lh, f, true);
            using (Font pf = new Font(f.FontFamily, f.Size * 0.9f))
                g.DrawString(pageCount.ToString(), pf, Brushes.Black, m.Left + m.Width / 2, m.Bottom + 10);
        }

        private float DrawLine(Graphics g, string[] cells, float[] w, float x, float y, float lh, Font f, bool shade)
        {
            var sfL = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter, LineAlignment = StringAlignment.Center };
            var sfR = new StringFormat(sfL) { Alignment = StringAlignment.Far };
            for (int i = 0; i < cells.Length; i++)
            {
                var rc = new RectangleF(x, y, w[i], lh);
                if (shade) g.FillRectangle(Brushes.Gainsboro, rc);
                g.DrawRectangle(Pens.Gray, rc.X, rc.Y, rc.Width, rc.Height);
                // The header row is recognised by reference to lines[0], so it is never
                // right-aligned.
                g.DrawString(cells[i], f, Brushes.Black, RectangleF.Inflate(rc, -3, 0), rightAlign[i] && cells != lines[0] ? sfR : sfL);
                x += w[i];
            }
            return y + lh;
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            using (PrintDialog pd = new PrintDialog { Document = pdSheet, UseEXDialog = true })
            {
                if (pd.ShowDialog(this) != DialogResult.OK) return;
                try { pdSheet.Print(); }
                catch (Exception ex) { M10.m10d.MsgBox("印刷できませんでした。\n" + ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
            }
        }

        // 余白 1 インチの A4 に全ページを描く
        private void MakePages()
        {
            // Bitmaps from an earlier CopySheet are released before new pages are built.
            foreach (Bitmap b in pages) b.Dispose();
            pages.Clear();
            pdSheet_BeginPrint(pdSheet, new PrintEventArgs());
            PrintPageEventArgs e;
            do
            {
                // At 100 dpi, 827×1169 dots is A4 (8.27×11.69 inches). The margin rectangle leaves
                // one inch, 100 dots, on every side.
                var b = new Bitmap(827, 1169);
                b.SetResolution(100, 100);
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    e = new PrintPageEventArgs(g, new Rectangle(100, 100, 627, 969), new Rectangle(0, 0, 827, 1169), null);
                    pdSheet_PrintPage(pdSheet, e);
                }
                pages.Add(b);
            } while (e.HasMorePages);
            ShowPage(0);
        }

        private void ShowPage(int n)
        {
            pageNo = n;
            picPage.Image = pages[n];
            lblPage.Text = (n + 1) + " / " + pages.Count;
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            if (pageNo > 0) ShowPage(pageNo - 1);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (pageNo < pages.Count - 1) ShowPage(pageNo + 1);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The image is detached first so the PictureBox does not paint a bitmap that has been
            // disposed.
            picPage.Image = null;
            foreach (Bitmap b in pages) b.Dispose();
            pages.Clear();
            base.OnFormClosed(e);
        }
    }
}
