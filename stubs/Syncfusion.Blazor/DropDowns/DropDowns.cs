// Stand-in for Syncfusion Blazor (not the real package): dropdown list, combo box, autocomplete
// and multiselect. Items come from DataSource or from an SfDataManager child (with the Query);
// field settings name the text and value fields. A single select is a plain <select>; typing in
// the filter box raises Filtering and shows the matching items in a list (with ItemTemplate).
using System.Collections;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Inputs;

namespace Syncfusion.Blazor.DropDowns
{
    public enum FilterType { StartsWith, Contains }
    public enum SortOrder { None, Ascending }
    public enum VisualMode { Default, Box }

    public class ChangeEventArgs<TValue, TItem>
    {
        public TValue Value { get; set; }
        public TItem ItemData { get; set; }
    }

    public class SelectEventArgs<TItem>
    {
        public TItem ItemData { get; set; }
    }

    public class RemoveEventArgs<TItem>
    {
        public TItem ItemData { get; set; }
    }

    public class FilteringEventArgs
    {
        public string Text { get; set; }
        public bool PreventDefaultAction { get; set; }
    }

    public class PopupEventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>The field settings of every dropdown: which item fields hold the text and the value.</summary>
    public abstract class FieldSettingsBase : ComponentBase
    {
        [CascadingParameter] internal IDropDownHost Host { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }
        /// <summary>
        /// GroupBy is accepted but never read, so items are not grouped here; Syncfusion groups the
        /// popup items under headers by this field.
        /// </summary>
        [Parameter] public string GroupBy { get; set; }

        protected override void OnParametersSet() => Host?.SetFields(Text, Value);
    }

    public class DropDownListFieldSettings : FieldSettingsBase { }
    public class ComboBoxFieldSettings : FieldSettingsBase { }
    public class AutoCompleteFieldSettings : FieldSettingsBase { }
    public class MultiSelectFieldSettings : FieldSettingsBase { }

    internal interface IDropDownHost
    {
        void SetFields(string text, string value);
        void SetPart(object part);
    }

    /// <summary>Events of a dropdown; the host raises them.</summary>
    public abstract class DropDownEventsBase<TValue, TItem> : ComponentBase
    {
        [CascadingParameter] internal IDropDownHost Host { get; set; }
        [Parameter] public EventCallback<SelectEventArgs<TItem>> OnValueSelect { get; set; }
        [Parameter] public EventCallback<FilteringEventArgs> Filtering { get; set; }
        [Parameter] public EventCallback<object> Blur { get; set; }
        [Parameter] public EventCallback<PopupEventArgs> Opened { get; set; }

        protected override void OnInitialized() => Host?.SetPart(this);
    }

    public class DropDownListEvents<TValue, TItem> : DropDownEventsBase<TValue, TItem>
    {
        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
    }

    public class ComboBoxEvents<TValue, TItem> : DropDownEventsBase<TValue, TItem>
    {
        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
    }

    public class AutoCompleteEvents<TItem, TValue> : DropDownEventsBase<TValue, TItem>
    {
    }

    public class MultiSelectEvents<TValue, TItem> : DropDownEventsBase<TValue, TItem>
    {
        [Parameter] public EventCallback<RemoveEventArgs<TItem>> OnValueRemove { get; set; }
        [Parameter] public EventCallback<RemoveEventArgs<TItem>> ValueRemoved { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> Cleared { get; set; }
    }

    /// <summary>Templates of a dropdown; the host renders them.</summary>
    public abstract class DropDownTemplatesBase<TItem> : ComponentBase
    {
        [CascadingParameter] internal IDropDownHost Host { get; set; }
        [Parameter] public RenderFragment<TItem> ItemTemplate { get; set; }
        [Parameter] public RenderFragment<TItem> ValueTemplate { get; set; }
        [Parameter] public RenderFragment HeaderTemplate { get; set; }
        [Parameter] public RenderFragment NoRecordsTemplate { get; set; }

        protected override void OnInitialized() => Host?.SetPart(this);
    }

