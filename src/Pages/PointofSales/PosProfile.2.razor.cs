using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Layouts;

namespace GaldaTra.Common.Pages.PointofSales;

[Layout(typeof(MainLayout))]
[Authorize]
public partial class PosProfile : PosProfileBase { }
