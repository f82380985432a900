/*
 * Shows a report that arrives as a base64 string, and offers a PDF download when the report is
 * large. On startup it loads the templates for ReportId and StatusId and picks a default one. If
 * URL is empty, printing goes through the parent's OnOpenPrintDialog callback. Otherwise it sends
 * a GET built from ObjectPatameter's properties, the grid filter and a template id. The shared
 * IsLoading flag stops overlapping print or download actions, and checkSize chooses which dialog
 * stays open.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.SplitButtons;
using System.Net.Http.Json;
using System.Reflection;
using System.Text;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Extensions;

namespace GaldaTra.Common.Components.Utilities;

public partial class PrintReport:ComponentBase
{
    #region Parameters
    [Parameter]
    public string Placeholder { get; set; } = string.Empty;
    [Parameter]
    public double FontSize { get; set; } = 2;
    [Parameter]
    public string URL { get; set; } = string.Empty;
    [Parameter]
    public object ObjectPatameter { get; set; } = new();
    [Parameter]
    public EventCallback OnOpenPrintDialog { get; set; }
    [Parameter]
    public bool IsDisabled { get; set; }
    [Parameter]
    public string Parameter { get; set; }= string.Empty;
    [Parameter]
    public string Base64 { get; set; } = string.Empty;

    [Parameter]
    public Func<string> SetGridFilter { get; set; }
    [Parameter] public byte ReportId { get; set; }
    [Parameter]
    public byte? StatusId { get; set; }

    #endregion Parameters

    #region Injection
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private HttpClientHelper httpClientHelper { get; set; }
    [Inject] private ReportDesignerService reportDesignerService { get; set; }
    [Inject] private LanguageHelper languageHelper { get; set; }
    #endregion Injection

    #region Properties
    SfDialog Dialog { get; set; } = new();
    SfDialog LoadingDialog { get; set; } = new();
    SfDropDownButton DropdownBtn { get; set; }= new();
    MdButton PrintButton { get; set; } = new();
    MdButton DownloadButton { get; set; } = new();

    List<ReportTemplatePrintView> ReportTemplates { get; set; } = new();
    int DefaultTemplate { get; set; }

    public bool DisableLoading { get; set; } = true;

    public int FileSize { get; set; } = default;
    public bool IsLoading { get; set; } = false;
    public Dictionary<string, string> Lang { get; set; } = new Dictionary<string, string>
    {
        {"Print Report","طباعة التقرير"},
        {"Preparing the report","إعداد التقرير"},
        {"Report preparation has been completed","اكتمل إعداد التقرير"},
        {"The report is very large. You can download the report","التقرير حجمه كبير جداً, يمكنك تحميل التقرير"},
        {"Download","تحميل"},
        {"View Report","عرض التقرير"},
    };

    #endregion Properties

    #region LoadData
    /// <summary>
    /// DisableLoading turns false only after the templates load, so if loading fails it stays true
    /// and the error is just written to the console.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            await GetTemplates();
            DisableLoading = false;
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error:" + ex.Message);
        }
    }
    public async Task GetTemplates()
    {
        try
        {
            ReportTemplates = await reportDesignerService.GetReportTemplates(ReportId, StatusId);
            // Uses the template flagged as default, or else the first one; with an empty list
            // DefaultTemplate stays 0.
            var item = ReportTemplates.FirstOrDefault(x=> x.IsDefault) ?? ReportTemplates.FirstOrDefault();
            if (item != null)
            {
                item.TemplateName = item.TemplateName + " (Default)";
                DefaultTemplate = item.Id;
            }
        }
        catch (Exception)
        {
            throw;
        }

    }

    #endregion LoadData

    #region Methods
    private async Task CheckTemplates()
    {
        // An empty URL hands printing to the parent callback instead of building a request here.
        if (URL == string.Empty)
        {
            await PrintByMethod();
        }
        else
        {
            await ExternalPrint();
        }

    }
    public async Task ExternalPrint()
    {

        string url = GetUrl("IsPrint");
        await Print(url, DefaultTemplate);
    }

    /// <summary>
    /// Rebuilds Parameter from scratch on every call. For example, properties A=1 and B=x, filter
    /// "f=2" and type IsPrint give URL?A=1&amp;B=x&amp;f=2&amp;IsPrint=true.
    /// </summary>
    private string GetUrl(string type)
    {
        Parameter = string.Empty;
        foreach(PropertyInfo prop in ObjectPatameter.GetType().GetProperties()){
            if(Parameter == string.Empty)
            {
                Parameter += "?";
            }
            else
            {
                Parameter += "&";
            }
            // Invariant culture keeps decimals and dates in one format whatever the user's locale
            // is.
            Parameter += $"{prop.Name}={Convert.ToString(prop.GetValue(ObjectPatameter), System.Globalization.CultureInfo.InvariantCulture)}";
        }

        if (!string.IsNullOrEmpty(SetGridFilter?.Invoke()))
        {
            Parameter += (Parameter == string.Empty ? "?" : "&") + SetGridFilter();
        }

        // Chooses the separator so that the type flag is always added as a valid query pair.
        if (Parameter.IsNullOrEmpty())
        {
            Parameter += "?";

        }
        else
        {
            Parameter += "&";
        }

        string url = URL + Parameter + type+"=true";
        return url;
    }

    /// <summary>
    /// Assumes Url already holds a query string, so TemplateId is added with "&amp;".
    /// </summary>
    private async Task Print(string Url, int TemplateId)
    {
        // Ignores clicks while another print or download is running.
        if(IsLoading) return;
        PrintButton.StartLoading();
        IsLoading = true;
        await LoadingDialog.ShowAsync();
        try
        {
            var data = await httpClientHelper.Get<string>($"{Url}&TemplateId={TemplateId}", true);
            Base64 = data;
            await checkSize();
        }
        catch (Exception ex)
        {
            Console.WriteLine("Error:" + ex.Message);
            // Hides the loading dialog on failure, since checkSize, which would otherwise close
            // it, never runs.
            await LoadingDialog.HideAsync();
        }
        finally
        {
            PrintButton.EndLoading();
            IsLoading = false;
        }
    }
    private async Task PrintByMethod()
    {
        if (IsLoading) return ;
        PrintButton.StartLoading();
        IsLoading = true;
        await LoadingDialog.ShowAsync();
        // Whatever Base64 holds after the callback is what checkSize then measures.
        await OnOpenPrintDialog.InvokeAsync();
        await checkSize();
        PrintButton.EndLoading();
        IsLoading = false;
    }

    private async void ItemSelected(MenuEventArgs args)
    {
        if (IsLoading) return;
        string url = GetUrl("IsPrint");
        // The menu item Id carries the template id; a non-numeric Id makes int.Parse throw.
        await Print(url, int.Parse(args.Item.Id));
    }
    private async Task DownloadPdf()
    {
        if (IsLoading) return;
        DownloadButton.StartLoading();
        IsLoading = true;
        // The file name includes the current local time as text.
        var filename = $"report-{DateTime.Now}";
        var type = "application/pdf";
        var extension = "pdf";
        // Sends the base64 content to a JavaScript "saveAs" function along with the MIME type and
        // extension.
        await JSRuntime.InvokeAsync<object>("saveAs", filename, Base64, type,extension);
        DownloadButton.EndLoading();
        IsLoading = false;
    }
    private string Translate(string key)
    {
        // Only Arabic uses the table; any other language code returns the English key unchanged.
        if (languageHelper.LangCode.ToLower() == "ar")
        {
            return Lang.GetValueOrDefault(key);
        }
        return key;
    }
    private async Task checkSize()
    {
        int length = Encoding.UTF8.GetBytes(Base64).Length;
        // Integer division gives thousands of bytes. For example, 700,999 bytes gives 700, so the
        // report is shown, while 750,000 bytes gives 750.
        FileSize = length / 1000;

        // Above 700 the view dialog is not opened and the loading dialog stays up.
        if (FileSize <= 700)
        {
            await LoadingDialog.HideAsync();
            await Dialog.ShowAsync();
        }
        // Setting the close icon lets the user dismiss the loading dialog that stays open when the
        // report is too large to show.
        LoadingDialog.ShowCloseIcon= true;
    }

    #endregion Methods
}
