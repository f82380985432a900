/*
 * Reads the saved culture name through JavaScript; when none is stored it falls back to "en" and
 * saves that. The chosen culture becomes the default for the app's threads.
 */
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Licensing;

namespace GaldaTra.Common;

public class CultureLoader : ComponentBase
{
    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    protected override async Task OnInitializedAsync()
    {
        string cultureFromLocalStorage = await JSRuntime.InvokeAsync<string>("cultureInfo.get");
        CultureInfo culture;
        if (!string.IsNullOrEmpty(cultureFromLocalStorage))
        {
            // An unknown culture name makes the CultureInfo constructor throw
            // CultureNotFoundException.
            culture = new CultureInfo(cultureFromLocalStorage);
        }
        else
        {
            culture = new CultureInfo("en");
            await JSRuntime.InvokeVoidAsync("cultureInfo.set", "en");
        }
        CultureInfo.DefaultThreadCurrentCulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        // TwoLetterISOLanguageName is "ar" for every Arabic culture, so both "ar-SA" and "ar-EG"
        // reach this branch.
        if (culture.TwoLetterISOLanguageName == "ar")
        {
            SyncfusionLicenseProvider.RegisterLicense(
                "YOUR_SYNCFUSION_LICENSE_KEY");
        }
    }
}
