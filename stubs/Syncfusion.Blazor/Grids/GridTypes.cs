// Stand-in for Syncfusion Blazor (not the real package): the grid's event arguments, settings
// models and enums, as the app's code uses them.
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    public enum Action { None, Paging, Sorting, Filtering, BeforeFilter, FilterBeforeOpen, Searching, Add, BeginEdit, Save, Delete, Cancel }
    public enum EditMode { Normal, Dialog, Batch }
    public enum NewRowPosition { Top, Bottom }
    public enum FilterBarMode { OnEnter, Immediate }
    /// <summary>
    /// This stub has no CheckBox filter type, which Syncfusion's FilterType also offers.
    /// </summary>
    public enum FilterType { FilterBar, Excel, Menu }
    public enum SelectionType { Single, Multiple }
    public enum CheckboxSelectionType { Default, ResetOnRowClick }
    /// <summary>
    /// This stub has no Ellipsis value, unlike Syncfusion's ClipMode, which offers Clip, Ellipsis
    /// and EllipsisWithTooltip.
    /// </summary>
    public enum ClipMode { Clip, EllipsisWithTooltip }
    public enum GridLine { Default, Horizontal }
    public enum WrapMode { Both, Content }
    /// <summary>
    /// Only Sum exists in this stub. Syncfusion's AggregateType also offers Average, Min, Max,
    /// Count, TrueCount, FalseCount and Custom.
    /// </summary>
    public enum AggregateType { Sum }
    public enum SortDirection { Ascending, Descending }
    public enum ColumnType { None, DateTime, CheckBox }
    public enum CommandButtonType { None, Edit, Delete, Save, Cancel }
    public enum TextAlign { Left, Right, Center, Justify }
    public enum RowDirection { Horizontal, Vertical }
    public enum AdaptiveMode { Both, Desktop, Mobile, MobileView }
    public enum EditType { DefaultEdit, DropDownEdit }

    public class ActionEventArgs<T>
    {
        public Action RequestType { get; set; }
        public string Action { get; set; }
        public T Data { get; set; }
        public T RowData { get; set; }
        public T PreviousData { get; set; }
        public int RowIndex { get; set; }
        public bool Cancel { get; set; }
        public string ColumnName { get; set; }
        public string CurrentFilteringColumn { get; set; }
        public List<object> FilterOperators { get; set; }
        public bool PreventRender { get; set; }
        public object CurrentFilterObject { get; set; }
    }

    public class RecordDoubleClickEventArgs<T>
    {
        public T RowData { get; set; }
    }

    public class RowSelectEventArgs<T>
    {
        public T Data { get; set; }
        public bool IsHeaderCheckboxClicked { get; set; }
    }

    public class RowDeselectEventArgs<T>
    {
        public bool IsHeaderCheckboxClicked { get; set; }
    }

    /// <summary>The context of a group's caption: the grouped column's header, the key and the row count.</summary>
    public class CaptionTemplateContext
    {
        public string HeaderText { get; set; }
        public object Key { get; set; }
        public int Count { get; set; }
    }

    /// <summary>The classes and styles a handler adds to a row or a cell.</summary>
    public class ElementAttributes
    {
        internal List<string> Classes { get; } = new();
        internal List<string> Styles { get; } = new();
        public void AddClass(string[] classes) => Classes.AddRange(classes);
        public void AddStyle(string[] styles) => Styles.AddRange(styles);
    }

    public class RowDataBoundEventArgs<T>
    {
        public T Data { get; set; }
        public ElementAttributes Row { get; } = new();
    }

    public class QueryCellInfoEventArgs<T>
    {
        public T Data { get; set; }
        public ElementAttributes Cell { get; } = new();
    }

    public class CommandClickEventArgs<T>
    {
        public T RowData { get; set; }
        public CommandButton CommandColumn { get; set; }
        public bool Cancel { get; set; }
    }

    public class CellSaveArgs<T>
    {
        public T Data { get; set; }
        public object Value { get; set; }
        public object PreviousValue { get; set; }
    }

    public class CellSavedArgs<T>
    {
        public T Data { get; set; }
    }

    public class BeginEditArgs<T>
    {
        public T RowData { get; set; }
    }

    public class BeforeBatchAddArgs<T>
    {
    }

    public class BeforeBatchDeleteArgs<T>
    {
        public T RowData { get; set; }
    }

    public class BeforeBatchSaveArgs<T>
    {
        public BatchChanges<T> BatchChanges { get; set; }
    }

    public class BatchChanges<T>
    {
        public List<T> AddedRecords { get; set; } = new();
        public List<T> ChangedRecords { get; set; } = new();
        public List<T> DeletedRecords { get; set; } = new();
    }

    public class ContextMenuOpenEventArgs<T>
    {
        public GridContextMenu ContextMenu { get; set; }
    }

    /// <summary>The row context menu as its open handler sees it: items it can disable.</summary>
    public class GridContextMenu
    {
        public List<MenuItem> Items { get; set; }
    }

    public class ContextMenuClickEventArgs<T>
    {
        public ContextMenuItemModel Item { get; set; }
        public GridColumn Column { get; set; }
        public RowInfo<T> RowInfo { get; set; }
    }

    public class RowInfo<T>
    {
        public T RowData { get; set; }
    }

    public class ContextMenuItemModel
    {
        public string Text { get; set; }
        public string Id { get; set; }
        public string IconCss { get; set; }
        public bool Separator { get; set; }
    }

    public class Operators
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    public class CommandButtonOptions
    {
        public string Content { get; set; }
        public string IconCss { get; set; }
        public string CssClass { get; set; }
    }

    public class DialogSettings
    {
        public string Width { get; set; }
        public string Height { get; set; }
    }

    public class FilterSettings
    {
        public Operator? Operator { get; set; }
    }

    public class ValidationRules
    {
        public bool Required { get; set; }
        public int? MaxLength { get; set; }
        public int? MinLength { get; set; }
        public double? Min { get; set; }
        public bool Number { get; set; }
        public Dictionary<string, object> Messages { get; set; }

        /// <summary>The message for a value that breaks a rule; null when it keeps them all (an empty value only breaks Required).</summary>
        internal string Check(object value)
        {
            var text = Data.DataOperations.Text(value) ?? "";
            if (string.IsNullOrWhiteSpace(text)) return Required ? "This field is required." : null;
            if (text.Length < MinLength) return $"Please enter at least {MinLength} characters.";
            if (text.Length > MaxLength) return $"Please enter no more than {MaxLength} characters.";
            var isNumber = double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var number);
            if (Number && !isNumber) return "Please enter a valid number.";
            if (isNumber && number < Min) return $"Please enter a value greater than or equal to {Min}.";
            return null;
        }
    }

    /// <summary>What a footer aggregate template gets: each aggregate of its column, as text.</summary>
    public class AggregateTemplateContext
    {
        /// <summary>
        /// Only the sum is carried here. Syncfusion's context also holds Average, Min, Max, Count
        /// and its other aggregate results.
        /// </summary>
        public string Sum { get; set; }
    }
}
