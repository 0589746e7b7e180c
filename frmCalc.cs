/*
 * 電卓。mnuMomCalc/tbCalc からは非モーダルで開き、OK で答えをクリップボードに写す。金額欄の電卓ボタン
 * （M10.ShowCalc）からは欄の値から始まるダイアログで、OK の答えが欄に入る（キャンセルは元のまま）。
 * 四則は入力順に計算する（1+2×3 は 9）。キーボードの数字・演算子（* は ×、/ は ÷）・= ・BackSpace も効く。
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace mom10
{
    public class frmCalc : Form
    {
        private Label lblDisp;
        private Button btnOK, btnCancel;
        private decimal acc;
        private char op;
        private string entry = "0";
        private bool fresh = true;

        public frmCalc() : this(0m) { }

        public frmCalc(decimal value)
        {
            InitializeComponent();
            entry = norm(value);
            show();
        }

        private void InitializeComponent()
        {
            lblDisp = new Label { Name = "lblDisp", Location = new Point(8, 8), Size = new Size(200, 30), BorderStyle = BorderStyle.Fixed3D, TextAlign = ContentAlignment.MiddleRight, BackColor = Color.White, Font = new Font(Font.FontFamily, 14f) };
            Controls.Add(lblDisp);
            string[] keys = { "C", "←", "±", "÷", "7", "8", "9", "×", "4", "5", "6", "-", "1", "2", "3", "+", "0", "00", ".", "=" };
            for (int i = 0; i < keys.Length; i++)
            {
                var b = new Button { Text = keys[i], Location = new Point(8 + i % 4 * 50, 44 + i / 4 * 34), Size = new Size(48, 32), TabStop = false };
                b.Click += (s, e) => Press(((Button)s).Text);
                Controls.Add(b);
            }
            btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(58, 218), Size = new Size(73, 28), DialogResult = DialogResult.OK };
            btnCancel = new Button { Name = "btnCancel", Text = "キャンセル", Location = new Point(135, 218), Size = new Size(73, 28), DialogResult = DialogResult.Cancel };
            btnOK.Click += new EventHandler(btnOK_Click);
            Controls.AddRange(new Control[] { btnOK, btnCancel });
            CancelButton = btnCancel;
            ClientSize = new Size(216, 254);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            KeyPreview = true;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmCalc";
            Text = "電卓";
            KeyPress += new KeyPressEventHandler(frmCalc_KeyPress);
        }

        /// <summary>今の答え（計算途中なら、そこまでを計算した値）</summary>
        public decimal Value
        {
            get { return op == '\0' || fresh ? cur() : calc(acc, op, cur()); }
        }

        private decimal cur() => decimal.Parse(entry, CultureInfo.InvariantCulture);

        private static decimal calc(decimal a, char o, decimal b)
        {
            switch (o)
            {
                case '+': return a + b;
                case '-': return a - b;
                case '×': return a * b;
                case '÷': return b == 0 ? 0 : a / b;
                default: return b;
            }
        }

        /// <summary>ボタン一つ分（数字、00、.、+ - × ÷ =、C、←、±）</summary>
        public void Press(string k)
        {
            if (k.Length > 0 && char.IsDigit(k[0]))
            {
                if (fresh) entry = "0";
                entry = (entry == "0" ? "" : entry) + k;
                if (entry.Length > 1 && entry.TrimStart('0') == "") entry = "0";
                fresh = false;
            }
            else if (k == ".")
            {
                if (fresh) entry = "0";
                if (entry.IndexOf('.') < 0) entry += ".";
                fresh = false;
            }
            else if (k == "←")
            {
                if (!fresh) entry = entry.Length > 1 && entry != "-0" ? entry.Substring(0, entry.Length - 1).TrimEnd('-') : "0";
                if (entry == "") entry = "0";
            }
            else if (k == "±")
            {
                entry = entry.StartsWith("-") ? entry.Substring(1) : entry == "0" ? entry : "-" + entry;
            }
            else if (k == "C")
            {
                acc = 0; op = '\0'; entry = "0"; fresh = true;
            }
            else if ("+-×÷=".Contains(k))
            {
                if (op == '÷' && cur() == 0 && !fresh) M10.m10d.MsgBoard("0 では割れません。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                if (!fresh || op == '\0') entry = norm(Value);
                acc = cur();
                op = k == "=" ? '\0' : k[0];
                fresh = true;
            }
            show();
        }

        private static string norm(decimal v)
        {
            return Math.Round(v, 10).ToString("0.##########", CultureInfo.InvariantCulture);
        }

        private void show()
        {
            lblDisp.Text = decimal.TryParse(entry, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal v) && entry.IndexOf('.') < 0 ? v.ToString("#,0") : entry;
        }

        private void frmCalc_KeyPress(object sender, KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            string k = char.IsDigit(c) || c == '.' || c == '+' || c == '-' || c == '=' ? c.ToString()
                : c == '*' ? "×" : c == '/' ? "÷" : c == '\b' ? "←" : null;
            if (k == null) return;
            Press(k);
            e.Handled = true;
        }

        /* 残っている計算を済ませる。単独の電卓は答えをクリップボードに写して閉じる */
        private void btnOK_Click(object sender, EventArgs e)
        {
            Press("=");
            if (!Modal)
            {
                Clipboard.SetText(norm(Value));
                Close();
            }
        }
    }
}
