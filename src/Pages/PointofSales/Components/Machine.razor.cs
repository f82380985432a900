/*
 * Drives a machine edit dialog. When parameters are set, it loads the existing machine for a
 * positive Id, or builds a new one from the service's device list, then snapshots it so Discard
 * can roll back. The Changehappend overloads set ChangeOccured as the user edits. Save updates an
 * existing machine; for a new one it first rejects a duplicate name, then adds it, re-snapshots
 * and closes the dialog. Discard confirmation and the duplicate warning share ShowAlertDialogBox
 * and AlertMessage.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Models;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.Shared;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    [Authorize]
    public partial class Machine
    {
        private int _Id;
        [Inject]
        public MachineService machineService { get; set; }
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public LanguageHelper _languageHelper { get; set; }
        [Inject]
        public IToastService toastService { get; set; }
        [CascadingParameter]
        public Error ErrorComponent { get; set; }
        [Parameter]
        public int Id
        {
            get
            {
                return _Id;
            }
            set
            {
                // Only a real change of Id resets ChangeOccured; assigning the same Id again keeps
                // the pending-change flag.
                if (_Id == value)
                {
                    return;
                }
                else
                {
                    _Id = value;
                    ChangeOccured = false;
                }
            }
        }

        private bool _ShowDialogBox;
        [Parameter]
        public bool ShowDialogBox
        {
            get
            {
                return _ShowDialogBox;
            }
            set
            {
                if (_ShowDialogBox == value)
                {
                    return;
                }

                _ShowDialogBox = value;
                // The parent is notified for two-way binding, but the returned task is not
                // awaited, so the setter returns before the parent handles it.
                ShowDialogBoxChanged.InvokeAsync(value);
            }
        }
        [Parameter]
        public EventCallback<bool> ShowDialogBoxChanged { get; set; }
        [Parameter]
        public Dictionary<string, string> langDictionary { get; set; } = new Dictionary<string, string>();
        public MachineView machine { get; set; } = new MachineView();
        public MachineView TempMachineStore { get; set; } = new MachineView();
        public IEnumerable<MachineDeviceView> TempDeviceStore { get; set; }
        public bool ChangeOccured { get; set; }
        public bool ShowAlertDialogBox { get; set; }
        public bool DuplicateRecord { get; set; }
        /// <summary>
        /// An Id of zero or less means a new machine is being created.
        /// </summary>
        public bool IsEditPage => Id > 0;
        public bool IsRender { get; set; }
        public string AlertMessage { get; set; } = "No Alert Found";
        /// <summary>
        /// A key missing from langDictionary yields null.
        /// </summary>
        public string Translate(string key) => langDictionary.GetValueOrDefault(key);

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // IsRender stays false while loading. If the load throws, it remains false and the
                // exception goes to the cascading ErrorComponent.
                IsRender = false;
                if (IsEditPage)
                {
                    machine = await machineService.GetMachine(Id);
                }
                else
                {
                    machine = new();
                    machine.MachineName = string.Empty;
                    machine.MachineDevices = new List<MachineDeviceView>();
                    machine.MachineDevices.Clear();
                    // A new machine starts with the device list returned by GetMachineDevices.
                    machine.MachineDevices.AddRange(await machineService.GetMachineDevices());
                }
                IsRender = true;
                CloneData();
            }
            catch (Exception ex)
            {

                await ErrorComponent.ProcessError(ex);
            }
        }
        public void GoToMachines()
        {
            NavigationManager.NavigateTo("Machines", false, false);
        }
        public void CloneData()
        {
            // Each device is cloned into a separate list, so later edits to machine leave the
            // snapshot that ConfirmDiscard restores from untouched.
            TempMachineStore = machine.Clone();
            TempDeviceStore = machine.MachineDevices.Select(d => d.Clone()).ToList();
        }
        public void Discard()
        {
            AlertMessage = "Are You Sure? You Want To Discard The Changes.";
            ShowAlertDialogBox = true;
            DuplicateRecord = false;
        }
        public void ConfirmDiscard()
        {
            // ConfirmDiscard restores fresh clones, not the snapshot objects themselves, so the
            // snapshot stays intact for any later discard.
            machine = TempMachineStore.Clone();
            machine.MachineDevices = TempDeviceStore.Select(d => d.Clone()).ToList();
            ChangeOccured = false;
            ChangeOccured = false;
            ShowAlertDialogBox = false;
        }
        public void close()
        {
            // Hides only the alert; the main dialog stays open, unlike dialogeClose, which also
            // closes it through the ShowDialogBox setter.
            DuplicateRecord = false;
            ShowAlertDialogBox = false;
        }
        public void dialogeClose()
        {
            ShowDialogBox = false;
            DuplicateRecord = false;
            ShowAlertDialogBox = false;
        }
        public async Task Save()
        {
            try
            {
                if (IsEditPage)
                {
                    await machineService.UpdateMachine(machine);
                }
                else
                {
                    // The duplicate-name check runs only for new machines; updates skip it.
                    MachineView Response = await machineService.GetMachineByName(machine.MachineName);
                    if (Response != null)
                    {
                        DuplicateRecord = true;
                        AlertMessage = "The Machine Record Already Exists";
                        ShowAlertDialogBox = true;
                        return;
                    }
                    else
                    {
                        await machineService.AddMachine(machine);
                    }
                }
                // Re-snapshotting after a successful save makes a later discard return to the
                // saved state rather than the loaded one.
                CloneData();
                toastService.ShowSuccess(dictionaryService.GetDictionaryValue("Machine Record Has been saved"));
                ChangeOccured = false;
                ShowDialogBox = false;
            }
            catch (Exception ex)
            {
                // On failure the exception message is looked up in the dictionary and shown as a
                // warning. The dialog stays open and ChangeOccured is unchanged.
                toastService.ShowWarning(dictionaryService.GetDictionaryValue($"{ex.Message}"));
            }
        }
        public void Changehappend()
        {
            // With an empty name, ChangeOccured is left as it was and no re-render is requested.
            if (string.IsNullOrEmpty(machine.MachineName))
            {
                return;
            }
            StateHasChanged();
            ChangeOccured = true;
        }
        public void Changehappend(string Name)
        {
            // An empty name clears ChangeOccured and leaves MachineName unchanged. Otherwise the
            // name is stored trimmed, so "  Till 1 " becomes "Till 1".
            if (string.IsNullOrEmpty(Name))
            {
                ChangeOccured = false;
                return;
            }
            machine.MachineName = Name.Trim();
            ChangeOccured = true;
        }
    }
}
