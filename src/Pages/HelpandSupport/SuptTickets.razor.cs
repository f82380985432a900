/*
 * Builds a routed Blazor page that lists the user's support tickets in a paged grid, shows ticket
 * counts with a completion donut, and hosts a two-step dialog for creating a ticket.
 * OnInitializedAsync loads the translation dictionary first. It then loads permissions, lookup
 * lists, company and counts in parallel, and flips IsRender so the real UI replaces the spinner.
 * The filter dropdown, the dashboard cards and the Retrieve button rebuild GridUrl, which the
 * grid's custom adaptor reads, and then refresh the grid through the captured ReportGrid
 * reference. Creating a ticket runs ShowAddnewDialogeBox, then SaveTicket, then either
 * SuccessHandler, SkipAttachment or HandleClose. All of these share SupportTicket,
 * ShowAttachmentStep, TicketId and UrlSave. The markup is built by hand in BuildRenderTree and its
 * helper render methods, which read the same state and index langDictionary directly.
 */
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using PSC.Blazor.Components.BrowserDetect;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Security.Claims;
using System.Text.Json;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Cards;
using GaldaTra.Common.ViewModels;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.ViewModels.SeenCRM;
using SoldaRa.Shared.Enums;
using SoldaRa.Shared.Helpers;
using SoldaRa.Shared.ViewModels;

using EldeLin.Blazor.Shared.Services.CRMServices;
namespace GaldaTra.Common.Pages.HelpandSupport
{
    /// <summary>
    /// These attributes do in code what page directives would do: the component answers this route,
    /// requires an authorized user and renders inside MainLayout.
    /// </summary>
    [Authorize]
    [Route("/Supt/SupportTicket")]
    [Layout(typeof(MainLayout))]
    public class SuptTickets : ComponentBase
    {
        /// <summary>
        /// Source of the permission map requested for ScreenCode during initialization.
        /// </summary>
        [Inject] public AuthService AuthService { get; set; }

        [Inject] public NavigationManager NavigationManager { get; set; }

        /// <summary>
        /// Its ActiveCompany.Id is read synchronously when UrlSave is built, so ActiveCompany must
        /// already be set when OnInitializedAsync and SaveTicket run; a null there throws, which
        /// during initialization ends in the error toast.
        /// </summary>
        [Inject] public SharedAuthService authService { get; set; }

        [Inject] public PosLiveSalesService posLiveSalesService { get; set; }

        [Inject] public DictionaryService dictionaryService { get; set; }

        [Inject] public LanguageHelper _languageHelper { get; set; }

        /// <summary>
        /// Supplies the lookup lists, the dashboard counts, ticket creation and the per-row
        /// status/colour pair used by RenderStatusCell.
        /// </summary>
        [Inject] public SupportTicketService supportTicketService { get; set; }

        /// <summary>
        /// JS interop calls go through this only in OnAfterRenderAsync, after the first render,
        /// when the browser scripts can be reached.
        /// </summary>
        [Inject] private IJSRuntime jsRuntime { get; set; }

        [Inject] public Blazored.Toast.Services.IToastService toastService { get; set; }

        /// <summary>
        /// Provides the active company whose name is copied onto each new ticket.
        /// </summary>
        [Inject] public SharedAuthService sharedAuthService { get; set; }

        /// <summary>
        /// Prefix for the absolute upload address in UrlSave; it is concatenated with "api/..."
        /// with no separator inserted, so the value needs its trailing slash.
        /// </summary>
        [CascadingParameter(Name = "ApiAddress")] public string ApiAddress { get; set; }

        /// <summary>
        /// Defaults to a completed task holding null, so when no authentication state cascades in,
        /// awaiting it succeeds but reading .User throws, and initialization falls into its catch
        /// block.
        /// </summary>
        [CascadingParameter] protected Task<AuthenticationState> AuthStat { get; set; } = Task.FromResult<AuthenticationState>(null);

        /// <summary>
        /// Lookup lists filled once in OnInitializedAsync; each serves as a dropdown DataSource and
        /// is searched by Id in the matching Assign* handler to copy names onto SupportTicket.
        /// </summary>
        public List<SupportTicketCategoryStatusView> CategoryStatuses { get; set; } = new List<SupportTicketCategoryStatusView>();

        public List<SupportTicketPriorityStatusView> PriorityStatuses { get; set; } = new List<SupportTicketPriorityStatusView>();

        public List<SupportTicketTypeView> TypeStatuses { get; set; } = new List<SupportTicketTypeView>();

        /// <summary>
        /// SaveTicket reads the entry with Id 1 from this list to name the first timeline step of a
        /// new ticket.
        /// </summary>
        public List<TimeLineStatusView> TimeLineStatuses { get; set; } = new List<TimeLineStatusView>();

        /// <summary>
        /// The ticket being edited in the create dialog; the form inputs bind straight to its
        /// properties, and a fresh instance is assigned when the dialog opens and again when it
        /// closes.
        /// </summary>
        public SupportTicketView SupportTicket { get; set; } = new SupportTicketView();

        /// <summary>
        /// Filled through the BrowserDetect component's BrowserInfoChanged callback, which
        /// BuildRenderTree renders on every pass; ShowAddnewDialogeBox copies browser and OS names
        /// and versions from it.
        /// </summary>
        public BrowserInfo BrowserDetectInfo { get; set; } = new BrowserInfo();

        /// <summary>
        /// Claims principal from AuthStat; ShowAddnewDialogeBox reads its "email" and "unique_name"
        /// claims to prefill the ticket.
        /// </summary>
        public ClaimsPrincipal User { get; set; } = new ClaimsPrincipal();

        /// <summary>
        /// Counts behind the three dashboard cards and the donut; a card shows its More Details
        /// button only when its count is above zero.
        /// </summary>
        public CrmDashBoardCountView CardData { get; set; } = new CrmDashBoardCountView();

        /// <summary>
        /// Written by initialization and emitted as the CSS content of the donut's ::after
        /// pseudo-element in the style block.
        /// </summary>
        public string ClosedPercentageString { get; set; } = "0%";

        /// <summary>
        /// CSS conic-gradient value set as the donut's inline background; while empty, the element
        /// gets an empty background declaration.
        /// </summary>
        public string Conic { get; set; } = string.Empty;

        public string UserEmail { get; set; } = string.Empty;

        /// <summary>
        /// Browser and OS names returned by the browserInterop script functions after the first
        /// render.
        /// </summary>
        private string browserName { get; set; } = string.Empty;

        private string osName { get; set; } = string.Empty;

        /// <summary>
        /// Upload endpoint handed to the uploader. Its first path segment is the ticket id: 0 after
        /// initialization, then the saved ticket's Id once SaveTicket succeeds.
        /// </summary>
        public string UrlSave { get; set; } = string.Empty;

        /// <summary>
        /// Reference returned by the server for the ticket just saved; shown in the "Ticket
        /// Submitted" dialog.
        /// </summary>
        public string ReferenceNumber { get; set; } = string.Empty;

        /// <summary>
        /// Validation text shown in red at the top of the create form; cleared each time the dialog
        /// opens.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// "UserName - UserEmail" line shown at the top of the create dialog; built when the dialog
        /// opens.
        /// </summary>
        public string NameAndEmail { get; set; } = string.Empty;

        /// <summary>
        /// Text typed into the reference box for filter 7; it becomes the last GridUrl segment, and
        /// it also decides whether the Retrieve button appears.
        /// </summary>
        public string TicketRefString { get; set; } = string.Empty;

        /// <summary>
        /// Relative path handed to the grid's CustomAdapterV2 as its URl parameter, laid out as
        /// filter id / escaped date / escaped reference.
        /// </summary>
        public string GridUrl { get; set; } = string.Empty;

        public string CompanyName { get; set; } = string.Empty;

        /// <summary>
        /// Screen key passed to GetUserScreenPerms; the resulting map lands in Perms.
        /// </summary>
        public string ScreenCode { get; set; } = "UPLL";

        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Assigned by the reference capture in RenderPageContent, which only runs once IsRender is
        /// true, so it can be null before that render.
        /// </summary>
        public SfGrid<SupportTicketView> ReportGrid { get; set; }

        /// <summary>
        /// Translation table keyed by the English text. The indexer throws KeyNotFoundException for
        /// a missing key, while GetValueOrDefault returns null, so any new langDictionary["..."]
        /// lookup needs a matching key on screen 312.
        /// </summary>
        public Dictionary<string, string> langDictionary { get; set; }

        // Flags
        public bool ShowSpinnerDialogBox { get; set; } = true;

        /// <summary>
        /// Two-way bound to the create dialog's Visible parameter, so closing the dialog from its
        /// own icon also writes false here.
        /// </summary>
        public bool ShowCreateTicketDialogeBox { get; set; }

        /// <summary>
        /// True for filters 5 and 6, which are the filters that use DateSelectionValue; it shows
        /// the date picker.
        /// </summary>
        public bool ShowCalender { get; set; }

        /// <summary>
        /// True only for filter 6, where the extra "Till Today" label marks the picked date as the
        /// start of a range.
        /// </summary>
        public bool ShowFromDateCalender { get; set; }

        /// <summary>
        /// Shows the "Ticket Submitted" dialog; it is set after the attachment step ends, whether
        /// by closing, skipping or a successful upload.
        /// </summary>
        public bool ShowRefernceDialogBox { get; set; }

        /// <summary>
        /// True only for filter 7; it shows the reference number text box.
        /// </summary>
        public bool ShowTicketRefString { get; set; }

        /// <summary>
        /// Switches the create dialog between the form (false) and the uploader with a Skip button
        /// (true); only SaveTicket sets it to true.
        /// </summary>
        public bool ShowAttachmentStep { get; set; }

        // Values
        public int SelectedSupportTicketFilter { get; set; } = 1;

        /// <summary>
        /// Share of closed tickets as a percentage rounded to one decimal; 0 when the total is 0.
        /// </summary>
        public double ClosedPercentage { get; set; } = 0;

        /// <summary>
        /// Date sent as the second GridUrl segment; the picker limits it to today or earlier.
        /// </summary>
        public DateTime DateSelectionValue { get; set; } = DateTime.Now;