    public class DropDownListTemplates<TItem> : DropDownTemplatesBase<TItem> { }
    public class ComboBoxTemplates<TItem> : DropDownTemplatesBase<TItem> { }
    public class AutoCompleteTemplates<TItem> : DropDownTemplatesBase<TItem> { }
    public class MultiSelectTemplates<TItem> : DropDownTemplatesBase<TItem> { }

    /// <summary>What every dropdown shares: the items, their fields, filtering and the templates.</summary>
    public abstract class SfDropDownBase<TValue, TItem> : SfBaseComponent, IDropDownHost, IDataManagerHost, IDisposable
    {
        public void Dispose() { }

        [CascadingParameter] private EditContext EditContext { get; set; }
        [Parameter] public IEnumerable<TItem> DataSource { get; set; }
        [Parameter] public Query Query { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public FloatLabelType FloatLabelType { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool Readonly { get; set; }
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public FilterType FilterType { get; set; }
        [Parameter] public SortOrder SortOrder { get; set; }
        [Parameter] public bool ShowClearButton { get; set; }
        /// <summary>
        /// EnableVirtualization is accepted but never read, so every loaded item is rendered at
        /// once; Syncfusion, with it on, loads and renders popup items on demand as the list
        /// scrolls.
        /// </summary>
        [Parameter] public bool EnableVirtualization { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public string PopupWidth { get; set; }
        [Parameter] public string PopupHeight { get; set; }
        [Parameter] public Dictionary<string, object> HtmlAttributes { get; set; }

        protected string TextField, ValueField;
        protected DropDownEventsBase<TValue, TItem> Events;
        protected DropDownTemplatesBase<TItem> Templates;
        protected SfDataManager DataManager;
        protected List<TItem> Items = new();
        protected string FilterText;
        protected bool PopupOpen;
        private bool _rendered;
        private IEnumerable<TItem> _lastSource;
        private string _lastQuery;
        private int _lastCount = -1;

        void IDropDownHost.SetFields(string text, string value)
        {
            if (TextField == text && ValueField == value) return;
            TextField = text; ValueField = value;
            if (_rendered) StateHasChanged();
        }

        void IDropDownHost.SetPart(object part)
        {
            if (part is DropDownEventsBase<TValue, TItem> e) Events = e;
            else if (part is DropDownTemplatesBase<TItem> t) Templates = t;
        }

        void IDataManagerHost.SetDataManager(SfDataManager manager) => DataManager = manager;

        protected override async Task OnParametersSetAsync()
        {
            if (_rendered && (!ReferenceEquals(DataSource, _lastSource) || Query.Signature(Query) != _lastQuery
                || (DataManager == null && (DataSource?.Count() ?? -1) != _lastCount))) await LoadAsync(FilterText);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender) return;
            _rendered = true;
            await LoadAsync(null);
            StateHasChanged();
        }

        /// <summary>Reads the items, with a filter on the text field when one is typed.</summary>
        protected async Task LoadAsync(string filter, IEnumerable<TItem> source = null, Query query = null)
        {
            _lastSource = DataSource;
            _lastQuery = Query.Signature(Query);
            _lastCount = DataSource?.Count() ?? -1;
            var dm = new DataManagerRequest();
            (query ?? Query)?.ApplyTo(dm);
            if (!string.IsNullOrEmpty(filter))
                (dm.Where ??= new()).Add(new WhereFilter
                {
                    Field = TextField ?? ValueField, Operator = FilterType.ToString().ToLowerInvariant(), value = filter, IgnoreCase = true
                });
            if (SortOrder != SortOrder.None && (TextField ?? ValueField) != null)
                dm.Sorted = new() { new Sort { Name = TextField ?? ValueField, Direction = SortOrder.ToString() } };
            DataResult result;
            if (source != null || DataManager == null)
            {
                var local = source ?? DataSource ?? Enumerable.Empty<TItem>();
                if (TextField == null && ValueField == null && !string.IsNullOrEmpty(filter))
                    local = local.Where(i => DataOperations.Compare(i, dm.Where[0].Operator, filter, true));
                result = DataOperations.Execute(local, dm);
            }
            else result = await DataManager.ReadAsync<TItem>(dm);
            Items = result.Result?.Cast<object>().OfType<TItem>().ToList() ?? new();
        }

        protected object ItemValue(TItem item) => ValueField == null ? item : DataOperations.GetValue(item, ValueField);

        protected string ItemText(TItem item) => DataOperations.Text(TextField == null && ValueField == null ? item : DataOperations.GetValue(item, TextField ?? ValueField));

        protected static bool Same(object a, object b) => Equals(a, b) || (a != null && b != null && DataOperations.Text(a) == DataOperations.Text(b));

        protected async Task SetValue(TValue value)
        {
            Value = value;
            await ValueChanged.InvokeAsync(value);
            if (ValueExpression != null) EditContext?.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
        }

        protected async Task Filter(string text)
        {
            FilterText = text;
            PopupOpen = true;
            var args = new FilteringEventArgs { Text = text };
            if (Events != null) await Events.Filtering.InvokeAsync(args);
            if (!args.PreventDefaultAction) await LoadAsync(text);
            StateHasChanged();
        }

        protected async Task OpenPopup()
        {
            var args = new PopupEventArgs();
            if (Events != null) await Events.Opened.InvokeAsync(args);
            if (!args.Cancel) PopupOpen = true;
        }

        protected async Task Blurred()
        {
            if (Events != null) await Events.Blur.InvokeAsync(null);
        }

        // --- public methods the app calls ---

        /// <summary>Shows the given items (the result of a custom Filtering handler).</summary>
        public async Task FilterAsync(IEnumerable<TItem> dataSource, Query query = null, object fields = null)
        {
            await LoadAsync(null, dataSource ?? (DataManager == null ? DataSource : null), query);
            if (dataSource == null && DataManager != null) await LoadAsync(null, null, query);
            PopupOpen = true;
            StateHasChanged();
        }

        public Task<IEnumerable<TItem>> GetItemsAsync() => Task.FromResult<IEnumerable<TItem>>(Items);

        public async Task RefreshDataAsync() { await LoadAsync(FilterText); StateHasChanged(); }

        public Task AddItemsAsync(IEnumerable<TItem> items, int? itemIndex = null)
        {
            Items.InsertRange(Math.Clamp(itemIndex ?? Items.Count, 0, Items.Count), items);
            StateHasChanged();
            return Task.CompletedTask;
        }

        public async Task ClearAsync() { FilterText = null; await SetValue(default); StateHasChanged(); }
        public Task HidePopupAsync() { PopupOpen = false; StateHasChanged(); return Task.CompletedTask; }
        /// <summary>
        /// HideSpinnerAsync does nothing in this stub, which shows no spinner; in Syncfusion it
        /// hides the loading spinner shown while data is fetched.
        /// </summary>
        public Task HideSpinnerAsync() => Task.CompletedTask;
        /// <summary>
        /// FocusOutAsync only closes the popup here and moves no browser focus; Syncfusion's
        /// FocusOutAsync takes focus away from the component.
        /// </summary>
        public Task FocusOutAsync() { PopupOpen = false; StateHasChanged(); return Task.CompletedTask; }

        // --- markup ---

        protected void RenderCascade(RenderTreeBuilder b)
        {
            b.OpenComponent<CascadingValue<SfDropDownBase<TValue, TItem>>>(100);
            b.AddAttribute(101, "Value", this);
            b.AddAttribute(102, "IsFixed", true);
            b.AddAttribute(103, "ChildContent", ChildContent);
            b.CloseComponent();
        }

        protected void OpenWrapper(RenderTreeBuilder b, string cls)
        {
            b.OpenElement(110, "span");
            b.AddMultipleAttributes(111, HtmlAttributes);
            b.AddMultipleAttributes(112, AdditionalAttributes);
            if (!string.IsNullOrEmpty(ID)) b.AddAttribute(113, "id", ID + "_wrapper");
            var field = ValueExpression != null && EditContext != null ? EditContext.FieldCssClass(FieldIdentifier.Create(ValueExpression)) : "";
            b.AddAttribute(114, "class", $"e-input-group e-control-wrapper {cls} {CssClass} {field}{(Enabled ? "" : " e-disabled")}".Trim());
            if (Width != null) b.AddAttribute(115, "style", $"width:{Width}");
            if (IsRtl) b.AddAttribute(116, "dir", "rtl");
            if (FloatLabelType != FloatLabelType.Never && Placeholder != null)
            {
                b.OpenElement(117, "label");
                b.AddAttribute(118, "class", "e-float-text");
                b.AddContent(119, Placeholder);
                b.CloseElement();
            }
        }

        protected void RenderFilterInput(RenderTreeBuilder b, string text, string id)
        {
            b.OpenElement(120, "input");
            if (id != null) b.AddAttribute(121, "id", id);
            b.AddAttribute(122, "class", "e-input");
            b.AddAttribute(123, "type", "text");
            b.AddAttribute(124, "autocomplete", "off");
            if (Placeholder != null) b.AddAttribute(125, "placeholder", Placeholder);
            if (!Enabled) b.AddAttribute(126, "disabled", true);
            if (Readonly) b.AddAttribute(127, "readonly", true);
            b.AddAttribute(128, "value", text);
            b.AddAttribute(129, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Filter(e.Value?.ToString())));
            b.AddAttribute(130, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, OpenPopup));
            b.AddAttribute(131, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, Blurred));
            b.CloseElement();
        }

