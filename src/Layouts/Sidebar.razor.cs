/*
 * Builds the back-office navigation sidebar by hand: an optional switch-to-cashier header, a
 * dashboard link, one accordion per user module holding that module's menus, a profile link, one
 * pinned menu and a footer logo. OnInitializedAsync loads the language, menus, POS permissions and
 * modules, then subscribes to LocationChanged and sets isRender, so nothing is drawn before those
 * loads finish. Each location change stores the relative path in CurrentPath and re-renders, which
 * lets GetActiveClass highlight the link whose path matches exactly. Dispose removes the
 * subscription.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Options;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using GaldaTra.Common.ViewModels.DictionaryViewModels;
using JsonSerializer = System.Text.Json.JsonSerializer;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Layouts;

public class Sidebar : ComponentBase, IDisposable
{
    /// <summary>
    /// Keeps the LocationChanged handler from being added twice and tells Dispose whether there is
    /// one to remove.
    /// </summary>
    private bool _isLocationChangedSubscribed = false;

    [Inject] public NavigationManager navigationManager { get; set; }
    [Inject] public LanguageHelper _LanguageHelper { get; set; }
    [Inject] public SharedAuthService sharedAuthService { get; set; }
    [Inject] public DictionaryService dictionaryService { get; set; }
    [Inject] public PosPermissionService posPermissionService { get; set; }

    /// <summary>
    /// Set only by OnLocationChanged, so it stays null until the first navigation and no link is
    /// highlighted before then.
    /// </summary>
    public string? CurrentPath { get; set; }

    [Parameter]
    public bool IsCollapsed { get; set; }
    [Parameter]
    public bool IsExpanded { get; set; } 
    /// <summary>
    /// Stays false until OnInitializedAsync finishes; BuildRenderTree emits nothing while it is
    /// false.
    /// </summary>
    public bool isRender { get; set; }
    public List<UserMenuViewModel>? UserMenus { get; set; }
    public Dictionary<string, string> PosUserPermissions { get; set; } = new Dictionary<string, string>();
    /// <summary>
    /// Both classes can apply at once; the header title and action button still show when the
    /// sidebar is collapsed but expanded.
    /// </summary>
    public string SideBarClass => !IsCollapsed ? "" : "collapse";
    public string SideBarClass2 => !IsExpanded ? "" : "expand";
    /// <summary>
    /// Replaced in OnInitializedAsync by whether the POS permissions contain the key "Billing
    /// page".
    /// </summary>
    public bool ShowPosRedirection { get; set; } = true;
    public string CompanyLogo
    {
        get
        {
            // Right-to-left languages get the Arabic variant of the footer logo.
            return _LanguageHelper.IsRTL ? "/Images/PoweredByDalsavio-ar.png" : "/Images/PoweredByDalsavio.png";
        }
    }

    public Dictionary<string, ModuleViewModel> Modules { get; set; } = new Dictionary<string, ModuleViewModel>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!isRender)
        {
            return;
        }

        // Sequence numbers are constant literals per source position, as the render tree diff
        // expects, so elements emitted in a loop reuse the same numbers on every pass.
        builder.OpenElement(0, "div");
        // Parts are joined with plain spaces: ShowPosRedirection false, IsCollapsed true and
        // IsExpanded false give "sidebar sidebar-min collapse " with an empty last slot.
        builder.AddAttribute(1, "class", "sidebar " + (ShowPosRedirection ? "" : "sidebar-min") + " " + SideBarClass + " " + SideBarClass2);

        if (ShowPosRedirection)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "sidebar-header");
            // The whole header is clickable and goes to billing, as does the IconButton added
            // below it.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToBilling));

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex align-items-center gap-2");
            builder.AddMarkupContent(10, "<img src=\"/Images/PointOfSaleModule.png\" alt=\"Switch to Cashier\" style=\"width: 40px; height: auto;\">");
            if (!IsCollapsed || IsExpanded)
            {
                builder.OpenElement(11, "h4");
                builder.AddAttribute(12, "style", "font-weight: bold; margin: 0;");
                builder.AddContent(14, _LanguageHelper.IsRTL ? "التبديل إلى الفوترة" : "Switch To Cashier");
                builder.CloseElement();
            }
            builder.CloseElement();

            if (!IsCollapsed || IsExpanded)
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "sidebar-header-actions");
                builder.OpenComponent<IconButton>(18);
                builder.AddComponentParameter(19, "IconClass", "fa-solid fa-retweet");
                builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, NavigateToBilling));
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "sidebar-content-outer");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "sidebar-content-inner");

        builder.OpenElement(27, "section");
        builder.AddAttribute(28, "class", "sidebar-content-section");
        builder.OpenComponent<Link>(30);
        builder.AddComponentParameter(31, "Class", GetActiveClass("/BO/Dashboard"));
        builder.AddComponentParameter(32, "IconClass", "fa-solid fa-line-chart");
        builder.AddComponentParameter(33, "Text", dictionaryService.GetDictionaryValue("DashBoard"));
        builder.AddComponentParameter(34, "Href", "/BO/Dashboard");
        builder.CloseComponent();
        builder.CloseElement();

        // The module keyed DSBD gets no accordion; the dashboard always has its own fixed link
        // above.
        foreach (var userModule in Modules.Where(m => m.Key != "DSBD"))
        {
            builder.OpenElement(35, "section");
            builder.AddAttribute(36, "class", "sidebar-content-section");
            builder.OpenComponent<Accordion>(38);
            builder.AddComponentParameter(39, "IconClass", userModule.Value.ImageUrl);
            builder.AddComponentParameter(40, "Text", userModule.Value.ModuleName);
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(childBuilder =>
            {
                // When collapsed, each accordion renders with no links inside. Otherwise UserMenus
                // is filtered by the module's ModuleCode every time the child content renders.
                if (!IsCollapsed)
                {
                    foreach (var menu in UserMenus.Where(m => m.ModuleCode == userModule.Value.ModuleCode).ToList())
                    {
                        childBuilder.OpenComponent<Link>(42);
                        childBuilder.AddComponentParameter(43, "Class", "Submenu-link " + GetActiveClass(menu.MenuPath));
                        childBuilder.AddComponentParameter(44, "IconClass", menu.IconCss);
                        childBuilder.AddComponentParameter(45, "Text", menu.MenuName);
                        childBuilder.AddComponentParameter(46, "Href", menu.MenuPath);
                        childBuilder.CloseComponent();
                    }
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.OpenElement(47, "section");
        builder.AddAttribute(48, "class", "sidebar-content-section");
        builder.OpenComponent<Link>(50);
        builder.AddComponentParameter(51, "Class", GetActiveClass("/BO/Profile"));
        builder.AddComponentParameter(52, "IconClass", "fa-solid fa-user");
        builder.AddComponentParameter(53, "Text", dictionaryService.GetDictionaryValue("Profile"));
        builder.AddComponentParameter(54, "Href", "/BO/Profile");
        builder.CloseComponent();
        builder.CloseElement();

        // When the user has the menu with Id 1044, it is rendered as its own top-level link after
        // Profile; it may also appear inside its module's accordion.
        if (UserMenus != null && UserMenus.Any(m => m.Id == 1044))
        {
            var pinnedMenu = UserMenus.FirstOrDefault(m => m.Id == 1044) ?? new UserMenuViewModel();
            builder.OpenElement(55, "section");
            builder.AddAttribute(56, "class", "sidebar-content-section");
            builder.OpenComponent<Link>(58);
            builder.AddComponentParameter(59, "Class", GetActiveClass(pinnedMenu.MenuPath));
            builder.AddComponentParameter(60, "IconClass", pinnedMenu.IconCss);
            builder.AddComponentParameter(61, "Text", pinnedMenu.MenuName);
            builder.AddComponentParameter(62, "Href", pinnedMenu.MenuPath);
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Closes sidebar-content-inner, then sidebar-content-outer.
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "sidebar-footer");
        // A collapsed sidebar shows a small fixed image; an open one shows CompanyLogo, which
        // depends on text direction.
        if (IsCollapsed)
        {
            builder.AddMarkupContent(67, "<img src=\"/Images/Dalsavio.png\" alt=\"Dalsavio Technology\" style=\"width: 40px; height: 35px;\">");
        }
        else
        {
            builder.OpenElement(68, "img");
            builder.AddAttribute(69, "src", CompanyLogo);
            builder.AddAttribute(70, "alt", "Dalsavio Technology");
            builder.AddAttribute(71, "style", "width: auto; height: 100%;");
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // Its result is not kept; the dictionary lookups in BuildRenderTree go through the same
        // service afterwards.
        await dictionaryService.GetCurrentLanguageAsync();
        UserMenus = await sharedAuthService.GetUserMenus();
        PosUserPermissions = await posPermissionService.GetUserPermissions();
        // A null permissions result hides the cashier header instead of throwing.
        ShowPosRedirection = PosUserPermissions != null && PosUserPermissions.ContainsKey("Billing page");
        Modules = await sharedAuthService.GetUserModules();
        if (!_isLocationChangedSubscribed)
        {
            navigationManager.LocationChanged += OnLocationChanged;
            _isLocationChangedSubscribed = true;
        }

        await base.OnInitializedAsync();
        // Blazor re-renders once the initialization task completes, so that render is the first to
        // draw content.
        isRender = true;
    }

    private void OnLocationChanged(object? sender, LocationChangedEventArgs e)
    {
        CurrentPath = GetRelativePath(e.Location);
        // LocationChanged may be raised off the renderer's synchronization context, so
        // StateHasChanged is dispatched through InvokeAsync; the returned task is not awaited.
        InvokeAsync(StateHasChanged);
    }

    private string GetRelativePath(string uri)
    {
        // Remove the base URI part to get the relative path
        return uri.Replace(navigationManager.BaseUri, "/");
    }

    public void NavigateToBilling()
    {
        navigationManager.NavigateTo("?GoToBilling=true");
    }
    /// <summary>
    /// Exact string comparison, so differences in case or trailing slashes leave the link
    /// unhighlighted.
    /// </summary>
    private string GetActiveClass(string path) => CurrentPath == path ? "Submenu-link-active" : "";
    /// <summary>
    /// Detaches the handler so NavigationManager no longer calls into a disposed component.
    /// </summary>
    public void Dispose()
    {
        // Unsubscribe when component is disposed
        if (_isLocationChangedSubscribed)
        {
            navigationManager.LocationChanged -= OnLocationChanged;
        }
    }
}
