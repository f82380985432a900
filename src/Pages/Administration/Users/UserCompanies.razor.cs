/*
 * Blazor page that lists the companies assigned to one user, with each company's locations in an
 * expandable row, and lets a permitted user add or remove companies and locations and pick the
 * main company and default location. The render tree is built by hand: the Perm component supplies
 * a permission dictionary, which is passed down to every renderer so the "ADD" and "DELETE" keys
 * decide which controls appear. OnParametersSetAsync loads Companies from CompanyService whenever
 * userId changes. Each action handler calls a service, patches the in-memory data, calls
 * UpdateGrid to reload Companies and refresh the grid, and then shows a toast. Two flags control
 * two search-and-add modals, and the location modal reads SelectedCompany, which must be set
 * before that modal opens.
 */
using Blazored.Toast.Services;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;

using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Settings;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.UIComponents.Models;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

using SoldaRa.Shared.ViewModels;
using Action = System.Action;

namespace GaldaTra.Common.Pages.Administration.Users
{
    /// <summary>
    /// Only authenticated users can open this page, and it renders inside the UserDetails layout;
    /// the int route constraint means only numeric ids match, so userId is always a parsed integer.
    /// </summary>
    [Authorize]
    [Route("/USRM/User/{userId:int}/Companies")]
    [Layout(typeof(UserDetails))]
    public class UserCompanies : ComponentBase
    {
        [Inject]
        public CompanyService CompaniesService { get; set; }

        [Inject]
        public LocationsService locationsService { get; set; }

        [Inject]
        public UserLocationAccessService locService { get; set; }

        [Inject]
        public AuthService authService { get; set; }

        [Inject]
        public IToastService toastService { get; set; }

        [Inject]
        public DictionaryService dictionaryService { get; set; }

        [Parameter]
        public int userId { get; set; }

        /// <summary>
        /// The userId whose companies are currently loaded. It starts at 0, so a route id of 0
        /// matches it on the first pass and nothing is loaded.
        /// </summary>
        public int PrevId { get; set; }

        /// <summary>
        /// Data source for the grid. UpdateGrid replaces it with a new list, while the add, delete
        /// and change handlers also edit it or its items in place.
        /// </summary>
        public List<UserCompanyView> Companies { get; set; } = new List<UserCompanyView>();

        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// The grid instance used for Refresh. It is replaced by the component reference captured
        /// at sequence 109 each time the grid renders.
        /// </summary>
        public SfGrid<UserCompanyView> Grid { get; set; } = new SfGrid<UserCompanyView>();

        /// <summary>
        /// The company whose "Add New Location" button was clicked last. GetLocations and
        /// HandleAddLocationConfirmed read it, and it stays null until that first click.
        /// </summary>
        public UserCompanyView SelectedCompany { get; set; }

        public int pageSize { get; set; } = 10;
        /// <summary>
        /// When true, RenderContent shows the company search modal.
        /// </summary>
        public bool AddModule { get; set; }

        /// <summary>
        /// When true, RenderContent shows the location search modal.
        /// </summary>
        public bool AddLocation { get; set; }

        /// <summary>
        /// One error text shared by both modals. Either confirm handler's catch sets it, and only
        /// HandleCancelAddition clears it.
        /// </summary>
        public string AddModuleErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Screen number passed to both dictionary calls; Translate needs
        /// PrepareScreenDictionaryAsync to have run for the same number.
        /// </summary>
        public int ScreenCode { get; set; } = 8;

        /// <summary>
        /// Looks up the label for an English key phrase in the dictionary prepared for ScreenCode.
        /// </summary>
        public string Translate(string key)
        {
            return dictionaryService.GetDictionaryValue(key, ScreenCode);
        }

        /// <summary>
        /// Blazor runs this before the first OnParametersSetAsync, so the dictionary is prepared
        /// before any rendering calls Translate.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
        }

