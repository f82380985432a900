/*
 * Code-behind for a dialog that opens a point-of-sale cash shift and then logs the user in. When
 * Visibility becomes true, SetValues uses the Id, Password and DeviceInfo parameters to fetch
 * opening-balance profiles. It keeps only the profile for the location stored in local storage and
 * copies it into NewUserShift. The opening balance is either a fixed default or a sum of
 * denomination counts the user adjusts. OpenShift sends NewUserShift to the auth service, raises
 * TryLogin with the same credentials and hides the dialog; failures become the Message text.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.IdentityModel.Tokens;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper.BillingAuth;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class OpenPosShift
    {
        [Inject] public IToastService toastService { get; set; }
        [Inject] public IAppLocalStorageService localStorageService { get; set; }
        [Inject] public DictionaryService DictionaryService { get; set; }
        [Inject] public BillingAuthService authService { get; set; }

        [Parameter] public string Id { get; set; } = string.Empty;
        [Parameter] public string Password { get; set; } = string.Empty;
        [Parameter] public string DeviceInfo { get; set; } = string.Empty;
        public NewUserShiftView NewUserShift { get; set; } = new();
        public List<UserProfileOpeningBalanceDto> UserProfileOpeningBalances { get; set; } = new List<UserProfileOpeningBalanceDto>();
        public UserProfileOpeningBalanceDto SelectedUserProfileOpeningBalance { get; set; } = new UserProfileOpeningBalanceDto();
        public short SelectedUserLocation { get; set; } = new short();

        private string _SuccessMessage = string.Empty;
        [Parameter]
        public string SuccessMessage
        {
            get => _SuccessMessage;
            set
            {
                // The equality guard stops a parent's two-way binding, which writes the same value
                // back, from raising SuccessMessageChanged again.
                if (_SuccessMessage == value) return;
                _SuccessMessage = value;
                SuccessMessageChanged.InvokeAsync(value);
            }
        }
        [Parameter] public EventCallback<string> SuccessMessageChanged { get; set; }
        [Parameter]
        public EventCallback<userAuth> TryLogin { get; set; }


        private bool _Visibility;
        [Parameter]
        public bool Visibility
        {
            get => _Visibility;
            set
            {
                // Without this guard, a bound parent echoing the same value would rerun SetValues
                // and repeat the service call on every render.
                if (_Visibility == value) return;

                _Visibility = value;

                // Closing resets the form so the next opening starts without the previous counts,
                // and it leaves a non-null denomination list for CountDenomination to loop over.
                if (value == false)
                {
                    NewUserShift = new()
                    {
                        OpeningBalaceByDenomination = new List<ShiftUsersOpeningBalanceView>()
                    };
                }
                // SetValues is not awaited here, so the setter returns before the profiles arrive;
                // SetValues calls StateHasChanged itself once loading ends.
                if (value == true)
                    SetValues();
                VisibilityChanged.InvokeAsync(value);
            }
        }
        [Parameter] public EventCallback<bool> VisibilityChanged { get; set; }
        public string Message { get; set; } = string.Empty;
        public bool ShowDenominationDialogBox { get; set; } = false;
        public bool ShowSpinnerDialogBox { get; set; } = false;

        public async Task SetValues()
        {
            // The shift is rebuilt from the current parameters with a zero balance, so a location
            // or counts from an earlier opening do not carry over.
            NewUserShift = new()
            {
                Id = Id,
                Password = Password,
                DeviceInfo = DeviceInfo,
                OpeningBalance = 0
            };

            var userProfileOpeningBalancesEnum = await authService.GetUserProfileOpeningBalance(new userAuth
            {
                Id = NewUserShift.Id,
                Password = NewUserShift.Password,
                DeviceInfo = NewUserShift.DeviceInfo
            });

            UserProfileOpeningBalances = userProfileOpeningBalancesEnum.ToList();

            // With no profiles, NewUserShift keeps a zero balance and no location or company, and
            // the selection is left unchanged.
            if (UserProfileOpeningBalances.IsNullOrEmpty())
            {
                UserProfileOpeningBalances = new List<UserProfileOpeningBalanceDto>();
                StateHasChanged();
                return;
            }

            // The stored location is read as a short under the "LocationId" key and compared with
            // each profile's LocationId.
            var selectedLocation = await localStorageService.GetItemAsync<short>("LocationId");

            var filteredUserProfileOpeningBalances = UserProfileOpeningBalances
                .Where(v => v.LocationId == selectedLocation).ToList();


            // Example: profiles for locations 1 and 2 with stored location 2 leave a list holding
            // only the location-2 profile, which becomes the selection. With no match, the list is
            // emptied and the previous selection stays as it was.
            if (filteredUserProfileOpeningBalances.Any())
            {
                SelectedUserProfileOpeningBalance = filteredUserProfileOpeningBalances.First();

                UserProfileOpeningBalances.Clear();
                UserProfileOpeningBalances.Add(filteredUserProfileOpeningBalances.First());

                AssignValuestoNewUserShiftView();
            }
            else
            {
                UserProfileOpeningBalances.Clear();
            }



            StateHasChanged();
        }

        /// <summary>
        /// This handles a selection change by finding the entry in the current list with the same
        /// LocationId and reapplying it to NewUserShift.
        /// </summary>
        public void valueChanged(UserProfileOpeningBalanceDto locationView)
        {
            if (locationView is null) return;

            SelectedUserProfileOpeningBalance = UserProfileOpeningBalances
                .FirstOrDefault(v => v.LocationId == locationView.LocationId);

            AssignValuestoNewUserShiftView();
        }

        /// <summary>
        /// Location and company are copied from the selected profile, then the opening balance and
        /// denomination rows are rebuilt from it.
        /// </summary>
        private void AssignValuestoNewUserShiftView()
        {
            NewUserShift.LocationId = SelectedUserProfileOpeningBalance.LocationId;
            NewUserShift.CompanyId = SelectedUserProfileOpeningBalance.CompanyId;

            // Example: with denomination mode on and saved rows 10×3 and 5×2, the balance is 40.
            // With the mode off, it is DefaultOpeningBalance. Null saved rows give 0.
            NewUserShift.OpeningBalance = SelectedUserProfileOpeningBalance.OpeningBalanceByDenomaination == false
            ? SelectedUserProfileOpeningBalance.DefaultOpeningBalance
            : SelectedUserProfileOpeningBalance.PosOpeningBalanceByDenomination?.Sum(v => v.DenominationValue * v.Count) ?? 0;

            // A fresh list is created each time, so switching the selection replaces the earlier
            // rows instead of appending to them.
            NewUserShift.OpeningBalaceByDenomination = new List<ShiftUsersOpeningBalanceView>();

            if (SelectedUserProfileOpeningBalance.OpeningBalanceByDenomaination)
            {
                // Saved rows from the profile take priority, and their counts are kept. Only when
                // there are none are rows seeded from the currency's denominations.
                if (SelectedUserProfileOpeningBalance.PosOpeningBalanceByDenomination is not null && SelectedUserProfileOpeningBalance.PosOpeningBalanceByDenomination.Any())
                {
                    foreach (var item in SelectedUserProfileOpeningBalance.PosOpeningBalanceByDenomination)
                    {
                        NewUserShift.OpeningBalaceByDenomination.Add(CreateCountRecord(item));
                    }
                }
                else if (SelectedUserProfileOpeningBalance.PosCurrency != null)
                {
                    foreach (var item in SelectedUserProfileOpeningBalance.PosCurrency.PosCurrencyDenominations)
                    {
                        // Each currency denomination becomes a template row with Id 0 and Count 0,
                        // so the cashier counts up from zero.
                        PosOpeningBalanceByDenominationDto posOpeningBalanceByDenominationDto = new PosOpeningBalanceByDenominationDto
                        {
                            Id = (short)0,
                            PosProfileId = SelectedUserProfileOpeningBalance.ProfileId,
                            PosCurrencyDenominationsId = (int)item.Id,
                            Count = 0,
                            DenominationValue = (double)item.DenominationValue,
                            DenominationUnit = item.DenominationUnit
                        };

                        NewUserShift.OpeningBalaceByDenomination.Add(CreateCountRecord(posOpeningBalanceByDenominationDto));
                    }
                }

            }
            // The re-render is scheduled through the component's dispatcher.
            InvokeAsync(()=>StateHasChanged());
        }

        /// <summary>
        /// The row keeps the denomination id, value, unit and count. Id and ShiftUserId stay 0
        /// because the shift has not been created yet.
        /// </summary>
        private ShiftUsersOpeningBalanceView CreateCountRecord(PosOpeningBalanceByDenominationDto currency)
        {
            return new ShiftUsersOpeningBalanceView
            {
                Id = 0,
                ShiftUserId = 0,
                PosCurrencyDenominationsId = currency.PosCurrencyDenominationsId,
                DenominationValue = currency.DenominationValue,
                DenominationUnit = currency.DenominationUnit,
                Count = currency.Count
            };
        }

        /// <summary>
        /// The count is changed on the row object held in NewUserShift, by the signed step in value
        /// such as +1 or -1, and the total is then recomputed.
        /// </summary>
        public void MinusorPlusCurrencyCount(ShiftUsersOpeningBalanceView Currency, int value)
        {
            Currency.Count = Currency.Count + value;
            CountDenomination();
            StateHasChanged();
        }

        /// <summary>
        /// The total is recomputed from scratch over every row, replacing any default balance.
        /// Example: rows 20×2 and 1×5 give 45.
        /// </summary>
        public void CountDenomination()
        {

            NewUserShift.OpeningBalance = 0;

            foreach (var currency in NewUserShift.OpeningBalaceByDenomination)
            {
                NewUserShift.OpeningBalance = NewUserShift.OpeningBalance + currency.Count * currency.DenominationValue;
            }
            StateHasChanged();
        }
        /// <summary>
        /// Either Enter key recalculates the total, for example after a count is typed straight
        /// into a field.
        /// </summary>
        public void Enter(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
                CountDenomination();
        }

        /// <summary>
        /// Order matters here. The shift is created before login is attempted, and Visibility is
        /// set to false only after TryLogin has read the credentials, because hiding the dialog
        /// replaces NewUserShift.
        /// </summary>
        public async Task OpenShift()
        {
            try
            {
                ShowSpinnerDialogBox = true;

                await authService.CreateUserShift(NewUserShift);
                await Task.Delay(500);

                toastService.ShowSuccess(DictionaryService.GetDictionaryValue("Shift Has Been Created Successfully!"));
                // Assigning through the property raises SuccessMessageChanged, so the parent
                // receives the text.
                SuccessMessage = DictionaryService.GetDictionaryValue("You Will Be Logged In Now!");

                await TryLogin.InvokeAsync(new userAuth
                {
                    Id = NewUserShift.Id,
                    Password = NewUserShift.Password,
                    DeviceInfo = NewUserShift.DeviceInfo,
                    Username = String.Empty
                });
                Visibility = false;

            }
            catch (SoldaRa.Shared.CustomException.JsonException jsonEx)
            {
                // The custom JsonException is caught ahead of the general handler, and its message
                // is shown as it is.
                HandleJsonException(jsonEx);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                // The finally block clears the spinner on every path. The handlers also clear it
                // before their own StateHasChanged, so the error render already shows it hidden.
                ShowSpinnerDialogBox = false;
            }

        }

        private void HandleJsonException(SoldaRa.Shared.CustomException.JsonException ex)
        {
            Message = ex.Message;
            ShowSpinnerDialogBox = false;
            StateHasChanged();
        }

        private void HandleException(Exception e)
        {
            // A browser fetch failure is replaced by a generic retry message, and any other
            // message is shown verbatim.
            Message = e.Message.Contains("TypeError: Failed to fetch") ?
                                    "Please try Again later!" : e.Message;
            ShowSpinnerDialogBox = false;
            StateHasChanged();
        }
    }
}