        /// <summary>The open list of items (with ItemTemplate); a click picks one.</summary>
        protected void RenderPopup(RenderTreeBuilder b, Func<TItem, Task> pick, Func<TItem, bool> isSelected)
        {
            if (!PopupOpen) return;
            b.OpenElement(140, "div");
            b.AddAttribute(141, "class", "e-popup e-ddl-popup");
            if (PopupWidth != null || PopupHeight != null)
                b.AddAttribute(142, "style", (PopupWidth != null ? $"width:{PopupWidth};" : "") + (PopupHeight != null ? $"max-height:{PopupHeight};overflow:auto" : ""));
            if (Templates?.HeaderTemplate != null) b.AddContent(143, Templates.HeaderTemplate);
            if (Items.Count == 0)
            {
                b.OpenElement(144, "div");
                b.AddAttribute(145, "class", "e-nodata");
                if (Templates?.NoRecordsTemplate != null) b.AddContent(146, Templates.NoRecordsTemplate);
                else b.AddContent(147, "No records found");
                b.CloseElement();
            }
            else
            {
                b.OpenElement(148, "ul");
                b.AddAttribute(149, "class", "e-list-parent");
                b.AddAttribute(150, "role", "listbox");
                foreach (var item in Items)
                {
                    b.OpenElement(151, "li");
                    b.AddAttribute(152, "class", isSelected(item) ? "e-list-item e-active" : "e-list-item");
                    b.AddAttribute(153, "role", "option");
                    b.AddAttribute(154, "data-value", DataOperations.Text(ItemValue(item)));
                    b.AddAttribute(155, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, () => pick(item)));
                    if (Templates?.ItemTemplate != null) b.AddContent(156, Templates.ItemTemplate(item));
                    else b.AddContent(157, ItemText(item));
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
        }
    }

