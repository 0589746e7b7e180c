// Stand-in for ComponentOne C1Input (C1.Win.C1Input): a text box with a drop-down button (C1DropDownControl),
// a date box on top of it (C1DateEdit) and the drop-down form base class (DropDownForm), with only the
// members mom10 calls. Settings the code makes are kept as plain state.
// A drop-down form is created by DropDownFormClassName (a type name searched in the loaded assemblies) or,
// for a date box without one, is a month calendar. The form reads OwnerControl.Value when it is shown
// (OnVisibleChanged), sets OwnerControl.Value/Text to the choice and calls CloseDropDown(); shown modally
// (ShowDialog) CloseDropDown() ends the dialog with OK.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.C1Input
{
    public enum CalendarType { Gregorian }
    [Flags] public enum DropDownControlButtonFlags { None = 0, DropDown = 1 }
    public enum DropDownFormAlignmentEnum { LeftAlignedBelow, RightAlignedBelow }
    public enum DropDownStyle { Default, DropDownList }
    [Flags] public enum FormatInfoInheritFlags { None = 0, NullText = 1, EmptyAsNull = 2, TrimStart = 4, TrimEnd = 8 }
    public enum FormatTypeEnum { ShortDate, LongTime, CustomFormat }
    public enum PostValidationTypeEnum { None, PostValidatingEvent }
    public enum UpDownButtonAlignment { Left, Center }
    public enum VerticalAlignEnum { Top, Center }
    public enum VisualStyle { System, Office2007Blue }

    public class DropDownControlButtonImages
    {
        readonly C1DropDownControl owner;
        internal DropDownControlButtonImages(C1DropDownControl o) { owner = o; }
        public Image DropImage { get => owner.button.Image; set => owner.button.Image = value; }
    }

    /// <summary>
    /// Of these settings only Font reaches the month calendar this stub drops down; DayNameLength
    /// and the visual styles are kept but never applied, unlike the C1 date box, which shows them
    /// on its calendar.
    /// </summary>
    public class DropDownCalendar
    {
        public int DayNameLength { get; set; }
        public Font Font { get; set; }
        public VisualStyle VisualStyle { get; set; }
        public VisualStyle VisualStyleBaseStyle { get; set; }
    }

    public class FormatInfo
    {
        internal FormatTypeEnum? type;
        public CalendarType CalendarType { get; set; }
        public string CustomFormat { get; set; }
        public FormatTypeEnum FormatType { get => type ?? FormatTypeEnum.ShortDate; set => type = value; }
        public FormatInfoInheritFlags Inherit { get; set; }
    }

    public class PostValidation
    {
        public bool AllowDbNull { get; set; } = true;
        /// <summary>
        /// Validation is only stored here: this stub raises no post-validating event for it, and
        /// ParseText reads only AllowDbNull.
        /// </summary>
        public PostValidationTypeEnum Validation { get; set; }
    }

    public class DropDownForm : Form
    {
        public DropDownForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            KeyPreview = true;
        }

        // The control that dropped this form down; null when the form is shown on its own.
        public C1DropDownControl OwnerControl { get; internal set; }

        public void CloseDropDown()
        {
            if (Modal) DialogResult = DialogResult.OK;
            else Hide();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (!Modal && OwnerControl != null) Hide();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || e.KeyCode != Keys.Escape) return;
            if (Modal) DialogResult = DialogResult.Cancel;
            else Hide();
        }
    }

    public class C1DropDownControl : UserControl, ISupportInitialize
    {
        internal readonly TextBox box = new TextBox { BorderStyle = BorderStyle.None, Dock = DockStyle.Fill };
        internal readonly Button button = new Button { Dock = DockStyle.Right, Width = 16, TabStop = false, FlatStyle = FlatStyle.Flat };
        DropDownForm dropDown;
        object value;
        DropDownStyle style;
        string className;
        protected bool initializing;

        public C1DropDownControl()
        {
            Controls.Add(box);
            Controls.Add(button);
            ButtonImages = new DropDownControlButtonImages(this);
            Height = box.PreferredHeight + 2;
            button.Click += (s, e) => OpenDropDown();
            button.Paint += (s, e) =>
            {
                if (button.Image != null) return;
                int x = button.Width / 2, y = button.Height / 2;
                e.Graphics.FillPolygon(Brushes.Black, new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) });
            };
            box.Click += (s, e) => { if (style == DropDownStyle.DropDownList) OpenDropDown(); };
            box.TextChanged += (s, e) => OnTextChanged(e);
            box.KeyDown += (s, e) => { OnKeyDown(e); if (!e.Handled && e.KeyCode == Keys.Down && e.Alt) OpenDropDown(); };
            box.KeyUp += (s, e) => OnKeyUp(e);
            box.KeyPress += (s, e) => OnKeyPress(e);
        }

        public DropDownControlButtonImages ButtonImages { get; }
        public int ButtonWidth { get => button.Width; set => button.Width = value; }
        public DropDownControlButtonFlags VisibleButtons { get => button.Visible ? DropDownControlButtonFlags.DropDown : DropDownControlButtonFlags.None; set => button.Visible = (value & DropDownControlButtonFlags.DropDown) != 0; }
        public DropDownStyle DropDownStyle { get => style; set { style = value; box.ReadOnly = value == DropDownStyle.DropDownList; } }
        public DropDownFormAlignmentEnum DropDownFormAlign { get; set; }
        public Padding ImagePadding { get; set; }
        // When set, Text is kept apart from Value; otherwise Text shows Value.
        public bool TextDetached { get; set; }
        public bool AcceptsTab { get => box.AcceptsTab; set => box.AcceptsTab = value; }

        public string DropDownFormClassName
        {
            get => className;
            set { className = value; dropDown = null; }
        }

        // The drop-down form, made on first use from DropDownFormClassName.
        public DropDownForm DropDownForm
        {
            get
            {
                if (dropDown == null && !string.IsNullOrEmpty(className))
                    foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                        if (a.GetType(className) is Type t) { dropDown = (DropDownForm)Activator.CreateInstance(t); break; }
                if (dropDown == null) dropDown = CreateDefaultDropDown();
                if (dropDown != null) dropDown.OwnerControl = this;
                return dropDown;
            }
        }

        protected virtual DropDownForm CreateDefaultDropDown() => null;

        public override string Text { get => box.Text; set => box.Text = value; }

        public object Value
        {
            get => value;
            set
            {
                bool changed = !Equals(this.value, value);
                this.value = value;
                if (!TextDetached) box.Text = FormatValue(value);
                if (changed && !initializing) ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ValueChanged;

        protected virtual string FormatValue(object v) => Convert.ToString(v, CultureInfo.CurrentCulture);

        void OpenDropDown()
        {
            var f = DropDownForm;
            if (f == null || f.Visible) return;
            var p = PointToScreen(new Point(0, Height));
            if (DropDownFormAlign == DropDownFormAlignmentEnum.RightAlignedBelow) p.X += Width - f.Width;
            f.Location = p;
            f.Show(FindForm());
            f.Activate();
        }

        void ISupportInitialize.BeginInit() => initializing = true;
        void ISupportInitialize.EndInit() => initializing = false;
    }

    public class C1DateEdit : C1DropDownControl
    {
        public C1DateEdit()
        {
            box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) ParseText(); };
            box.Leave += (s, e) => ParseText();
        }

        /// <summary>
        /// AllowSpinLoop, BorderColor, NegativeForeColor, UpDownButtonAlignment, VerticalAlign and
        /// VisualStyleBaseStyle are only stored in this stub and change nothing on screen, whereas
        /// the C1DateEdit control applies them when it draws and edits.
        /// </summary>
        public bool AllowSpinLoop { get; set; }
        public Color BorderColor { get; set; }
        public DropDownCalendar Calendar { get; } = new DropDownCalendar();
        public string CustomFormat { get; set; }
        public FormatTypeEnum FormatType { get; set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public Color NegativeForeColor { get; set; }
        public PostValidation PostValidation { get; } = new PostValidation();
        public UpDownButtonAlignment UpDownButtonAlignment { get; set; }
        public VerticalAlignEnum VerticalAlign { get; set; }
        public VisualStyle VisualStyleBaseStyle { get; set; }

        // The display format's own type and pattern when it has them, else the control's.
        string Pattern(FormatInfo f)
        {
            switch (f.type ?? FormatType)
            {
                case FormatTypeEnum.CustomFormat: return f.CustomFormat ?? CustomFormat ?? "d";
                case FormatTypeEnum.LongTime: return "T";
                default: return "d";
            }
        }

        protected override string FormatValue(object v) => v is DateTime d ? d.ToString(Pattern(DisplayFormat), CultureInfo.CurrentCulture) : "";

        // Typed text becomes the value when it reads as a date; otherwise the text goes back to the value.
        void ParseText()
        {
            if (DateTime.TryParseExact(Text, Pattern(EditFormat), CultureInfo.CurrentCulture, DateTimeStyles.None, out var d)
                || DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
                Value = Value is DateTime old ? d.Date + old.TimeOfDay : d;
            else if (Text.Length > 0 || !PostValidation.AllowDbNull) Text = FormatValue(Value);
            else Value = null;
        }

        protected override DropDownForm CreateDefaultDropDown()
        {
            var f = new DropDownForm();
            var cal = new MonthCalendar { MaxSelectionCount = 1, Location = new Point(0, 0) };
            if (Calendar.Font != null) cal.Font = Calendar.Font;
            f.Controls.Add(cal);
            f.ClientSize = cal.Size;
            f.VisibleChanged += (s, e) => { if (f.Visible && Value is DateTime d) cal.SetDate(d); };
            cal.DateSelected += (s, e) => { Value = e.Start; f.CloseDropDown(); };
            return f;
        }
    }
}
