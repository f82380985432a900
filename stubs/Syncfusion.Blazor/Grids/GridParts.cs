// Stand-in for Syncfusion Blazor (not the real package): the grid's child components (columns,
// settings, events, templates, aggregates). Each one registers itself with the grid it sits in
// and renders nothing of its own, apart from the child content it holds.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    /// <summary>What the grid's children see of it.</summary>
    internal interface IGridHost
    {
        void AddColumn(GridColumn column);
        void RemoveColumn(GridColumn column);
        void SetPart(object part);
        void ColumnChanged();
    }

    /// <summary>A child that registers with the grid and renders only its child content.</summary>
    public abstract class GridPart : ComponentBase
    {
        [CascadingParameter] internal IGridHost Grid { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void OnInitialized() => Grid?.SetPart(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class GridColumns : GridPart
    {
        [CascadingParameter] internal GridColumn ParentColumn { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Columns inside a column's GridColumns are stacked under it.
            builder.OpenComponent<CascadingValue<GridColumns>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }
    }

    public class GridColumn : ComponentBase, IDisposable
    {
        [CascadingParameter] internal IGridHost Grid { get; set; }
        [CascadingParameter] internal GridColumns Container { get; set; }

        [Parameter] public string Field { get; set; }
        [Parameter] public string HeaderText { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string MinWidth { get; set; }
        [Parameter] public string MaxWidth { get; set; }
        [Parameter] public TextAlign TextAlign { get; set; }
        [Parameter] public TextAlign HeaderTextAlign { get; set; }
        [Parameter] public string Format { get; set; }
        [Parameter] public ColumnType Type { get; set; }
        [Parameter] public EditType EditType { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public bool IsPrimaryKey { get; set; }
        [Parameter] public bool AllowEditing { get; set; } = true;
        [Parameter] public bool AllowAdding { get; set; } = true;
        [Parameter] public bool AllowFiltering { get; set; } = true;
        [Parameter] public bool AllowSorting { get; set; } = true;
        [Parameter] public bool AllowSearching { get; set; } = true;
        [Parameter] public bool AllowGrouping { get; set; } = true;
        [Parameter] public bool AllowResizing { get; set; } = true;
        [Parameter] public bool AutoFit { get; set; }
        [Parameter] public bool DisplayAsCheckBox { get; set; }
        [Parameter] public bool ShowInColumnChooser { get; set; } = true;
        [Parameter] public List<GridColumn> Columns { get; set; }
        [Parameter] public int Index { get; set; }
        [Parameter] public IDictionary<string, object> CustomAttributes { get; set; }
        [Parameter] public FilterSettings FilterSettings { get; set; }
        [Parameter] public ValidationRules ValidationRules { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }
        [Parameter] public RenderFragment<object> EditTemplate { get; set; }
        [Parameter] public RenderFragment<object> HeaderTemplate { get; set; }
        [Parameter] public RenderFragment<object> FilterTemplate { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        public string Uid { get; } = Guid.NewGuid().ToString("N");

        internal GridColumn Parent => Container?.ParentColumn;
        internal List<CommandButton> Commands { get; } = new();
        internal bool HasChildren { get; set; }
        private string _shape;

        protected override void OnInitialized()
        {
            if (Parent != null) Parent.HasChildren = true;
            Grid?.AddColumn(this);
        }

        protected override void OnParametersSet()
        {
            // Tell the grid when something it shows changed, not on every pass (that would loop).
            var shape = $"{Field}|{HeaderText}|{Visible}|{Width}|{Format}|{TextAlign}|{AllowEditing}";
            if (_shape != null && shape != _shape) Grid?.ColumnChanged();
            _shape = shape;
        }

        internal virtual object Display(object row) => DataOperations.GetValue(row, Field);

        /// <summary>Key and text of each choice when the column edits through a list.</summary>
        internal virtual List<(string Key, string Text)> Options() => null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<GridColumn>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }

        public void Dispose() => Grid?.RemoveColumn(this);
    }

    /// <summary>A column whose values are keys into another list; it shows that list's text field.</summary>
    public class GridForeignColumn<TValue> : GridColumn
    {
        [Parameter] public IEnumerable<TValue> ForeignDataSource { get; set; }
        [Parameter] public string ForeignKeyField { get; set; }
        [Parameter] public string ForeignKeyValue { get; set; }

        internal override object Display(object row)
        {
            var key = DataOperations.GetValue(row, Field);
            var match = (ForeignDataSource ?? Enumerable.Empty<TValue>()).Cast<object>()
                .FirstOrDefault(f => DataOperations.Text(DataOperations.GetValue(f, ForeignKeyField ?? Field)) == DataOperations.Text(key));
            return match == null ? key : DataOperations.GetValue(match, ForeignKeyValue);
        }

        internal override List<(string Key, string Text)> Options()
            => ForeignDataSource?.Select(f => (DataOperations.Text(DataOperations.GetValue(f, ForeignKeyField ?? Field)), DataOperations.Text(DataOperations.GetValue(f, ForeignKeyValue)))).ToList();
    }

    public class GridCommandColumns : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class CommandButton
    {
        public CommandButtonType Type;
        public CommandButtonOptions ButtonOption;
    }

    public class GridCommandColumn : ComponentBase
    {
        [CascadingParameter] internal GridColumn Column { get; set; }
        [Parameter] public CommandButtonType Type { get; set; }
        [Parameter] public CommandButtonOptions ButtonOption { get; set; }

        private CommandButton _button;

        protected override void OnParametersSet()
        {
            if (_button == null) { _button = new CommandButton(); Column?.Commands.Add(_button); }
            _button.Type = Type;
            _button.ButtonOption = ButtonOption ?? new CommandButtonOptions();
        }
    }

    public class GridEvents<TValue> : GridPart
    {
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionBegin { get; set; }
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionComplete { get; set; }
        [Parameter] public EventCallback<RecordDoubleClickEventArgs<TValue>> OnRecordDoubleClick { get; set; }
        [Parameter] public EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }
        [Parameter] public EventCallback<RowDeselectEventArgs<TValue>> RowDeselected { get; set; }
        [Parameter] public EventCallback<RowDataBoundEventArgs<TValue>> RowDataBound { get; set; }
        [Parameter] public EventCallback<CommandClickEventArgs<TValue>> CommandClicked { get; set; }
        [Parameter] public EventCallback<ClickEventArgs> OnToolbarClick { get; set; }
        [Parameter] public EventCallback<ContextMenuClickEventArgs<TValue>> ContextMenuItemClicked { get; set; }
        [Parameter] public EventCallback<ContextMenuOpenEventArgs<TValue>> ContextMenuOpen { get; set; }
        [Parameter] public EventCallback<CellSaveArgs<TValue>> OnCellSave { get; set; }
        [Parameter] public EventCallback<BeginEditArgs<TValue>> OnBeginEdit { get; set; }
        [Parameter] public EventCallback<BeforeBatchAddArgs<TValue>> OnBatchAdd { get; set; }
        [Parameter] public EventCallback<BeforeBatchDeleteArgs<TValue>> OnBatchDelete { get; set; }
        [Parameter] public EventCallback<object> Created { get; set; }
        [Parameter] public EventCallback<object> DataBound { get; set; }
    }

    public class GridEditSettings : GridPart
    {
        [Parameter] public bool AllowAdding { get; set; }
        [Parameter] public bool AllowEditing { get; set; }
        [Parameter] public bool AllowDeleting { get; set; }
        [Parameter] public bool AllowEditOnDblClick { get; set; } = true;
        [Parameter] public bool AllowNextRowEdit { get; set; }
        [Parameter] public bool ShowConfirmDialog { get; set; } = true;
        [Parameter] public bool ShowDeleteConfirmDialog { get; set; }
        [Parameter] public EditMode Mode { get; set; }
        [Parameter] public NewRowPosition NewRowPosition { get; set; }
        [Parameter] public DialogSettings Dialog { get; set; }
        [Parameter] public RenderFragment<object> Template { get; set; }
        [Parameter] public RenderFragment<object> HeaderTemplate { get; set; }
        [Parameter] public RenderFragment<object> FooterTemplate { get; set; }
    }

    public class GridPageSettings : GridPart
    {
        [Parameter] public int PageSize { get; set; } = 12;
        [Parameter] public int PageCount { get; set; } = 8;
        [Parameter] public object PageSizes { get; set; }
        /// <summary>
        /// CurrentPage is a plain property here, not a parameter, so markup cannot set the starting
        /// page; in Syncfusion, CurrentPage is a parameter of GridPageSettings.
        /// </summary>
        public int CurrentPage { get; set; } = 1;
    }

    public class GridFilterColumn
    {
        public string Field { get; set; }
        public Operator Operator { get; set; }
        public string Predicate { get; set; }
        public object Value { get; set; }
        public string Uid { get; set; }
    }

    /// <summary>The operator and value picked in a column's filter menu.</summary>
    public class PredicateModel<T>
    {
        public Operator Operator { get; set; }
    }

    public class GridFilterSettings : GridPart
    {
        [Parameter] public FilterType Type { get; set; }
        [Parameter] public FilterBarMode Mode { get; set; }
        [Parameter] public int ImmediateModeDelay { get; set; }
        [Parameter] public Operator Operators { get; set; }
        public List<GridFilterColumn> Columns { get; set; } = new();
    }

    public class GridSearchSettings : GridPart
    {
        [Parameter] public string[] Fields { get; set; }
        [Parameter] public bool IgnoreCase { get; set; } = true;
        [Parameter] public bool IgnoreAccent { get; set; }
        [Parameter] public Operator Operator { get; set; } = Operator.Contains;
    }

    public class GridSelectionSettings : GridPart
    {
        [Parameter] public SelectionType Type { get; set; }
        [Parameter] public CheckboxSelectionType CheckboxMode { get; set; }
        [Parameter] public bool PersistSelection { get; set; }
        [Parameter] public bool EnableToggle { get; set; } = true;
    }

    /// <summary>
    /// GridSortSettings takes no parameters in this stub, so sort options such as AllowUnsort,
    /// which Syncfusion's GridSortSettings accepts, cannot be set.
    /// </summary>
    public class GridSortSettings : GridPart { }

    public class GridSortColumns : GridPart { }

    public class GridSortColumn : GridPart
    {
        [Parameter] public string Field { get; set; }
        [Parameter] public SortDirection Direction { get; set; }
    }

    public class GridGroupSettings : GridPart
    {
        [Parameter] public string[] Columns { get; set; }
        [Parameter] public bool ShowDropArea { get; set; } = true;
        [Parameter] public RenderFragment<object> CaptionTemplate { get; set; }
    }

    public class GridTextWrapSettings : GridPart
    {
        [Parameter] public WrapMode WrapMode { get; set; }
    }

    public class GridKeySettings : GridPart
    {
        [Parameter] public string MoveDownCell { get; set; }
        [Parameter] public string MoveUpCell { get; set; }
        [Parameter] public string MoveLeftCell { get; set; }
        [Parameter] public string MoveRightCell { get; set; }
    }

    public class GridTemplates : GridPart
    {
        [Parameter] public RenderFragment<object> RowTemplate { get; set; }
        [Parameter] public RenderFragment<object> DetailTemplate { get; set; }
    }

    public class GridAggregates : GridPart { }

    public class GridAggregate : GridPart { }

    public class GridAggregateColumns : GridPart { }

    public class GridAggregateColumn : GridPart
    {
        [Parameter] public string Field { get; set; }
        [Parameter] public string ColumnName { get; set; }
        [Parameter] public AggregateType Type { get; set; }
        [Parameter] public RenderFragment<object> FooterTemplate { get; set; }
        [Parameter] public RenderFragment<object> GroupFooterTemplate { get; set; }
        [Parameter] public RenderFragment<object> GroupCaptionTemplate { get; set; }
    }
}
