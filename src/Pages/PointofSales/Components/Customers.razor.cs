/*
 * Lists point-of-sale customers in a grid whose paging, sorting and filtering go through a Web API
 * endpoint, lets permitted users add or edit customers, and shows each customer's loyalty-points
 * history with a button that opens a transaction's invoice as a PDF. OnInitializedAsync loads a
 * policy batch size, the screen dictionary and the company currency, then sets IsRender so the
 * hand-built render tree can draw the page. That tree receives the permission dictionary from Perm
 * and uses it to decide which buttons to show. Grid buttons call openPtsHistory or EditCustomer.
 * History buttons call GetA4Invoice, which drives the progress dialog and then the PDF dialog
 * through shared fields. The add and edit child dialogs call ReloadList back after a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
	/// <summary>
	/// Beyond the Authorize attribute, access also passes through the Perm component in
	/// BuildRenderTree, which hands back the permission keys that gate the add and edit buttons.
	/// </summary>
	[Authorize]
	public class Customers : ComponentBase
	{
		#region Inject
		[Inject] public DictionaryService DictionaryService { get; set; }
		[Inject] public LanguageHelper _languageHelper { get; set; }
		[Inject] public ConcilReportService concilReportService { get; set; }
		[Inject] public PosInvoiceLookupService posInvoiceLookupService { get; set; }
		[Inject] public PolicySetupService PolicyService { get; set; }
		#endregion
		#region Win
		/// <summary>
		/// Only used to build the second breadcrumb link, so an empty value yields ".//Customers".
		/// </summary>
		[Parameter] public string Module { get; set; } = string.Empty;
		/// <summary>
		/// Passed unchanged to Perm, which resolves this screen's permissions from it.
		/// </summary>
		[Parameter] public string ScreenCode { get; set; } = "DBRHB";
		#endregion
		#region Reg
		/// <summary>
		/// Filled by the reference capture in RenderInvoiceDialog; GetA4Invoice opens the PDF
		/// dialog through it, so it is only usable after the first full render.
		/// </summary>
		private SfDialog Dialog;
		#endregion
		#region Vars
		/// <summary>
		/// PDF content handed to ViewPdfBase64; it is set only by a successful GetA4Invoice and
		/// otherwise keeps its previous value.
		/// </summary>
		public string InvoiceBase64 { get; set; } = string.Empty;
		/// <summary>
		/// Text shown by the spinner in the progress dialog; GetA4Invoice changes it between its
		/// two service calls.
		/// </summary>
		public string DialogContent { get; set; } = string.Empty;
		/// <summary>
		/// The customer grid's initial page size; OnInitializedAsync overwrites this default from
		/// the policy before the grid renders.
		/// </summary>
		public int pageSize { get; set; } = 5;
		/// <summary>
		/// Choices offered by the customer grid pager. Every entry except "All" must parse as an
		/// int, because AddPageSize runs int.Parse over them.
		/// </summary>
		public string[] pageSizes { get; set; } = { "20", "40", "60", "80", "100", "150", "All" };
		/// <summary>
		/// Initial page size of the points-history grid; it matches an entry in that grid's own
		/// page-size list.
		/// </summary>
		public int HistoryPageSize { get; set; } = 10;
		/// <summary>
		/// Bound two ways to both the progress dialog's Visible and the spinner's ShowSpinner, so
		/// one flag opens and closes the whole progress box.
		/// </summary>
		public bool ShowProgressBox { get; set; }
		/// <summary>
		/// Stays false until OnInitializedAsync finishes, and RenderPermittedContent draws nothing
		/// before then. This keeps templates that read CurrencyFormat or translated text from
		/// running before those are loaded. If initialization throws, the page stays empty.
		/// </summary>
		public bool IsRender { get; set; }
		/// <summary>
		/// Bound two ways to the points-history dialog, so closing it with its close icon resets
		/// this to false and the next openPtsHistory can open it again.
		/// </summary>
		public bool ShowPtsHistory { get; set; }
		/// <summary>
		/// Replaced by the grid instance captured in RenderCustomersGrid on each render; ReloadList
		/// refreshes whatever instance this holds.
		/// </summary>
		public SfGrid<PosCustomerView> CustomersGrid { get; set; } = new SfGrid<PosCustomerView>();
		/// <summary>
		/// Source for the points-history dialog's header text and grid rows; openPtsHistory sets it
		/// from the clicked row.
		/// </summary>
		public PosCustomerView SelectedCustomer { get; set; } = new PosCustomerView();
		/// <summary>
		/// Overwritten by the reference capture in RenderPermittedContent; EditCustomer calls
		/// through it.
		/// </summary>
		public EditExsistingCustomer EditComp { get; set; } = new EditExsistingCustomer();
		/// <summary>
		/// Overwritten by the reference capture in RenderPermittedContent; OpenAddDialog calls
		/// through it.
		/// </summary>
		public AddNewCustomer NewCustomerDialog { get; set; } = new AddNewCustomer();
		/// <summary>
		/// Set in OnInitializedAsync and read by the Net Amount template for its number format and
		/// currency name. It is null until then, which the IsRender guard keeps from reaching that
		/// template.
		/// </summary>
		public CompanyCurrencyView CurrencyFormat { get; set; }
		/// <summary>
		/// Dictionary screen key used by both PrepareScreenDictionaryAsync and every Translate
		/// call, so the two always look in the same dictionary.
		/// </summary>
		public int ScreenDicCode { get; set; } = 1332;
		#endregion
		#region Functions
		/// <summary>
		/// Looks the key up in this screen's dictionary; it depends on OnInitializedAsync having
		/// prepared that dictionary first.
		/// </summary>
		public string Translate(string key) => DictionaryService.GetDictionaryValue(key, ScreenDicCode);
		#endregion
		#region Loads
		/// <summary>
		/// The order of the steps matters: pageSize and pageSizes must be final, and the dictionary
		/// and currency loaded, before IsRender lets the page render.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			var policy = await PolicyService.getSinglePolicyV2(5);
			// A missing BatchSize falls back to 5, and fractions round up before the int cast, so
			// a batch size of 7.2 gives a page size of 8.
			pageSize = (int)Math.Ceiling(policy.BatchSize ?? 5);
			// Makes sure the policy page size appears in the pager's list, so the grid's current
			// size is one of the choices offered.
			AddPageSize($"{pageSize}");
			await DictionaryService.PrepareScreenDictionaryAsync(ScreenDicCode);
			CurrencyFormat = await concilReportService.GetCompanyCurrrency();
			IsRender = true;
		}
		#endregion
		#region Functions
		/// <summary>
		/// Inserts a numeric size into pageSizes in ascending order and keeps "All" last; a size
		/// already present leaves the array unchanged. With the default list, "25" gives 20, 25,
		/// 40, 60, 80, 100, 150, All, and "5" gives 5, 20, 40, and so on up to All.
		/// </summary>
		public void AddPageSize(string newSize)
		{
			// The check compares strings, so "05" is not treated as a duplicate of "5".
			if (!pageSizes.Contains(newSize))
			{
				// "All" is removed before parsing because int.Parse would throw on it. Sorting is
				// done on the parsed numbers, so "100" sorts after "80" and not before it as plain
				// text would.
				var list = pageSizes.Where(x => x != "All")
				                    .Concat(new[] { newSize })
				                    .Select(int.Parse)
				                    .OrderBy(x => x)
				                    .Select(x => x.ToString())
				                    .ToList();

				// "All" is put back only if the list had it, and always at the end.
				if (pageSizes.Contains("All"))
					list.Add("All");

				pageSizes = list.ToArray();
			}
		}
		#endregion
		#region Del
		/// <summary>
		/// Called from the eye button in each customer row; the re-render that follows the click
		/// event shows the history dialog for this customer.
		/// </summary>
		public void openPtsHistory(PosCustomerView CustomerInfo)
		{
			SelectedCustomer = CustomerInfo;
			ShowPtsHistory = true;
		}
		/// <summary>
		/// Shows the progress box with a loading message, checks the barcode, fetches the invoice
		/// as base64, then hides the progress box and opens the PDF dialog. If either service call
		/// throws, only the progress box is hidden; the PDF dialog stays closed.
		/// </summary>
		public async Task GetA4Invoice(string Barcode)
		{
			try
			{
				ShowProgressBox = true;
				DialogContent = Translate("Loading Invoice.. Just a moment");
				// ConfigureAwait(true) resumes on the renderer's context, so the field changes
				// after each await happen on the component's own thread.
				var checkResult = await posInvoiceLookupService.CheckBarcode(Barcode).ConfigureAwait(true);

				DialogContent = Translate("Loading Invoice.. Please wait!");
				var result = await posInvoiceLookupService.GetInvoice(Barcode).ConfigureAwait(true);
				// Set before ShowAsync, so the dialog's ViewPdfBase64 receives the new document on
				// the render that opens it.
				InvoiceBase64 = result;
				ShowProgressBox = false;
				await Dialog.ShowAsync();
			}
			catch (Exception exception)
			{
				ShowProgressBox = false;
			}
		}
		/// <summary>
		/// Passed as the created or updated callback to both child dialogs. Refresh makes the grid
		/// query the data endpoint again, and StateHasChanged is marshalled through InvokeAsync
		/// because the callback may not run on the renderer's context.
		/// </summary>
		public async Task ReloadList()
		{
			await CustomersGrid.Refresh();
			await InvokeAsync(StateHasChanged);
		}
		/// <summary>
		/// The edit dialog reports back through its PosCustomerViewParameter callback, which is
		/// ReloadList.
		/// </summary>
		public async Task EditCustomer(int CustomerId)
		{
			await EditComp.OpenEditDialog(CustomerId);
		}
		/// <summary>
		/// Bound to the add button; the add dialog reports a new customer through its
		/// NewCustomerCreated callback, which is ReloadList.
		/// </summary>
		public async void OpenAddDialog()
		{
			await NewCustomerDialog.OpenDialog();
		}
		#endregion
		#region Render
		/// <summary>
		/// Added as a bare attribute to the elements this component emits and also placed on the
		/// style tag.
		/// </summary>
		private const string ScopeAttribute = "b-i3ff2l1xdu";
		/// <summary>
		/// Shared by the Last Used and Date columns. For example, 2:05 PM on 3 March renders as
		/// 03/03/yyyy 02:05 PM, with the year filled in.
		/// </summary>
		private const string DateTimeFormat = "dd/MM/yyyy hh:mm tt";

		/// <summary>
		/// Emitted once after the Perm component. Its rules target the dialog IDs used below
		/// (PrintInvoice, Progress, CustomerInfo), the title and never classes, and grid and
		/// spinner classes.
		/// </summary>
		private const string PageStyle = "<style b-i3ff2l1xdu>\n    #PrintInvoice\n    {\n        left: 0 !important;\n        top: 0 !important;\n    }\n    \n    .title {\n        font-weight: bold;\n        color: #606060;\n    }\n\n    span.e-headertext {\n        font-weight: bold;\n        font-size: 1.45rem;\n    }\n\n    .never {\n        color: red;\n    }\n\n    div#Progress {\n        border-radius: 20px;\n        border: 2px solid black;\n    }\n\n    div#Progress_dialog-content {\n        border-radius: 20px;\n        background-color: white !important;\n        border: 2px solid black;\n    }\n\n    /* div#CustomerInfo_dialog-header {\n            background-color: #e63611;\n            background-image: linear-gradient(to bottom right, #e63611, #fa6e00);\n            padding: 1rem 2rem;\n            margin-bottom: 2rem;\n        } */\n\n    div#CustomerInfo_title {\n        font-size: 2rem;\n        color: white;\n    }\n\n    div#CustomerInfox span.e-icon-dlg-close.e-icons.e-btn-icon {\n        font-size: 2rem !important;\n        color: white !important;\n    }\n\n\n    span.e-icon-dlg-close.e-icons.e-btn-icon {\n        color: white;\n        font-size: 2rem !important;\n        font-weight: bold;\n    }\n\n    .e-spinner-pane.spinner-color.e-spin-show {\n        background-color: #ffffff00 !important;\n    }\n\n    /* .e-spinner-pane.spinner-color .e-spinner-inner .e-spin-material {\n            stroke: #fa6e00 !important;\n        }\n\n        .e-spinner-pane .e-spinner-inner .e-spin-material {\n            stroke: #fa6e00 !important;\n        } */\n\n    .e-spinner-pane .e-spinner-inner .e-spin-label {\n        font-size: 1.8rem !important;\n        margin-top: 25px;\n        text-align: center;\n        font-weight: 600;\n        color: black;\n        width: 245px;\n    }\n\n    .header {\n        border-bottom: 1px solid #f96b0152 !important;\n        background-color: #f5f6fa !important;\n    }\n\n</style>";

		/// <summary>
		/// Returns a new settings object on each call, so no two columns share one FilterSettings
		/// instance.
		/// </summary>
		private static FilterSettings ContainsFilter() => new FilterSettings { Operator = Operator.Contains };

		/// <summary>
		/// Sequence numbers are fixed per call site so the renderer can match frames between
		/// renders; new frames need numbers that are not already used here, not renumbered
		/// neighbours.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Perm>(0);
			builder.AddComponentParameter(1, "Redirect", true);
			builder.AddComponentParameter(2, "RedirectRoute", "/");
			builder.AddComponentParameter(3, "ScreenCode", ScreenCode);
			// Perm calls this fragment with a permission dictionary, and the whole page body is
			// built inside it from that dictionary.
			builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => content => RenderPermittedContent(content, perms)));
			builder.CloseComponent();
			builder.AddMarkupContent(334, PageStyle);
		}

		private void RenderPermittedContent(RenderTreeBuilder builder, Dictionary<string, string> perms)
		{
			// Only key presence counts: a value stored under "ADD" or "EDIT" is never read.
			bool canAdd = perms.ContainsKey("ADD");
			bool canEdit = perms.ContainsKey("EDIT");
			// Returns after reading the permissions, so nothing, including the dialogs, renders
			// until initialization has finished.
			if (!IsRender)
				return;

			builder.OpenComponent<PageTemplate>(5);
			builder.AddComponentParameter(6, "BodyPadding", "1rem");
			builder.AddAttribute(7, "TopLeft", (RenderFragment)RenderBreadcrumb);
			builder.AddAttribute(23, "TopCenter", (RenderFragment)RenderPageTitle);
			// The permission flags are captured in closures, so the button and grid templates see
			// the values from this render.
			builder.AddAttribute(30, "TopRight", (RenderFragment)(top => RenderAddButton(top, canAdd)));
			builder.AddAttribute(41, "ChildContent", (RenderFragment)(body => RenderCustomersGrid(body, canEdit)));
			builder.CloseComponent();

			RenderPointsHistoryDialog(builder);
			RenderProgressDialog(builder);
			RenderInvoiceDialog(builder);

			// The add and edit dialogs are rendered here so their reference captures fill
			// NewCustomerDialog and EditComp before any button can call them.
			builder.OpenComponent<AddNewCustomer>(326);
			builder.AddComponentParameter(327, "NewCustomerCreated", EventCallback.Factory.Create<PosCustomerView>(this, ReloadList));
			builder.AddComponentReferenceCapture(328, value => NewCustomerDialog = (AddNewCustomer)value);
			builder.CloseComponent();

			builder.OpenComponent<EditExsistingCustomer>(330);
			builder.AddComponentParameter(331, "PosCustomerViewParameter", EventCallback.Factory.Create<PosCustomerMinimalView>(this, ReloadList));
			builder.AddComponentReferenceCapture(332, value => EditComp = (EditExsistingCustomer)value);
			builder.CloseComponent();
		}

		private void RenderBreadcrumb(RenderTreeBuilder builder)
		{
			builder.OpenElement(8, "div");
			builder.AddAttribute(9, "class", "d-flex flex-column gap-1");
			builder.AddAttribute(10, ScopeAttribute);
			// ".//Customers" results when Module is empty; with Module "Pos" the link is
			// "./Pos/Customers".
			string url = "./" + Module + "/Customers";
			builder.OpenComponent<Syncfusion.Blazor.Navigations.SfBreadcrumb>(11);
			builder.AddAttribute(12, "ChildContent", (RenderFragment)(items =>
			{
				items.OpenComponent<Syncfusion.Blazor.Navigations.BreadcrumbItems>(13);
				items.AddAttribute(14, "ChildContent", (RenderFragment)(item =>
				{
					item.OpenComponent<Syncfusion.Blazor.Navigations.BreadcrumbItem>(15);
					// Right-to-left languages get a fixed Arabic label here instead of a
					// dictionary lookup.
					item.AddComponentParameter(16, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
					item.AddComponentParameter(17, "IconCss", "e-icons e-home");
					item.AddComponentParameter(18, "Url", "/");
					item.CloseComponent();

					item.OpenComponent<Syncfusion.Blazor.Navigations.BreadcrumbItem>(20);
					item.AddComponentParameter(21, "Text", Translate("Customers"));
					item.AddComponentParameter(22, "Url", url);
					item.CloseComponent();
				}));
				items.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseElement();
		}

		private void RenderPageTitle(RenderTreeBuilder builder)
		{
			builder.OpenComponent<Title>(24);
			builder.AddAttribute(25, "ChildContent", (RenderFragment)(title =>
			{
				title.OpenElement(26, "h1");
				title.AddAttribute(27, "class", "title");
				title.AddAttribute(28, ScopeAttribute);
				title.AddContent(29, Translate("Customers"));
				title.CloseElement();
			}));
			builder.CloseComponent();
		}

		private void RenderAddButton(RenderTreeBuilder builder, bool canAdd)
		{
			// Without the ADD permission the top-right slot renders nothing at all.
			if (!canAdd)
				return;

			builder.OpenElement(31, "div");
			builder.AddAttribute(32, "class", "row-2");
			builder.AddAttribute(33, ScopeAttribute);
			builder.OpenComponent<MdButton>(34);
			builder.AddComponentParameter(35, "FontSize", 1.5);
			builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, OpenAddDialog));
			builder.AddComponentParameter(37, "Color", MdButton.Colors.Blue);
			builder.AddComponentParameter(38, "IconClass", "fa-solid fa-plus");
			builder.AddAttribute(39, "ChildContent", (RenderFragment)(label => label.AddContent(40, Translate("Add New Customer"))));
			builder.CloseComponent();
			builder.CloseElement();
		}

		/// <summary>
		/// The grid has no DataSource; all rows come from the SfDataManager below. It passes the
		/// grid's paging, sorting and filter state to the endpoint through the Web API adaptor.
		/// </summary>
		private void RenderCustomersGrid(RenderTreeBuilder builder, bool canEdit)
		{
			builder.OpenComponent<SfGrid<PosCustomerView>>(42);
			builder.AddComponentParameter(43, "AllowResizing", true);
			builder.AddComponentParameter(44, "AllowTextWrap", true);
			builder.AddComponentParameter(45, "AllowSorting", true);
			builder.AddComponentParameter(46, "AllowFiltering", true);
			builder.AddComponentParameter(47, "Height", "100%");
			builder.AddComponentParameter(48, "AllowPaging", true);
			builder.AddComponentParameter(49, "EnableAdaptiveUI", true);
			builder.AddComponentParameter(50, "AdaptiveUIMode", AdaptiveMode.Mobile);
			builder.AddComponentParameter(51, "RowRenderingMode", RowDirection.Vertical);
			builder.AddAttribute(52, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<GridFilterSettings>(53);
				grid.AddComponentParameter(54, "Operators", Operator.Contains);
				// Immediate mode applies a filter-bar value 100 ms after typing stops, without the
				// user pressing Enter.
				grid.AddComponentParameter(55, "Mode", FilterBarMode.Immediate);
				grid.AddComponentParameter(56, "ImmediateModeDelay", 100);
				grid.CloseComponent();

				grid.OpenComponent<GridPageSettings>(58);
				// Reads the array built by AddPageSize, so the policy page size is already among
				// these choices.
				grid.AddComponentParameter(59, "PageSizes", pageSizes);
				grid.AddComponentParameter(60, "PageSize", pageSize);
				grid.CloseComponent();

				grid.OpenComponent<SfDataManager>(62);
				grid.AddComponentParameter(63, "Offline", false);
				grid.AddComponentParameter(64, "Adaptor", Adaptors.WebApiAdaptor);
				grid.AddComponentParameter(65, "Url", "api/PosCustomer/Customers");
				grid.CloseComponent();

				grid.OpenComponent<GridColumns>(67);
				grid.AddAttribute(68, "ChildContent", (RenderFragment)(columns => RenderCustomerColumns(columns, canEdit)));
				grid.CloseComponent();
			}));
			// The capture keeps CustomersGrid pointing at the rendered grid, which ReloadList
			// relies on.
			builder.AddComponentReferenceCapture(145, value => CustomersGrid = (SfGrid<PosCustomerView>)value);
			builder.CloseComponent();
		}

		/// <summary>
		/// The hidden Id column is the grid's primary key. The template columns cast each row
		/// context to PosCustomerView and fall back to an empty one when the cast fails.
		/// </summary>
		private void RenderCustomerColumns(RenderTreeBuilder builder, bool canEdit)
		{
			builder.OpenComponent<GridColumn>(69);
			builder.AddComponentParameter(70, "Field", "Id");
			builder.AddComponentParameter(71, "IsPrimaryKey", true);
			builder.AddComponentParameter(72, "Visible", false);
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(74);
			builder.AddComponentParameter(75, "Field", "Barcode");
			builder.AddComponentParameter(76, "HeaderText", Translate("Barcode"));
			builder.AddComponentParameter(77, "FilterSettings", ContainsFilter());
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(79);
			builder.AddComponentParameter(80, "Field", "Name");
			builder.AddComponentParameter(81, "HeaderText", Translate("Name"));
			builder.AddComponentParameter(82, "FilterSettings", ContainsFilter());
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(84);
			builder.AddComponentParameter(85, "Field", "Contact");
			builder.AddComponentParameter(86, "HeaderText", Translate("Contact"));
			builder.AddComponentParameter(87, "FilterSettings", ContainsFilter());
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(89);
			builder.AddComponentParameter(90, "Field", "Email");
			builder.AddComponentParameter(91, "HeaderText", Translate("Email"));
			builder.AddComponentParameter(92, "FilterSettings", ContainsFilter());
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(94);
			builder.AddComponentParameter(95, "Field", "RegistrationTypeName");
			builder.AddComponentParameter(96, "HeaderText", Translate("Registration Type"));
			builder.AddComponentParameter(97, "FilterSettings", ContainsFilter());
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(99);
			builder.AddComponentParameter(100, "Field", "RegistrationLocationName");
			builder.AddComponentParameter(101, "HeaderText", Translate("Registration Location"));
			builder.AddComponentParameter(102, "FilterSettings", ContainsFilter());
			builder.AddAttribute(103, "Template", (RenderFragment<object>)(context => cell =>
			{
				var customer = context as PosCustomerView ?? new PosCustomerView();
				// A null or empty location shows four dashes instead of a blank cell.
				if (string.IsNullOrEmpty(customer.RegistrationLocationName))
				{
					cell.AddMarkupContent(104, "<span b-i3ff2l1xdu>----</span>");
					return;
				}
				cell.OpenElement(105, "span");
				cell.AddAttribute(106, ScopeAttribute);
				cell.AddContent(107, customer.RegistrationLocationName);
				cell.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(109);
			builder.AddComponentParameter(110, "Field", "TotalRoyaltyPts");
			builder.AddComponentParameter(111, "HeaderText", Translate("Loyalty Points"));
			builder.AddComponentParameter(112, "FilterSettings", ContainsFilter());
			builder.AddAttribute(113, "Template", (RenderFragment<object>)(context => cell =>
			{
				var customer = context as PosCustomerView ?? new PosCustomerView();
				cell.OpenElement(114, "span");
				cell.AddAttribute(115, ScopeAttribute);
				// N3 uses the current culture with three decimals, so 1234.5 shows as 1,234.500 in
				// an English culture.
				cell.AddContent(116, customer.TotalRoyaltyPts.ToString("N3"));
				cell.CloseElement();
			}));
			builder.CloseComponent();

			// This column has no Field, so its content comes only from the template.
			builder.OpenComponent<GridColumn>(118);
			builder.AddComponentParameter(119, "HeaderText", Translate("last Used"));
			builder.AddComponentParameter(120, "FilterSettings", ContainsFilter());
			builder.AddAttribute(121, "Template", (RenderFragment<object>)(context => cell =>
			{
				var customer = context as PosCustomerView ?? new PosCustomerView();
				// A null or empty points list shows a red "Never", styled by the never class in
				// PageStyle.
				if (customer.PosCustomersPts == null || customer.PosCustomersPts.Count() == 0)
				{
					cell.OpenElement(122, "span");
					cell.AddAttribute(123, "class", "never");
					cell.AddAttribute(124, ScopeAttribute);
					cell.AddContent(125, Translate("Never"));
					cell.CloseElement();
					return;
				}
				// Picks the entry with the highest Id rather than the latest TransactionDate. For
				// example, with Ids 3 and 7 the date of entry 7 is shown.
				var lastPoints = customer.PosCustomersPts.OrderByDescending(v => v.Id).FirstOrDefault();
				cell.OpenElement(126, "span");
				cell.AddAttribute(127, ScopeAttribute);
				cell.AddContent(128, lastPoints.TransactionDate.ToString(DateTimeFormat));
				cell.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(130);
			builder.AddComponentParameter(131, "HeaderText", Translate("Actions"));
			builder.AddComponentParameter(132, "FilterSettings", ContainsFilter());
			builder.AddAttribute(133, "Template", (RenderFragment<object>)(context => cell =>
			{
				var posCustomer = context as PosCustomerView ?? new PosCustomerView();
				cell.OpenElement(134, "div");
				cell.AddAttribute(135, "style", "display: flex; justify-content: center; gap: 1rem;");
				cell.AddAttribute(136, ScopeAttribute);
				// The edit button needs the EDIT permission. The view button that follows is shown
				// in every row.
				if (canEdit)
				{
					cell.OpenComponent<MdButton>(137);
					// Each row's lambda captures its own posCustomer, so a click edits that row's
					// Id.
					cell.AddComponentParameter(138, "OnClick", EventCallback.Factory.Create(this, async () => await EditCustomer(posCustomer.Id)));
					cell.AddComponentParameter(139, "Color", MdButton.Colors.White);
					cell.AddComponentParameter(140, "IconClass", "fa-solid fa-pencil");
					cell.CloseComponent();
				}
				cell.OpenComponent<MdButton>(141);
				cell.AddComponentParameter(142, "OnClick", EventCallback.Factory.Create(this, () => openPtsHistory(posCustomer)));
				cell.AddComponentParameter(143, "Color", MdButton.Colors.Green);
				cell.AddComponentParameter(144, "IconClass", "fa-solid fa-eye");
				cell.CloseComponent();
				cell.CloseElement();
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Visible follows ShowPtsHistory, and VisibleChanged writes it back when the user closes
		/// the dialog.
		/// </summary>
		private void RenderPointsHistoryDialog(RenderTreeBuilder builder)
		{
			builder.OpenComponent<SfDialog>(146);
			builder.AddComponentParameter(147, "ID", "CustomerInfo");
			builder.AddComponentParameter(148, "IsModal", true);
			builder.AddComponentParameter(149, "Width", "80%");
			builder.AddComponentParameter(150, "Height", "80%");
			builder.AddComponentParameter(151, "ShowCloseIcon", true);
			builder.AddComponentParameter(152, "AllowDragging", true);
			builder.AddComponentParameter(153, "Visible", ShowPtsHistory);
			builder.AddComponentParameter(154, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowPtsHistory = value));
			builder.AddAttribute(155, "ChildContent", (RenderFragment)(dialog =>
			{
				dialog.OpenComponent<DialogTemplates>(156);
				dialog.AddAttribute(157, "Header", (RenderFragment)(header => header.AddContent(158, Translate("Customer Points Information"))));
				dialog.AddAttribute(159, "Content", (RenderFragment)RenderPointsHistoryContent);
				dialog.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderPointsHistoryContent(RenderTreeBuilder builder)
		{
			builder.OpenComponent<PageTemplate>(160);
			builder.AddComponentParameter(161, "BodyPadding", "0.2rem");
			builder.AddAttribute(162, "TopLeft", (RenderFragment)(topLeft =>
			{
				topLeft.OpenComponent<Title>(163);
				topLeft.AddAttribute(164, "ChildContent", (RenderFragment)(title =>
				{
					title.OpenElement(165, "h3");
					title.AddAttribute(166, "style", "font-weight: bold;");
					title.AddAttribute(167, ScopeAttribute);
					// All header values read SelectedCustomer at render time, so they follow the
					// row most recently passed to openPtsHistory.
					title.AddContent(168, SelectedCustomer.Name);
					title.CloseElement();
				}));
				topLeft.CloseComponent();
			}));
			builder.AddAttribute(169, "TopRight", (RenderFragment)(topRight =>
			{
				topRight.OpenElement(170, "h3");
				topRight.AddAttribute(171, "style", "font-weight: bold;");
				topRight.AddAttribute(172, ScopeAttribute);
				topRight.AddContent(173, Translate("Total Available Points"));
				topRight.AddContent(174, ": ");
				topRight.AddContent(175, SelectedCustomer.TotalRoyaltyPts.ToString("N3"));
				topRight.CloseElement();
			}));
			builder.AddAttribute(176, "BottomLeft", (RenderFragment)(bottomLeft =>
			{
				bottomLeft.OpenElement(177, "h4");
				bottomLeft.AddAttribute(178, "style", "font-weight: bold;");
				bottomLeft.AddAttribute(179, ScopeAttribute);
				bottomLeft.AddContent(180, SelectedCustomer.Barcode);
				bottomLeft.CloseElement();
			}));
			builder.AddAttribute(181, "ChildContent", (RenderFragment)RenderPointsHistoryGrid);
			builder.CloseComponent();
		}

		/// <summary>
		/// This grid pages, sorts and filters in memory over SelectedCustomer.PosCustomersPts. It
		/// starts sorted by TransactionDate, newest first.
		/// </summary>
		private void RenderPointsHistoryGrid(RenderTreeBuilder builder)
		{
			builder.OpenComponent<SfGrid<PosCustomerPtsView>>(182);
			builder.AddComponentParameter(183, "DataSource", SelectedCustomer.PosCustomersPts);
			builder.AddComponentParameter(184, "Height", "100%");
			builder.AddComponentParameter(185, "AllowSorting", true);
			builder.AddComponentParameter(186, "AllowResizing", true);
			builder.AddComponentParameter(187, "AllowFiltering", true);
			builder.AddComponentParameter(188, "EnableRtl", _languageHelper.IsRTL);
			builder.AddComponentParameter(189, "AllowPaging", true);
			builder.AddAttribute(190, "ChildContent", (RenderFragment)(grid =>
			{
				grid.OpenComponent<GridPageSettings>(191);
				grid.AddComponentParameter(192, "PageSizes", new string[] { "10", "20", "50", "70", "90", "All" });
				grid.AddComponentParameter(193, "PageSize", HistoryPageSize);
				grid.CloseComponent();

				grid.OpenComponent<GridSortSettings>(195);
				grid.AddAttribute(196, "ChildContent", (RenderFragment)(sortSettings =>
				{
					sortSettings.OpenComponent<GridSortColumns>(197);
					sortSettings.AddAttribute(198, "ChildContent", (RenderFragment)(sortColumns =>
					{
						sortColumns.OpenComponent<GridSortColumn>(199);
						sortColumns.AddComponentParameter(200, "Field", "TransactionDate");
						sortColumns.AddComponentParameter(201, "Direction", SortDirection.Descending);
						sortColumns.CloseComponent();
					}));
					sortSettings.CloseComponent();
				}));
				grid.CloseComponent();

				grid.OpenComponent<GridEditSettings>(203);
				grid.AddAttribute(204, "ChildContent", (RenderFragment)(editSettings =>
				{
					editSettings.OpenComponent<GridFilterSettings>(205);
					editSettings.AddComponentParameter(206, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
					editSettings.CloseComponent();
				}));
				grid.CloseComponent();

				grid.OpenComponent<GridColumns>(208);
				grid.AddAttribute(209, "ChildContent", (RenderFragment)RenderPointsHistoryColumns);
				grid.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderPointsHistoryColumns(RenderTreeBuilder builder)
		{
			builder.OpenComponent<GridColumn>(210);
			builder.AddComponentParameter(211, "Field", "Id");
			builder.AddComponentParameter(212, "IsPrimaryKey", true);
			builder.AddComponentParameter(213, "Visible", false);
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(215);
			builder.AddComponentParameter(216, "Field", "InvoiceCode");
			builder.AddComponentParameter(217, "TextAlign", TextAlign.Justify);
			builder.AddComponentParameter(218, "HeaderText", Translate("Invoice Code"));
			builder.AddComponentParameter(219, "FilterSettings", ContainsFilter());
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(221);
			builder.AddComponentParameter(222, "Field", "InvoiceBarcode");
			builder.AddComponentParameter(223, "TextAlign", TextAlign.Justify);
			builder.AddComponentParameter(224, "HeaderText", Translate("Invoice Barcode"));
			builder.AddComponentParameter(225, "FilterSettings", ContainsFilter());
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(227);
			builder.AddComponentParameter(228, "Field", "CashierId");
			builder.AddComponentParameter(229, "TextAlign", TextAlign.Justify);
			builder.AddComponentParameter(230, "HeaderText", Translate("Cashier"));
			builder.AddComponentParameter(231, "FilterSettings", ContainsFilter());
			builder.AddAttribute(232, "Template", (RenderFragment<object>)(context => cell =>
			{
				var points = context as PosCustomerPtsView ?? new PosCustomerPtsView();
				// A CashierId of 0 leaves the cell empty; otherwise it shows the name followed by
				// the Id in parentheses, such as "Sara (12)".
				if (points.CashierId != 0)
				{
					cell.OpenElement(233, "span");
					cell.AddAttribute(234, ScopeAttribute);
					cell.AddContent(235, points.CashierName);
					cell.AddContent(236, " (");
					cell.AddContent(237, points.CashierId);
					cell.AddMarkupContent(238, ")\n");
					cell.CloseElement();
				}
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(240);
			builder.AddComponentParameter(241, "Field", "TransactionDate");
			builder.AddComponentParameter(242, "TextAlign", TextAlign.Justify);
			builder.AddComponentParameter(243, "HeaderText", Translate("Date"));
			builder.AddComponentParameter(244, "FilterSettings", ContainsFilter());
			builder.AddAttribute(245, "Template", (RenderFragment<object>)(context => cell =>
			{
				var points = context as PosCustomerPtsView ?? new PosCustomerPtsView();
				cell.OpenElement(246, "span");
				cell.AddAttribute(247, ScopeAttribute);
				cell.AddContent(248, points.TransactionDate.ToString(DateTimeFormat));
				cell.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(250);
			builder.AddComponentParameter(251, "Field", "LocationName");
			builder.AddComponentParameter(252, "TextAlign", TextAlign.Justify);
			builder.AddComponentParameter(253, "HeaderText", Translate("Location"));
			builder.AddComponentParameter(254, "FilterSettings", ContainsFilter());
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(256);
			builder.AddComponentParameter(257, "Field", "NetAmount");
			builder.AddComponentParameter(258, "TextAlign", TextAlign.Justify);
			builder.AddComponentParameter(259, "HeaderText", Translate("Net Amount"));
			builder.AddAttribute(260, "Template", (RenderFragment<object>)(context => cell =>
			{
				var points = context as PosCustomerPtsView ?? new PosCustomerPtsView();
				cell.OpenElement(261, "span");
				cell.AddAttribute(262, ScopeAttribute);
				// The company's DecimalPlacesString is used as the numeric format string, and the
				// currency name follows after a line break.
				cell.AddContent(263, points.NetAmount.ToString(CurrencyFormat.DecimalPlacesString));
				cell.AddMarkupContent(264, "\n");
				cell.AddContent(265, CurrencyFormat.CurrencyName);
				cell.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(267);
			builder.AddComponentParameter(268, "Field", "PtsReceived");
			builder.AddComponentParameter(269, "TextAlign", TextAlign.Justify);
			builder.AddComponentParameter(270, "HeaderText", Translate("Points"));
			builder.AddComponentParameter(271, "FilterSettings", ContainsFilter());
			builder.AddAttribute(272, "Template", (RenderFragment<object>)(context => cell =>
			{
				var points = context as PosCustomerPtsView ?? new PosCustomerPtsView();
				cell.OpenElement(273, "span");
				// Zero counts as red along with negative values; only positive points are green.
				cell.AddAttribute(274, "style", "color: " + (points.PtsReceived <= 0d ? "red" : "green") + "; font-weight: bold;");
				cell.AddAttribute(275, ScopeAttribute);
				cell.AddContent(276, points.PtsReceived.ToString("N3"));
				cell.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(278);
			builder.AddComponentParameter(279, "Field", "Description");
			builder.AddComponentParameter(280, "TextAlign", TextAlign.Justify);
			builder.AddComponentParameter(281, "HeaderText", Translate("Description"));
			builder.AddComponentParameter(282, "FilterSettings", ContainsFilter());
			builder.CloseComponent();

			builder.OpenComponent<GridColumn>(284);
			builder.AddComponentParameter(285, "TextAlign", TextAlign.Justify);
			builder.AddComponentParameter(286, "HeaderText", Translate("Actions"));
			builder.AddAttribute(287, "Template", (RenderFragment<object>)(context => cell =>
			{
				var posCustomerPts = context as PosCustomerPtsView ?? new PosCustomerPtsView();
				// The Invoice button appears only for entries that have an invoice barcode, and it
				// passes that barcode to GetA4Invoice.
				if (!string.IsNullOrEmpty(posCustomerPts.InvoiceBarcode))
				{
					cell.OpenElement(288, "div");
					cell.AddAttribute(289, "style", "display: flex; justify-content: center;");
					cell.AddAttribute(290, ScopeAttribute);
					cell.OpenComponent<MdButton>(291);
					cell.AddComponentParameter(292, "OnClick", EventCallback.Factory.Create(this, () => GetA4Invoice(posCustomerPts.InvoiceBarcode)));
					cell.AddComponentParameter(293, "Color", MdButton.Colors.Green);
					cell.AddComponentParameter(294, "IconClass", "fa-solid fa-eye");
					cell.AddAttribute(295, "ChildContent", (RenderFragment)(label => label.AddContent(296, Translate("Invoice"))));
					cell.CloseComponent();
					cell.CloseElement();
				}
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// The progress dialog is modal and has no close icon, so it normally closes only when
		/// GetA4Invoice sets ShowProgressBox back to false.
		/// </summary>
		private void RenderProgressDialog(RenderTreeBuilder builder)
		{
			builder.OpenComponent<SfDialog>(297);
			builder.AddComponentParameter(298, "ID", "Progress");
			builder.AddComponentParameter(299, "IsModal", true);
			builder.AddComponentParameter(300, "Width", "245");
			builder.AddComponentParameter(301, "Height", "245");
			builder.AddComponentParameter(302, "Visible", ShowProgressBox);
			builder.AddComponentParameter(303, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowProgressBox = value));
			builder.AddAttribute(304, "ChildContent", (RenderFragment)(dialog =>
			{
				dialog.OpenComponent<DialogTemplates>(305);
				dialog.AddAttribute(306, "Content", (RenderFragment)(content =>
				{
					content.OpenElement(307, "div");
					content.AddAttribute(308, "class", " d-flex justify-content-center");
					content.AddAttribute(309, ScopeAttribute);
					content.OpenComponent<SpinnerDialogBox>(310);
					content.AddComponentParameter(311, "Message", DialogContent);
					content.AddComponentParameter(312, "ShowSpinner", ShowProgressBox);
					content.AddComponentParameter(313, "ShowSpinnerChanged", EventCallback.Factory.Create<bool>(this, value => ShowProgressBox = value));
					content.CloseComponent();
					content.CloseElement();
				}));
				dialog.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void RenderInvoiceDialog(RenderTreeBuilder builder)
		{
			// Visible is always passed as false, so this dialog opens only through the captured
			// Dialog reference in GetA4Invoice.
			builder.OpenComponent<SfDialog>(314);
			builder.AddComponentParameter(315, "ID", "PrintInvoice");
			builder.AddComponentParameter(316, "ShowCloseIcon", true);
			builder.AddComponentParameter(317, "Visible", false);
			builder.AddAttribute(318, "ChildContent", (RenderFragment)(dialog =>
			{
				dialog.OpenComponent<DialogTemplates>(319);
				dialog.AddAttribute(320, "Header", (RenderFragment)(header => header.AddContent(321, " Print Invoice ")));
				dialog.AddAttribute(322, "Content", (RenderFragment)(content =>
				{
					content.OpenComponent<ViewPdfBase64>(323);
					content.AddComponentParameter(324, "Base64", InvoiceBase64);
					content.CloseComponent();
				}));
				dialog.CloseComponent();
			}));
			// Assigns Dialog, which GetA4Invoice calls ShowAsync on.
			builder.AddComponentReferenceCapture(325, value => Dialog = (SfDialog)value);
			builder.CloseComponent();
		}
		#endregion
	}
}
