/*
 * Point-of-sale customers page: renders the shared Customers component with the module name "Pos",
 * followed by a page-level style block.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Pages.PointofSales.Components;

namespace GaldaTra.Common.Pages.PointofSales
{
    [Authorize]
    [Route("/BO/POS/Customers")]
    [Layout(typeof(MainLayout))]
    public class PosCustomers : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Customers>(0);
            // The module name is passed as a literal string exactly as written, with no case
            // normalization here.
            builder.AddComponentParameter(1, "Module", "Pos");
            builder.CloseComponent();
            // A style element applies to the whole document while it is rendered. So these rules
            // style the dialogs, close icons and Syncfusion spinners that Customers renders, using
            // ids such as CustomerInfo_dialog-header and Progress_dialog-content. The rules stop
            // applying once the user leaves this page.
            builder.AddMarkupContent(2, "<style>\n    .title {\n        font-weight: bold;\n        color: #606060;\n    }\n\n    span.e-headertext {\n        font-weight: bold;\n        font-size: 1.45rem;\n    }\n\n    .never {\n        color: red;\n    }\n\n    div#Progress {\n        border-radius: 20px;\n        border: 2px solid black;\n    }\n\n    div#Progress_dialog-content {\n        border-radius: 20px;\n        background-color: white !important;\n        border: 2px solid black;\n    }\n\n    div#CustomerInfo_dialog-header {\n        background-color: #e63611;\n        background-image: linear-gradient(to bottom right, #e63611, #fa6e00);\n        padding: 1rem 2rem;\n        margin-bottom: 2rem;\n    }\n\n    div#CustomerInfo_title {\n        font-size: 2rem;\n        color: white;\n    }\n\n    div#CustomerInfox span.e-icon-dlg-close.e-icons.e-btn-icon {\n        font-size: 2rem !important;\n        color: white !important;\n    }\n\n\n    span.e-icon-dlg-close.e-icons.e-btn-icon {\n        color: white;\n        font-size: 2rem !important;\n        font-weight: bold;\n    }\n\n    .e-spinner-pane.spinner-color.e-spin-show {\n        background-color: #ffffff00 !important;\n    }\n\n    .e-spinner-pane.spinner-color .e-spinner-inner .e-spin-material {\n        stroke: #fa6e00 !important;\n    }\n\n    .e-spinner-pane .e-spinner-inner .e-spin-material {\n        stroke: #fa6e00 !important;\n    }\n\n    .e-spinner-pane .e-spinner-inner .e-spin-label {\n        font-size: 1.8rem !important;\n        margin-top: 25px;\n        text-align: center;\n        font-weight: 600;\n        color: black;\n        width: 245px;\n    }\n</style>");
        }
    }
}
