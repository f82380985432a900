/*
 * Renders a password-reset request page in English or Arabic and sends the entered address to the
 * auth service. OnInitialized picks the English or Arabic string table and records the app's base
 * URI. BuildRenderTree then lays out an EditForm whose content comes from BuildFormContent, which
 * shows either the email entry form or the confirmation message, depending on EmailSent. When the
 * DataAnnotations rules on Email pass, the form calls Submit. Submit awaits the auth service and
 * sets EmailSent on success, or stores the exception text in ErrorMessage on failure, and the next
 * render shows the result. Every visible label is looked up in ChosenDictionary by its English
 * text.
 */
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Inputs;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages;

/// <summary>
/// Routable at /ForgotPassword. The markup is built by hand in BuildRenderTree and its helpers.
/// </summary>
[Route("/ForgotPassword")]
public class ForgotPassword : ComponentBase
{
    #region injected
    /// <summary>
    /// Supplies IsEnglish, which selects the string table, text direction, logo and question mark,
    /// and supplies ChangeLanguage for the language button.
    /// </summary>
    [Inject] public DictionaryService languageService { get; set; }= null!;
    [Inject] private AuthService authService { get; set; }=null!;
    /// <summary>
    /// Read once in OnInitialized for its BaseUri.
    /// </summary>
    [Inject] public NavigationManager navigationManager { get; set; } = null!;
    #endregion
    #region parameters
    /// <summary>
    /// Form model bound both to the EditForm and to the text box; its email property carries the
    /// Required and EmailAddress rules.
    /// </summary>
    public Email Emailc { get; set; } = new();
    /// <summary>
    /// Holds the message of the last exception from Submit. BuildEmailEntry shows its translation
    /// when the text is a key of ChosenDictionary, otherwise the raw text.
    /// </summary>
    public string ErrorMessage { get; set; } = string.Empty;
    /// <summary>
    /// Set only after the auth call returns without throwing. Once it is true, BuildFormContent
    /// swaps the entry form for the confirmation message, and nothing in this component sets it
    /// back.
    /// </summary>
    public bool EmailSent { get; set; } = false;
    /// <summary>
    /// Raised while the reset request is in flight and lowered on both success and failure.
    /// </summary>
    public bool isloading { get; set; }
    /// <summary>
    /// The app's base URI, captured at initialization and passed with the email to the auth
    /// service.
    /// </summary>
    private string fullUri = "";
    /// <summary>
    /// Points at either English or Arabic and is assigned only in OnInitialized. Every indexer
    /// lookup throws KeyNotFoundException if a label key is absent, so both tables must list the
    /// same keys.
    /// </summary>
    public Dictionary<string, string> ChosenDictionary { get; set; }
    #endregion
    #region Page Load and setup
    /// <summary>
    /// Runs once per component instance, before the first render, so ChosenDictionary is set before
    /// BuildFormContent indexes it.
    /// </summary>
    protected override void OnInitialized()
    {
        ChosenDictionary = languageService.IsEnglish ? English : Arabic;
        fullUri = navigationManager.BaseUri;
	}
    #endregion
    #region Functions handler
       
   
        /// <summary>
        /// Invoked through OnValidSubmit, so it runs only after the data-annotation rules on the
        /// email pass. For example, a valid address with a reachable service sets EmailSent to
        /// true, and the next render shows the confirmation. If the call throws, its message lands
        /// in ErrorMessage and the entry form stays, showing that text above the field.
        /// </summary>
        public async Task Submit()
        {

     try
     {
            // Set before the await so any render during the call sees the loading state.
            isloading = true;

         await authService.ForgotPassword(Emailc.email, fullUri);
         // ErrorMessage needs no reset here, because EmailSent hides the only place where it is
         // shown.
         EmailSent = true;
         isloading= false;
     }
     catch (Exception e)
     {
         ErrorMessage=e.Message;
         isloading = false;
     }
}
   
