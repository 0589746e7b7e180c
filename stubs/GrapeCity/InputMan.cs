// Stand-in for the GrapeCity InputMan cell types for Spread (GrapeCity.Win.Spread.InputMan.CellType and
// .Fields): number and date cells that format by their field settings, with plain TextBox editors
// that carry out the shortcut keys the mom10 designer files assign.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Editors
{
    /// <summary>Common editor of the InputMan cells: a TextBox that runs its shortcut keys, then hands
    /// other keys to the spread.</summary>
    public abstract class GcEditBox : TextBox
    {
        internal Dictionary<Keys, string> Shortcuts;
        internal abstract bool Shortcut(string action);

        protected override bool IsInputKey(Keys keyData) => GeneralEditor.EditorKey(keyData) || base.IsInputKey(keyData);

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && Shortcuts != null && Shortcuts.TryGetValue(e.KeyData, out var a) && Shortcut(a)) e.Handled = e.SuppressKeyPress = true;
            if (!e.Handled) (Parent as FarPoint.Win.Spread.FpSpread)?.EditorKeyDown(e);
        }
    }
}

namespace GrapeCity.Win.Spread.InputMan
{
    /// <summary>Reads the decimal a user typed (digits, separators, sign).</summary>
    internal static class NumberText
    {
        internal static decimal? Read(string s) =>
            decimal.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out decimal d) ? d : (decimal?)null;
    }
}

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    public enum EditMode { Insert, Overwrite }
    public enum ShowLiterals { PreDisplay }

    public class ShortcutDictionaryEntry
    {
        internal readonly Keys Key; internal readonly string Action;
        public ShortcutDictionaryEntry(Keys key, string action) { Key = key; Action = action; }
    }

    public class ShortcutDictionary
    {
        internal readonly Dictionary<Keys, string> Map = new Dictionary<Keys, string>();
        public void AddRange(ShortcutDictionaryEntry[] entries) { foreach (var e in entries) Map[e.Key] = e.Action; }
    }

    public abstract class SideButtonBaseInfo { }

    public class SideButtonInfo : SideButtonBaseInfo
    {
        public int ButtonWidth { get; set; }
        public int Interval { get; set; }
        public LeftRightAlignment Position { get; set; }
    }

    public class SideButtonCollectionInfo
    {
        internal readonly List<SideButtonBaseInfo> List = new List<SideButtonBaseInfo>();
        public void AddRange(SideButtonBaseInfo[] buttons) => List.AddRange(buttons);
    }

    /// <summary>A button beside an InputMan editor.</summary>
    public class SideButton : Button { }

    public class DropDownInfo { public bool AllowDrop { get; set; } = true; }
    public class DropDownCalculatorInfo { public ContentAlignment ContentAlignment { get; set; } }
    public class DropDownCalendarInfo { public Image TodayImage { get; set; } }
    public class NumberSpinInfo { public bool AllowSpin { get; set; } }
    public class DateSpinInfo { public bool AllowSpin { get; set; } }

    public class NumberFieldsInfo
    {
        public NumberIntegerPartFieldInfo IntegerPart { get; } = new NumberIntegerPartFieldInfo();
        public NumberDecimalPartFieldInfo DecimalPart { get; } = new NumberDecimalPartFieldInfo();
        public NumberSignFieldInfo SignSuffix { get; } = new NumberSignFieldInfo();
    }

    public class DateTimeFieldCollectionInfo
    {
        internal readonly List<DateFieldInfo> List = new List<DateFieldInfo>();
        public void AddRange(DateFieldInfo[] fields) => List.AddRange(fields);
    }

    public class GcNumberCellType : BaseCellType
    {
        public bool ClearCollection { get => false; set { if (value) { SideButtons.List.Clear(); ShortcutKeys.Map.Clear(); } } }
        /// <summary>
        /// DropDown, DropDownCalculator, Spin and SideButtons are only stored in this stub, so the
        /// editor shows no drop-down calculator, no spin and no side buttons, unlike InputMan,
        /// which builds them from these settings.
        /// </summary>
        public DropDownInfo DropDown { get; } = new DropDownInfo();
        public DropDownCalculatorInfo DropDownCalculator { get; } = new DropDownCalculatorInfo();
        /// <summary>
        /// EditMode is only stored in this stub, so the TextBox editor always inserts, unlike
        /// InputMan, where Overwrite makes typed characters replace the ones at the caret.
        /// </summary>
        public EditMode EditMode { get; set; }
        public NumberFieldsInfo Fields { get; } = new NumberFieldsInfo();
        public decimal MaxValue { get; set; } = decimal.MaxValue;
        public decimal MinValue { get; set; } = decimal.MinValue;
        public ShortcutDictionary ShortcutKeys { get; } = new ShortcutDictionary();
        public SideButtonCollectionInfo SideButtons { get; } = new SideButtonCollectionInfo();
        public NumberSpinInfo Spin { get; } = new NumberSpinInfo();
        public object Clone() => MemberwiseClone();
        internal override bool NumericText => true;

        public override string Format(object o)
        {
            if (o == null || o is string s && s == "") return "";
            decimal d;
            try { d = Convert.ToDecimal(o, CultureInfo.CurrentCulture); } catch (FormatException) { return o.ToString(); }
            var dp = Fields.DecimalPart;
            string f = new string('0', Math.Max(1, Fields.IntegerPart.MinDigits)) +
                (dp.MaxDigits > 0 ? "." + new string('0', Math.Min(dp.MinDigits, dp.MaxDigits)) + new string('#', Math.Max(0, dp.MaxDigits - dp.MinDigits)) : "");
            return d < 0 ? "-" + (-d).ToString(f, CultureInfo.InvariantCulture) + Fields.SignSuffix.NegativePattern : d.ToString(f, CultureInfo.InvariantCulture);
        }

        public override object Parse(string s)
        {
            var d = InputMan.NumberText.Read(s);
            if (d == null) return null;
            return Math.Max(MinValue, Math.Min(MaxValue, Math.Round(d.Value, Math.Max(0, Fields.DecimalPart.MaxDigits), MidpointRounding.AwayFromZero)));
        }

        internal override Control CreateEditor() => new GcNumberEditingControl(this);
    }

    public class GcDateTimeCellType : BaseCellType
    {
        public bool ClearCollection { get => false; set { if (value) { Fields.List.Clear(); SideButtons.List.Clear(); ShortcutKeys.Map.Clear(); } } }
        public DropDownInfo DropDown { get; } = new DropDownInfo();
        /// <summary>
        /// DropDown, DropDownCalendar, Spin and SideButtons are only stored in this stub, so the
        /// date editor opens no drop-down calendar, does not spin and has no side buttons, unlike
        /// InputMan.
        /// </summary>
        public DropDownCalendarInfo DropDownCalendar { get; } = new DropDownCalendarInfo();
        public DateTimeFieldCollectionInfo Fields { get; } = new DateTimeFieldCollectionInfo();
        public DateTime MaxDate { get; set; } = DateTime.MaxValue;
        public DateTime MinDate { get; set; } = DateTime.MinValue;
        public ShortcutDictionary ShortcutKeys { get; } = new ShortcutDictionary();
        public ShowLiterals ShowLiterals { get; set; }
        public SideButtonCollectionInfo SideButtons { get; } = new SideButtonCollectionInfo();
        public DateSpinInfo Spin { get; } = new DateSpinInfo();
        public object Clone() => MemberwiseClone();

        string Pattern => Fields.List.Count == 0 ? "yyyy/MM/dd" : string.Concat(Fields.List.Select(f => f.Pattern));

        public override string Format(object o) => o is DateTime d ? d.ToString(Pattern, CultureInfo.InvariantCulture) : base.Format(o);

        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            if (!DateTime.TryParseExact(s, Pattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) && !DateTime.TryParse(s, out d)) return null;
            return d < MinDate ? MinDate : d > MaxDate ? MaxDate : d;
        }

        internal override Control CreateEditor() => new GcDateTime(this);
    }

    /// <summary>The number editor: its value is the typed text read as a decimal.</summary>
    public class GcNumber : Editors.GcEditBox
    {
        readonly GcNumberCellType type;
        internal GcNumber(GcNumberCellType type) { this.type = type; Shortcuts = type.ShortcutKeys.Map; TextAlign = System.Windows.Forms.HorizontalAlignment.Right; }
        public decimal? Value { get => type.Parse(Text) as decimal?; set => Text = type.Format(value); }

        internal override bool Shortcut(string action)
        {
            switch (action)
            {
                case "SetZero": Value = 0; return true;
                case "SwitchSign": Value = -(Value ?? 0); return true;
                case "ShortcutClear": Text = ""; return true;
            }
            return false;
        }
    }

    public class GcNumberEditingControl : GcNumber
    {
        internal GcNumberEditingControl(GcNumberCellType type) : base(type) { }
    }

    /// <summary>The date editor: its value is the typed text read as a date between MinDate and MaxDate.</summary>
    public class GcDateTime : Editors.GcEditBox
    {
        readonly GcDateTimeCellType type;
        internal GcDateTime(GcDateTimeCellType type) { this.type = type; Shortcuts = type.ShortcutKeys.Map; MinDate = type.MinDate; MaxDate = type.MaxDate; }
        public DateTime MinDate { get; set; }
        public DateTime MaxDate { get; set; }

        public DateTime? Value
        {
            get
            {
                var d = type.Parse(Text) as DateTime?;
                return d == null ? null : d < MinDate ? MinDate : d > MaxDate ? MaxDate : d;
            }
            set => Text = type.Format(value);
        }

        internal override bool Shortcut(string action)
        {
            switch (action)
            {
                case "SetNow": Value = DateTime.Today; return true;
                case "ShortcutClear": Text = ""; return true;
            }
            return false;
        }
    }
}

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    public abstract class DateFieldInfo
    {
        internal abstract string Pattern { get; }
    }
    public class DateYearFieldInfo : DateFieldInfo { internal override string Pattern => "yyyy"; }
    public class DateMonthFieldInfo : DateFieldInfo { internal override string Pattern => "MM"; }
    public class DateDayFieldInfo : DateFieldInfo { internal override string Pattern => "dd"; }
    public class DateLiteralFieldInfo : DateFieldInfo
    {
        public string Text { get; set; } = "";
        internal override string Pattern => "'" + Text.Replace("'", "\\'") + "'";
    }

    public class NumberIntegerPartFieldInfo
    {
        public int MaxDigits { get; set; } = 9;
        public int MinDigits { get; set; } = 1;
    }
    public class NumberDecimalPartFieldInfo
    {
        public int MaxDigits { get; set; }
        public int MinDigits { get; set; }
    }
    public class NumberSignFieldInfo
    {
        public string NegativePattern { get; set; } = "";
    }
}
