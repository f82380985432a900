/*
 * Renders an on-screen keyboard of five rows and edits the bound Value string through two-way
 * binding. Character keys and Space go through CharClicked, which appends text and raises
 * ValueChanged. The delete icon goes through BackSpaceClicked, and the arrow icon flips ToUpper,
 * after which the re-render shows and sends upper-case letters. Physical key presses on the
 * focused root div are not handled here but passed on to OnKeyDown. Row contents come from the
 * public Line1 to Line4 lists, which are read on every render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace GaldaTra.Common.UIComponents;

public class MinimalKeyboard : ComponentBase
{
    /// <summary>
    /// Inline SVG markup for the case-toggle key. It is inserted with AddMarkupContent, so it is
    /// emitted as raw HTML rather than encoded text.
    /// </summary>
    private const string ArrowSvg = "<svg enable-background=\"new 0 0 500 500\" id=\"arrow\" version=\"1.1\" viewBox=\"0 0 500 500\" xml:space=\"preserve\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" b-gsujszcwzv><path clip-rule=\"evenodd\" d=\"M433.704,237.465c4.456,6.086,7.092,13.539,7.092,21.622  c0,20.079-16.266,36.341-36.344,36.341h-36.341c-9.991,0-18.173,8.18-18.173,18.172v109.025c0,20.079-16.262,36.341-36.341,36.341  H186.4c-20.079,0-36.34-16.262-36.34-36.341V313.6c0-9.992-8.181-18.172-18.172-18.172H95.547  c-20.079,0-36.342-16.262-36.342-36.341c0-8.083,2.635-15.536,7.08-21.622L217.747,54.388c17.807-17.808,46.695-17.808,64.505,0  L433.704,237.465z\" b-gsujszcwzv></path></svg>";

    /// <summary>
    /// Inline SVG markup for the delete key, emitted the same raw way after the Line4 keys.
    /// </summary>
    private const string BackspaceSvg = "<svg baseProfile=\"tiny\" id=\"backspace\" version=\"1.2\" viewBox=\"0 0 24 24\" xml:space=\"preserve\" xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" b-gsujszcwzv><path d=\"M19.5,5h-10C8.234,5,6.666,5.807,5.93,6.837L3.32,10.49c-0.642,0.898-1.182,1.654-1.199,1.679  C2,12.344,1.999,12.661,2.124,12.833c0.023,0.033,0.555,0.777,1.188,1.664l2.619,3.667C6.666,19.193,8.233,20,9.5,20h10  c1.379,0,2.5-1.122,2.5-2.5v-10C22,6.122,20.879,5,19.5,5z M17.207,14.793c0.391,0.391,0.391,1.023,0,1.414  C17.012,16.402,16.756,16.5,16.5,16.5s-0.512-0.098-0.707-0.293L13.5,13.914l-2.293,2.293C11.012,16.402,10.756,16.5,10.5,16.5  s-0.512-0.098-0.707-0.293c-0.391-0.391-0.391-1.023,0-1.414l2.293-2.293l-2.293-2.293c-0.391-0.391-0.391-1.023,0-1.414  s1.023-0.391,1.414,0l2.293,2.293l2.293-2.293c0.391-0.391,1.023-0.391,1.414,0s0.391,1.023,0,1.414L14.914,12.5L17.207,14.793z\" b-gsujszcwzv></path></svg>";

    /// <summary>
    /// Sequence numbers are fixed per source position, not per item, so every span in a loop reuses
    /// the same numbers and unkeyed siblings are matched in order when diffing. Keep each number
    /// unique within this method when adding elements.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // A tabindex of -1 lets the div take focus from a click or from script while keeping it
        // out of the Tab order. It needs focus to receive the keydown events forwarded below.
        builder.AddAttribute(1, "tabindex", "-1");
        builder.AddAttribute(2, "id", "Keyboard");
        builder.AddAttribute(3, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDownEvent));
        builder.AddAttribute(4, "class", "base");
        // This bare attribute has no value. The component's scoped style rules match elements
        // carrying it, which is why every element below repeats it.
        builder.AddAttribute(5, "b-gsujszcwzv");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "line");
        builder.AddAttribute(8, "b-gsujszcwzv");
        // Both branches render the same span. With ToUpper set, both the label and the value sent
        // on click are upper-cased: "q" shows and appends "Q", while digits and symbols such as
        // "_" or "@" stay unchanged.
        foreach (var key in Line1)
        {
            if (ToUpper)
            {
                builder.OpenElement(9, "span");
                // The lambda captures the loop variable, and a foreach variable is fresh for each
                // iteration, so each span sends its own key.
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CharClicked(key.ToUpper())));
                builder.AddAttribute(11, "b-gsujszcwzv");
                builder.AddContent(12, key.ToUpper());
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(13, "span");
                builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CharClicked(key)));
                builder.AddAttribute(15, "b-gsujszcwzv");
                builder.AddContent(16, key);
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.AddMarkupContent(17, "\n    ");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "line");
        builder.AddAttribute(20, "b-gsujszcwzv");
        foreach (var key in Line2)
        {
            if (ToUpper)
            {
                builder.OpenElement(21, "span");
                builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CharClicked(key.ToUpper())));
                builder.AddAttribute(23, "b-gsujszcwzv");
                builder.AddContent(24, key.ToUpper());
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(25, "span");
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CharClicked(key)));
                builder.AddAttribute(27, "b-gsujszcwzv");
                builder.AddContent(28, key);
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.AddMarkupContent(29, "\n    ");

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "line");
        builder.AddAttribute(32, "b-gsujszcwzv");
        // The arrow key leads the third row and toggles case instead of typing a character.
        builder.OpenElement(33, "span");
        builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToUpperClicked));
        builder.AddAttribute(35, "b-gsujszcwzv");
        builder.AddMarkupContent(36, ArrowSvg);
        builder.CloseElement();
        foreach (var key in Line3)
        {
            if (ToUpper)
            {
                builder.OpenElement(37, "span");
                builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CharClicked(key.ToUpper())));
                builder.AddAttribute(39, "b-gsujszcwzv");
                builder.AddContent(40, key.ToUpper());
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(41, "span");
                builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CharClicked(key)));
                builder.AddAttribute(43, "b-gsujszcwzv");
                builder.AddContent(44, key);
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.AddMarkupContent(45, "\n    ");

        builder.OpenElement(46, "div");
        builder.AddAttribute(47, "class", "line");
        builder.AddAttribute(48, "b-gsujszcwzv");
        foreach (var key in Line4)
        {
            if (ToUpper)
            {
                builder.OpenElement(49, "span");
                builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CharClicked(key.ToUpper())));
                builder.AddAttribute(51, "b-gsujszcwzv");
                builder.AddContent(52, key.ToUpper());
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(53, "span");
                builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CharClicked(key)));
                builder.AddAttribute(55, "b-gsujszcwzv");
                builder.AddContent(56, key);
                builder.CloseElement();
            }
        }
        // The delete key closes the fourth row, inside the same div as the Line4 keys.
        builder.OpenElement(57, "span");
        builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackSpaceClicked));
        builder.AddAttribute(59, "b-gsujszcwzv");
        builder.AddMarkupContent(60, BackspaceSvg);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(61, "\n    ");

        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "line");
        builder.AddAttribute(64, "b-gsujszcwzv");
        builder.OpenElement(65, "span");
        // The space key is half the row wide, with aspect-ratio reset to initial. Clicking it
        // appends the Space property, a single blank by default.
        builder.AddAttribute(66, "style", "width:50%; aspect-ratio:initial");
        builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CharClicked(Space)));
        builder.AddAttribute(68, "b-gsujszcwzv");
        builder.AddContent(69, "Space");
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(70, "\n\n\n\n");
        // The rule in this style element selects every path in the document, not only this
        // keyboard's icons, because a style element's rules are not limited to where it sits.
        builder.AddMarkupContent(71, "<style b-gsujszcwzv>\n    path {\n        fill: white;\n    }\n</style>");
    }

    /// <summary>
    /// Visible is never read while rendering. Hiding the keyboard is left to the parent, which
    /// Close notifies through VisibleChanged.
    /// </summary>
    [Parameter]
    public bool Visible { get; set; }
    [Parameter]
    public EventCallback<bool> VisibleChanged { get; set; }
    /// <summary>
    /// Value may start as null. The first append then yields just the key, because string
    /// concatenation treats null as empty.
    /// </summary>
    [Parameter]
    public string Value { get; set; } 
    [Parameter]
    public EventCallback<string> ValueChanged { get; set; }
    [Parameter]
    public EventCallback<KeyboardEventArgs> OnKeyDown { get; set; }

    /// <summary>
    /// The rows are public mutable lists, so changing them alters the keys on the next render.
    /// </summary>
    public List<string> Line1 = new()
    {
        "1",
        "2",
        "3", 
        "4", 
        "5", 
        "6", 
        "7", 
        "8", 
        "9", 
        "0"
    };
    public List<string> Line2 = new()
    {
        "q",
        "w",
        "e",
        "r",
        "t",
        "y",
        "u",
        "i",
        "o",
        "p"
    };
    public List<string> Line3 = new()
    {
        "a",
        "s",
        "d",
        "f",
        "g",
        "h",
        "j",
        "k",
        "l",
        "_"
    };
    public List<string> Line4 = new()
    {
        "@",
        "z",
        "x",
        "c",
        "v",
        "b",
        "n",
        "m",
        ".",
        "-"
    };
    public string Space { get; set; }=" ";

    /// <summary>
    /// ToUpper is plain state, not a parameter. It persists across renders until the arrow key
    /// flips it again.
    /// </summary>
    public bool ToUpper { get; set; }

    /// <summary>
    /// Appends the key text and reports the new string: Value "ab" plus "C" gives "abC". The
    /// ValueChanged task is not awaited, so the method returns before the parent's handler
    /// finishes.
    /// </summary>
    public void CharClicked(string value)
    {
        Value += value;
        ValueChanged.InvokeAsync(Value);
    }

    /// <summary>
    /// Forwards every keydown from the focused keyboard div unchanged. With no OnKeyDown bound,
    /// InvokeAsync completes without doing anything.
    /// </summary>
    public async Task HandleKeyDownEvent(KeyboardEventArgs args)
    {
        await OnKeyDown.InvokeAsync(args);
    }

    /// <summary>
    /// Drops the last character and reports the result, so "abc" becomes "ab". On a null or empty
    /// Value it returns early: nothing is raised, and Remove never gets an index of -1.
    /// </summary>
    public void BackSpaceClicked()
    {
        if (string.IsNullOrEmpty(Value))
            return;
        Value = Value.Remove(Value.Length - 1);
        ValueChanged.InvokeAsync(Value);
    }

    /// <summary>
    /// Only flips the flag. The handler was created with this component as receiver, so the render
    /// that follows it redraws the keys in the new case.
    /// </summary>
    public void ToUpperClicked()
    {
        ToUpper = !ToUpper;
    }

    /// <summary>
    /// Asks the parent to hide the keyboard by raising VisibleChanged with false.
    /// </summary>
    public void Close()
    {
        VisibleChanged.InvokeAsync(false);
    }
}
