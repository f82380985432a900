/*
 * Fills the client's dependency-injection container through one extension method,
 * RegisterServices. It starts with the Syncfusion license and components, then adds browser
 * storage, printing, authorization, caching, the POS SQLite context factories and the logging
 * pipeline. After that come the application services, grouped into administration and billing
 * blocks. Most registrations are scoped; the few singletons hold state or infrastructure shared by
 * every consumer for the app's lifetime.
 */
using System.Net.Http.Headers;
using Blazored.LocalStorage;
using Blazored.Toast;
using PointOfSale.Client.Helpers;
using SoldaRa.Client.Shared;
using AuthStateProvider = GaldaTra.Common.Services.AuthproviderServices.AuthStateProvider;
using Blazored.SessionStorage;
using Ljbc1994.Blazor.IntersectionObserver;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Neodynamic.Blazor;
using Syncfusion.Blazor;
using Syncfusion.Licensing;
using Toolbelt.Blazor.Extensions.DependencyInjection;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingAuth;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Logging;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.Services.CRMServices;
using GaldaTra.Common.Services.Documents;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.Services.POSServices;
using TaxesService = GaldaTra.Common.Services.Settings.TaxesService;
using GaldaTra.Common.Services.Dictionary;
using GaldaTra.Common.Services.Product;
using PosCustomerService = GaldaTra.Common.Services.BillingServices.PosCustomerService;
using UserService = GaldaTra.Common.Services.Administration.UserService;
using GaldaTra.Common.Services.Settings;
using GaldaTra.Common.ViewModels.BarcodePrinting;
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using PointOfSale.Client.Services;


namespace GaldaTra.Common
{
    public static class Program
    {
        /// <summary>
        /// Order matters only when one service type is registered more than once: a single-instance
        /// resolve then returns the last registration.
        /// </summary>
        public static IServiceCollection RegisterServices(this IServiceCollection services, ApplicationSettings applicationSettings)
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            services.AddSyncfusionBlazor();
            // Replaces the text source Syncfusion components use with SyncfusionLocalizer, one
            // instance shared by all components.
            services.AddSingleton<ISyncfusionStringLocalizer, SyncfusionLocalizer>();
            services.AddBlazoredToast();
            services.AddBlazoredSessionStorage();
            services.AddBlazoredLocalStorage();
            services.AddJSPrintManager();
            services.AddHttpClientInterceptor();
            // Supplies the authorization services that AuthorizeRouteView in App needs; it does
            // not register an AuthenticationStateProvider, which comes a few lines below.
            services.AddAuthorizationCore();
            services.AddOptions();
            services.AddIntersectionObserver();
            services.AddMemoryCache(); // ✅ Register Memory Cache
            // As a singleton, CacheService is one instance for the whole app, so it must not take
            // scoped services such as the storage or HTTP helpers registered below.
            services.AddSingleton<CacheService>(); // ✅ Register Cache Service
            services.AddScoped<NetworkStatusHelper>();
            // CascadingAuthenticationState in App resolves AuthenticationStateProvider and gets
            // AuthStateProvider. Only the abstract type is mapped, so injecting AuthStateProvider
            // by its concrete type is not served by this line.
            services.AddScoped<AuthenticationStateProvider, AuthStateProvider>();
            services.AddSingleton<SidebarService>();  // Singleton ensures shared state
            services.AddScoped<UserDataHelper>();
            services.AddScoped<SharedAuthService>();
            services.AddScoped<HttpClientHelper>();
            services.AddScoped<IAppLocalStorageService, BlazorLocalStorageService>();
            services.AddScoped<IAppSessionStorageService, BlazorSessionStorageService>();
            // The POS store: one SQLite file, opened through the factory the billing services use.
            services.AddDbContextFactory<POSDbContext>(options => options.UseSqlite("Data Source=POS.db"));
            // Open generic registration: a request for ISqliteWasmDbContextFactory<POSDbContext>
            // yields SqliteWasmDbContextFactory<POSDbContext>, and the same holds for any type
            // argument, with one instance per closed type.
            services.AddSingleton(typeof(ISqliteWasmDbContextFactory<>), typeof(SqliteWasmDbContextFactory<>));
            // Log entries queue through LogWriter to LoggerJob, which App starts and stops.
            services.AddSingleton<LogQueue>();
            services.AddSingleton<LogWriter>();
            services.AddSingleton<LogReader>();
            // Registered as ILoggerProvider so the logging factory includes
            // ApplicationLoggerProvider among its providers.
            services.AddSingleton<ILoggerProvider, ApplicationLoggerProvider>();
            // Scoped, so App receives the scope's instance that it starts and stops. The
            // singletons above cannot take it as a dependency without holding one instance past
            // its scope.
            services.AddScoped<LoggerJob>();
            services.AddScoped<DictionaryService>();
            services.AddScoped<LanguageHelper>();
            services.AddScoped<HelperMethods>();
            services.AddScoped<RefreshTokenService>();
            services.AddScoped<AuthService>();
            services.AddScoped<GaldaTra.Blazor.Shared.Services.UserLocationAccessService>();
            
