/*
 * Edits a printer's receipt layout in a dialog. It loads an existing printer by Id or builds a new
 * one with one line of each of four line types, and keeps cloned snapshots of the printer and its
 * lines so that edits can be discarded. Edits are saved through PrinterService. ChangeOccured
 * stops OnParametersSetAsync from reloading over unsaved edits; the Changehappend overloads set
 * it, and saving, discarding and a new Id clear it. PrintTest saves pending edits, sends the lines
 * grouped by type, and downloads the PDF that comes back.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Lists;
using Syncfusion.Blazor.Popups;
using SoldaRa.PointOfSale;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.UIComponents;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Pages.PointofSales.Components
{
    [Authorize]
    public partial class Printer : ComponentBase
    {
        private int _Id = 0;
        [Parameter]
        public int Id
        {
            get { return _Id; }
            set
            {
                // Only a different Id clears ChangeOccured, so the next OnParametersSetAsync
                // reloads the data; assigning the same Id again keeps unsaved edits.
                if (_Id != value)
                {
                    _Id = value;
                    ChangeOccured = false;

                }
            }
        }


        private bool _ShowDialogBox = false;

        [Parameter]
        public bool ShowDialogBox
        {
            get { return _ShowDialogBox; }
            set
            {

                // The early return stops ShowDialogBoxChanged from firing when the value does not
                // change. The callback is started but not awaited, so the setter stays
                // synchronous.
                if (_ShowDialogBox == value)
                    return;
                _ShowDialogBox = value;
                ShowDialogBoxChanged.InvokeAsync(value);
            }
        }

        [Parameter]
        public EventCallback<bool> ShowDialogBoxChanged { get; set; }


        [Inject]
        public PrinterService PrinterService { get; set; }

        [Inject]
        public IToastService toastService { get; set; }
        [Inject]
        public NavigationManager NavigationManager { get; set; }
        [Inject]
        public Microsoft.JSInterop.IJSRuntime jS { get; set; }
        [Inject]
        public HttpClientHelper HttpClientHelper { get; set; }
        [Inject]
        private LanguageHelper _languageHelper { get; set; }
        [Inject]
        public DictionaryService dictionaryService { get; set; }

        public PrinterView printer { get; set; } = new PrinterView();
        public PrinterView printerCopy { get; set; } = new PrinterView();
        public List<LineView> lineCopies { get; set; } = new List<LineView>();
        public ReportPDFView pdf { get; set; } = new ReportPDFView();
        public PrinterTestView PrinterTestData { get; set; } = new PrinterTestView();

        public bool ChangeOccured { get; set; } = false;

        /// <summary>
        /// Zero or a negative Id means create mode; any positive Id edits a stored printer.
        /// </summary>
        public bool IsEditPage { get { return Id > 0; } }
        public bool ShowAlertDialogBox { get; set; } = false;
        public bool DuplicateRecord { get; set; } = false;

        public string AlertMessage { get; set; } = "No Alert Found";

        public bool IsRender { get; set; } = false;

        public Dictionary<string, string> CDictionary { get; set; }

        /// <summary>
        /// A key with no entry is shown as itself, so a missing "Save" entry renders as "Save".
        /// </summary>
        public string Translate(string key) => CDictionary.GetValueOrDefault(key, key);

        protected override async Task OnInitializedAsync()
        {
            CDictionary = await dictionaryService.GetScreenDictionaryAsync(240);
        }

        protected override async Task OnParametersSetAsync()
        {
            // Edits that have not been saved are kept when the same parameters are set again.
            if (ChangeOccured) return;
            if (IsEditPage)
            {
                printer = await PrinterService.GetPrinter(Id);
            }
            else
            {
                // In create mode the printer starts with one blank arial line for each of types 1
                // to 4. No Add method in this component adds a type-2 line.
                List<LineView> lines = new List<LineView>
        {
             new LineView
            {
               LineTypeId = 1,
                Font = "arial",
            LineText = "",
            },

            new LineView
            {
            LineTypeId = 2,
                Font = "arial",
            LineText = "",
            },

            new LineView
            {
            LineTypeId = 3,
                Font = "arial",
            LineText = "",
            },

            new LineView
            {
            LineTypeId = 4,
                Font = "arial",
            LineText = "",
            },
        };

                this.printer = new PrinterView
                {

                    Lines = lines,
                };
            }

            ChangeOccured = false;
            IsRender = true;
            // The snapshot is taken after loading, so ConfirmDiscard returns to the loaded or
            // freshly built state.
            CloneData();
        }

        public void CloneData()
        {
            printerCopy = printer.Clone();
            // The lines are cloned one by one into a separate list, and ConfirmDiscard restores
            // them from this list rather than from printerCopy.Lines.
            lineCopies = printer.Lines.Select(l => l.Clone()).ToList();
        }

        public void AddNewHeader()
        {
            // When PrinterName is empty the line is still added, but ChangeOccured keeps its
            // previous value.
            Changehappend();
            printer.Lines.Add(new LineView { LineTypeId = 1, Font = "arial", LineText = "" });
        }

        public void AddNewFooter()
        {
            Changehappend();
            printer.Lines.Add(new LineView { LineTypeId = 3, Font = "arial", LineText = "" });
        }

        public void AddNewReplacementFooter()
        {
            Changehappend();
            printer.Lines.Add(new LineView { LineTypeId = 4, Font = "arial", LineText = "" });
        }

        public void RemoveLine(LineView line)
        {
            Changehappend();
            printer.Lines.Remove(line);
        }

        /// <summary>
        /// Clears only the alert state; the main dialog stays open.
        /// </summary>
        public void close()
        {
            DuplicateRecord = false;
            ShowAlertDialogBox = false;
        }

        public void dialogeClose()
        {
            ShowDialogBox = false;
            DuplicateRecord = false;
            ShowAlertDialogBox = false;
        }

        public async Task Save()
        {
            // With an empty name, Save returns without any message and nothing is stored.
            if (string.IsNullOrEmpty(printer.PrinterName)) return;

            if (IsEditPage)
            {
                await PrinterService.UpdatePrinter(printer);
            }
            else
            {
                // The duplicate-name lookup runs only in create mode; updates to an existing
                // printer skip it.
                var getPrinterByName = await PrinterService.GetPrinterByName(printer.PrinterName);
                if (getPrinterByName != null)
                {
                    DuplicateRecord = true;
                    AlertMessage = "The Printer Record Already Exists";
                    ShowAlertDialogBox = true;
                    return;
                }
                await PrinterService.AddPrinter(printer);
            }
            // The snapshot is refreshed so that a later discard returns to the saved state, not
            // the state at load time.
            CloneData();
            toastService.ShowSuccess(dictionaryService.GetDictionaryValue("Printer Record Has been saved"));
            ChangeOccured = false;
            // Setting this to false also raises ShowDialogBoxChanged, so a bound parent sees the
            // dialog close.
            ShowDialogBox = false;


        }

        /// <summary>
        /// Discard only asks for confirmation; ConfirmDiscard does the restore. DuplicateRecord is
        /// reset so the alert is not taken as the duplicate-name notice.
        /// </summary>
        public void Discard()
        {
            AlertMessage = "Are You Sure? You Want To Discard The Changes.";
            DuplicateRecord = false;
            ShowAlertDialogBox = true;
        }

        public void ConfirmDiscard()
        {
            // The snapshot is cloned again instead of assigned, so later edits cannot alter it and
            // repeated discards keep working.
            printer = printerCopy.Clone();
            printer.Lines = lineCopies.Select(l => l.Clone()).ToList();
            ChangeOccured = false;
            ShowAlertDialogBox = false;
            DuplicateRecord = false;
        }

        public void Changehappend()
        {
            if (string.IsNullOrEmpty(printer.PrinterName)) return;
            StateHasChanged();
            ChangeOccured = true;
        }
        /// <summary>
        /// Overload for name edits. An empty name clears the change flag; otherwise the trimmed
        /// name is stored, so "  Kitchen " becomes "Kitchen".
        /// </summary>
        public void Changehappend(string Name)
        {

            if (string.IsNullOrEmpty(Name))
            {
                ChangeOccured = false;
                return;
            }
            printer.PrinterName = Name.Trim();
            ChangeOccured = true;

        }

        public async Task PrintTest()
        {

            // Save can return early on an empty or duplicate name. The test still runs afterwards
            // with the in-memory lines and the component's current Id.
            if (ChangeOccured == true)
            {
                await Save();
            }
            // Types 1, 3 and 4 fill the three line groups; type-2 lines are not sent.
            PrinterTestData.HeaderLines = printer.Lines.Where(p => p.LineTypeId == 1).ToList();
            PrinterTestData.FooterLines = printer.Lines.Where(p => p.LineTypeId == 3).ToList();
            PrinterTestData.ReplacementFooterLines = printer.Lines.Where(p => p.LineTypeId == 4).ToList();
            string Printer = await PrinterService.PrinterTest(Id, PrinterTestData);
            // The service returns the PDF as a Base64 string. It is decoded to bytes and saved as
            // PrinterTest.pdf through the JS runtime.
            byte[] ByteFile = Convert.FromBase64String(Printer);
            await FileUtil.SaveAs(jS, "PrinterTest.pdf", ByteFile);
        }

        public void GoToPrinters()
        {
            // The path is relative and resolves against the app's base URI.
            NavigationManager.NavigateTo("Printers");
        }

    }
}
