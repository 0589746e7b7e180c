// Stand-in for FarPoint Spread (namespace FarPoint.Win.Spread): the event arguments, delegates and
// enums the mom10 forms use with the FpSpread stand-in.
using System;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    public enum BorderCollapse { Default, Collapse }
    public enum ButtonDrawModes { Always, CurrentCell, CurrentRow }
    public enum CellHorizontalAlignment { General, Left, Center, Right }
    public enum CellVerticalAlignment { General, Top, Center, Bottom }
    public enum ClipboardOptions { AllHeaders, NoHeaders }
    public enum CursorType { Normal, ColumnResize, MouseDownAndMove }
    public enum GridLineType { None, Flat }
    public enum InputMapMode { WhenFocused, WhenAncestorOfFocused }
    public enum NonEmptyItemFlag { Data, Text }
    public enum OperationMode { Normal, ReadOnly }
    public enum ScrollBarPolicy { AsNeeded, Always, Never }
    [Flags] public enum SelectionBlockOptions { None = 0, Cells = 1, Sheet = 8 }
    public enum SelectionStyles { None, Both }
    public enum SplitBoxAlignment { Leading, Trailing }
    public enum SplitBoxPolicy { AsNeeded, Always, Never }

    public enum SpreadActions
    {
        None, CancelEditing, ClearCell, ClipboardCopy, ClipboardCut, ClipboardPasteAll, ClipboardPasteAsString,
        ComboShowList, CSEStopEditing, DateTimeNow, StartEditing, StartEditingFormula, ShowSubEditor, Undo, Redo,
        SelectColumn, SelectRow, SelectSheet,
        MoveToNextRow, MoveToPreviousRow, ExtendToNextRow, ExtendToPreviousRow,
        MoveToNextColumn, MoveToPreviousColumn, MoveToNextColumnVisual, MoveToPreviousColumnVisual,
        ExtendToNextColumnVisual, ExtendToPreviousColumnVisual, MoveToNextColumnWrap, MoveToPreviousColumnWrap,
        MoveToNextCellThenControl, MoveToPreviousCellThenControl,
        MoveToFirstColumn, MoveToLastColumn, ExtendToFirstColumn, ExtendToLastColumn,
        MoveToFirstCell, MoveToLastCell, ExtendToFirstCell, ExtendToLastCell,
        MoveToNextPageOfRows, MoveToPreviousPageOfRows, ExtendToNextPageOfRows, ExtendToPreviousPageOfRows,
        MoveToNextPageOfColumns, MoveToPreviousPageOfColumns, ExtendToNextPageOfColumns, ExtendToPreviousPageOfColumns,
    }

    /// <summary>A view of a spread's sheet, as event arguments name it.</summary>
    public class SpreadView
    {
        internal SpreadView() { }
    }

    public class CellClickEventArgs : EventArgs
    {
        /// <summary>
        /// The view argument is dropped and no View property is offered, unlike Spread's
        /// CellClickEventArgs, which hand the clicked view on to handlers.
        /// </summary>
        public CellClickEventArgs(SpreadView view, int row, int column, int x, int y, MouseButtons button, bool columnHeader)
        { Row = row; Column = column; X = x; Y = y; Button = button; ColumnHeader = columnHeader; }
        public int Row { get; }
        public int Column { get; }
        public int X { get; }
        public int Y { get; }
        public MouseButtons Button { get; }
        public bool ColumnHeader { get; }
    }

    public class ChangeEventArgs : EventArgs
    {
        public ChangeEventArgs(SpreadView view, int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
    }

    public class EditorNotifyEventArgs : EventArgs
    {
        /// <summary>
        /// The editing control and view are dropped, so handlers cannot read an EditingControl
        /// here, unlike Spread, whose EditorNotifyEventArgs pass on the control that raised the
        /// event.
        /// </summary>
        public EditorNotifyEventArgs(SpreadView view, Control editingControl, int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
    }

    public class EnterCellEventArgs : EventArgs
    {
        public EnterCellEventArgs(SpreadView view, int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
    }

    public class LeaveCellEventArgs : EventArgs
    {
        public LeaveCellEventArgs(SpreadView view, int row, int column, int newRow, int newColumn)
        { Row = row; Column = column; NewRow = newRow; NewColumn = newColumn; }
        public int Row { get; }
        public int Column { get; }
        public int NewRow { get; set; }
        public int NewColumn { get; set; }
        public bool Cancel { get; set; }
    }

    public class EditModeStartingEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// These arguments carry nothing, unlike Spread's SelectionChangedEventArgs, which carry the
    /// new selection range.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs { }
    public class SheetViewEventArgs : EventArgs { }
    public class ClipboardPastingEventArgs : EventArgs { }
    public class ColumnWidthChangedEventArgs : EventArgs { }
    public class ColumnViewportWidthChangedEventArgs : EventArgs { }
    public class LeftChangeEventArgs : EventArgs { }
    public class TopChangeEventArgs : EventArgs { }

    public delegate void CellClickEventHandler(object sender, CellClickEventArgs e);
    public delegate void ChangeEventHandler(object sender, ChangeEventArgs e);
    public delegate void EditorNotifyEventHandler(object sender, EditorNotifyEventArgs e);
    public delegate void EnterCellEventHandler(object sender, EnterCellEventArgs e);
    public delegate void LeaveCellEventHandler(object sender, LeaveCellEventArgs e);
    public delegate void EditModeStartingEventHandler(object sender, EditModeStartingEventArgs e);
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
    public delegate void SheetViewEventHandler(object sender, SheetViewEventArgs e);
    public delegate void ClipboardPastingEventHandler(object sender, ClipboardPastingEventArgs e);
    public delegate void ColumnWidthChangedEventHandler(object sender, ColumnWidthChangedEventArgs e);
    public delegate void ColumnViewportWidthChangedEventHandler(object sender, ColumnViewportWidthChangedEventArgs e);
    public delegate void LeftChangeEventHandler(object sender, LeftChangeEventArgs e);
    public delegate void TopChangeEventHandler(object sender, TopChangeEventArgs e);
}

namespace FarPoint.Win.Spread.Model
{
    public enum ReferenceStyle { A1, R1C1 }
    public enum SelectionPolicy { Single, Range, MultiRange }

    /// <summary>A block of cells; -1 where a point lies outside the cells.</summary>
    public class CellRange
    {
        public CellRange(int row, int column) { Row = row; Column = column; }
        public int Row { get; }
        public int Column { get; }
    }
}
