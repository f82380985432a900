/*
 * Code-behind for a Blazor component that lists, previews, downloads and uploads the attachment of
 * one record, keyed by Id, DocumentTypeId and ModuleCode. Opening the dialog fetches the stored
 * file from api/EArchive with the query string below and caches its bytes as Base64. Preview reads
 * that cache, while download and upload completion fetch the file again. The Syncfusion uploader's
 * upload and remove handlers attach the stored token, active company id and subdomain to each
 * request. PrevId ties the cached ExistingFile to the last Id loaded.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Inputs;
using System.Net.Http.Headers;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.AuthproviderServices;
using CommonFile = GaldaTra.Common.Extensions.FileInfo;
using System.Net.Http;
using Microsoft.Extensions.Options;
using SoldaRa.Shared.ViewModels;
using GaldaTra.Common.Interfaces;

namespace GaldaTra.Common.Components.Utilities;


[Route("/testupload")]
public partial class AttachmentFile
{
    [Inject] public NavigationManager navManager { get; set; }
    [Inject] public SharedAuthService sharedAuthService { get; set; }
    [Inject] public LanguageHelper LanguageHelper { get; set; }
    [Inject] public IJSRuntime jSRuntime { get; set; } 
    [Inject] public HttpClient httpClient { get; set; }
    [Inject] public IAppLocalStorageService localStorageService { get; set; }
    [Inject] public IOptions<ApplicationSettings> AppSettings { get; set; }
    /// <summary>
    /// The getter reads BaseAddress on every access, so each URL built from it follows the client's
    /// base address; the empty setter ignores assignments.
    /// </summary>
    public string ApiAddress { get => httpClient.BaseAddress.AbsoluteUri; set { } }
    [Parameter, EditorRequired] public int Id { get; set; }
    int PrevId { get; set; }
    [Parameter, EditorRequired] public byte DocumentTypeId { get; set; }
    [Parameter] public string ModuleCode { get; set; } = string.Empty;
   
    string _uploadUrl => ApiAddress + "api/EArchive";

    /// <summary>
    /// For Id 5, DocumentTypeId 2 and an empty ModuleCode, this yields
    /// "?Id=5&amp;DocumentTypeId=2&amp;ModuleCode=&amp;CompanyId=…&amp;subdomain=…".
    /// </summary>
    public string QueryParams => $"?Id={Id}&DocumentTypeId={DocumentTypeId}&ModuleCode={ModuleCode}&CompanyId={sharedAuthService.ActiveCompany.Id}&subdomain={navManager.GetSubdomain()} ";
    public string Archive => LanguageHelper.IsRTL ? "أرشفة" : "Archive";

    public CommonFile? ExistingFile { get; set; }
    SfUploader UploadObj { get; set; }
    public bool NoPdfUploaded => ExistingFile == null;
    public bool ShowDialog { get; set; }
    public string PdfUrl => ApiAddress + "api/EArchive" + QueryParams;
    public bool ShowPdfViewer { get; set; }
    public bool ShowImage { get; set; }
    public string Base64 { get; set; } = string.Empty;

    public async Task HandleIconClicked()
    {
        // Reopening for the same Id reuses the cached file without a request. A new Id clears
        // ExistingFile first, so the dialog never shows the previous record's file while loading.
        if (PrevId == Id)
        {
            ShowDialog = true;
            return;
        }
        PrevId = Id;
        ExistingFile = null;
        ShowDialog = true;
        await SetPdfNameFromPath();
    }
    public async Task SetPdfNameFromPath()
    {
        // Any failure here leaves ExistingFile null, which makes NoPdfUploaded true.
        try
        {
            var response = await httpClient.GetAsync(PdfUrl);
            var fileInfo = await httpClient.ProcessResponseAndGetFileInfo(response);
            ExistingFile = fileInfo;
            Base64 = Convert.ToBase64String(ExistingFile.FileBytes);
        }
        catch (Exception)
        {
            ExistingFile = null;
        }
    }

    public void HandleOnRemove()
    {
        ExistingFile = null;
    }
    public async Task<string> GetBase64()
    {
        // A non-success status returns an empty string, which callers read as no stored file.
        var response = await httpClient.GetAsync(PdfUrl);

        if (response.IsSuccessStatusCode)
        {
            var bytes = await response.Content.ReadAsByteArrayAsync();
            string base64 = Convert.ToBase64String(bytes);
            return base64;
        }
        return string.Empty;
    }
    public async Task DownloadPdf()
    {
        if (ExistingFile == null)
            return;
        // The JavaScript saveAsFile function receives the file name and freshly fetched Base64
        // content.
        await jSRuntime.InvokeAsync<object>("saveAsFile", ExistingFile.FileName, await GetBase64());
    }

    public async Task PreviewFileClickedHandler()
    {
        if (ExistingFile == null)
            return;

        // PDFs open through JavaScript from the cached Base64; any other type only sets ShowImage
        // for the markup to render.
        if (ExistingFile.IsPDF())
        {
            await jSRuntime.InvokeVoidAsync("openPdfViewerUsingBlob", Base64);
        }
        else
        {
            ShowImage = true;
        }
    }
    private async Task OnActionCompleteHandler(ActionCompleteEventArgs args)
    {
        // Only the first uploaded file is used. The server is queried again, and ExistingFile is
        // built from the uploader's metadata only if that query returns content.
        var file = args.FileData.First();
        Base64 = await GetBase64();
        if (string.IsNullOrEmpty(Base64))
        {
            return;
        }

        ExistingFile = new CommonFile(file.Name, file.MimeContentType, (long)file.Size, file.Type);
    }
    public async Task BeforeUploadHandler(BeforeUploadEventArgs args)
    {
        // With UIFramework set to "Client", the subdomain comes from the navigation address;
        // otherwise it comes from configuration.
        string subDomain = AppSettings.Value.UIFramework == "Client" ? navManager.GetSubdomain() : AppSettings.Value.Subdomain;
        string accessToken = await localStorageService.GetItemAsync<string>("token");
        var activeUserCompany = await sharedAuthService.GetActiveUserCompany();

        args.CurrentRequest = new List<object> { new { AccessToken = accessToken }, new { CompanyId = activeUserCompany.Id }, new { subdomain = subDomain } };
    }

    public async Task BeforeRemoveHandler(BeforeRemoveEventArgs args)
    {
        // Unlike the upload handler, this always takes the subdomain from the navigation address.
        string subDomain = navManager.GetSubdomain();
        string accessToken = await localStorageService.GetItemAsync<string>("token");
        var activeUserCompany = await sharedAuthService.GetActiveUserCompany();

        args.CurrentRequest = new List<object> { new { AccessToken = accessToken }, new { CompanyId = activeUserCompany.Id }, new { subdomain = subDomain } };
    }

}
