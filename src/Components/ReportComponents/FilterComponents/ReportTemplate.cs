/*
 * Lays out a report page as a two-column CSS grid, with MainReportContent in the left cell and
 * SidePanelContent in a collapsible side bar on the right. SidebarIsOpen, true at first, drives
 * every open or closed choice in the markup: the report-expanded class widens the side column, and
 * the toggle button's position and arrow icon follow it. Clicking the button calls ChangeSideBar,
 * which flips the flag and re-renders. The button's side and arrow direction are mirrored when the
 * injected DictionaryService reports a language other than English.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Components.ReportComponents.FilterComponents;
public class ReportTemplate : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // When the sidebar is open the outer div gets report-expanded, which changes
        // grid-template-columns from "1fr 0px" to "1fr 285px". When it is closed the side column
        // is zero wide, and overflow-x hidden clips the panel.
        builder.AddAttribute(1, "class", "report " + (SidebarIsOpen ? "report-expanded" : ""));

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "report-data");
        builder.AddContent(4, MainReportContent);
        builder.CloseElement();
        builder.AddMarkupContent(5, "\n\n    ");

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "side-bar");
        // SetHeight turns the Height parameter into an inline height percentage for the side bar.
        builder.AddAttribute(8, "style", SetHeight);

        builder.OpenElement(9, "div");
        // In English, togglebutton anchors the button to the right, and when the sidebar is open
        // togglebutton-expand moves it to 302px from the right edge. Otherwise the -ar classes
        // anchor it to the left and move it to 292px.
        builder.AddAttribute(10, "class", "button "
            + (dictionaryService.IsEnglish ? "togglebutton" : "togglebutton-ar") + " "
            + (SidebarIsOpen ? (dictionaryService.IsEnglish ? "togglebutton-expand" : "togglebutton-expand-ar") : ""));
        builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeSideBar));

        builder.OpenElement(12, "i");
        // The arrow flips with the sidebar state. In English an open panel shows a double right
        // angle and a closed one a double left; the other language swaps the two.
        builder.AddAttribute(13, "class", "fa-solid "
            + (SidebarIsOpen
                ? (dictionaryService.IsEnglish ? "fa-angle-double-right" : "fa-angle-double-left")
                : (dictionaryService.IsEnglish ? "fa-angle-double-left" : "fa-angle-double-right")));
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(14, "\n\n        ");
        builder.AddContent(15, SidePanelContent);
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(16, "\n\n\n\n\n");
        // Markup content is written out as-is, so these rules are not scoped to this component.
        // They apply to any element on the page with these class names, including the side-bar
        // class that SidePanel also styles.
        builder.AddMarkupContent(17,
            "<style>\n" +
            "    .report {\n" +
            "        display: grid;\n" +
            "        grid-template-areas:\n" +
            "            \"report-data side-bar\";\n" +
            "        grid-template-columns: 1fr 0px;\n" +
            "        gap: 0.5rem;\n" +
            "        padding: 1rem;\n" +
            "        background-color: #EEF0F6;\n" +
            "        padding: 0.5rem;\n" +
            "        transition: 450ms;\n" +
            "        overflow-x: hidden;\n" +
            "        /* height: 100%; */\n" +
            "    }\n" +
            "\n" +
            "    .report-expanded {\n" +
            "        grid-template-columns: 1fr 285px;\n" +
            "    }\n" +
            "\n" +
            "    .report-data {\n" +
            "        grid-area: report-data;\n" +
            "        overflow-y: auto;\n" +
            "        overflow-x: hidden;\n" +
            "        max-height: 100%;\n" +
            "    }\n" +
            "\n" +
            "    .side-bar {\n" +
            "        grid-area: side-bar;\n" +
            "        background-color: white;\n" +
            "        box-shadow: 0px 3px 6px #00000029;\n" +
            "        border-radius: 1rem;\n" +
            "        border: 1px solid #BCE0FD;\n" +
            "        padding: 1rem;\n" +
            "        display: flex;\n" +
            "        flex-direction: column;\n" +
            "        gap: 1rem;\n" +
            "        height: 100%;\n" +
            "    }\n" +
            "\n" +
            "    .togglebutton {\n" +
            "        position: absolute;\n" +
            "        right: 0px;\n" +
            "        top: 22%;\n" +
            "        transform: translateY(-50%);\n" +
            "        transition: 450ms;\n" +
            "        height: 40px;\n" +
            "        background: #c7c7ffb0;\n" +
            "        border-radius: 12px;\n" +
            "        border-top-right-radius: 0px;\n" +
            "        border-bottom-right-radius: 0px;\n" +
            "        cursor: pointer;\n" +
            "    }\n" +
            "\n" +
            "        .togglebutton i {\n" +
            "            font-size: 2.8rem;\n" +
            "            padding: 4px;\n" +
            "        }\n" +
            "\n" +
            "    .togglebutton-expand {\n" +
            "        right: 302px;\n" +
            "        transition: 450ms;\n" +
            "    }\n" +
            "\n" +
            "    .togglebutton-ar {\n" +
            "        position: absolute;\n" +
            "        left: 0px;\n" +
            "        top: 16%;\n" +
            "        transform: translateY(-50%);\n" +
            "        height: 40px;\n" +
            "        background: #c7c7ffb0;\n" +
            "        border-radius: 12px;\n" +
            "        border-top-left-radius: 0px;\n" +
            "        border-bottom-left-radius: 0px;\n" +
            "        cursor: pointer;\n" +
            "    }\n" +
            "\n" +
            "    .togglebutton i {\n" +
            "        font-size: 2.8rem;\n" +
            "        padding: 4px;\n" +
            "    }\n" +
            "\n" +
            "    .togglebutton-expand-ar {\n" +
            "        left: 292px;\n" +
            "        transition: 450ms;\n" +
            "    }\n" +
            "</style>");
    }

    [Inject]
    public DictionaryService dictionaryService { get; set; }

    [Parameter]
    public RenderFragment MainReportContent { get; set; }

    [Parameter]
    public RenderFragment SidePanelContent { get; set; }

    /// <summary>
    /// Formats Height as a CSS declaration; the default of 100 gives "height:100%;".
    /// </summary>
    public string SetHeight
    {
        get
        {
            return $"height:{Height}%;";
        }
    }

    [Parameter]
    public double Height { get; set; } = 100;

    /// <summary>
    /// Flips the sidebar state and asks for a re-render, so the class strings and the icon above
    /// are recomputed.
    /// </summary>
    public void ChangeSideBar()
    {
        SidebarIsOpen = !SidebarIsOpen;
        StateHasChanged();
    }

    public bool SidebarIsOpen { get; set; } = true;
}