        /// <summary>
        /// Id of the ticket saved in this dialog session; OnFileSelect attaches it to upload form
        /// data and UrlSave embeds it.
        /// </summary>
        public int TicketId { get; set; } = 0;

        /// <summary>
        /// Gates BuildRenderTree: while false, only the spinner, BrowserDetect and the style block
        /// render, so no markup indexes langDictionary before it is loaded.
        /// </summary>
        public bool IsRender { get; set; } = false;

        /// <summary>
        /// Row type for the filter dropdown; Id is the value sent in GridUrl, and Description
        /// doubles as the langDictionary key for its visible text.
        /// </summary>
        public class SupportFilters
        {
            public int Id { get; set; }

            public string Description { get; set; } = string.Empty;
        }

        /// <summary>
        /// Filter ids 1–7 are matched by number in AssignFilter and in the canSearch test, and the
        /// dashboard cards pass 2, 3 and 4 into RefreshGrid, so renumbering entries changes all of
        /// these.
        /// </summary>
        private List<SupportFilters> SupportFiltersList = new()
        {
            new() { Id = 1, Description = "All Tickets" },
            new() { Id = 2, Description = "Unassigned Tickets" },
            new() { Id = 3, Description = "Assigned Tickets" },
            new() { Id = 4, Description = "Closed Tickets" },
            new() { Id = 5, Description = "Tickets - Date Created" },
            new() { Id = 6, Description = "Tickets From Specfic Date Till Today" },
            new() { Id = 7, Description = "Search By Ticket Reference Number" }
        };

        /// <summary>
        /// Loads the dictionary first, on its own, because the catch block's toast text and every
        /// later render depend on it. The remaining loads then start together, and their results
        /// are only read after Task.WhenAll completes.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                // If this call throws, langDictionary stays null: the catch falls back to the
                // English toast text, and the finally block leaves IsRender false, so the spinner
                // stays in place.
                langDictionary = await dictionaryService.GetScreenDictionaryAsync(312);

                // Use Task.WhenAll to parallelize initialization tasks
                var authTask = AuthService.GetUserScreenPerms(ScreenCode);
                // The cascading task is awaited with the others so the user principal is ready
                // along with the data loads.
                var userTask = AuthStat;
                var categoryTask = supportTicketService.GetCategoryStatuses();
                var priorityTask = supportTicketService.GetPriorityStatus();
                var typeTask = supportTicketService.GetSupportTicketTypes();
                var timelineTask = supportTicketService.GetTimelineStatuses();
                var companyTask = sharedAuthService.GetActiveUserCompany(false);
                var cardDataTask = supportTicketService.GetCardsData();

                // If any task faults, WhenAll throws and control jumps to the catch; none of the
                // assignments below run, so the lists keep their empty defaults.
                await Task.WhenAll(authTask, userTask, categoryTask, priorityTask, typeTask, timelineTask, companyTask, cardDataTask);

                // Every task has completed by this point, so reading Result does not block.
                Perms = authTask.Result;

                User = (await userTask).User;
                CategoryStatuses = categoryTask.Result;
                PriorityStatuses = priorityTask.Result;
                TypeStatuses = typeTask.Result;
                TimeLineStatuses = timelineTask.Result;

                // A null company result throws here; the exception is caught below like a failed
                // load.
                CompanyName = companyTask.Result.CompanyName;

                CardData = cardDataTask.Result;

                // The percentage and gradient are computed on a thread-pool thread and awaited;
                // the values written there are read by the next render.
                await Task.Run(() =>
                {
                    // Example: 3 closed out of 8 total gives 3*100/8 = 37.5, so the string is
                    // "37.5%". The zero check keeps a zero total from producing NaN or Infinity in
                    // the displayed string.
                    ClosedPercentage = CardData.TotalLevelTicket != 0 ? Math.Round((double)CardData.ClosedTickets * 100 / CardData.TotalLevelTicket, 1) : 0;
                    ClosedPercentageString = $"{ClosedPercentage}%";
                    // Converts the percentage to degrees of a full circle; 37.5% becomes 0.375*360
                    // = 135 degrees.
                    var ConicDeg = ClosedPercentage != 0 ? Math.Round((double)ClosedPercentage / 100 * 360, 1) : 0;
                    // With ConicDeg 135, the first colour stop runs from 0 to 135 degrees, and the
                    // last colour starts at that same angle, so the boundary between closed and
                    // remaining is sharp.
                    Conic = $"conic-gradient(#58b5d8 0deg, #58d8b6 {ConicDeg}deg, #a17f90 {ConicDeg}deg)";
                });

                // Ticket id 0 is used until a ticket is saved; SaveTicket rebuilds this URL with
                // the real id.
                UrlSave = $"{ApiAddress}api/SupportTickets/AddSupportAttachment/0/{authService.ActiveCompany.Id}/0?subdomain={NavigationManager.GetSubdomain()}";