        /// <summary>
        /// Blazor calls this on every parameter update, including each parent re-render, so the
        /// PrevId check limits reloads to a real change of userId. For example, moving from user 5
        /// to user 7 reloads once, and a re-render for user 7 does nothing.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                if (userId == PrevId) return;
                PrevId = userId;
                Companies = (await CompaniesService.GetUserCompanies(userId)).ToList();
            }
            catch (Exception ex)
            {
                // The exception is rethrown unchanged, so a load failure reaches the Blazor error
                // handling.
                throw;
            }
        }

        /// <summary>
        /// Reloads the whole list from the service, so local edits made by callers are replaced by
        /// the stored state. The Refresh call is wrapped in a try and its failures are dropped. A
        /// failure in GetUserCompanies is outside that try and reaches the caller.
        /// </summary>
        public async Task UpdateGrid()
        {
            Companies = (await CompaniesService.GetUserCompanies(userId)).ToList();
            try
            {
                await Grid.Refresh();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Items provider for the company modal. It returns one page of all companies, using the
        /// paging and search settings the modal supplies.
        /// </summary>
        public async Task<PagedList<CompaniesView>> GetModules(PaginationParams paginationParams)
        {
            try
            {
                return await CompaniesService.GetCompaniesV2(paginationParams);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Only raises the flag. Blazor re-renders after the event callback, and the modal then
        /// appears.
        /// </summary>
        public async Task HandleAddClicked()
        {
            AddModule = true;
        }

        /// <summary>
        /// Receives the companies chosen in the modal. The modal is limited to one item, so only
        /// the first is used. An empty or null selection throws a translated message into the
        /// catch, which stores it in AddModuleErrorMessage and leaves AddModule true, so the modal
        /// stays open and shows the error.
        /// </summary>
        public async Task HandleAddConfirmed(List<CompaniesView> SelectedLocation)
        {
            try
            {
                if (SelectedLocation == null || SelectedLocation.Count == 0)
                    throw new Exception(Translate("No Company Has Been Selected"));
                // Builds the link record from the first selected company and the page's userId.
                UserCompanyView RequestDto = SelectedLocation.Select(v => new UserCompanyView { UserId = userId, CompanyId = v.Id, CompanyName = v.CompanyName }).First();
                // The service call comes before the local add, so if it throws, the list is not
                // changed and the modal stays open with the error.
                await CompaniesService.AddUserCompany(RequestDto);
                Companies.Add(RequestDto);
                AddModule = false;
                try
                {
                    // Errors from the reload are dropped here, so the success toast still appears
                    // once the add call has succeeded.
                    await UpdateGrid();
                }
                catch (Exception Ex)
                {
                }
                toastService.ShowSuccess(Translate("Changes has been Saved Successfully"));
            }
            catch (Exception ex)
            {
                AddModuleErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Closes the company modal and clears the shared error so it does not show the next time a
        /// modal opens.
        /// </summary>
        public void HandleCancelAddition()
        {
            AddModule = false;
            AddModuleErrorMessage = "";
        }

        /// <summary>
        /// Has no outer try, so an exception from DeleteUserCompany leaves the handler before the
        /// list edit or the toast. Remove uses reference equality on the row object passed in from
        /// the grid.
        /// </summary>
        public async Task HandleDeleteConfirmed(UserCompanyView CompanyToDelete)
        {
            await CompaniesService.DeleteUserCompany(CompanyToDelete);
            Companies.Remove(CompanyToDelete);
            try
            {
                await UpdateGrid();
            }
            catch (Exception ex)
            {
            }
            toastService.ShowSuccess(Translate("Company has been Removed Successfully"));
        }

        /// <summary>
        /// Moves the main flag in memory: the current main record is cleared and the chosen one is
        /// set. Only the chosen record is sent to the service, and UpdateGrid then reloads the
        /// list. The checkbox is disabled on the current main row, so this is reached only from a
        /// non-main row.
        /// </summary>
        public async Task ChangeMainCompany(UserCompanyView userCompany)
        {
            var currentMain = Companies.FirstOrDefault(v => v.MainCompany);
            if (currentMain != null)
                currentMain.MainCompany = false;
            userCompany.MainCompany = true;
            await CompaniesService.ChangeMainCompany(userCompany);
            try
            {
                await UpdateGrid();
            }
            catch (Exception ex)
            {
            }
            toastService.ShowSuccess(Translate("Main Company has been Changed Successfully"));
        }

        /// <summary>
        /// The SelectedCompany parameter here is the company of the clicked row, not the page
        /// property of the same name. The old default, if one exists, is cleared and saved first,
        /// then the new one is marked and saved, using two separate UpdateDefaultLocation calls.
        /// </summary>
        public async Task ChangeMainLocation(UserCompanyView SelectedCompany, UserLocationAccessView location)
        {
            var Current = SelectedCompany.locations.Where(v => v.IsDefault).FirstOrDefault();
            if (Current != null)
            {
                Current.IsDefault = false;
                await locService.UpdateDefaultLocation(Current);
            }
            location.IsDefault = true;
            await locService.UpdateDefaultLocation(location);
            try
            {
                await UpdateGrid();
            }
            catch (Exception ex)
            {
            }
            toastService.ShowSuccess(Translate("Main Company has been Changed Successfully"));
        }

        /// <summary>
        /// Items provider for the location modal, scoped to SelectedCompany.CompanyId. The modal
        /// only renders after HanldeAddLocationClicked has set that property.
        /// </summary>
        public async Task<PagedList<LocationsView>> GetLocations(PaginationParams paginationParams)
        {
            try
            {
                return await locationsService.GetCompanyLocationsV2(SelectedCompany.CompanyId, paginationParams);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// A null location returns before any service call. Otherwise the location is removed from
        /// the given company's own list after the service call succeeds.
        /// </summary>
        public async Task HandleLocationDeleteConfirmed(UserCompanyView SelectedCompany, UserLocationAccessView LocationToDelete)
        {
            if (LocationToDelete == null) return;
            await locService.DeleteUserLocatioin(LocationToDelete);
            SelectedCompany.locations.Remove(LocationToDelete);
            try
            {
                await UpdateGrid();
            }
            catch (Exception ex)
            {
            }
            toastService.ShowSuccess(Translate("Changes has been Saved Successfully"));
        }

        /// <summary>
        /// Sets SelectedCompany before raising AddLocation, because the modal's items provider and
        /// the confirm handler read it.
        /// </summary>
        public void HanldeAddLocationClicked(UserCompanyView userCompany)
        {
            SelectedCompany = userCompany;
            AddLocation = true;
        }

        /// <summary>
        /// No MaxItems is passed to the location modal, but only the first selection is used. An
        /// empty list makes First throw, and the catch turns that into AddModuleErrorMessage with
        /// the modal left open.
        /// </summary>
        public async Task HandleAddLocationConfirmed(List<LocationsView> location)
        {
            try
            {
                UserLocationAccessView userLoc = location.Select(v => new UserLocationAccessView
                {
                    Id = v.Id,
                    LocationId = v.Id,
                    UserId = userId,
                    LocationName = v.LocationName
                }).First();
                // The first location added to a company becomes its default. For example, a
                // company with 0 locations gets IsDefault = true on the new one, and a company
                // with 2 locations gets false.
                if (SelectedCompany.locations.Count == 0)
                    userLoc.IsDefault = true;

                await locService.AddUserLocatioin(userLoc);
                SelectedCompany.locations.Add(userLoc);
                AddLocation = false;
                try
                {
                    await UpdateGrid();
                }
                catch (Exception ex)
                {
                }
                toastService.ShowSuccess(Translate("Changes has been Saved Successfully"));
            }
            catch (Exception ex)
            {
                AddModuleErrorMessage = ex.Message;
            }
        }

        /// <summary>
        /// Sequence numbers are fixed constants, unique across every branch, so the diff can match
        /// frames between renders. Changing or reusing one changes how the renderer pairs old and
        /// new content. Perm gets the screen code "USRC" and a ChildContent that takes the
        /// permission dictionary, and the two style blocks follow it at sequences 127 to 129.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Perm>(0);
            builder.AddComponentParameter(1, "ScreenCode", "USRC");
            // Perm calls this fragment with its permission dictionary, which is then passed to
            // RenderContent and from there to every nested renderer.
            builder.AddAttribute(2, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content => RenderContent(content, perms)));
            builder.CloseComponent();
            builder.AddMarkupContent(127, "\n\n    ");
            // Page styles: a gradient on the detail indent cell of the row after the selected grid
            // row, and the fixed-layout bordered look of the location table.
            builder.AddMarkupContent(128, "<style>\n\n        .e-grid [aria-selected] + tr .e-detailindentcell {\n            background: linear-gradient(to bottom right, #000428, #cbb4d4);\n        }\n\n        .location-table {\n            border: 1px solid #ccc;\n            border-collapse: collapse;\n            margin: 0;\n            padding: 0;\n            width: 100%;\n            table-layout: fixed;\n        }\n\n            .location-table tr {\n                background-color: #f8f8f8;\n                border: 1px solid #ddd;\n                padding: .35em;\n            }\n\n            .location-table th,\n            .location-table td {\n                padding: .625em;\n                text-align: center;\n                font-size: calc(1rem + 0.34vw);\n            }\n\n            .location-table th {\n                font-size: 1em;\n                letter-spacing: .1em;\n                text-transform: unset;\n                background: #e8e8e8;\n            }\n\n    </style>\n\n    ");
            // At widths of 600px or less, each location row becomes a stacked block, the header
            // row is hidden visually, and each cell prints its data-label attribute as a bold
            // label on the left. The data-label values set in RenderCompanyDetail feed these
            // labels.
            builder.AddMarkupContent(129, "<style media=\"only screen and (max-width: 600px) \">\n        .location-table {\n            border: 0;\n        }\n\n            .location-table thead {\n                border: none;\n                clip: rect(0 0 0 0);\n                height: 1px;\n                margin: -1px;\n                overflow: hidden;\n                padding: 0;\n                position: absolute;\n                width: 1px;\n            }\n\n            .location-table tr {\n                border-bottom: 3px solid #ddd;\n                display: block;\n                margin-bottom: .625em;\n            }\n\n            .location-table td {\n                border-bottom: 1px solid #ddd;\n                display: block;\n                font-size: .8em;\n                text-align: right;\n            }\n\n                .location-table td::before {\n                    content: attr(data-label);\n                    float: left;\n                    font-weight: bold;\n                    text-transform: uppercase;\n                }\n\n                .location-table td:last-child {\n                    border-bottom: 0;\n                }\n\n    </style>");
        }

        /// <summary>
        /// Renders the "Add Company" button only when perms has an "ADD" key. It always renders the
        /// grid, and renders each modal only while its flag is true.
        /// </summary>
        private void RenderContent(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            if (perms.ContainsKey("ADD"))
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "d-flex flex-row gap-3 flex-wrap justify-content-end");
                builder.AddAttribute(5, "style", "margin: 10px 0;");
                builder.OpenComponent<MdButton>(6);
                builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(HandleAddClicked)));
                builder.AddAttribute(8, "ChildContent", (RenderFragment)(button =>
                {
                    button.AddMarkupContent(9, "<i class=\"fa-solid fa-plus\"></i> ");
                    button.AddContent(10, Translate("Add Company"));
                }));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenComponent<SfGrid<UserCompanyView>>(11);
            // Binds the current Companies list. When UpdateGrid assigns a new list, the next
            // render passes it to the grid as a changed parameter.
            builder.AddComponentParameter(12, "DataSource", (IEnumerable<UserCompanyView>)Companies);
            builder.AddComponentParameter(13, "AllowPaging", true);
            builder.AddComponentParameter(14, "AllowTextWrap", true);
            builder.AddComponentParameter(15, "EnableAdaptiveUI", true);
            builder.AddComponentParameter(16, "AdaptiveUIMode", AdaptiveMode.Mobile);
            builder.AddComponentParameter(17, "RowRenderingMode", RowDirection.Vertical);
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(grid => RenderGridContent(grid, perms)));
            // Captures the rendered grid so UpdateGrid can call Refresh on the live instance
            // rather than the one created by the initializer.
            builder.AddComponentReferenceCapture(109, value => Grid = (SfGrid<UserCompanyView>)value);
            builder.CloseComponent();

            if (AddModule)
            {
                builder.OpenComponent<SearchAndAddModal<CompaniesView>>(110);
                builder.AddComponentParameter(111, "PrimaryField", "Id");
                builder.AddComponentParameter(112, "HandleCancelClicked", EventCallback.Factory.Create(this, new Action(HandleCancelAddition)));
                builder.AddComponentParameter(113, "ItemsProvider", new Func<PaginationParams, Task<PagedList<CompaniesView>>>(GetModules));
                // Passed on every render, so an error set in HandleAddConfirmed appears once the
                // handler finishes and the page re-renders.
                builder.AddComponentParameter(114, "ErrorMessage", AddModuleErrorMessage);
                builder.AddComponentParameter(115, "ConfirmAdd", EventCallback.Factory.Create<List<CompaniesView>>(this, new Func<List<CompaniesView>, Task>(HandleAddConfirmed)));
                // Limits the company pick to one item, which matches HandleAddConfirmed using only
                // the first selection.
                builder.AddComponentParameter(116, "MaxItems", (int?)1);
                builder.AddAttribute(117, "Item", (RenderFragment<CompaniesView>)(company => item => item.AddContent(118, company.CompanyName)));
                builder.CloseComponent();
            }

            if (AddLocation)
            {
                builder.OpenComponent<SearchAndAddModal<LocationsView>>(119);
                builder.AddComponentParameter(120, "PrimaryField", "Id");
                // Cancelling the location modal only hides it and leaves AddModuleErrorMessage as
                // it was.
                builder.AddComponentParameter(121, "HandleCancelClicked", EventCallback.Factory.Create(this, new Action(() => { AddLocation = false; })));
                builder.AddComponentParameter(122, "ItemsProvider", new Func<PaginationParams, Task<PagedList<LocationsView>>>(GetLocations));
                builder.AddComponentParameter(123, "ErrorMessage", AddModuleErrorMessage);
                builder.AddComponentParameter(124, "ConfirmAdd", EventCallback.Factory.Create<List<LocationsView>>(this, new Func<List<LocationsView>, Task>(HandleAddLocationConfirmed)));
                builder.AddAttribute(125, "Item", (RenderFragment<LocationsView>)(loc => item => item.AddContent(126, loc.LocationName)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Fills the grid with page size options ("All" among them), the per-company detail
        /// template and the column set, passing perms on to the detail and column renderers.
        /// </summary>
        private void RenderGridContent(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenComponent<GridPageSettings>(19);
            builder.AddComponentParameter(20, "PageSizes", new string[] { "10", "20", "50", "70", "90", "All" });
            builder.AddComponentParameter(21, "PageSize", pageSize);
            builder.CloseComponent();
            builder.AddMarkupContent(22, "\n\n        ");
            builder.OpenComponent<GridTemplates>(23);
            // The grid hands the row as an object. A value that is not a UserCompanyView becomes
            // null, and RenderCompanyDetail then renders nothing.
            builder.AddAttribute(24, "DetailTemplate", (RenderFragment<object>)(context => detail => RenderCompanyDetail(detail, context as UserCompanyView, perms)));
            builder.CloseComponent();
            builder.AddMarkupContent(76, "\n\n        ");
            builder.OpenComponent<GridColumns>(77);
            builder.AddAttribute(78, "ChildContent", (RenderFragment)(columns => RenderColumns(columns, perms)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Detail area for one company: an "Add New Location" button when "ADD" is granted, and a
        /// location table only when the company has at least one location. A null or empty
        /// locations list shows the button alone.
        /// </summary>
        private void RenderCompanyDetail(RenderTreeBuilder builder, UserCompanyView record, Dictionary<string, string> perms)
        {
            if (record == null) return;

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "d-flex flex-row flex-wrap justify-content-end gap-3");
            if (perms.ContainsKey("ADD"))
            {
                builder.OpenComponent<MdButton>(27);
                builder.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create(this, new Action(() => HanldeAddLocationClicked(record))));
                builder.AddComponentParameter(29, "Width", "16rem");
                builder.AddComponentParameter(30, "IconClass", "fa-solid fa-plus");
                builder.AddAttribute(31, "ChildContent", (RenderFragment)(button => button.AddContent(32, Translate("Add New Location"))));
                builder.CloseComponent();
            }
            if (record.locations != null && record.locations.Count > 0)
            {
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "d-flex gap-3");
                builder.OpenElement(35, "table");
                builder.AddAttribute(36, "class", "location-table");

                builder.OpenElement(37, "thead");
                builder.OpenElement(38, "tr");
                builder.OpenElement(39, "th");
                builder.AddAttribute(40, "scope", "col");
                builder.AddContent(41, Translate("Main Location"));
                builder.CloseElement();
                builder.AddMarkupContent(42, "\n                                                ");
                builder.OpenElement(43, "th");
                builder.AddAttribute(44, "scope", "col");
                builder.AddContent(45, Translate("Location Name"));
                builder.CloseElement();
                // The Manage header depends only on "DELETE", while each row's Manage cell also
                // requires a non-default location, so the default row has one cell fewer.
                if (perms.ContainsKey("DELETE"))
                {
                    builder.OpenElement(46, "th");
                    builder.AddAttribute(47, "scope", "col");
                    builder.AddContent(48, Translate("Manage"));
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(49, "\n                                        ");

                builder.OpenElement(50, "tbody");
                // A C# foreach gives each pass its own location variable, so each row's checkbox
                // and delete lambdas bind to that row's location.
                foreach (var location in record.locations)
                {
                    builder.OpenElement(51, "tr");
                    builder.OpenElement(52, "td");
                    builder.AddAttribute(53, "data-label", Translate("Main Location"));
                    builder.OpenElement(54, "div");
                    builder.AddAttribute(55, "class", "d-flex justify-content-center gap-3");
                    builder.OpenComponent<SfCheckBox<bool>>(56);
                    // The default location's checkbox is both checked and disabled, so only a
                    // non-default row can trigger ChangeMainLocation.
                    builder.AddComponentParameter(57, "Checked", location.IsDefault);
                    builder.AddAttribute(58, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => ChangeMainLocation(record, location))));
                    builder.AddComponentParameter(59, "Disabled", location.IsDefault);
                    builder.CloseComponent();
                    builder.AddMarkupContent(60, "\n                                                            ");
                    // Shows a translated YES or NO after the checkbox, with a leading space as a
                    // separator.
                    builder.AddContent(61, location.IsDefault ? " " + Translate("YES") : " " + Translate("NO"));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(62, "\n                                                    ");
                    builder.OpenElement(63, "td");
                    builder.AddAttribute(64, "data-label", Translate("Location Name"));
                    builder.AddContent(65, location.LocationName);
                    builder.CloseElement();
                    // The default location never gets a delete button, so a company cannot lose
                    // its default location through this table.
                    if (perms.ContainsKey("DELETE") && !location.IsDefault)
                    {
                        builder.OpenElement(66, "td");
                        builder.AddAttribute(67, "data-label", Translate("Manage"));
                        builder.OpenElement(68, "div");
                        builder.AddAttribute(69, "class", "d-flex justify-content-center gap-3");
                        if (!location.IsDefault && perms.ContainsKey("DELETE"))
                        {
                            builder.OpenComponent<MdButton>(70);
                            builder.AddComponentParameter(71, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(() => HandleLocationDeleteConfirmed(record, location))));
                            builder.AddComponentParameter(72, "Color", MdButton.Colors.Red);
                            builder.AddComponentParameter(73, "IconClass", "fa-solid fa-trash");
                            builder.AddAttribute(74, "ChildContent", (RenderFragment)(button => button.AddContent(75, Translate("Delete Location"))));
                            builder.CloseComponent();
                        }
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the main company checkbox column and the company name column. The Manage column
        /// appears only with "DELETE" and at least two companies; for example, a user with one
        /// company sees no delete column at all.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder, Dictionary<string, string> perms)
        {
            builder.OpenComponent<GridColumn>(79);
            builder.AddComponentParameter(80, "Field", "MainCompany");
            builder.AddComponentParameter(81, "HeaderText", Translate("Main Company"));
            builder.AddComponentParameter(82, "Width", "150");
            builder.AddAttribute(83, "Template", (RenderFragment<object>)(context => cell => RenderMainCompanyCell(cell, context as UserCompanyView)));
            builder.CloseComponent();
            builder.AddMarkupContent(92, "\n\n            ");

            builder.OpenComponent<GridColumn>(93);
            builder.AddComponentParameter(94, "Field", "CompanyName");
            builder.AddComponentParameter(95, "HeaderText", Translate("Company"));
            builder.CloseComponent();

            if (perms.ContainsKey("DELETE") && Companies.Count > 1)
            {
                builder.OpenComponent<GridColumn>(96);
                builder.AddComponentParameter(97, "HeaderText", Translate("Manage"));
                builder.AddComponentParameter(98, "Width", "200");
                builder.AddAttribute(99, "Template", (RenderFragment<object>)(context => cell => RenderManageCell(cell, context as UserCompanyView, perms)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Same pattern as the location checkbox: the main company is checked and disabled, and
        /// clicking any other row calls ChangeMainCompany for that row.
        /// </summary>
        private void RenderMainCompanyCell(RenderTreeBuilder builder, UserCompanyView record)
        {
            if (record == null) return;

            builder.OpenElement(84, "div");
            builder.AddAttribute(85, "class", "d-flex justify-content-center gap-3");
            builder.OpenComponent<SfCheckBox<bool>>(86);
            builder.AddComponentParameter(87, "Checked", record.MainCompany);
            builder.AddAttribute(88, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => ChangeMainCompany(record))));
            builder.AddComponentParameter(89, "Disabled", record.MainCompany);
            builder.CloseComponent();
            builder.AddMarkupContent(90, "\n                                ");
            builder.AddContent(91, record.MainCompany ? " " + Translate("YES") : " " + Translate("NO"));
            builder.CloseElement();
        }

        /// <summary>
        /// The delete button appears only on non-main rows, so the main company cannot be removed
        /// here. The button is given Confirm = true and calls HandleDeleteConfirmed for its own
        /// row.
        /// </summary>
        private void RenderManageCell(RenderTreeBuilder builder, UserCompanyView record, Dictionary<string, string> perms)
        {
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "d-flex justify-content-center gap-3");
            if (record != null && !record.MainCompany && perms.ContainsKey("DELETE"))
            {
                builder.OpenComponent<MdButton>(102);
                builder.AddComponentParameter(103, "Confirm", true);
                builder.AddComponentParameter(104, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(() => HandleDeleteConfirmed(record))));
                builder.AddComponentParameter(105, "Color", MdButton.Colors.Red);
                builder.AddComponentParameter(106, "IconClass", "fa-solid fa-trash");
                builder.AddAttribute(107, "ChildContent", (RenderFragment)(button => button.AddContent(108, Translate("Delete"))));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }
    }
}
