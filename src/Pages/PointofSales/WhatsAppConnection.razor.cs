/*
 * Renders a page for linking a WhatsApp session to the system and for turning on one company
 * policy, sending customer invoices through WhatsApp. Every action goes through
 * WhatsAppLinkService: on load the page fetches the screen's translations, then the company
 * policy, then the session status. The status decides whether the settings card shows the active
 * session with a logout button, a freshly requested QR code, or a connect button. Policy edits are
 * made directly on CompanyPolicy, and CompanyPolicyCopy holds the last saved state that Discard
 * restores. ChangeOccured controls whether the Save and Discard buttons appear, and it is also
 * shared with a navigation lock component.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using QRCoder;
using System.Net.Http.Headers;
using System.Reflection.Metadata;
using Syncfusion.Blazor.TreeGrid;
using Syncfusion.Blazor.Grids;
using GaldaTra.Common.Components.Utilities;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.Services;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;
using GaldaTra.Common.Helper;
using Blazored.Toast.Services;

namespace GaldaTra.Common.Pages.PointofSales;

/// <summary>
/// Only authorized users can reach this route, and the layout is fixed to MainLayout; the page
/// content is further gated by the Perm component built in BuildRenderTree.
/// </summary>
[Authorize]
[Microsoft.AspNetCore.Components.Layout(typeof(Layouts.MainLayout))]
[Route("/BO/WhatsAppLink")]
public class WhatsAppConnection : ComponentBase
{
    #region Dependency Injection
    [Inject]
    private HttpClient Http { get; set; }
    #endregion
    [Inject] public DictionaryService dictionaryService { get; set; }
    [Inject] public LanguageHelper _languageHelper { get; set; }
    [Inject] public WhatsAppLinkService _WhatsAppLinkService { get; set; }
    [Inject] public IToastService toastService { get; set; }
    [CascadingParameter] public string ApiAddress { get; set; }

    /// <summary>
    /// Screen-specific translation table, loaded once in OnInitializedAsync; every Translate call
    /// reads from it.
    /// </summary>
    public Dictionary<string, string> langDictionary { get; set; } = new();

    /// <summary>
    /// Starts as an empty instance so rendering code can read Success, State and SucessSessionId
    /// before the first status call returns.
    /// </summary>
    public WhatsAppConnectionStatusResponseView WhatsAppConnectionStatus { get; set; } = new();

    /// <summary>
    /// Set when the invoice switch changes and cleared by Save and Discard; while true,
    /// RenderBottomRight shows the Save and Discard buttons.
    /// </summary>
    public bool ChangeOccured { get; set; } = false;
    /// <summary>
    /// Stays false until OnInitializedAsync has finished loading, so RenderPage draws nothing from
    /// half-loaded state.
    /// </summary>
    public bool IsRender { get; set; } = false;

    public WhatsAppSessionPolicyView CompanyPolicy { get; set; } = new();
    /// <summary>
    /// Baseline for Discard. Save and OnInitializedAsync keep it as a separate clone so that edits
    /// bound to CompanyPolicy do not leak into it.
    /// </summary>
    public WhatsAppSessionPolicyView CompanyPolicyCopy { get; set; } = new();

    public bool ShowQRCode { get; set; } = false;
    public bool StartLoading { get; set; } = false;
    public bool ShowInstructions { get; set; } = false;

    /// <summary>
    /// Null until the first QR request; RenderSettingsContent shows the QR branch only when this is
    /// set and ShowQRCode is true.
    /// </summary>
    public WhatsAppSessionQrApiResponseView NewSessionDetails { get; set; } = null;

    /// <summary>
    /// Dictionary.GetValueOrDefault returns null for a key missing from the screen dictionary, so
    /// an untranslated key renders as empty text rather than the key itself.
    /// </summary>
    public string Translate(string text) => langDictionary.GetValueOrDefault(text);

    /// <summary>
    /// The order matters: the policy must be loaded before RefreshPageValues, because that method
    /// may switch off invoice sending and save the policy when no session exists.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        langDictionary = await dictionaryService.GetScreenDictionaryAsync(OpenScreenID.WhatsAppLink);

        CompanyPolicy = await _WhatsAppLinkService.GetCompanyPolicy();
        CompanyPolicyCopy = CompanyPolicy.Clone();

        await RefreshPageValues();

        IsRender = true;
    }

    /// <summary>
    /// Re-queries the session status and always hides the QR code, so the Check button leaves the
    /// QR view even when the link did not succeed. With no active session and invoice sending still
    /// on, the policy is forced off and saved, so the stored policy never claims invoice sending
    /// without a session. The Save call also shows its own success toast and clears ChangeOccured.
    /// </summary>
    public async Task RefreshPageValues()
    {
        WhatsAppConnectionStatus = await _WhatsAppLinkService.checkIfExistingSessionExsists();
        ShowQRCode = false;
        if (!WhatsAppConnectionStatus.Success)
        {
            toastService.ShowInfo(Translate("No Active Session was Found"));

            if (CompanyPolicy.DoSendCustomerInvoice)
            {
                CompanyPolicy.DoSendCustomerInvoice = false;
                await Save();
            }
        }

        await InvokeAsync(StateHasChanged);
    }
    /// <summary>
    /// With RefreshAll false, the decision uses the cached status from the last check. Both buttons
    /// that call this pass true, so a session linked elsewhere is noticed before a second one is
    /// created. The flow is: create the session, wait a fixed six seconds, then fetch the QR for
    /// that sessionId and show it.
    /// </summary>
    public async Task GenerateQRCode(bool RefreshAll = false)
    {
        try
        {
            if (RefreshAll)
            {
                WhatsAppConnectionStatus = await _WhatsAppLinkService.checkIfExistingSessionExsists();
            }
            if (WhatsAppConnectionStatus.Success)
            {
                toastService.ShowInfo(Translate("A session is already active"));
                return;
            }

            StartLoading = true;
            NewSessionDetails = await _WhatsAppLinkService.CreateNewSession().ConfigureAwait(false);
            await Task.Delay(6000);
            NewSessionDetails = await _WhatsAppLinkService.GetWhatsAppQRImage(NewSessionDetails.sessionId);
            ShowQRCode = true;

            // InvokeAsync is used because ConfigureAwait(false) above can resume off the
            // component's synchronization context, and StateHasChanged must run on it.
            await InvokeAsync(StateHasChanged).ConfigureAwait(false);

        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex);
        }
        finally
        {
            StartLoading = false;
        }
    }

    /// <summary>
    /// Always takes a fresh status first. Termination is skipped only when the status is
    /// unsuccessful and also carries no session id; in every other case the reported
    /// SucessSessionId is terminated, and the page is then refreshed through RefreshPageValues.
    /// </summary>
    public async Task Logout()
    {
        try
        {
            WhatsAppConnectionStatus = await _WhatsAppLinkService.checkIfExistingSessionExsists();
            if (!WhatsAppConnectionStatus.Success && string.IsNullOrEmpty(WhatsAppConnectionStatus.SucessSessionId))
            {
                await RefreshPageValues();
                return;
            }
            await _WhatsAppLinkService.TerminateSession(WhatsAppConnectionStatus.SucessSessionId);

            await RefreshPageValues();
            toastService.ShowSuccess(Translate("Logout Successfull"));
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex);
            // Unlike the success message, this toast text is not passed through Translate.
            toastService.ShowError("Logout failed");
        }
    }

    /// <summary>
    /// Sends the whole policy under its ID and replaces the local object with what the service
    /// returns. The copy is then re-cloned, so Discard reverts to this saved state, and clearing
    /// ChangeOccured hides the Save and Discard buttons again.
    /// </summary>
    public async Task Save()
    {
        CompanyPolicy = await _WhatsAppLinkService.UpdateCompanyPolicy(CompanyPolicy.ID, CompanyPolicy);
        CompanyPolicyCopy = CompanyPolicy.Clone();
        ChangeOccured = false;
        toastService.ShowSuccess("Changes have been saved successfully");
    }

    public void Discard()
    {
        // Clones again rather than assigning the copy, so later edits through the switch binding
        // do not change the baseline.
        CompanyPolicy = CompanyPolicyCopy.Clone();
        ChangeOccured = false;
        toastService.ShowSuccess("Changes have been discarded successfully");
    }
    /// <summary>
    /// Builds a PNG QR image from the session's qr string with error-correction level Q, at 20
    /// pixels per module with quiet zones drawn. It returns a data URI so the img tag needs no
    /// separate request. For example, a 21-module code plus a four-module quiet zone on each side
    /// comes out at (21 + 8) × 20 = 580 pixels square, which the img then scales to a width of 250.
    /// </summary>
    public string GenerateQRCode(string content)
    {
        using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
        {
            using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(content, QRCodeGenerator.ECCLevel.Q))
            {
                using (MemoryStream qrCodeStream = new MemoryStream())
                {
                    PngByteQRCode qrCode = new PngByteQRCode(qrCodeData);
                    byte[] qrCodeBytes = qrCode.GetGraphic(20, true);
                    string qrCodeBase64 = Convert.ToBase64String(qrCodeBytes);
                    return $"data:image/png;base64,{qrCodeBase64}";
                }
            }
        }
    }
    /// <summary>
    /// Bound to the switch's ValueChange event, so any user toggle marks the page dirty, even when
    /// the value is toggled back.
    /// </summary>
    public void ChangeHasOccured() => ChangeOccured = true;
    public void ShowInstructionsBox() => ShowInstructions = true;

    /// <summary>
    /// The sequence numbers are fixed literals that are unique across the whole component,
    /// including the helper methods, so the renderer can match frames between renders. Reusing a
    /// number or computing one at run time would break that diffing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Perm>(0);
        __builder.AddComponentParameter(1, "Redirect", true);
        __builder.AddComponentParameter(2, "RedirectRoute", "/");
        __builder.AddComponentParameter(3, "ScreenCode", "PWC");
        // The page body is supplied as a template that Perm calls with a permissions dictionary;
        // RenderPage uses that dictionary to decide whether editing is allowed.
        __builder.AddAttribute(4, "ChildContent", (RenderFragment<Dictionary<string, string>>)(perms => builder => RenderPage(builder, perms)));
        __builder.CloseComponent();
        __builder.AddMarkupContent(186, "\n\n");
        __builder.AddMarkupContent(187, "<style>\n    .tech-settings .e-card-header-title {\n        font-weight: bold !important;\n        font-size: calc(1vw + 0.3rem) !important;\n    }\n\n    .connected {\n        color: darkgreen;\n    }\n\n    .not-connected {\n        color: darkred;\n    }\n</style>");
    }

    private void RenderPage(RenderTreeBuilder builder, Dictionary<string, string> perms)
    {
        // Only the presence of the EDIT key matters; its value is never read.
        bool isDisabled = !perms.ContainsKey("EDIT");
        if (!IsRender)
        {
            return;
        }

        builder.OpenComponent<Layouts.PageTemplate>(5);
        builder.AddComponentParameter(6, "BodyPadding", "1rem");
        builder.AddAttribute(7, "TopLeft", (RenderFragment)RenderTopLeft);
        builder.AddAttribute(28, "TopRight", (RenderFragment)RenderTopRight);
        builder.AddAttribute(38, "BottomLeft", (RenderFragment)RenderBottomLeft);
        builder.AddAttribute(43, "BottomRight", (RenderFragment)RenderBottomRight);
        // isDisabled is captured by the lambda so that the permission result reaches the policy
        // switch deep inside the body.
        builder.AddAttribute(62, "ChildContent", (RenderFragment)(body => RenderBody(body, isDisabled)));
        builder.CloseComponent();

        builder.OpenComponent<NavigationLockComponent>(171);
        // The unsaved-changes flag is passed down, and the callback lets the lock component write
        // it back.
        builder.AddComponentParameter(172, "ChangeHasOccured", ChangeOccured);
        builder.AddComponentParameter(173, "ChangeHasOccuredChanged", EventCallback.Factory.Create<bool>(this, value => ChangeOccured = value));
        builder.CloseComponent();

        builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(174);
        builder.AddComponentParameter(175, "Width", "800px");
        builder.AddComponentParameter(176, "IsModal", true);
        builder.AddComponentParameter(177, "ShowCloseIcon", true);
        builder.AddComponentParameter(178, "Visible", ShowInstructions);
        // The VisibleChanged callback resets ShowInstructions when the dialog is closed by its
        // close icon; without it the dialog would reopen on the next render.
        builder.AddComponentParameter(179, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowInstructions = value));
        builder.AddAttribute(180, "ChildContent", (RenderFragment)RenderInstructionsDialog);
        builder.CloseComponent();
    }

    private void RenderTopLeft(RenderTreeBuilder builder)
    {
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-column gap-1");
        builder.OpenComponent<Syncfusion.Blazor.Navigations.SfBreadcrumb>(10);
        builder.AddAttribute(11, "ChildContent", (RenderFragment)(items =>
        {
            items.OpenComponent<Syncfusion.Blazor.Navigations.BreadcrumbItems>(12);
            items.AddAttribute(13, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<Syncfusion.Blazor.Navigations.BreadcrumbItem>(14);
                // In right-to-left mode the Home crumb uses a fixed Arabic label instead of a
                // dictionary lookup; every other text on this page goes through Translate.
                item.AddComponentParameter(15, "Text", _languageHelper.IsRTL ? "الصفحة الرئسية" : "Home");
                item.AddComponentParameter(16, "IconCss", "e-icons e-home");
                item.AddComponentParameter(17, "Url", "/");
                item.CloseComponent();
                item.AddMarkupContent(18, "\n                            ");
                item.OpenComponent<Syncfusion.Blazor.Navigations.BreadcrumbItem>(19);
                item.AddComponentParameter(20, "Text", Translate("WhatsApp"));
                item.AddComponentParameter(21, "Url", "/BO/WhatsAppLink");
                item.CloseComponent();
            }));
            items.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(22, "\n\n                    ");
        builder.OpenComponent<GaldaTra.Common.UIComponents.Title>(23);
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(title =>
        {
            title.OpenElement(25, "h1");
            title.AddAttribute(26, "class", "fw-bold");
            title.AddContent(27, Translate("WhatsApp Link"));
            title.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderTopRight(RenderTreeBuilder builder)
    {
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "d-flex flex-column");
        builder.OpenElement(31, "h3");
        builder.AddAttribute(32, "class", "title");
        builder.AddContent(33, Translate("State"));
        builder.AddContent(34, ": ");
        builder.OpenElement(35, "span");
        // The colour class follows Success, while the displayed text is the translated State
        // string from the same status response.
        builder.AddAttribute(36, "class", WhatsAppConnectionStatus.Success ? "connected" : "not-connected");
        builder.AddContent(37, Translate(WhatsAppConnectionStatus.State));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderBottomLeft(RenderTreeBuilder builder)
    {
        builder.OpenElement(39, "h2");
        builder.AddAttribute(40, "class", "title");
        builder.AddAttribute(41, "style", "font-weight: normal;");
        builder.AddContent(42, Translate("This page enables you to seamlessly link your WhatsApp account to our system for enhanced communication and convenience."));
        builder.CloseElement();
    }

    private void RenderBottomRight(RenderTreeBuilder builder)
    {
        // Buttons exist only while there are unsaved changes; both ask for confirmation before
        // Save or Discard runs.
        if (!ChangeOccured)
        {
            return;
        }

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "d-flex gap-3");
        builder.OpenComponent<MdButton>(46);
        builder.AddComponentParameter(47, "OnClick", EventCallback.Factory.Create(this, Save));
        builder.AddComponentParameter(48, "Confirm", true);
        builder.AddComponentParameter(49, "FontSize", 1.5);
        builder.AddAttribute(50, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(51, "<i class=\"fa-solid fa-save \" aria-hidden=\"true\"></i> ");
            content.AddContent(52, Translate("Save"));
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(53, "\n                        ");
        builder.OpenComponent<MdButton>(54);
        builder.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create(this, Discard));
        builder.AddComponentParameter(56, "Confirm", true);
        builder.AddComponentParameter(57, "FontSize", 1.5);
        builder.AddComponentParameter(58, "IsWhite", true);
        builder.AddAttribute(59, "ChildContent", (RenderFragment)(content =>
        {
            content.AddMarkupContent(60, "<i class=\"fa-solid fa-times \" aria-hidden=\"true\"></i> ");
            content.AddContent(61, Translate("Discard"));
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderBody(RenderTreeBuilder builder, bool isDisabled)
    {
        // Both cards reuse the ID BasicCard and the tech-settings class, which the inline style
        // block uses to bold the header titles.
        builder.OpenComponent<Syncfusion.Blazor.Cards.SfCard>(63);
        builder.AddComponentParameter(64, "ID", "BasicCard");
        builder.AddComponentParameter(65, "CssClass", "tech-settings");
        builder.AddAttribute(66, "ChildContent", (RenderFragment)RenderSettingsCard);
        builder.CloseComponent();
        builder.AddMarkupContent(142, "\n\n                ");
        builder.OpenComponent<Syncfusion.Blazor.Cards.SfCard>(143);
        builder.AddComponentParameter(144, "ID", "BasicCard");
        builder.AddComponentParameter(145, "CssClass", "tech-settings");
        builder.AddAttribute(146, "ChildContent", (RenderFragment)(card => RenderPoliciesCard(card, isDisabled)));
        builder.CloseComponent();
    }

    private void RenderSettingsCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Syncfusion.Blazor.Cards.CardHeader>(67);
        builder.AddComponentParameter(68, "Title", Translate("Settings"));
        builder.CloseComponent();
        builder.AddMarkupContent(69, "\n                    ");
        builder.OpenComponent<Syncfusion.Blazor.Cards.CardContent>(70);
        builder.AddAttribute(71, "ChildContent", (RenderFragment)RenderSettingsContent);
        builder.CloseComponent();
    }

    private void RenderSettingsContent(RenderTreeBuilder builder)
    {
        // Three mutually exclusive views, checked in order: an active session, then a QR that has
        // been fetched but not yet confirmed, and otherwise the connect button. Each branch
        // returns early so only one of them renders.
        if (WhatsAppConnectionStatus.Success)
        {
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "d-flex flex-column flex-grow-1 align-items-center flex-wrap gap-2");
            builder.OpenElement(74, "h5");
            builder.AddContent(75, Translate("Active Session"));
            builder.AddContent(76, ": ");
            builder.AddContent(77, WhatsAppConnectionStatus.SucessSessionId);
            builder.CloseElement();
            builder.AddMarkupContent(78, "\n                                ");
            builder.OpenElement(79, "h6");
            builder.AddContent(80, Translate("You have your WhatsApp account connected to this system."));
            builder.CloseElement();
            builder.AddMarkupContent(81, "\n\n                                ");
            builder.OpenComponent<BreakLine>(82);
            builder.CloseComponent();
            builder.AddMarkupContent(83, "\n\n                                ");
            builder.OpenComponent<MdButton>(84);
            builder.AddComponentParameter(85, "Color", MdButton.Colors.Red);
            builder.AddComponentParameter(86, "OnClick", EventCallback.Factory.Create(this, Logout));
            builder.AddComponentParameter(87, "IconClass", "fa-solid fa-sign-out fa-solid-white");
            builder.AddAttribute(88, "ChildContent", (RenderFragment)(content => content.AddContent(89, Translate("Logout?"))));
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (ShowQRCode && NewSessionDetails != null)
        {
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "d-flex flex-row flex-wrap align-items-center gap-2");
            builder.OpenElement(92, "div");
            builder.AddAttribute(93, "class", "d-flex flex-column flex-grow-1 align-items-center flex-wrap gap-2");
            builder.OpenElement(94, "h5");
            builder.AddContent(95, Translate("Session"));
            builder.AddContent(96, ": ");
            builder.AddContent(97, NewSessionDetails.sessionId);
            builder.CloseElement();
            builder.AddMarkupContent(98, "\n\n                                    ");
            builder.OpenElement(99, "img");
            // The QR image is rebuilt from NewSessionDetails.qr on every render of this branch
            // instead of being cached.
            builder.AddAttribute(100, "src", GenerateQRCode(NewSessionDetails.qr));
            builder.AddAttribute(101, "alt", "QR Code");
            builder.AddAttribute(102, "width", "250");
            builder.CloseElement();
            builder.AddMarkupContent(103, "\n\n                                    ");
            builder.OpenComponent<MdButton>(104);
            builder.AddComponentParameter(105, "Color", MdButton.Colors.White);
            // Retry passes true, so it re-checks the status and stops with an info toast if the
            // session has meanwhile become active.
            builder.AddComponentParameter(106, "OnClick", EventCallback.Factory.Create(this, () => GenerateQRCode(true)));
            builder.AddComponentParameter(107, "IconClass", "fa-solid fa-refresh");
            builder.AddAttribute(108, "ChildContent", (RenderFragment)(content => content.AddContent(109, Translate("Retry"))));
            builder.CloseComponent();
            builder.AddMarkupContent(110, "\n\n                                    ");
            builder.OpenElement(111, "h5");
            builder.AddAttribute(112, "style", "cursor: default;");
            // These labels use dictionaryService.GetDictionaryValue instead of this screen's
            // Translate, and the question mark switches to the Arabic form when the language is
            // not English.
            builder.AddContent(113, dictionaryService.GetDictionaryValue("Need Instructions"));
            builder.AddContent(114, " ");
            builder.AddContent(115, dictionaryService.IsEnglish ? "?" : "؟");
            builder.AddContent(116, " ");
            builder.AddContent(117, dictionaryService.GetDictionaryValue("Click"));
            builder.AddMarkupContent(118, "\n                                        ");
            builder.OpenElement(119, "span");
            builder.AddAttribute(120, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowInstructionsBox));
            builder.AddAttribute(121, "style", "color: darkblue; cursor: pointer; text-decoration: underline;");
            builder.AddContent(122, dictionaryService.GetDictionaryValue("Here"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(123, "\n\n\n                                ");
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "d-flex flex-column flex-grow-1 align-items-center flex-wrap gap-2");
            builder.OpenElement(126, "h3");
            builder.AddContent(127, dictionaryService.GetDictionaryValue("Validate Connection?"));
            builder.CloseElement();
            builder.AddMarkupContent(128, "\n                                    ");
            builder.OpenComponent<MdButton>(129);
            builder.AddComponentParameter(130, "FontSize", 1.5);
            // Check calls RefreshPageValues, which re-reads the status; if the scan worked the
            // first branch takes over, and otherwise ShowQRCode is reset and the connect button
            // shows again.
            builder.AddComponentParameter(131, "OnClick", EventCallback.Factory.Create(this, RefreshPageValues));
            builder.AddComponentParameter(132, "Color", MdButton.Colors.Navy);
            builder.AddComponentParameter(133, "IconClass", "fa-solid fa-search");
            builder.AddAttribute(134, "ChildContent", (RenderFragment)(content => content.AddContent(135, Translate("Check"))));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<MdButton>(136);
        builder.AddComponentParameter(137, "Color", MdButton.Colors.Purple);
        builder.AddComponentParameter(138, "OnClick", EventCallback.Factory.Create(this, () => GenerateQRCode(true)));
        builder.AddComponentParameter(139, "IconClass", "fa-solid fa-plug fa-solid-white");
        builder.AddAttribute(140, "ChildContent", (RenderFragment)(content => content.AddContent(141, Translate("Not Connected! Click Here to Request WhatsApp Link QR Code"))));
        builder.CloseComponent();
    }

    private void RenderPoliciesCard(RenderTreeBuilder builder, bool isDisabled)
    {
        builder.OpenComponent<Syncfusion.Blazor.Cards.CardHeader>(147);
        builder.AddComponentParameter(148, "Title", Translate("Policies"));
        builder.CloseComponent();
        builder.AddMarkupContent(149, "\n                    ");
        builder.OpenComponent<Syncfusion.Blazor.Cards.CardContent>(150);
        builder.AddAttribute(151, "ChildContent", (RenderFragment)(content => RenderPoliciesContent(content, isDisabled)));
        builder.CloseComponent();
    }

    private void RenderPoliciesContent(RenderTreeBuilder builder, bool isDisabled)
    {
        builder.OpenElement(152, "div");
        builder.AddAttribute(153, "class", "d-flex justify-content-between row-highlight");
        builder.AddAttribute(154, "style", "border-bottom: 1px solid #e0e0e0;");
        builder.OpenElement(155, "div");
        builder.AddAttribute(156, "class", "d-flex gap-3");
        builder.OpenElement(157, "h4");
        builder.AddAttribute(158, "style", "color: black;");
        builder.AddContent(159, Translate("Do send the customer invoice through WhatsApp"));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(160, "\n                            ");
        builder.OpenElement(161, "div");
        builder.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<bool>>(162);
        builder.AddComponentParameter(163, "id", "toggle");
        // The switch is locked without EDIT permission or without an active session, which matches
        // RefreshPageValues forcing the policy off when no session exists.
        builder.AddComponentParameter(164, "Disabled", isDisabled || !WhatsAppConnectionStatus.Success);
        builder.AddComponentParameter(165, "OffLabel", Translate("NO"));
        builder.AddComponentParameter(166, "OnLabel", Translate("YES"));
        builder.AddComponentParameter(167, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, ChangeHasOccured));
        builder.AddComponentParameter(168, "Checked", CompanyPolicy.DoSendCustomerInvoice);
        // Two-way binding writes straight into CompanyPolicy, so the change is live in memory but
        // not stored until Save; Discard restores it from CompanyPolicyCopy.
        builder.AddComponentParameter(169, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => CompanyPolicy.DoSendCustomerInvoice = value));
        builder.AddComponentParameter(170, "CheckedExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => CompanyPolicy.DoSendCustomerInvoice));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderInstructionsDialog(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(181);
        builder.AddAttribute(182, "Header", (RenderFragment)(header => header.AddContent(183, Translate("Instructions"))));
        // The dialog shows a single fixed instructions image served from the site's Images folder,
        // stretched to the dialog width of 800 pixels.
        builder.AddAttribute(184, "Content", (RenderFragment)(content => content.AddMarkupContent(185, "<img src=\"/Images/instructions.png\" alt=\"Instructions\" width=\"100%\">")));
        builder.CloseComponent();
    }
}
