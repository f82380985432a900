// Stand-in for Syncfusion Blazor (not the real package): text box, numeric text box and the base
// they share: a plain HTML input bound two-way through Value/ValueChanged, which tells the form
// (EditContext) about each change and raises the change events the app handles.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Inputs
{
    public enum FloatLabelType { Never, Always, Auto }
    public enum InputType { Text, Password, Email }
    public enum AutoComplete { On, Off }

    public class InputEventArgs
    {
        public string Value { get; set; }
    }

    public class ChangedEventArgs
    {
        public string Value { get; set; }
    }

    /// <summary>A value bound two-way to a plain input, shared by the input components.</summary>
    public abstract class SfInputTextBase<TValue> : SfBaseComponent
    {
        [CascadingParameter] private EditContext EditContext { get; set; }
        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public FloatLabelType FloatLabelType { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool Readonly { get; set; }
        [Parameter] public bool ShowClearButton { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public Dictionary<string, object> HtmlAttributes { get; set; }
        [Parameter] public EventCallback<FocusEventArgs> OnFocus { get; set; }
        [Parameter] public EventCallback<FocusEventArgs> OnBlur { get; set; }

        protected ElementReference InputElement;
        protected readonly List<string> Icons = new();

        public ValueTask FocusAsync() => InputElement.FocusAsync();

        /// <summary>Sets the value, tells the binding and the form, and returns the old value.</summary>
        protected async Task<TValue> SetValue(TValue value)
        {
            var old = Value;
            Value = value;
            await ValueChanged.InvokeAsync(value);
            if (ValueExpression != null) EditContext?.NotifyFieldChanged(FieldIdentifier.Create(ValueExpression));
            return old;
        }

        protected string FieldCss => ValueExpression != null && EditContext != null
            ? EditContext.FieldCssClass(FieldIdentifier.Create(ValueExpression)) : null;

        /// <summary>The wrapper with the floating label, the input and the clear button.</summary>
        protected void RenderInput(RenderTreeBuilder b, string cls, string type, string text, Action<RenderTreeBuilder> events, bool multiline = false)
        {
            b.OpenElement(0, "span");
            if (!string.IsNullOrEmpty(ID)) b.AddAttribute(1, "id", ID + "_wrapper");
            b.AddAttribute(2, "class", $"e-input-group e-control-wrapper {cls} {CssClass} {FieldCss}{(Enabled ? "" : " e-disabled")}".Trim());
            if (Width != null) b.AddAttribute(3, "style", $"width:{Width}");
            if (IsRtl) b.AddAttribute(4, "dir", "rtl");
            if (FloatLabelType != FloatLabelType.Never && Placeholder != null)
            {
                b.OpenElement(5, "label");
                b.AddAttribute(6, "class", "e-float-text");
                b.AddContent(7, Placeholder);
                b.CloseElement();
            }
            b.OpenElement(10, multiline ? "textarea" : "input");
            b.AddMultipleAttributes(11, HtmlAttributes);
            b.AddMultipleAttributes(12, AdditionalAttributes);
            if (!string.IsNullOrEmpty(ID)) b.AddAttribute(13, "id", ID);
            if (!multiline) b.AddAttribute(14, "type", type);
            b.AddAttribute(15, "class", "e-input e-control");
            if (Placeholder != null) b.AddAttribute(16, "placeholder", Placeholder);
            if (!Enabled) b.AddAttribute(17, "disabled", true);
            if (Readonly) b.AddAttribute(18, "readonly", true);
            b.AddAttribute(19, "value", text);
            if (OnFocus.HasDelegate) b.AddAttribute(20, "onfocus", OnFocus);
            if (OnBlur.HasDelegate) b.AddAttribute(21, "onblur", OnBlur);
            events(b);
            b.AddElementReferenceCapture(30, r => InputElement = r);
            b.CloseElement();
            foreach (var icon in Icons) { b.OpenElement(40, "span"); b.AddAttribute(41, "class", $"e-input-group-icon {icon}"); b.CloseElement(); }
            if (ShowClearButton && Enabled && !Readonly && !string.IsNullOrEmpty(text))
            {
                b.OpenElement(31, "span");
                b.AddAttribute(32, "class", "e-clear-icon");
                b.AddAttribute(33, "role", "button");
                b.AddAttribute(34, "aria-label", "close");
                b.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Clear));
                b.CloseElement();
            }
            b.CloseElement();
        }

        protected virtual Task Clear() => SetValue(default);
    }

    public class SfTextBox : SfInputTextBase<string>
    {
        [Parameter] public InputType Type { get; set; }
        [Parameter] public bool Multiline { get; set; }
        [Parameter] public AutoComplete Autocomplete { get; set; }
        [Parameter] public bool ValidateOnInput { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs> OnInput { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs> OnChange { get; set; }
        [Parameter] public EventCallback<InputEventArgs> Input { get; set; }
        [Parameter] public EventCallback<ChangedEventArgs> ValueChange { get; set; }
        [Parameter] public EventCallback<object> Created { get; set; }

        protected override Task OnAfterRenderAsync(bool firstRender) => firstRender ? Created.InvokeAsync(null) : Task.CompletedTask;

        /// <summary>Adds an icon before ("prepend") or after the input.</summary>
        public Task AddIconAsync(string position, string icons, Dictionary<string, object> events = null)
        {
            // The position and events arguments are ignored in this stub: every icon is appended
            // after the input. In Syncfusion, "prepend" places the icon before the input, and the
            // given events are bound to the icon.
            Icons.Add(icons);
            StateHasChanged();
            return Task.CompletedTask;
        }

        private async Task Typed(ChangeEventArgs e)
        {
            var text = e.Value?.ToString();
            if (ValidateOnInput) await SetValue(text);
            await OnInput.InvokeAsync(e);
            await Input.InvokeAsync(new InputEventArgs { Value = text });
        }

        private async Task Changed(ChangeEventArgs e)
        {
            await SetValue(e.Value?.ToString());
            await OnChange.InvokeAsync(e);
            await ValueChange.InvokeAsync(new ChangedEventArgs { Value = Value });
        }

        protected override async Task Clear()
        {
            await SetValue(null);
            await ValueChange.InvokeAsync(new ChangedEventArgs { Value = null });
        }

        protected override void BuildRenderTree(RenderTreeBuilder b) => RenderInput(b, Multiline ? "e-multi-line-input" : "", Type.ToString().ToLowerInvariant(), Value, i =>
        {
            if (Autocomplete == AutoComplete.Off) i.AddAttribute(22, "autocomplete", "off");
            i.AddAttribute(23, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, Typed));
            i.AddAttribute(24, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Changed));
        }, Multiline);
    }

    public class SfNumericTextBox<TValue> : SfInputTextBase<TValue>
    {
        [Parameter] public TValue Min { get; set; }
        [Parameter] public TValue Max { get; set; }
        [Parameter] public TValue Step { get; set; }
        [Parameter] public int? Decimals { get; set; }
        [Parameter] public string Format { get; set; }
        /// <summary>
        /// This stub draws no spin buttons whatever this is set to, and it never uses Step.
        /// Syncfusion shows up and down buttons by default, and they change the value by Step.
        /// </summary>
        [Parameter] public bool ShowSpinButton { get; set; } = true;
        /// <summary>
        /// This stub ignores the flag, so typed text keeps all its decimal places until the change
        /// event rounds it. Syncfusion stops extra decimals from being typed when the flag is set.
        /// </summary>
        [Parameter] public bool ValidateDecimalOnType { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs> OnChange { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs> OnInput { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        private string Text()
        {
            if (Value is not IFormattable f) return DataOperations.Text(Value);
            var format = !string.IsNullOrEmpty(Format) ? Format : Decimals.HasValue ? "F" + Decimals : null;
            try { return f.ToString(format, CultureInfo.CurrentCulture); } catch (FormatException) { return f.ToString(); }
        }

        // Min and Max bound the value only when they are given (a number type's default is 0).
        private bool hasMin, hasMax;

        public override Task SetParametersAsync(ParameterView parameters)
        {
            hasMin = parameters.TryGetValue<object>(nameof(Min), out _);
            hasMax = parameters.TryGetValue<object>(nameof(Max), out _);
            return base.SetParametersAsync(parameters);
        }

        private TValue Clamp(TValue value)
        {
            if (value == null) return value;
            var d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (Decimals.HasValue) d = Math.Round(d, Decimals.Value);
            if (hasMin && Min != null && d < Convert.ToDouble(Min, CultureInfo.InvariantCulture)) d = Convert.ToDouble(Min, CultureInfo.InvariantCulture);
            if (hasMax && Max != null && d > Convert.ToDouble(Max, CultureInfo.InvariantCulture)) d = Convert.ToDouble(Max, CultureInfo.InvariantCulture);
            return (TValue)DataOperations.Convert(d, typeof(TValue));
        }


        private async Task Changed(ChangeEventArgs e)
        {
            var text = e.Value?.ToString()?.Trim();
            var parsed = double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out var d) || double.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out d);
            var value = parsed ? Clamp((TValue)DataOperations.Convert(d, typeof(TValue))) : default;
            await SetValue(value);
            await OnChange.InvokeAsync(e);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.AddContent(0, ChildContent);
            b.OpenRegion(1);
            RenderInput(b, "e-numeric", "text", Text(), i =>
            {
                i.AddAttribute(23, "inputmode", "decimal");
                if (OnInput.HasDelegate) i.AddAttribute(26, "oninput", OnInput);
                i.AddAttribute(27, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, Changed));
            });
            b.CloseRegion();
        }
    }

    /// <summary>Events of a numeric text box (the app declares it without handlers).</summary>
    public class NumericTextBoxEvents<TValue> : ComponentBase { }
}