    /// <summary>Single-value dropdowns: a select of the items, a filter box when filtering is on.</summary>
    public abstract class SfSingleDropDown<TValue, TItem> : SfDropDownBase<TValue, TItem>
    {
        [Parameter] public int? Index { get; set; }
        [Parameter] public EventCallback<int?> IndexChanged { get; set; }

        protected virtual bool HasInput => AllowFiltering;

        protected TItem Selected => Items.FirstOrDefault(i => Same(ItemValue(i), Value));

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            if (Index.HasValue && Index >= 0 && Index < Items.Count && !Same(ItemValue(Items[Index.Value]), Value))
                await SetValue((TValue)DataOperations.Convert(ItemValue(Items[Index.Value]), typeof(TValue)));
        }

        protected async Task Pick(TItem item)
        {
            var select = new SelectEventArgs<TItem> { ItemData = item };
            if (Events != null && item != null) await Events.OnValueSelect.InvokeAsync(select);
            var value = item == null ? default : (TValue)DataOperations.Convert(ItemValue(item), typeof(TValue));
            FilterText = null;
            PopupOpen = false;
            await SetValue(value);
            var index = item == null ? (int?)null : Items.IndexOf(item);
            if (index != Index) { Index = index; await IndexChanged.InvokeAsync(index); }
            var change = new ChangeEventArgs<TValue, TItem> { Value = value, ItemData = item };
            switch (Events)
            {
                case DropDownListEvents<TValue, TItem> d: await d.ValueChange.InvokeAsync(change); break;
                case ComboBoxEvents<TValue, TItem> c: await c.ValueChange.InvokeAsync(change); break;
            }
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            RenderCascade(b);
            OpenWrapper(b, "e-ddl");
            var selected = Selected;
            if (HasInput) RenderFilterInput(b, FilterText ?? (selected != null ? ItemText(selected) : DataOperations.Text(Value)), ID == null ? null : ID + "_input");
            // A native select holds the items in this stub, with the popup list drawn only when
            // there is a filter box; Syncfusion's DropDownList renders its own input element and
            // popup list instead of a select.
            b.OpenElement(200, "select");
            if (!string.IsNullOrEmpty(ID)) b.AddAttribute(201, "id", ID);
            b.AddAttribute(202, "class", "e-dropdownlist");
            if (!Enabled || Readonly) b.AddAttribute(203, "disabled", true);
            b.AddAttribute(204, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                int.TryParse(e.Value?.ToString(), out var i) && i >= 0 && i < Items.Count ? Pick(Items[i]) : Pick(default)));
            b.OpenElement(205, "option");
            b.AddAttribute(206, "value", "");
            b.AddContent(207, Placeholder);
            b.CloseElement();
            var found = false;
            for (int i = 0; i < Items.Count; i++)
            {
                var on = !found && Same(ItemValue(Items[i]), Value);
                found |= on;
                b.OpenElement(208, "option");
                b.AddAttribute(209, "value", i.ToString());
                if (on) b.AddAttribute(210, "selected", true);
                b.AddContent(211, ItemText(Items[i]));
                b.CloseElement();
            }
            if (!found && Value != null && !Same(Value, default(TValue)))
            {
                // A value not among the loaded items still shows.
                b.OpenElement(212, "option");
                b.AddAttribute(213, "value", "-1");
                b.AddAttribute(214, "selected", true);
                b.AddContent(215, DataOperations.Text(Value));
                b.CloseElement();
            }
            b.CloseElement();
            if (Templates?.ValueTemplate != null && selected != null)
            {
                b.OpenElement(216, "span");
                b.AddAttribute(217, "class", "e-input-value");
                b.AddContent(218, Templates.ValueTemplate(selected));
                b.CloseElement();
            }
            if (ShowClearButton && Value != null && Enabled)
            {
                b.OpenElement(219, "span");
                b.AddAttribute(220, "class", "e-clear-icon");
                b.AddAttribute(221, "role", "button");
                b.AddAttribute(222, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Pick(default)));
                b.CloseElement();
            }
            if (HasInput) RenderPopup(b, i => Pick(i), i => Same(ItemValue(i), Value));
            b.CloseElement();
        }
    }

    public class SfDropDownList<TValue, TItem> : SfSingleDropDown<TValue, TItem>
    {
        /// <summary>
        /// TabIndex is accepted but never added to the markup here, unlike Syncfusion, which
        /// applies it to the component's focusable element.
        /// </summary>
        [Parameter] public int TabIndex { get; set; }
    }

    public class SfComboBox<TValue, TItem> : SfSingleDropDown<TValue, TItem>
    {
        /// <summary>
        /// AllowCustom and Autofill are accepted but never read, so typed text that matches no item
        /// never becomes the value and nothing is completed inline. In Syncfusion, AllowCustom
        /// (true by default) keeps typed text as the value, and Autofill completes the first match
        /// in the input.
        /// </summary>
        [Parameter] public bool AllowCustom { get; set; } = true;
        [Parameter] public bool Autofill { get; set; }

        protected override bool HasInput => true;
    }

    /// <summary>Autocomplete: a text box whose value is the typed or picked text; matches show below.</summary>
    public class SfAutoComplete<TValue, TItem> : SfSingleDropDown<TValue, TItem>
    {
        /// <summary>
        /// ShowPopupButton is never read, so no popup button is rendered, unlike Syncfusion, which
        /// shows one beside the input when it is true.
        /// </summary>
        [Parameter] public bool ShowPopupButton { get; set; }

        /// <summary>The text with the part that matches the typed filter text wrapped in a span of the given class.</summary>
        public string HighLightSearch(string textValue, bool ignoreCase, Syncfusion.Blazor.DropDowns.FilterType type, string hiLightClass = "e-highlight")
        {
            if (string.IsNullOrEmpty(FilterText) || string.IsNullOrEmpty(textValue)) return textValue;
            var at = textValue.IndexOf(FilterText, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            if (at < 0 || (type == Syncfusion.Blazor.DropDowns.FilterType.StartsWith && at != 0)
                || string.Compare(textValue, at, FilterText, 0, FilterText.Length, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) != 0) return textValue;
            return $"{textValue[..at]}<span class=\"{hiLightClass ?? "e-highlight"}\">{textValue.Substring(at, FilterText.Length)}</span>{textValue[(at + FilterText.Length)..]}";
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            RenderCascade(b);
            OpenWrapper(b, "e-autocomplete");
            b.OpenElement(300, "input");
            if (!string.IsNullOrEmpty(ID)) b.AddAttribute(301, "id", ID);
            b.AddAttribute(302, "class", "e-input");
            b.AddAttribute(303, "type", "text");
            b.AddAttribute(304, "autocomplete", "off");
            if (Placeholder != null) b.AddAttribute(305, "placeholder", Placeholder);
            if (!Enabled) b.AddAttribute(306, "disabled", true);
            b.AddAttribute(307, "value", FilterText ?? DataOperations.Text(Value));
            b.AddAttribute(308, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
            {
                var text = e.Value?.ToString();
                await SetValue((TValue)DataOperations.Convert(text, typeof(TValue)));
                await Filter(text);
            }));
            b.AddAttribute(309, "onfocus", EventCallback.Factory.Create<FocusEventArgs>(this, OpenPopup));
            b.AddAttribute(310, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, Blurred));
            b.CloseElement();
            RenderPopup(b, i => Pick(i), i => Same(ItemValue(i), Value));
            b.CloseElement();
        }
    }

    /// <summary>Multiselect: the chosen items as chips, and a select (and filter box) to add more.</summary>
    public class SfMultiSelect<TValue, TItem> : SfDropDownBase<TValue, TItem>
    {
        /// <summary>
        /// Mode and ShowDropDownIcon are never read: chosen items always show as chips and no
        /// dropdown icon is drawn. In Syncfusion, Mode picks how the chosen items appear and
        /// ShowDropDownIcon adds a dropdown icon.
        /// </summary>
        [Parameter] public VisualMode Mode { get; set; }
        [Parameter] public bool ShowDropDownIcon { get; set; }

        private List<object> SelectedValues => (Value as IEnumerable)?.Cast<object>().ToList() ?? new();

        /// <summary>A value list of the items themselves (TValue a list of TItem) holds whole items, not their value field.</summary>
        private static readonly bool Whole = (typeof(TValue).IsArray ? typeof(TValue).GetElementType() : typeof(TValue).GetGenericArguments().FirstOrDefault()) == typeof(TItem);
        private object Key(object v) => Whole && v is TItem item ? ItemValue(item) : v;
        private object Chosen(TItem item) => Whole ? item : ItemValue(item);

        private TValue Build(List<object> values)
        {
            var type = typeof(TValue);
            var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
            var converted = values.Select(v => DataOperations.Convert(v, element)).ToList();
            if (type.IsArray)
            {
                var array = Array.CreateInstance(element, converted.Count);
                for (int i = 0; i < converted.Count; i++) array.SetValue(converted[i], i);
                return (TValue)(object)array;
            }
            var list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(element) : type);
            foreach (var v in converted) list.Add(v);
            return (TValue)list;
        }

        private async Task Change(List<object> values)
        {
            await SetValue(values.Count == 0 ? default : Build(values));
            StateHasChanged();
        }

        private async Task Add(TItem item)
        {
            var select = new SelectEventArgs<TItem> { ItemData = item };
            if (Events != null) await Events.OnValueSelect.InvokeAsync(select);
            var values = SelectedValues;
            if (!values.Any(v => Same(Key(v), ItemValue(item)))) values.Add(Chosen(item));
            FilterText = null;
            await Change(values);
        }

        private async Task Remove(object value)
        {
            var item = Items.FirstOrDefault(i => Same(ItemValue(i), Key(value)));
            var args = new RemoveEventArgs<TItem> { ItemData = item };
            var events = Events as MultiSelectEvents<TValue, TItem>;
            if (events != null) await events.OnValueRemove.InvokeAsync(args);
            await Change(SelectedValues.Where(v => !Same(Key(v), Key(value))).ToList());
            if (events != null) await events.ValueRemoved.InvokeAsync(args);
        }

        private async Task Clear()
        {
            if (Events is MultiSelectEvents<TValue, TItem> m) await m.Cleared.InvokeAsync(new MouseEventArgs());
            await Change(new());
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            RenderCascade(b);
            OpenWrapper(b, "e-multiselect");
            var values = SelectedValues;
            b.OpenElement(400, "span");
            b.AddAttribute(401, "class", "e-chips-collection");
            foreach (var v in values)
            {
                var item = Items.FirstOrDefault(i => Same(ItemValue(i), Key(v)));
                b.OpenElement(402, "span");
                b.AddAttribute(403, "class", "e-chips");
                if (item != null && Templates?.ValueTemplate != null) b.AddContent(404, Templates.ValueTemplate(item));
                else b.AddContent(405, item != null ? ItemText(item) : v is TItem whole ? ItemText(whole) : DataOperations.Text(v));
                if (Enabled)
                {
                    b.OpenElement(406, "span");
                    b.AddAttribute(407, "class", "e-chips-close");
                    b.AddAttribute(408, "role", "button");
                    b.AddAttribute(409, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(v)));
                    b.AddContent(410, "×");
                    b.CloseElement();
                }
                b.CloseElement();
            }
            b.CloseElement();
            if (AllowFiltering) RenderFilterInput(b, FilterText, ID == null ? null : ID + "_input");
            b.OpenElement(420, "select");
            if (!string.IsNullOrEmpty(ID)) b.AddAttribute(421, "id", ID);
            if (!Enabled || Readonly) b.AddAttribute(422, "disabled", true);
            b.AddAttribute(423, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
                int.TryParse(e.Value?.ToString(), out var i) && i >= 0 && i < Items.Count ? Add(Items[i]) : Task.CompletedTask));
            b.OpenElement(424, "option");
            b.AddAttribute(425, "value", "");
            b.AddContent(426, Placeholder);
            b.CloseElement();
            for (int i = 0; i < Items.Count; i++)
            {
                if (values.Any(v => Same(Key(v), ItemValue(Items[i])))) continue;
                b.OpenElement(427, "option");
                b.AddAttribute(428, "value", i.ToString());
                b.AddContent(429, ItemText(Items[i]));
                b.CloseElement();
            }
            b.CloseElement();
            if (ShowClearButton && values.Count > 0 && Enabled)
            {
                b.OpenElement(430, "span");
                b.AddAttribute(431, "class", "e-clear-icon");
                b.AddAttribute(432, "role", "button");
                b.AddAttribute(433, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Clear));
                b.CloseElement();
            }
            if (AllowFiltering) RenderPopup(b, Add, i => values.Any(v => Same(Key(v), ItemValue(i))));
            b.CloseElement();
        }
    }
}
