// Stand-in for Syncfusion Blazor (not the real package): button, check box, switch and radio
// button, as plain HTML inputs bound two-way through Checked/CheckedChanged.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using Syncfusion.Blazor.Data;

namespace Syncfusion.Blazor.Buttons
{
    /// <summary>
    /// Only Left and Right exist in this stub, unlike Syncfusion, whose IconPosition also has Top
    /// and Bottom.
    /// </summary>
    public enum IconPosition { Left, Right }
    /// <summary>
    /// Only After exists here, unlike Syncfusion, whose LabelPosition also has Before, so this stub
    /// can only place a label after its input.
    /// </summary>
    public enum LabelPosition { After }

    public class ChangeEventArgs<T>
    {
        public T Checked { get; set; }
    }

    /// <summary>What a radio button's ValueChange gets.</summary>
    public class ChangeArgs<T>
    {
        public T Value { get; set; }
    }

    public class SfButton : SfBaseComponent
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public string Content { get; set; }
        [Parameter] public string IconCss { get; set; }
        [Parameter] public IconPosition IconPosition { get; set; }
        [Parameter] public bool IsPrimary { get; set; }
        [Parameter] public bool IsToggle { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        private bool _active;

        private async Task Click(MouseEventArgs e)
        {
            if (IsToggle) _active = !_active;
            await OnClick.InvokeAsync(e);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            OpenRoot(b, "button", "e-btn" + (IsPrimary ? " e-primary" : "") + (_active ? " e-active" : ""));
            if (AdditionalAttributes?.ContainsKey("type") != true) b.AddAttribute(10, "type", "button");
            if (OnClick.HasDelegate || IsToggle) b.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Click));
            var right = IconPosition is IconPosition.Right;
            if (IconCss != null && !right) Icon(b, 13);
            b.AddContent(15, ChildContent ?? (RenderFragment)(c => c.AddContent(0, Content)));
            if (IconCss != null && right) Icon(b, 13);
            b.CloseElement();
        }

        private void Icon(RenderTreeBuilder b, int seq)
        {
            b.OpenElement(seq, "span");
            b.AddAttribute(seq + 1, "class", $"e-btn-icon {IconCss}");
            b.CloseElement();
        }
    }

    /// <summary>Shared by the check box, switch and radio button: a checked value bound two-way.</summary>
    public abstract class CheckedInput<TChecked> : SfBaseComponent
    {
        [CascadingParameter] private EditContext EditContext { get; set; }
        [Parameter] public TChecked Checked { get; set; }
        [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
        [Parameter] public Expression<Func<TChecked>> CheckedExpression { get; set; }
        [Parameter] public string Label { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public LabelPosition LabelPosition { get; set; }
        [Parameter] public string Name { get; set; }
        [Parameter] public bool Disabled { get; set; }

        protected async Task SetChecked(TChecked value, object e)
        {
            Checked = value;
            await CheckedChanged.InvokeAsync(value);
            if (CheckedExpression != null) EditContext?.NotifyFieldChanged(FieldIdentifier.Create(CheckedExpression));
            await Changed(value, e);
        }

        protected abstract Task Changed(TChecked value, object e);

        protected static TChecked FromBool(bool on) => (TChecked)DataOperations.Convert(on, typeof(TChecked));

        protected void Render(RenderTreeBuilder b, string cls, string type, bool on, Func<ChangeEventArgs, Task> onChange, string value = null, string extra = null)
        {
            OpenRoot(b, "label", cls);
            b.OpenElement(11, "input");
            b.AddAttribute(12, "type", type);
            if (Name != null) b.AddAttribute(13, "name", Name);
            if (value != null) b.AddAttribute(14, "value", value);
            b.AddAttribute(15, "checked", on);
            if (Disabled) b.AddAttribute(16, "disabled", true);
            b.AddAttribute(17, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, onChange));
            b.CloseElement();
            if (extra != null) { b.OpenElement(18, "span"); b.AddAttribute(19, "class", "e-switch-text"); b.AddContent(20, extra); b.CloseElement(); }
            if (LabelPosition == LabelPosition.After && Label != null) { b.OpenElement(21, "span"); b.AddAttribute(22, "class", "e-label"); b.AddContent(23, Label); b.CloseElement(); }
            b.AddContent(24, ChildContent);
            b.CloseElement();
        }
    }

    public class SfCheckBox<TChecked> : CheckedInput<TChecked>
    {
        [Parameter] public EventCallback<ChangeEventArgs<TChecked>> ValueChange { get; set; }

        protected override Task Changed(TChecked value, object e) => ValueChange.InvokeAsync(new ChangeEventArgs<TChecked> { Checked = value });

        protected override void BuildRenderTree(RenderTreeBuilder b)
            => Render(b, "e-checkbox-wrapper", "checkbox", Checked is true, e => SetChecked(FromBool(e.Value is true), e));
    }

    public class SfSwitch<TChecked> : CheckedInput<TChecked>
    {
        [Parameter] public EventCallback<ChangeEventArgs<TChecked>> ValueChange { get; set; }

        protected override Task Changed(TChecked value, object e) => ValueChange.InvokeAsync(new ChangeEventArgs<TChecked> { Checked = value });

        [Parameter] public string OnLabel { get; set; }
        [Parameter] public string OffLabel { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
            => Render(b, "e-switch-wrapper", "checkbox", Checked is true, e => SetChecked(FromBool(e.Value is true), e), null, Checked is true ? OnLabel : OffLabel);
    }

    public class SfRadioButton<TChecked> : CheckedInput<TChecked>
    {
        [Parameter] public EventCallback<ChangeArgs<TChecked>> ValueChange { get; set; }

        protected override async Task Changed(TChecked value, object e)
        {
            await ValueChange.InvokeAsync(new ChangeArgs<TChecked> { Value = value });
            // An @onchange given to the radio button runs with its input's change: the attribute
            // lands on the wrapping label, where a change event doesn't bubble up to.
            if (AdditionalAttributes?.GetValueOrDefault("onchange") is EventCallback<ChangeEventArgs> onChange) await onChange.InvokeAsync(e as ChangeEventArgs);
        }

        [Parameter] public string Value { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
            => Render(b, "e-radio-wrapper", "radio", Value != null && string.Equals(DataOperations.Text(Checked), Value, StringComparison.OrdinalIgnoreCase),
                e => SetChecked((TChecked)DataOperations.Convert(Value, typeof(TChecked)), e), Value);
    }
}
