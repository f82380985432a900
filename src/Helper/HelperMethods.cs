/*
 * Groups UI helpers built on injected browser and settings services: an online check through the
 * JavaScript function getOnlineStatus, double and decimal rounding, a numpad flag kept in local
 * storage, and adding a subdomain to an API address. The decimal overload of RoundValue and
 * RoundValueString share DecimalRoundingCalculation, so both round the same way.
 */
using Microsoft.JSInterop;
using SoldaRa.Shared.ViewModels;
using Microsoft.AspNetCore.Components;
using System;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.Extensions.DependencyInjection;
using GaldaTra.Common.Interfaces;

namespace GaldaTra.Common.Helper
{
    public class HelperMethods
    {
        private readonly IJSRuntime jsRuntime;
        private readonly NavigationManager _NavigationManager;
        private readonly IAppLocalStorageService localStorageService;
        private readonly IOptions<ApplicationSettings> _appSettings;

        public HelperMethods(IJSRuntime jsRuntime, NavigationManager _NavigationManager,IOptions<ApplicationSettings> appSettings, IAppLocalStorageService localStorageService)
        {
            this.jsRuntime = jsRuntime;
            this.localStorageService = localStorageService;
            this._NavigationManager = _NavigationManager;
            _appSettings = appSettings;
        }

        public async Task<bool> IsConnectedToInternetAsync()
        {
            var test = await jsRuntime.InvokeAsync<bool>("getOnlineStatus");
            return test;
        }
        public double RoundValue(double value, int decimalPlaces)
        {
            double multiplier = Math.Pow(10, decimalPlaces);
            // Scales by 10^decimalPlaces, rounds to a whole number and scales back; binary doubles
            // may not hold the scaled value exactly, so ties can land either way.
            return Math.Round(value * multiplier) / multiplier;
        }
        public decimal RoundValue(decimal value, int decimalPlaces)
        {
            return DecimalRoundingCalculation(value, decimalPlaces);
        }
        public string RoundValueString(decimal value, int decimalPlaces)
        {
            // The format pads to exactly decimalPlaces digits, so 2.5 with 2 places prints as
            // 2.50, using the current culture's decimal separator.
            var result = DecimalRoundingCalculation(value, decimalPlaces).ToString("0." + new string('0', decimalPlaces));
            return result;
        }
        private decimal DecimalRoundingCalculation(decimal value, int decimalPlaces)
        {
            decimal multiplier = (decimal)Math.Pow(10, decimalPlaces);
            // Math.Round on a decimal rounds midpoints to even: 2.345 with 2 places scales to
            // 234.5, rounds to 234 and gives 2.34, while 2.355 gives 2.36.
            return Math.Round(value * multiplier) / multiplier;
        }

        public async Task<bool> GetNumpadInfo()
        {
            // On first use the key is absent, so false is stored and returned; later calls read
            // back whatever value has been stored since.
            bool _containKey = await localStorageService.ContainKeyAsync("NumPadIsOpen");
            bool ShowNumPad = false;
            if (_containKey)
            {
                var value = await localStorageService.GetItemAsync<bool>("NumPadIsOpen");
                return value;
            }
            else
            {
                await localStorageService.SetItemAsync("NumPadIsOpen", ShowNumPad);
                return ShowNumPad;
            }


        }

        public string GetApiAddressWithSubdomain(string apiAddress)
        {
            // With UIFramework "Client" the subdomain comes from the current navigation address;
            // otherwise it comes from the configured Subdomain setting.
            var subdomain = _appSettings.Value.UIFramework == "Client" ? navigationManagerExtensions.GetSubdomain(_NavigationManager) : _appSettings.Value.Subdomain;
            var uri = new Uri(apiAddress);

            if (uri.Host.Split('.').Length <= 1 && string.IsNullOrEmpty(subdomain) == false)
            {
                // Uri.Authority includes a non-default port such as 5000, so it is kept
                // in the rebuilt address.
                return $"{uri.Scheme}://{subdomain}.{uri.Authority}{uri.PathAndQuery}";
            }

            return apiAddress;
        }
    }
}