                // DateTime.ToString() follows the current culture and can contain spaces, slashes
                // and colons; EscapeDataString percent-encodes them, for example "/" as "%2F", so
                // the date stays one path segment.
                var encodedDateValue = Uri.EscapeDataString(DateSelectionValue.ToString());
                // The initial grid query uses filter 1 and the literal "TKT" as its reference
                // segment, the same value Search sends when no reference is typed.
                GridUrl = $"api/SupportTickets/GetAllUserTicketsPaged/{SelectedSupportTicketFilter}/{encodedDateValue}/TKT";
            }
            catch (Exception e)
            {
                // Reached on any failure in the loads or the assignments above; the spinner is
                // hidden, and the toast uses the translated text when the dictionary loaded.
                Console.WriteLine("Error during initialization: " + e.Message);
                ShowSpinnerDialogBox = false;
                toastService.ShowError(langDictionary?.GetValueOrDefault("An Unexpected Error has Occurred. Please Try Again Later.") ?? "An Unexpected Error has Occurred. Please Try Again Later.");
            }
            finally
            {
                // IsRender is set whether or not the other loading succeeded, as long as the
                // dictionary the content reads from was loaded.
                IsRender = langDictionary is not null;
                // Hides the spinner on both paths. If the dictionary failed to load, IsRender is
                // false, so the page keeps rendering only the spinner branch, now with ShowSpinner
                // false.
                ShowSpinnerDialogBox = false;
                // On first initialization the grid is usually not captured yet, so this refresh
                // only applies when a render with IsRender true has already taken place.
                if (ReportGrid is not null)
                {
                    await ReportGrid.Refresh();
                }
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Both calls need the browserInterop script functions to be present on the page;
                // StateHasChanged then re-renders with the two names set.
                browserName = await jsRuntime.InvokeAsync<string>("browserInterop.getBrowserName");
                osName = await jsRuntime.InvokeAsync<string>("browserInterop.getOSName");
                StateHasChanged();
            }
        }

        /// <summary>
        /// Card click handler: each card passes its Input value (2, 3 or 4) as the filter id. The
        /// dropdown is bound to SelectedSupportTicketFilter, so it follows on the next render.
        /// </summary>
        public void RefreshGrid(int selection)
        {
            SelectedSupportTicketFilter = selection;

            StateHasChanged();
            // Search is started without being awaited, so this method returns before the grid
            // reload finishes; Search catches its own refresh errors.
            Search();
        }

        /// <summary>
        /// Prepares a fresh ticket for the form. Priority and category both default to Id 1, and
        /// the category name fields are copied from the category list, which stays in effect
        /// because the category dropdown is read-only. The user and browser fields come from the
        /// claims and from BrowserDetectInfo.
        /// </summary>
        public void ShowAddnewDialogeBox()
        {
            SupportTicket = new SupportTicketView()
            {
                SupportpriorityId = 1,
                BrowserName = BrowserDetectInfo.BrowserName + " " + BrowserDetectInfo.BrowserVersion,
                OsName = BrowserDetectInfo.OSName + " " + BrowserDetectInfo.OSVersion,
                UserEmail = User.Claims?.FirstOrDefault(C => C.Type == "email")?.Value ?? string.Empty,
                UserName = User.Claims?.FirstOrDefault(C => C.Type == "unique_name")?.Value ?? string.Empty,
                SupportCategoryId = 1,
                SupportCategoryName = CategoryStatuses.FirstOrDefault(v => v.Id == 1)?.SupportCategoryName,
                SupportCategoryForeignName = CategoryStatuses.FirstOrDefault(v => v.Id == 1)?.ForeignSupportCategoryName,
                CompanyName = CompanyName
            };

            // Built after the ticket so it shows the claim values, which fall back to empty
            // strings when the claims are absent.
            NameAndEmail = $"{SupportTicket.UserName} - {SupportTicket.UserEmail}";
            // Resetting the step makes each opening start on the form, not on the uploader from a
            // previous ticket.
            ShowAttachmentStep = false;
            ErrorMessage = string.Empty;
            ShowCreateTicketDialogeBox = true;
        }

        /// <summary>
        /// Gets the current operating system name.
        /// </summary>
        /// <returns>The OS name as a string.</returns>
        private string GetOperatingSystemName()
        {
            // OSDescription describes the operating system of the process running this code, which
            // need not be the user's; new tickets take their OS from BrowserDetectInfo instead.
            return RuntimeInformation.OSDescription;
        }

        /// <summary>
        /// Shared close path for the dialog's own close event, the Cancel button and a successful
        /// upload. If a ticket was already saved (attachment step), it also shows the reference
        /// dialog and refreshes the grid so the new ticket appears.
        /// </summary>
        public async Task HandleClose()
        {
            ShowCreateTicketDialogeBox = false;
            SupportTicket = new SupportTicketView();

            // ShowAttachmentStep is read before being reset below; on a plain cancel from the form
            // step, it is false and nothing more happens.
            if (ShowAttachmentStep)
            {
                ShowRefernceDialogBox = true;

                try
                {
                    // When no grid was captured, a new instance is assigned so Refresh has a
                    // target; any exception from the refresh is swallowed by the empty catch.
                    ReportGrid ??= new SfGrid<SupportTicketView>();
                    await ReportGrid.Refresh();
                }
                catch (Exception)
                {}
            }

            // Clearing the step last ensures the next opening of the dialog starts at the form.
            ShowAttachmentStep = false;
        }

        /// <summary>
        /// Runs on category change: the name and foreign name from the matching list entry are
        /// copied onto the ticket. An Id not found in the list leaves the previous names unchanged.
        /// </summary>
        public void AssignCategory(ChangeEventArgs<byte, SupportTicketCategoryStatusView> args)
        {
            var selectedCategory = CategoryStatuses.Where(v => v.Id == args.Value).FirstOrDefault();
            if (selectedCategory != null)
            {
                SupportTicket.SupportCategoryName = selectedCategory.SupportCategoryName;
                SupportTicket.SupportCategoryForeignName = selectedCategory.ForeignSupportCategoryName;
            }
        }

        /// <summary>
        /// Same lookup for the ticket type: copies TicketTypeName and its foreign form when an
        /// entry with the chosen Id exists.
        /// </summary>
        public void AssignType(ChangeEventArgs<byte, SupportTicketTypeView> args)
        {
            var selectedType = TypeStatuses.Where(v => v.Id == args.Value).FirstOrDefault();
            if (selectedType != null)
            {
                SupportTicket.SupportTypeName = selectedType.TicketTypeName;
                SupportTicket.SupportTypeForeignName = selectedType.ForeignTicketTypeName;
            }
        }

        /// <summary>
        /// Same lookup for priority: copies PriorityName and its foreign form for the chosen Id.
        /// </summary>
        public void AssignPriority(ChangeEventArgs<byte, SupportTicketPriorityStatusView> args)
        {
            var selectedPriority = PriorityStatuses.Where(v => v.Id == args.Value).FirstOrDefault();
            if (selectedPriority != null)
            {
                SupportTicket.SupportpriorityName = selectedPriority.PriorityName;
                SupportTicket.SupportpriorityForeignName = selectedPriority.ForeignPriorityName;
            }
        }

        /// <summary>
        /// Runs on filter change after the bound value is written, and derives which extra inputs
        /// to show. Example: choosing 6 shows the date picker with the "Till Today" label and hides
        /// the reference box.
        /// </summary>
        public void AssignFilter(ChangeEventArgs<int, SupportFilters> args)
        {
            SelectedSupportTicketFilter = args.Value;
            ShowCalender = SelectedSupportTicketFilter is 5 or 6;
            ShowFromDateCalender = SelectedSupportTicketFilter is 6;
            ShowTicketRefString = SelectedSupportTicketFilter is 7;

            // Leaving filter 7 clears the typed reference, so a later Search sends "TKT" rather
            // than a stale reference.
            if (SelectedSupportTicketFilter != 7)
            {
                TicketRefString = string.Empty;
            }
        }

        /// <summary>
        /// Rebuilds GridUrl from the current filter, date and reference, then asks the grid to
        /// reload through its custom adaptor. It runs from the Retrieve button and from
        /// RefreshGrid.
        /// </summary>
        public async Task Search()
        {
            var encodedDateValue = Uri.EscapeDataString(DateSelectionValue.ToString());
            // An empty reference becomes "TKT". A typed one such as "TKT-12/3" is escaped to
            // "TKT-12%2F3", so its slash does not split the path.
            var encodedTicketRef = Uri.EscapeDataString(string.IsNullOrEmpty(TicketRefString) ? "TKT" : TicketRefString);

            // All three segments are always present, whichever filter is chosen; each filter
            // decides on the server which segments it uses.
            GridUrl = $"api/SupportTickets/GetAllUserTicketsPaged/{SelectedSupportTicketFilter}/{encodedDateValue}/{encodedTicketRef}";

            try
            {
                // Refresh errors are written to the console only, so a failed reload leaves the
                // previous rows visible.
                ReportGrid ??= new SfGrid<SupportTicketView>();
                await ReportGrid.Refresh();
            }
            catch (Exception e)
            {
                Console.WriteLine("Search error: " + e.Message);
            }
        }

        /// <summary>
        /// Validates the form, completes the ticket with escalation and first-timeline data, and
        /// sends it to the server. It then switches the dialog to the attachment step for the
        /// returned ticket and reloads the card counts.
        /// </summary>
        public async Task SaveTicket()
        {
            // Validation
            if (SupportTicket.SupportTypeId < 1 || string.IsNullOrEmpty(SupportTicket.Subject))
            {
                // SupportTypeId is a byte that starts at 0 and only becomes 1 or more once a type
                // is picked, so an untouched type dropdown or an empty subject stops the save
                // here.
                ErrorMessage = langDictionary["All Fields Are Required"] + " (*)";
                return;
            }

            // Set Escalation Level
            SupportTicket.IsEsculated = false;
            // A new ticket starts unescalated at level 1.
            SupportTicket.EsculationLevel = 1;

            // Add Timeline
            SupportTicket.TenantName = NavigationManager.GetSubdomain() ?? "localhost";
            // Seeds the timeline with status 1. RenderDatesCell later reads this entry as the
            // creation date, and RenderStatusCell treats a ticket whose timeline has no status 2–5
            // as unassigned.
            SupportTicket.TimeLine.Add(new SupportTicketTimelineView()
            {
                Id = 0,
                TimelineStatusId = 1,
                TimelineStatusName = TimeLineStatuses.FirstOrDefault(v => v.Id == 1)?.TimeLineName,
                TimelineStatusForeignName = TimeLineStatuses.FirstOrDefault(v => v.Id == 1)?.ForeignTimelineName,
                CreationDate = DateTime.Now
            });

            // No exception handling surrounds this call, so a failure propagates to the button's
            // event callback, and the dialog stays on the form step.
            SupportTicketView ticket = await supportTicketService.AddSupportTicket(SupportTicket);

            // Switching the step changes both the dialog body (uploader) and the footer (Skip
            // Attachment) on the next render.
            ShowAttachmentStep = true;
            ReferenceNumber = ticket.ReferenceId;
            TicketId = ticket.Id;
            // Embeds the new ticket id so uploads go to this ticket. ClosedPercentage and Conic
            // are derived only in OnInitializedAsync, so the reload below updates just the card
            // figures.
            UrlSave = $"{ApiAddress}api/SupportTickets/AddSupportAttachment/{TicketId}/{authService.ActiveCompany.Id}/0?subdomain={NavigationManager.GetSubdomain()}";

            // Update Cards
            CardData = await supportTicketService.GetCardsData();
        }

        /// <summary>
        /// Ends the attachment step without uploading: it hides the create dialog, shows the
        /// reference number dialog and refreshes the grid.
        /// </summary>
        public async Task SkipAttachment()
        {
            ShowCreateTicketDialogeBox = false;
            ShowRefernceDialogBox = true;

            try
            {
                ReportGrid ??= new SfGrid<SupportTicketView>();
                await ReportGrid.Refresh();
            }
            catch (Exception e)
            {
                Console.WriteLine("Skip Attachment error: " + e.Message);
            }
        }

        /// <summary>
        /// Before each upload, the ticket id is added to the request's form data under the two
        /// property names shown, next to the id already present in UrlSave.
        /// </summary>
        void OnFileSelect(SelectedEventArgs args)
        {
            args.CustomFormData = new List<Object>() {
                new { PredefinedContext = TicketId, PredeterminedContext = 0 }
            };
        }

        /// <summary>
        /// Runs after the uploader reports success. HandleClose shows the reference dialog and
        /// refreshes the grid because ShowAttachmentStep is still true; this method then refreshes
        /// the grid once more.
        /// </summary>
        async Task SuccessHandler(SuccessEventArgs args)
        {
            await HandleClose();

            try
            {
                ReportGrid ??= new SfGrid<SupportTicketView>();
                await ReportGrid.Refresh();
            }
            catch (Exception e)
            {
                Console.WriteLine("Handler error: " + e.Message);
            }
        }

        /// <summary>
        /// Grid double-click handler that opens the ticket's own page, addressed by its
        /// ReferenceId.
        /// </summary>
        public void GoToSuptSupportTicket(Syncfusion.Blazor.Grids.RecordDoubleClickEventArgs<SupportTicketView> recordClickEventArgs)
        {
            var reference = recordClickEventArgs.RowData.ReferenceId;
            // Passing false for forceLoad keeps this a client-side navigation within the app.
            NavigationManager.NavigateTo("/Supt/SupportTicket/" + reference, false);
        }

        /// <summary>
        /// Builds the whole page by hand. Sequence numbers are constant per call site, as Blazor's
        /// diffing requires, so each new element needs a fresh, fixed number.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Until initialization has loaded the dictionary, only the spinner is rendered in
            // place of the page template and both dialogs.
            if (IsRender)
            {
                builder.OpenComponent<PageTemplate>(0);
                builder.AddAttribute(1, "TopLeft", (RenderFragment)(top =>
                {
                    top.OpenElement(0, "h1");
                    top.AddAttribute(1, "class", "fw-bold");
                    top.AddContent(2, langDictionary["Support Tickets"]);
                    top.CloseElement();
                }));
                builder.AddAttribute(2, "TopRight", (RenderFragment)(top =>
                {
                    top.OpenComponent<MdButton>(0);
                    top.AddAttribute(1, "OnClick", EventCallback.Factory.Create(this, ShowAddnewDialogeBox));
                    top.AddAttribute(2, "IconClass", "fa-solid fa-plus");
                    top.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, langDictionary["Create New Ticket"])));
                    top.CloseComponent();
                }));
                builder.AddAttribute(3, "BottomLeft", (RenderFragment)(bottom =>
                {
                    bottom.OpenElement(0, "h3");
                    bottom.AddAttribute(1, "class", "title");
                    bottom.AddAttribute(2, "style", "font-weight: normal;");
                    bottom.AddContent(3, langDictionary["The following offers a convenient and efficient method for accessing and creating support tickets."]);
                    bottom.CloseElement();
                }));
                // The main content goes in as a method group so the grid, cards and filters are
                // built by RenderPageContent on each render.
                builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderPageContent);
                builder.CloseComponent();

                // The ID "CreateTicker" is what the style block's #CreateTicker_dialog-header and
                // #CreateTicker_title selectors target; renaming it drops that styling.
                builder.OpenComponent<SfDialog>(10);
                builder.AddAttribute(11, "ID", "CreateTicker");
                builder.AddAttribute(12, "AllowDragging", true);
                builder.AddAttribute(13, "ShowCloseIcon", true);
                builder.AddAttribute(14, "IsModal", true);
                builder.AddAttribute(15, "Width", "600");
                builder.AddAttribute(16, "Height", "80%");
                builder.AddAttribute(17, "Visible", ShowCreateTicketDialogeBox);
                // The VisibleChanged callback writes back to the flag so the dialog and the
                // component agree after the close icon is used.
                builder.AddAttribute(18, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCreateTicketDialogeBox = value));
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(dialog =>
                {
                    dialog.OpenComponent<DialogEvents>(0);
                    // The dialog's close event goes to HandleClose, so closing by the icon takes
                    // the same path as Cancel or a finished upload.
                    dialog.AddAttribute(1, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, HandleClose));
                    dialog.CloseComponent();
                    dialog.OpenComponent<DialogTemplates>(2);
                    dialog.AddAttribute(3, "Header", (RenderFragment)(header => header.AddContent(0, langDictionary["Create New Ticket"])));
                    dialog.AddAttribute(4, "Content", (RenderFragment)RenderCreateTicketContent);
                    dialog.AddAttribute(5, "FooterTemplate", (RenderFragment)RenderCreateTicketFooter);
                    dialog.CloseComponent();
                }));
                builder.CloseComponent();

                // The ID "ReferenceNumber" is likewise matched by the
                // #ReferenceNumber_dialog-header and #ReferenceNumber_title rules in the style
                // block.
                builder.OpenComponent<SfDialog>(20);
                builder.AddAttribute(21, "ID", "ReferenceNumber");
                builder.AddAttribute(22, "IsModal", true);
                builder.AddAttribute(23, "Width", "300px");
                builder.AddAttribute(24, "ShowCloseIcon", true);
                builder.AddAttribute(25, "Visible", ShowRefernceDialogBox);
                builder.AddAttribute(26, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowRefernceDialogBox = value));
                builder.AddAttribute(27, "ChildContent", (RenderFragment)(dialog =>
                {
                    dialog.OpenComponent<DialogTemplates>(0);
                    dialog.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, langDictionary["Ticket Submitted"])));
                    dialog.AddAttribute(2, "Content", (RenderFragment)(content =>
                    {
                        content.OpenElement(0, "div");
                        content.AddAttribute(1, "style", "display: flex; align-items: center; flex-direction: column;");
                        content.OpenElement(2, "h2");
                        content.AddContent(3, langDictionary["Your Reference Number Is"]);
                        content.AddContent(4, ":");
                        content.CloseElement();
                        content.OpenElement(5, "h1");
                        content.AddAttribute(6, "style", "padding-top: 15px; color: green; font-weight: 700;");
                        content.AddContent(7, ReferenceNumber);
                        content.CloseElement();
                        content.CloseElement();
                    }));
                    dialog.CloseComponent();
                    dialog.OpenComponent<DialogButtons>(3);
                    dialog.AddAttribute(4, "ChildContent", (RenderFragment)(buttons =>
                    {
                        buttons.OpenComponent<DialogButton>(0);
                        buttons.AddAttribute(1, "IsPrimary", true);
                        buttons.AddAttribute(2, "Content", langDictionary["Ok"]);
                        // The Ok button only hides the dialog; the ticket state was already reset
                        // when the create dialog closed.
                        buttons.AddAttribute(3, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => { ShowRefernceDialogBox = false; }));
                        buttons.CloseComponent();
                    }));
                    dialog.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                // The spinner's visibility is two-way bound, so the flag that initialization
                // clears hides it.
                builder.OpenComponent<SpinnerDialogBox>(30);
                builder.AddAttribute(31, "ShowSpinner", ShowSpinnerDialogBox);
                builder.AddAttribute(32, "ShowSpinnerChanged", EventCallback.Factory.Create<bool>(this, value => ShowSpinnerDialogBox = value));
                builder.CloseComponent();
            }

            // Rendered in every state so BrowserDetectInfo is filled before the user can open the
            // create dialog.
            builder.OpenComponent<PSC.Blazor.Components.BrowserDetect.BrowserDetect>(40);
            builder.AddAttribute(41, "BrowserInfo", BrowserDetectInfo);
            builder.AddAttribute(42, "BrowserInfoChanged", EventCallback.Factory.Create<BrowserInfo>(this, value => BrowserDetectInfo = value));
            builder.CloseComponent();
            builder.AddMarkupContent(43, "\n\n");

            // The style block is split around two dynamic values, the localized donut label and
            // the closed percentage, which are emitted as text between the markup pieces.
            builder.OpenElement(44, "style");
            builder.AddMarkupContent(45, @"

    .e-card .e-card-content {
        color: rgb(0 0 0) !important;
    }

    .form-field-title {
        font-weight: normal;
        font-size: 1.6rem;
    }

    div#ReferenceNumber_dialog-header {
        background: linear-gradient(to bottom right, #003460, #00aad4) !important;
        margin-bottom: 12px;
    }

    div#ReferenceNumber_title {
        color: white;
    }

    div#CreateTicker_dialog-header {
        background: linear-gradient(to bottom right, #003460, #00aad4) !important;
        margin-bottom: 12px;
    }

    div#CreateTicker_title {
        color: white !important;
    }

    .e-ddl.e-input-group .e-input-value, .e-ddl.e-input-group .e-input-value:focus {
        padding: 4px !important;
    }

    span.e-icon-dlg-close.e-icons.e-btn-icon {
        color: white !important;
    }

    .e-dialog .e-btn .e-btn-icon.e-icon-dlg-close {
        font-size: 2rem !important;
    }

    .tg {
        border: none;
        border-collapse: collapse;
        border-spacing: 0;
    }

        .tg td {
            border-style: solid;
            border-width: 0px;
            font-family: Arial, sans-serif;
            font-size: 14px;
            overflow: hidden;
            padding: 2px 5px;
            word-break: normal;
        }

        .tg th {
            border-style: solid;
            border-width: 0px;
            font-family: Arial, sans-serif;
            font-size: 14px;
            font-weight: normal;
            overflow: hidden;
            word-break: normal;
            white-space: break-spaces;
            padding: 3px 5px;
        }

        .tg .tg-7btt {
            border-color: inherit;
            font-weight: bold;
            text-align: left;
            vertical-align: top
        }

        .tg .tg-0lax {
            text-align: left;
            vertical-align: top
        }

        .tg .tg-mqa1 {
            border-color: #000000;
            font-weight: bold;
            text-align: left;
            vertical-align: top
        }

    .statuses-table .tg {
        border: none;
        border-collapse: collapse;
        border-spacing: 0;
    }

        .statuses-table .tg td {
            border-style: solid;
            border-width: 0px;
            font-family: Arial, sans-serif;
            font-size: 14px;
            overflow: hidden;
            padding: 2px 5px;
            word-break: normal;
        }

        .statuses-table .tg th {
            border-style: solid;
            border-width: 0px;
            font-family: Arial, sans-serif;
            font-size: 14px;
            font-weight: normal;
            overflow: hidden;
            padding: 2px 5px;
            word-break: normal;
        }

        .statuses-table .tg .tg-fymr {
            border-color: inherit;
            font-weight: bold;
            text-align: left;
            vertical-align: top
        }

        .statuses-table .tg .tg-0lax {
            text-align: left;
            vertical-align: top
        }

        .statuses-table .tg .tg-mcqj {
            border-color: #000000;
            font-weight: bold;
            text-align: left;
            vertical-align: top
        }

    .donut-chart {
        position: relative;
        border-radius: 50%;
    }

        .donut-chart:before, .donut-chart:after {
            position: absolute;
            left: 50%;
            top: 50%;
            transform: translate(-50%, -50%);
        }

        .donut-chart:before {
            border-radius: 50%;
            background: #5d2945;
            content: """);
            // GetValueOrDefault is used here because this part renders in the spinner state too.
            // If langDictionary is null, this call throws; if the key is missing, nothing is added
            // and the CSS content ends up as an empty string.
            builder.AddContent(46, langDictionary.GetValueOrDefault("TICKET COMPLETION"));
            builder.AddMarkupContent(47, @""";
            color: #fff;
            font-size: 10px;
            box-shadow: 0 0 5px #5d2945;
            padding: 38px 9px 0px 0px
        }


    .donut-chart-EN:before {
        padding: 35px 9px 0px 2.05rem !important;
    }

    .donut-chart:after {
        font-weight: 700;
        z-index: 1;
        padding-top: 10px
    }

    [data-chart=""2""] .donut-chart {
        width: 160px;
        height: 160px;
        background-color: #fff;
    }

        [data-chart=""2""] .donut-chart:before {
            width: 80%;
            height: 78%;
        }

        [data-chart=""2""] .donut-chart:after {
            content: """);
            // ClosedPercentageString becomes the text of the donut's ::after content, for example
            // 37.5%.
            builder.AddContent(48, ClosedPercentageString);
            builder.AddMarkupContent(49, @""";
            color: #fff;
            font-size: 32.6666666667px;
        }

    .header {
        background-color: #f5f6fa !important;
    }

