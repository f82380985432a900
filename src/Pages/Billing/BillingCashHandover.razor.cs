/*
 * Lets a user reconcile one shift user's funds. It loads that user's reconciliation rows, the
 * concil report, and the company, profile and currency data, then shows book and actual values
 * with a difference for each row. Actual values are either typed in or, in denomination mode,
 * built from counts entered in a modal dialog. That path runs ShowDenomination, then
 * CountDenomination, then Changehappend, then TotalGainLossCalculation. Saving creates the rows
 * the first time and edits them afterwards, and a cloned snapshot lets Discard return to the last
 * loaded or saved state. When a host supplies ShiftUser, saving also opens a PDF breakdown, and
 * closing it hands SelectedRow back with StatusId 3.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Cards;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Popups;
using System.Linq.Expressions;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Components.BillingComponents;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;
using PosProfileView = SoldaRa.PointOfSale.ViewModels.PosProfileView;

namespace GaldaTra.Common.Pages.Billing;

/// <summary>
/// Renders through BuildRenderTree and its helpers, which read the fields below directly, so a
/// field change shows on the next render pass.
/// </summary>
public class BillingCashHandover : ComponentBase
{
	/// <summary>
	/// Id, ShiftId and ShiftUserId together select the reconciliation rows, the concil report and
	/// the breakdown report, and ValidateParameters navigates to the root when any of them is 0.
	/// </summary>
	[Parameter] public int Id { get; set; }
	[Parameter] public int ShiftId { get; set; }
	[Parameter] public int ShiftUserId { get; set; }
	[Parameter] public ShiftUserBaseView SelectedRow { get; set; } = new();
	/// <summary>
	/// Left as Empty, the page acts as a standalone screen with breadcrumbs, Save and Discard. When
	/// a host sets it, Save and Close appears instead, and the callback receives SelectedRow after
	/// the breakdown dialog closes.
	/// </summary>
	[Parameter] public EventCallback<ShiftUserBaseView> ShiftUser { get; set; } = EventCallback<ShiftUserBaseView>.Empty;
	/// <summary>
	/// Invoked by performlater, from the button shown only in hosted mode and only while profile
	/// policy 35 is active.
	/// </summary>
	[Parameter] public EventCallback performReconcilationLater { get; set; } = EventCallback.Empty;
	private bool _ShowBreakdownReport;

	[Inject] public NavigationManager NavigationManager { get; set; }
	[Inject] public ConcilReportService concilReportService { get; set; }
	[Inject] public DictionaryService DictionaryService { get; set; }
	[Inject] public BillingHelperMethods _HelperMethods { get; set; }
	[Inject] public BillingProfileService posProfileService { get; set; }
	[Inject] public PosPermissionService posPermissionService { get; set; }
	[Inject] public BillingCompanyService companyService { get; set; }

	/// <summary>
	/// Replaced by GetUserConcilreport during initialisation, and supplies Cash and OpeningBalance
	/// for the local-row difference. While it is null, BuildRenderTree draws only the style blocks.
	/// </summary>
	public ConcilReportView? ConcilReportData { get; set; } = new();
	public CompanyView CompanyInfo { get; set; } = new();
	public ShiftView? ShiftInfo { get; set; } = new();
	public IEnumerable<UserReconciliation> lastUserReport { get; set; }
	public PosProfileView Profile { get; set; } = new();
	public List<Currency> ActivePosDenominations { get; set; } = new();
	public IEnumerable<Currency> Currencies { get; set; }
	public Currency SelectedPosDenomination { get; set; } = new();
	public ShiftUserBaseView CashierInfo { get; set; } = new();
	/// <summary>
	/// The rows that the table inputs and the denomination dialog edit in place.
	/// TempCashHandoverRecord holds clones taken at load and after each save, which ConfirmDiscard
	/// restores from.
	/// </summary>
	public List<UserReconciliation> CashHandoverRecord { get; set; } = new();
	public List<UserReconciliation> TempCashHandoverRecord { get; set; } = new();
	public int SelectedCurrencyIndex { get; set; }
	public bool ChangeOccured { get; set; }
	/// <summary>
	/// Changing this from true to false, as the report dialog's VisibleChanged does when it closes,
	/// calls ConfirmFundsSave to pass the row back to the host. Assigning the current value again
	/// does nothing.
	/// </summary>
	public bool ShowBreakdownReport
	{
		get { return _ShowBreakdownReport; }
		set
		{
			if (_ShowBreakdownReport != value)
			{
				_ShowBreakdownReport = value;
				if (!value)
				{
					ConfirmFundsSave();
				}
			}
		}
	}
	public bool ShowDiscardDialogBox { get; set; }
	public bool ShowConfirmationDialog { get; set; }
	public bool ShowCurrencyDenominationDialogBox { get; set; }
	/// <summary>
	/// In denomination mode, ActualValue for payment types 1 and 20 comes from counts, and their
	/// typed inputs are disabled.
	/// </summary>
	public bool OpeningBalnaceBydenomination { get; set; } = false;

	public bool Status { get; set; }
	public bool SavedStatus { get; set; }
	public string MachineName { get; set; } = string.Empty;
	public string Base64 { get; set; } = string.Empty;
	/// <summary>
	/// Position in CashHandoverRecord of the row whose denominations the dialog lists and recounts.
	/// ShowDenomination sets it.
	/// </summary>
	public int SelectedIndex { get; set; } = 1;
	public double TotalSelectedCurrency { get; set; }
	public double TotalGainLoss { get; set; }
	public bool IsEditPage { get; set; }
	public bool IsRender { get; set; }
	public bool PopulateActualValue { get; set; } = true;
	public bool ADD { get; set; }
	public bool EDIT { get; set; }
	public bool DELETE { get; set; }
	public bool VIEWSALESINSIGHTS { get; set; }
	public Currency? SelectedCurrency { get; set; } = new();

	// Loaded once: the till creates this component each time its dialog opens, and redraws it
	// with every key pressed on the billing screen, which must not reload the counts typed so far.
	protected override async Task<bool> OnInitializedAsync()
	{
		// If any load step throws, the method returns false and the later fields keep their
		// defaults, so IsRender stays false and ConcilReportData may still be the empty instance.
		try
		{
			ValidateParameters();
			await ValidatePermissions();
			ActivePosDenominations = new();

			CashierInfo = await _HelperMethods.GetCashierInfo();
			CompanyInfo = await companyService.GetCompanyInfo();
			Profile = await posProfileService.GetProfile();
			// Falls back to an empty string when CashierInfo is null or has no machine name, so
			// the read-only Machine box never receives null.
			MachineName = CashierInfo != null ? string.IsNullOrEmpty(CashierInfo.MachineName) ? "" : CashierInfo.MachineName : "";
			// Denomination mode starts from whether profile policy 30 is active. The branches
			// below can also switch it on.
			OpeningBalnaceBydenomination = Profile.PosProfilePolicies.Any(policy => policy.PolicyId == 30 && policy.IsActive);

			Currencies = await posProfileService.GetCurrencies();

			// A row with Id 0 has not been saved yet, and this test decides between edit mode and
			// a new reconciliation.
			CashHandoverRecord = (await concilReportService.GetUserReconciliation(ShiftId, Id, ShiftUserId)).ToList();

			// When every row already has an Id, the reconciliation was saved earlier, so the page
			// edits it. Saved denomination counts then force denomination mode even if policy 30
			// is now inactive.
			if (!CashHandoverRecord.Any(v => v.Id == 0))
			{
				IsEditPage = true;
				if (CashHandoverRecord.Any(v => v.ActualValueDenomination.Any()))
				{
					OpeningBalnaceBydenomination = true;
					PopulateActualValue = false;
				}
			}
			else
			{
				if (Profile.PosProfilePolicies.Any(V => V.PolicyId == 30 && V.IsActive))
				{
					OpeningBalnaceBydenomination = true;
				}

				// For a new reconciliation, only rows of payment types 1 and 20 are prepared. In
				// denomination mode they start at 0 and are built up from counts; otherwise
				// ActualValue starts equal to BookValue, so the difference starts near zero.
				foreach (var item in CashHandoverRecord.Where(v => v.PaymentTypeId == 1 || v.PaymentTypeId == 20))
				{
					item.ActualValue = OpeningBalnaceBydenomination ? 0 : item.BookValue;
					item.ActualValueDenomination ??= new();

					// Adds one zero-count entry per denomination of the row's currency; a currency
					// with 50, 10 and 1 denominations gives three entries. The casts require
					// CurrencyId and PaymentTypeId to be set on these rows.
					item.ActualValueDenomination.AddRange(Currencies
					.Where(v => v.Id == item.CurrencyId)
					.SelectMany(v => v.PosCurrencyDenominations)
					.Select(v => new UserReconciliationDenominationView
					{
						Id = 0,
						UserReconciliationId = item.Id,
						PosCurrenciesId = (byte)item.CurrencyId.Value,
						PosCurrencyDenominationsId = v.Id,
						DenominationValue = (double)v.DenominationValue,
						DenominationUnit = v.DenominationUnit,
						PaymentTypeId = item.PaymentTypeId.Value,
						Count = 0
					}));
				}
			}
			// The Discount and Returns figures are rounded to the company's decimal places, so
			// with 2 places 12.3456 becomes 12.35.
			ConcilReportData = await concilReportService.GetUserConcilreport(ShiftId, ShiftUserId);
			ConcilReportData.Discount = Math.Round(ConcilReportData.Discount, (int)CompanyInfo.DecimalPlaces);
			ConcilReportData.Returns = Math.Round(ConcilReportData.Returns, (int)CompanyInfo.DecimalPlaces);
			IsRender = true;

			// The snapshot and total are taken only after every row is prepared, so Discard
			// returns to this loaded state and the total reflects the GainLoss values the rows
			// arrived with.
			CloneData();
			TotalGainLossCalculation();
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
	/// <summary>
	/// Only the return inside the if block leaves this method, so OnInitializedAsync carries on
	/// with its loads after the navigation call.
	/// </summary>
	private void ValidateParameters()
	{
		if (Id == 0 || ShiftId == 0 || ShiftUserId == 0)
		{
			NavigationManager.NavigateTo("/", false, false);
			return;
		}
	}
	/// <summary>
	/// Each flag is set from whether the permission dictionary contains the matching key.
	/// VIEWSALESINSIGHTS decides whether the book value, difference, discount and returns sections,
	/// and the total are rendered. EDIT additionally requires ShiftInfo to be present and not
	/// closed.
	/// </summary>
	private async Task ValidatePermissions()
	{
		var result = await posPermissionService.GetUserPermissions();
		ADD = result.ContainsKey("FUNDS ADD");
		EDIT = result.ContainsKey("FUNDS EDIT") && ShiftInfo != null && !ShiftInfo?.IsClosed == true;
		DELETE = result.ContainsKey("FUNDS DELETE");
		VIEWSALESINSIGHTS = result.ContainsKey("Allow Viewing Sales Insights");
		PopulateActualValue = result.ContainsKey("Allow Viewing Sales Insights");
	}
	/// <summary>
	/// Fills the snapshot that ConfirmDiscard copies back from. It runs after loading and after
	/// each save.
	/// </summary>
	public void CloneData()
	{
		TempCashHandoverRecord = CashHandoverRecord.Select(v => v.Clone()).ToList();
	}
	public void Discard()
	{
		ShowDiscardDialogBox = true;
	}
	/// <summary>
	/// Clones from the snapshot rather than assigning it, so the snapshot stays untouched for later
	/// discards. It then rebuilds the total and clears ChangeOccured, which hides the Discard
	/// button.
	/// </summary>
	public void ConfirmDiscard()
	{
		CashHandoverRecord = TempCashHandoverRecord.Select(v => v.Clone()).ToList();
		TotalGainLossCalculation();
		StateHasChanged();
		ChangeOccured = false;
	}
	public void Save()
	{
		ShowConfirmationDialog = true;
	}
	/// <summary>
	/// In edit mode the current rows go to EditUserData. Otherwise the rows are created, and the
	/// returned rows replace the local ones so they carry their new Ids.
	/// </summary>
	public async Task ConfirmSave()
	{
		if (IsEditPage)
		{
			await concilReportService.EditUserData(CashHandoverRecord, ShiftId, Id);
		}
		else
		{
			// SaveUserData returns the saved reconciliations, which are then narrowed to this
			// shift user. Setting IsEditPage makes any later save go through EditUserData instead
			// of creating the rows again.
			CashHandoverRecord = (await concilReportService.SaveUserData(CashHandoverRecord, ShiftId)).UserReconciliations.Select(v => v.Clone()).ToList();

			CashHandoverRecord = CashHandoverRecord.Where(v => v.ShiftUserId == ShiftUserId).ToList();

			IsEditPage = true;
		}
		CloneData();
		SavedStatus = true;
		ChangeOccured = false;
	}
	/// <summary>
	/// Saves only while SavedStatus is false, then requests the breakdown report as a Base64 PDF,
	/// passing the denomination flag, and opens the report dialog.
	/// </summary>
	public async Task FundsSave()
	{
		if (!SavedStatus)
		{
			await ConfirmSave();
		}
		Base64 = await concilReportService.Getbreakdownreport(ShiftId, Id, ShiftUserId, OpeningBalnaceBydenomination);
		ShowBreakdownReport = true;
	}
	/// <summary>
	/// Marks SelectedRow with StatusId 3 when there is one, then hands it to the host through
	/// ShiftUser. The callback is invoked even when SelectedRow is null.
	/// </summary>
	public async Task ConfirmFundsSave()
	{
		if (SelectedRow != null)
		{
			SelectedRow.StatusId = 3;
		}
		await ShiftUser.InvokeAsync(SelectedRow);
	}
	public async Task performlater()
	{
		await performReconcilationLater.InvokeAsync();
	}

	/// <summary>
	/// Recomputes one row's GainLoss as ActualValue minus the expected amount. A type-1 row without
	/// an ExchangeRate is compared with the report's Cash plus OpeningBalance, so ActualValue 520
	/// against Cash 400 and OpeningBalance 100 gives 20. Every other row uses ActualValue minus
	/// BookValue. The total is then rebuilt and rounded, and ChangeOccured turns on the Discard
	/// button.
	/// </summary>
	public void Changehappend(int i)
	{
		if (CashHandoverRecord[i].PaymentTypeId == 1 && !CashHandoverRecord[i].ExchangeRate.HasValue)
		{
			CashHandoverRecord[i].GainLoss = CashHandoverRecord[i].ActualValue - (ConcilReportData.Cash + ConcilReportData.OpeningBalance);
		}
		else if (CashHandoverRecord[i].PaymentTypeId == 1 && CashHandoverRecord[i].ExchangeRate.HasValue)
		{
			CashHandoverRecord[i].GainLoss = CashHandoverRecord[i].ActualValue - CashHandoverRecord[i].BookValue;
		}
		else
		{
			CashHandoverRecord[i].GainLoss = CashHandoverRecord[i].ActualValue - CashHandoverRecord[i].BookValue;
		}
		TotalGainLossCalculation();
		TotalGainLoss = Math.Round(TotalGainLoss, (int)CompanyInfo.DecimalPlaces);
		ChangeOccured = true;
	}
	/// <summary>
	/// Sums the row differences into local currency. A type-1 row with an ExchangeRate adds
	/// GainLoss times that rate, so −5 at 3.75 adds −18.75, and every other row adds GainLoss as
	/// is. Rounding is done only by Changehappend, not here.
	/// </summary>
	public void TotalGainLossCalculation()
	{
		TotalGainLoss = 0;
		foreach (var item in CashHandoverRecord)
		{
			if (item.PaymentTypeId == 1 && !item.ExchangeRate.HasValue)
			{
				TotalGainLoss += item.GainLoss;
			}
			else if (item.PaymentTypeId == 1 && item.ExchangeRate.HasValue)
			{
				TotalGainLoss += (item.GainLoss * item.ExchangeRate) ?? default;
			}
			else
			{
				TotalGainLoss += item.GainLoss;
			}
		}
	}
	/// <summary>
	/// A CurrencyId of 0 is replaced by the company's main currency, and First throws if that id is
	/// missing from Currencies. CountDenomination runs before the dialog opens, so its total
	/// matches the stored counts.
	/// </summary>
	public void ShowDenomination(int CurrencyId, int index)
	{
		byte Currencyid = CurrencyId == 0 ? CompanyInfo.MainCurrencyId.Value : (byte)CurrencyId;
		SelectedCurrency = Currencies.First(v => v.Id == Currencyid);
		SelectedIndex = index;
		CountDenomination();
		ShowCurrencyDenominationDialogBox = true;
	}
	/// <summary>
	/// ActualValue becomes the sum of DenominationValue times Count over the selected row, so 3 ×
	/// 50 plus 2 × 10 gives 170. Changehappend then updates that row's GainLoss and the total.
	/// </summary>
	public void CountDenomination()
	{
		TotalSelectedCurrency = 0;
		foreach (var item in CashHandoverRecord[SelectedIndex].ActualValueDenomination)
		{
			TotalSelectedCurrency += item.DenominationValue * item.Count;
		}
		CashHandoverRecord[SelectedIndex].ActualValue = TotalSelectedCurrency;
		Changehappend(SelectedIndex);
		StateHasChanged();
	}
	/// <summary>
	/// Only the main Enter key and the keypad Enter trigger a recount, so typing digits into a
	/// count box leaves the total unchanged until Enter or focus loss.
	/// </summary>
	public void Enter(KeyboardEventArgs e)
	{
		if (e.Code == "Enter" || e.Code == "NumpadEnter")
		{
			CountDenomination();
		}
	}

	/// <summary>
	/// Looks the key up in the dictionary chosen on DictionaryService. Every visible label on the
	/// page goes through this call.
	/// </summary>
	private string Localize(string key)
	{
		return DictionaryExtension.GetValueOrDefault(DictionaryService.ChosenDictionary, key);
	}

	/// <summary>
	/// Sequence numbers are fixed per source position and shared with the helpers: BuildTopLeft
	/// uses 3–63, BuildBody and the table use 71–230, and the denomination dialog uses 231–279.
	/// Blazor matches frames between renders by these numbers, so new frames need numbers not
	/// already taken.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Until the concil report exists, only the two style blocks below are rendered.
		if (ConcilReportData != null)
		{
			builder.OpenComponent<PageTemplate>(0);
			builder.AddComponentParameter(1, "BodyPadding", "1rem");
			builder.AddAttribute(2, "TopLeft", (RenderFragment)BuildTopLeft);
			builder.AddAttribute(64, "BottomLeft", (RenderFragment)(bottom =>
			{
				bottom.OpenComponent<UIComponents.Title>(65);
				bottom.AddAttribute(66, "ChildContent", (RenderFragment)(title =>
				{
					title.OpenElement(67, "h1");
					title.AddAttribute(68, "class", "fw-bold");
					title.AddContent(69, Localize("User Funds Reconciliation"));
					title.CloseElement();
				}));
				bottom.CloseComponent();
			}));
			builder.AddAttribute(70, "ChildContent", (RenderFragment)BuildBody);
			builder.CloseComponent();

			BuildDenominationDialog(builder);

			builder.OpenComponent<PosDialogBox>(280);
			builder.AddComponentParameter(281, "HeaderText", Localize("Confirmation"));
			builder.AddComponentParameter(282, "IconClass", "fa-solid fa-check-circle");
			// Shown when Save sets ShowConfirmationDialog. IsVisibleChanged writes each close back
			// into the flag, so the dialog can be reopened.
			builder.AddComponentParameter(283, "OnClickAction", EventCallback.Factory.Create(this, ConfirmSave));
			builder.AddComponentParameter(284, "IconColor", "green");
			builder.AddComponentParameter(285, "IsVisible", ShowConfirmationDialog);
			builder.AddComponentParameter(286, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowConfirmationDialog = value));
			builder.CloseComponent();

			builder.OpenComponent<PosDialogBox>(287);
			builder.AddComponentParameter(288, "HeaderText", Localize("Discard Confirmation"));
			builder.AddComponentParameter(289, "IconClass", "fa-solid fa-warning");
			builder.AddComponentParameter(290, "OnClickAction", EventCallback.Factory.Create(this, ConfirmDiscard));
			builder.AddComponentParameter(291, "IconColor", "#ffb818");
			builder.AddComponentParameter(292, "IsVisible", ShowDiscardDialogBox);
			builder.AddComponentParameter(293, "IsVisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowDiscardDialogBox = value));
			builder.CloseComponent();

			// Closing this dialog sends false through VisibleChanged into ShowBreakdownReport,
			// whose setter then calls ConfirmFundsSave.
			builder.OpenComponent<SfDialog>(294);
			builder.AddComponentParameter(295, "ShowCloseIcon", true);
			builder.AddComponentParameter(296, "Visible", ShowBreakdownReport);
			builder.AddComponentParameter(297, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowBreakdownReport = value));
			builder.AddAttribute(298, "ChildContent", (RenderFragment)(dialog =>
			{
				dialog.OpenComponent<DialogTemplates>(299);
				dialog.AddAttribute(300, "Header", (RenderFragment)(header => header.AddContent(301, Localize("Print Report"))));
				dialog.AddAttribute(302, "Content", (RenderFragment)(content =>
				{
					content.OpenComponent<ViewPdfBase64>(303);
					content.AddComponentParameter(304, "Base64", Base64);
					content.CloseComponent();
				}));
				dialog.CloseComponent();
			}));
			builder.CloseComponent();
		}
		// Both style blocks are added on every render, whether or not the report has loaded.
		builder.AddMarkupContent(305, PageStyle);
		builder.AddMarkupContent(306, SmallScreenStyle);
	}

	private void BuildTopLeft(RenderTreeBuilder builder)
	{
		builder.OpenElement(3, "div");
		builder.AddAttribute(4, "class", "d-flex gap-3");
		// Comparing with Empty tells whether a host supplied ShiftUser, which decides between the
		// standalone and the hosted toolbar.
		if (ShiftUser.Equals(EventCallback<ShiftUserBaseView>.Empty))
		{
			builder.OpenElement(5, "div");
			builder.AddAttribute(6, "class", "d-flex flex-column gap-1");
			string Shifturl = $"./ConcilReport/{ShiftId}";
			string url = $"./ConcilReport/{Id}/{ShiftId}/{ShiftUserId}";
			builder.OpenComponent<SfBreadcrumb>(7);
			builder.AddAttribute(8, "ChildContent", (RenderFragment)(breadcrumb =>
			{
				breadcrumb.OpenComponent<BreadcrumbItems>(9);
				breadcrumb.AddAttribute(10, "ChildContent", (RenderFragment)(items =>
				{
					items.OpenComponent<BreadcrumbItem>(11);
					items.AddComponentParameter(12, "Text", DictionaryService.IsEnglish ? "Home" : "الصفحة الرئسية");
					items.AddComponentParameter(13, "IconCss", "e-icons e-home");
					items.AddComponentParameter(14, "Url", "/");
					items.CloseComponent();
					items.OpenComponent<BreadcrumbItem>(16);
					items.AddComponentParameter(17, "Text", Localize("All Funds Reconciliation List"));
					items.AddComponentParameter(18, "Url", "./AllConcilReport");
					items.CloseComponent();
					items.OpenComponent<BreadcrumbItem>(20);
					items.AddComponentParameter(21, "Text", Localize("Shift Funds Reconciliation"));
					items.AddComponentParameter(22, "Url", Shifturl);
					items.CloseComponent();
					items.OpenComponent<BreadcrumbItem>(24);
					items.AddComponentParameter(25, "Text", Localize("User Funds Reconciliation"));
					items.AddComponentParameter(26, "Url", url);
					items.CloseComponent();
				}));
				breadcrumb.CloseComponent();
			}));
			builder.CloseComponent();

			builder.OpenElement(28, "div");
			builder.AddAttribute(29, "class", "d-flex gap-2");
			// Discard appears only with unsaved edits. The saved message replaces the Save button
			// only when a save has happened and nothing has changed since.
			if (ChangeOccured)
			{
				builder.OpenComponent<MdButton>(30);
				builder.AddComponentParameter(31, "FontSize", 1.6);
				builder.AddComponentParameter(32, "IconClass", "fa-solid fa-times");
				builder.AddComponentParameter(33, "Color", MdButton.Colors.Red);
				builder.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create(this, Discard));
				builder.AddAttribute(35, "ChildContent", (RenderFragment)(text => text.AddContent(36, Localize("Discard"))));
				builder.CloseComponent();
			}
			if (SavedStatus && !ChangeOccured)
			{
				builder.OpenElement(37, "h6");
				builder.AddAttribute(38, "class", "saved");
				builder.AddContent(39, Localize("Cash Handover Fields Saved"));
				builder.CloseElement();
			}
			else
			{
				builder.OpenComponent<MdButton>(40);
				builder.AddComponentParameter(41, "FontSize", 1.6);
				builder.AddComponentParameter(42, "IconClass", "fa-solid fa-save");
				builder.AddComponentParameter(43, "Color", MdButton.Colors.Green);
				builder.AddComponentParameter(44, "Confirm", true);
				builder.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create(this, ConfirmSave));
				builder.AddAttribute(46, "ChildContent", (RenderFragment)(text => text.AddContent(47, Localize("Save"))));
				builder.CloseComponent();
			}
			builder.CloseElement();
			builder.CloseElement();
		}
		else
		{
			builder.OpenElement(48, "div");
			builder.AddAttribute(49, "class", "d-flex gap-2");
			builder.OpenComponent<MdButton>(50);
			builder.AddComponentParameter(51, "FontSize", 1.6);
			builder.AddComponentParameter(52, "IconClass", "fa-solid fa-save fa-solid-white");
			builder.AddComponentParameter(53, "Color", MdButton.Colors.Green);
			builder.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create(this, FundsSave));
			builder.AddAttribute(55, "ChildContent", (RenderFragment)(text => text.AddContent(56, Localize("Save and Close User Shift"))));
			builder.CloseComponent();
			// The Perform Later button depends on profile policy 35 being active, and Profile must
			// be loaded.
			if (Profile != null && Profile.PosProfilePolicies.Any(policy => policy.PolicyId == 35 && policy.IsActive))
			{
				builder.OpenComponent<MdButton>(57);
				builder.AddComponentParameter(58, "FontSize", 1.6);
				builder.AddComponentParameter(59, "IconClass", "fa-solid fa-times fa-solid-white");
				builder.AddComponentParameter(60, "Color", MdButton.Colors.Red);
				builder.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create(this, performlater));
				builder.AddAttribute(62, "ChildContent", (RenderFragment)(text => text.AddContent(63, Localize("Perform Later IN ERP System"))));
				builder.CloseComponent();
			}
			builder.CloseElement();
		}
		builder.CloseElement();
	}

	private void BuildBody(RenderTreeBuilder builder)
	{
		builder.OpenElement(71, "section");
		builder.AddAttribute(72, "class", "container-fuid d-flex flex-column gap-4");
		if (ConcilReportData != null)
		{
			builder.OpenElement(73, "div");
			builder.AddAttribute(74, "class", "d-flex flex-column gap-3");
			builder.OpenElement(75, "h4");
			builder.AddAttribute(76, "class", "fw-bold");
			builder.AddContent(77, Localize("Details"));
			builder.CloseElement();
			builder.OpenElement(79, "div");
			builder.AddAttribute(80, "class", "row row-cols-1 row-cols-sm-2 row-cols-lg-3");

			builder.OpenElement(81, "div");
			builder.AddAttribute(82, "class", "col d-flex align-items-center gap-3 p-2");
			string cashierId = ConcilReportData.UserId.ToString();
			builder.OpenElement(83, "span");
			builder.AddAttribute(84, "class", "property align-fields-center");
			builder.AddContent(85, Localize("Cashier Id:"));
			builder.CloseElement();
			builder.AddContent(86, " ");
			builder.OpenComponent<SfTextBox>(87);
			builder.AddComponentParameter(88, "Value", cashierId);
			builder.AddComponentParameter(89, "Enabled", false);
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenElement(91, "div");
			builder.AddAttribute(92, "class", "col d-flex align-items-center gap-3 p-2");
			builder.OpenElement(93, "span");
			builder.AddAttribute(94, "class", "property align-fields-center");
			builder.AddContent(95, Localize("Cashier Name:"));
			builder.CloseElement();
			builder.AddContent(96, " ");
			builder.OpenComponent<SfTextBox>(97);
			builder.AddComponentParameter(98, "Enabled", false);
			builder.AddComponentParameter(99, "Value", ConcilReportData.UserName);
			builder.AddComponentParameter(100, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ConcilReportData.UserName = value));
			builder.AddComponentParameter(101, "ValueExpression", (Expression<Func<string>>)(() => ConcilReportData.UserName));
			builder.CloseComponent();
			builder.CloseElement();

			builder.OpenElement(103, "div");
			builder.AddAttribute(104, "class", "col d-flex align-items-center gap-3 p-2");
			builder.OpenElement(105, "span");
			builder.AddAttribute(106, "class", "property align-fields-center");
			builder.AddContent(107, Localize("Machine:"));
			builder.CloseElement();
			builder.AddContent(108, "  ");
			builder.OpenComponent<SfTextBox>(109);
			builder.AddComponentParameter(110, "Enabled", false);
			builder.AddComponentParameter(111, "Value", MachineName);
			builder.AddComponentParameter(112, "ValueChanged", EventCallback.Factory.Create<string>(this, value => MachineName = value));
			builder.AddComponentParameter(113, "ValueExpression", (Expression<Func<string>>)(() => MachineName));
			builder.CloseComponent();
			builder.CloseElement();

			builder.CloseElement();
			builder.CloseElement();

			// Discount and returns are shown read-only, and only to users holding the sales
			// insights permission.
			if (VIEWSALESINSIGHTS)
			{
				builder.OpenElement(114, "div");
				builder.AddAttribute(115, "class", "d-flex flex-column gap-3");
				builder.OpenElement(116, "h4");
				builder.AddAttribute(117, "class", "fw-bold");
				builder.AddContent(118, Localize("Discounts and Returns"));
				builder.CloseElement();
				builder.OpenElement(120, "div");
				builder.AddAttribute(121, "class", "row row-cols-1 row-cols-sm-2 row-cols-lg-3");

				builder.OpenElement(122, "div");
				builder.AddAttribute(123, "class", "col d-flex align-items-center gap-3 p-2");
				builder.OpenElement(124, "span");
				builder.AddAttribute(125, "class", "property align-fields-center");
				builder.AddContent(126, Localize("Discount Amount:"));
				builder.CloseElement();
				builder.AddContent(127, " ");
				builder.OpenComponent<SfNumericTextBox<double>>(128);
				builder.AddComponentParameter(129, "Enabled", false);
				builder.AddComponentParameter(130, "Value", ConcilReportData.Discount);
				builder.AddComponentParameter(131, "ValueChanged", EventCallback.Factory.Create<double>(this, value => ConcilReportData.Discount = value));
				builder.AddComponentParameter(132, "ValueExpression", (Expression<Func<double>>)(() => ConcilReportData.Discount));
				builder.CloseComponent();
				builder.CloseElement();

				builder.OpenElement(134, "div");
				builder.AddAttribute(135, "class", "col d-flex align-items-center gap-3 p-2");
				builder.OpenElement(136, "span");
				builder.AddAttribute(137, "class", "property align-fields-center");
				builder.AddContent(138, Localize("Return Amount:"));
				builder.CloseElement();
				builder.AddContent(139, " ");
				builder.OpenComponent<SfNumericTextBox<double>>(140);
				builder.AddComponentParameter(141, "Enabled", false);
				builder.AddComponentParameter(142, "Value", ConcilReportData.Returns);
				builder.AddComponentParameter(143, "ValueChanged", EventCallback.Factory.Create<double>(this, value => ConcilReportData.Returns = value));
				builder.AddComponentParameter(144, "ValueExpression", (Expression<Func<double>>)(() => ConcilReportData.Returns));
				builder.CloseComponent();
				builder.CloseElement();

				builder.CloseElement();
				builder.CloseElement();
			}

			builder.OpenElement(145, "div");
			builder.AddAttribute(146, "class", "d-flex flex-column gap-3");
			builder.OpenComponent<SfCard>(147);
			builder.AddComponentParameter(148, "ID", "HugeImage");
			builder.AddAttribute(149, "ChildContent", (RenderFragment)(card =>
			{
				card.OpenComponent<CardHeader>(150);
				card.AddComponentParameter(151, "Title", Localize("Sales Insights"));
				card.CloseComponent();
				card.OpenComponent<CardContent>(153);
				card.AddAttribute(154, "ChildContent", (RenderFragment)BuildSalesInsightsTable);
				card.CloseComponent();
			}));
			builder.CloseComponent();
			// Shown only with the insights permission and at least one sales statement.
			// TotalGainLoss is written with the company's currency format and currency name.
			if (VIEWSALESINSIGHTS && ConcilReportData.SalesStatements.Count != 0)
			{
				builder.OpenElement(221, "div");
				builder.AddAttribute(222, "class", "d-flex flex-column gap-3");
				builder.OpenElement(223, "h4");
				builder.AddAttribute(224, "class", "fw-bold");
				builder.AddAttribute(225, "style", "text-align: end;");
				builder.AddContent(226, Localize("Total Difference in Local Currency:"));
				builder.AddContent(227, "  ");
				builder.AddContent(228, TotalGainLoss.ToString(CompanyInfo.CurrencyDecimalPlaces));
				builder.AddContent(229, " ");
				builder.AddContent(230, CompanyInfo.CurrencyName);
				builder.CloseElement();
				builder.CloseElement();
			}
			builder.CloseElement();
		}
		builder.CloseElement();
	}

	/// <summary>
	/// Columns and cells are added under the same VIEWSALESINSIGHTS checks, so the header and the
	/// body always have the same number of columns.
	/// </summary>
	private void BuildSalesInsightsTable(RenderTreeBuilder builder)
	{
		builder.OpenElement(155, "table");
		builder.OpenElement(156, "thead");
		builder.OpenElement(157, "tr");
		builder.OpenElement(158, "th");
		builder.OpenElement(159, "h4");
		builder.AddAttribute(160, "class", "fw-bold");
		builder.AddContent(161, Localize("Transaction Type"));
		builder.CloseElement();
		builder.CloseElement();
		if (VIEWSALESINSIGHTS)
		{
			builder.OpenElement(162, "th");
			builder.OpenElement(163, "h4");
			builder.AddAttribute(164, "class", "fw-bold");
			builder.AddContent(165, Localize("Book Value"));
			builder.CloseElement();
			builder.CloseElement();
		}
		builder.OpenElement(166, "th");
		builder.OpenElement(167, "h4");
		builder.AddAttribute(168, "class", "fw-bold");
		builder.AddContent(169, Localize("Actual Value"));
		builder.CloseElement();
		builder.CloseElement();
		if (VIEWSALESINSIGHTS)
		{
			builder.OpenElement(170, "th");
			builder.OpenElement(171, "h4");
			builder.AddAttribute(172, "class", "fw-bold");
			builder.AddContent(173, Localize("Difference"));
			builder.CloseElement();
			builder.CloseElement();
		}
		builder.CloseElement();
		builder.CloseElement();

		builder.OpenElement(175, "tbody");
		// Pairing each row with its index gives the input callbacks a position to pass to
		// Changehappend and ShowDenomination. Each iteration captures its own row, so every lambda
		// binds to its own record.
		foreach (var row in CashHandoverRecord.Select((value, index) => new { value, index }))
		{
			// The format follows the row currency's decimal places, so 3 gives "#0.000" and 0
			// gives "#0". The row's CurrencyId must be set and present in Currencies, or Value or
			// First throws.
			int decimals = Currencies.First(v => v.Id == row.value.CurrencyId.Value).DecimalPlaces;
			string format = decimals > 0 ? "#0." + new string('0', decimals) : "#0";
			bool countedByDenomination = row.value.PaymentTypeId == 1 || row.value.PaymentTypeId == 20;

			builder.OpenElement(176, "tr");
			if (row.value.PaymentTypeId == 1)
			{
				builder.OpenElement(177, "td");
				builder.AddContent(178, row.value.PaymentTypeName);
				builder.AddContent(179, " (Local)");
				builder.CloseElement();
			}
			else
			{
				builder.OpenElement(180, "td");
				builder.AddContent(181, row.value.PaymentTypeName);
				if (row.value.PaymentTypeId == 20)
				{
					builder.OpenElement(182, "span");
					builder.AddContent(183, "- ");
					builder.AddContent(184, row.value.CurrencyFullName);
					builder.CloseElement();
				}
				builder.CloseElement();
			}
			if (VIEWSALESINSIGHTS)
			{
				builder.OpenElement(185, "td");
				builder.AddContent(186, row.value.BookValue.ToString(format));
				builder.AddContent(187, " ");
				builder.AddContent(188, row.value.CurrencyName);
				builder.CloseElement();
			}

			builder.OpenElement(189, "td");
			builder.OpenElement(190, "div");
			builder.AddAttribute(191, "style", "display: flex; flex-direction: column;");
			builder.OpenComponent<SfNumericTextBox<double>>(192);
			// Typed entry is disabled only for payment types 1 and 20 in denomination mode, where
			// CountDenomination writes ActualValue. ValueChanged stores the number, and OnChange
			// then recomputes GainLoss and the total.
			builder.AddComponentParameter(193, "Enabled", !OpeningBalnaceBydenomination || !countedByDenomination);
			builder.AddComponentParameter(194, "Width", "100%");
			builder.AddComponentParameter(195, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => Changehappend(row.index)));
			builder.AddComponentParameter(196, "ValidateDecimalOnType", true);
			builder.AddComponentParameter(197, "Format", format);
			builder.AddComponentParameter(198, "Decimals", (int?)decimals);
			builder.AddComponentParameter(199, "Value", row.value.ActualValue);
			builder.AddComponentParameter(200, "ValueChanged", EventCallback.Factory.Create<double>(this, value => row.value.ActualValue = value));
			builder.AddComponentParameter(201, "ValueExpression", (Expression<Func<double>>)(() => row.value.ActualValue));
			builder.CloseComponent();
			if (OpeningBalnaceBydenomination && countedByDenomination)
			{
				builder.OpenComponent<MdButton>(202);
				builder.AddComponentParameter(203, "Width", "100%");
				// Always passes the main currency id, so the dialog takes its decimal places from
				// the main currency whatever the row's own currency is.
				builder.AddComponentParameter(204, "OnClick", EventCallback.Factory.Create(this, () => ShowDenomination(CompanyInfo.MainCurrencyId.Value, row.index)));
				builder.AddAttribute(205, "ChildContent", (RenderFragment)(text =>
				{
					text.AddMarkupContent(206, "<i class=\"fa-solid fa-save \" aria-hidden=\"true\"></i> ");
					text.AddContent(207, Localize("Show Denomination"));
				}));
				builder.CloseComponent();
			}
			builder.CloseElement();
			builder.CloseElement();

			if (VIEWSALESINSIGHTS)
			{
				builder.OpenElement(208, "td");
				builder.OpenComponent<SfNumericTextBox<double>>(209);
				builder.AddComponentParameter(210, "ValidateDecimalOnType", true);
				builder.AddComponentParameter(211, "Format", format);
				builder.AddComponentParameter(212, "Decimals", (int?)decimals);
				builder.AddComponentParameter(213, "Width", "90%");
				builder.AddComponentParameter(214, "Enabled", false);
				builder.AddComponentParameter(215, "Value", row.value.GainLoss);
				builder.AddComponentParameter(216, "ValueChanged", EventCallback.Factory.Create<double>(this, value => row.value.GainLoss = value));
				builder.AddComponentParameter(217, "ValueExpression", (Expression<Func<double>>)(() => row.value.GainLoss));
				builder.CloseComponent();
				builder.CloseElement();
			}
			builder.CloseElement();
		}
		// Adds a single message row when there are no reconciliation rows, so the table body is
		// never left empty.
		if (!CashHandoverRecord.Any())
		{
			builder.OpenElement(218, "tr");
			builder.OpenElement(219, "td");
			builder.AddContent(220, Localize("No Transactions Occurred."));
			builder.CloseElement();
			builder.CloseElement();
		}
		builder.CloseElement();
		builder.CloseElement();
	}

	/// <summary>
	/// A modal dialog listing the denominations of the row at SelectedIndex, with a count box for
	/// each and the running total as its caption.
	/// </summary>
	private void BuildDenominationDialog(RenderTreeBuilder builder)
	{
		builder.OpenComponent<SfDialog>(231);
		builder.AddComponentParameter(232, "ID", "DenominationBox");
		builder.AddComponentParameter(233, "ShowCloseIcon", true);
		builder.AddComponentParameter(234, "Width", "300px");
		builder.AddComponentParameter(235, "IsModal", true);
		builder.AddComponentParameter(236, "Visible", ShowCurrencyDenominationDialogBox);
		builder.AddComponentParameter(237, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowCurrencyDenominationDialogBox = value));
		builder.AddAttribute(238, "ChildContent", (RenderFragment)(dialog =>
		{
			dialog.OpenComponent<DialogTemplates>(239);
			dialog.AddAttribute(240, "Header", (RenderFragment)(header => header.AddContent(241, Localize("Currency Denomination"))));
			dialog.AddAttribute(242, "Content", (RenderFragment)(content =>
			{
				// The selected currency's decimal places build a composite format, so 2 gives
				// "{0:F2}", which shows 12.5 as "12.50".
				int decimals = SelectedCurrency.DecimalPlaces;
				string numberFormat = "{0:F" + decimals.ToString() + "}";

				content.OpenElement(243, "div");
				content.AddAttribute(244, "class", " d-flex justify-content-start opening-balance-table");
				content.OpenElement(245, "table");
				content.OpenElement(246, "caption");
				content.AddContent(247, Localize("Total Amount:"));
				content.AddContent(248, " ");
				content.AddContent(249, string.Format(numberFormat, TotalSelectedCurrency));
				content.AddContent(250, " ");
				content.AddContent(251, SelectedPosDenomination?.CurrencyName);
				content.CloseElement();

				content.OpenElement(253, "thead");
				content.OpenElement(254, "tr");
				content.OpenElement(255, "th");
				content.AddAttribute(256, "scope", "col");
				content.AddContent(257, Localize("Monetary"));
				content.CloseElement();
				content.OpenElement(259, "th");
				content.AddAttribute(260, "scope", "col");
				content.AddContent(261, Localize("Count"));
				content.CloseElement();
				content.CloseElement();
				content.CloseElement();

				content.OpenElement(263, "tbody");
				foreach (var currency in CashHandoverRecord[SelectedIndex].ActualValueDenomination)
				{
					string denomination = string.Format(numberFormat, currency.DenominationValue);
					content.OpenElement(264, "tr");
					content.OpenElement(265, "td");
					content.AddAttribute(266, "data-label", Localize("Monetary"));
					content.AddContent(267, denomination + " " + currency.DenominationUnit);
					content.CloseElement();
					content.OpenElement(269, "td");
					content.AddAttribute(270, "data-label", Localize("Count"));
					content.OpenComponent<SfNumericTextBox<int>>(271);
					// Enter, focus-out and blur each trigger a recount after ValueChanged has
					// stored the new count, so the caption total and the row's ActualValue follow
					// the typed counts. Min 0 keeps the count box from going negative.
					content.AddAttribute(272, "onkeypress", EventCallback.Factory.Create<KeyboardEventArgs>(this, Enter));
					content.AddAttribute(273, "onfocusout", EventCallback.Factory.Create<FocusEventArgs>(this, () => CountDenomination()));
					content.AddComponentParameter(274, "OnBlur", EventCallback.Factory.Create<FocusEventArgs>(this, () => CountDenomination()));
					content.AddComponentParameter(275, "Placeholder", Localize("Count"));
					content.AddComponentParameter(276, "Min", 0);
					content.AddComponentParameter(277, "Value", currency.Count);
					content.AddComponentParameter(278, "ValueChanged", EventCallback.Factory.Create<int>(this, value => currency.Count = value));
					content.AddComponentParameter(279, "ValueExpression", (Expression<Func<int>>)(() => currency.Count));
					content.CloseComponent();
					content.CloseElement();
					content.CloseElement();
				}
				content.CloseElement();
				content.CloseElement();
				content.CloseElement();
			}));
			dialog.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Styles for the whole page, covering the close icon, headers, disabled inputs, card titles,
	/// field labels, the saved message, tables and the denomination dialog background.
	/// </summary>
	private const string PageStyle = @"<style>
	span.e-icon-dlg-close.e-icons.e-btn-icon {
		color: white;
		font-size: 2.3rem !important;
	}

	.header {
		border-bottom: 1px solid #f96b0152 !important;
		background-color: #f5f6fa !important;
	}

	.e-input[disabled], .e-input-group .e-input[disabled], .e-input-group.e-control-wrapper .e-input[disabled], .e-input-group.e-disabled, .e-input-group.e-control-wrapper.e-disabled, .e-float-input input[disabled], .e-float-input.e-control-wrapper input[disabled], .e-float-input textarea[disabled], .e-float-input.e-control-wrapper textarea[disabled], .e-float-input.e-disabled, .e-float-input.e-control-wrapper.e-disabled {
		-webkit-text-fill-color: #808080 !important;
	}

	.e-card .e-card-header .e-card-header-caption .e-card-header-title {
		font-size: calc(1.275rem + .3vw) !important;
		line-height: 1.5 !important;
		font-weight: 500 !important;
		color: #3e3221 !important;
	}

	.property {
		flex: 0 0 auto;
		width: 35%;
		font-size: 1.2rem;
		text-align: left;
	}

	.align-fields-center {
		text-align: center;
	}

	.saved {
		color: GREEN !important;
		padding-top: 1rem !important;
	}

	table {
		border: 1px solid #ccc;
		border-collapse: collapse;
		margin: 0;
		padding: 0;
		width: 100%;
		table-layout: fixed;
		color: black;
	}

		table caption {
			font-size: 1.5em;
			margin: .5em 0 .75em;
		}

		table tr {
			background-color: #f8f8f8;
			border: 1px solid #ddd;
			padding: .35em;
		}

		table th,
		table td {
			padding: .625em;
			text-align: center;
			font-weight: bold;
			color: black;
		}

		table th {
			font-size: .85em;
			letter-spacing: .1em;
			text-transform: uppercase;
		}

	button.e-control.e-btn.e-lib.e-flat.Cancel-button.e-primary {
		width: 100px !important;
	}

	div#DenominationBox {
		background: var(--sn-primary);
	}
</style>

";

	/// <summary>
	/// On narrow screens, each table row becomes a block and the header is hidden visually while
	/// staying in the markup. Each cell is labelled from its data-label attribute through ::before,
	/// which is why the dialog cells carry data-label.
	/// </summary>
	private const string SmallScreenStyle = @"<style media=""media screen and (max-width: 600px)"">
	table {
		border: 0;
	}

		table caption {
			font-size: 1.3em;
		}

		table thead {
			border: none;
			clip: rect(0 0 0 0);
			height: 1px;
			margin: -1px;
			overflow: hidden;
			padding: 0;
			position: absolute;
			width: 1px;
		}

		table tr {
			border-bottom: 3px solid #ddd;
			display: block;
			margin-bottom: .625em;
		}

		table td {
			border-bottom: 1px solid #ddd;
			display: block;
			font-size: .8em;
			text-align: right;
		}

			table td::before {
				content: attr(data-label);
				float: left;
				font-weight: bold;
				text-transform: uppercase;
			}

			table td:last-child {
				border-bottom: 0;
			}
</style>";
}
