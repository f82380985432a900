/*
 * Renders the signed-in user's profile page with password change, logout, location access and help
 * links. OnInitializedAsync loads the permissions for the fixed ScreenCode and takes the user from
 * the cascaded authentication state. BuildRenderTree draws nothing until User is set. Name,
 * initial and email come from claims through GetClaimValue, and the support-ticket link appears
 * only when the permissions contain "View Support Tickets". Setting Visibility shows the
 * change-password dialog, which can reset it through VisibilityChanged. The location picker
 * reports back through OnLocationSetHandler.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using GaldaTra.Common.Components.UserProfile;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Layouts;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.UIComponents;
using ChangePasswordDialog = GaldaTra.Common.Components.UserProfile.ChangePassword;

namespace GaldaTra.Common.Pages
{
    /// <summary>
    /// Requires an authenticated user and renders inside MainLayout at /BO/profile.
    /// </summary>
    [Authorize]
    [Route("/BO/profile")]
    [Layout(typeof(MainLayout))]
    public class Profile : ComponentBase
    {
        private const string CssScope = "b-2sh1k8ng8x";

        /// <summary>
        /// Cascaded authentication state, awaited once during initialization.
        /// </summary>
        [CascadingParameter]
        protected Task<AuthenticationState>? AuthStat { get; set; }
        [Inject] private LanguageHelper lang { get; set; }
        [Inject] public NavigationManager navigationManager { get; set; }
        [Inject] public AuthService authService { get; set; } = null!;
        [Inject] public DictionaryService dictionaryService { get; set; } = null!;
        public string ActiveLocation { get; set; } = string.Empty;
        public string ScreenCode { get; set; } = "UPLL";
        /// <summary>
        /// Permission names for this screen; only the presence of a key is checked.
        /// </summary>
        public Dictionary<string, string> Perms { get; set; } = new Dictionary<string, string>();
        public ClaimsPrincipal? User { get; set; }
        /// <summary>
        /// Two-way bound to the change-password dialog; true shows it.
        /// </summary>
        public bool Visibility { get; set; }
        /// <summary>
        /// Any exception, whether from loading permissions or from awaiting the auth state, is
        /// swallowed. Permissions load first, so a failure there leaves User null and the page
        /// blank.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                Perms = await authService.GetUserScreenPerms(ScreenCode);

                User = (await AuthStat!).User;
            }
            catch (Exception) { }
        }
        public async Task Logout()
        {
            await authService.Logout();
        }
        /// <summary>
        /// Shortens every word but the last to its first letter and joins the parts with dots. For
        /// example, "North Main Store" splits into three words, giving "N", "M" and "Store", so
        /// ActiveLocation becomes "N.M.Store". A name without spaces is kept as it is.
        /// </summary>
        public void OnLocationSetHandler(string LocationName)
        {
            if (LocationName.Contains(" "))
            {
                string[] locationNameWords = LocationName.Split(" ");
                ActiveLocation = string.Join(".", locationNameWords.Select((lw, Index) => Index != locationNameWords.Length - 1 ? lw[..1] : lw));
            }
            else
            {
                ActiveLocation = LocationName;
            }
        }
        public void ChangePassword()
        {
            Visibility = true;
        }

        /// <summary>
        /// Returns the value of the first claim of that type, or null when there is no user or no
        /// such claim.
        /// </summary>
        private string? GetClaimValue(string claimType)
        {
            return User?.Claims.FirstOrDefault(c => c.Type == claimType)?.Value;
        }

        /// <summary>
        /// Returns with no output until OnInitializedAsync has set User.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (User == null)
            {
                return;
            }
            // Checked on each render, so the support link below follows the current Perms.
            bool canViewSupportTickets = Perms.ContainsKey("View Support Tickets");

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "Comp-container");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "actions");
            builder.AddAttribute(5, CssScope);
            builder.OpenComponent<MdButton>(6);
            builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, ChangePassword));
            builder.AddComponentParameter(8, "IconClass", "fa-solid fa-key");
            builder.AddComponentParameter(9, "Color", MdButton.Colors.White);
            builder.AddComponentParameter(10, "FontSize", 1.2);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(content => content.AddContent(12, dictionaryService.GetDictionaryValue("Change Password"))));
            builder.CloseComponent();
            builder.OpenComponent<MdButton>(14);
            builder.AddComponentParameter(15, "IconClass", "fa-solid fa-right-from-bracket fa-solid-white");
            builder.AddComponentParameter(16, "Color", MdButton.Colors.Red);
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, Logout));
            builder.AddComponentParameter(18, "FontSize", 1.2);
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(20, dictionaryService.GetDictionaryValue("Log Out"))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "user-container");
            builder.AddAttribute(24, CssScope);
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "image");
            builder.AddAttribute(27, CssScope);
            // Avatar initial taken from the first character of the unique_name claim; a missing
            // claim yields null, so no text is added.
            builder.AddContent(28, GetClaimValue("unique_name")?.Substring(0, 1));
            builder.CloseElement();
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "summ-info-container");
            builder.AddAttribute(32, CssScope);
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "name");
            builder.AddAttribute(35, CssScope);
            builder.AddContent(36, GetClaimValue("unique_name"));
            builder.CloseElement();
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "email");
            builder.AddAttribute(40, CssScope);
            builder.AddContent(41, GetClaimValue("email"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(42, "<hr b-2sh1k8ng8x>");

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class", "options");
            builder.AddAttribute(45, CssScope);
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "option locations");
            builder.AddAttribute(48, CssScope);
            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "location-options-title");
            builder.AddAttribute(51, CssScope);
            builder.AddContent(52, dictionaryService.GetDictionaryValue("Locations"));
            builder.CloseElement();
            builder.OpenComponent<UserLocationAccess>(54);
            // The location picker reports the selected name, which OnLocationSetHandler
            // abbreviates into ActiveLocation.
            builder.AddComponentParameter(55, "OnLocationSet", EventCallback.Factory.Create<string>(this, OnLocationSetHandler));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "actions");
            builder.AddAttribute(59, CssScope);
            builder.OpenElement(60, "h4");
            builder.AddAttribute(61, "style", "cursor: default;");
            builder.AddAttribute(62, CssScope);
            builder.AddContent(63, dictionaryService.GetDictionaryValue("Need Help"));
            // English appends '?' and Arabic appends the Arabic question mark.
            builder.AddContent(64, dictionaryService.IsEnglish ? "?" : "؟");
            builder.AddContent(65, " ");
            builder.AddContent(66, dictionaryService.GetDictionaryValue("Read Our Documentation at"));
            builder.OpenElement(68, "a");
            builder.AddAttribute(69, "target", "_blank");
            // The documentation link opens in a new tab, and its target differs by language.
            builder.AddAttribute(70, "href", dictionaryService.IsEnglish ? "https://docs.example/documentation/" : "https://docs.example/ar/%d8%af%d9%84%d9%8a%d9%84-%d8%a7%d9%84%d9%85%d8%b3%d8%aa%d8%ae%d8%af%d9%85/");
            builder.AddAttribute(71, "style", "padding: 0px 5px;");
            builder.AddAttribute(72, CssScope);
            builder.AddContent(73, dictionaryService.GetDictionaryValue("GalneZa Documentation"));
            builder.CloseElement();
            // The support-ticket link is shown only to users whose permissions include "View
            // Support Tickets".
            if (canViewSupportTickets)
            {
                builder.OpenElement(74, "span");
                builder.AddAttribute(75, CssScope);
                builder.AddContent(76, "\u00A0");
                builder.AddContent(77, dictionaryService.GetDictionaryValue("or Open a Support Ticket"));
                builder.CloseElement();
                builder.OpenElement(79, "a");
                builder.AddAttribute(80, "href", "/Supt/SupportTicket");
                builder.AddAttribute(81, "style", "padding: 0px 5px;");
                builder.AddAttribute(82, CssScope);
                builder.AddContent(83, dictionaryService.GetDictionaryValue("Here"));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            // The dialog is always rendered. Visibility decides whether it shows, and
            // VisibilityChanged writes back whatever value the dialog reports.
            builder.OpenComponent<ChangePasswordDialog>(85);
            builder.AddComponentParameter(86, "Visibility", Visibility);
            builder.AddComponentParameter(87, "VisibilityChanged", EventCallback.Factory.Create<bool>(this, value => Visibility = value));
            builder.CloseComponent();
        }
    }
}
