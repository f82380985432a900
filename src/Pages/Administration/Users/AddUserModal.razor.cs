/*
 * Code-behind for a modal that collects a new user's details, submits them through the user
 * service and passes the created user to the parent through OnUserCreated. The Visible setter
 * resets the form whenever visibility actually changes and echoes the new value through
 * VisibleChanged for two-way binding. For POS users any chosen role is cleared, both when the
 * toggle is checked and again before submitting.
 */
using System;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Services.Administration;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;
using SoldaRa.PointOfSale.ViewModels;
using System.Threading.Tasks;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Pages.Administration.Users
{
    public partial class AddUserModal
    {
        [Inject] public UserService userService { get; set; }
        [Inject] public DictionaryService dictionaryService { get; set; }
        [Inject] public IToastService ToastService { get; set; }
        [Parameter]
        public bool Visible
        {
            get => _visible;
            set
            {
                // Returning early when a binding re-sends the same value keeps the form from being
                // wiped and VisibleChanged from firing again.
                if (_visible == value) return;
                // The DTO is replaced on both opening and closing, so a reopened modal starts
                // empty.
                CreateUserRequestDto = new CreateUserRequestDto();
                _visible = value;
                VisibleChanged.InvokeAsync(value);
            }
        }
        private bool _visible { get; set; }
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public EventCallback<UserDto> OnUserCreated { get; set; }
        [Parameter] public bool IsPosUser { get; set; }

        public bool ShowPassword { get; set; }
        public CreateUserRequestDto CreateUserRequestDto { get; set; } = new CreateUserRequestDto();
        public int ScreenCode { get; set; } = 8;


        protected override async Task OnInitializedAsync()
        {
            await dictionaryService.PrepareScreenDictionaryAsync(ScreenCode);
        }
        public async Task createUser()
        {
            try
            {
                // The parameter can only force the flag to true; when it is false, whatever the
                // form set is kept.
                if (IsPosUser)
                {
                    CreateUserRequestDto.IsPosUser = IsPosUser;
                }
                // POS users are always submitted with no role.
                if (CreateUserRequestDto.IsPosUser && CreateUserRequestDto.RoleId != null)
                {
                    CreateUserRequestDto.RoleId = null;
                }
                var response = await userService.AddUser(CreateUserRequestDto);
                // Runs only if AddUser returns without throwing; otherwise the exception message
                // is shown as an info toast.
                await OnUserCreated.InvokeAsync(response.User);
            }
            catch (Exception ex)
            {
                ToastService.ShowInfo(ex.Message);
            }
        }
        public void UserTypeChanged(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> IsPosUSer)
        {
            // Unchecking leaves RoleId as it is.
            if (IsPosUSer.Checked)
            {
                CreateUserRequestDto.RoleId = null;
                StateHasChanged();
            }
        }		
    }
}