            //Service registration for the Administration center block
            services.AddScoped<ModuleDictionaryService>();
            // UserService here is the Administration type picked by the alias at the top;
            // TaxesService below is likewise the Settings type.
            services.AddScoped<UserService>();
            services.AddScoped<RoleService>();
            services.AddScoped<ScreenService>();
            services.AddScoped<PermissionService>();
            services.AddScoped<ClientAreaService>();
            services.AddScoped<ModuleService>();
            services.AddScoped<ConfirmationService>();
            services.AddScoped<CompanyService>();
            services.AddScoped<TaxesService>();
            services.AddScoped<LocationsService>();
            services.AddScoped<ProductsService>();
            // A view model registered as scoped: every component in the scope shares one instance
            // and sees values another has set. BarcodeStickerSettings below behaves the same way.
            services.AddScoped<LocationPrinterViewModel>();
            services.AddScoped<CategoriesService>();
            services.AddScoped<PolicySetupService>();
            services.AddScoped<PriceGroupService>();
            services.AddScoped<GrnService>();
            services.AddScoped<PosPaymentTypeService>();
            services.AddScoped<PosPaymentSetupService>();
            services.AddScoped<UsersMachineService>();
            services.AddScoped<TaxDeclarationService>();
            //Service registration for the Administration center block End
            
            //Service registration for the Billing block
            services.AddScoped<BillingAuthService>();
            services.AddScoped<LogoutService>();
            services.AddScoped<BillingShortcutsService>();
            services.AddScoped<BillingCompanyService>();
            services.AddScoped<ConnectivityHelper>();
            services.AddScoped<POSConnectivityHelper>();
            services.AddScoped<BillingHelperMethods>();
            services.AddScoped<BillingProfileService>();
            services.AddScoped<BillingPermissionService>();
            services.AddScoped<SignalrConnectionHelper>();
            services.AddScoped<SQlitePopulatorHelper>();
            // PrintingService and IPrintingService are independent registrations: injecting
            // PrintingService gives that class, while the interface is served by
            // JSPrintManagerPrintingService.
            services.AddScoped<PrintingService>();
            services.AddScoped<IPrintingService, JSPrintManagerPrintingService>();
            services.AddScoped<IPoleDisplayService, PoleDisplayService>();
            services.AddScoped<PosUserShiftService>();
            services.AddScoped<PosProductService>();
            services.AddScoped<InvoiceBitmapHelper>();
            services.AddScoped<WhatsAppLinkService>();
            services.AddScoped<InventoryAndPosReportService>();
            services.AddScoped<PosPermissionService>();
            services.AddScoped<PosShiftService>();
            services.AddScoped<PosInvoiceService>();
            services.AddScoped<PosLiveSalesService>();
            services.AddScoped<MachineService>();
            services.AddScoped<PosProfileService>();  
            services.AddScoped<PrinterService>();
            services.AddScoped<PosInvoiceLookupService>();
            services.AddScoped<PosRoleService>();  
            services.AddScoped<CurrencyDenominationService>();
            services.AddScoped<PosShortcutsService>();
            // Fully qualified because the EldeLin namespaces are not imported; the same holds for
            // the other EldeLin registrations in this block.
            services.AddScoped<EldeLin.Blazor.Shared.Services.InventoryServices.ProductSetups.TagsService>();
            services.AddScoped<EldeLin.Blazor.Shared.Services.InventoryServices.BarcodeSetupService>();
            services.AddScoped<ConcilReportService>();
            services.AddScoped<PosCategoriesService>();
            services.AddScoped<PosCustomersService>();
            services.AddScoped<PosLoyaltyPgrmService>(); 
            services.AddScoped<PosCountryService>();  
            services.AddScoped<PosReportRetrivalRecService>();
            services.AddScoped<ISOCurrenciesService>();
            services.AddScoped<PosInvoicedesignerService>();
            services.AddScoped<PosSalesReportService>();
            services.AddScoped<BarcodeStickerSettings>();
            // Consumers of IReportService get ReportServiceV2; a class that asks for
            // ReportServiceV2 by its own type is not served by this mapping.
            services.AddScoped<IReportService, ReportServiceV2>();
            services.AddScoped<PosInvoiceDesignerService>();
            services.AddScoped<PosShiftInvoiceService>();
            // Alias-resolved to the BillingServices type, and a separate registration from
            // PosCustomersService above.
            services.AddScoped<PosCustomerService>();  
            services.AddScoped<PosButtonService>();  
            services.AddScoped<DenominationsService>();
            services.AddScoped<LoyaltyPgrmSettingService>();
            // Two distinct CountryService types, from General and from BillingServices, are both
            // registered; full names keep them apart because both namespaces are imported.
            services.AddScoped<GaldaTra.Common.Services.General.CountryService>();
            services.AddScoped<GaldaTra.Common.Services.BillingServices.CountryService>();
            services.AddScoped<SupplierService>();
            services.AddScoped<CustomerService>(); 
            services.AddScoped<CurrencyService>();
            services.AddScoped<UnitsOfMeasureService>();
            services.AddScoped<ReportDesignerService>();
            services.AddScoped<EldeLin.Blazor.Shared.Services.InventoryServices.Transaction.InventoryStatusesService>();
            services.AddScoped<InventoryImportsService>();
            services.AddScoped<LoadingService>();
            services.AddScoped<EldeLin.Blazor.Shared.Services.DepartmentService>();
            // These controller classes are registered as plain scoped services and resolved by
            // injection like the others.
            services.AddScoped<SyncController>();
            services.AddScoped<PosAuthController>();
            services.AddScoped<ShiftsController>();
            services.AddScoped<PosInvoicesController>();
            services.AddScoped<CheckServerConnectivity>();
            services.AddScoped<EldeLin.Blazor.Shared.Services.CRMServices.SupportTicketService>();
            //Service registration for the Billing block End
            services.AddScoped<CRMAgentsService>();
            return services;
        }
    }
}
