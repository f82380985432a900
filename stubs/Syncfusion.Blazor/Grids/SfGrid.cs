// Stand-in for Syncfusion Blazor (not the real package): the data grid. It renders a plain HTML
// table of its columns and of the rows of its DataSource or SfDataManager, with a toolbar,
// search, filter, sort, pager, selection, editing (inline, dialog and batch), command buttons,
// detail rows, footer aggregates and a row context menu, and raises the events the app handles.
using System.Collections;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    public partial class SfGrid<TValue> : SfBaseComponent, IGridHost, IDataManagerHost
    {
        [Parameter] public IEnumerable<TValue> DataSource { get; set; }
        [Parameter] public Query Query { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public object Toolbar { get; set; }
        [Parameter] public List<object> ContextMenuItems { get; set; }
        [Parameter] public bool AllowPaging { get; set; }
        [Parameter] public bool AllowSorting { get; set; }
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public bool AllowSelection { get; set; } = true;
        [Parameter] public bool AllowResizing { get; set; }
        [Parameter] public bool AllowReordering { get; set; }
        [Parameter] public bool AllowGrouping { get; set; }
        [Parameter] public bool AllowTextWrap { get; set; }
        [Parameter] public bool AllowExcelExport { get; set; }
        [Parameter] public bool ShowColumnChooser { get; set; }
        [Parameter] public bool EnableAltRow { get; set; }
        [Parameter] public bool EnableStickyHeader { get; set; }
        [Parameter] public bool EnableAdaptiveUI { get; set; }
        [Parameter] public AdaptiveMode AdaptiveUIMode { get; set; }
        [Parameter] public RowDirection RowRenderingMode { get; set; }
        [Parameter] public GridLine GridLines { get; set; }
        [Parameter] public ClipMode ClipMode { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Width { get; set; }

        public SfDataManager DataManager { get; private set; }
        public GridPageSettings PageSettings { get; private set; } = new();
        public GridFilterSettings FilterSettings { get; private set; } = new();
        public List<TValue> SelectedRecords => _selected.Where(i => i < _view.Count).Select(i => _view[i]).ToList();
        public List<int> SelectedRowIndexes => _selected.ToList();
        public int TotalItemCount { get; private set; }
        public bool IsEdit => _editIndex != NoEdit || _editCell != null;
        public List<GridColumn> Columns => _columns.Where(c => !c.HasChildren).ToList();

        private readonly List<GridColumn> _columns = new();
        private GridEvents<TValue> _events;
        private GridEditSettings _edit = new();
        private GridSearchSettings _searchSettings = new();
        private GridSelectionSettings _selection = new();
        private GridTemplates _templates;
        private readonly List<GridAggregateColumn> _aggregates = new();
        private readonly List<Sort> _sorts = new();

        private List<TValue> _view = new();
        private IDictionary<string, object> _aggregateValues;
        private readonly Dictionary<int, ElementAttributes> _rowClasses = new();
        private readonly Dictionary<(int, string), ElementAttributes> _cellClasses = new();
        private List<MenuItem> _menuItems;
        private GridColumn _contextColumn;
        private readonly SortedSet<int> _selected = new();
        private readonly HashSet<int> _expanded = new();
        private string _search;
        private string _lastQuery;
        private object _lastSource;
        private int _lastCount = -1;
        private bool _rendered, _preventRender, _chooserOpen, _loading;
        private bool _inActionBegin, _refreshedInBegin;
        private string _menuFor;
        private int? _contextRow;

        private const int NoEdit = int.MinValue, NewRow = -1;
        private int _editIndex = NoEdit;
        private TValue _editRow, _editOriginal;
        private EditContext _editContext;
        private (int Row, GridColumn Column, object Before)? _editCell;
        private readonly BatchChanges<TValue> _batch = new();

        private EditMode Mode => _edit.Mode;
        private List<GridColumn> Leaves => _columns.Where(c => !c.HasChildren && c.Visible).ToList();

        // --- registration by the child components ---

        void IGridHost.AddColumn(GridColumn column) { _columns.Add(column); if (_rendered) StateHasChanged(); }
        void IGridHost.RemoveColumn(GridColumn column) { _columns.Remove(column); }
        void IGridHost.ColumnChanged() { if (_rendered) StateHasChanged(); }
        void IDataManagerHost.SetDataManager(SfDataManager manager) => DataManager = manager;

        void IGridHost.SetPart(object part)
        {
            switch (part)
            {
                case GridEvents<TValue> e: _events = e; break;
                case GridEditSettings e: _edit = e; break;
                case GridPageSettings p: PageSettings = p; break;
                case GridFilterSettings f: FilterSettings = f; break;
                case GridSearchSettings s: _searchSettings = s; break;
                case GridSelectionSettings s: _selection = s; break;
                case GridTemplates t: _templates = t; break;
                case GridAggregateColumn a: _aggregates.Add(a); break;
                case GridSortColumn s: _sorts.Add(new Sort { Name = s.Field, Direction = s.Direction.ToString() }); break;
            }
        }

        // --- life cycle and data ---

        protected override async Task OnParametersSetAsync()
        {
            // Rows are read again when the data or the query changed, not on every pass: the data
            // events raised by a read re-render the page, which sets the parameters again.
            if (!_rendered) return;
            var queryChanged = Query.Signature(Query) != _lastQuery;
            if (queryChanged && DataManager != null) PageSettings.CurrentPage = 1;
            if (queryChanged || (DataManager == null && (!ReferenceEquals(DataSource, _lastSource) || DataSource?.Count() != _lastCount)))
                await LoadAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender) return;
            _rendered = true;
            await LoadAsync();
            if (_events != null) await _events.Created.InvokeAsync(null);
            StateHasChanged();
        }

        protected override bool ShouldRender() => !_preventRender;

        private DataManagerRequest BuildRequest()
        {
            var size = PageSettings.PageSize > 0 ? PageSettings.PageSize : 12;
            var dm = new DataManagerRequest
            {
                Skip = AllowPaging ? (PageSettings.CurrentPage - 1) * size : 0,
                Take = AllowPaging ? size : 0,
                RequiresCounts = true,
                Sorted = _sorts.Count > 0 ? _sorts.ToList() : null,
                Aggregates = _aggregates.Count > 0 ? _aggregates.Select(a => new Aggregate { Field = a.Field ?? a.ColumnName, Type = a.Type.ToString() }).ToList() : null
            };
            var filters = FilterSettings.Columns?.Where(c => c.Value != null && !(c.Value is string s && s.Length == 0)).ToList();
            if (filters?.Count > 0)
                dm.Where = new List<WhereFilter> { WhereFilter.And(filters.Select(c => new WhereFilter
                {
                    Field = c.Field, Operator = OperatorName(c.Operator), value = c.Value, IgnoreCase = true
                }).ToList()) };
            if (!string.IsNullOrEmpty(_search))
                dm.Search = new List<SearchFilter> { new SearchFilter
                {
                    Key = _search, IgnoreCase = _searchSettings.IgnoreCase, Operator = OperatorName(_searchSettings.Operator),
                    Fields = _searchSettings.Fields?.ToList() ?? Leaves.Where(c => c.AllowSearching && c.Field != null).Select(c => c.Field).ToList()
                } };
            Query?.ApplyTo(dm);
            return dm;
        }

        internal static string OperatorName(Operator op) => op switch
        {
            Operator.None or Operator.Equal => "equal",
            _ => op.ToString().ToLowerInvariant()
        };

        private async Task LoadAsync()
        {
            if (_loading) return;
            _loading = true;
            try
            {
                _lastQuery = Query.Signature(Query);
                _lastSource = DataSource;
                _lastCount = DataSource?.Count() ?? -1;
                var dm = BuildRequest();
                var result = DataManager != null
                    ? await DataManager.ReadAsync<TValue>(dm)
                    : ReadLocal(DataSource ?? Enumerable.Empty<TValue>(), dm);
                _view = result.Result?.Cast<object>().OfType<TValue>().ToList() ?? new();
                TotalItemCount = result.Count;
                _aggregateValues = result.Aggregates ?? (dm.Aggregates != null ? DataUtil.PerformAggregation(_view, dm.Aggregates) : null);
                var size = Math.Max(1, dm.Take);
                if (AllowPaging && PageSettings.CurrentPage > 1 && dm.Skip >= TotalItemCount && TotalItemCount > 0)
                {
                    PageSettings.CurrentPage = (TotalItemCount - 1) / size + 1;
                    _loading = false;
                    await LoadAsync();
                    return;
                }
                if (!_selection.PersistSelection) _selected.RemoveWhere(i => i >= _view.Count);
                _rowClasses.Clear();
                _cellClasses.Clear();
                if (_events is TreeGrid.TreeGridEvents<TValue> tree && tree.QueryCellInfo.HasDelegate)
                    for (int i = 0; i < _view.Count; i++)
                        foreach (var c in Leaves)
                        {
                            // Each cell gets args with only the row's Data set, and the column c
                            // of the loop is never passed. Syncfusion's tree grid also fills the
                            // cell's Column, so a handler here cannot tell which cell it is
                            // styling. Only args.Cell is kept, keyed by row position and column
                            // Uid.
                            var args = new QueryCellInfoEventArgs<TValue> { Data = _view[i] };
                            await tree.QueryCellInfo.InvokeAsync(args);
                            _cellClasses[(i, c.Uid)] = args.Cell;
                        }
                if (_events != null)
                {
                    if (_events.RowDataBound.HasDelegate)
                        for (int i = 0; i < _view.Count; i++)
                        {
                            var args = new RowDataBoundEventArgs<TValue> { Data = _view[i] };
                            await _events.RowDataBound.InvokeAsync(args);
                            _rowClasses[i] = args.Row;
                        }
                    await _events.DataBound.InvokeAsync(null);
                }
            }
            finally { _loading = false; }
        }

        /// <summary>Runs a request over a local list (the tree grid arranges its rows here).</summary>
        internal virtual DataResult ReadLocal(IEnumerable<TValue> source, DataManagerRequest dm) => DataOperations.Execute(source, dm);

        /// <summary>Markup before a cell's value (the tree grid's indent and toggle).</summary>
        internal virtual void RenderCellPrefix(RenderTreeBuilder b, GridColumn column, TValue row) { }

        private async Task<bool> ActionBegin(ActionEventArgs<TValue> args)
        {
            _inActionBegin = true;
            _refreshedInBegin = false;
            try { if (_events != null) await _events.OnActionBegin.InvokeAsync(args); }
            finally { _inActionBegin = false; }
            // A refresh asked for by the handler ends the edit only when the handler cancels the
            // action: a save that goes on still adds or updates its row.
            if (args.Cancel && _refreshedInBegin && Mode != EditMode.Batch && _editIndex != NoEdit) { StopEditing(); StateHasChanged(); }
            return !args.Cancel;
        }

        private Task ActionComplete(ActionEventArgs<TValue> args) => _events?.OnActionComplete.InvokeAsync(args) ?? Task.CompletedTask;

        private async Task RunAction(ActionEventArgs<TValue> args, Func<Task> apply)
        {
            if (!await ActionBegin(args)) return;
            await apply();
            await LoadAsync();
            await ActionComplete(args);
            StateHasChanged();
        }

        // --- public methods the app calls ---

        // A grid not rendered yet has nothing to refresh: it reads its rows when first rendered, and
        // one never attached (a placeholder the page's @ref replaces) has no dispatcher. Called from
        // timers too: the refresh runs on the renderer's dispatcher, between renders.
        public Task Refresh() => _rendered ? InvokeAsync(RefreshRows) : Task.CompletedTask;

        private async Task RefreshRows()
        {
            // A render the caller has pending (a new adaptor URL or query) reaches the data manager first.
            await Task.Yield();
            // Refreshing draws the rows again and drops an edit in progress (inside OnActionBegin,
            // once the handler is done and only if it cancelled the action).
            if (Mode != EditMode.Batch && _editIndex != NoEdit)
            {
                if (_inActionBegin) _refreshedInBegin = true;
                else StopEditing();
            }
            await LoadAsync();
            StateHasChanged();
        }

        public void PreventRender(bool preventRender = true) => _preventRender = preventRender;

        public Task SearchAsync(string searchString) => RunAction(
            new ActionEventArgs<TValue> { RequestType = Action.Searching },
            () => { _search = searchString; PageSettings.CurrentPage = 1; return Task.CompletedTask; });

        public Task ClearFilteringAsync() => RunAction(new ActionEventArgs<TValue> { RequestType = Action.Filtering },
            () => { FilterSettings.Columns?.Clear(); return Task.CompletedTask; });

        public Task ClearSortingAsync() => RunAction(new ActionEventArgs<TValue> { RequestType = Action.Sorting },
            () => { _sorts.Clear(); return Task.CompletedTask; });

        public Task GoToPageAsync(int page) => RunAction(new ActionEventArgs<TValue> { RequestType = Action.Paging },
            () => { PageSettings.CurrentPage = page; return Task.CompletedTask; });

        public Task<List<TValue>> GetSelectedRecordsAsync() => Task.FromResult(SelectedRecords);

        public Task<List<GridColumn>> GetColumnsAsync() => Task.FromResult(Columns);

        public Task<List<GridColumn>> GetVisibleColumnsAsync() => Task.FromResult(Leaves);

        public Task<BatchChanges<TValue>> GetBatchChangesAsync() => Task.FromResult(_batch);

        public Task<int> GetRowIndexByPrimaryKeyAsync(object key)
        {
            var pk = Columns.FirstOrDefault(c => c.IsPrimaryKey)?.Field;
            return Task.FromResult(_view.FindIndex(r => Equals(DataOperations.Text(DataOperations.GetValue(r, pk)), DataOperations.Text(key))));
        }

        /// <summary>keyType names what the keys match: "HeaderText" or "Field" (both are matched).</summary>
        public Task ShowColumnsAsync(string[] keys, string keyType) => SetVisible(keys, true);
        public Task HideColumnsAsync(string[] keys, string keyType) => SetVisible(keys, false);

        private Task SetVisible(string[] names, bool visible)
        {
            foreach (var c in _columns.Where(c => names.Contains(c.HeaderText) || names.Contains(c.Field))) c.Visible = visible;
            StateHasChanged();
            return Task.CompletedTask;
        }

        public Task ExpandAllDetailRowAsync()
        {
            for (int i = 0; i < _view.Count; i++) _expanded.Add(i);
            StateHasChanged();
            return Task.CompletedTask;
        }

        /// <summary>
        /// ExpandAllGroupAsync does nothing in this stub and returns at once. Syncfusion's grid
        /// expands every collapsed group caption when rows are grouped.
        /// </summary>
        public Task ExpandAllGroupAsync() => Task.CompletedTask;

        public async Task SetRowDataAsync(object key, TValue data)
        {
            var i = await GetRowIndexByPrimaryKeyAsync(key);
            if (i < 0) return;
            Replace(_view[i], data);
            _view[i] = data;
            StateHasChanged();
        }

        public Task UpdateRowAsync(int index, TValue data)
        {
            if (index >= 0 && index < _view.Count)
            {
                Replace(_view[index], data);
                _view[index] = data;
                if (Mode == EditMode.Batch && !_batch.ChangedRecords.Contains(data) && !_batch.AddedRecords.Contains(data)) _batch.ChangedRecords.Add(data);
            }
            StateHasChanged();
            return Task.CompletedTask;
        }

        /// <summary>Starts adding a row (or, given data, adds it straight away).</summary>
        public async Task AddRecordAsync(TValue data = default, int? index = null)
        {
            if (Mode == EditMode.Batch)
            {
                var row = data ?? NewItem();
                // The BeforeBatchAddArgs object is created empty, and the stub reads nothing back
                // from it. Syncfusion lets the handler cancel the add or supply default values for
                // the new row. Here the row is always inserted, either as given or as a new
                // instance.
                if (_events != null) await _events.OnBatchAdd.InvokeAsync(new BeforeBatchAddArgs<TValue>());
                var at = index ?? (_edit.NewRowPosition == NewRowPosition.Bottom ? _view.Count : 0);
                _view.Insert(Math.Clamp(at, 0, _view.Count), row);
                _batch.AddedRecords.Add(row);
                StateHasChanged();
                return;
            }
            if (data != null)
            {
                var args = new ActionEventArgs<TValue> { RequestType = Action.Save, Action = "Add", Data = data, RowIndex = index ?? 0 };
                await RunAction(args, () => { Insert(args.Data ?? data, index ?? 0); return Task.CompletedTask; });
                return;
            }
            var item = NewItem();
            var add = new ActionEventArgs<TValue> { RequestType = Action.Add, Data = item, RowData = item, RowIndex = NewRow };
            if (!await ActionBegin(add)) return;
            BeginEditing(NewRow, add.Data, default);
            await ActionComplete(add);
            StateHasChanged();
        }

        /// <summary>Saves the row or the batch being edited.</summary>
        public async Task EndEditAsync()
        {
            if (Mode == EditMode.Batch) { await SaveCell(); await SaveBatch(); return; }
            if (_editIndex == NoEdit) return;
            if (_editContext != null && !_editContext.Validate()) { StateHasChanged(); return; }
            var isAdd = _editIndex == NewRow;
            var args = new ActionEventArgs<TValue>
            {
                RequestType = Action.Save, Action = isAdd ? "Add" : "Edit", Data = _editRow, PreviousData = _editOriginal,
                RowData = _editOriginal, RowIndex = isAdd ? 0 : _editIndex
            };
            if (!await ActionBegin(args)) return;
            if (_editIndex == NoEdit) return; // the action's handler ended the edit itself
            // The handler may swap args.Data for the record it saved (with the server's Id).
            if (isAdd) Insert(args.Data ?? _editRow, _edit.NewRowPosition == NewRowPosition.Bottom ? int.MaxValue : 0);
            else Copy(args.Data ?? _editRow, _editOriginal);
            if (DataManager != null) await DataManager.SaveAsync(args.Data ?? _editRow, isAdd);
            StopEditing();
            await LoadAsync();
            await ActionComplete(args);
            StateHasChanged();
        }

        /// <summary>Drops the edit in progress.</summary>
        public async Task CloseEditAsync()
        {
            if (Mode == EditMode.Batch)
            {
                foreach (var r in _batch.AddedRecords) _view.Remove(r);
                _batch.AddedRecords.Clear(); _batch.ChangedRecords.Clear(); _batch.DeletedRecords.Clear();
                _editCell = null;
                await LoadAsync();
                StateHasChanged();
                return;
            }
            if (_editIndex == NoEdit) return;
            var args = new ActionEventArgs<TValue> { RequestType = Action.Cancel, Data = _editRow, RowIndex = _editIndex };
            if (!await ActionBegin(args)) return;
            StopEditing();
            await ActionComplete(args);
            StateHasChanged();
        }

        /// <summary>Deletes the given record, or the selected ones.</summary>
        public async Task DeleteRecordAsync(string fieldName = null, TValue data = default)
        {
            // The fieldName argument is never read in this stub. Syncfusion uses it to name the
            // key field that identifies the record to delete. Here a given record is removed by
            // reference, and with no record given the selected rows are used.
            var rows = data != null ? new List<TValue> { data } : SelectedRecords;
            if (rows.Count == 0) return;
            if (Mode == EditMode.Batch)
            {
                foreach (var r in rows)
                {
                    var args = new BeforeBatchDeleteArgs<TValue> { RowData = r };
                    // The handler's args are never checked after the call, so the row is always
                    // removed. Syncfusion skips the delete when the handler sets Cancel. A row
                    // that was added in the same batch is dropped from AddedRecords; any other row
                    // is queued in DeletedRecords.
                    if (_events != null) await _events.OnBatchDelete.InvokeAsync(args);
                    _view.Remove(r);
                    if (!_batch.AddedRecords.Remove(r)) _batch.DeletedRecords.Add(r);
                }
                _selected.Clear();
                StateHasChanged();
                return;
            }
            var del = new ActionEventArgs<TValue> { RequestType = Action.Delete, Action = "Delete", Data = rows[0], RowData = rows[0], RowIndex = _view.IndexOf(rows[0]) };
            await RunAction(del, () =>
            {
                if (DataSource is IList list) foreach (var r in rows) list.Remove(r);
                _selected.Clear();
                return Task.CompletedTask;
            });
        }

        private Task StartEdit() => _selected.Count > 0 ? BeginEdit(_selected.Min) : Task.CompletedTask;

        // --- editing helpers ---

        private static TValue NewItem()
        {
            try { return Activator.CreateInstance<TValue>(); } catch (MissingMethodException) { return default; }
        }

        private void Insert(TValue row, int index)
        {
            if (DataSource is IList list && !list.IsReadOnly) list.Insert(Math.Clamp(index, 0, list.Count), row);
        }

        private void Replace(TValue oldRow, TValue newRow)
        {
            if (DataSource is IList list && !list.IsReadOnly)
            {
                var i = list.IndexOf(oldRow);
                if (i >= 0) list[i] = newRow;
            }
        }

        private static void Copy(TValue from, TValue to)
        {
            if (from == null || to == null || ReferenceEquals(from, to)) return;
            foreach (var p in typeof(TValue).GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
                p.SetValue(to, p.GetValue(from));
        }

        private static TValue Clone(TValue row)
        {
            if (row == null) return row;
            var copy = NewItem();
            if (copy == null) return row;
            Copy(row, copy);
            return copy;
        }

        private void BeginEditing(int index, TValue row, TValue original)
        {
            _editIndex = index;
            _editRow = row;
            _editOriginal = original;
            _editContext = row == null ? null : new EditContext(row);
            if (_editContext != null) _editContext.EnableDataAnnotationsValidation(Services);
            if (_editContext != null) CheckColumnRules(_editContext);
        }

        /// <summary>Holds the row being edited to its columns' validation rules: all on save, one as its field changes.</summary>
        private void CheckColumnRules(EditContext context)
        {
            var messages = new ValidationMessageStore(context);
            void Check(GridColumn c)
            {
                var field = new FieldIdentifier(context.Model, c.Field);
                messages.Clear(field);
                if (c.ValidationRules.Check(DataOperations.GetValue(context.Model, c.Field)) is { } message) messages.Add(field, message);
            }
            var ruled = Leaves.Where(c => c.Field != null && c.ValidationRules != null).ToList();
            context.OnValidationRequested += (_, _) => ruled.ForEach(Check);
            context.OnFieldChanged += (_, e) => ruled.Where(c => c.Field == e.FieldIdentifier.FieldName).ToList().ForEach(Check);
        }

        private void StopEditing()
        {
            _editIndex = NoEdit;
            _editRow = default;
            _editOriginal = default;
            _editContext = null;
        }

        private async Task BeginEdit(int index)
        {
            if (!_edit.AllowEditing || index < 0 || index >= _view.Count) return;
            if (Mode == EditMode.Batch) return;
            var row = _view[index];
            if (_events != null)
            {
                var be = new BeginEditArgs<TValue> { RowData = row };
                await _events.OnBeginEdit.InvokeAsync(be);
            }
            var args = new ActionEventArgs<TValue> { RequestType = Action.BeginEdit, Data = row, RowData = row, RowIndex = index };
            if (!await ActionBegin(args)) return;
            BeginEditing(index, Clone(row), row);
            await ActionComplete(args);
            StateHasChanged();
        }

        private async Task EditCell(int row, GridColumn column)
        {
            if (Mode != EditMode.Batch || !_edit.AllowEditing || !column.AllowEditing || column.Field == null && column.EditTemplate == null) return;
            if (_editCell is { } c && c.Row == row && c.Column == column) return;
            await SaveCell();
            _editCell = (row, column, DataOperations.GetValue(_view[row], column.Field));
            StateHasChanged();
        }

        private async Task SaveCell()
        {
            if (_editCell is not { } c || c.Row >= _view.Count) { _editCell = null; return; }
            _editCell = null;
            var row = _view[c.Row];
            var value = DataOperations.GetValue(row, c.Column.Field);
            if (_events != null)
            {
                var args = new CellSaveArgs<TValue> { Data = row, Value = value, PreviousValue = c.Before };
                await _events.OnCellSave.InvokeAsync(args);
                // Only a changed args.Value is read back from the handler. Syncfusion also honours
                // Cancel on cell save, which this stub ignores, so the edited value always stays
                // in the row.
                if (!Equals(args.Value, value)) DataOperations.SetValue(row, c.Column.Field, args.Value);
            }
            if (_events is TreeGrid.TreeGridEvents<TValue> tree)
                await tree.CellSaved.InvokeAsync(new CellSavedArgs<TValue> { Data = row });
            if (!Equals(DataOperations.Text(c.Before), DataOperations.Text(DataOperations.GetValue(row, c.Column.Field)))
                && !_batch.AddedRecords.Contains(row) && !_batch.ChangedRecords.Contains(row))
                _batch.ChangedRecords.Add(row);
        }

        private async Task SaveBatch()
        {
            if (_batch.AddedRecords.Count + _batch.ChangedRecords.Count + _batch.DeletedRecords.Count == 0) return;
            if (DataSource is IList list && !list.IsReadOnly)
            {
                foreach (var r in _batch.DeletedRecords) list.Remove(r);
                foreach (var r in _batch.AddedRecords) if (!list.Contains(r)) list.Add(r);
            }
            _batch.AddedRecords.Clear(); _batch.ChangedRecords.Clear(); _batch.DeletedRecords.Clear();
            await LoadAsync();
            StateHasChanged();
        }

        // --- interaction ---

        private async Task SelectRow(int index, bool interacted, bool toggle = false)
        {
            if (!AllowSelection || index < 0 || index >= _view.Count) return;
            var multiple = _selection.Type == SelectionType.Multiple;
            if (_selected.Contains(index) && (toggle || (_selection.EnableToggle && interacted && !multiple)))
            {
                _selected.Remove(index);
                // The deselect args carry no row data in this stub, unlike Syncfusion, which gives
                // the deselected record and index. Handlers that read them see defaults.
                if (_events != null) await _events.RowDeselected.InvokeAsync(new RowDeselectEventArgs<TValue>());
                StateHasChanged();
                return;
            }
            if (!multiple || _selection.CheckboxMode == CheckboxSelectionType.ResetOnRowClick && !toggle)
            {
                foreach (var old in _selected.Where(i => i != index).ToList())
                {
                    _selected.Remove(old);
                    if (_events != null && old < _view.Count)
                        await _events.RowDeselected.InvokeAsync(new RowDeselectEventArgs<TValue>());
                }
            }
            _selected.Add(index);
            if (_events != null)
                await _events.RowSelected.InvokeAsync(new RowSelectEventArgs<TValue> { Data = _view[index] });
            StateHasChanged();
        }

        private async Task RowClick(int index, GridColumn column)
        {
            _contextRow = null;
            if (_editIndex == index) return;
            await SelectRow(index, true);
            if (column != null && Mode == EditMode.Batch) await EditCell(index, column);
        }

        private async Task RowDoubleClick(int index, GridColumn column)
        {
            if (index >= _view.Count) return;
            if (_events != null)
                await _events.OnRecordDoubleClick.InvokeAsync(new RecordDoubleClickEventArgs<TValue> { RowData = _view[index] });
            if (_edit.AllowEditOnDblClick && _editIndex == NoEdit) await BeginEdit(index);
        }

        private async Task Command(int index, CommandButton button)
        {
            // A command's click selects its row (not one in edit), as a click on the row does.
            if (index != _editIndex && !_selected.Contains(index)) await SelectRow(index, true);
            var row = index == NewRow || index == _editIndex ? _editRow : _view[index];
            var args = new CommandClickEventArgs<TValue> { RowData = row, CommandColumn = button };
            if (_events != null) await _events.CommandClicked.InvokeAsync(args);
            if (args.Cancel) return;
            switch (button.Type)
            {
                case CommandButtonType.Edit: await BeginEdit(index); break;
                case CommandButtonType.Delete: await DeleteRecordAsync(null, row); break;
                case CommandButtonType.Save: await EndEditAsync(); break;
                case CommandButtonType.Cancel: await CloseEditAsync(); break;
            }
        }

        private async Task ToolbarClick(string id, object item)
        {
            // A built-in item ("Add", "Edit", ...) carries its icon class, "e-add", as the pages test it.
            var args = new ClickEventArgs { Item = item as ItemModel ?? new ItemModel { Id = id, Text = id, PrefixIcon = "e-" + id.ToLowerInvariant() } };
            if (_events != null) await _events.OnToolbarClick.InvokeAsync(args);
            if (args.Cancel) return;
            switch (id)
            {
                case "Add": if (_edit.AllowAdding) await AddRecordAsync(); break;
                case "Edit": await StartEdit(); break;
                case "Delete": if (_edit.AllowDeleting) await DeleteRecordAsync(); break;
                case "Update": await EndEditAsync(); break;
                case "Cancel": await CloseEditAsync(); break;
                case "ColumnChooser": _chooserOpen = !_chooserOpen; StateHasChanged(); break;
            }
        }

        private async Task Sort(GridColumn column)
        {
            if (!AllowSorting || !column.AllowSorting || column.Field == null) return;
            var current = _sorts.FirstOrDefault(s => s.Name == column.Field);
            var args = new ActionEventArgs<TValue> { RequestType = Action.Sorting, ColumnName = column.Field };
            await RunAction(args, () =>
            {
                _sorts.Clear();
                if (current == null) _sorts.Add(new Sort { Name = column.Field, Direction = "Ascending" });
                else if (current.Direction == "Ascending") _sorts.Add(new Sort { Name = column.Field, Direction = "Descending" });
                return Task.CompletedTask;
            });
        }

        private async Task Filter(GridColumn column, object value, Operator op)
        {
            var args = new ActionEventArgs<TValue>
            {
                RequestType = Action.Filtering, CurrentFilteringColumn = column.Field,
                CurrentFilterObject = new PredicateModel<object> { Operator = op }
            };
            _menuFor = null;
            await RunAction(args, () =>
            {
                FilterSettings.Columns ??= new();
                FilterSettings.Columns.RemoveAll(c => c.Field == column.Field);
                if (value != null && !(value is string s && s.Length == 0))
                    FilterSettings.Columns.Add(new GridFilterColumn { Field = column.Field, Operator = op, Predicate = "and", Value = value, Uid = column.Uid });
                PageSettings.CurrentPage = 1;
                return Task.CompletedTask;
            });
        }

        private async Task ContextMenu(int index, GridColumn column)
        {
            if (ContextMenuItems == null || ContextMenuItems.Count == 0) return;
            _menuItems = ContextMenuItems.OfType<ContextMenuItemModel>()
                .Select(m => new MenuItem { Id = m.Id, Text = m.Text, IconCss = m.IconCss, Separator = m.Separator }).ToList();
            if (_events != null)
            {
                var args = new ContextMenuOpenEventArgs<TValue>
                {
                    ContextMenu = new GridContextMenu { Items = _menuItems }
                };
                await _events.ContextMenuOpen.InvokeAsync(args);
            }
            _contextRow = index;
            _contextColumn = column;
            StateHasChanged();
        }

        private async Task ContextMenuClick(MenuItem item)
        {
            var index = _contextRow ?? -1;
            _contextRow = null;
            var model = ContextMenuItems.OfType<ContextMenuItemModel>().FirstOrDefault(m => m.Id == item.Id && m.Text == item.Text)
                ?? new ContextMenuItemModel { Id = item.Id, Text = item.Text, IconCss = item.IconCss };
            if (_events != null && index >= 0 && index < _view.Count)
                await _events.ContextMenuItemClicked.InvokeAsync(new ContextMenuClickEventArgs<TValue>
                {
                    Item = model, Column = _contextColumn, RowInfo = new RowInfo<TValue> { RowData = _view[index] }
                });
            StateHasChanged();
        }
    }
}
