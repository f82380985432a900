/*
 * Code-behind for a Blazor screen that manages the user sessions inside one POS shift, identified
 * by the Id route parameter. On load it prepares translations and the currency format, and reads
 * the connection list and the location profile. Profile policies decide whether opening balances
 * are counted by denomination and whether sessions are reconciled before they end. A timer then
 * polls the connection list and refreshes the grid. The grid's add, edit and row buttons call
 * Save, Start, Delete and End methods, which call PosShiftService and then patch the edited row in
 * place. Prompts work in two steps: a method stores the row in a Selected* property and raises a
 * Show* flag with a Message, and the matching confirm method later acts on that stored row.
 * PrintZReport closes the whole shift once every session has a reconciliation record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.POS;
using Action = Syncfusion.Blazor.Grids.Action;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    // START 📁 Auth
    [Authorize]
    // END 📁 Auth
    public partial class Shift : IDisposable
    {
        #region Injects ( Strings )

        // START 📁 Services
        // START 📚 Add Service Below
        [Inject]
        public PosShiftService shiftService { get; set; } = default!;

        /// <summary>
        /// Used only by PrintZReport, to read which shift users already have a reconciliation
        /// record.
        /// </summary>
        [Inject]
        public ConcilReportService concilReportService { get; set; } = default!;

        // END 📚 Add Service Above

        [Inject]
        public HttpClientHelper httpClient { get; set; } = default!;

        /// <summary>
        /// Translated texts are looked up by key and ScreenCode; OnInitializedAsync prepares them
        /// for ScreenCode before any lookup.
        /// </summary>
        [Inject]
        public DictionaryService dictionaryService { get; set; } = default!;

        [Inject]
        public LanguageHelper _languageHelper { get; set; } = default!;
        [Inject]
        public PosProfileService posProfileService { get; set; } = default!;


        /// <summary>
        /// Reads the current user's screen permissions in OnInitializedAsync.
        /// </summary>
        [Inject]
        public AuthService authService { get; set; } = null!;

        [Inject]
        public CurrencyDenominationService currencyDenominationService { get; set; } = default!;

        [Inject]
        public IToastService toastService { get; set; } = default!;

        // END 📁 Services

        #endregion

        #region AL - Allowable Actions List Page

        // START 🗃️ AL Variables
        [Parameter] public int Id { get; set; }
        /// <summary>
        /// Filled in OnInitializedAsync with the current user's permissions for a separate screen
        /// code, not for ScreenCode.
        /// </summary>
        public Dictionary<string, string> ConcilUserPermissions { get; set; } = default!;
        /// <summary>
        /// Each Show* flag opens a dialog in the markup; Reset lowers six of them but leaves the
        /// spinner, PDF and reconciliation flags as they are.
        /// </summary>
        public bool ShowConfirmationDialog { get; set; } = false;
        public bool ShowStartConfirmationDialog { get; set; } = false;
        public bool ShowErrorDialog { get; set; } = false;
        public bool ShowSpinnerDialogBox { get; set; } = false;
        public bool ShowPDFDialog { get; set; } = false;
        public bool ShowPDFDialog2 { get; set; } = false;
        public bool ShowWarningDialog { get; set; } = false;
        public bool ReconciliationTableDialogBox { get; set; } = false;
        public bool ShowReconcilDialogBox { get; set; } = false;
        /// <summary>
        /// When true, ending a session also fetches and shows the user's X report.
        /// </summary>
        public bool ShowXReport { get; set; } = false;
        /// <summary>
        /// When false, PrintZReport closes the shift without generating a report.
        /// </summary>
        public bool ShowZReport { get; set; } = false;
        /// <summary>
        /// Set from profile policy 22; when true, EndSession reconciles the session instead of
        /// ending it.
        /// </summary>
        public bool ReconcilBeforeShiftEnd { get; set; } = false;
        public bool FieldsReadOnly { get; set; } = false;


        /// <summary>
        /// Set from profile policy 30; when true, opening balances are entered as counts per
        /// denomination, and Save copies them onto the session.
        /// </summary>
        public bool OpeningBalnaceBydenomination { get; set; } = false;
        public bool ShowDenominationDialogBox { get; set; }



        public bool ShowDeleteDialog { get; set; } = false;

        /// <summary>
        /// Sum of Count × DenominationValue over DenominationCount, e.g. 3 × 20 + 2 × 5 = 70.
        /// </summary>
        public double TotalOpeningBalance { get; set; } = 0;
        public IEnumerable<PosLoginView> ConnectionStrings { get; set; } = default!;
        public List<CurrencyView> PosDenominations { get; set; } = new();
        public CurrencyView CompanyCurrencyDenominations { get; set; } = new();
        /// <summary>
        /// Working counts bound to the denomination editor, one row per denomination of the main
        /// currency.
        /// </summary>
        public List<PosOpeningBalanceByDenominationView> DenominationCount { get; set; } = new();
        /// <summary>
        /// Deep snapshot of the counts as loaded; Save restores DenominationCount from it so each
        /// new edit starts from the defaults.
        /// </summary>
        public List<PosOpeningBalanceByDenominationView> DenominationCountReset { get; set; } = new();
        // END 🗃️ AL Variables

        protected override async Task OnInitializedAsync()
        {
            try
            {
                // Must run first, since the error toasts and later messages read from this
                // dictionary.
                await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
                // Needed below, because MainCurrencyId picks the company currency among the POS
                // currencies.
                CurrencyFormat = await shiftService.GetCurrencyFormat();

                // A first read of the connection list; OnAfterRenderAsync reads it again after
                // removing duplicates.
                ConnectionStrings = await shiftService.GetConnectionStrings(Id);

                // Get the User's Location Profile
                Profile = await posProfileService.GetUserLocationProfile();

                // Only an active policy with id 30 turns on counting by denomination.
                OpeningBalnaceBydenomination = Profile.PosProfilePolicies.Any(policy => policy.PolicyId == 30 && policy.IsActive);

                if (OpeningBalnaceBydenomination)
                {
                    IEnumerable<CurrencyView> posCurrencies = await currencyDenominationService.GetPosCurrencies();
                    PosDenominations = posCurrencies.ToList();

                    foreach (var posDenomination in PosDenominations)
                    {
                        // Sorts each currency's denominations from smallest to largest value; a
                        // currency without denominations keeps null.
                        posDenomination.PosCurrencyDenominations =
                            posDenomination.PosCurrencyDenominations?
                                .OrderBy(v => v.DenominationValue)
                                .ToList();
                    }

                    // Gives null when no POS currency has the main currency's id; the loop below
                    // then throws and the catch shows the message as a toast.
                    CompanyCurrencyDenominations = PosDenominations
                            .FirstOrDefault(v => v.Id == CurrencyFormat.MainCurrencyId)!;

                    // Get the Default Opening Balance By denomiation for the Location profile
                    IEnumerable<PosOpeningBalanceByDenominationView>? DefaulOpeningBalance = await posProfileService.GetDefaultOpeningBalance(Profile.Id);

                    // If Default Opening Balance  table for users is empty then create the default and display
                    if (DefaulOpeningBalance is null || !DefaulOpeningBalance.Any())
                    {
                        // With no saved defaults, one zero-count row is created per denomination
                        // of the main currency, so the total starts at 0.
                        foreach (var currency in CompanyCurrencyDenominations.PosCurrencyDenominations!)
                        {
                            PosOpeningBalanceByDenominationView newDenomination = new()
                            {
                                Id = 0,
                                PosProfileId = (short)Id,
                                PosCurrencyDenominationsId = currency.Id,
                                DenominationValue = currency.DenominationValue,
                                DenominationUnit = currency.DenominationUnit,
                                Count = 0
                            };
                            DenominationCount.Add(newDenomination);
                        }
                    }
                    else
                    {
                        // Display the denomiations saved by the User from last time or from a default denominatiojn from the Location Profile
                        DenominationCount = [..DefaulOpeningBalance];
                        // Saved defaults can carry counts, so the total is computed at once, e.g.
                        // counts 2 and 1 on values 50 and 10 give 110.
                        TotalOpeningBalance = DenominationCount.Sum(v => v.Count * v.DenominationValue);
                    }

                    // Each item is cloned, so changing counts in DenominationCount leaves the
                    // snapshot untouched.
                    DenominationCountReset = [.. DenominationCount.Select(v => v.Clone())];
                }

                // Check Current User's permissions on POS Web Concil Screen
                ConcilUserPermissions = await authService.GetUserScreenPerms("IVVHU");

                // Get The shift Log Again
                shift = await shiftService.GetShift(Id);

                // The profile interval is in minutes and the timer wants milliseconds, e.g. 5 → 5
                // × 60 × 1000 = 300000.
                int intervalValue = Profile.PosConnectionChecksIntervarl * 60 * 1000;

                // Create the timer with the interval set to the value of intervarl minute
                aTimer = new System.Threading.Timer(CheckConnection, null, 0, intervalValue);

                // An active policy with id 22 makes ending a session go through funds
                // reconciliation.
                ReconcilBeforeShiftEnd = Profile.PosProfilePolicies.Any(policy => policy.PolicyId == 22 && policy.IsActive);
            }
            catch (Exception EX)
            {
                // A failure at any step skips the steps after it, including creating the timer;
                // Dispose copes with a null timer.
                toastService.ShowWarning(EX.Message);
            }
        }

        /// <summary>
        /// Runs once after the first render: duplicate connection rows are removed on the server
        /// before the list is read again.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await shiftService.RemoveDuplicateConnectionStrings(Id);

                IEnumerable<PosLoginView> response = await shiftService.GetConnectionStrings(Id);

                ConnectionStrings = response;

                // StateHasChanged is needed because the new list arrives after rendering;
                // InvokeAsync runs it on the renderer's context.
                await InvokeAsync(StateHasChanged);
            }
        }


        #region Check User Connection
        // Save the timer in a field so it can be disposed later
        private System.Threading.Timer? aTimer;


        /// <summary>
        /// Timer callback on a thread-pool thread: it reloads the connection list and refreshes the
        /// grid so connection states stay current.
        /// </summary>
        private async void CheckConnection(object? state)
        {
            try
            {
                ConnectionStrings = await shiftService.GetConnectionStrings(Id);

                await Grid!.Refresh();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Denomination and Count
        /// <summary>
        /// value is added as given, so +1 and -1 step the count; the total is then recomputed over
        /// all denominations.
        /// </summary>
        public void MinusorPlusCurrencyCount(PosOpeningBalanceByDenominationView Currency, int value)
        {
            Currency.Count += value;
            CountDenomination();
            StateHasChanged();
        }

        /// <summary>
        /// Recomputes the total from scratch rather than adjusting it, so counts typed straight
        /// into fields are included too.
        /// </summary>
        public void CountDenomination()
        {
            TotalOpeningBalance = 0;
            foreach (var currency in DenominationCount)
            {
                TotalOpeningBalance += (currency.Count * currency.DenominationValue);
            }
            StateHasChanged();
        }

        /// <summary>
        /// Only Enter and NumpadEnter recompute, so a count typed into a field updates the total
        /// when the user presses Enter.
        /// </summary>
        public void Enter(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                CountDenomination();
            }
        }

        #endregion
        /// <summary>
        /// Stops the connection polling when the component goes away.
        /// </summary>
        public void Dispose()
        {
            // Dispose of the timer when the component is disposed
            aTimer?.Dispose();
        }

        /// <summary>
        /// Reloads the shift and the connection list from the server, then redraws the grid and
        /// confirms with a toast.
        /// </summary>
        public async Task RefreshPage()
        {
            shift = await shiftService.GetShift(Id);

            ConnectionStrings = await shiftService.GetConnectionStrings(Id);

            Grid ??= new();

            await Grid.Refresh();

            toastService.ShowSuccess(dictionaryService.GetDictionaryValue("Page Refreshed Successfully"));

            StateHasChanged();
        }

        /// <summary>
        /// Closes the prompts and error dialogs; most actions call it first so no stale dialog
        /// stays open.
        /// </summary>
        public void Reset()
        {
            ShowConfirmationDialog = false;
            ShowStartConfirmationDialog = false;
            ShowDeleteDialog = false;
            ShowDenominationDialogBox = false;
            ShowErrorDialog = false;
            ShowWarningDialog = false;
        }

        /// <summary>
        /// AddRecordAsync raises OnActionBegin, which can cancel the add.
        /// </summary>
        public async Task HandleAddClicked()
        {
            Reset();

            await Grid.AddRecordAsync();
        }

        /// <summary>
        /// First step of a delete: stores the row and opens the prompt; ConfirmDeleteSession acts
        /// on the stored row.
        /// </summary>
        public void DeleteSession(ShiftUserView Session)
        {
            Message = dictionaryService.GetDictionaryValue("Are you certain about your decision to delete this user's shift?", ScreenCode);

            SelectedSessionToDelete = Session;

            ShowDeleteDialog = true;

        }

        /// <summary>
        /// Deletes on the server first, then removes the row from the grid by its TempKey, and
        /// clears the stored selection.
        /// </summary>
        public async Task ConfirmDeleteSession()
        {
            Reset();

            ShiftUserView Session = SelectedSessionToDelete;

            await shiftService.DeleteUserSesion(Session);

            await Grid.DeleteRecordAsync("TempKey", Session);

            SelectedSessionToDelete = new();

        }

        /// <summary>
        /// Validates in order and stops at the first failure; any exception, from validation or
        /// from the service, is shown in the error dialog, and the edit form stays open.
        /// </summary>
        public async Task Save(ShiftUserView Session)
        {
            try
            {
                if (Session.UserId == null || Session.MachineId == null)
                {
                    throw new Exception(dictionaryService.GetDictionaryValue("Please fill the form!", ScreenCode));
                }

                if (Session.OpeningBalance < 0)
                {
                    throw new Exception(dictionaryService.GetDictionaryValue("Opening balance cannot be less than Zero!", ScreenCode));
                }

                // Another row (different TempKey) for the same user with status 1 or 2 blocks the
                // save; rows in other statuses don't count.
                if (shift.ShiftUsers.Any(v => v.UserId == Session.UserId && v.TempKey != Session.TempKey && (v.StatusId == 1 || v.StatusId == 2)))
                {
                    throw new Exception(dictionaryService.GetDictionaryValue("User already has a session!", ScreenCode));
                }

                // The same rule applies per machine: one machine can't be in two sessions with
                // status 1 or 2.
                if (shift.ShiftUsers.Any(v => v.MachineId == Session.MachineId && v.TempKey != Session.TempKey && (v.StatusId == 1 || v.StatusId == 2)))
                {
                    throw new Exception(dictionaryService.GetDictionaryValue("Machine is being used by another employee!", ScreenCode));
                }

                // UserId is non-null here because of the first check.
                ShiftUserView? UsersSessionInAnotherShift = await shiftService.CheckUserShift(Session.UserId.Value);

                if (UsersSessionInAnotherShift is not null)
                {
                    // A session for this user in a different shift, with status 1 or 2, blocks the
                    // save; the location is shown, or a placeholder when it is null.
                    if (UsersSessionInAnotherShift?.ShiftId != Id && (UsersSessionInAnotherShift?.StatusId == 1 || UsersSessionInAnotherShift?.StatusId == 2))
                    {
                        throw new Exception(dictionaryService.GetDictionaryValue("User already has a session in another location!", ScreenCode) + " - " + (UsersSessionInAnotherShift.ShiftLocation ?? "*Confidential*"));
                    }
                }


                if (OpeningBalnaceBydenomination)
                {
                    // Replaces the session's opening-balance lines with copies of the current
                    // counts; ids stay 0.
                    Session.OpeningBalaceByDenomination.Clear();
                    foreach (var denominiation in DenominationCount)
                    {
                        var newItem = new ShiftUsersOpeningBalanceView()
                        {
                            Id = 0,
                            ShiftUserId = 0,
                            PosCurrencyDenominationsId = denominiation.PosCurrencyDenominationsId,
                            Count = denominiation.Count,
                            DenominationValue = denominiation.DenominationValue,
                            DenominationUnit = denominiation.DenominationUnit
                        };
                        Session.OpeningBalaceByDenomination.Add(newItem);
                    }

                    // The counts go back to the loaded defaults as soon as they have been copied,
                    // ready for the next session.
                    DenominationCount = [.. DenominationCountReset.Select(v => v.Clone())];
                }

                // ShiftId 0 marks a new row, which is attached to this shift and created; other
                // rows are updated.
                if (Session.ShiftId == 0)
                {
                    Session.ShiftId = Id;

                    ShiftUserView ReturnedSessionView = await shiftService.CreateUserSesion(Session);

                    // After creation the row gets status 1 and the id the server returned, so
                    // later Start/End calls address it.
                    Session.StatusId = 1;
                    Session.Id = ReturnedSessionView.Id;
                }
                else
                {
                    await shiftService.UpdateUserSesion(Session);
                }

                await Grid.EndEditAsync();

                // The total follows the reset counts only once the edit has ended, as the edit
                // template copies it onto the session while it is shown.
                TotalOpeningBalance = DenominationCount.Sum(v => v.Count * v.DenominationValue);

                Reset();
            }
            catch (Exception EX)
            {
                ShowErrorDialog = true;
                Message = EX.Message;
            }

        }

        /// <summary>
        /// Clears dialogs and closes the grid's edit form without calling the service.
        /// </summary>
        public async Task Cancel(ShiftUserView Session)
        {
            Session = Copy.Clone();

            Reset();

            await Grid.CloseEditAsync();
        }

        /// <summary>
        /// First step of starting a session: stores the row and opens the start prompt for
        /// ConfirmStartSession.
        /// </summary>
        public void StartSession(ShiftUserView Session)
        {
            Message = dictionaryService.GetDictionaryValue("Are you certain about your decision to start this user's shift?", ScreenCode);

            SelectedSessionToStart = Session;

            ShowStartConfirmationDialog = true;

        }

        /// <summary>
        /// After the server starts the session, the row moves to status 2 and is redrawn in place
        /// by TempKey.
        /// </summary>
        public async Task ConfirmStartSession()
        {
            Reset();
            ShiftUserView Session = SelectedSessionToStart;

            await shiftService.StartUserSesion(Session);

            Session.StatusId = 2;

            await Grid.SetRowDataAsync(Session.TempKey, Session);

        }

        /// <summary>
        /// Acts on SelectedRow, which HandlePrintClicked or PerformPendingUserFundsReconciliation
        /// stored. With reconciliation required, the session goes to status 4 and the
        /// reconciliation dialog opens. Otherwise it goes to status 3 and, if enabled, its X report
        /// is shown.
        /// </summary>
        public async Task EndSession()
        {
            try
            {
                Reset();

                if (ReconcilBeforeShiftEnd)
                {
                    await shiftService.ReconcilUserSesion(SelectedRow);

                    SelectedRow.StatusId = 4;

                    ShowReconcilDialogBox = true;
                }
                else
                {
                    await shiftService.EndUserSesion(SelectedRow);

                    SelectedRow.StatusId = 3;

                    if (ShowXReport)
                    {
                        Message = dictionaryService.GetDictionaryValue("Generating X Report for the Selected User Session");
                        ShowSpinnerDialogBox = true;
                        await Print(SelectedRow);
                    }
                }

                // Redraws the changed row in place so the new status shows without reloading the
                // grid.
                await Grid?.SetRowDataAsync(SelectedRow.TempKey, SelectedRow);

                ShowConfirmationDialog = false;
            }
            catch (Exception ex)
            {
                // A failure hides the spinner that the X report branch may have shown and reports
                // the error as a toast.
                ShowSpinnerDialogBox = false;
                toastService.ShowWarning(ex.Message);
            }
        }

        /// <summary>
        /// Builds the X report query from the session's ShiftId, UserId and Id (e.g.
        /// ShiftID=7&amp;UserID=12&amp;UserShiftId=40), then stores the returned Base64 text for
        /// the PDF dialog.
        /// </summary>
        public async Task Print(ShiftUserView Session)
        {
            var url = $"api/PosReports/UserXReport?ShiftID={Session.ShiftId}&UserID={Session.UserId}&UserShiftId={Session.Id}";

            Base64 = await httpClient.Get<string>(url, true);

            ShowSpinnerDialogBox = false;

            Message = string.Empty;

            ShowPDFDialog = true;
        }

        public string Base64 { get; set; } = string.Empty;

        /// <summary>
        /// Runs before closing a session: after duplicates are cleared, the connection list is
        /// reloaded, and any entry that is logged in but not connected stops the close with an info
        /// toast.
        /// </summary>
        public async Task HandlePrintClicked(ShiftUserView Session)
        {
            Reset();

            Message = dictionaryService.GetDictionaryValue("Validating User Connectivity Before Closing Shift");
            ShowSpinnerDialogBox = true;

            // Forces a render so the spinner shows during the server calls below.
            StateHasChanged();

            await shiftService.RemoveDuplicateConnectionStrings(Id);

            IEnumerable<PosLoginView> response = await shiftService.GetConnectionStrings(Id);

            ConnectionStrings = response;

            ShowSpinnerDialogBox = false;

            if (ConnectionStrings.Any(p => p.Connected == false && p.LoggedIn == true))
            {
                toastService.ShowInfo("Cannot Close shift because user is offline");
                return;
            }

            SelectedRow = Session;

            ShowConfirmationDialog = true;

            // When neither X report nor reconciliation applies, the prompt warns that printing
            // closes the session; otherwise it asks for confirmation to close.
            Message = ShowXReport || ReconcilBeforeShiftEnd ? dictionaryService.GetDictionaryValue("Are you certain about your decision to close this user's shift?", ScreenCode) : dictionaryService.GetDictionaryValue("Printing the X report will Close this user's session. Are you sure?", ScreenCode);

            StateHasChanged();
        }

        public string Url { get; set; } = string.Empty;
        public string Url2 { get; set; } = string.Empty;
        public string UrlName { get; set; } = string.Empty;
        public string Url2Name { get; set; } = string.Empty;

        /// <summary>
        /// Closes the second PDF dialog and loads the chosen report URL into the main PDF dialog;
        /// errors become a toast.
        /// </summary>
        public async void PrintURL2(string ChosenUrl)
        {

            ShowPDFDialog2 = false;

            try
            {
                Base64 = await httpClient.Get<string>(ChosenUrl, true);

                ShowPDFDialog = true;
            }
            catch (Exception ex)
            {
                toastService.ShowWarning(ex.Message);
            }

            // The update runs through InvokeAsync because this async void method resumes after its
            // await outside any event handler the renderer waits on.
            await InvokeAsync(StateHasChanged);


        }

        /// <summary>
        /// Shift being managed; its ShiftUsers feed the duplicate checks in Save and the
        /// reconciliation check in PrintZReport.
        /// </summary>
        public ShiftView shift { get; set; } = new();

        public PosProfileView Profile { get; set; } = new();

        /// <summary>
        /// Grid that edits the session rows; rows are found by TempKey in the delete and row update
        /// calls.
        /// </summary>
        public SfGrid<ShiftUserView> Grid { get; set; } = new();

        /// <summary>
        /// Clone of the row taken when an edit or add begins.
        /// </summary>
        public ShiftUserView Copy { get; set; } = new();

        public ShiftUserView SelectedRow { get; set; } = new();

        public ShiftUserView SelectedSessionToDelete { get; set; } = new();

        public ShiftUserView SelectedSessionToStart { get; set; } = new();

        /// <summary>
        /// Screen key used for translated text lookups.
        /// </summary>
        public int ScreenCode { get; set; } = 243;

        public CompanyCurrencyView CurrencyFormat { get; set; } = new();
        public string Message { get; set; } = string.Empty;
        /// <summary>
        /// When an edit or add completes, a clone of the row is kept in Copy.
        /// </summary>
        public void OnActionComplete(ActionEventArgs<ShiftUserView> args)
        {
            Reset();
            if (args.RequestType.Equals(Action.BeginEdit) || args.RequestType.Equals(Action.Add))
            {
                if (FieldsReadOnly || OpeningBalnaceBydenomination)
                {
                    args.PreventRender = false;
                }

                Copy = args.RowData.Clone();
            }
        }

        /// <summary>
        /// Cancels an add whose row data already has a status above 1.
        /// </summary>
        public void OnActionBegin(ActionEventArgs<ShiftUserView> args)
        {
            Reset();
            if (args.RequestType.Equals(Action.Add) && args.RowData.StatusId > 1)
            {
                // Prevents the dialog box from opening
                args.Cancel = true;
            }
        }

        /// <summary>
        /// The shift closes only if every shift user has a reconciliation record that matches both
        /// the user id and the shift-user id; otherwise the warning dialog opens.
        /// </summary>
        public async Task PrintZReport()
        {
            Reset();
            ShowWarningDialog = false;
            ShowPDFDialog = false;


            IEnumerable<ReconciliationDone> ? CheckId = await concilReportService.GetReconciliationUserId(Id);

            // E.g. users 5 and 8 with only user 5 reconciled: user 8 has no match, so the warning
            // shows and nothing closes.
            if (shift.ShiftUsers.Any(user => !CheckId.Any(person => person.UserId == user.UserId && person.ShiftUserId == user.Id)))
            {
                ShowWarningDialog = true;
                return;
            }
            if (!ShowZReport)
            {
                await shiftService.CloseShift(Id);
                shift.IsClosed = true;
                return;
            }


            Message = dictionaryService.GetDictionaryValue("Generating Z Report for the Shift", ScreenCode);
            ShowSpinnerDialogBox = true;
            // The shift is marked closed here before the report is fetched; no CloseShift call is
            // made on this path.
            shift.IsClosed = true;
            var url = $"api/PosReports/UserZReport?ShiftID={Id}";
            Base64 = await httpClient.Get<string>(url, true);
            ShowSpinnerDialogBox = false;
            ShowPDFDialog = true;
        }

        /// <summary>
        /// Moves from the reconciliation prompt to the reconciliation table for the already
        /// selected row.
        /// </summary>
        public void PerformUserFundsReconciliation()
        {
            ShowReconcilDialogBox = false;
            ReconciliationTableDialogBox = true;
        }

        /// <summary>
        /// Opens the reconciliation table for a session that is still pending reconciliation,
        /// making it the selected row.
        /// </summary>
        public void PerformPendingUserFundsReconciliation(ShiftUserView Session)
        {
            SelectedRow = Session;

            ShowReconcilDialogBox = false;
            ReconciliationTableDialogBox = true;
        }

        /// <summary>
        /// Called once reconciliation is done: ends the session, sets status 3, shows the X report
        /// if enabled, and redraws the row.
        /// </summary>
        public async Task CloseUserShiftAfterFundsReconciliation(ShiftUserView SelectedRowForFundsReconciliation)
        {
            try
            {
                ShowReconcilDialogBox = false;

                ReconciliationTableDialogBox = false;

                SelectedRow = SelectedRowForFundsReconciliation;

                await shiftService.EndUserSesion(SelectedRow);

                SelectedRow.StatusId = 3;

                if (ShowXReport)
                {
                    Message = dictionaryService.GetDictionaryValue("Generating X Report for the Selected User Session");
                    ShowSpinnerDialogBox = true;
                    await Print(SelectedRow);
                }

                await Grid?.SetRowDataAsync(SelectedRow.TempKey, SelectedRow);
            }
            catch (Exception ex)
            {
                ShowSpinnerDialogBox = false;
                toastService.ShowWarning(ex.Message);
            }
        }
        #endregion

    }
}
