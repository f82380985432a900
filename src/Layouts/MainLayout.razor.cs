/*
 * Lays out the application shell: an error boundary around a section that holds the sidebar, a
 * header bar, the routed page body, an overlay that closes an expanded sidebar, a toast host and a
 * confirm dialog. The header has menu, home, back, refresh and forward buttons, plus the active
 * company, the default location, a connection indicator and a logout button. Two flags drive the
 * sidebar: IsCollapsed is used on wide screens, is cascaded to descendants and can be set through
 * the sidebar service event, while IsExpanded is used on narrow screens and by the overlay.
 * Initialization subscribes to that event, reads connectivity, loads the active company, the
 * language and the default location, and sends the user to the root path when no default location
 * exists. DisposeAsync removes the subscription and disposes the network helper.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.ViewModels.GeneralViewModels;

namespace GaldaTra.Common.Layouts
{
    public class MainLayout : LayoutComponentBase, IAsyncDisposable
    {
        [Inject] public NavigationManager navigationManager { get; set; } = null!;
        [Inject] public LanguageHelper LanguageHelper { get; set; } = null!;
        [Inject] public DictionaryService dictionaryService { get; set; } = null!;
        [Inject] public Blazor.Shared.Services.UserLocationAccessService UserLocationAccessService { get; set; } = null!;
        [Inject] public SidebarService sidebarService { get; set; } = null!;
        [Inject] private NetworkStatusHelper NetworkStatusHelper { get; set; } = null!;
        [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
        [Inject] public SharedAuthService sharedAuthService { get; set; } = null!;
        /// <summary>
        /// Starts as an empty instance so the header can render before initialization finishes; it
        /// becomes null when the user has no default location, and the null-conditional in the
        /// header then shows just ": ".
        /// </summary>
        public UserLocationAccessView userLocationAccessView { get; set; } = new();

        /// <summary>
        /// Sequence numbers identify each node to the Blazor diffing renderer, so each one must
        /// stay fixed for its position in the tree; renumbering or reusing them changes how updates
        /// are matched.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // <ErrorLayout>
            __builder.OpenComponent(0, typeof(GaldaTra.Common.Layouts.ErrorLayout));
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // <CascadingValue TValue="bool" Value="@IsCollapsed" >
                __builder2.OpenComponent<Microsoft.AspNetCore.Components.CascadingValue<bool>>(2);
                // Every descendant of the layout can receive the collapsed flag as a cascading
                // bool without it being passed down as a parameter.
                __builder2.AddAttribute(3, "Value", IsCollapsed);
                __builder2.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // <section class="layout-wrapper @SideBarClass" style="direction: @dictionaryService.Dir;">
                    __builder3.OpenElement(5, "section");
                    // For example, when IsCollapsed is true the class becomes "layout-wrapper
                    // collapse", and when it is false it becomes "layout-wrapper " with a trailing
                    // space.
                    __builder3.AddAttribute(6, "class", "layout-wrapper " + SideBarClass);
                    // The dictionary service supplies the text direction, so the whole shell flips
                    // for right-to-left languages.
                    __builder3.AddAttribute(7, "style", "direction: " + dictionaryService.Dir + ";");
                    // <Sidebar IsCollapsed="@IsCollapsed" IsExpanded="@IsExpanded" />
                    __builder3.OpenComponent(9, typeof(GaldaTra.Common.Layouts.Sidebar));
                    __builder3.AddAttribute(10, "IsCollapsed", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsCollapsed));
                    __builder3.AddAttribute(11, "IsExpanded", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(IsExpanded));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(12, "\n\n            ");
                    // <div class="page-header">
                    __builder3.OpenElement(13, "div");
                    __builder3.AddAttribute(14, "class", "page-header");
                    // <div class="d-flex" style="gap: 0.25rem; height: 95%; align-items: center;">
                    __builder3.OpenElement(15, "div");
                    __builder3.AddAttribute(16, "class", "d-flex");
                    __builder3.AddAttribute(17, "style", "gap: 0.25rem; height: 95%; align-items: center;");
                    __builder3.OpenComponent(18, typeof(GaldaTra.Common.UIComponents.IconButton));
                    __builder3.AddAttribute(19, "IconClass", "fa-solid fa-bars");
                    // The menu button does not choose a flag itself; ToggleBarClickedHandler
                    // queries the screen width first.
                    __builder3.AddAttribute(20, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Func<System.Threading.Tasks.Task>(ToggleBarClickedHandler))));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(21, "\n                    ");
                    __builder3.OpenComponent(22, typeof(GaldaTra.Common.UIComponents.IconButton));
                    __builder3.AddAttribute(23, "IconClass", "fa-solid fa-home");
                    __builder3.AddAttribute(24, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Action(NavigateToHome))));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(25, "\n                    ");
                    __builder3.OpenComponent(26, typeof(GaldaTra.Common.UIComponents.IconButton));
                    // The back arrow swaps direction under RTL so it points toward the previous
                    // page in reading order, for example arrow-right when IsRTL is true; the
                    // forward button below mirrors this.
                    __builder3.AddAttribute(27, "IconClass", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(LanguageHelper.IsRTL ? "button-no-show fa-solid fa-arrow-right" : "button-no-show fa-solid fa-arrow-left"));
                    __builder3.AddAttribute(28, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Action(NavigateToPrevPage))));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(29, "\n                    ");
                    __builder3.OpenComponent(30, typeof(GaldaTra.Common.UIComponents.IconButton));
                    __builder3.AddAttribute(31, "IconClass", "button-no-show fa-solid fa-refresh");
                    __builder3.AddAttribute(32, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Action(RefreshPage))));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(33, "\n                    ");
                    __builder3.OpenComponent(34, typeof(GaldaTra.Common.UIComponents.IconButton));
                    __builder3.AddAttribute(35, "IconClass", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(LanguageHelper.IsRTL ? "button-no-show fa-solid fa-arrow-left" : "button-no-show fa-solid fa-arrow-right"));
                    __builder3.AddAttribute(36, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, new Func<System.Threading.Tasks.Task>(NavigateToNextPage))));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(37, "\n                    <img src=\"/Images/GalneZaLogo.png\" alt=\"GalneZa ERP\" class=\"galneza-erp\">");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(38, "\n\n                ");
                    // <div class="d-flex align-items-center gap-4" style="height: 95%;">
                    __builder3.OpenElement(39, "div");
                    __builder3.AddAttribute(40, "class", "d-flex align-items-center gap-4");
                    __builder3.AddAttribute(41, "style", "height: 95%;");
                    __builder3.OpenElement(42, "h4");
                    __builder3.AddAttribute(43, "class", "company-name button-no-show");
                    __builder3.OpenElement(44, "nobr");
                    __builder3.AddMarkupContent(45, "<i class=\"fa fa-building\"></i> ");
                    // When no active company has been loaded, the null-conditional renders only ":
                    // ".
                    __builder3.AddContent(46, $": {sharedAuthService.ActiveCompany?.CompanyName}");
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(47, "\n                    ");
                    __builder3.OpenElement(48, "h4");
                    __builder3.AddAttribute(49, "class", "company-name button-no-show");
                    __builder3.OpenElement(50, "nobr");
                    __builder3.AddMarkupContent(51, "<i class=\"fa fa-map-marker\"></i> ");
                    __builder3.AddContent(52, $": {userLocationAccessView?.LocationName}");
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(53, "\n\n                    ");
                    __builder3.OpenElement(54, "h4");
                    // When offline, the heading gains the blink_text class and both the icon and
                    // the label turn red; when online, they are green.
                    __builder3.AddAttribute(55, "class", "company-name button-no-show " + ((IsConnectedToInternet) ? "" : "blink_text"));
                    __builder3.OpenElement(56, "nobr");
                    __builder3.OpenElement(57, "i");
                    __builder3.AddAttribute(58, "class", "fa-solid fa-wifi");
                    __builder3.AddAttribute(59, "style", "color: " + ((IsConnectedToInternet) ? "green" : "red") + ";");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(60, "\n                            ");
                    __builder3.OpenElement(61, "span");
                    __builder3.AddAttribute(62, "class", "info");
                    __builder3.AddAttribute(63, "style", "color: " + ((IsConnectedToInternet) ? "green" : "red") + ";");
                    // The label text is looked up under the dictionary keys "Connected" or
                    // "Disconnected", so those keys must exist for each language.
                    __builder3.AddContent(64, (IsConnectedToInternet) ? $": {dictionaryService.GetDictionaryValue("Connected")}" : $": {dictionaryService.GetDictionaryValue("Disconnected")}");
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(65, "\n\n                    ");
                    __builder3.OpenComponent(66, typeof(GaldaTra.Common.Components.Input.LogoutButton));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(67, "\n\n            ");
                    // <div class="body-wrapper">
                    __builder3.OpenElement(68, "div");
                    __builder3.AddAttribute(69, "class", "body-wrapper");
                    // Body is the content of the routed page that uses this layout.
                    __builder3.AddContent(70, Body);
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(71, "\n\n        ");
                    // <div class="close-sidebar @SideBarClass2" @onclick="()=>IsExpanded=!IsExpanded">
                    __builder3.OpenElement(72, "div");
                    // The overlay only gets the "expand" class while IsExpanded is true; clicking
                    // it flips the flag, which closes the sidebar opened on a narrow screen.
                    __builder3.AddAttribute(73, "class", "close-sidebar " + SideBarClass2);
                    // An EventCallback built on this component re-renders the layout after the
                    // lambda runs, so no explicit StateHasChanged is needed.
                    __builder3.AddAttribute(74, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => IsExpanded=!IsExpanded));
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(75, "\n\n        ");
                    // <BlazoredToasts Position="Blazored.Toast.Configuration.ToastPosition.TopCenter" Timeout="8" IconType="Blazored.Toast.Configuration.IconType.None" SuccessClass="success-toast-override" SuccessIcon="fa fa-thumbs-up" WarningIcon="fa fa-exclamation-triangle" InfoIcon="fa fa-info-circle" ErrorIcon="fa fa-bug" ShowCloseButton="true" ShowProgressBar="true" PauseProgressOnHover="true" />
                    __builder3.OpenComponent(76, typeof(Blazored.Toast.BlazoredToasts));
                    __builder3.AddAttribute(77, "Position", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Blazored.Toast.Configuration.ToastPosition>(Blazored.Toast.Configuration.ToastPosition.TopCenter));
                    // Blazored.Toast reads Timeout in seconds, so toasts close after 8 seconds
                    // unless the progress is paused by hovering.
                    __builder3.AddAttribute(78, "Timeout", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(8));
                    __builder3.AddAttribute(79, "IconType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Blazored.Toast.Configuration.IconType>(Blazored.Toast.Configuration.IconType.None));
                    __builder3.AddAttribute(80, "SuccessClass", "success-toast-override");
                    __builder3.AddAttribute(81, "SuccessIcon", "fa fa-thumbs-up");
                    __builder3.AddAttribute(82, "WarningIcon", "fa fa-exclamation-triangle");
                    __builder3.AddAttribute(83, "InfoIcon", "fa fa-info-circle");
                    __builder3.AddAttribute(84, "ErrorIcon", "fa fa-bug");
                    __builder3.AddAttribute(85, "ShowCloseButton", true);
                    __builder3.AddAttribute(86, "ShowProgressBar", true);
                    __builder3.AddAttribute(87, "PauseProgressOnHover", true);
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(88, "\n        ");
                    // <MdConfirm />
                    __builder3.OpenComponent(89, typeof(GaldaTra.Common.UIComponents.Models.MdConfirm));
                    __builder3.CloseComponent();
                }));
                // </CascadingValue>
                __builder2.CloseComponent();
            }
            ));
            // </ErrorLayout>
            __builder.CloseComponent();
        }

        /// <summary>
        /// IsCollapsed governs the sidebar on wide screens and IsExpanded governs it on narrow
        /// ones; the two are toggled independently and never reset each other.
        /// </summary>
        public bool IsCollapsed { get; set; }
        public bool IsExpanded { get; set; }
        /// <summary>
        /// These map the flags to CSS classes: "collapse" or "expand" when the flag is set,
        /// otherwise an empty string.
        /// </summary>
        public string SideBarClass { get => IsCollapsed ? "collapse" : ""; }
        public string SideBarClass2 { get => IsExpanded ? "expand" : ""; }

        /// <summary>
        /// Starts true so the header shows the connected state until the first check in
        /// OnInitializedAsync completes.
        /// </summary>
        public bool IsConnectedToInternet { get; set; } = true;



        /// <summary>
        /// The steps run one after another, each awaiting the previous one, so the default location
        /// lookup happens only after the company and language have loaded.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // The subscription is made before any await, so changes raised while initialization is
            // still running are received; DisposeAsync removes it again.
            sidebarService.OnSidebarCollapseChanged += OnSidebarChanged;
            // Connectivity is read once here to set the initial indicator.
            IsConnectedToInternet = await NetworkStatusHelper.CheckInternetConnection();
            await this.sharedAuthService.GetActiveUserCompany(false);
            await NetworkStatusHelper.InitializeAsync(true);
            await dictionaryService.GetCurrentLanguageAsync();

            // The locations are materialised so the default one can be searched.
            List<UserLocationAccessView>? lst = (await UserLocationAccessService.GetUserLocations(false)).ToList();

            // The first location flagged IsDefault wins when several are flagged; if none is
            // flagged, the field becomes null.
            userLocationAccessView = lst.Where(v => v.IsDefault).FirstOrDefault() ?? default!;

            // Without a default location, the user is sent to the application root without a full
            // page reload.
            if (userLocationAccessView is null)
            {
                navigationManager.NavigateTo("", false);
            }
        }

        /// <summary>
        /// Calls a global JavaScript function named getScreenWidth, which must be defined in the
        /// page script; the interop call fails if it is missing.
        /// </summary>
        private async Task<int> GetScreenWidth()
        {
            return await JSRuntime.InvokeAsync<int>("getScreenWidth");
        }

        public async Task ToggleBarClickedHandler()
        {
            // A width of 1000 or less counts as a small device. For example, 800 toggles
            // IsExpanded to slide the sidebar over the page, while 1280 toggles IsCollapsed to
            // shrink it in place.
            bool isSmallDevice = await GetScreenWidth() <= 1000;

            if (!isSmallDevice) IsCollapsed = !IsCollapsed;
            else IsExpanded = !IsExpanded;
        }

        public void NavigateToHome()
        {
            navigationManager.NavigateTo("");
        }

        /// <summary>
        /// Steps back through the browser history via interop; the router then handles the
        /// resulting URL change.
        /// </summary>
        public async void NavigateToPrevPage()
        {
            await JSRuntime.InvokeVoidAsync("history.back");
        }

        private async Task NavigateToNextPage()
        {
            await JSRuntime.InvokeVoidAsync("history.forward");
        }

        /// <summary>
        /// Raised by the sidebar service, which sits outside this component's event pipeline, so
        /// StateHasChanged is needed to re-render with the new flag and cascade it.
        /// </summary>
        public void OnSidebarChanged(bool value)
        {
            this.IsCollapsed = value;
            StateHasChanged();
        }


        private void RefreshPage()
        {
            // forceLoad makes the browser fetch the current URL again, which discards all
            // in-memory component state instead of only re-running the router.
            navigationManager.NavigateTo(navigationManager.Uri, forceLoad: true);
        }

        /// <summary>
        /// The unsubscription stops the sidebar service from keeping this layout reachable and
        /// calling it after disposal.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            sidebarService.OnSidebarCollapseChanged -= OnSidebarChanged;

            await NetworkStatusHelper.DisposeAsync();
        }
    }
}
