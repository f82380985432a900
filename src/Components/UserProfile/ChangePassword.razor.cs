/*
 * Code-behind for a Blazor change-password dialog. It tracks whether the new and confirm fields
 * match, and sends the form model to the auth service only when they do. On success it closes and
 * resets the dialog. Visibility is two-way bound, so closing sets the local flag and then reports
 * it through VisibilityChanged. Text goes through Translate. CheckPasswordsMatch must run before
 * OkClick can do anything, because passwordsMatch starts false.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.AspNetCore.Components;
using Blazored.Toast.Services;
using ChangePasswordView = GaldaTra.Common.Pages.ChangePasswordView;
using GaldaTra.Common.Components;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Inputs;

namespace GaldaTra.Common.Components.UserProfile
{
    public partial class ChangePassword : ComponentBase
    {
        [Parameter]
        public bool Visibility { get; set; } = true;

        [Parameter]
        public EventCallback<bool> VisibilityChanged { get; set; }

        [Inject]
        public IToastService toastService { get; set; }

        [Inject]
        private AuthService userService { get; set; }

        [Inject] private LanguageHelper _languageHelper { get; set; } = new LanguageHelper();

        public string ErrorMessage { get; set; } = string.Empty;
        public bool passwordsMatch { get; set; }
        /// <summary>
        /// Each show-password toggle flips its field between "password" and "text" input types, so
        /// the entered value can be shown or hidden.
        /// </summary>
        public string? TxtType = "password";
        public string? TxtType2 = "password";
        public InputType SfTxtType = InputType.Password;
        public ChangePasswordView changePasswordView { get; set; } = new ChangePasswordView();
        public void ShowPassword()
        {
            TxtType = TxtType == "password" ? "text" : "password";
        }

        public void ShowPassword2()
        {
            TxtType2 = TxtType2 == "password" ? "text" : "password";
        }
        public void ShowPasswordsf()
        {
            SfTxtType = SfTxtType == InputType.Password ? InputType.Text : InputType.Password;
        }

        public void CancelClick()
        {
            Visibility = false;
            // Reports the closed state to the parent so its bound value stays in sync with this
            // dialog.
            VisibilityChanged.InvokeAsync(Visibility);
            ClearFormData();
            StateHasChanged();
        }

        public async Task OkClick()
        {
            try
            {
                // When the fields do not match, nothing is sent and no new message appears; the
                // mismatch text set by CheckPasswordsMatch stays visible.
                if (passwordsMatch)
                {
                    var t = await userService.ChangePasswrod(changePasswordView);
                    if (t)
                    {
                        toastService.ShowSuccess(Translate("Password was changed successfully"));
                            Visibility = false;
                        await VisibilityChanged.InvokeAsync(Visibility);
                        ClearFormData();
                    }
                    else
                    {
                        // A false result keeps the dialog open with the entered values intact so
                        // the user can retry.
                        Visibility = true;
                    }
                    await InvokeAsync(StateHasChanged);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the service is shown as an error toast, and the dialog stays
                // as it was.
                toastService.ShowError(ex.Message);
            }
        }

        public Dictionary<string,string> Dictionary = new Dictionary<string, string>()
    {
        { "Current Password", "كلمة المرور الحالية" },
        { "New Password", "كلمة المرور الجديدة" },
        { "OK", "حسنا" },
        { "Cancel", "إلغاء" },
        { "Change Password", "تغيير كلمة المرور" },
        { "Current Password is required", "يجب إدخال كلمة المرور الحالية" },
        { "New Password is required", "يجب إدخال كلمة المرور الجديدة" },
        { "Confirm Password is required", "يجب إدخال تأكيد كلمة المرور" },
        { "Passwords do not match", "كلمات المرور غير متطابقة" },
        { "Confirm Password", "تحقق من كلمة المرور" },
        { "Password was changed successfully", "تم تغيير كلمة المرور بنجاح" }
    };
        public string Translate(string key)
        {

            // Lowercasing means "EN" also returns the key unchanged as the English text.
            if (_languageHelper.LangCode.ToLower() == "en")
            {
                return key;
            }
            // Other languages look the English key up in Dictionary.
            return DictionaryExtension.GetValueOrDefault(Dictionary, key);
        }

        public void CheckPasswordsMatch(ChangeEventArgs e)
        {
            // Plain string comparison, so two unset (null) fields count as matching and set
            // passwordsMatch to true.
            if (changePasswordView.NewPassWord != changePasswordView.ConfirmPassword)
            {
                ErrorMessage = Translate("Passwords do not match");
                passwordsMatch = false;
            }
            else
            {
                ErrorMessage = string.Empty;
                passwordsMatch = true;
            }
            StateHasChanged();
        }

        public void ClearFormData()
        {
            // A fresh model discards the typed passwords, and resetting passwordsMatch forces a
            // new match check before the next OK.
            changePasswordView = new ChangePasswordView();
            ErrorMessage = string.Empty;
            passwordsMatch = false;
            TxtType = "password";
        }
    }
}
