/*
 * Drives the point-of-sale page's end-of-shift flow: an online check opens a confirmation, then
 * EndSession stops if a recent invoice exists and otherwise branches on profile policies into
 * reconciliation or a direct X report. The EndShiftWithStatus3 and EndShiftWithStatus4 flags set
 * along the way are read later by CloseShiftandLogout to pick which ERP shift call runs before
 * HandleExit. PrintxReport and OnDialogClose are the two ways into closing.
 */
#nullable disable
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using SoldaRa.PointOfSale.ViewModels;

namespace GaldaTra.Common.Pages.Billing
{
    public partial class PosPageMin : CommonPOSFunctions
    {
        /// <summary>
        /// Shows the end shift confirmation when the application is online
        /// </summary>
        /// <returns></returns>
        public async Task HandlePrintClicked(userAuth userAuth = null)
        {
            bool status = (await _ConnectivityHelper.IsOnline());

            if (status == false)
            {
                // The English message doubles as the key into the chosen dictionary; the beep is
                // fired without awaiting.
                SetApplicationError(DictionaryService.ChosenDictionary.GetValueOrDefault("Cannot End Shift while Offline, please retry after connecting to the Internet"));
                _ = jSRuntime.InvokeVoidAsync("beep");
                return;
            }
            ShowOptions = false;
            ShowConfirmationDialogBox = true;
            StateHasChanged();
        }


        /// <summary>
        /// Ends a user session
        /// </summary>
        /// <returns></returns>
        public async Task EndSession()
        {
            try
            {
                // Both status flags are reset so a previous attempt cannot steer
                // CloseShiftandLogout.
                ShowConfirmationDialogBox = false;
                EndShiftWithStatus3 = false;
                EndShiftWithStatus4 = false;
                InvoiceHeaderViewModel lastResponse = null;
                // Lookup failures are swallowed, leaving lastResponse null, so a failed lookup is
                // treated as no pending invoice.
                try
                {
                    lastResponse = await PosInvoiceService.GetRecentInvoice();
                }
                catch
                {

                }


                if (lastResponse != null)
                {

                    ShowSpinnerBox = false;
                    // Caught below, where the message becomes the dictionary key for the displayed
                    // error.
                    throw new Exception("User has a pending invoice");
                }



                // Active policy 22 routes to reconciliation; otherwise the X report path runs with
                // status 3.
                if ((posProfile != null) && posProfile.PosProfilePolicies.Where(policy => (policy.PolicyId == 22 && policy.IsActive == true)).Any())
                {
                    EndShiftWithStatus3 = false;


                    // With policy 35 also active, the user chooses between reconciling now and
                    // later, and nothing is ended here.
                    if (posProfile != null && posProfile.PosProfilePolicies.Where(policy => policy.PolicyId == 35 && policy.IsActive == true).Any())
                    {
                        ShowReconcilDialogBox = true;
                        return;
                    }

                    // Without policy 35, the shift is ended and refreshed from the ERP before the
                    // reconciliation table opens.
                    await PosShiftService.EndUserShift(true);
                    await PosShiftService.UpdateUserShiftFromTheErp();


                    ReconciliationTableDialogBox = true;
                    return;
                }
                else
                {
                    ShowConfirmationDialogBox = false;
                    ShowSpinnerBox = true;
                    EndShiftWithStatus3 = true;

                    await PrintxReport();

                }
            }
            catch (Exception exception)
            {
                ShowConfirmationDialogBox = false;
                ShowReconcilDialogBox = false;
                ShowSpinnerBox = false;

                SetApplicationError(DictionaryService.ChosenDictionary.GetValueOrDefault(exception.Message));

            }
        }


        public async Task PrintxReport()
        {
            // Permission decides whether the X report PDF is shown before logout or logout happens
            // immediately.
            if (Perms.ContainsKey("get X reports"))
            {
                Base64 = await PosShiftService.GenerateXReportFromERP();
                ShowSpinnerBox = false; ;
                ShowPDFDialog = true;
                // In this branch closing is not started here; it waits for the PDF dialog to be
                // handled.
                UserShiftIsClosed = true;
            }
            else
            {
                UserShiftIsClosed = true;
                OnDialogClose();
            }


        }


        /// <summary>
        /// Starts reconciliation process
        /// </summary>
        public void PerformUserFundsReconciliation()
        {
            ShowConfirmationDialogBox = false;
            ShowReconcilDialogBox = false;
            ReconciliationTableDialogBox = true;
        }


        /// <summary>
        /// Defers the funds reconciliation and closes the user shift
        /// </summary>
        public void PerformUserFundsReconciliationLater()
        {
            // Status 4 makes CloseShiftandLogout call ReconcilUserSesion instead of ending the
            // shift.
            EndShiftWithStatus4 = true;
            ShowConfirmationDialogBox = false;
            ShowReconcilDialogBox = false;
            ReconciliationTableDialogBox = false;
            OnDialogClose();

        }

        /// <summary>
        /// Marks the user shift for status 3 and then proceeds with the X report
        /// </summary>
        /// <returns></returns>

        public async Task CloseUserShiftAfterFundsReconciliation(ShiftUserBaseView SelectedRowForFundsReconciliation)
        {
            ShowReconcilDialogBox = false;
            ReconciliationTableDialogBox = false;
            EndShiftWithStatus3 = true;
            EndShiftWithStatus4 = false;
            await PrintxReport();

        }

        /// <summary>
        /// Callers do not await this, so the spinner covers the whole close and logout.
        /// </summary>
        public async void OnDialogClose()
        {
            ShowSpinnerBox = true;
            await CloseShiftandLogout();
            ShowSpinnerBox = false;
        }

        public async Task CloseShiftandLogout()
        {
            try
            {
                if (_HelperMethods.IsClient())
                {
                    await jSRuntime.InvokeVoidAsync("DisposeUnloadListeners");
                }
                // Status 3 is checked first, so it wins if both flags are set; with neither, only
                // the exit runs.
                if (EndShiftWithStatus3)
                {
                    await PosShiftService.EndUserShiftFromTheErp(false);
                }
                else if (EndShiftWithStatus4)
                {
                    await PosShiftService.ReconcilUserSesion(false);
                }
            }
            catch (Exception exception)
            {
                // ERP errors are shown as a toast and do not stop the exit below.
                toastService.ShowError(exception.Message);

            }


            // Runs whether or not the shift calls succeeded.
            await HandleExit(false, true);
        }
    }
}
