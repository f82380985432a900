/*
 * Displays a company's logo and lets the user replace it. OnParametersSetAsync loads the logo as
 * Base64 from CompanyService, falling back to the NoImage.jpg placeholder, and builds the upload
 * URL for CompanyId. Clicking the image opens a modal dialog with an SfUploader that uploads one
 * image automatically, in chunks. BeforeUploadHandler attaches the access token, the active
 * company id and the subdomain to the request. After a change, OnChange re-reads the company,
 * passes its logo path to the parent through NewCompanyLogoPath, then reloads the picture.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Options;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Net.Http;
using SoldaRa.Shared.Extensions;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Settings;

namespace GaldaTra.Common.Components.Utilities;

public class UploadCompanyLogo : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "control-container w-100");
        __builder.OpenElement(2, "figure");
        // Clicking anywhere on the figure only sets AddImageVisibility, which opens the dialog on
        // the next render.
        __builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenUploader));
        __builder.OpenElement(4, "img");
        __builder.AddAttribute(5, "src", Pic);
        __builder.AddAttribute(6, "alt", "Company Logo");
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.OpenComponent<SfDialog>(8);
        __builder.AddComponentParameter(9, "Target", "#target");
        __builder.AddComponentParameter(10, "Width", "400px");
        __builder.AddComponentParameter(11, "ShowCloseIcon", true);
        __builder.AddComponentParameter(12, "AllowPrerender", true);
        __builder.AddComponentParameter(13, "IsModal", true);
        __builder.AddComponentParameter(14, "Visible", AddImageVisibility);
        // Writes the dialog's own visibility changes back, so closing it with the close icon
        // resets AddImageVisibility to false and a later click registers as a change to true.
        __builder.AddComponentParameter(15, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { AddImageVisibility = value; }));
        __builder.AddAttribute(16, "ChildContent", (RenderFragment)(builder2 =>
        {
            builder2.OpenComponent<DialogTemplates>(17);
            builder2.AddAttribute(18, "Header", (RenderFragment)(builder3 =>
            {
                builder3.AddContent(19, Translate("Change Logo"));
            }));
            builder2.AddAttribute(20, "Content", (RenderFragment)(builder3 =>
            {
                builder3.OpenComponent<SfUploader>(21);
                builder3.AddComponentParameter(22, "ID", "image");
                builder3.AddComponentParameter(23, "AutoUpload", true);
                builder3.AddComponentParameter(24, "AllowedExtensions", ".gif, gif, .jpg, jpg, .jpeg, jpeg, .png");
                builder3.AddComponentParameter(25, "AllowMultiple", false);
                // With a 1,500,000-byte limit and 500,000-byte chunks, a file at the size limit is
                // sent in three chunks.
                builder3.AddComponentParameter(26, "MaxFileSize", 1500000d);
                builder3.AddAttribute(27, "ChildContent", (RenderFragment)(builder4 =>
                {
                    builder4.OpenComponent<UploaderAsyncSettings>(28);
                    // UploadUrl is empty until OnParametersSetAsync has set it.
                    builder4.AddComponentParameter(29, "SaveUrl", UploadUrl);
                    builder4.AddComponentParameter(30, "ChunkSize", 500000d);
                    builder4.CloseComponent();
                    builder4.OpenComponent<UploaderEvents>(32);
                    builder4.AddComponentParameter(33, "BeforeUpload", EventCallback.Factory.Create<BeforeUploadEventArgs>(this, BeforeUploadHandler));
                    builder4.AddComponentParameter(34, "ValueChange", EventCallback.Factory.Create<UploadChangeEventArgs>(this, OnChange));
                    builder4.CloseComponent();
                }));
                builder3.CloseComponent();
            }));
            builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        // This style block is not scoped, so rules such as the img size limits apply to every
        // matching element on the page while the component is rendered.
        __builder.AddMarkupContent(36,
            "<style>\n" +
            "    img {\n" +
            "        max-width: 100% !important;\n" +
            "        max-height: 300px;\n" +
            "    }\n\n" +
            "    .control-container {\n" +
            "        background-color: inherit;\n" +
            "        margin: 0 auto;\n" +
            "        width: 180px;\n" +
            "    }\n\n" +
            "    .e-carousel .e-carousel-items .e-carousel-item .img-container {\n" +
            "        height: 100%;\n" +
            "    }\n\n" +
            "    .container img {\n" +
            "        width: 100%;\n" +
            "        height: auto;\n" +
            "    }\n\n" +
            "    .container .btn {\n" +
            "        transform: translate(-0%, -110%);\n" +
            "        -ms-transform: translate(-0%, -110%);\n" +
            "    }\n\n" +
            "    .DialogGrid {\n" +
            "        display: grid;\n" +
            "        grid-template-columns: auto auto;\n" +
            "        padding: 10px;\n" +
            "        width: 50%;\n" +
            "    }\n\n" +
            "    .ImagesGrid {\n" +
            "        display: grid;\n" +
            "        grid-template-columns: auto auto auto;\n" +
            "        padding: 10px;\n" +
            "        width: 50%;\n" +
            "    }\n\n" +
            "    .e-carousel .e-carousel-items .e-carousel-item .img-caption {\n" +
            "        bottom: 4em;\n" +
            "        color: #fff;\n" +
            "        font-size: 12pt;\n" +
            "        height: 2em;\n" +
            "        position: relative;\n" +
            "        padding: 0.3em 1em;\n" +
            "        text-align: center;\n" +
            "        width: 100%;\n" +
            "    }\n" +
            "</style>");
    }

    /// <summary>
    /// A byte, so company ids from 0 to 255; it is used in the upload URL and in the CompanyService
    /// calls.
    /// </summary>
    [Parameter]
    public byte CompanyId { get; set; }

    [Parameter]
    public EventCallback<string> NewCompanyLogoPath { get; set; }

    [Parameter]
    public string CompanyLogo { get; set; } = string.Empty;

    /// <summary>
    /// Holds either the placeholder file name or the Base64 string exactly as CompanyService
    /// returns it, and is used directly as the img src.
    /// </summary>
    public string Pic { get; set; } = "NoImage.jpg";

    public string UploadUrl { get; set; } = string.Empty;

    [Inject]
    public DictionaryService DictionarySrv { get; set; }

    [Inject]
    public LanguageHelper _languageHelper { get; set; }

    [Inject]
    public HttpClient httpClient { get; set; }

    [Inject]
    public SharedAuthService SharedAuthService { get; set; }

    [Inject]
    public IAppLocalStorageService localStorageService { get; set; }
    [Inject]
    public NavigationManager navManager {  get; set; }
    [Inject]
    public CompanyService CompanyService {  get; set; }
    public bool AddImageVisibility { get; set; } = false;

    [Inject]
    public IOptions<ApplicationSettings> AppSettings { get; set; }

    public string ApiAddress
    {
        get
        {
            return httpClient.BaseAddress.AbsoluteUri;
        }
        set { }
    }

    public string Translate(string key)
    {
        return DictionarySrv.GetDictionaryValue(key);
    }

    public void OpenUploader()
    {
        AddImageVisibility = true;
    }


    /// <summary>
    /// Runs on every parameter set, so the logo is fetched again each time the parent re-renders
    /// this component.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        try
        {
            // A CompanyLogo that is empty or only whitespace skips the service call and shows the
            // placeholder.
            if(CompanyLogo.Trim().Length > 0)
            {
                ProductImageBase64 LogoData = await CompanyService.GetBase64Logo(CompanyLogo, CompanyId);
                Pic = LogoData.Base64.IsNullOrEmpty() ? "NoImage.jpg" : LogoData.Base64;
            }
            else
            Pic = "NoImage.jpg";
            // The upload URL is built only after the logo load succeeds; if that call throws,
            // UploadUrl keeps its previous value.
            UploadUrl = $"{ApiAddress}api/Company/SaveCompanyLogo/{CompanyId}";
        }
        catch (Exception ex)
        {
            // Failures are only written to the console, so Pic and UploadUrl stay as they were.
            Console.WriteLine(ex.Message);
        }
    }

    /// <summary>
    /// The event data is not used. The logo path is read back from the company record, so the path
    /// used is whatever the server stored after the upload.
    /// </summary>
    public async Task OnChange(UploadChangeEventArgs args)
    {
        var company = await CompanyService.GetCompany(CompanyId);
        CompanyLogo = company.CompanyLogo;
        if(CompanyLogo.Trim().Length > 0)
        {
            // The parent is told of the new path before the picture is reloaded, and it is told
            // only when the stored path is non-blank.
            await NewCompanyLogoPath.InvokeAsync(CompanyLogo);
            ProductImageBase64 LogoData = await CompanyService.GetBase64Logo(CompanyLogo, CompanyId);
            Pic = LogoData.Base64.IsNullOrEmpty() ? "NoImage.jpg" : LogoData.Base64;
        }
        else
            Pic = "NoImage.jpg";
    }

    /// <summary>
    /// Runs before each upload and attaches three values to the request through CurrentRequest.
    /// </summary>
    public async Task BeforeUploadHandler(BeforeUploadEventArgs args)
    {
        // When UIFramework is "Client" the subdomain comes from the current URL through
        // GetSubdomain; otherwise it comes from the configured Subdomain setting.
        var subDomain = AppSettings.Value.UIFramework == "Client" ? navManager.GetSubdomain() : AppSettings.Value.Subdomain;
        var accessToken = await localStorageService.GetItemAsync<string>("token");
        
        // This is the user's active company, read separately from CompanyId, and it may differ
        // from the id in the upload URL.
        byte selectedCompanyId = (await SharedAuthService.GetActiveUserCompany(false)).Id;

        // Each value is sent as its own anonymous object, so its property name becomes the key on
        // the request.
        args.CurrentRequest = new List<object>() { new { accessToken = accessToken }, new { selectedCompanyId = selectedCompanyId }, new { subDomain = subDomain } };
    }
}
