/*
 * Shows a modal loading dialog with animated dots and a message while ShowSpinner is true, and
 * renders only its style block otherwise. The message comes from SetMessage. It prefers the
 * Message parameter and falls back on a fixed text chosen by the text direction of the injected
 * language helper.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Popups;
using System;

namespace GaldaTra.Common.UIComponents;

public class SpinnerDialogBox : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The dialog exists in the tree only while ShowSpinner is true. Visible is passed the same
        // value, so once rendered the dialog is shown.
        if (ShowSpinner)
        {
            builder.OpenComponent<SfDialog>(0);
            builder.AddComponentParameter(1, "ID", "Progress");
            builder.AddComponentParameter(2, "IsModal", true);
            builder.AddComponentParameter(3, "Width", "245");
            builder.AddComponentParameter(4, "Height", "245");
            builder.AddComponentParameter(5, "Visible", ShowSpinner);
            // A visibility change reported by the dialog is written back into ShowSpinner, so a
            // false value removes the dialog on the next render.
            builder.AddComponentParameter(6, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { ShowSpinner = value; }));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogTemplates>(8);
                dialogBuilder.AddAttribute(9, "Content", (RenderFragment)(contentBuilder =>
                {
                    // The dot markup is raw HTML, and its scoped attribute lets this component's
                    // styles reach it.
                    contentBuilder.AddMarkupContent(10, "<div class=\"loader\" b-mdmi2n7nnb><div class=\"dot\" b-mdmi2n7nnb></div>\n                     <div class=\"dot\" b-mdmi2n7nnb></div>\n                     <div class=\"dot\" b-mdmi2n7nnb></div></div>\n                 ");
                    contentBuilder.OpenElement(11, "h2");
                    contentBuilder.AddAttribute(12, "b-mdmi2n7nnb");
                    contentBuilder.AddContent(13, SetMessage);
                    contentBuilder.CloseElement();
                }));
                dialogBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
        // This block is emitted even while the dialog is absent. Its selectors depend on the
        // dialog ID "Progress", so renaming that ID means updating them.
        builder.AddMarkupContent(14, "<style b-mdmi2n7nnb>\n\n    div#Progress {\n        z-index: 2000;\n        border-radius: 20px;\n        background-color: #ffffffe3;\n    }\n\n    div#Progress_dialog-content {\n        border-radius: 21px;\n        background-color: unset !important;\n        display: flex;\n        justify-content: center;\n        align-items: center;\n        flex-direction: column;\n        gap: 4rem;\n        word-wrap: break-word;\n        text-align: center;\n        color: var(--sn-primary);\n    }\n</style>");
    }

    [Inject]
    public LanguageHelper _languageHelper { get; set; }

    [Parameter]
    public string Message { get; set; } = string.Empty;

    [Parameter]
    public bool ShowSpinner { get; set; }

    [Parameter]
    public EventCallback<bool> ShowSpinnerChanged { get; set; }

    /// <summary>
    /// SetMessage is read on each render, so a new Message or direction takes effect at once. The
    /// injected helper is needed only when Message is empty.
    /// </summary>
    public string SetMessage
    {
        get
        {
            if (!string.IsNullOrEmpty(Message))
                return Message;
            // Left-to-right layouts get the English text, and right-to-left ones get the fixed
            // Arabic-script text below.
            if (!_languageHelper.IsRTL)
                return "Loading! Please Wait";
            return "تحميل! يرجى الانتظار";
        }
    }
}
