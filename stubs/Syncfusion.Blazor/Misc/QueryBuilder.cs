// Stand-in for Syncfusion Blazor (not the real package): the query builder. It lists its rules
// (field, operator, value) with the columns' value templates, adds and removes rules, and turns
// them into a Query that filters a grid.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.QueryBuilder
{
    /// <summary>
    /// The real builder also has Boolean and Date column types; only these two exist here.
    /// </summary>
    public enum ColumnType { String, Number }

    /// <summary>
    /// Rules are flat here: unlike the real model, this one has no Condition or nested Rules, so a
    /// group inside a group cannot be expressed.
    /// </summary>
    public class RuleModel
    {
        public string Field { get; set; }
        public string Operator { get; set; }
        public object Value { get; set; }
    }

    public class OperatorsModel
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    public class HeaderTemplateModel
    {
        public string ID { get; set; }
    }

    internal interface IQueryBuilder
    {
        List<QueryBuilderColumn> Columns { get; }
        void SetRoot(string condition, List<RuleModel> rules);
        void SetHeader(RenderFragment<HeaderTemplateModel> header);
    }

    public class SfQueryBuilder<TValue> : SfBaseComponent, IQueryBuilder
    {
        [Parameter] public IEnumerable<TValue> DataSource { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        public List<QueryBuilderColumn> Columns { get; } = new();
        private List<RuleModel> _rules = new();
        private string _condition = "and";
        private RenderFragment<HeaderTemplateModel> _header;
        private bool _rendered;

        void IQueryBuilder.SetRoot(string condition, List<RuleModel> rules) { _condition = condition ?? "and"; _rules = rules ?? new(); }
        void IQueryBuilder.SetHeader(RenderFragment<HeaderTemplateModel> header) => _header = header;

        protected override void OnAfterRender(bool firstRender)
        {
            if (!firstRender) return;
            _rendered = true;
            StateHasChanged();
        }

        /// <summary>
        /// path and insertAfter are ignored here, so the rule always goes to the end of the one
        /// flat list, while the real builder can place rules inside nested groups.
        /// </summary>
        public void AddRule(RuleModel rule, string path = null, bool insertAfter = false)
        {
            var column = Columns.FirstOrDefault();
            rule.Field ??= column?.Field;
            rule.Operator ??= column?.Operators?.FirstOrDefault()?.Value ?? "equal";
            _rules.Add(rule);
            StateHasChanged();
        }

        public void Reset()
        {
            _rules.Clear();
            InvokeAsync(StateHasChanged);
        }

        public Query GetDataManagerQuery()
        {
            var filters = ToFilters(_rules);
            return filters.Count == 0 ? new Query() : new Query().Where(_condition == "or" ? WhereFilter.Or(filters) : WhereFilter.And(filters));
        }

        private static List<WhereFilter> ToFilters(List<RuleModel> rules) => rules
            .Where(r => r.Field != null && r.Value != null && !(r.Value is string s && s.Length == 0))
            .Select(r => new WhereFilter { Field = r.Field, Operator = r.Operator ?? "equal", value = r.Value, IgnoreCase = true })
            .ToList();

        private void SetField(RuleModel rule, string field)
        {
            var column = Columns.FirstOrDefault(c => c.Field == field);
            rule.Field = field;
            rule.Operator = column?.Operators?.FirstOrDefault()?.Value ?? "equal";
            rule.Value = null;
        }

        private static object ParseValue(QueryBuilderColumn column, string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            return column?.Type switch
            {
                ColumnType.Number => int.TryParse(text, out var i) ? i : double.TryParse(text, out var d) ? d : null,
                _ => text
            };
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "div", "e-query-builder");
            b.OpenComponent<CascadingValue<IQueryBuilder>>(10);
            b.AddAttribute(11, "Value", this);
            b.AddAttribute(12, "IsFixed", true);
            b.AddAttribute(13, "ChildContent", ChildContent);
            b.CloseComponent();
            if (_rendered)
            {
                b.OpenElement(20, "div");
                b.AddAttribute(21, "class", "e-group-header");
                if (_header != null) b.AddContent(22, _header(new HeaderTemplateModel { ID = $"{ID}_group0" }));
                else
                {
                    b.OpenElement(23, "button");
                    b.AddAttribute(24, "type", "button");
                    b.AddAttribute(25, "class", "e-btn e-add-btn");
                    b.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddRule(new RuleModel())));
                    b.AddContent(27, "Add Condition");
                    b.CloseElement();
                }
                b.CloseElement();
                foreach (var rule in _rules.ToList()) RenderRule(b, rule);
            }
            b.CloseElement();
        }

        private void RenderRule(RenderTreeBuilder b, RuleModel rule)
        {
            var column = Columns.FirstOrDefault(c => c.Field == rule.Field);
            b.OpenElement(30, "div");
            b.SetKey(rule);
            b.AddAttribute(31, "class", "e-rule-container");
            b.OpenElement(32, "select");
            b.AddAttribute(33, "class", "e-rule-field");
            b.AddAttribute(34, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => SetField(rule, e.Value?.ToString())));
            foreach (var c in Columns)
            {
                b.OpenElement(35, "option");
                b.AddAttribute(36, "value", c.Field);
                if (c.Field == rule.Field) b.AddAttribute(37, "selected", true);
                b.AddContent(38, c.Label ?? c.Field);
                b.CloseElement();
            }
            b.CloseElement();
            b.OpenElement(40, "select");
            b.AddAttribute(41, "class", "e-rule-operator");
            b.AddAttribute(42, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => rule.Operator = e.Value?.ToString()));
            foreach (var op in column?.Operators ?? new List<OperatorsModel> { new() { Text = "Equal", Value = "equal" } })
            {
                b.OpenElement(43, "option");
                b.AddAttribute(44, "value", op.Value);
                if (op.Value == rule.Operator) b.AddAttribute(45, "selected", true);
                b.AddContent(46, op.Text);
                b.CloseElement();
            }
            b.CloseElement();
            b.OpenElement(50, "span");
            b.AddAttribute(51, "class", "e-rule-value");
            if (column?.ValueTemplate != null) b.AddContent(52, column.ValueTemplate(rule));
            else
            {
                b.OpenElement(53, "input");
                b.AddAttribute(54, "class", "e-input");
                b.AddAttribute(55, "value", DataOperations.Text(rule.Value));
                b.AddAttribute(56, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => rule.Value = ParseValue(column, e.Value?.ToString())));
                b.CloseElement();
            }
            b.CloseElement();
            b.OpenElement(60, "button");
            b.AddAttribute(61, "type", "button");
            b.AddAttribute(62, "class", "e-btn e-removerule");
            b.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _rules.Remove(rule)));
            b.AddContent(64, "×");
            b.CloseElement();
            b.CloseElement();
        }
    }

    /// <summary>Events of the query builder (the app declares it without handlers).</summary>
    public class QueryBuilderEvents<TValue> : ComponentBase { }

    public class QueryBuilderColumns : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class QueryBuilderColumn : ComponentBase
    {
        [CascadingParameter] internal IQueryBuilder Builder { get; set; }
        [Parameter] public string Field { get; set; }
        [Parameter] public string Label { get; set; }
        [Parameter] public ColumnType Type { get; set; }
        [Parameter] public List<OperatorsModel> Operators { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal RenderFragment<RuleModel> ValueTemplate { get; set; }

        protected override void OnInitialized() => Builder?.Columns.Add(this);

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<QueryBuilderColumn>>(0);
            b.AddAttribute(1, "Value", this);
            b.AddAttribute(2, "IsFixed", true);
            b.AddAttribute(3, "ChildContent", ChildContent);
            b.CloseComponent();
        }
    }

    public class QueryBuilderRule : ComponentBase
    {
        [CascadingParameter] internal IQueryBuilder Builder { get; set; }
        [Parameter] public string Condition { get; set; }
        [Parameter] public List<RuleModel> Rules { get; set; }

        protected override void OnInitialized() => Builder?.SetRoot(Condition, Rules);
    }

    /// <summary>The builder's header template, or (inside a column) the column's value template.</summary>
    public class QueryBuilderTemplates : ComponentBase
    {
        [CascadingParameter] internal IQueryBuilder Builder { get; set; }
        [CascadingParameter] internal QueryBuilderColumn Column { get; set; }
        [Parameter] public RenderFragment<HeaderTemplateModel> HeaderTemplate { get; set; }
        [Parameter] public RenderFragment<RuleModel> ValueTemplate { get; set; }

        protected override void OnParametersSet()
        {
            if (Column != null) Column.ValueTemplate = ValueTemplate;
            else if (HeaderTemplate != null) Builder?.SetHeader(HeaderTemplate);
        }
    }
}