    #endregion
    #region Rendering
    /// <summary>
    /// Valueless attribute added to each element, matching the same scope marker carried inside the
    /// embedded style and icon markup.
    /// </summary>
    private const string CssScope = "b-cur8ofmt6f";

    /// <summary>
    /// Static icon markup inserted verbatim by BuildSentMessage. It carries the scope attribute
    /// inside the string, because raw markup does not go through AddAttribute.
    /// </summary>
    private const string InfoIconMarkup =
        """<div class="flex-shrink-0" b-cur8ofmt6f><svg class="info-svg" xmlns="http://www.w3.org/2000/svg" viewBox="0 0 20 20" fill="currentColor" aria-hidden="true" b-cur8ofmt6f><path fill-rule="evenodd" d="M18 10a8 8 0 11-16 0 8 8 0 0116 0zm-7-4a1 1 0 11-2 0 1 1 0 012 0zM9 9a1 1 0 000 2v3a1 1 0 001 1h1a1 1 0 100-2v-3a1 1 0 00-1-1H9z" clip-rule="evenodd" b-cur8ofmt6f></path></svg></div>""";

    /// <summary>
    /// Page styles appended after the section on every render. They style the confirmation message
    /// and the notification box drawn by BuildSentMessage.
    /// </summary>
    private const string PageStyle =
        """
        <style b-cur8ofmt6f>
            .message {
                color: darkred;
                text-align: center;
                font-size: calc(1rem + 1vw);
                margin: 6px 0;
            }

            .notifications-container {
                width: 320px;
                height: auto;
                font-size: 1.5rem;
                line-height: 2rem;
                display: flex;
                flex-direction: column;
                gap: 1rem;
            }

            .flex {
                display: flex;
            }

            .flex-shrink-0 {
                flex-shrink: 0;
            }

            .info {
                background-color: rgb(239, 246, 255);
                border-left-width: 4px;
                border-radius: 0.375rem;
                padding: 1rem;
            }

            .info-svg {
                height: 3rem;
                width: 3rem;
                opacity: 70%;
                color: rgb(29, 78, 216);
            }

            .info-prompt-wrap {
                margin-left: 0.75rem;
                color: rgb(29, 78, 216);
            }

            .info-prompt-link {
                font-weight: 500;
                color: rgb(0, 29, 110);
                text-decoration: underline;
            }

                .info-prompt-link:hover {
                    color: rgb(29, 78, 216);
                }
        </style>
        """;

