/*
 * A numeric entry box that holds a decimal value, clamped to Minimum..Maximum and rounded to
 * DecimalPlaces, beside the text the user edits. Each text change is parsed and passed through
 * SetValue, which stores the value and raises ValueChanged only when it actually differs. The text
 * is reformatted only by ShowValue: on leaving the box, or when Value or DecimalPlaces is set. The
 * _setting flag keeps that rewrite from being parsed back. The spin and calculator buttons go
 * through the Value setter, so they clamp, notify and reformat at once.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace mom10
{
    /// <summary>
    /// 数値入力ボックス。右寄せの数値の後ろに単位(円、% など)を表示し、
    /// 必要ならスピンボタン(Increment ずつ増減)と電卓ボタン(M10.ShowCalc)を右端に付ける。
    /// 入力中の文字列は打つたびに Value へ反映し(ValueChanged)、フォーカスが離れると書式を整える。
    /// </summary>
    public class zNumeric : UserControl
    {
        /// <summary>
        /// Raised after the stored value changes, whether from typing, the spin, the calculator or
        /// code setting Value. It is not raised when the new input clamps and rounds to the same
        /// number.
        /// </summary>
        public event EventHandler ValueChanged;

        private readonly TextBox txt = new TextBox();
        private readonly Label lblUnit = new Label();
        private readonly Control spin = new Control();
        private readonly Button btnCalc = new Button();
        private decimal _value, _min, _max = 100, _inc = 1;
        private int _decimal;
        private Color _negColor = Color.Red;
        /// <summary>
        /// True only while ShowValue writes the text, so txt_TextChanged ignores that write.
        /// </summary>
        private bool _setting;

        public zNumeric()
        {
            txt.BorderStyle = BorderStyle.None;
            txt.TextAlign = HorizontalAlignment.Right;
            txt.Dock = DockStyle.Fill;
            txt.Text = "0";
            txt.TextChanged += txt_TextChanged;
            txt.KeyPress += (s, e) =>
            {
                OnKeyPress(e);
                // 数字・符号・小数点・桁区切りと制御文字だけを通す
                if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && "-.,".IndexOf(e.KeyChar) < 0) e.Handled = true;
            };
            txt.Leave += (s, e) => ShowValue();
            lblUnit.AutoSize = true;
            lblUnit.Dock = DockStyle.Right;
            lblUnit.TextAlign = ContentAlignment.MiddleLeft;
            // スピンボタン: 上半分で増、下半分で減
            spin.Width = 14;
            spin.Dock = DockStyle.Right;
            spin.Visible = false;
            spin.Paint += (s, e) =>
            {
                int h = spin.Height / 2;
                ControlPaint.DrawScrollButton(e.Graphics, 0, 0, spin.Width, h, ScrollButton.Up, ButtonState.Normal);
                ControlPaint.DrawScrollButton(e.Graphics, 0, h, spin.Width, spin.Height - h, ScrollButton.Down, ButtonState.Normal);
            };
            spin.MouseDown += (s, e) =>
            {
                if (ReadOnly) return;
                // With a height of 20, presses at Y 0 to 9 add Increment and presses lower down
                // subtract it; SetValue then clamps the result.
                Value += e.Y < spin.Height / 2 ? _inc : -_inc;
                txt.Focus();
            };
            btnCalc.Text = "計";
            btnCalc.Width = 18;
            btnCalc.Dock = DockStyle.Right;
            btnCalc.FlatStyle = FlatStyle.Flat;
            btnCalc.Padding = Padding.Empty;
            btnCalc.TabStop = false;
            btnCalc.Visible = false;
            btnCalc.Click += (s, e) =>
            {
                if (ReadOnly) return;
                Value = M10.ShowCalc(PointToScreen(new Point(0, Height)), _value);
                txt.Focus();
            };
            // Dock は後に追加したものから右端に並ぶ: [数値][単位][スピン][電卓]
            Controls.AddRange(new Control[] { txt, lblUnit, spin, btnCalc });
        }

        public decimal Value
        {
            get { return _value; }
            set
            {
                // Reformats the text even when SetValue finds no change, so a typed out-of-range
                // or unrounded entry is replaced by the stored value.
                SetValue(value);
                ShowValue();
            }
        }

        /// <summary>
        /// Each setter pushes the other bound along so Minimum never exceeds Maximum; the current
        /// value is not clamped again here.
        /// </summary>
        public decimal Minimum { get { return _min; } set { _min = value; if (_max < _min) _max = _min; } }
        public decimal Maximum { get { return _max; } set { _max = value; if (_min > _max) _min = _max; } }
        public decimal Increment { get { return _inc; } set { _inc = value; } }
        public int DecimalPlaces { get { return _decimal; } set { _decimal = value; ShowValue(); } }
        public string Unit { get { return lblUnit.Text; } set { lblUnit.Text = value; } }
        public bool SpinButton { get { return spin.Visible; } set { spin.Visible = value; } }
        public bool CalcButton { get { return btnCalc.Visible; } set { btnCalc.Visible = value; } }
        public bool ReadOnly { get { return txt.ReadOnly; } set { txt.ReadOnly = value; } }
        public Color NegativeForeColor { get { return _negColor; } set { _negColor = value; SetColor(); } }

        /// <summary>キャレット位置(選択なし)</summary>
        public int SelectStart
        {
            get { return txt.SelectionStart; }
            set { txt.Select(Math.Min(value, txt.TextLength), 0); }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; txt.BackColor = value; lblUnit.BackColor = value; }
        }

        /// <summary>数値を編集する部分の幅(単位・ボタン・枠を除く)</summary>
        public int GetEditWidth() => txt.Width;

        public void AllSelect() => txt.SelectAll();

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            txt.Focus();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            SetColor();
        }

        private void SetValue(decimal v)
        {
            // Clamps first, then rounds with Math.Round's default to-even midpoint rule: with 0
            // places, 2.5 becomes 2 and 3.5 becomes 4. With a range of 0..100, a typed 150 stores
            // 100 while the box still shows 150 until it is left.
            v = Math.Round(Math.Max(_min, Math.Min(_max, v)), _decimal);
            if (v == _value) return;
            _value = v;
            SetColor();
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ShowValue()
        {
            _setting = true;
            // The N format adds the culture's group separators, so 1234.5 with 2 places shows as
            // 1,234.50 in a culture that uses a comma and a point.
            txt.Text = _value.ToString("N" + _decimal);
            _setting = false;
        }

        private void SetColor() => txt.ForeColor = _value < 0 ? _negColor : ForeColor;

        private void txt_TextChanged(object sender, EventArgs e)
        {
            if (_setting) return;
            decimal v;
            // An empty box or a lone minus sign, as met while starting a negative number, counts
            // as 0. Text that fails to parse leaves the value unchanged.
            if (txt.Text.Trim() == "" || txt.Text.Trim() == "-") v = 0;
            else if (!decimal.TryParse(txt.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out v)) return;
            SetValue(v);
        }
    }
}
