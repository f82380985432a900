/*
 * Renders a keypad with an optional backspace and clear row and an inline style block. The keypad
 * holds the entries of NumPadValues plus one final key, which is "*" when ShowStar is set and ".0"
 * otherwise. A key click appends the key text to Value, then raises NumKeyClicked and then
 * ValueChanged, so Value and ValueChanged can act as a two-way binding pair. Backspace drops the
 * last character and clear empties Value. Both raise their own callback first, and raise
 * ValueChanged only when Value was non-empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.UIComponents;

public class NumPad : ComponentBase
{
    /// <summary>
    /// Emitted with the markup on every render, so the num-pad, num, deletion-keys, bg-White and
    /// Numpadbutton classes work without a separate stylesheet.
    /// </summary>
    private const string NumPadStyle = "<style>\n    .num-pad {\n        grid-row: span 4;\n        display: grid;\n        grid-template-columns: repeat(3,1fr);\n        grid-template-rows: repeat(4,1fr);\n        gap: 0.5rem;\n        direction: ltr;\n    }\n\n    .num {\n        background-color: #eef0f699;\n        color: var(--sn-primary);\n        display: flex;\n        align-items: center;\n        justify-content: center;\n        font-size: 3rem;\n        font-weight: 600;\n        border-radius: 5px;\n    }\n\n        .num:hover {\n            background-color: var(--sn-secondary);\n            color: white;\n        }\n\n    .deletion-keys {\n        display: grid;\n        grid-template-columns: repeat(2,1fr);\n        gap: 0.5rem;\n    }\n\n    .bg-White {\n        background-color: #ffffff !important;\n    }\n\n        .bg-White:hover {\n            background-color: var(--sn-primary) !important;\n            color: var(--sn-secondary);\n        }\n\n    .Numpadbutton {\n        color: #B42563;\n        background: #eef0f699;\n        display: flex;\n        justify-content: center;\n        align-items: center;\n        justify-content: center;\n        gap: 1.5rem;\n        font-size: 1.6rem;\n        font-weight: 700;\n        height: 4.5rem;\n        border-radius: 5px;\n    }\n\n        .Numpadbutton:hover {\n            background-color: var(--sn-secondary);\n            color: white\n        }\n        \n        .Numpadbutton i {\n            font-size: 3rem;\n        }\n\n        .Numpadbutton:hover i{\n            color: white !important;\n        }\n\n        \n</style>";

    [Parameter] public bool ShowStar { get; set; } = false;
    [Parameter] public bool IsWhite { get; set; } = false;


    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }
    [Parameter] public EventCallback<string> NumKeyClicked { get; set; }

    [Parameter] public EventCallback ClearClicked { get; set; }
    [Parameter] public EventCallback BackSpaceClicked { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "num-pad " + CssClass);
        // Each key gets its own region, so RenderKey can reuse sequence numbers 0 to 3 for every
        // key without clashing inside the loop.
        foreach (var key in NumPadValues)
        {
            builder.OpenRegion(2);
            RenderKey(builder, key);
            builder.CloseRegion();
        }
        builder.OpenRegion(3);
        // With the eleven default values this twelfth key fills the 3 by 4 grid the style defines.
        RenderKey(builder, ShowStar ? "*" : ".0");
        builder.CloseRegion();
        builder.CloseElement();

        // Defaults to true, so the backspace and clear row shows unless the caller turns it off.
        if (ShowDeleteFunctions)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "deletion-keys");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "Numpadbutton");
            // The backspace and clear buttons call HandleBackSpaceClicked and HandleClearClicked,
            // which raise their callbacks and also edit Value.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleBackSpaceClicked()));
            builder.AddMarkupContent(9, "<i class=\"fa-solid fa-delete-left\"></i>");
            builder.CloseElement();

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "Numpadbutton");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleClearClicked()));
            builder.AddMarkupContent(13, "<i class=\"fa-solid fa-broom\"></i>");
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.AddMarkupContent(14, NumPadStyle);
    }

    private void RenderKey(RenderTreeBuilder builder, string key)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "num " + (IsWhite ? "bg-White" : ""));
        // The foreach variable is fresh on each pass, so each lambda reports its own key text.
        builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => NumPadClicked(key)));
        builder.AddContent(3, key);
        builder.CloseElement();
    }

    /// <summary>
    /// For example, Value "12" and key "3" give NumKeyClicked("3"), then Value "123", then
    /// ValueChanged("123").
    /// </summary>
    public void NumPadClicked(string Key)
    {
        NumKeyClicked.InvokeAsync(Key);
        Value += Key;
        ValueChanged.InvokeAsync(Value);
    }
    public void HandleBackSpaceClicked()
    {
        BackSpaceClicked.InvokeAsync();
        // BackSpaceClicked has already been raised at this point, so it fires even when there is
        // nothing to delete. For example, "123" becomes "12".
        if (string.IsNullOrEmpty(this.Value)) return;
        this.Value = this.Value.Remove(this.Value.Length - 1);
        this.ValueChanged.InvokeAsync(this.Value);
    }
    public void HandleClearClicked()
    {
        ClearClicked.InvokeAsync();
        // As with backspace, ClearClicked fires first. ValueChanged is skipped when Value is
        // already empty.
        if (string.IsNullOrEmpty(this.Value)) return;
        this.Value = String.Empty;
        this.ValueChanged.InvokeAsync(this.Value);
    }

    /// <summary>
    /// Written locally by the key handlers. A parent that binds it passes the new value back
    /// through ValueChanged.
    /// </summary>
    [Parameter] public string Value { get; set; } = string.Empty;
    [Parameter] public string CssClass { get; set; } = string.Empty;
    [Parameter] public bool ShowDeleteFunctions { get; set; } = true;

    /// <summary>
    /// Replacing this list changes the keys. The style's grid has three columns and four rows,
    /// which fits eleven entries plus the final key.
    /// </summary>
    public List<string> NumPadValues { get; set; } = new List<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", ".", "0" };
}