");
            builder.CloseElement();
        }

        /// <summary>
        /// Lays out the dashboard card area and, below it, the tickets grid. The grid's reference
        /// is captured into ReportGrid so other methods can refresh it.
        /// </summary>
        private void RenderPageContent(RenderTreeBuilder content)
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "d-flex justify-content-between");
            content.AddAttribute(2, "style", "padding-top: 0.5rem;");
            content.OpenComponent<Syncfusion.Blazor.Cards.SfCard>(3);
            content.AddAttribute(4, "ID", "BasicCard");
            content.AddAttribute(5, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<Syncfusion.Blazor.Cards.CardContent>(0);
                card.AddAttribute(1, "ChildContent", (RenderFragment)RenderCardContent);
                card.CloseComponent();
            }));
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(6, "div");
            content.AddAttribute(7, "style", "margin-top: 2rem;");
            content.OpenElement(8, "label");
            content.AddAttribute(9, "class", "form-field-title");
            content.AddMarkupContent(10, "<i class=\"fa-solid fa-ticket\" style=\"padding: 0 6px;\"></i>");
            content.AddContent(11, langDictionary["Tickets"]);
            content.CloseElement();
            content.OpenComponent<SfGrid<SupportTicketView>>(12);
            content.AddAttribute(13, "AllowResizing", true);
            content.AddAttribute(14, "EnableAdaptiveUI", true);
            content.AddAttribute(15, "AdaptiveUIMode", Syncfusion.Blazor.Grids.AdaptiveMode.Mobile);
            content.AddAttribute(16, "RowRenderingMode", Syncfusion.Blazor.Grids.RowDirection.Vertical);
            content.AddAttribute(17, "AllowPaging", true);
            content.AddAttribute(18, "Height", "100%");
            content.AddAttribute(19, "ChildContent", (RenderFragment)RenderGridContent);
            // The capture runs on each render of this grid, so ReportGrid points at the live
            // instance; the handlers' fallback instances are replaced here.
            content.AddComponentReferenceCapture(20, grid => ReportGrid = (SfGrid<SupportTicketView>)grid);
            content.CloseComponent();
            content.CloseElement();
        }

        /// <summary>
        /// Renders the count cards, the filter dropdown, the date or reference input for the chosen
        /// filter, and the Retrieve button when the inputs allow a search.
        /// </summary>
        private void RenderCardContent(RenderTreeBuilder content)
        {
            content.OpenElement(0, "div");
            content.AddAttribute(1, "class", "container-fluid");
            content.AddAttribute(2, "style", "overflow:hidden");
            content.OpenComponent<DashboardCardBase>(3);
            content.AddAttribute(4, "IsRTL", _languageHelper.IsRTL);
            content.AddAttribute(5, "Cards", (RenderFragment)RenderCards);
            content.CloseComponent();
            content.CloseElement();

            content.OpenElement(6, "div");
            content.AddAttribute(7, "style", "display: flex; flex-direction: column; gap: 1rem; padding-top: 10px;");
            content.OpenElement(8, "label");
            content.AddAttribute(9, "class", "shift-title");
            content.AddMarkupContent(10, "<i class=\"fa-solid fa-filter\"></i> ");
            content.AddContent(11, langDictionary["Support Filters"]);
            content.CloseElement();
            content.OpenComponent<SfDropDownList<int, SupportFilters>>(12);
            content.AddAttribute(13, "DataSource", (IEnumerable<SupportFilters>)SupportFiltersList);
            content.AddAttribute(14, "AllowFiltering", true);
            content.AddAttribute(15, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
            content.AddAttribute(16, "Placeholder", langDictionary["Select Ticket Filter From This List"]);
            content.AddAttribute(17, "EnableRtl", _languageHelper.IsRTL);
            content.AddAttribute(18, "Value", SelectedSupportTicketFilter);
            // The bound value and the ValueChange event both fire on selection; ValueChanged
            // stores the id, and AssignFilter derives the visibility flags.
            content.AddAttribute(19, "ValueChanged", EventCallback.Factory.Create<int>(this, value => SelectedSupportTicketFilter = value));
            content.AddAttribute(20, "ValueExpression", (Expression<Func<int>>)(() => SelectedSupportTicketFilter));
            content.AddAttribute(21, "ChildContent", (RenderFragment)(list =>
            {
                list.OpenComponent<DropDownListEvents<int, SupportFilters>>(0);
                list.AddAttribute(1, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<int, SupportFilters>>(this, AssignFilter));
                list.CloseComponent();
                list.OpenComponent<DropDownListTemplates<SupportFilters>>(2);
                // Item and value templates look up each Description in langDictionary, so every
                // entry of SupportFiltersList needs a translation key.
                list.AddAttribute(3, "ItemTemplate", (RenderFragment<SupportFilters>)(filter => item =>
                {
                    item.OpenElement(0, "span");
                    item.AddContent(1, langDictionary[filter.Description]);
                    item.CloseElement();
                }));
                list.AddAttribute(4, "ValueTemplate", (RenderFragment<SupportFilters>)(filter => item =>
                {
                    item.OpenElement(0, "span");
                    item.AddContent(1, langDictionary[filter.Description]);
                    item.CloseElement();
                }));
                list.CloseComponent();
                list.OpenComponent<DropDownListFieldSettings>(5);
                // Text and Value both map to Id; the visible wording comes from the templates
                // above, not from this mapping.
                list.AddAttribute(6, "Text", "Id");
                list.AddAttribute(7, "Value", "Id");
                list.CloseComponent();
            }));
            content.CloseComponent();
            content.CloseElement();

            // The date picker and the reference box are mutually exclusive, because AssignFilter
            // sets their flags from disjoint filter ids.
            if (ShowCalender)
            {
                content.OpenElement(22, "div");
                content.AddAttribute(23, "style", "padding-top: 8px;");
                content.OpenElement(24, "label");
                content.AddAttribute(25, "class", "shift-title");
                content.AddContent(26, langDictionary["Select Date From Calendar"]);
                content.AddContent(27, ":");
                content.CloseElement();
                content.OpenElement(28, "div");
                content.AddAttribute(29, "class", "d-flex gap-4 align-items-center justify-content-start");
                content.OpenComponent<Syncfusion.Blazor.Calendars.SfDatePicker<DateTime>>(30);
                content.AddAttribute(31, "EnableRtl", _languageHelper.IsRTL);
                content.AddAttribute(32, "Width", "200px");
                // Max of today keeps picked dates from being in the future; DateSelectionValue
                // itself starts at the current time.
                content.AddAttribute(33, "Max", DateTime.Today);
                content.AddAttribute(34, "Value", DateSelectionValue);
                content.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => DateSelectionValue = value));
                content.AddAttribute(36, "ValueExpression", (Expression<Func<DateTime>>)(() => DateSelectionValue));
                content.CloseComponent();
                if (ShowFromDateCalender)
                {
                    content.OpenElement(37, "h4");
                    content.AddAttribute(38, "class", "fw-bold");
                    content.AddAttribute(39, "style", "margin-bottom: 0;");
                    content.AddContent(40, langDictionary["Till Today"]);
                    content.AddContent(41, ".");
                    content.CloseElement();
                }
                content.CloseElement();
                content.CloseElement();
            }

            if (ShowTicketRefString)
            {
                content.OpenElement(42, "div");
                content.AddAttribute(43, "style", "padding-top: 8px;");
                content.AddMarkupContent(44, "<label class=\"shift-title\">Please Enter Ticket Reference Number:</label>\n");
                content.OpenComponent<SfTextBox>(45);
                content.AddAttribute(46, "Placeholder", "Reference Number");
                content.AddAttribute(47, "Value", TicketRefString);
                // OnInput updates the reference on each keystroke, so the canSearch test below
                // re-evaluates as the user types.
                content.AddAttribute(48, "OnInput", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, e => TicketRefString = e.Value?.ToString() ?? string.Empty));
                content.AddAttribute(49, "ShowClearButton", true);
                content.CloseComponent();
                content.CloseElement();
            }

            // && binds tighter than ||, so this is: filter 1–6, or filter 7 with a reference that,
            // upper-cased, starts with "TKT-" and contains "/". Example: "tkt-12/3" qualifies;
            // "TKT-12" hides the button.
            var canSearch = SelectedSupportTicketFilter >= 1 && SelectedSupportTicketFilter <= 6
                || SelectedSupportTicketFilter == 7 && TicketRefString.ToUpper().StartsWith("TKT-") && TicketRefString.ToUpper().Contains("/");
            if (canSearch)
            {
                content.OpenElement(50, "div");
                content.AddAttribute(51, "style", "padding-top: 10px;");
                content.OpenComponent<MdButton>(52);
                content.AddAttribute(53, "OnClick", EventCallback.Factory.Create(this, Search));
                content.AddAttribute(54, "IconClass", "fa-solid fa-search");
                content.AddAttribute(55, "ChildContent", (RenderFragment)(text => text.AddContent(0, langDictionary["Retrieve"])));
                content.CloseComponent();
                content.CloseElement();
            }
        }

        /// <summary>
        /// Draws three count cards that each jump the grid to a filter, followed by the donut
        /// showing the closed percentage.
        /// </summary>
        private void RenderCards(RenderTreeBuilder cards)
        {
            cards.OpenElement(0, "div");
            cards.AddAttribute(1, "class", "mcards");
            cards.OpenComponent<CrmDashboardCard>(2);
            cards.AddAttribute(3, "FixedHeight", false);
            cards.AddAttribute(4, "BackgroundColor", "#ce2f2f");
            cards.AddAttribute(5, "Title", langDictionary.GetValueOrDefault("UNASSIGNED TICKETS"));
            cards.AddAttribute(6, "OnClickAction", EventCallback.Factory.Create<int>(this, RefreshGrid));
            // Each Input value is a SupportFiltersList id that RefreshGrid applies: 2, 3 and 4 on
            // the three cards.
            cards.AddAttribute(7, "Input", 2);
            cards.AddAttribute(8, "ButtonTitle", langDictionary.GetValueOrDefault("More Details"));
            // The More Details button appears only when the card's count is positive.
            cards.AddAttribute(9, "HaveMore", CardData.PendingTickets > 0);
            cards.AddAttribute(10, "Figure", CardData.PendingTickets.ToString());
            cards.CloseComponent();
            cards.CloseElement();

            cards.OpenElement(11, "div");
            cards.AddAttribute(12, "class", "mcards");
            cards.OpenComponent<CrmDashboardCard>(13);
            cards.AddAttribute(14, "FixedHeight", false);
            cards.AddAttribute(15, "BackgroundColor", "#f7ce69");
            cards.AddAttribute(16, "TextColor", "#000000");
            cards.AddAttribute(17, "Input", 3);
            cards.AddAttribute(18, "OnClickAction", EventCallback.Factory.Create<int>(this, RefreshGrid));
            cards.AddAttribute(19, "Title", langDictionary.GetValueOrDefault("OPEN TICKETS"));
            cards.AddAttribute(20, "HaveMore", CardData.OpenTickets > 0);
            cards.AddAttribute(21, "ButtonTitle", langDictionary.GetValueOrDefault("More Details"));
            cards.AddAttribute(22, "Figure", CardData.OpenTickets.ToString());
            cards.CloseComponent();
            cards.CloseElement();

            cards.OpenElement(23, "div");
            cards.AddAttribute(24, "class", "mcards");
            cards.OpenComponent<CrmDashboardCard>(25);
            cards.AddAttribute(26, "FixedHeight", false);
            cards.AddAttribute(27, "Title", langDictionary.GetValueOrDefault("CLOSED TICKETS"));
            cards.AddAttribute(28, "OnClickAction", EventCallback.Factory.Create<int>(this, RefreshGrid));
            cards.AddAttribute(29, "HaveMore", CardData.ClosedTickets > 0);
            cards.AddAttribute(30, "ButtonTitle", langDictionary.GetValueOrDefault("More Details"));
            cards.AddAttribute(31, "Input", 4);
            cards.AddAttribute(32, "Figure", CardData.ClosedTickets.ToString());
            cards.CloseComponent();
            cards.CloseElement();

            cards.OpenElement(33, "div");
            cards.AddAttribute(34, "class", "mcards");
            cards.AddAttribute(35, "style", "display: flex; flex-direction: column; justify-content: center; align-items: center;");
            cards.OpenElement(36, "div");
            cards.AddAttribute(37, "class", "chart");
            cards.AddAttribute(38, "data-chart", "2");
            cards.OpenElement(39, "div");
            // In left-to-right layouts, the extra class applies the .donut-chart-EN:before padding
            // override from the style block.
            cards.AddAttribute(40, "class", "donut-chart " + (_languageHelper.IsRTL ? " " : "donut-chart-EN"));
            // The gradient string computed during initialization becomes the ring's background;
            // the ::before and ::after rules draw the label and percentage on top.
            cards.AddAttribute(41, "style", " background: " + Conic + ";");
            cards.CloseElement();
            cards.CloseElement();
            cards.CloseElement();
        }

        /// <summary>
        /// Wires the grid: double-click navigation, remote data through a custom adaptor fed with
        /// GridUrl, 20 rows per page, and the column set.
        /// </summary>
        private void RenderGridContent(RenderTreeBuilder grid)
        {
            grid.OpenComponent<GridEvents<SupportTicketView>>(0);
            grid.AddAttribute(1, "OnRecordDoubleClick", EventCallback.Factory.Create<RecordDoubleClickEventArgs<SupportTicketView>>(this, GoToSuptSupportTicket));
            grid.CloseComponent();

            // With CustomAdaptor mode, the grid gets its rows through the CustomAdapterV2 child,
            // which receives GridUrl as its URl parameter on each render.
            grid.OpenComponent<Syncfusion.Blazor.Data.SfDataManager>(2);
            grid.AddAttribute(3, "Adaptor", Syncfusion.Blazor.Adaptors.CustomAdaptor);
            grid.AddAttribute(4, "ChildContent", (RenderFragment)(manager =>
            {
                manager.OpenComponent<CustomAdapterV2<SupportTicketView>>(0);
                manager.AddAttribute(1, "URl", GridUrl);
                manager.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<GridPageSettings>(5);
            // The page size of 20 is part of every paged request the adaptor sends.
            grid.AddAttribute(6, "PageSize", 20);
            grid.CloseComponent();

            grid.OpenComponent<GridColumns>(7);
            grid.AddAttribute(8, "ChildContent", (RenderFragment)RenderGridColumns);
            grid.CloseComponent();
        }

        private void RenderGridColumns(RenderTreeBuilder columns)
        {
            columns.OpenComponent<GridColumn>(0);
            // The hidden Id column is the grid's primary key.
            columns.AddAttribute(1, "Field", "Id");
            columns.AddAttribute(2, "IsPrimaryKey", true);
            columns.AddAttribute(3, "Visible", false);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(4);
            columns.AddAttribute(5, "Field", "ReferenceId");
            columns.AddAttribute(6, "HeaderText", langDictionary["Reference Number"]);
            columns.AddAttribute(7, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            // Rows are cast back to SupportTicketView; a failed cast, or a null ReferenceId, shows
            // the fallback text.
            columns.AddAttribute(8, "Template", (RenderFragment<object>)(context => cell =>
            {
                var ticket = context as SupportTicketView;
                cell.OpenElement(0, "span");
                cell.AddAttribute(1, "style", "font-weight: bold;");
                cell.AddContent(2, ticket?.ReferenceId ?? "No Reference ID");
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(9);
            columns.AddAttribute(10, "Width", "30%");
            columns.AddAttribute(11, "HeaderText", langDictionary["Subject"]);
            columns.AddAttribute(12, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            columns.AddAttribute(13, "Template", (RenderFragment<object>)RenderSubjectCell);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(14);
            columns.AddAttribute(15, "HeaderText", langDictionary["Statuses"]);
            columns.AddAttribute(16, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            columns.AddAttribute(17, "Template", (RenderFragment<object>)RenderStatusCell);
            columns.CloseComponent();

            columns.OpenComponent<GridColumn>(18);
            columns.AddAttribute(19, "HeaderText", langDictionary["Dates"]);
            columns.AddAttribute(20, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Justify);
            columns.AddAttribute(21, "Template", (RenderFragment<object>)RenderDatesCell);
            columns.CloseComponent();
        }

        /// <summary>
        /// Builds a two-row table of subject and a shortened description. The alignment style
        /// follows the RTL setting, and a row that is not a SupportTicketView renders as an empty
        /// ticket.
        /// </summary>
        private RenderFragment RenderSubjectCell(object context) => cell =>
        {
            var ticket = context as SupportTicketView ?? new SupportTicketView();
            var alignStyle = "text-align: " + (_languageHelper.IsRTL ? "right !important" : "left");

            cell.OpenElement(0, "table");
            cell.AddAttribute(1, "class", "tg");
            cell.OpenElement(2, "thead");
            cell.OpenElement(3, "tr");
            cell.OpenElement(4, "th");
            cell.AddAttribute(5, "class", "tg-7btt");
            cell.AddContent(6, langDictionary["Subject"]);
            cell.AddMarkupContent(7, "<span>:</span>");
            cell.CloseElement();
            cell.OpenElement(8, "th");
            cell.AddAttribute(9, "class", "tg-0lax");
            cell.AddAttribute(10, "style", alignStyle);
            cell.AddContent(11, ticket.Subject);
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();

            cell.OpenElement(12, "tbody");
            cell.OpenElement(13, "tr");
            cell.OpenElement(14, "td");
            cell.AddAttribute(15, "class", "tg-mqa1");
            cell.AddContent(16, langDictionary["Description"]);
            cell.AddMarkupContent(17, "<span>:</span>");
            cell.CloseElement();
            cell.OpenElement(18, "td");
            cell.AddAttribute(19, "class", "tg-0lax");
            cell.AddAttribute(20, "style", alignStyle);
            if (string.IsNullOrEmpty(ticket.Description))
            {
                cell.AddContent(21, langDictionary["Not Available"]);
            }
            else
            {
                // Shows at most the first five whitespace-separated words, for example "one two
                // three four five six" shows "one two three four five". Split() keeps empty
                // entries for repeated spaces, and these count toward the five.
                cell.AddContent(22, string.Join(" ", ticket.Description.Split().Take(5)));
                // The ellipsis is added only when more than five pieces exist, using the same
                // split as above.
                if (ticket.Description.Split().Count() > 5)
                {
                    cell.AddMarkupContent(23, "<span>...</span>");
                }
            }
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();
        };

        /// <summary>
        /// Renders status, attachment presence and agent for one row. The status text and colour
        /// come from supportTicketService.CheckTicketStatus, and the agent falls back to
        /// "Unassigned".
        /// </summary>
        private RenderFragment RenderStatusCell(object context) => cell =>
        {
            var ticket = context as SupportTicketView ?? new SupportTicketView();
            var alignStyle = "text-align: " + (_languageHelper.IsRTL ? "right !important" : "left");

            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "statuses-table");
            cell.OpenElement(2, "table");
            cell.AddAttribute(3, "class", "tg");
            cell.OpenElement(4, "thead");
            cell.OpenElement(5, "tr");
            cell.OpenElement(6, "th");
            cell.AddAttribute(7, "class", "tg-fymr");
            cell.AddContent(8, langDictionary["Status"]);
            cell.AddMarkupContent(9, "<span>:</span>");
            cell.CloseElement();
            cell.OpenElement(10, "th");
            cell.AddAttribute(11, "class", "tg-0lax");
            cell.AddAttribute(12, "style", alignStyle);
            var status = supportTicketService.CheckTicketStatus(ticket);
            cell.OpenElement(13, "span");
            // The returned Color string is placed in the style attribute ahead of font-weight:
            // bold.
            cell.AddAttribute(14, "style", status.Color + " font-weight: bold;");
            // Each status text returned by the service is used as a langDictionary key, so it
            // needs a translation entry.
            cell.AddContent(15, langDictionary[status.Status]);
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();

            cell.OpenElement(16, "tbody");
            cell.OpenElement(17, "tr");
            cell.OpenElement(18, "td");
            cell.AddAttribute(19, "class", "tg-mcqj");
            cell.AddContent(20, langDictionary["Has Attachments?"]);
            cell.CloseElement();
            cell.OpenElement(21, "td");
            cell.AddAttribute(22, "class", "tg-0lax");
            cell.AddAttribute(23, "style", alignStyle);
            // Only attachments with no comment id, or a comment id of 0, count, so files attached
            // to comments do not make this YES.
            var hasAttachments = ticket.Attachments.Any(v => !v.CommentId.HasValue || v.CommentId == 0);
            cell.AddContent(24, hasAttachments ? langDictionary["YES"] : langDictionary["NO"]);
            cell.CloseElement();
            cell.CloseElement();

            cell.OpenElement(25, "tr");
            cell.OpenElement(26, "td");
            cell.AddAttribute(27, "class", "tg-0lax");
            cell.OpenElement(28, "span");
            cell.AddAttribute(29, "style", "font-weight:bold");
            cell.AddContent(30, langDictionary["Agent Name"]);
            cell.AddContent(31, ":");
            cell.CloseElement();
            cell.CloseElement();
            cell.OpenElement(32, "td");
            cell.AddAttribute(33, "class", "tg-0lax");
            cell.AddAttribute(34, "style", alignStyle);
            // Any one condition marks the ticket unassigned. Example: AgentId 7 with only the
            // status-1 timeline entry from creation still shows Unassigned, since no status 2–5
            // entry exists.
            var isUnassigned = ticket.AgentId == 0
                || !ticket.TimeLine.Any(x => x.TimelineStatusId >= 2 && x.TimelineStatusId <= 5)
                || ticket.AgentInfo == null;
            if (isUnassigned)
            {
                cell.AddMarkupContent(35, "<span>-- </span>");
                cell.AddContent(36, langDictionary["Unassigned"]);
                cell.AddContent(37, " ");
                cell.AddMarkupContent(38, "<span> --</span>");
            }
            else
            {
                cell.OpenElement(39, "span");
                cell.AddContent(40, ticket.AgentInfo.UserName);
                cell.CloseElement();
            }
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();
        };

        /// <summary>
        /// Shows the creation date and a last-updated date, both read from timeline entries with
        /// status 1, formatted as day/month/year and a 12-hour time with AM/PM designator.
        /// </summary>
        private RenderFragment RenderDatesCell(object context) => cell =>
        {
            var ticket = context as SupportTicketView ?? new SupportTicketView();
            var alignStyle = "text-align: " + (_languageHelper.IsRTL ? "right !important" : "left");

            cell.OpenElement(0, "table");
            cell.AddAttribute(1, "class", "tg");
            cell.OpenElement(2, "thead");
            cell.OpenElement(3, "tr");
            cell.OpenElement(4, "th");
            cell.AddAttribute(5, "class", "tg-7btt");
            cell.AddContent(6, langDictionary["Creation Date"]);
            cell.AddMarkupContent(7, "<span>:</span>");
            cell.CloseElement();
            cell.OpenElement(8, "th");
            cell.AddAttribute(9, "class", "tg-0lax");
            cell.AddAttribute(10, "style", alignStyle);
            // The first status-1 entry is the one SaveTicket added on creation; if none exists,
            // the cell is left empty.
            var creationDate = ticket.TimeLine.FirstOrDefault(v => v.TimelineStatusId == 1)?.CreationDate;
            cell.OpenElement(11, "span");
            // The format string is fixed, while the AM/PM designator follows the current culture.
            cell.AddContent(12, creationDate.HasValue ? creationDate.Value.ToString("dd/MM/yyyy, hh:mm tt") : string.Empty);
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();

            cell.OpenElement(13, "tbody");
            cell.OpenElement(14, "tr");
            cell.OpenElement(15, "td");
            cell.AddAttribute(16, "class", "tg-mqa1");
            cell.AddContent(17, langDictionary["Last Updated"]);
            cell.AddMarkupContent(18, "<span>:</span>");
            cell.CloseElement();
            cell.OpenElement(19, "td");
            cell.AddAttribute(20, "class", "tg-0lax");
            cell.AddAttribute(21, "style", alignStyle);
            cell.OpenElement(22, "span");
            cell.AddContent(23, ticket.TimeLine.LastOrDefault(v => v.TimelineStatusId == 1)?.CreationDate?.ToString("dd/MM/yyyy, hh:mm tt"));
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();
            cell.CloseElement();
        };

        /// <summary>
        /// Renders the dialog body in two modes chosen by ShowAttachmentStep: the ticket form
        /// before saving, then a single-file uploader for the saved ticket.
        /// </summary>
        private void RenderCreateTicketContent(RenderTreeBuilder content)
        {
            content.OpenElement(0, "section");
            content.AddAttribute(1, "class", "d-flex flex-column");
            content.OpenElement(2, "div");
            content.AddAttribute(3, "class", " d-flex justify-content-start");
            content.OpenElement(4, "h3");
            content.AddAttribute(5, "class", "title");
            content.AddContent(6, langDictionary["Welcome! Our integrated team is here to support you all day."]);
            content.CloseElement();
            content.CloseElement();
            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", " d-flex justify-content-start");
            content.OpenElement(9, "h5");
            content.AddAttribute(10, "class", "title");
            content.AddContent(11, langDictionary["Do you have a question, comment, or simply want to say hi? We would be delighted to assist you. Feel free to submit a ticket, and we will respond promptly."]);
            content.CloseElement();
            content.CloseElement();
            content.OpenElement(12, "div");
            content.AddAttribute(13, "class", " d-flex justify-content-end");
            content.OpenElement(14, "h3");
            content.AddAttribute(15, "class", "title");
            content.AddAttribute(16, "style", "font-weight: normal; font-size: 1.4rem;");
            content.AddContent(17, NameAndEmail);
            content.CloseElement();
            content.CloseElement();
            content.CloseElement();

            content.OpenElement(18, "section");
            content.AddAttribute(19, "class", "d-flex flex-column gap-3");
            content.AddAttribute(20, "style", "margin-top: 2rem;");
            content.OpenElement(21, "div");
            content.AddAttribute(22, "style", "text-align: center;color: red;");
            content.OpenElement(23, "h4");
            content.AddContent(24, ErrorMessage);
            content.CloseElement();
            content.CloseElement();

            // The form fields exist only before saving; after SaveTicket, the same dialog shows
            // the uploader instead.
            if (!ShowAttachmentStep)
            {
                content.OpenElement(25, "div");
                content.OpenElement(26, "label");
                content.AddAttribute(27, "class", "form-field-title");
                content.AddAttribute(28, "style", "padding-bottom: 0.6rem;");
                content.AddContent(29, langDictionary["Support Category:"]);
                content.AddContent(30, " ");
                content.AddMarkupContent(31, "<span style=\"Color:red;\">*</span>");
                content.CloseElement();
                content.OpenComponent<SfDropDownList<byte, SupportTicketCategoryStatusView>>(32);
                // The category list is read-only, so the category stays at Id 1 as set by
                // ShowAddnewDialogeBox.
                content.AddAttribute(33, "Readonly", true);
                content.AddAttribute(34, "AllowFiltering", true);
                content.AddAttribute(35, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
                content.AddAttribute(36, "Placeholder", langDictionary["Please Select Category From This List."]);
                content.AddAttribute(37, "DataSource", (IEnumerable<SupportTicketCategoryStatusView>)CategoryStatuses);
                content.AddAttribute(38, "Value", SupportTicket.SupportCategoryId);
                content.AddAttribute(39, "ValueChanged", EventCallback.Factory.Create<byte>(this, value => SupportTicket.SupportCategoryId = value));
                content.AddAttribute(40, "ValueExpression", (Expression<Func<byte>>)(() => SupportTicket.SupportCategoryId));
                content.AddAttribute(41, "ChildContent", (RenderFragment)(list =>
                {
                    list.OpenComponent<DropDownListFieldSettings>(0);
                    list.AddAttribute(1, "Value", "Id");
                    list.AddAttribute(2, "Text", "SupportCategoryName");
                    list.CloseComponent();
                    list.OpenComponent<DropDownListEvents<byte, SupportTicketCategoryStatusView>>(3);
                    list.AddAttribute(4, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<byte, SupportTicketCategoryStatusView>>(this, AssignCategory));
                    list.CloseComponent();
                    list.OpenComponent<DropDownListTemplates<SupportTicketCategoryStatusView>>(5);
                    list.AddAttribute(6, "ItemTemplate", (RenderFragment<SupportTicketCategoryStatusView>)(category => item =>
                        item.AddContent(0, _languageHelper.IsRTL ? category.ForeignSupportCategoryName : category.SupportCategoryName)));
                    list.AddAttribute(7, "ValueTemplate", (RenderFragment<SupportTicketCategoryStatusView>)(category => item =>
                        item.AddContent(0, _languageHelper.IsRTL ? category.ForeignSupportCategoryName : category.SupportCategoryName)));
                    list.CloseComponent();
                    list.OpenComponent<DropDownListFieldSettings>(8);
                    list.AddAttribute(9, "Text", "Id");
                    list.AddAttribute(10, "Value", "Id");
                    list.CloseComponent();
                }));
                content.CloseComponent();
                content.CloseElement();

                content.OpenElement(42, "div");
                content.OpenElement(43, "label");
                content.AddAttribute(44, "class", "form-field-title");
                content.AddAttribute(45, "style", "padding-bottom: 0.6rem;");
                content.AddContent(46, langDictionary["Type"]);
                content.AddContent(47, ": ");
                content.AddMarkupContent(48, "<span style=\"Color:red;\">*</span>");
                content.CloseElement();
                content.OpenComponent<SfDropDownList<byte, SupportTicketTypeView>>(49);
                content.AddAttribute(50, "AllowFiltering", true);
                content.AddAttribute(51, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
                content.AddAttribute(52, "Placeholder", langDictionary["Please Select Type From This List"]);
                content.AddAttribute(53, "DataSource", (IEnumerable<SupportTicketTypeView>)TypeStatuses);
                // SupportTypeId starts at 0, which no list entry is assumed to use, so the list
                // shows its placeholder until a type is picked.
                content.AddAttribute(54, "Value", SupportTicket.SupportTypeId);
                content.AddAttribute(55, "ValueChanged", EventCallback.Factory.Create<byte>(this, value => SupportTicket.SupportTypeId = value));
                content.AddAttribute(56, "ValueExpression", (Expression<Func<byte>>)(() => SupportTicket.SupportTypeId));
                content.AddAttribute(57, "ChildContent", (RenderFragment)(list =>
                {
                    list.OpenComponent<DropDownListFieldSettings>(0);
                    list.AddAttribute(1, "Value", "Id");
                    list.AddAttribute(2, "Text", "TicketTypeName");
                    list.CloseComponent();
                    list.OpenComponent<DropDownListEvents<byte, SupportTicketTypeView>>(3);
                    list.AddAttribute(4, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<byte, SupportTicketTypeView>>(this, AssignType));
                    list.CloseComponent();
                    list.OpenComponent<DropDownListTemplates<SupportTicketTypeView>>(5);
                    list.AddAttribute(6, "ItemTemplate", (RenderFragment<SupportTicketTypeView>)(type => item =>
                        item.AddContent(0, _languageHelper.IsRTL ? type.ForeignTicketTypeName : type.TicketTypeName)));
                    list.AddAttribute(7, "ValueTemplate", (RenderFragment<SupportTicketTypeView>)(type => item =>
                        item.AddContent(0, _languageHelper.IsRTL ? type.ForeignTicketTypeName : type.TicketTypeName)));
                    list.CloseComponent();
                    list.OpenComponent<DropDownListFieldSettings>(8);
                    list.AddAttribute(9, "Text", "Id");
                    list.AddAttribute(10, "Value", "Id");
                    list.CloseComponent();
                }));
                content.CloseComponent();
                content.CloseElement();

                content.OpenElement(58, "div");
                content.OpenElement(59, "label");
                content.AddAttribute(60, "class", "form-field-title");
                content.AddContent(61, langDictionary["Subject"]);
                content.AddContent(62, ": ");
                content.AddMarkupContent(63, "<span style=\"Color:red;\">*</span>");
                content.CloseElement();
                content.OpenComponent<SfTextBox>(64);
                content.AddAttribute(65, "Placeholder", langDictionary["Please Write Support Subject"]);
                content.AddAttribute(66, "Readonly", false);
                content.AddAttribute(67, "Value", SupportTicket.Subject);
                // Subject is bound through ValueChanged, so the value reaches SupportTicket on the
                // text box's change event rather than per keystroke.
                content.AddAttribute(68, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SupportTicket.Subject = value));
                content.AddAttribute(69, "ValueExpression", (Expression<Func<string>>)(() => SupportTicket.Subject));
                content.CloseComponent();
                content.CloseElement();

                content.OpenElement(70, "div");
                content.OpenElement(71, "label");
                content.AddAttribute(72, "class", "form-field-title");
                content.AddAttribute(73, "style", "padding-bottom: 0.6rem;");
                content.AddContent(74, langDictionary["Priority"]);
                content.AddContent(75, ": ");
                content.AddMarkupContent(76, "<span style=\"Color:red;\">*</span>");
                content.CloseElement();
                content.OpenComponent<SfDropDownList<byte, SupportTicketPriorityStatusView>>(77);
                content.AddAttribute(78, "AllowFiltering", true);
                content.AddAttribute(79, "FilterType", Syncfusion.Blazor.DropDowns.FilterType.Contains);
                content.AddAttribute(80, "Placeholder", langDictionary["Please Select Priority From This List."]);
                content.AddAttribute(81, "DataSource", (IEnumerable<SupportTicketPriorityStatusView>)PriorityStatuses);
                content.AddAttribute(82, "Value", SupportTicket.SupportpriorityId);
                content.AddAttribute(83, "ValueChanged", EventCallback.Factory.Create<byte>(this, value => SupportTicket.SupportpriorityId = value));
                content.AddAttribute(84, "ValueExpression", (Expression<Func<byte>>)(() => SupportTicket.SupportpriorityId));
                content.AddAttribute(85, "ChildContent", (RenderFragment)(list =>
                {
                    list.OpenComponent<DropDownListFieldSettings>(0);
                    list.AddAttribute(1, "Value", "Id");
                    list.AddAttribute(2, "Text", "TicketTypeName");
                    list.CloseComponent();
                    list.OpenComponent<DropDownListEvents<byte, SupportTicketPriorityStatusView>>(3);
                    list.AddAttribute(4, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<byte, SupportTicketPriorityStatusView>>(this, AssignPriority));
                    list.CloseComponent();
                    list.OpenComponent<DropDownListTemplates<SupportTicketPriorityStatusView>>(5);
                    list.AddAttribute(6, "ItemTemplate", (RenderFragment<SupportTicketPriorityStatusView>)(priority => item =>
                        item.AddContent(0, _languageHelper.IsRTL ? priority.ForeignPriorityName : priority.PriorityName)));
                    list.AddAttribute(7, "ValueTemplate", (RenderFragment<SupportTicketPriorityStatusView>)(priority => item =>
                        item.AddContent(0, _languageHelper.IsRTL ? priority.ForeignPriorityName : priority.PriorityName)));
                    list.CloseComponent();
                    list.OpenComponent<DropDownListFieldSettings>(8);
                    list.AddAttribute(9, "Text", "Id");
                    list.AddAttribute(10, "Value", "Id");
                    list.CloseComponent();
                }));
                content.CloseComponent();
                content.CloseElement();

                content.OpenElement(86, "div");
                content.OpenElement(87, "label");
                content.AddAttribute(88, "class", "form-field-title");
                content.AddContent(89, langDictionary["Description"]);
                content.AddContent(90, ":");
                content.CloseElement();
                content.OpenComponent<SfTextBox>(91);
                content.AddAttribute(92, "Placeholder", langDictionary["Please Write Description Here"]);
                content.AddAttribute(93, "Readonly", false);
                content.AddAttribute(94, "Multiline", true);
                content.AddAttribute(95, "Value", SupportTicket.Description);
                content.AddAttribute(96, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SupportTicket.Description = value));
                content.AddAttribute(97, "ValueExpression", (Expression<Func<string>>)(() => SupportTicket.Description));
                content.CloseComponent();
                content.CloseElement();

                content.OpenElement(98, "label");
                content.AddAttribute(99, "class", "form-field-title");
                content.AddContent(100, langDictionary["Please attach any necessary attachments after submitting this form, if applicable."]);
                content.CloseElement();
            }
            else
            {
                content.OpenElement(101, "div");
                content.OpenElement(102, "label");
                content.AddAttribute(103, "class", "form-field-title");
                content.AddContent(104, langDictionary["Please Upload Attachment (If Any)"]);
                content.AddContent(105, ":");
                content.CloseElement();
                // Uploads start as soon as a file is chosen, one file at a time, and only image
                // extensions are accepted.
                content.OpenComponent<SfUploader>(106);
                content.AddAttribute(107, "ID", "image");
                content.AddAttribute(108, "AutoUpload", true);
                // Each extension appears both with and without the leading dot.
                content.AddAttribute(109, "AllowedExtensions", ".gif, gif, .jpg, jpg, .jpeg, jpeg, .png, png");
                content.AddAttribute(110, "AllowMultiple", false);
                content.AddAttribute(111, "ChildContent", (RenderFragment)(uploader =>
                {
                    uploader.OpenComponent<UploaderAsyncSettings>(0);
                    // UrlSave at this point holds the ticket id set by SaveTicket, so uploaded
                    // files go to the ticket just created.
                    uploader.AddAttribute(1, "SaveUrl", UrlSave);
                    // Files are sent in chunks of 500000.
                    uploader.AddAttribute(2, "ChunkSize", 500000d);
                    uploader.CloseComponent();
                    uploader.OpenComponent<UploaderEvents>(3);
                    // On success, SuccessHandler closes the dialog path; OnFileSelect adds the
                    // ticket id to the form data before each upload.
                    uploader.AddAttribute(4, "Success", EventCallback.Factory.Create<SuccessEventArgs>(this, SuccessHandler));
                    uploader.AddAttribute(5, "FileSelected", EventCallback.Factory.Create<SelectedEventArgs>(this, OnFileSelect));
                    uploader.CloseComponent();
                }));
                content.CloseComponent();
                content.CloseElement();
            }

            content.CloseElement();
        }

        /// <summary>
        /// Renders the footer buttons for the current step: Submit and Cancel on the form, and Skip
        /// Attachment on the upload step.
        /// </summary>
        private void RenderCreateTicketFooter(RenderTreeBuilder footer)
        {
            footer.OpenElement(0, "div");
            footer.AddAttribute(1, "class", "d-flex gap-3");
            // row-reverse places the first-added button, Submit, at the far end of the row.
            footer.AddAttribute(2, "style", "flex-direction: row-reverse;");
            // The Cancel button goes through HandleClose; on the form step no ticket exists yet,
            // so that only hides and resets the dialog.
            if (!ShowAttachmentStep)
            {
                footer.OpenComponent<MdButton>(3);
                footer.AddAttribute(4, "OnClick", EventCallback.Factory.Create(this, SaveTicket));
                footer.AddAttribute(5, "FontSize", 1.7);
                footer.AddAttribute(6, "IconClass", "fa-solid fa-save");
                footer.AddAttribute(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, langDictionary["Submit"])));
                footer.CloseComponent();

                footer.OpenComponent<MdButton>(8);
                footer.AddAttribute(9, "OnClick", EventCallback.Factory.Create(this, HandleClose));
                footer.AddAttribute(10, "FontSize", 1.7);
                footer.AddAttribute(11, "IconClass", "fa-solid fa-times");
                footer.AddAttribute(12, "IsWhite", true);
                footer.AddAttribute(13, "ChildContent", (RenderFragment)(text => text.AddContent(0, langDictionary["Cancel"])));
                footer.CloseComponent();
            }
            else
            {
                footer.OpenComponent<MdButton>(14);
                // Skipping ends the flow without an upload and shows the reference number of the
                // saved ticket.
                footer.AddAttribute(15, "OnClick", EventCallback.Factory.Create(this, SkipAttachment));
                footer.AddAttribute(16, "FontSize", 1.7);
                footer.AddAttribute(17, "IconClass", "fa-solid fa-fast-forward");
                footer.AddAttribute(18, "IsWhite", true);
                footer.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(0, langDictionary["Skip Attachment"])));
                footer.CloseComponent();
            }
            footer.CloseElement();
        }
    }
}
