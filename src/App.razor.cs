/*
 * Builds the app's root component tree in code. CultureLoader sits beside an authentication-state
 * cascade, which wraps a cascaded API base address, an Error wrapper and the Router. Each private
 * Render method fills one level and passes the next as ChildContent, ending in AuthorizeRouteView
 * for matched routes or a 404 page. The injected LoggerJob is started when this component
 * initializes and stopped when it is disposed, so the logger lives as long as the root component.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using Syncfusion.Blazor;
using Syncfusion.Licensing;
using SoldaRa.Client.Shared;
using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Logging;
using GaldaTra.Common.Shared;

namespace GaldaTra.Common;

public class App : ComponentBase, IDisposable, IAsyncDisposable
{
    /// <summary>
    /// Raw HTML added with AddMarkupContent, which does not encode it; shown inside EmptyLayout
    /// while AuthorizeRouteView waits for the authentication state.
    /// </summary>
    private const string AuthorizingMarkup =
        "<section class=\"login-form-container\"><div class=\"login-wrapper\"><img class=\"logo\" src=\"/GalnezaLogo.png\">\n" +
        "                                        <h1>GaldaTra</h1>\n" +
        "                                        <h3><i class=\"fas fa-spin fa-spinner\"></i> Authorizing...</h3></div></section>";

    [Inject]
    private LoggerJob _job { get; set; }
    
    [Inject]
    private HttpClient http { get; set; }
    
    [Inject]
    private NavigationManager navManager { get; set; }
    
    [Inject]
    public IJSRuntime JSRuntime { get; set; }
    
    private CultureInfo _currentCulture = CultureInfo.CurrentCulture;
    
    /// <summary>
    /// Read on every render of RenderApiAddressScope from the injected HttpClient; a null
    /// BaseAddress makes this throw NullReferenceException.
    /// </summary>
    public string ApiAddress
    {
        get
        {
            return this.http.BaseAddress.AbsoluteUri;
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the diff can match frames across renders, and each
    /// fragment method numbers its own frames from 0. CultureLoader renders no markup and sits
    /// beside the auth cascade, not around it.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CultureLoader>(0);
        builder.CloseComponent();
        builder.AddMarkupContent(1, " \n");
        builder.OpenComponent<CascadingAuthenticationState>(2);
        // Gives everything below a cascaded Task<AuthenticationState> from the registered
        // AuthenticationStateProvider, which AuthorizeRouteView needs to decide access.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)RenderApiAddressScope);
        builder.CloseComponent();
    }

    /// <summary>
    /// Receivers need a string CascadingParameter with Name "ApiAddress"; with any other name their
    /// property stays null.
    /// </summary>
    private void RenderApiAddressScope(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<string>>(0);
        builder.AddComponentParameter(1, "Value", ApiAddress);
        builder.AddComponentParameter(2, "Name", "ApiAddress");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderErrorBoundary);
        builder.CloseComponent();
    }

    private void RenderErrorBoundary(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Error>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)RenderRouter);
        builder.CloseComponent();
    }

    private void RenderRouter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Router>(0);
        builder.AddComponentParameter(1, "AppAssembly", typeof(App).Assembly);
        builder.AddAttribute(2, "Found", (RenderFragment<RouteData>)RenderFound);
        builder.AddAttribute(3, "NotFound", (RenderFragment)RenderNotFound);
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns a fragment that captures routeData. Pages that need authorization get
    /// RenderAuthorizing while the state is pending and RedirectToLogin when access is denied; the
    /// AuthenticationState argument is ignored.
    /// </summary>
    private RenderFragment RenderFound(RouteData routeData) => builder =>
    {
        builder.OpenComponent<AuthorizeRouteView>(0);
        builder.AddComponentParameter(1, "RouteData", routeData);
        builder.AddAttribute(2, "Authorizing", (RenderFragment)RenderAuthorizing);
        builder.AddAttribute(3, "NotAuthorized", (RenderFragment<AuthenticationState>)(_ => RenderRedirectToLogin));
        builder.CloseComponent();
        builder.AddMarkupContent(4, "\n                    ");
        builder.OpenComponent<FocusOnNavigate>(5);
        builder.AddComponentParameter(6, "RouteData", routeData);
        builder.AddComponentParameter(7, "Selector", "h1");
        builder.CloseComponent();
    };

    private void RenderAuthorizing(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LayoutView>(0);
        builder.AddComponentParameter(1, "Layout", typeof(EmptyLayout));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(0, AuthorizingMarkup)));
        builder.CloseComponent();
    }

    private void RenderRedirectToLogin(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RedirectToLogin>(0);
        builder.CloseComponent();
    }

    private void RenderNotFound(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LayoutView>(0);
        builder.AddComponentParameter(1, "Layout", typeof(EmptyLayout));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => { content.OpenComponent<Pages._404>(0); content.CloseComponent(); }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Blazor renders once when this task first yields and again after it completes, so the first
    /// frame can appear before the job has started.
    /// </summary>
    protected override async Task OnInitializedAsync() => await _job.Start();


    /// <summary>
    /// Dispose stops the logger. DisposeAsync stops it the same way.
    /// </summary>
    public void Dispose () => _job.Stop();
    
    /// <summary>
    /// Calls Dispose and returns an already completed task, so nothing is really awaited.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        Dispose();
        await Task.CompletedTask;
    }

}
