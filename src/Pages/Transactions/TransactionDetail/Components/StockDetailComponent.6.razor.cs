using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using GaldaTra.Common.Components.GridComponents;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.Products;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
    public partial class StockDetailComponent : StockDetailComponentbase
    {
    }
}
