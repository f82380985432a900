/*
 * Backs a Blazor page that edits one point-of-sale profile: its payment types, policies, POS
 * currencies, customer service devices, delivery time window, default opening balance by
 * denomination, and the location's payment setups. Each parameter set loads the profile and
 * related data from the services, then snapshots them into the Temp* copies. Edits raise
 * ChangeOccured, and Save and Discard open confirmation dialogs. ConfirmSave writes through the
 * services and retakes the snapshot, and ConfirmDiscard rebuilds the profile from that snapshot.
 * Payment setup grid rows are saved and deleted straight through their own service, apart from
 * Save.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using GaldaTra.Blazor.Shared.Services;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Common.ViewModels.POS;
using SoldaRa.PointOfSale.ViewModels;
using PosProfileView = GaldaTra.Common.ViewModels.POS.PosProfileView;
using PosProfilePolicyView = GaldaTra.Common.ViewModels.POS.PosProfilePolicyView;
namespace GaldaTra.Common.Pages.PointofSales
{
    /// <summary>
    /// Base class for the profile page; the markup binds to its public properties and calls its
    /// handlers, and the component references (PolicyGrid, DeliverySlider, ComboObj, Grid) are used
    /// from the handlers.
    /// </summary>
    public class PosProfileBase : ComponentBase
    {
        #region Injects
        [Inject] public PosProfileService posProfileService { get; set; } = default!;
        [Inject] public PosLoyaltyPgrmService posRoyaltyPgrmService { get; set; } = default!;
        [Inject] public UserLocationAccessService UserLocationAccessService { get; set; } = default!;
        [Inject] public NavigationManager NavigationManager { get; set; } = default!;
        [Inject] public LanguageHelper _languageHelper { get; set; } = default!;
        [Inject] public DictionaryService DictionaryService { get; set; } = default!;
        [Inject] public PosShiftService posShiftService { get; set; } = default!;
        [Inject] public ConcilReportService concilReportService { get; set; } = default!;
        [Inject] public CurrencyDenominationService currencyDenominationService { get; set; } = default!;
        [Inject] public IToastService toastService { get; set; } = default!;
        [Inject] public PosPaymentSetupService PosPaymentSetupService { get; set; } = default!;

        /// <summary>
        /// Route value used two ways: cast to short as the profile key for GetProfile, passed as-is
        /// to UpdateDefaultOpeningBalance, and compared with LocationId when checking the user's
        /// locations.
        /// </summary>
        [Parameter]
        public int Id { get; set; }
        public string AlertMessage { get; set; } = string.Empty;
        /// <summary>
        /// Page the user is sent to when Id is not among their accessible locations.
        /// </summary>
        public string NavgationUrl { get; set; } = "PosProfile";
        /// <summary>
        /// Set by ChangeHasOccured and the add/remove handlers; cleared only after a save or a
        /// discard completes.
        /// </summary>
        public bool ChangeOccured { get; set; } = false;
        /// <summary>
        /// Set by CountDenomination; it makes ConfirmSave apply the active-shift check and write
        /// DenominationCount, which is otherwise not saved.
        /// </summary>
        public bool DenominationChangeOccured { get; set; } = false;
        /// <summary>
        /// Shared by both dialogs, so Save and Discard each overwrite it before showing theirs.
        /// </summary>
        public string ConfirmationMessage { get; set; } = "Are You Sure? You Want To Discard The Changes.";
        public bool ShowAlertDialogBox { get; set; }
        public bool ShowConfirmationDialogBox { get; set; }
        public bool ShowDiscardDialogBox { get; set; }
        public bool ShowDenominationsDialogBox { get; set; }
        public bool IsRender { get; set; }
        public bool ShowSaveLoadingSpinner { get; set; }
        public bool ShowLoadingSpinner { get; set; }
        /// <summary>
        /// Sum of Count times DenominationValue over DenominationCount; for example 3 of 50 plus 2
        /// of 10 gives 170.
        /// </summary>
        public double TotalOpeningBalance { get; set; } = 0;
        /// <summary>
        /// The Temp* members hold the state as last loaded or saved; ConfirmDiscard restores from
        /// clones of them so that they stay intact for later discards.
        /// </summary>
        public List<CustomerServiceDeviceView> TempCustomerServiceDevice { get; set; } = new();
        public List<PaymentType> paymentTypes { get; set; } = new();
        public SfMultiSelect<List<string>, PaymentType> PaySelect { get; set; } = new();
        public PosProfileView posProfile { get; set; } = new();
        public PosProfileView TempPosProfieView { get; set; } = new();
        public List<PosProfilePaymentView> TempPosProfilePayments { get; set; } = new();
        public List<PosProfilePolicyView> TempPosProfilePolicies { get; set; } = new();
        public List<PosProfileProductView> TempPosProfileProducts { get; set; } = new();
        public PosDeliveryProfileView TempPosDeliveryProfile { get; set; } = new();
        /// <summary>
        /// ConfirmSave ends any pending row edit on this grid before comparing policies, and
        /// ConfirmDiscard refreshes it after restoring them.
        /// </summary>
        public SfGrid<PosProfilePolicyView> PolicyGrid { get; set; } = new();
        public List<string> Types { get; set; } = new();
        public List<UserLocationAccessView> UserLocations { get; set; } = new();
        /// <summary>
        /// One entry per denomination with its count, either as stored for the profile or built
        /// with zero counts from the company currency.
        /// </summary>
        public List<PosOpeningBalanceByDenominationView> DenominationCount { get; set; } = new();
        public List<CurrencyView> AllPosCurrencies { get; set; } = new();
        public List<CurrencyView> SelectedPosCurrencies { get; set; } = new();
        public List<CurrencyView> TempSelectedPosCurrencies { get; set; } = new();
        public List<CurrencyView> PosDenominations { get; set; } = new();
        /// <summary>
        /// The POS currency whose Id equals the company's main currency; null when none matches,
        /// and then the opening balance falls back to an empty list.
        /// </summary>
        public CurrencyView CompanyCurrencyDenominations { get; set; } = new();
        public SfSlider<int[]> DeliverySlider { get; set; } = new();
        /// <summary>
        /// Two values, start and end, in milliseconds since midnight, as built in
        /// LoadDeliveryTimeSlider and ConfirmDiscard.
        /// </summary>
        public int[] SliderValues = default!;
        public List<PosPaymentSetupView> PosPaymentList { get; set; } = new();
        public SfComboBox<short?, PaymentType> ComboObj = new();
        /// <summary>
        /// Holds the text last typed into the payment type combo box filter.
        /// </summary>
        public string Custom { get; set; } = string.Empty;

        #endregion

        public int[] InvoiceDesigner = { 11, 13, 14, 39, 40, 41 };
        public int[] Configration = { 17, 19, 20 };
        public int[] NoShow = { 22, 30, 33, 35, 36 };
        /// <summary>
        /// Screen code passed to PrepareScreenDictionaryAsync; the payment setup toasts use a
        /// separate dictionary for screen 1334 held in langDictoinary.
        /// </summary>
        public int ScreenCode { get; set; } = 238;
        public CompanyCurrencyView CurrencyFormat { get; set; } = default!;
        public Dictionary<string, string> langDictoinary { get; set; } = new();


        #region OnParameterSet
        /// <summary>
        /// The load steps run in sequence because each needs the one before it.
        /// LoadPaymentTypeAndProfile sets posProfile and CurrencyFormat, LoadCurrencyData needs
        /// MainCurrencyId, and LoadOpeningBalanceData needs posProfile.Id and
        /// CompanyCurrencyDenominations. CopyProfile comes last so the snapshot includes
        /// SelectedPosCurrencies. The whole load runs on every parameter set, so any unsaved edits
        /// are replaced by freshly loaded data.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            try
            {
                await DictionaryService.PrepareScreenDictionaryAsync(ScreenCode);

                ShowLoadingSpinner = true;
                UserLocations = await GetUserLocations();
                // NavigateTo does not end this method, so the loads below still run when the user
                // has no access.
                ValidateUserLocationExists();
                await LoadPaymentTypeAndProfile();
                await LoadCurrencyData();
                await LoadOpeningBalanceData();
                await LoadPosCurrencies();
                LoadDeliveryTimeSlider();
                // Replaces the list set in LoadPaymentTypeAndProfile; OnFiltering searches this
                // list.
                paymentTypes = await PosPaymentSetupService.GetPaymentTypes();
                langDictoinary = await DictionaryService.GetScreenDictionaryAsync(1334);
                // Payment setups are fetched for the profile's location, so this needs posProfile
                // from the earlier load.
                PosPaymentList = (await PosPaymentSetupService.GetPaymentSetups(posProfile.LocationId)).ToList();


                ShowLoadingSpinner = false;


                IsRender = true;
                // Snapshot taken only after every load, so Discard returns to exactly this state.
                CopyProfile();

            }
            catch (Exception ex)
            {
                // Any failure in the sequence is rethrown wrapped with the method name, leaving
                // ShowLoadingSpinner as it was when the step failed.
                throw new Exception($"An error occurred in OnParametersSetAsync.", ex);
            }
        }

        private async Task<List<UserLocationAccessView>> GetUserLocations()
        {
            return (await UserLocationAccessService.GetUserLocations(true)).ToList();
        }

        private void ValidateUserLocationExists()
        {
            // Id is compared with LocationId here, while elsewhere it is used as the profile key.
            if (!UserLocations.Any(v => v.LocationId == Id))
            {
                NavigationManager.NavigateTo(NavgationUrl, false);
            }
        }

        private async Task LoadPaymentTypeAndProfile()
        {
            // The payment type request is started before the profile is awaited, so the two calls
            // overlap.
            var paymentTypesTask = posProfileService.GetPaymentType();
            posProfile = await posProfileService.GetProfile((short)Id);
            paymentTypes = (await paymentTypesTask).ToList();
            // Names of the profile's current payment types, used as the selected values of the
            // payment type multi-select.
            Types = posProfile.PosProfilePayments.Select(v => v.PaymentTypeName).ToList();
            CurrencyFormat = await concilReportService.GetCompanyCurrrency();
        }

        private async Task LoadCurrencyData()
        {
            PosDenominations = (await currencyDenominationService.GetPosCurrencies()).ToList();
            PosDenominations?.ForEach(currency =>
            {
                // Each currency's denominations are sorted by ascending value; a null list stays
                // null.
                currency.PosCurrencyDenominations = currency.PosCurrencyDenominations?.OrderBy(v => v.DenominationValue).ToList();
            });

            // Depends on CurrencyFormat having been set in LoadPaymentTypeAndProfile.
            CompanyCurrencyDenominations = PosDenominations.FirstOrDefault(v => v.Id == CurrencyFormat.MainCurrencyId);
        }


        private async Task LoadOpeningBalanceData()
        {
            // Get Default Denomination
            var DefaultPosProfileOpeningBalanceByDenominations = await posProfileService.GetDefaultOpeningBalance(posProfile.Id);

            // Stored defaults win, and the total is computed from them. Otherwise one zero-count
            // row is built per company currency denomination, and TotalOpeningBalance is left
            // unchanged.
            if (DefaultPosProfileOpeningBalanceByDenominations != null && DefaultPosProfileOpeningBalanceByDenominations.Any())
            {
                DenominationCount = DefaultPosProfileOpeningBalanceByDenominations.ToList();
                TotalOpeningBalance = DenominationCount.Sum(v => v.Count * v.DenominationValue);
            }
            else
            {
                DenominationCount = CompanyCurrencyDenominations?.PosCurrencyDenominations?.Select(currency => new PosOpeningBalanceByDenominationView
                {
                    Id = 0,
                    PosProfileId = posProfile.Id,
                    PosCurrencyDenominationsId = currency.Id,
                    DenominationValue = currency.DenominationValue,
                    DenominationUnit = currency.DenominationUnit,
                    Count = 0,
                }).ToList() ?? new List<PosOpeningBalanceByDenominationView>();
            }
        }


        private async Task LoadPosCurrencies()
        {
            AllPosCurrencies = (await posProfileService.GetAllPosCurrencies()).ToList();
            SelectedPosCurrencies = (await posProfileService.GetSelectedPosCurrencies()).ToList();
        }

        private void LoadDeliveryTimeSlider()
        {
            // Each time is shifted by 15 minutes and reduced to milliseconds of the day. For
            // example 08:00 becomes 08:15, which is 29,700,000; 23:50 wraps to 00:05, which is
            // 300,000.
            SliderValues = new[] { (int)posProfile.PosDeliveryPolicies.DeliveryStartDate.AddMinutes(15).TimeOfDay.TotalMilliseconds, (int)posProfile.PosDeliveryPolicies.DeliveryEndDate.AddMinutes(15).TimeOfDay.TotalMilliseconds };
        }

        private void CopyProfile()
        {
            // The profile and each child list are cloned separately, item by item, so edits made
            // through posProfile do not reach the snapshot.
            TempPosProfieView = posProfile.Clone();
            TempPosProfilePayments = posProfile.PosProfilePayments.Select(v => v.Clone()).ToList();
            TempPosProfileProducts = posProfile.PosProfileProducts.Select(v => v.Clone()).ToList();
            TempPosProfilePolicies = posProfile.PosProfilePolicies.Select(v => v.Clone()).ToList();
            TempSelectedPosCurrencies = SelectedPosCurrencies.Select(v => v.Clone()).ToList();
            TempCustomerServiceDevice = posProfile.CustomerServiceDevices.Select(v => v.Clone()).ToList();
            TempPosDeliveryProfile = posProfile.PosDeliveryPolicies.Clone();
        }



        #endregion

        #region Action Handlers
        /// <summary>
        /// Only opens the confirmation dialog; the work is done in ConfirmSave.
        /// </summary>
        public void Save()
        {
            Reset();
            ConfirmationMessage = "Are You Sure? You Want To Save The Changes.";
            ShowConfirmationDialogBox = true;
        }

        public async Task ConfirmSave()
        {
            ShowConfirmationDialogBox = false;
            ShowSaveLoadingSpinner = true;
            await PolicyGrid.EndEditAsync();
            // Each flag is true when policy N's active state differs between the edited profile
            // and the snapshot. For example, policy 30 inactive in the snapshot and active now
            // gives true. A policy missing from both lists gives false.
            bool updateInventoryStockPolicyChanged = posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 1 && policy.IsActive) != TempPosProfilePolicies.Any(policy => policy.PolicyId == 1 && policy.IsActive);
            bool shiftPoliciesChanged = posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 22 && policy.IsActive) != TempPosProfilePolicies.Any(policy => policy.PolicyId == 22 && policy.IsActive);
            bool OpeningBalancePoliciesChanged = posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 30 && policy.IsActive) != TempPosProfilePolicies.Any(policy => policy.PolicyId == 30 && policy.IsActive);
            bool RoyaltyPointsPolicyChanged = posProfile.PosProfilePolicies.Any(policy => policy.PolicyId == 31 && policy.IsActive) != TempPosProfilePolicies.Any(policy => policy.PolicyId == 31 && policy.IsActive);
            // A non-null result is treated as an open shift by the checks below.
            var shift = await posShiftService.GetLocationShift();

            if (updateInventoryStockPolicyChanged && shift != null)
            {
                AlertMessage = DictionaryService.GetDictionaryValue("'Update Inventory Stock' Policy Can't Be Updated During An Active Shift");
                ShowSaveLoadingSpinner = false;
                ShowAlertDialogBox = true;
                return;
            }

            // Shift and opening balance toggles and denomination edits are all refused while a
            // shift is open.
            if (shiftPoliciesChanged || OpeningBalancePoliciesChanged || DenominationChangeOccured)
            {
                if (shift != null)
                {
                    AlertMessage = DictionaryService.GetDictionaryValue("Shift Policies Can't Be Updated During An Active Shift");
                    ShowSaveLoadingSpinner = false;
                    ShowAlertDialogBox = true;
                    return;
                }
            }

            if (OpeningBalancePoliciesChanged)
            {
                //Check POS Currencies DENOMINATIONS

                var posCurrenciesWithMissingDenominations = PosDenominations.Any(v => v.PosCurrencyDenominations?.Count == 0);

                if (posCurrenciesWithMissingDenominations)
                {
                    AlertMessage = DictionaryService.GetDictionaryValue("Please provide the currency denominations for the POS currencies that are missing entries in the system");
                    ShowSaveLoadingSpinner = false;
                    ShowAlertDialogBox = true;
                    return;
                }
            }

            // Checked whenever the loyalty policy toggles in either direction, on or off.
            if (RoyaltyPointsPolicyChanged)
            {
                var CurrentLoyaltySettings = await posRoyaltyPgrmService.GetLoyaltyPgrmSettings();
                if (CurrentLoyaltySettings == null)
                {
                    AlertMessage = DictionaryService.GetDictionaryValue("Kindly furnish the absent entries in the system's Loyalty Settings.");
                    ShowSaveLoadingSpinner = false;
                    ShowAlertDialogBox = true;
                    return;
                }
            }

            ShowSaveLoadingSpinner = true;

            // Devices lacking a name or an IP address are dropped from posProfile itself before it
            // is sent, so they also vanish from the page.
            posProfile.CustomerServiceDevices.RemoveAll(v => string.IsNullOrEmpty(v.DeviceName) || string.IsNullOrEmpty(v.DeviceIpAddress));
            await posProfileService.UpdateProfile(posProfile);
            await posProfileService.UpdatePosCurrencies(SelectedPosCurrencies);
            // Opening balance is written only when counts were edited in this session.
            if (DenominationChangeOccured)
            {
                await posProfileService.UpdateDefaultOpeningBalance(Id, DenominationCount);
            }
            // Retaking the snapshot makes the saved state the new Discard target.
            CopyProfile();

            ChangeOccured = false;
            ShowSaveLoadingSpinner = false;
            DenominationChangeOccured = false;

            toastService.ShowSuccess(DictionaryService.GetDictionaryValue("Changes Have Been Saved Successfully"));
        }

        public void Discard()
        {
            // Reset closes any open dialog so only the discard dialog shows.
            Reset();
            ConfirmationMessage = "Are You Sure? You Want To Discard The Changes.";
            ShowDiscardDialogBox = true;
        }

        public async Task ConfirmDiscard()
        {
            ShowDiscardDialogBox = false;

            // Clones of the snapshot are assigned, not the snapshot objects, so later edits cannot
            // alter what a further discard restores.
            posProfile = TempPosProfieView.Clone();
            posProfile.PosProfilePayments = TempPosProfilePayments.Select(v => v.Clone()).ToList();
            posProfile.PosProfileProducts = TempPosProfileProducts.Select(v => v.Clone()).ToList();
            posProfile.PosProfilePolicies = TempPosProfilePolicies.Select(v => v.Clone()).ToList();
            posProfile.CustomerServiceDevices = TempCustomerServiceDevice.Select(v => v.Clone()).ToList();
            SelectedPosCurrencies = TempSelectedPosCurrencies.Select(v => v.Clone()).ToList();
            posProfile.PosDeliveryPolicies = TempPosDeliveryProfile.Clone();
            // Same formula as LoadDeliveryTimeSlider, applied to the restored delivery policy.
            SliderValues = new[] { (int)TempPosDeliveryProfile.DeliveryStartDate.AddMinutes(15).TimeOfDay.TotalMilliseconds, (int)TempPosDeliveryProfile.DeliveryEndDate.AddMinutes(15).TimeOfDay.TotalMilliseconds };
            // The denomination counts have no snapshot, so they are read again as stored for the
            // restored profile, and the total is recounted from them.
            await LoadOpeningBalanceData();
            TotalOpeningBalance = DenominationCount.Sum(v => v.Count * v.DenominationValue);
            DenominationChangeOccured = false;
            ChangeOccured = false;

            // The grid and slider are refreshed so they show the restored values.
            await PolicyGrid.Refresh();
            await DeliverySlider.RepositionAsync();
            StateHasChanged();
        }

        /// <summary>
        /// Closes all three dialogs; Save and Discard call it first so only their own dialog
        /// remains open.
        /// </summary>
        public void Reset()
        {
            ShowDiscardDialogBox = false;
            ShowConfirmationDialogBox = false;
            ShowAlertDialogBox = false;
        }

        public void HandleRemoveCurrencyType(RemoveEventArgs<CurrencyView> args)
        {
            ChangeHasOccured();
            // Matched by Id; when nothing matches, Remove gets null and the list is left
            // unchanged.
            var posCurrency = SelectedPosCurrencies.FirstOrDefault(p => p.Id == args.ItemData.Id);
            SelectedPosCurrencies.Remove(posCurrency);
        }

        public void HandleAddCurrencyType(Syncfusion.Blazor.DropDowns.SelectEventArgs<CurrencyView> args)
        {
            ChangeHasOccured();
            // A new CurrencyView is built from the listed fields rather than adding the selected
            // item, so denominations and other fields are not carried over.
            var posCurrency = new CurrencyView
            {
                Id = args.ItemData.Id,
                CurrencyName = args.ItemData.CurrencyName,
                CurrencyFullName = args.ItemData.CurrencyFullName,
                Rate = args.ItemData.Rate,
                BaseUnit = args.ItemData.BaseUnit,
                Symbol = args.ItemData.Symbol,
                DecimalPlaces = args.ItemData.DecimalPlaces,
                Rounding = args.ItemData.Rounding,
                IsRight = args.ItemData.IsRight,
                Label = args.ItemData.Label,
                LabelSubUnit = args.ItemData.LabelSubUnit,
                ShowInProfiles = args.ItemData.ShowInProfiles
            };
            // Check if SelectedPosCurrencies is null or empty and initialize if needed
            if (SelectedPosCurrencies == null || SelectedPosCurrencies.Count == 0)
            {
                SelectedPosCurrencies = new List<CurrencyView>();
            }
            SelectedPosCurrencies.Add(posCurrency);
        }

        public void HandleRemovePaymentType(RemoveEventArgs<PaymentType> args)
        {
            ChangeHasOccured();
            // A type added in this session has PaymentTypeId 0 (see HandleAddPaymentType) whatever
            // the item's own Id, so it can only be matched by name.
            if (args.ItemData.Id == 0 || posProfile.PosProfilePayments.Any(a => a.PaymentTypeId == 0 && a.PaymentTypeName == args.ItemData.PaymentTypeName))
            {
                posProfile.PosProfilePayments.RemoveAll(a => a.PaymentTypeName == args.ItemData.PaymentTypeName);
                return;
            }
            // Stored types are matched by PaymentTypeId against the item's Id, and only the first
            // match is removed.
            var posPayment = posProfile.PosProfilePayments.FirstOrDefault(p => p.PaymentTypeId == args.ItemData.Id);
            posProfile.PosProfilePayments.Remove(posPayment!);
        }

        public void HandleAddPaymentType(Syncfusion.Blazor.DropDowns.SelectEventArgs<PaymentType> args)
        {
            ChangeHasOccured();
            // New entries carry PaymentTypeId 0 and are identified only by PaymentTypeName until
            // saved.
            posProfile.PosProfilePayments.Add(new PosProfilePaymentView
            {
                PaymentTypeId = 0,
                PosProfileId = posProfile.Id,
                PaymentTypeName = args.ItemData.PaymentTypeName,
            });
        }

        /// <summary>
        /// Besides marking the page dirty, it keeps policy 35 from staying active while policy 33
        /// is inactive. For example, 33 off and 35 on turns 35 off and re-renders.
        /// </summary>
        public void ChangeHasOccured()
        {
            ChangeOccured = true;
            var OpenShift = posProfile.PosProfilePolicies.FirstOrDefault(v => v.PolicyId == 33);
            var AutoOpenShift = posProfile.PosProfilePolicies.FirstOrDefault(v => v.PolicyId == 35);
            if (OpenShift != null && AutoOpenShift != null && !OpenShift.IsActive && AutoOpenShift.IsActive)
            {
                AutoOpenShift.IsActive = false;
                StateHasChanged();
            }
        }

        public void MinusorPlusCurrencyCount(PosOpeningBalanceByDenominationView Currency, int value)
        {
            // The value is added as given, so passing -1 lowers the count by one.
            Currency.Count = Currency.Count + value;
            CountDenomination();
            StateHasChanged();
        }

        /// <summary>
        /// Recomputes the total from scratch and marks denominations as changed even when the total
        /// comes out the same.
        /// </summary>
        public void CountDenomination()
        {
            TotalOpeningBalance = 0;
            foreach (var item in DenominationCount)
            {
                TotalOpeningBalance += item.Count * item.DenominationValue;
            }
            DenominationChangeOccured = true;
            StateHasChanged();
        }

        public void Enter(KeyboardEventArgs e)
        {
            // Both the main and keypad Enter keys recount the total.
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                CountDenomination();
            }
        }

        public async Task OnFiltering(FilteringEventArgs args)
        {
            Custom = args.Text;
            // Stops the combo box's own filtering so only the query built here is applied.
            args.PreventDefaultAction = true;

            var query = new Syncfusion.Blazor.Data.Query()
            .Where(new Syncfusion.Blazor.Data.WhereFilter
            {
                Field = "PaymentTypeName",
                Operator = "contains",
                value = args.Text,
                IgnoreCase = true
            });

            // For non-English users the filter searches ForeignName instead of PaymentTypeName.
            if (!DictionaryService.IsEnglish)
            {
                query = new Syncfusion.Blazor.Data.Query()
                .Where(new Syncfusion.Blazor.Data.WhereFilter
                {
                    Field = "ForeignName",
                    Operator = "contains",
                    value = args.Text,
                    IgnoreCase = true
                });
            }

            // Empty text uses a query with no filter, so the full payment type list is shown.
            query = !string.IsNullOrEmpty(args.Text) ? query
                : new Syncfusion.Blazor.Data.Query();

            // Passes the filter statement and data source to the Filter method.
            await ComboObj.FilterAsync(paymentTypes, query, null);
        }

        public void ShowDenominations()
        {
            // Same denomination check as ConfirmSave, extended below to an empty or null
            // DenominationCount.
            var posCurrenciesWithMissingDenominations = PosDenominations.Any(v => v.PosCurrencyDenominations?.Count == 0);

            // Opening the dialog is refused when denominations are incomplete; the opening-balance
            // policy is then put back to a copy of its snapshot so its toggle reverts.
            if (posCurrenciesWithMissingDenominations || DenominationCount == null || !DenominationCount.Any())
            {
                AlertMessage = DictionaryService.GetDictionaryValue("Please provide the currency denominations for the POS currencies that are missing entries in the system");
                ShowAlertDialogBox = true;

                // Despite its name, this holds the snapshot's copy of policy 30, not an index.
                var TempPolicyIndex = TempPosProfilePolicies.FirstOrDefault(policy => policy.PolicyId == 30);
                if (TempPolicyIndex != null)
                {
                    var policyToUpdate = posProfile.PosProfilePolicies.FirstOrDefault(policy => policy.PolicyId == 30);
                    if (policyToUpdate != null)
                    {
                        // Update the policy in posProfile with the values from TempPolicyIndex
                        int index = posProfile.PosProfilePolicies.IndexOf(policyToUpdate);
                        // A clone goes in, so further edits to this policy leave the snapshot as it is.
                        posProfile.PosProfilePolicies[index] = TempPolicyIndex.Clone();
                    }
                }
                return;
            }
            ShowDenominationsDialogBox = true;
        }
        public async Task OnActionCompleteHandler(ActionEventArgs<PosPaymentSetupView> args)
        {
            // Only the delete action is handled here; the comparison ignores case.
            if (args.Action != null && args.Action.ToLower() == "delete")
            {
                // A row with Id 0 was never stored, so it is removed from the grid without a
                // service call, but the success toast still shows.
                if (args.RowData.Id != 0)
                {
                    await PosPaymentSetupService.DeletePayment(args.RowData);

                }

                toastService.ShowSuccess(langDictoinary.GetValueOrDefault("Payment settings was deleted successfully"));
            }

        }

        public async Task HandleCommands(CommandClickEventArgs<PosPaymentSetupView> args)
        {
            try
            {
                // Only the Save command is acted on; other commands pass through unchanged.
                if (args.CommandColumn.Type == CommandButtonType.Save)
                {
                    // Every saved row is tied to the profile's location before being added or
                    // updated.
                    args.RowData.LocationId = posProfile.LocationId;
                    if (args.RowData.Id == 0)
                    {
                        // A new row needs a payment type id above zero; a missing or non-positive
                        // id gives an info toast and stops the save.
                        if (!args.RowData.PosPaymentTypeId.HasValue || (args.RowData.PosPaymentTypeId.HasValue && args.RowData.PosPaymentTypeId.Value <= 0))
                        {
                            toastService.ShowInfo(langDictoinary.GetValueOrDefault("Payment Type Name is required in order to save successfully"));
                            return;

                        }

                        await PosPaymentSetupService.AddPayment(args.RowData);
                        await UpdateData();
                    }
                    else
                    {
                        await PosPaymentSetupService.UpdatePayment(args.RowData);
                        await UpdateData();
                    }
                }


            }
            catch (Exception)
            {
                // Any failure from the service calls cancels the grid command, and no message is
                // shown.
                args.Cancel = true;
            }

        }

        public async Task UpdateData()
        {
            // The list is reloaded from the service so new rows get their stored Ids before the
            // grid is refreshed.
            PosPaymentList = (await PosPaymentSetupService.GetPaymentSetups(posProfile.LocationId)).ToList();
            await Grid.Refresh();
            toastService.ShowSuccess(langDictoinary.GetValueOrDefault("Payment settings was saved successfully"));
        }

        /// <summary>
        /// Reference to the payment setup grid, refreshed by UpdateData.
        /// </summary>
        public SfGrid<PosPaymentSetupView> Grid { get; set; } = default!;

        public async Task UpdateMultiplePolicies(ChangeEventArgs<bool> args, PosProfilePolicyView policy)
        {
            // Turning policy 42 on also turns policy 8 on; turning 42 off leaves 8 as it is.
            if (policy.PolicyId == 42 && args.Checked)
            {
                var AllowBackwardDescrepancy = posProfile.PosProfilePolicies.Where(v => v.PolicyId == 8).FirstOrDefault(v => v.PolicyId == 8);
                if (AllowBackwardDescrepancy != null)
                {
                    if (!AllowBackwardDescrepancy.IsActive)
                    {
                        AllowBackwardDescrepancy.IsActive = true;
                    }
                }
            }
            StateHasChanged();
            // Called after the re-render, so the rule on policies 33 and 35 is applied to the
            // updated list.
            ChangeHasOccured();
        }
        #endregion
    }
}
