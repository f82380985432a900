/*
 * Declares a generic component base that only passes its item type on to BASECOMP and adds no
 * members.
 */
using Newtonsoft.Json.Linq;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Dynamic;
using System.Net.Http.Json;
using System.Text.Json;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Components.ProductComponents
{
    public class ProductHistoryComponentV2Base<TItem> : BASECOMP<TItem>
    {


    }
}
