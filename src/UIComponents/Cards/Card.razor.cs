/*
 * Blazor card component code-behind that holds display parameters, applies a fixed style preset
 * when Theme1 is chosen, and offers click navigation and an Arabic lookup for its own labels.
 * Parameters arrive from the parent, and OnParametersSet then adjusts them before each render.
 */
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.AuthproviderServices;

namespace GaldaTra.Common.UIComponents.Cards;

public partial class Card
{
    [Inject] public SharedAuthService sharedAuthService { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    /// <summary>
    /// Cascaded from an ancestor rather than set as an attribute; it stays false when no ancestor
    /// cascades a bool value.
    /// </summary>
    [CascadingParameter]  public bool IsRTL { get; set; }
    [Parameter] public string BackgroundColor { get; set; } = "#349884";
    [Parameter] public string TextColor { get; set; } = "white";
    [Parameter] public string SecondColor { get; set; } = string.Empty;
    [Parameter] public string Icon { get; set; } = string.Empty;
    [Parameter] public string Amount { get; set; } = string.Empty;
    [Parameter] public string Title { get; set; } = string.Empty;
    [Parameter] public string Url { get; set; } = string.Empty;
    [Parameter] public string TitleSize { get; set; } = "2.8rem";
    [Parameter] public string Height { get; set; } = "calc(20rem + 4.25vh);";
    [Parameter] public string Padding { get; set; } = "1.5rem";
    [Parameter] public double AmountDouble { get; set; }
    [Parameter] public bool OnlyDesktop { get; set; }
    [Parameter] public bool HeadingFirst { get; set; }
    [Parameter] public string BoxShadow { get; set; } = "0 0.4rem 0.6rem #888888";
    [Parameter] public string BorderRadius { get; set; } = "1.5rem";
    [Parameter] public bool ShowIconHeading { get; set; }
    [Parameter] public string IconSize { get; set; } = "15rem";
    [Parameter] public bool HiddenAmount { get; set; }
    [Parameter] public bool isHiddenAmount { get; set; }
    [Parameter] public string Currency { get; set; } = string.Empty;
    [Parameter] public double? BeforeAmount { get; set; }
    [Parameter] public bool IsGood { get; set; }
    [Parameter] public bool IsShiftCard { get; set; }
    [Parameter] public string ShiftSequence { get; set; } = string.Empty;
    [Parameter] public bool IsShiftActive { get; set; }
    /// <summary>
    /// Maps English keys to Arabic text; Translate reads this table only when the language code is
    /// Arabic.
    /// </summary>
    public Dictionary<string, string> Lang { get; set; } = new Dictionary<string, string>
        {
            {"Last month", "الشهر الماضي"},
            {"No Active Shift Found", "لم يتم العثور على وردية نشطة"},
            {"Last Shift", "الوردية الأخيرة"},
            {"Current Shift No", " رقم الوردية الحالية"},
        };
    [Parameter] public Themes? Theme { get; set; }
    [Inject] private LanguageHelper _languageHelper { get; set; }

    /// <summary>
    /// Runs on every parameter update, so with Theme1 the six style values are reset each time,
    /// replacing whatever the parent passed for them.
    /// </summary>
    protected override void OnParametersSet()
    {
        if(Theme == Themes.Theme1)
        {
            BackgroundColor = "white";
            IconSize = "calc(5rem + 1vh)";
            BoxShadow = "0 0 1rem #888888";
            BorderRadius = "0.5rem";
            SecondColor = "black";
            TitleSize = "calc(1rem + 1vh)";
        }
        // Copies HiddenAmount on each update, so any change made to isHiddenAmount between updates
        // is overwritten by the parent's value.
        isHiddenAmount = HiddenAmount;
    }

    public enum Themes
    {
        Theme1
    }
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    public void HandleClick()
    {
        // An empty Url makes the click do nothing; otherwise navigation stays client-side because
        // forceLoad is false.
        if (!string.IsNullOrEmpty(Url))
        {
            NavigationManager.NavigateTo(Url, false);
        }
    }
    string Translate(string key)
    {
        // The code is lowercased before comparing, so "AR" and "ar" both select the Arabic lookup;
        // any other code returns the key unchanged.
        if (_languageHelper.LangCode.ToLower() == "ar")
            return DictionaryExtension.GetValueOrDefault(Lang, key);

        return key;
    }
}
