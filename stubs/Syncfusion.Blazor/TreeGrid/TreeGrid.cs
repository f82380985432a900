// Stand-in for Syncfusion Blazor (not the real package): the tree grid. It is the grid with its
// rows arranged parent-first by IdMapping/ParentIdMapping, the tree column indented with an
// expand/collapse toggle; its child components map onto the grid's.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;

namespace Syncfusion.Blazor.TreeGrid
{
    /// <summary>
    /// Tree grid on top of the grid stub. ReadLocal runs the request unpaged through
    /// DataOperations.Execute and adds back the ancestors of each match by ParentIdMapping. It then
    /// walks the rows parent-first, recording each row's depth and which rows have children, skips
    /// rows under a collapsed id, and pages only the visible list. RenderCellPrefix uses that depth
    /// and parent set to indent the tree column by 20px per level. It also draws a toggle that
    /// flips the id in the collapsed set and refreshes.
    /// </summary>
    public enum EditMode { Row, Batch }
    public enum PageSizeMode { All, Root }
    public enum FilterHierarchyMode { Parent, Both }

    public class SfTreeGrid<TValue> : SfGrid<TValue>
    {
        [Parameter] public string IdMapping { get; set; }
        [Parameter] public string ParentIdMapping { get; set; }
        [Parameter] public int TreeColumnIndex { get; set; }
        [Parameter] public bool EnableCollapseAll { get; set; }

        private readonly HashSet<string> _collapsed = new();
        private readonly Dictionary<object, int> _depth = new(ReferenceEqualityComparer.Instance);
        private readonly HashSet<object> _parents = new(ReferenceEqualityComparer.Instance);
        private bool _collapsedOnce;

        private string Id(object row) => DataOperations.Text(DataOperations.GetValue(row, IdMapping));
        private string ParentId(object row) => DataOperations.Text(DataOperations.GetValue(row, ParentIdMapping));

        /// <summary>Filters and sorts, keeps the ancestors of each match, orders parent-first, hides collapsed children, then pages.</summary>
        internal override DataResult ReadLocal(IEnumerable<TValue> source, DataManagerRequest dm)
        {
            var all = (source ?? Enumerable.Empty<TValue>()).ToList();
            var page = (dm.Skip, dm.Take);
            dm.Skip = 0; dm.Take = 0;
            var hits = DataOperations.Execute(all, dm).Result.Cast<TValue>().ToList();
            var byId = all.Where(r => Id(r) != null).GroupBy(r => Id(r)).ToDictionary(g => g.Key, g => g.First());
            var keep = new HashSet<object>(hits.Cast<object>(), ReferenceEqualityComparer.Instance);
            foreach (var hit in hits)
                for (var p = ParentId(hit); p != null && byId.TryGetValue(p, out var parent) && keep.Add(parent);) p = ParentId(parent);
            var rows = all.Where(r => keep.Contains(r)).ToList();
            var ordered = hits.Where(r => keep.Contains(r)).Concat(rows).Distinct().ToList();
            if (EnableCollapseAll && !_collapsedOnce) { _collapsedOnce = true; foreach (var r in rows) _collapsed.Add(Id(r)); }
            _depth.Clear(); _parents.Clear();
            var result = new List<TValue>();
            void Walk(string parent, int depth, bool visible)
            {
                foreach (var r in ordered.Where(r => ParentId(r) == parent || (parent == null && (ParentId(r) == null || !byId.ContainsKey(ParentId(r)) || !keep.Contains(byId[ParentId(r)])))))
                {
                    if (_depth.ContainsKey(r)) continue;
                    _depth[r] = depth;
                    if (visible) result.Add(r);
                    var id = Id(r);
                    if (id != null && ordered.Any(c => ParentId(c) == id)) { _parents.Add(r); Walk(id, depth + 1, visible && !_collapsed.Contains(id)); }
                }
            }
            Walk(null, 0, true);
            dm.Skip = page.Skip; dm.Take = page.Take;
            return new DataResult { Count = result.Count, Result = DataOperations.PerformTake(DataOperations.PerformSkip(result, dm.Skip), dm.Take).ToList() };
        }

        internal override void RenderCellPrefix(RenderTreeBuilder b, GridColumn column, TValue row)
        {
            if (Columns.Where(c => c.Visible).ToList().IndexOf(column) != TreeColumnIndex) return;
            b.OpenElement(500, "span");
            b.AddAttribute(501, "class", "e-treecolumn-container");
            b.AddAttribute(502, "style", $"padding-inline-start:{(_depth.TryGetValue(row, out var d) ? d : 0) * 20}px");
            if (_parents.Contains(row))
            {
                var id = Id(row);
                b.OpenElement(503, "span");
                b.AddAttribute(504, "class", _collapsed.Contains(id) ? "e-icons e-treegridcollapse" : "e-icons e-treegridexpand");
                b.AddAttribute(505, "role", "button");
                b.AddAttribute(506, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { if (!_collapsed.Remove(id)) _collapsed.Add(id); return Refresh(); }));
                b.AddEventStopPropagationAttribute(507, "onclick", true);
                b.AddContent(508, _collapsed.Contains(id) ? "▸ " : "▾ ");
                b.CloseElement();
            }
            b.CloseElement();
        }

        public Task RefreshAsync() => Refresh();

        public Task ExpandAllAsync() { _collapsed.Clear(); return Refresh(); }

        public Task CollapseAllAsync()
        {
            foreach (var r in _parents) _collapsed.Add(Id(r));
            return Refresh();
        }
    }

    public class TreeGridColumns : GridColumns { }

    public class TreeGridColumn : GridColumn { }

    public class TreeGridEvents<TValue> : GridEvents<TValue>
    {
        [Parameter] public EventCallback<QueryCellInfoEventArgs<TValue>> QueryCellInfo { get; set; }
        [Parameter] public EventCallback<CellSavedArgs<TValue>> CellSaved { get; set; }
    }

    public class TreeGridEditSettings : GridPart
    {
        [Parameter] public bool AllowAdding { get; set; }
        [Parameter] public bool AllowEditing { get; set; }
        [Parameter] public bool AllowDeleting { get; set; }
        [Parameter] public bool AllowEditOnDblClick { get; set; } = true;
        [Parameter] public EditMode Mode { get; set; }

        protected override void OnInitialized() { }

        protected override void OnParametersSet() => Grid?.SetPart(new GridEditSettings
        {
            AllowAdding = AllowAdding, AllowEditing = AllowEditing, AllowDeleting = AllowDeleting, AllowEditOnDblClick = AllowEditOnDblClick,
            Mode = Mode switch { EditMode.Batch => Grids.EditMode.Batch, _ => Grids.EditMode.Normal }
        });
    }

    public class TreeGridPageSettings : GridPageSettings
    {
        [Parameter] public PageSizeMode PageSizeMode { get; set; }
    }

    public class TreeGridSearchSettings : GridSearchSettings
    {
        [Parameter] public FilterHierarchyMode HierarchyMode { get; set; }
    }

    public class TreeGridSortSettings : GridPart { }
    public class TreeGridSortColumns : GridPart { }
    public class TreeGridSortColumn : GridSortColumn { }
}
