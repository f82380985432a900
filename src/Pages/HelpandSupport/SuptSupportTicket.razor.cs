/*
 * Routed, authenticated page that shows one support ticket. It takes a reference string and a
 * numeric id from the URL and hands them, with a fixed module code, to SupportTicketConversation,
 * which it renders as its only component. Its own work is passing those three values along and
 * emitting a page-wide style block that shapes the ticket, contact and comment cards and the
 * comment dialogs.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.ViewModels.SeenCRM;

namespace GaldaTra.Common.Pages.HelpandSupport
{
    /// <summary>
    /// Authorize stops unauthenticated users from reaching this route. Layout wraps the page in
    /// MainLayout.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/Supt/SupportTicket/{RefernceNumberString}/{RefernceNumberId:int}")]
    public class SuptSupportTicket : ComponentBase
    {
        /// <summary>
        /// Filled from the first route segment after SupportTicket. Defaults to empty until routing
        /// sets it.
        /// </summary>
        [Parameter] public string RefernceNumberString { get; set; } = string.Empty;
        /// <summary>
        /// Filled from the second route segment. The route constraint guarantees it parsed as an
        /// int.
        /// </summary>
        [Parameter] public int RefernceNumberId { get; set; }
        /// <summary>
        /// Not a Parameter, so neither the route nor a parent can set it. Every render passes the
        /// same "SUPT" value down.
        /// </summary>
        public string Module { get; set; } = "SUPT";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Parameters are passed by name. Each name must match a parameter declared on
            // SupportTicketConversation, or Blazor throws when it sets parameters.
            builder.OpenComponent<SupportTicketConversation>(0);
            builder.AddComponentParameter(1, "RefernceNumberString", RefernceNumberString);
            builder.AddComponentParameter(2, "RefernceNumberId", RefernceNumberId);
            builder.AddComponentParameter(3, "Module", Module);
            // Closing the component here ends the child's attribute list before the style block is
            // added as a sibling.
            builder.CloseComponent();

            // These rules are global and key on element ids and Syncfusion e- classes. Renaming an
            // id in the markup silently stops the matching rule from applying. The globe and
            // computer-icon rules use background-clip text with a transparent fill, so each icon
            // glyph is painted in its background colour. The !important flags are needed to beat
            // the library's own styles.
            builder.AddMarkupContent(5, "<style>\n" +
                "    .ticket-reply-form-grid i.fa-solid.fa-globe {\n" +
                "        font-size: 1.2rem;\n" +
                "        background: #a72063 !important;\n" +
                "        -webkit-background-clip: text !important;\n" +
                "        -webkit-text-fill-color: rgba(255, 255, 255, 0) !important;\n" +
                "    }\n" +
                "\n" +
                "    .ticket-reply-form-grid .computer-icon {\n" +
                "        font-size: 1.2rem;\n" +
                "        background: white !important;\n" +
                "        -webkit-background-clip: text !important;\n" +
                "        -webkit-text-fill-color: rgba(255, 255, 255, 0) !important;\n" +
                "    }\n" +
                "\n" +
                "    div#TicketDetails .e-card-content {\n" +
                "        display: flex !important;\n" +
                "        flex-direction: column !important;\n" +
                "        justify-content: space-between !important;\n" +
                "        height: 100% !important;\n" +
                "    }\n" +
                "\n" +
                "    div#TicketDetails button.button.blue-button {\n" +
                "        width: 100%;\n" +
                "    }\n" +
                "\n" +
                "    div#TicketDetails {\n" +
                "        box-shadow: rgba(0, 0, 0, 0.20) 0px 2px 3px 0px;\n" +
                "    }\n" +
                "\n" +
                "    .e-ddl.e-input-group .e-input-value, .e-ddl.e-input-group .e-input-value:focus {\n" +
                "        font-size: 13px !important;\n" +
                "        padding: 5px !important\n" +
                "    }\n" +
                "\n" +
                "    div#TicketDetails {\n" +
                "        height: 100%;\n" +
                "        justify-content: flex-start !important;\n" +
                "    }\n" +
                "\n" +
                "    div#ContactDetails {\n" +
                "        height: 100%;\n" +
                "        justify-content: flex-start !important;\n" +
                "    }\n" +
                "\n" +
                "    div#TicketCommentDetails {\n" +
                "        height: 100%;\n" +
                "        overflow: auto;\n" +
                "        justify-content: flex-start !important;\n" +
                "        box-shadow: rgba(0, 0, 0, 0.20) 0px 2px 3px 0px;\n" +
                "    }\n" +
                "\n" +
                "        div#TicketCommentDetails .e-card-header {\n" +
                "            background: #222E50;\n" +
                "            color: white;\n" +
                "        }\n" +
                "\n" +
                "        div#TicketCommentDetails .e-card-content {\n" +
                "            background: #222E50;\n" +
                "            height: 100%;\n" +
                "            color: black;\n" +
                "        }\n" +
                "\n" +
                "    .e-card-header {\n" +
                "        justify-content: flex-start !important;\n" +
                "    }\n" +
                "\n" +
                "\n" +
                "    div#ContactDetails {\n" +
                "        box-shadow: rgba(0, 0, 0, 0.20) 0px 2px 3px 0px;\n" +
                "    }\n" +
                "\n" +
                "    .e-card:hover {\n" +
                "        background-color: rgb(255, 255, 255);\n" +
                "        border-color: rgb(0, 0, 0);\n" +
                "        box-shadow: rgba(0, 0, 0, 0.30) 0px 4px 8px 0px !important;\n" +
                "    }\n" +
                "\n" +
                "    div#CreateComment_dialog-header {\n" +
                "        background: linear-gradient(to bottom right, #512b40, #77415f) !important;\n" +
                "        margin-bottom: 12px;\n" +
                "    }\n" +
                "\n" +
                "    div#CreateComment_title {\n" +
                "        color: white !important;\n" +
                "    }\n" +
                "\n" +
                "    div#CreateActionComment_dialog-header {\n" +
                "        background: linear-gradient(to bottom right, #512b40, #77415f) !important;\n" +
                "        margin-bottom: 12px;\n" +
                "    }\n" +
                "\n" +
                "    div#CreateActionComment_title {\n" +
                "        color: white !important;\n" +
                "    }\n" +
                "\n" +
                "    span.e-icon-dlg-close.e-icons.e-btn-icon {\n" +
                "        color: white;\n" +
                "        font-size: 1.5rem !important;\n" +
                "    }\n" +
                "\n" +
                "    section.d-flex.flex-column.gap-3 {\n" +
                "        overflow: auto;\n" +
                "    }\n" +
                "</style>");
        }
    }
}
