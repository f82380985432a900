/*
 * Backs a Blazor page that shows one user's details and lets them be edited and the user's
 * password changed. The user id comes from the route values of the RouteView in Body, and the user
 * is loaded only when that id changes. SetValues copies the loaded user into NewDetails, which
 * serves as the edit buffer. HandleSave sends that buffer and replaces the shown user with the
 * returned one, while ChangePassword sends NewPassword for the same userId on its own.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.CompilerServices;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Inputs;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Dictionary;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;



namespace GaldaTra.Common.Pages.Administration
{
    public class UserDetailsBase : LayoutComponentBase
    {
        [Inject]
        public UserService userService { get; set; }
        [Inject]
        public AuthService authService { get; set; }
        [Inject]
        public ModuleDictionaryService moduleDictionaryService { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public Blazored.Toast.Services.IToastService toastService { get; set; }
        [Parameter]
        public int userId { get; set; }
        public int PrevUserId { get; set; }
        public UserDto user { get; set; } = new UserDto();
        public UpdateUserDetailsRequestDto NewDetails { get; set; } = new UpdateUserDetailsRequestDto();
        public Dictionary<string, string> Screens { get; set; } = new Dictionary<string, string>();
        public string ModuleName { get; set; } = "USRM";
        public bool isSaving { get; set; } = false;
        public string NewPassword { get; set; } = string.Empty;
        public int ScreenCode { get; set; } = 8;
        public bool ShowChangePasswordDialog { get; set; } = false;
        public bool IsAdmin { get; set; } = false;

        public bool InEditMode { get; set; } = false;
        /// <summary>
        /// Prepares the dictionary for screen 8 before any lookups, then reads which screens of
        /// module "USRM" this user may view.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
            Screens = await authService.GetViewableModuleScreen(ModuleName);
        }

        protected override async Task OnParametersSetAsync()
        {
            try
            {
                // Body is a RenderFragment, so Target is the object behind the delegate; if it is
                // not a RouteView, data is null and the "?? false" below skips the route lookup.
                IReadOnlyDictionary<string, object> data = (Body.Target as RouteView)?.RouteData.RouteValues;
                object ids;
                if (data?.TryGetValue("userId", out ids) ?? false)
                {
                    // int.Parse throws on a missing or non-numeric value; the catch below reports
                    // it and clears the shown user.
                    userId = int.Parse(ids?.ToString());
                }
                // This runs on every parameter set, so the check stops a reload when the id is
                // unchanged. Both values start at 0, so a userId of 0 loads nothing and the empty
                // UserDto stays in place.
                if (PrevUserId == userId)
                {
                    return;
                }
                // Recorded before the fetch; the catch below resets it so a failed load is retried
                // on the next parameter set.
                PrevUserId = userId;
                user = await userService.GetUserById(userId);
                IsAdmin = await authService.IsAdmin();
                SetValues();
            }
            catch (Exception ee)
            {
                PrevUserId = 0;
                user = new UserDto();
                SetValues();
                // The exception message itself is used as the dictionary key for the warning text.
                toastService.ShowWarning(dictionaryService.GetDictionaryValue(ee.Message));
            }
        }
        /// <summary>
        /// NewDetails.UserId comes from the route userId, not from the loaded user. Because this
        /// runs after each load, failure and toggle, entering or leaving edit mode throws away
        /// unsaved edits.
        /// </summary>
        public void SetValues()
        {
            NewDetails.EmployeeName = user.EmployeeName;
            NewDetails.Phone = user.Phone;
            NewDetails.UserName = user.UserName;
            NewDetails.Email = user.Email;
            NewDetails.UserId = userId;
            NewDetails.DisplayName = user.DisplayName;
            NewDetails.IsPosUser = user.IsPosUser;
        }
        public void ToggleEditMode()
        {
            SetValues();
            InEditMode = !InEditMode;
        }
        /// <summary>
        /// On success the server's returned UserDto replaces user, and ToggleEditMode then resyncs
        /// the buffer from it and flips the mode. Failures appear as an info toast keyed by the
        /// exception message.
        /// </summary>
        public async Task HandleSave()
        {
            try
            {
                isSaving = true;
                user = await userService.UpdateUserDetails(NewDetails);
                isSaving = false;
                ToggleEditMode();
                toastService.ShowSuccess(dictionaryService.ChosenDictionary.GetValueOrDefault("Changes has Been Saved Successfully"));
            }
            catch (Exception ee)
            {
                toastService.ShowInfo(dictionaryService.GetDictionaryValue(ee.Message));
            }


        }
        public void HandleNavBack()
        {
            // The arguments are forceLoad false and replace false, so navigation stays in the
            // client and adds a history entry.
            NavigationManager.NavigateTo("/BO/Users", false, false);
        }
        public async Task ChangePassword()
        {
            try
            {
                // The dialog closes only after this call succeeds. On failure it stays open and a
                // fixed warning text is shown instead of the exception message.
                await userService.ChangePassword(NewPassword, userId);
                ShowChangePasswordDialog = false;
                toastService.ShowSuccess(dictionaryService.ChosenDictionary.GetValueOrDefault("Changes has Been Saved Successfully"));
            }
            catch (Exception ex)
            {
               toastService.ShowWarning(dictionaryService.ChosenDictionary.GetValueOrDefault("An error occurred while saving changes. Please try again later."));
            }

        }
    }
}
