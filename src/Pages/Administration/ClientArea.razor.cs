/*
 * Backs an authorized client-area page that loads a screen dictionary, the tenant's details and
 * the list of termination reasons, then lets the user file a refund request or raise the tenant's
 * machine limit. Each flow uses a dialog flag, an object edited while the dialog is open, and a
 * save method that calls ClientAreaService and then resets the object and hides the dialog.
 * ValueChange records the chosen reason before Save checks it. Both save methods replace
 * TenantDetails after a successful call. User-facing text passes through TranslateTxt, which
 * depends on langDict loaded at initialization.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.Input;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.ViewModels.Dashboard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GaldaTra.Common.UIComponents.Cards;
using Microsoft.AspNetCore.Authorization;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.Administration
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/BO/ClientArea")]
    public partial class ClientArea
    {
        #region Inject
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public ClientAreaService _ClientAreaService { get; set; }
        [Inject]
        public NavigationManager NavManager { get; set; }
        [Inject]
        public IToastService ToastService { get; set; }
        #endregion

        #region Variables
        public bool ShowUpgradeDialogBox { get; set; } = false;
        public bool ShowRefundDialogBox { get; set; } = false;
        public bool EnableReasonBox { get; set; } = false;
        /// <summary>
        /// Set true only after all three loads in OnInitializedAsync have finished.
        /// </summary>
        public bool IsRender { get; set; } = false;
        public Dictionary<string, string> langDict { get; set; } = new();
        public TenantMinimalView TenantDetails { get; set; } = new TenantMinimalView();
        public TenantMachineUpgradeRequest TenantUpgradeRequest { get; set; } = new TenantMachineUpgradeRequest();
        public List<TenantTerminationReasonView> TerminationReasons { get; set; } = new List<TenantTerminationReasonView>();
        public string ErrorMessage { get; set; } = string.Empty;
        #endregion
        #region Standard Methods
        public string TranslateTxt(string Txt)
        {
            // Return translated value if found, otherwise return original text
            return langDict.GetValueOrDefault(Txt, Txt);
        }
        #endregion

        #region OnInitialized
        protected override async Task OnInitializedAsync()
        {
            // Until this completes langDict is empty, so TranslateTxt returns every key unchanged.
            langDict = await dictionaryService.GetScreenDictionaryAsync(3404);

            TenantDetails = await _ClientAreaService.GetTenantDetails();
            TerminationReasons = await _ClientAreaService.GetTerminationReasons();
            IsRender = true;
        }
        #endregion


        #region RadioButton Change Event
        private void ValueChange(Microsoft.AspNetCore.Components.ChangeEventArgs args)
        {
            // The radio value must be an integer string; int.Parse throws otherwise, and a null
            // Value throws on ToString.
            string radioValue = args.Value.ToString();
            TenantDetails.RefundReasonId = int.Parse(radioValue);
            // Id 4 is the only one that takes typed text; any other id clears it so Save fills the
            // reason from TerminationReasons.
            if (TenantDetails.RefundReasonId == 4)
            {
                EnableReasonBox = true;
            }
            else
            {
                EnableReasonBox = false;
                TenantDetails.RefundReason = string.Empty;
            }
        }
        #endregion

        #region Refund and Cancel 

        /// <summary>
        /// ProcessId 1 goes through the age and billing-cycle checks, 2 opens the dialog without
        /// them, and any other value falls through to the 14-day message.
        /// </summary>
        public void StartRefundPrcedure(int ProcessId = 1)
        {
            // Non-production tenants get neither a dialog nor a message.
            if (!TenantDetails.IsProduction)
                return;

            if (ProcessId == 1)
            {
                // DaysSinceCreation 14 with BillingCycleId 2 opens the dialog; 15 skips this block
                // and reaches the limit message at the end.
                if (TenantDetails.DaysSinceCreation <= 14)
                {
                    if (TenantDetails.BillingCycleId == 1)
                    {
                        ToastService.ShowInfo(TranslateTxt("Refunds are Not primitted on Monthly Billing Cycle"));
                    }
                    else
                    {
                        TenantDetails.ProcessId = ProcessId;
                        ShowRefundDialogBox = true;
                    }
                    return;
                }
            }
            else if (ProcessId == 2)
            {
                TenantDetails.ProcessId = ProcessId;
                ShowRefundDialogBox = true;
                return;
            }

            // Reached when ProcessId is 1 and the tenant is older than 14 days, or when ProcessId
            // is neither 1 nor 2.
            ToastService.ShowInfo(TranslateTxt("You have Passed the 14 Days Limit to Submit a Refund Request"));
        }

        public void Discard()
        {
            // Only the text is cleared; RefundReasonId keeps its last value.
            TenantDetails.RefundReason = string.Empty;
            ShowRefundDialogBox = false;
        }

        public async Task Save()
        {
            try
            {
                if (TenantDetails.RefundReasonId == 4)
                {
                    // The early return still runs the finally block, so the typed text is cleared
                    // and the dialog hidden while ErrorMessage is set.
                    if (string.IsNullOrEmpty(TenantDetails.RefundReason) || string.IsNullOrWhiteSpace(TenantDetails.RefundReason))
                    {
                        ErrorMessage = TranslateTxt("Please Provide a Valid Reason");
                        return;
                    }
                }


                // For a preset reason, the stored text is the matching TerminationReason, or null
                // if no entry has that id.
                TenantDetails.RefundReason = TenantDetails.RefundReasonId != 4 ? TerminationReasons.FirstOrDefault(v => v.Id == TenantDetails.RefundReasonId)?.TerminationReason : TenantDetails.RefundReason;
                await _ClientAreaService.AddRefundReqquest(TenantDetails);

                ToastService.ShowSuccess(TranslateTxt("Refund Request has been Send Successfully"));

                TenantDetails.RefundReason = string.Empty;

                // The reloaded object replaces the one that was sent, so the page shows server
                // state after the request.
                TenantDetails = await _ClientAreaService.GetTenantDetails();

                StateHasChanged();
            }
            catch (Exception e)
            {
                // Failures from either service call show the exception message as a warning toast.
                ToastService.ShowWarning(e.Message);
            }
            finally
            {
                // Runs after success, validation failure and exception alike, so every call to
                // Save ends with the dialog hidden.
                TenantDetails.RefundReason = string.Empty;
                ShowRefundDialogBox = false;
            }
        }

        #endregion

        #region Upgrade  

        /// <summary>
        /// value is the step added to NewMachineLimit; with a limit of 5, -1 gives 4 only when
        /// IsReductionAllowed is set, otherwise nothing changes.
        /// </summary>
        public void MinusorPlusMachineCount(int value)
        {
            if ((value < 0) && !TenantUpgradeRequest.IsReductionAllowed)
                return;

            TenantUpgradeRequest.NewMachineLimit = TenantUpgradeRequest.NewMachineLimit + value;
            StateHasChanged();
        }

        public void ShowUpgradeRequestDialogBox()
        {
            // Starts one above the current count, e.g. 10 devices gives CurrenctMachineLimit 10
            // and NewMachineLimit 11; IsReductionAllowed keeps its default.
            TenantUpgradeRequest = new TenantMachineUpgradeRequest()
            {
                CurrenctMachineLimit = TenantDetails.NumberOfDevices,
                NewMachineLimit = TenantDetails.NumberOfDevices + 1,
                ID = TenantDetails.ID
            };
            ShowUpgradeDialogBox = true;
        }

        public void DiscardUpgradeRequest()
        {
            TenantUpgradeRequest = new();
            ShowUpgradeDialogBox = false;
        }

        public async Task SaveUpgradeRequest()
        {
            try
            {
                // The service's return value replaces TenantDetails directly, unlike Save, which
                // reloads it.
                TenantDetails = await _ClientAreaService.AddUpgradeRequest(TenantUpgradeRequest);
                ToastService.ShowSuccess(TranslateTxt("Your package has been upgraded successfully"));
            }
            catch (Exception e)
            {
                // Errors go only to the console, so the user gets no toast on failure, while the
                // finally block still hides the dialog.
                Console.WriteLine(e.Message);
            }
            finally
            {
                TenantUpgradeRequest = new();
                ShowUpgradeDialogBox = false;
            }

        }

        #endregion
    }
}