    /// <summary>
    /// Builds section, then wrapper div, then the logo image and the EditForm. The wrapper's
    /// direction and the logo file follow IsEnglish: English gives ltr and the -en image, Arabic
    /// gives rtl and the -ar image. Sequence numbers identify each call site for Blazor's diffing,
    /// so each must stay constant for its line; gaps between them are harmless.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "login-form-container");
        builder.AddAttribute(2, CssScope);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "wrapper");
        builder.AddAttribute(5, "style", $"direction: {(languageService.IsEnglish ? "ltr" : "rtl")};");
        builder.AddAttribute(6, CssScope);
        builder.OpenElement(7, "img");
        builder.AddAttribute(8, "class", "logo");
        builder.AddAttribute(9, "src", $"/Images/galnezaErp{(languageService.IsEnglish ? "-en" : "-ar")}.png");
        builder.AddAttribute(10, CssScope);
        builder.CloseElement();
        // Uses OnValidSubmit rather than OnSubmit, so Submit is skipped while the email fails
        // validation.
        builder.OpenComponent<EditForm>(12);
        builder.AddComponentParameter(13, "Model", Emailc);
        builder.AddComponentParameter(14, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
        // The form's child content ignores the EditContext argument and renders BuildFormContent,
        // which reads component state directly.
        builder.AddAttribute(15, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(101, PageStyle);
    }

    /// <summary>
    /// Adds the validator first so the Required and EmailAddress attributes are enforced. Before
    /// sending it shows the prompt and entry form; after sending it shows the confirmation. The
    /// login link is always added at the end.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DataAnnotationsValidator>(16);
        builder.CloseComponent();
        if (!EmailSent)
        {
            builder.OpenElement(17, "h3");
            builder.AddAttribute(18, CssScope);
            builder.AddContent(19, ChosenDictionary["Please enter your email address to receive a password reset link."]);
            builder.CloseElement();
        }
        if (EmailSent)
        {
            BuildSentMessage(builder);
        }
        else
        {
            BuildEmailEntry(builder);
        }
        builder.OpenElement(88, "div");
        builder.AddAttribute(89, "class", "register-link");
        builder.AddAttribute(90, CssScope);
        builder.OpenElement(91, "p");
        builder.AddAttribute(92, CssScope);
        builder.AddContent(93, ChosenDictionary["Already have an account"]);
        // English appends '?' and Arabic appends the Arabic question mark after the translated
        // text.
        builder.AddContent(94, languageService.IsEnglish ? "?" : "؟");
        builder.AddContent(95, " ");
        builder.OpenElement(96, "a");
        builder.AddAttribute(97, "href", "Login");
        builder.AddAttribute(98, CssScope);
        builder.AddContent(99, ChosenDictionary["LogIn"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Confirmation shown once EmailSent is true: the translated sent message, two line breaks,
    /// then an info box holding the icon and the spam-folder hint.
    /// </summary>
    private void BuildSentMessage(RenderTreeBuilder builder)
    {
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "message");
        builder.AddAttribute(22, CssScope);
        builder.AddContent(23, ChosenDictionary["An email has been sent to you for changing the password"]);
        builder.CloseElement();
        builder.AddMarkupContent(24, "<br b-cur8ofmt6f>\n<br b-cur8ofmt6f>\n");
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "notifications-container");
        builder.AddAttribute(27, CssScope);
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "info");
        builder.AddAttribute(30, CssScope);
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "flex");
        builder.AddAttribute(33, CssScope);
        builder.AddMarkupContent(34, InfoIconMarkup);
        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "info-prompt-wrap");
        builder.AddAttribute(37, CssScope);
        builder.OpenElement(38, "p");
        builder.AddAttribute(39, "class");
        builder.AddAttribute(40, CssScope);
        builder.AddContent(41, ChosenDictionary["Please check your spam or junk folder and add us to your whitelist to ensure our future emails reach your main inbox."]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Entry view with the error heading, the email text box and its validation message, the
    /// language switch and the submit button. The error heading is rendered even while ErrorMessage
    /// is empty.
    /// </summary>
    private void BuildEmailEntry(RenderTreeBuilder builder)
    {
        builder.OpenElement(42, "h6");
        builder.AddAttribute(43, CssScope);
        // GetValueOrDefault falls back to the message itself, so exception text without a
        // translation still shows.
        builder.AddContent(44, ChosenDictionary.GetValueOrDefault(ErrorMessage, ErrorMessage));
        builder.CloseElement();
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "input-box");
        builder.AddAttribute(47, "style", "margin-top: 25px;");
        builder.AddAttribute(48, CssScope);
        builder.OpenElement(49, "h5");
        builder.AddAttribute(50, CssScope);
        builder.AddContent(51, ChosenDictionary["Email"]);
        builder.CloseElement();
        // Value, ValueChanged and ValueExpression together give two-way binding to Emailc.email.
        // The expression also supplies the field identifier that the validator and
        // ValidationMessage use.
        builder.OpenComponent<SfTextBox>(53);
        builder.AddComponentParameter(54, "Autocomplete", AutoComplete.Off);
        builder.AddComponentParameter(55, "CssClass", "login-textbox");
        builder.AddComponentParameter(56, "ValidateOnInput", true);
        builder.AddComponentParameter(57, "Type", InputType.Text);
        builder.AddComponentParameter(58, "Placeholder", ChosenDictionary["Email"]);
        builder.AddComponentParameter(59, "maxlength", "200");
        builder.AddComponentParameter(60, "Value", Emailc.email);
        builder.AddComponentParameter(61, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Emailc.email = value));
        builder.AddComponentParameter(62, "ValueExpression", (Expression<Func<string>>)(() => Emailc.email));
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(64);
        // Uses the same expression as the text box, so validation errors for that field appear
        // here.
        builder.AddComponentParameter(65, "For", (Expression<Func<string>>)(() => Emailc.email));
        builder.CloseComponent();
        builder.CloseElement();
        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "remember-forgot");
        builder.AddAttribute(68, CssScope);
        builder.OpenElement(69, "h4");
        builder.AddAttribute(70, CssScope);
        builder.AddContent(71, ChosenDictionary["Change Language"]);
        builder.AddContent(72, languageService.IsEnglish ? "?" : "؟");
        builder.CloseElement();
        // Only one button renders, labelled with the name of the other language.
        if (languageService.IsEnglish)
        {
            builder.OpenComponent<MdButton>(73);
            builder.AddComponentParameter(74, "Color", MdButton.Colors.White);
            builder.AddComponentParameter(75, "OnClick", EventCallback.Factory.Create(this, () => languageService.ChangeLanguage(true)));
            builder.AddAttribute(76, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(77, "عربي")));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MdButton>(78);
            builder.AddComponentParameter(79, "Color", MdButton.Colors.White);
            builder.AddComponentParameter(80, "OnClick", EventCallback.Factory.Create(this, () => languageService.ChangeLanguage(true)));
            builder.AddAttribute(81, "ChildContent", (RenderFragment)(content => content.AddContent(82, "English")));
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.OpenElement(83, "button");
        builder.AddAttribute(84, "type", "submit");
        builder.AddAttribute(85, "class", "btn");
        builder.AddAttribute(86, CssScope);
        builder.AddContent(87, ChosenDictionary["Submit"]);
        builder.CloseElement();
    }
    #endregion
    #region Dictionary
    /// <summary>
    /// Form model. Required rejects a missing value and EmailAddress checks the format before
    /// OnValidSubmit fires.
    /// </summary>
    public class Email
    {
        [Required]
        [EmailAddress]
        public string email { get; set; }
    }
    /// <summary>
    /// Each key maps to itself, so lookups return the key text unchanged in English.
    /// </summary>
    public Dictionary<string, string> English = new()
    {
        {"Please enter your email address to receive a password reset link.","Please enter your email address to receive a password reset link." },
        {"Email","Email" },{"Submit","Submit" },
        {"LogIn","LogIn"},{"Change Language","Change Language"},{"Already have an account","Already have an account"},
        {"An email has been sent to you for changing the password","An email has been sent to you for changing the password"
        },{"Please check your spam or junk folder and add us to your whitelist to ensure our future emails reach your main inbox.","Please check your spam or junk folder and add us to your whitelist to ensure our future emails reach your main inbox."}
    };
    /// <summary>
    /// Uses the same keys as English, mapped to Arabic text.
    /// </summary>
    public Dictionary<string, string> Arabic = new()
    {
        {"Please enter your email address to receive a password reset link.","قم بإدخال بريدك الالكتروني المسجل لدينا حتى يتسنى لنا ارسال رابط إعادة التعيين" },
        {"Email","بريد إلكتروني" },{"Submit","ارسال" },
        {"An email has been sent to you for changing the password","تم إرسال بريد إلكتروني لك لتغيير كلمة المرور"
        },{"Change Language","تغيير اللغة"},
        {"LogIn","تسجيل الدخول"},
        {"Already have an account","لديك حساب بالفعل"},
        {"Please check your spam or junk folder and add us to your whitelist to ensure our future emails reach your main inbox.","إذا لم تجد البريد الإلكتروني في مجلد الوارد، راجع مجلد البريد غير الهام، قم بإضافتنا إلى قائمة المرسلين الآمنة لتصلك اي رسائل جديدة إلى مجلد الوارد "}
    };
    #endregion
}
