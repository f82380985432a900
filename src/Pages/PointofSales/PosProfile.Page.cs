using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.RichTextEditor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.Calendars;
using GaldaTra.Common.Services;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.UIComponents;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using Syncfusion.Blazor.Inputs;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.SignalR.Client;
using Syncfusion.Blazor.TreeGrid;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.Models;

namespace GaldaTra.Common.Pages.PointofSales;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/BO/PosProfile/{Id:int}")]
public partial class PosProfile : PosProfileBase
{
    [Inject] public Services.AuthproviderServices.AuthService authService { get; set; } = default!;
    public Dictionary<string, string> Perms { get; set; } = new();

    /// <summary>
    /// Perms stays empty until the permission lookup returns, so any render before that sees no
    /// screen permissions at all.
    /// </summary>
    protected override async Task OnInitializedAsync() => Perms = await authService.GetUserScreenPerms("RRMEZ");
}
