/*
 * Code-behind for a bill table that takes an invoice header and its detail lines from the parent,
 * loads company information once at start-up, and reports clicked product lines back through a
 * callback. The parent holds the chosen line and passes it back in as SelectedLine.
 */
using SoldaRa.PointOfSale.ViewModels;
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Services.BillingServices;
using GaldaTra.Common.Services;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.BillingComponents
{
    public partial class BillTable
    {
        [Parameter]
        public InvoiceHeaderViewModel PosInvoice { get; set; } = new InvoiceHeaderViewModel();

        [Parameter]
        public EventCallback<InvoiceDetailViewModel> DetailSelected { get; set; }

        [Parameter]
        public InvoiceDetailViewModel SelectedLine { get; set; }

        [Parameter]
        public string WaterMark { get; set; }

        [Parameter]
        public string WaterMark2 { get; set; }

        [Parameter]
        public string Filter { get; set; }

        [Parameter]
        public string Id { get; set; }

        public CompanyView CompanyInfo { get; set; } = new CompanyView();

        /// <summary>
        /// True when at least one detail line has a positive discount amount, and false for an
        /// empty detail list. It is worked out again on every read, so discounts of 0 and 2.5 give
        /// true.
        /// </summary>
        public bool LinesHaveDicounts
        {
            get
            {
                return PosInvoice.InvoiceDetails.Any(v => v.DiscountAmount > 0);
            }
        }

        [Inject]
        public LanguageHelper _LanguageHelper { get; set; }

        [Inject]
        public BillingCompanyService CompanyService { get; set; }

        [Inject]
        public DictionaryService DictionaryService { get; set; }


        /// <summary>
        /// Replaces the empty default CompanyView with the info returned by the company service.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            CompanyInfo = await CompanyService.GetCompanyInfo();

        }

        /// <summary>
        /// Hands the clicked line to the parent's DetailSelected handler. It does not change
        /// SelectedLine itself.
        /// </summary>
        public async void ProductLineClicked(InvoiceDetailViewModel invoiceDetail)
        {
            await DetailSelected.InvokeAsync(invoiceDetail);
        }
    }
}
