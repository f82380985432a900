using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales
{
    public partial class PosProfile : PosProfileBase
    {
    }
}
