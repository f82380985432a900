// Stand-in for Syncfusion Blazor (not the real package): the grid's markup (toolbar, header,
// filter bar, rows, editors, footer aggregates, pager, edit dialog, context menu).
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    public partial class SfGrid<TValue>
    {
        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-grid", $"{(Width != null ? $"width:{Width};" : "")}{(Height != null && Height != "100%" && Height != "auto" ? $"height:{Height};overflow:auto;" : "")}");
            b.OpenComponent<CascadingValue<SfGrid<TValue>>>(10);
            b.AddAttribute(11, "Value", this);
            b.AddAttribute(12, "IsFixed", true);
            b.AddAttribute(13, "ChildContent", ChildContent);
            b.CloseComponent();
            if (_rendered)
            {
                RenderToolbar(b);
                if (_chooserOpen) RenderChooser(b);
                RenderTable(b);
                if (AllowPaging) RenderPager(b);
                if (Mode == EditMode.Dialog && _editIndex != NoEdit) RenderEditDialog(b);
                if (_contextRow != null) RenderContextMenu(b);
            }
            b.CloseElement();
        }

        private static IEnumerable<object> ToolbarItems(object toolbar) => toolbar switch
        {
            null => Enumerable.Empty<object>(),
            string s => new[] { s },
            System.Collections.IEnumerable e => e.Cast<object>(),
            _ => Enumerable.Empty<object>()
        };

        private void RenderToolbar(RenderTreeBuilder b)
        {
            var items = ToolbarItems(Toolbar).ToList();
            if (items.Count == 0 && !ShowColumnChooser) return;
            b.OpenElement(20, "div");
            b.AddAttribute(21, "class", "e-toolbar");
            foreach (var item in items)
            {
                var model = item as ItemModel;
                var id = model?.Id ?? model?.Text ?? item.ToString();
                if (id == "Search")
                {
                    b.OpenElement(22, "input");
                    b.AddAttribute(23, "type", "search");
                    b.AddAttribute(24, "class", "e-search");
                    b.AddAttribute(25, "placeholder", "Search");
                    b.AddAttribute(26, "value", _search);
                    b.AddAttribute(27, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SearchAsync(e.Value?.ToString())));
                    b.CloseElement();
                    continue;
                }
                b.OpenElement(30, "button");
                b.AddAttribute(31, "type", "button");
                b.AddAttribute(32, "class", "e-tbar-btn");
                b.AddAttribute(33, "id", $"{ID}_{id}");
                if (model?.TooltipText != null) b.AddAttribute(34, "title", model.TooltipText);
                b.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToolbarClick(id, item)));
                if (model?.PrefixIcon != null) { b.OpenElement(36, "span"); b.AddAttribute(37, "class", model.PrefixIcon); b.CloseElement(); }
                b.AddContent(38, model?.Text ?? id);
                b.CloseElement();
            }
            b.CloseElement();
        }

        private void RenderChooser(RenderTreeBuilder b)
        {
            b.OpenElement(40, "div");
            b.AddAttribute(41, "class", "e-ccdlg");
            foreach (var c in _columns.Where(c => !c.HasChildren && c.ShowInColumnChooser && (c.HeaderText ?? c.Field) != null))
            {
                b.OpenElement(42, "label");
                b.OpenElement(43, "input");
                b.AddAttribute(44, "type", "checkbox");
                b.AddAttribute(45, "checked", c.Visible);
                // Each checkbox shows or hides its column as soon as it changes. Syncfusion's
                // column chooser applies the choices only when its OK button is pressed.
                b.AddAttribute(46, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { c.Visible = e.Value is true; }));
                b.CloseElement();
                b.AddContent(47, c.HeaderText ?? c.Field);
                b.CloseElement();
            }
            b.CloseElement();
        }

        private void RenderTable(RenderTreeBuilder b)
        {
            var leaves = Leaves;
            b.OpenElement(50, "table");
            b.AddAttribute(51, "class", $"e-table{(EnableAltRow ? " e-altrow" : "")}");
            b.OpenElement(52, "thead");
            if (EnableStickyHeader) b.AddAttribute(53, "style", "position:sticky;top:0");
            RenderHeader(b, leaves);
            if (AllowFiltering && FilterSettings.Type == FilterType.FilterBar) RenderFilterBar(b, leaves);
            b.CloseElement();

            b.OpenElement(60, "tbody");
            if (_editIndex == NewRow && Mode == EditMode.Normal && _edit.NewRowPosition == NewRowPosition.Top) RenderEditRow(b, leaves, NewRow);
            if (_view.Count == 0 && _editIndex != NewRow)
            {
                b.OpenElement(61, "tr");
                b.AddAttribute(62, "class", "e-emptyrow");
                b.OpenElement(63, "td");
                b.AddAttribute(64, "colspan", Math.Max(1, leaves.Count + (_templates?.DetailTemplate != null ? 1 : 0)));
                b.AddContent(66, "No records to display");
                b.CloseElement();
                b.CloseElement();
            }
            for (int i = 0; i < _view.Count; i++)
            {
                if (i == _editIndex && Mode == EditMode.Normal) RenderEditRow(b, leaves, i);
                else RenderRow(b, leaves, i);
            }
            if (_editIndex == NewRow && Mode == EditMode.Normal && _edit.NewRowPosition == NewRowPosition.Bottom) RenderEditRow(b, leaves, NewRow);
            b.CloseElement();
            RenderAggregates(b, leaves);
            b.CloseElement();
        }

        private void RenderHeader(RenderTreeBuilder b, List<GridColumn> leaves)
        {
            var stacked = leaves.Any(c => c.Parent != null);
            var detail = _templates?.DetailTemplate != null;
            if (stacked)
            {
                b.OpenElement(70, "tr");
                if (detail) { b.OpenElement(71, "th"); b.AddAttribute(72, "rowspan", 2); b.CloseElement(); }
                for (int i = 0; i < leaves.Count; i++)
                {
                    var parent = leaves[i].Parent;
                    if (parent == null) { RenderHeaderCell(b, leaves[i], 2); continue; }
                    var span = 1;
                    while (i + span < leaves.Count && leaves[i + span].Parent == parent) span++;
                    b.OpenElement(73, "th");
                    b.AddAttribute(74, "colspan", span);
                    b.AddAttribute(75, "class", "e-stackedheadercell");
                    b.AddContent(76, parent.HeaderText);
                    b.CloseElement();
                    i += span - 1;
                }
                b.CloseElement();
            }
            b.OpenElement(80, "tr");
            if (detail && !stacked) { b.OpenElement(81, "th"); b.CloseElement(); }
            foreach (var c in leaves)
                if (!stacked || c.Parent != null) RenderHeaderCell(b, c, 1);
            b.CloseElement();
        }

        private void RenderHeaderCell(RenderTreeBuilder b, GridColumn c, int rowspan)
        {
            b.OpenElement(90, "th");
            if (rowspan > 1) b.AddAttribute(91, "rowspan", rowspan);
            b.AddAttribute(92, "class", "e-headercell");
            var style = (c.Width != null ? $"width:{Px(c.Width)};" : "") + (c.MinWidth != null ? $"min-width:{Px(c.MinWidth)};" : "")
                + $"text-align:{(c.HeaderTextAlign != TextAlign.Left ? c.HeaderTextAlign : c.TextAlign).ToString().ToLowerInvariant()}";
            b.AddAttribute(93, "style", style);
            if (AllowSorting && c.AllowSorting && c.Field != null)
                b.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Sort(c)));
            if (c.Type == ColumnType.CheckBox) RenderSelectAll(b);
            else if (c.HeaderTemplate != null) b.AddContent(95, c.HeaderTemplate(c));
            else b.AddContent(96, c.HeaderText ?? c.Field);
            var sort = _sorts.FirstOrDefault(s => s.Name == c.Field && c.Field != null);
            if (sort != null) b.AddContent(97, sort.Direction == "Ascending" ? " ▲" : " ▼");
            // The Menu and Excel filter types both get the same single text box with Filter and
            // Clear buttons in this stub. Syncfusion's Excel filter instead lists the column's
            // distinct values as checkboxes.
            if (AllowFiltering && c.AllowFiltering && c.Field != null && FilterSettings.Type != FilterType.FilterBar)
            {
                b.OpenElement(98, "button");
                b.AddAttribute(99, "type", "button");
                b.AddAttribute(100, "class", "e-filtermenudiv e-icons e-filter");
                b.AddAttribute(101, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { _menuFor = _menuFor == c.Uid ? null : c.Uid; }));
                b.AddEventStopPropagationAttribute(102, "onclick", true);
                b.AddContent(103, "⚲");
                b.CloseElement();
                if (_menuFor == c.Uid) RenderFilterMenu(b, c);
            }
            b.CloseElement();
        }

        private void RenderSelectAll(RenderTreeBuilder b)
        {
            b.OpenElement(110, "input");
            b.AddAttribute(111, "type", "checkbox");
            // This header checkbox has only a checked and an unchecked state. Syncfusion also
            // shows an indeterminate state when some, but not all, rows are selected.
            b.AddAttribute(112, "checked", _view.Count > 0 && _selected.Count == _view.Count);
            b.AddAttribute(113, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
            {
                if (e.Value is true) for (int i = 0; i < _view.Count; i++) { if (!_selected.Contains(i)) await SelectRow(i, true, true); }
                else foreach (var i in _selected.ToList()) await SelectRow(i, true, true);
            }));
            b.CloseElement();
        }

        private void RenderFilterMenu(RenderTreeBuilder b, GridColumn c)
        {
            var current = FilterSettings.Columns?.FirstOrDefault(f => f.Field == c.Field);
            object value = current?.Value;
            var op = current?.Operator ?? c.FilterSettings?.Operator ?? FilterSettings.Operators;
            b.OpenElement(120, "div");
            b.AddAttribute(121, "class", "e-filter-popup");
            b.AddEventStopPropagationAttribute(122, "onclick", true);
            if (c.FilterTemplate != null) b.AddContent(123, c.FilterTemplate(new PredicateModel<object> { Operator = op }));
            else
            {
                b.OpenElement(124, "input");
                b.AddAttribute(125, "value", DataOperations.Text(value));
                b.AddAttribute(126, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => { value = e.Value; }));
                b.CloseElement();
            }
            Button(b, 127, "Filter", () => Filter(c, value, op == Operator.None ? Operator.Contains : op));
            Button(b, 128, "Clear", () => Filter(c, null, op));
            b.CloseElement();
        }

        private void RenderFilterBar(RenderTreeBuilder b, List<GridColumn> leaves)
        {
            b.OpenElement(130, "tr");
            b.AddAttribute(131, "class", "e-filterbar");
            if (_templates?.DetailTemplate != null) { b.OpenElement(132, "th"); b.CloseElement(); }
            foreach (var c in leaves)
            {
                b.OpenElement(133, "th");
                if (c.AllowFiltering && c.Field != null && c.Type != ColumnType.CheckBox)
                {
                    // When no operator is set, every column's filter bar uses StartsWith, whatever
                    // the column's type. Syncfusion's filter bar defaults to Equal for number,
                    // date and boolean columns.
                    var op = c.FilterSettings?.Operator ?? (FilterSettings.Operators != Operator.None ? FilterSettings.Operators : Operator.StartsWith);
                    b.OpenElement(134, "input");
                    b.AddAttribute(135, "type", "search");
                    b.AddAttribute(136, "value", DataOperations.Text(FilterSettings.Columns?.FirstOrDefault(f => f.Field == c.Field)?.Value));
                    b.AddAttribute(137, FilterSettings.Mode == FilterBarMode.Immediate ? "oninput" : "onchange",
                        EventCallback.Factory.Create<ChangeEventArgs>(this, e => Filter(c, e.Value?.ToString(), op)));
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }

        private void RenderRow(RenderTreeBuilder b, List<GridColumn> leaves, int i)
        {
            var row = _view[i];
            var detail = _templates?.DetailTemplate;
            b.OpenElement(140, "tr");
            b.SetKey(row);
            _rowClasses.TryGetValue(i, out var extra);
            var cls = "e-row" + (_selected.Contains(i) ? " e-active" : "") + (EnableAltRow && i % 2 == 1 ? " e-altrow" : "")
                + (extra?.Classes.Count > 0 ? " " + string.Join(" ", extra.Classes) : "");
            b.AddAttribute(141, "class", cls);
            if (extra?.Styles.Count > 0) b.AddAttribute(139, "style", string.Join(";", extra.Styles));
            b.AddAttribute(142, "aria-rowindex", i);
            if (_templates?.RowTemplate != null)
            {
                b.AddAttribute(143, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RowClick(i, null)));
                b.AddAttribute(144, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RowDoubleClick(i, null)));
                b.OpenElement(145, "td");
                b.AddAttribute(146, "colspan", Math.Max(1, leaves.Count));
                b.AddContent(147, _templates.RowTemplate(row));
                b.CloseElement();
                b.CloseElement();
                return;
            }
            if (ContextMenuItems?.Count > 0)
            {
                b.AddAttribute(148, "oncontextmenu", EventCallback.Factory.Create<MouseEventArgs>(this, () => ContextMenu(i, null)));
                b.AddEventPreventDefaultAttribute(149, "oncontextmenu", true);
            }
            if (detail != null)
            {
                b.OpenElement(150, "td");
                b.AddAttribute(151, "class", "e-detailrowcollapse");
                b.AddAttribute(152, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { if (!_expanded.Remove(i)) _expanded.Add(i); }));
                b.AddContent(153, _expanded.Contains(i) ? "▾" : "▸");
                b.CloseElement();
            }
            foreach (var c in leaves)
            {
                b.OpenElement(160, "td");
                b.AddMultipleAttributes(161, c.CustomAttributes?.Where(a => a.Key != "class"));
                _cellClasses.TryGetValue((i, c.Uid), out var qc);
                b.AddAttribute(162, "class", "e-rowcell" + (c.CustomAttributes?.TryGetValue("class", out var cc) == true ? " " + cc : "")
                    + (qc?.Classes.Count > 0 ? " " + string.Join(" ", qc.Classes) : ""));
                if (ContextMenuItems?.Count > 0)
                {
                    b.AddAttribute(166, "oncontextmenu", EventCallback.Factory.Create<MouseEventArgs>(this, () => ContextMenu(i, c)));
                    b.AddEventStopPropagationAttribute(167, "oncontextmenu", true);
                }
                b.AddAttribute(163, "style", $"text-align:{c.TextAlign.ToString().ToLowerInvariant()}" + (AllowTextWrap ? "" : ";white-space:nowrap")
                    + (qc?.Styles.Count > 0 ? ";" + string.Join(";", qc.Styles) : ""));
                b.AddAttribute(164, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RowClick(i, c)));
                b.AddAttribute(165, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RowDoubleClick(i, c)));
                if (_editCell is { } ec && ec.Row == i && ec.Column == c) RenderEditor(b, c, row, true);
                else RenderCell(b, c, row, i);
                b.CloseElement();
            }
            b.CloseElement();
            if (detail != null && _expanded.Contains(i))
            {
                b.OpenElement(170, "tr");
                b.AddAttribute(171, "class", "e-detailrow");
                b.OpenElement(172, "td");
                b.AddAttribute(173, "colspan", leaves.Count + 1);
                b.AddContent(174, detail(row));
                b.CloseElement();
                b.CloseElement();
            }
        }

        private void RenderCell(RenderTreeBuilder b, GridColumn c, TValue row, int i)
        {
            if (c.Commands.Count > 0) { RenderCommands(b, c, i, false); return; }
            if (c.Type == ColumnType.CheckBox)
            {
                b.OpenElement(180, "input");
                b.AddAttribute(181, "type", "checkbox");
                b.AddAttribute(182, "checked", _selected.Contains(i));
                b.AddAttribute(183, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => SelectRow(i, true, true)));
                b.AddEventStopPropagationAttribute(184, "onclick", true);
                b.CloseElement();
                return;
            }
            RenderCellPrefix(b, c, row);
            if (c.Template != null) { b.AddContent(185, c.Template(row)); return; }
            var value = c.Display(row);
            if (value is bool flag && c.DisplayAsCheckBox)
            {
                b.OpenElement(186, "input");
                b.AddAttribute(187, "type", "checkbox");
                b.AddAttribute(188, "checked", flag);
                b.AddAttribute(189, "disabled", true);
                b.CloseElement();
                return;
            }
            var text = FormatValue(value, c.Format);
            if (ClipMode == ClipMode.EllipsisWithTooltip) b.AddAttribute(190, "title", text);
            b.AddContent(191, text);
        }

        internal static string FormatValue(object value, string format)
        {
            if (value == null) return "";
            if (string.IsNullOrEmpty(format) || value is not IFormattable f) return value.ToString();
            var fmt = format.StartsWith("{0:") ? format[3..].TrimEnd('}') : format;
            // Both yMd and yMMMd fall back to the culture's short date here, so yMMMd shows a
            // numeric month. Syncfusion renders yMMMd with an abbreviated month name.
            if (value is DateTime or DateTimeOffset && fmt is "yMd" or "yMMMd" or "d") fmt = "d";
            try { return f.ToString(fmt, CultureInfo.CurrentCulture); }
            catch (FormatException) { return value.ToString(); }
        }

        private void RenderCommands(RenderTreeBuilder b, GridColumn c, int i, bool editing)
        {
            foreach (var cmd in c.Commands)
            {
                var forEdit = cmd.Type is CommandButtonType.Save or CommandButtonType.Cancel;
                if (forEdit != editing && cmd.Type != CommandButtonType.None) continue;
                b.OpenElement(200, "button");
                b.AddAttribute(201, "type", "button");
                b.AddAttribute(202, "class", $"e-btn e-unboundcelldiv {cmd.ButtonOption.CssClass}".Trim());
                b.AddAttribute(203, "title", cmd.Type.ToString());
                b.AddAttribute(204, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Command(i, cmd)));
                b.AddEventStopPropagationAttribute(205, "onclick", true);
                if (cmd.ButtonOption.IconCss != null) { b.OpenElement(206, "span"); b.AddAttribute(207, "class", cmd.ButtonOption.IconCss); b.CloseElement(); }
                b.AddContent(208, cmd.ButtonOption.Content ?? (cmd.ButtonOption.IconCss == null ? cmd.Type.ToString() : null));
                b.CloseElement();
            }
        }

        private void RenderEditRow(RenderTreeBuilder b, List<GridColumn> leaves, int i)
        {
            b.OpenElement(210, "tr");
            b.AddAttribute(211, "class", "e-editedrow");
            b.OpenComponent<CascadingValue<EditContext>>(212);
            b.AddAttribute(213, "Value", _editContext);
            b.AddAttribute(214, "IsFixed", false);
            b.AddAttribute(215, "ChildContent", (RenderFragment)(rb =>
            {
                if (_templates?.DetailTemplate != null) { rb.OpenElement(216, "td"); rb.CloseElement(); }
                foreach (var c in leaves)
                {
                    rb.OpenElement(217, "td");
                    if (c.Commands.Count > 0) RenderCommands(rb, c, i, true);
                    else RenderEditor(rb, c, _editRow, false);
                    // A broken validation rule shows its message under the field's editor.
                    foreach (var message in c.Field == null ? [] : _editContext?.GetValidationMessages(new FieldIdentifier(_editRow, c.Field)) ?? [])
                    {
                        rb.OpenElement(218, "label");
                        rb.AddAttribute(219, "class", "e-error");
                        rb.AddContent(220, message);
                        rb.CloseElement();
                    }
                    rb.CloseElement();
                }
            }));
            b.CloseComponent();
            b.CloseElement();
        }

        /// <summary>A column's editor: its EditTemplate, or an input for the field's type.</summary>
        private void RenderEditor(RenderTreeBuilder b, GridColumn c, TValue row, bool batchCell)
        {
            var adding = _editIndex == NewRow;
            if (c.EditTemplate != null) { b.AddContent(220, c.EditTemplate(row)); return; }
            if (c.Field == null || c.Type == ColumnType.CheckBox || (!c.AllowEditing && !(adding && c.AllowAdding)) || (c.IsPrimaryKey && !adding))
            {
                if (c.Template != null) b.AddContent(221, c.Template(row));
                else b.AddContent(222, FormatValue(c.Display(row), c.Format));
                return;
            }
            var prop = row?.GetType().GetProperty(c.Field);
            var type = Nullable.GetUnderlyingType(prop?.PropertyType ?? typeof(string)) ?? prop?.PropertyType ?? typeof(string);
            var value = DataOperations.GetValue(row, c.Field);
            if (c.Options() is { } options)
            {
                b.OpenElement(223, "select");
                b.AddAttribute(224, "name", c.Field);
                b.AddAttribute(225, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetField(row, c, e.Value, batchCell)));
                foreach (var (key, text) in options)
                {
                    b.OpenElement(226, "option");
                    b.AddAttribute(227, "value", key);
                    if (key == DataOperations.Text(value)) b.AddAttribute(228, "selected", true);
                    b.AddContent(229, text);
                    b.CloseElement();
                }
                b.CloseElement();
                return;
            }
            b.OpenElement(230, "input");
            b.AddAttribute(231, "name", c.Field);
            b.AddAttribute(232, "class", "e-input");
            if (type == typeof(bool))
            {
                b.AddAttribute(233, "type", "checkbox");
                b.AddAttribute(234, "checked", value is true);
            }
            else
            {
                var numeric = type.IsPrimitive || type == typeof(decimal);
                b.AddAttribute(235, "type", numeric ? "number" : type == typeof(DateTime) ? "date" : "text");
                if (numeric) b.AddAttribute(236, "step", "any");
                b.AddAttribute(237, "value", value is DateTime d ? d.ToString("yyyy-MM-dd") : DataOperations.Text(value));
            }
            b.AddAttribute(238, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetField(row, c, e.Value, batchCell)));
            if (batchCell) b.AddAttribute(239, "autofocus", true);
            b.CloseElement();
        }

        private async Task SetField(TValue row, GridColumn c, object value, bool batchCell)
        {
            DataOperations.SetValue(row, c.Field, value);
            _editContext?.NotifyFieldChanged(new FieldIdentifier(row, c.Field));
            if (batchCell) await SaveCell();
        }

        private void RenderAggregates(RenderTreeBuilder b, List<GridColumn> leaves)
        {
            if (_aggregates.Count == 0) return;
            b.OpenElement(240, "tfoot");
            b.OpenElement(241, "tr");
            b.AddAttribute(242, "class", "e-summaryrow");
            if (_templates?.DetailTemplate != null) { b.OpenElement(243, "td"); b.CloseElement(); }
            foreach (var c in leaves)
            {
                b.OpenElement(244, "td");
                foreach (var a in _aggregates.Where(a => (a.ColumnName ?? a.Field) == c.Field || (a.ColumnName == null && a.Field == c.Field)))
                {
                    var field = a.Field ?? a.ColumnName;
                    var key = $"{field} - {a.Type.ToString().ToLowerInvariant()}";
                    var raw = _aggregateValues != null && _aggregateValues.TryGetValue(key, out var v) ? v : 0d;
                    var text = FormatValue(raw, null);
                    var ctx = new AggregateTemplateContext { Sum = text };
                    if (a.FooterTemplate != null) b.AddContent(245, a.FooterTemplate(ctx));
                    else b.AddContent(246, text);
                }
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
        }

        private void RenderPager(RenderTreeBuilder b)
        {
            var size = Math.Max(1, PageSettings.PageSize);
            var pages = Math.Max(1, (TotalItemCount + size - 1) / size);
            var page = PageSettings.CurrentPage;
            var count = Math.Max(1, PageSettings.PageCount);
            var first = Math.Max(1, Math.Min(page - count / 2, pages - count + 1));
            b.OpenElement(250, "div");
            b.AddAttribute(251, "class", "e-pager");
            Button(b, 252, "«", () => GoToPageAsync(1), page <= 1);
            Button(b, 253, "‹", () => GoToPageAsync(page - 1), page <= 1);
            for (int p = first; p < first + count && p <= pages; p++)
            {
                var target = p;
                b.OpenElement(254, "button");
                b.AddAttribute(255, "type", "button");
                b.AddAttribute(256, "class", p == page ? "e-numericitem e-currentitem" : "e-numericitem");
                b.AddAttribute(257, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => GoToPageAsync(target)));
                b.AddContent(258, p);
                b.CloseElement();
            }
            Button(b, 259, "›", () => GoToPageAsync(page + 1), page >= pages);
            Button(b, 260, "»", () => GoToPageAsync(pages), page >= pages);
            var sizes = ToolbarItems(PageSettings.PageSizes).Select(s => s.ToString()).ToList();
            if (PageSettings.PageSizes is true) sizes = new() { "5", "10", "20", "50", "100" };
            if (sizes.Count > 0)
            {
                b.OpenElement(261, "select");
                b.AddAttribute(262, "class", "e-pagesizes");
                b.AddAttribute(263, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                {
                    var s = e.Value?.ToString();
                    PageSettings.PageSize = s == "All" ? Math.Max(1, TotalItemCount) : int.Parse(s);
                    return GoToPageAsync(1);
                }));
                foreach (var s in sizes)
                {
                    b.OpenElement(264, "option");
                    b.AddAttribute(265, "value", s);
                    if (s == size.ToString()) b.AddAttribute(266, "selected", true);
                    b.AddContent(267, s);
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.OpenElement(268, "span");
            b.AddAttribute(269, "class", "e-pagecountmsg");
            b.AddContent(270, $"{page} of {pages} pages ({TotalItemCount} items)");
            b.CloseElement();
            b.CloseElement();
        }

        private void RenderEditDialog(RenderTreeBuilder b)
        {
            var adding = _editIndex == NewRow;
            b.OpenElement(280, "div");
            b.AddAttribute(281, "class", "e-dialog e-edit-dialog");
            b.AddAttribute(282, "role", "dialog");
            if (_edit.Dialog?.Width != null) b.AddAttribute(283, "style", $"width:{_edit.Dialog.Width}");
            b.OpenComponent<CascadingValue<EditContext>>(284);
            b.AddAttribute(285, "Value", _editContext);
            b.AddAttribute(286, "IsFixed", false);
            b.AddAttribute(287, "ChildContent", (RenderFragment)(d =>
            {
                d.OpenElement(288, "div");
                d.AddAttribute(289, "class", "e-dlg-header");
                if (_edit.HeaderTemplate != null) d.AddContent(290, _edit.HeaderTemplate(_editRow));
                else d.AddContent(291, adding ? "Add" : "Details");
                d.CloseElement();
                d.OpenElement(292, "div");
                d.AddAttribute(293, "class", "e-dlg-content");
                if (_edit.Template != null) d.AddContent(294, _edit.Template(_editRow));
                else
                    foreach (var c in Leaves.Where(c => c.Commands.Count == 0 && c.Field != null))
                    {
                        d.OpenElement(295, "label");
                        d.AddContent(296, c.HeaderText ?? c.Field);
                        RenderEditor(d, c, _editRow, false);
                        d.CloseElement();
                    }
                d.OpenComponent<ValidationSummary>(297);
                d.CloseComponent();
                d.CloseElement();
                d.OpenElement(298, "div");
                d.AddAttribute(299, "class", "e-footer-content");
                if (_edit.FooterTemplate != null) d.AddContent(300, _edit.FooterTemplate(_editRow));
                else
                {
                    Button(d, 301, "Save", EndEditAsync);
                    Button(d, 302, "Cancel", CloseEditAsync);
                }
                d.CloseElement();
            }));
            b.CloseComponent();
            b.CloseElement();
        }

        private void RenderContextMenu(RenderTreeBuilder b)
        {
            b.OpenElement(310, "ul");
            b.AddAttribute(311, "class", "e-contextmenu");
            foreach (var item in _menuItems ?? new())
            {
                b.OpenElement(312, "li");
                if (item.Separator) { b.AddAttribute(313, "class", "e-separator"); b.CloseElement(); continue; }
                b.AddAttribute(314, "class", item.Disabled ? "e-menu-item e-disabled" : "e-menu-item");
                b.AddAttribute(315, "id", item.Id);
                if (!item.Disabled) b.AddAttribute(316, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ContextMenuClick(item)));
                if (item.IconCss != null) { b.OpenElement(317, "span"); b.AddAttribute(318, "class", item.IconCss); b.CloseElement(); }
                b.AddContent(319, item.Text);
                b.CloseElement();
            }
            b.CloseElement();
        }

        private void Button(RenderTreeBuilder b, int seq, string text, Func<Task> onClick, bool disabled = false)
        {
            b.OpenRegion(seq);
            b.OpenElement(0, "button");
            b.AddAttribute(1, "type", "button");
            b.AddAttribute(2, "class", "e-btn");
            if (disabled) b.AddAttribute(3, "disabled", true);
            b.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
            b.AddContent(5, text);
            b.CloseElement();
            b.CloseRegion();
        }

        private static string Px(string width) => double.TryParse(width, NumberStyles.Any, CultureInfo.InvariantCulture, out _) ? width + "px" : width;
    }
}
