/*
 * Drives the detail page of a POS inventory invoice. On initialization it loads translations,
 * currencies, user locations and the stored header, then recalculates every stock line and sets
 * the approval flag from the document status. SaveBatchHandler validates the lines and the date
 * before sending the header to the service and re-deriving line values from the header it returns;
 * Post builds on it, and Discard reloads the header. Line values flow from Price times absolute
 * Qty to discount, then to tax according to the header's tax type. A zero HeaderId is refused with
 * a message and a redirect to the invoice list.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Models;
using GaldaTra.Common.Pages.Transactions.Components;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Documents;
using GaldaTra.Common.Services.General;
using GaldaTra.Common.ViewModels.Documents;
using GaldaTra.Common.ViewModels.GeneralViewModels;
using GaldaTra.Blazor.Shared.Services;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using Microsoft.JSInterop;

namespace GaldaTra.Common.Pages.Transactions.TransactionDetail.Components
{
    public class POSDetailComponentbase : CommonTransactionFunctions<GrnHeader, GrnDetail>
    {
        [Parameter]
        public int HeaderId { get; set; }

        [Inject]
        public CurrencyService CurrencyService { get; set; }

        [Inject]
        public GrnService GrnService { get; set; }
        [Inject]
        public UserLocationAccessService UserLocationAccessService { get; set; }
        [Inject]
        private SharedAuthService SharedAuthService { get; set; }

        /// <summary>
        /// Set only when HeaderId is 0; in that state saving redirects instead of calling the
        /// service.
        /// </summary>
        public bool isNew { get; set; } = false;
        /// <summary>
        /// Raised by ChangeInPOTerms and cleared after a successful save or a discard; while it is
        /// true, CheckShowUnPost returns false.
        /// </summary>
        public bool IsChangesHappend { get; set; } = false;
        public bool IsApproved { get; set; } = false;
        /// <summary>
        /// Becomes true only when initialization finishes without an exception.
        /// </summary>
        public bool RenderPage { get; set; } = false;
        public GrnHeader Header { get; set; } = new GrnHeader();

        public Currencies UserCurrency { get; set; } = new Currencies();

        public Dictionary<string, string> PODictionary { get; set; } = new Dictionary<string, string>();

        public string TranslateTxt(string Txt)
        {
            // A missing key yields null rather than the original text.
            return PODictionary.GetValueOrDefault(Txt);
        }

        public SfTooltip ActionTooltip { get; set; } = new SfTooltip();
        public SfDialog StatementDialog { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                PODictionary = await GrnService.GetDictionary(4);

                var fetchedCurrencies = await CurrencyService.GetCurrencies();
                currencies = fetchedCurrencies.ToList();

                // Falls back to the first currency when the active company's main currency is not
                // in the list; First throws on an empty list, and the catch below reports it.
                UserCurrency = currencies.FirstOrDefault(x => x.Id == SharedAuthService?.ActiveCompany.MainCurrencyId) ??
                               currencies.First();
                UserLocations = (await UserLocationAccessService.GetUserLocations(true)).ToList();

                if (HeaderId == 0)
                {
                    isNew = true;
                    // This message is shown as written, not looked up in PODictionary.
                    _ToastService.ShowInfo("Cannot Manually Create a POS Inventory Invoice, it is auto-created when a shift is closed");
                    NavigationManager.NavigateTo("/SAL/PoSInvoices");
                }
                else
                {
                    Header = await GrnService.getSingleGrnHeader(HeaderId);
                    // Currency and location are set from the loaded header before CurrencyRate is
                    // copied onto each stock line.
                    SetChoosenCurrency(Header.CurrencyId);
                    SetChoosenLocation(Header.TargetLocationId);
                    Header.StockDetails.ForEach(x => { x.CurrencyRate = CurrencyRate; });
                }

                // Prices use the chosen currency's decimal places, while user-currency figures use
                // the company currency's.
                NumberFormatString = GetFormatString(ChoosenCurrency.DecimalPlaces);

                UserCurrencyFormat = GetFormatString(UserCurrency.DecimalPlaces);

                Header.StockDetails.ForEach(x => CalculateValues(x));
                CheckDocumentStatus();
                RenderPage = true;
            }
            catch (Exception Ex)
            {
                // On failure RenderPage stays false.
                ShowErrorMsg(Ex.Message ?? "");
            }
        }

        public void CheckDocumentStatus()
        {
            // Posted and Approved both count as approved; every other status, including Active,
            // clears the flag.
            switch (Header.DocumentStatusId)
            {
                case (byte)eDocumentStatus.Posted:
                case (byte)eDocumentStatus.Approved:
                    IsApproved = true;
                    break;
                default:
                    IsApproved = false;
                    break;
            }
        }

        public SfGrid<GrnDetail> GetActiveGrid()
        {
            return GridComp.SfDetailsGrid;
        }

        /// <summary>
        /// Returns false when validation fails or the service throws. Exceptions from closing the
        /// grid edit are rethrown to the caller.
        /// </summary>
        public async Task<bool> SaveBatchHandler()
        {
            foreach (var Itm in Header.StockDetails)
            {
                // The first line with a disabled product stops the save and names its row number.
                if (Itm.Products?.Disabled ?? false)
                {
                    var _Txt = PODictionary.ReplaceAndTranslateTxt2($"Product inactive at row: [{Itm.LineNumber}]");
                    _ToastService.ShowWarning(_Txt);
                    return false;
                }
            }

            try
            {
                // Pending grid edits are committed first so that the checks below see the latest
                // line values.
                await DetailsGrid.EndEditAsync();
                await DetailsGrid.CloseEditAsync();
            }
            catch (Exception e)

            {
                throw;
            }

            if (!Header.DocumentDate.HasValue)
            {
                ShowErrorMsg(TranslateTxt("Please choose date first"));
                return false;
            }

            // Rejects a header with no stock lines or with any line lacking a product name, unless
            // it carries service lines.
            if (Header.StockDetails.Any(x => x.ProductName == null) || Header.StockDetails.Count == 0)
            {
                if (Header.StockServiceDetails == null || !Header.StockServiceDetails.Any())
                {
                    ShowErrorMsg(TranslateTxt("Cannot save document with no product"));
                    return false;
                }
            }

            try
            {
                if (isNew)
                {
                    _ToastService.ShowInfo(TranslateTxt("Cannot Manually Create a POS Inventory Invoice, it is auto-created when a shift is closed"));
                    NavigationManager.NavigateTo("/SAL/PoSInvoices");
                }
                else
                {
                    // Header is replaced by the service's result, which is why CurrencyRate and
                    // the derived values are reapplied below.
                    Header = await GrnService.UpdateGrnHeaderAndDetails(Header);
                }
            }
            catch (Exception e)
            {
                ShowErrorMsg(e.Message ?? "");
                return false;
            }

            _ToastService.ShowSuccess(TranslateTxt("Document Saved Successfully"));
            IsChangesHappend = false;
            await DetailsGrid.CloseEditAsync();
            Header.StockDetails.ForEach(x => { x.CurrencyRate = CurrencyRate; });

            Header.StockDetails.ForEach(x => CalculateValues(x));
            return true;
        }

        public async Task Discard()
        {
            // Local edits are dropped by reloading from the service; currency and location are not
            // set again.
            Header = await GrnService.getSingleGrnHeader(Header.Id);
            Header.StockDetails.ForEach(x => { x.CurrencyRate = CurrencyRate; });
            Header.StockDetails.ForEach(x => CalculateValues(x));
            IsChangesHappend = false;
        }

        /// <summary>
        /// Posted status and the posting date are set before saving so that they are sent with the
        /// header. If the save fails, the status goes back to Active but the posting date stays.
        /// Callers cannot await this method, so it handles save errors itself.
        /// </summary>
        public async void Post()
        {
            Header.DocumentStatusId = (byte)eDocumentStatus.Posted;
            Header.PostingDate = DateTime.Now;
            bool saved;
            try
            {
                saved = await SaveBatchHandler();
            }
            catch (Exception e)
            {
                ShowErrorMsg(e.Message ?? "");
                saved = false;
            }
            if (saved)
            {
                IsApproved = true;
                StateHasChanged();
            }
            else
            {
                Header.DocumentStatusId = (byte)eDocumentStatus.Active;
                StateHasChanged();
            }
        }

        public async Task CloseActionSplit()
        {
            await ActionTooltip.CloseAsync();
        }

        public async Task ToolbarClickHandler(ClickEventArgs args)
        {
            // The toolbar item is matched by its translated caption; cancelling stops the default
            // click handling after the tooltip opens.
            if (args.Item.Text == TranslateTxt("Actions"))
            {
                await ActionTooltip.OpenAsync();
                args.Cancel = true;
            }
        }

        public void ChangeInPOTerms()
        {
            IsChangesHappend = true;
        }

        /// <summary>
        /// Derives percentages from the stored amounts, then recomputes the amounts from those
        /// percentages. Example: Price 10 and Qty -3 give Amount 30; DiscountAmount 6 gives 20%,
        /// then 6 again. For AddOnTax with TaxAmount 4, the net is 24, so (24 / 20 - 1) * 100 = 20%
        /// and the tax is 24 - 24 / 1.2 = 4. For WhTax, 4 / 24 * 100 gives about 16.67%. Other tax
        /// types leave tax unchanged.
        /// </summary>
        public void CalculateValues(GrnDetail detail)
        {
            CalculateAmount(detail);
            detail.DiscountPercentage = detail.Amount.HasValue && detail.Amount != 0
                ? (detail.DiscountAmount / detail.Amount) * 100
                : 0;
            detail.DiscountAmount = detail.DiscountPercentage is not null ? (detail.Amount * detail.DiscountPercentage) / 100 : 0;
            switch (Header.TaxType)
            {
                case (int)eTaxType.AddOnTax:
                    var afterDiscount = (detail.Amount - detail.DiscountAmount);
                    var afterMinussTax = afterDiscount - detail.TaxAmount;
                    // Skipped when net minus tax is zero or null, so the existing percentage is
                    // kept and no division by zero occurs.
                    if (afterMinussTax is not (0 or null))
                    {
                        detail.TaxPercentage =
                            ((((detail.Amount - detail.DiscountAmount) / afterMinussTax) - 1) * 100);
                    }
                    var taxFactor = (detail.TaxPercentage / 100 + 1);
                    // AddOnTax treats the net as tax-inclusive and takes out the portion above net
                    // / (1 + rate).
                    detail.TaxAmount = taxFactor != 0 ? ((detail.Amount - detail.DiscountAmount) - (detail.Amount - detail.DiscountAmount) / taxFactor) : 0;
                    break;
                case (int)eTaxType.WhTax:
                    // When Amount is not positive or the net is zero, the existing percentage is kept.
                    detail.TaxPercentage = (detail.Amount > 0 && (detail.Amount - (detail.DiscountAmount ?? 0)) != 0) ? detail.TaxAmount / (detail.Amount - (detail.DiscountAmount ?? 0)) * 100 : detail.TaxPercentage;
                    detail.TaxAmount = ((detail.TaxPercentage * (detail.Amount - detail.DiscountAmount)) / 100);
                    break;
            }
        }

        /// <summary>
        /// Unlike CalculateValues, this keeps the entered TaxPercentage and derives only the
        /// amount. For example, a net of 24 at 20% gives 4 under either tax type.
        /// </summary>
        public void CalculateTaxAmount(GrnDetail detail)
        {
            CalculateAmount(detail);
            switch (Header.TaxType)
            {
                case (int)eTaxType.AddOnTax:
                    var taxFactor = (detail.TaxPercentage / 100 + 1);
                    if (taxFactor != 0)
                    {
                        var iDiv = ((detail.Amount - detail.DiscountAmount) / taxFactor);
                        detail.TaxAmount = (detail.Amount - detail.DiscountAmount) - iDiv;
                    }
                    else
                    {
                        detail.TaxAmount = 0;
                    }
                    break;
                case (int)eTaxType.WhTax:
                    // A null discount counts as zero here, and a null percentage gives zero tax.
                    detail.TaxAmount = detail.TaxPercentage is not null ? ((detail.TaxPercentage * (detail.Amount - (detail.DiscountAmount ?? 0))) / 100) : 0;
                    break;
            }
        }

        public void CalculateDiscountAmount(GrnDetail detail)
        {
            CalculateAmount(detail);
            // The discount is recomputed from the percentage against the freshly computed Amount.
            detail.DiscountAmount = detail.DiscountPercentage is not null ? (detail.Amount * detail.DiscountPercentage) / 100 : 0;
        }

        public void CalculateAmount(GrnDetail detail)
        {
            // The sign of Qty is dropped: Qty -3 at Price 10 gives 30.
            detail.Amount = detail.Price * Math.Abs(detail.Qty);
        }

        public async Task OpenPosStatementDialog()
        {
            await StatementDialog.ShowAsync();
        }

        /// <summary>
        /// Copies the status fields from the service's result instead of reloading the whole
        /// header. Any exception leaves the header and IsApproved as they were.
        /// </summary>
        public async Task UnPost()
        {
            try
            {
                var res = await GrnService.UnPostStockHeader(Header);
                Header.DocumentStatusId = res.DocumentStatusId;
                Header.IsPosted = res.IsPosted;
                Header.DocumnetStatusName = res.DocumnetStatusName;
                IsApproved = false;
            }
            catch (Exception e)
            {
            }
        }

        public bool CheckShowUnPost()
        {
            // Unpost is offered only for a saved, posted document with no unsaved changes, and
            // only when the "UnPost" permission key is present.
            if (Header.DocumentStatusId == (byte)eDocumentStatus.Posted && IsApproved && !isNew && !IsChangesHappend && Perms.ContainsKey("UnPost")) return true;
            return false;
        }
    }
}
