using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
namespace GaldaTra.Common.Pages.Reports
{
    public partial class TaxDeclarationsList
    {
    }
}
