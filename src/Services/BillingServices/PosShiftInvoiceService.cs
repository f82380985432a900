/*
 * Gives the point-of-sale screens one entry point for invoice, detail and payment operations, each
 * with a remote and a local way to run. Most methods hand `ExecuteWithFallback` a lambda that
 * calls a `PosInvoices` HTTP endpoint, a lambda that calls the same operation on
 * `PosInvoicesController`, a label, and sometimes a callback that receives the result. Results are
 * pushed into the shared lists on `BillingHelperMethods` through `UpdateInvoicesLists`,
 * `UpdateInvoiceDetails` or `UpdateInvoicePayments`, always as a `Clone()` of the result. Only
 * `GetRecentInvoice` and `AddInvoiceToList` check connectivity themselves, through
 * `POSConnectivityHelper.IsOnline`.
 */
using System;
using System.Threading.Tasks;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services.POSServices;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.BillingServices
{
    public class PosShiftInvoiceService
    {
        /// <summary>
        /// Sends the remote calls; the `true` passed on every call here is an argument of its
        /// `Get`/`Add`/`Update` methods.
        /// </summary>
        private readonly HttpClientHelper httpClientHelper;
        /// <summary>
        /// Supplies `ExecuteWithFallback`, `BuildQueryParams` and the shared invoice, detail,
        /// payment and customer lists that every method here updates.
        /// </summary>
        private readonly BillingHelperMethods _HelperMethods;
        /// <summary>
        /// Local counterpart of each remote endpoint, used by the second lambda of every
        /// `ExecuteWithFallback` call and by `GetRecentInvoice` when offline.
        /// </summary>
        private readonly PosInvoicesController _invoicesController;
        private readonly POSConnectivityHelper _connectivityHelper;

        /// <summary>
        /// All four dependencies are stored as given, with no null checks, so a null argument only
        /// fails later, when a method first uses it.
        /// </summary>
        public PosShiftInvoiceService(
            HttpClientHelper httpClientHelper,
            BillingHelperMethods _HelperMethods,
            PosInvoicesController InvoicesController,
            POSConnectivityHelper connectivityHelper)
        {
            this.httpClientHelper = httpClientHelper;
            this._HelperMethods = _HelperMethods;
            _invoicesController = InvoicesController;
            _connectivityHelper = connectivityHelper;

        }


        /// <summary>
        /// Picks the source itself instead of using `ExecuteWithFallback`, so no label is passed
        /// and no shared list is updated with the result.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> GetRecentInvoice()
        {
            if (await _connectivityHelper.IsOnline())
                return await httpClientHelper.Get<InvoiceHeaderViewModel>($"api/PosInvoices", true);
            else
                return await _invoicesController.GetRecentInvoice();
        }

        /// <summary>
        /// The optional `userAuth` and `perms` are passed unchanged to both the query-string
        /// builder and the local controller, so both paths get the same authorisation input.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> CreateInvoice(InvoiceHeaderViewModel invoice, userAuth? userAuth = null, string? perms = null)
        {

            return await _HelperMethods.ExecuteWithFallback(
                async () =>
                {
                    var Params = _HelperMethods.BuildQueryParams(userAuth, perms);
                    // `StatusId` 1 posts to `api/PosInvoices`, and any other value, for example 3,
                    // posts to `CreatePerformaInvoice`; the trailing `?` lets `Params` be appended
                    // directly.
                    var url = invoice.StatusId == 1 ? $"api/PosInvoices?" : $"api/PosInvoices/CreatePerformaInvoice?";
                    var response = await httpClientHelper.Add<InvoiceHeaderViewModel, InvoiceHeaderViewModel>(url + Params, invoice, true);
                    return response;
                }
                ,
                 () =>
                 {
                     // Mirrors the status split of the remote branch, so the local path picks
                     // `NewInvoice` or `CreatePerformaInvoice` by the same `StatusId == 1` test.
                     var response = invoice.StatusId == 1 ? _invoicesController.NewInvoice(invoice, userAuth, perms) : _invoicesController.CreatePerformaInvoice(invoice, userAuth, perms);

                     return response;
                 },
                 "Creating Invoice Header",
                 async response =>
                 {
                     // The list update is given as the callback instead of being written inside
                     // the remote lambda, so `ExecuteWithFallback` decides which result reaches
                     // it.
                     await _HelperMethods.UpdateInvoicesLists(response.Clone());
                 }
                );

        }

        public async Task<InvoiceHeaderViewModel> AddCustomerToInvoice(InvoiceHeaderViewModel invoice)
        {

            return await _HelperMethods.ExecuteWithFallback(
               async () =>
               {
                   // The trailing `default` argument is passed explicitly here and in several
                   // other `Add`/`Update` calls, while calls such as the one in `CreateInvoice`
                   // leave it out.
                   var response = await httpClientHelper.Add<InvoiceHeaderViewModel, InvoiceHeaderViewModel>($"api/PosInvoices/AddCustomertoInvoice", invoice, true, default);
                   // The customer list is updated from the request's customer, not from the
                   // response, and this happens even when the server returns null.
                   if (invoice.PosCustomer != null)
                   {
                       await _HelperMethods.UpdateCustomers(invoice.PosCustomer);
                   }
                   // List updates sit inside the remote lambda, so a result from the local
                   // controller branch does not refresh the shared lists from this method.
                   if (response != null)
                   {
                       await _HelperMethods.UpdateInvoicesLists(response.Clone());

                   }
                   // A null server response becomes an empty view model, so callers of this method
                   // do not get null from the remote path.
                   return response ?? new InvoiceHeaderViewModel();
               }

                ,

               async () =>
               {
                   return await _invoicesController.AddCustomerToInvoice(invoice);
               },
               "Adding Customer"
               );

        }

        public async Task<InvoiceHeaderViewModel> AddorUpdateInvoiceReference(InvoiceHeaderViewModel invoice)
        {

            return await _HelperMethods.ExecuteWithFallback(
                 async () =>
                 {
                     var response = await httpClientHelper.Add<InvoiceHeaderViewModel, InvoiceHeaderViewModel>($"api/PosInvoices/AddorUpdateInvoiceReference", invoice, true, default);
                     if (response != null)
                     {
                         await _HelperMethods.UpdateInvoicesLists(response.Clone());

                     }
                     // Unlike `AddCustomerToInvoice`, a null response is returned as is, so
                     // callers may receive null here.
                     return response;
                 },

                async () =>
                {
                    return await _invoicesController.AddorUpdateInvoiceReference(invoice);
                },
                "Adding/Updating Invoice Reference"


                 );

        }
        public async Task<InvoiceHeaderViewModel> CallHoldedInvoice(string Code, userAuth? userAuth = null, string? perms = null)
        {

            // Recalls a held invoice by `Code`; the server answers with two invoices, the recalled
            // one and a new one.
            return await _HelperMethods.ExecuteWithFallback(
                async () =>
                {
                    var Params = _HelperMethods.BuildQueryParams(userAuth, perms);

                    // Uses the single-type `Update` overload with no body; the code and permission
                    // parameters travel only in the URL.
                    TwoInvoicesResponeDto NewInvoices = await httpClientHelper.Update<TwoInvoicesResponeDto>($"api/PosInvoices/CallHolded/{Code}?" + Params, true);
                    // The two invoices are checked and pushed separately, so either one can be
                    // absent without blocking the update of the other.
                    if (NewInvoices?.CalledInvoice != null)
                    {
                        await _HelperMethods.UpdateInvoicesLists(NewInvoices.CalledInvoice.Clone());

                    }
                    if (NewInvoices?.NewInvoice != null)
                    {
                        await _HelperMethods.UpdateInvoicesLists(NewInvoices.NewInvoice.Clone());

                    }
                    // The new invoice is what callers get back, not the recalled one; if the
                    // response or its `NewInvoice` is null, an empty view model is returned.
                    return NewInvoices?.NewInvoice ?? new InvoiceHeaderViewModel();
                },


                 async () =>
                 {
                     return await _invoicesController.CallHolded(Code, userAuth, perms);
                 },
                 "Calling Held Invoice"

               );
        }
        public async Task<InvoiceHeaderViewModel> GetInvoiceByCode(string InvoiceBarcode)
        {
            return await _HelperMethods.ExecuteWithFallback(
                async () =>
                {
                    // The barcode is put into the path without escaping, unlike the credentials in
                    // `CancelInvoice`.
                    return await httpClientHelper.Get<InvoiceHeaderViewModel>($"api/PosInvoices/InvoiceBarcode/{InvoiceBarcode}", true);
                }
                 ,

                async () =>
                {
                    return await _invoicesController.InvoiceBarcode(InvoiceBarcode);
                },
                "Getting Invoice By Code"

               );
        }

        public async Task<InvoiceHeaderViewModel> CreateReplacement(InvoiceHeaderViewModel invoice)
        {

            return await _HelperMethods.ExecuteWithFallback(
                     async () =>
                     {
                         // Posts to `api/PosInvoices/Replacement`; `AddReplacedPayment` sends an
                         // update to that same path with a different body type.
                         var response = await httpClientHelper.Add<InvoiceHeaderViewModel, InvoiceHeaderViewModel>($"api/PosInvoices/Replacement", invoice, true, default);
                         if (response != null)
                         {
                             await _HelperMethods.UpdateInvoicesLists(response.Clone());

                         }
                         // A null response is returned as is.
                         return response;
                     },


                    async () =>
                    {
                        return await _invoicesController.CreateReplacement(invoice);
                    },
                    "Adding Replacement"


                     );

        }

        /// <summary>
        /// `userAuth` is not optional here and is used directly when building the URL, so a null
        /// argument throws before any request is sent.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> CancelInvoice(InvoiceHeaderViewModel invoice, userAuth userAuth)
        {

            return await _HelperMethods.ExecuteWithFallback(
                async () =>
                {
                    // The username and password are each URI-escaped, and a null one becomes an
                    // empty string, so a name containing `&` or `=` cannot split the query string.
                    var response = await httpClientHelper.Update<InvoiceHeaderViewModel, InvoiceHeaderViewModel>($"api/PosInvoices/Cancel?UserName={Uri.EscapeDataString(userAuth.Username ?? string.Empty)}&Password={Uri.EscapeDataString(userAuth.Password ?? string.Empty)}", invoice, true, default);
                    if (response != null)
                    {
                        await _HelperMethods.UpdateInvoicesLists(response.Clone());

                    }
                    // A null response becomes an empty view model, matching
                    // `AddCustomerToInvoice`.
                    return response ?? new InvoiceHeaderViewModel();
                },


                async () =>
                {

                    return await _invoicesController.CancelInvoice(invoice, userAuth);
                },
                "Cancelling Invoice"


                );

        }

        public async Task<InvoiceHeaderViewModel> DiscountInvoice(InvoiceHeaderViewModel invoiceHeader, userAuth? userAuth = null, string? perms = null)
        {


            return await _HelperMethods.ExecuteWithFallback(
                 async () =>
                 {
                     // `BuildQueryParams` runs inside the remote lambda, so its result is only
                     // computed when that lambda is invoked.
                     var Params = _HelperMethods.BuildQueryParams(userAuth, perms);
                     return await httpClientHelper.Update<InvoiceHeaderViewModel, InvoiceHeaderViewModel>($"api/PosInvoices/ApplyDiscountToInvoice?" + Params, invoiceHeader, true);
                 },


                async () =>
                {

                    return await _invoicesController.ApplyDiscountToInvoice(invoiceHeader, userAuth, perms);
                },
                "Discounting Invoice",
                async response =>
                {

                    // The list update uses the callback form, like `CreateInvoice`, rather than
                    // updating inside the remote lambda.
                    await _HelperMethods.UpdateInvoicesLists(response.Clone());
                }

                );

        }

        /// <summary>
        /// `perms` defaults to a fixed permission text when the caller gives none, and the same
        /// text goes to both the remote query and the local controller.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> HoldInvoice(InvoiceHeaderViewModel invoice, userAuth userAuth, string perms = "Get hold receipt")
        {

            return await _HelperMethods.ExecuteWithFallback(
                async () =>
                {
                    var Params = _HelperMethods.BuildQueryParams(userAuth, perms);
                    var response = await httpClientHelper.Update<InvoiceHeaderViewModel, InvoiceHeaderViewModel>($"api/PosInvoices/Hold?" + Params, invoice, true, default);
                    // A null response skips the list update and is then returned as null.
                    if (response != null) await _HelperMethods.UpdateInvoicesLists(response.Clone());
                    return response;

                },


                async () =>
                {

                    return await _invoicesController.HoldInvoice(invoice, userAuth, perms);
                },
                "Discounting Invoice"


                );

        }

        /// <summary>
        /// Works on a single invoice line, not a header, so its result goes to the shared
        /// invoice-details list instead of the invoices list.
        /// </summary>
        public async Task<InvoiceDetailViewModel> CreateDetail(InvoiceDetailViewModel invoiceDetail, userAuth? userAuth = null, string? perms = null)
        {

            return await _HelperMethods.ExecuteWithFallback(
                 async () =>
                 {
                     var Params = _HelperMethods.BuildQueryParams(userAuth, perms);
                     return await httpClientHelper.Add<InvoiceDetailViewModel, InvoiceDetailViewModel>($"api/PosInvoices/AddDetail?" + Params, invoiceDetail, true, default);
                 },


                () =>
                {
                    // This local lambda returns the controller's task directly instead of awaiting
                    // it, like the local branches of `CreateInvoice` and `AddPayment`.
                    return _invoicesController.AddDetail(invoiceDetail, userAuth, perms);

                },
                "Adding Invoice Detail",
                async response =>
                {

                    // The detail list is refreshed through the callback with a clone of whichever
                    // result `ExecuteWithFallback` passes in.
                    await _HelperMethods.UpdateInvoiceDetails(response.Clone());
                }
                );
        }
        public async Task<InvoiceDetailViewModel> UpdateDetail(InvoiceDetailViewModel invoiceDetail, userAuth? userAuth = null, string? perms = null)
        {

            return await _HelperMethods.ExecuteWithFallback(
                async () =>
                {
                    var Params = _HelperMethods.BuildQueryParams(userAuth, perms);
                    // Uses the two-type `Update` overload without the trailing `default` argument.
                    return await httpClientHelper.Update<InvoiceDetailViewModel, InvoiceDetailViewModel>($"api/PosInvoices/UpdateDetail?" + Params, invoiceDetail, true);
                },


                async () =>
                {
                    return await _invoicesController.UpdateDetail(invoiceDetail, userAuth, perms);
                },
                "Updating Invoice Detail",
                async response =>
                {
                    await _HelperMethods.UpdateInvoiceDetails(response.Clone());
                }
                );
        }

        /// <summary>
        /// The result of `ExecuteWithFallback` is awaited but discarded, so callers learn of the
        /// void only through the detail-list update in the callback.
        /// </summary>
        public async Task VoidDetail(InvoiceDetailViewModel invoiceDetail, userAuth userAuth, string perms = "Void")
        {

            await _HelperMethods.ExecuteWithFallback(
                async () =>
                {
                    // `perms` defaults to `"Void"`, and that text is placed into the query
                    // parameters together with `userAuth`.
                    var Params = _HelperMethods.BuildQueryParams(userAuth, perms); return await httpClientHelper.Update<InvoiceDetailViewModel, InvoiceDetailViewModel>($"api/PosInvoices/VoidDetail?" + Params, invoiceDetail, true, default);
                },


                async () =>
                {

                    return await _invoicesController.VoidDetail(invoiceDetail, userAuth, perms);
                },
                "Voiding Invoice Detail",
                async response =>
                {
                    await _HelperMethods.UpdateInvoiceDetails(response.Clone());
                }
                );

        }
        /// <summary>
        /// Despite the parameter name, this takes a payment view, and its result refreshes the
        /// shared payments list.
        /// </summary>
        public async Task<InvoicePaymentView> AddPayment(InvoicePaymentView invoiceDetail)
        {

            return await _HelperMethods.ExecuteWithFallback(
                async () =>
                {
                    return await httpClientHelper.Add<InvoicePaymentView, InvoicePaymentView>($"api/PosInvoices/AddPayment", invoiceDetail, true, default);
                    
                },


                () =>
                {

                    return _invoicesController.AddPayment(invoiceDetail);
                },
                "Adding Payment",
                async response =>
                {
                    // The payment list update goes through the callback, like `CreateDetail` and
                    // `UpdateDetail`.
                    await _HelperMethods.UpdateInvoicePayments(response.Clone());
                }
                );

        }

        /// <summary>
        /// Needs no remote call for the list part: the invoice is stored locally first, and only
        /// the optional stock report depends on connectivity.
        /// </summary>
        public async Task AddInvoiceToList(InvoiceHeaderViewModel InvoiceHeaderView, bool IsStockAutoUpdate = false)
        {
            // The invoice is added to `Invoices` directly and then also passed to
            // `UpdateInvoicesLists`, each time as a separate `Clone()` call.
            _HelperMethods.Invoices.Add(InvoiceHeaderView.Clone());
            await _HelperMethods.UpdateInvoicesLists(InvoiceHeaderView.Clone());
            // The stock report runs only when `IsStockAutoUpdate` is true and the connectivity
            // check passes; the `&&` means `IsOnline` is not even called when the flag is false.
            if (IsStockAutoUpdate && await _connectivityHelper.IsOnline())
                switch (InvoiceHeaderView.StatusId)
                {
                    // `StatusId` 2 and 8 share the sold-details endpoint and 6 uses the
                    // return-details endpoint; any other status, for example 1, sends nothing.
                    case 2:
                    // Only the barcode is posted, as the body, and a null barcode is sent as an
                    // empty string.
                    case 8: await httpClientHelper.Add<object, string>($"api/PosLiveStockUpdae/AddStockSoldDetails", InvoiceHeaderView.Barcode ?? string.Empty, true); break;
                    case 6: await httpClientHelper.Add<object, string>($"api/PosLiveStockUpdae/AddStockReturnDetails", InvoiceHeaderView.Barcode ?? string.Empty, true); break;

                }

        }

        /// <summary>
        /// Sends a replacement request and gets back a returned-payment view, which is turned into
        /// a payment entry for the shared payments list.
        /// </summary>
        public async Task<InvoicereturnedpaymentView> AddReplacedPayment(ReplacementReqView ReqDetail, userAuth? userAuth = null, string? perms = null)
        {

            return await _HelperMethods.ExecuteWithFallback(
                 async () =>
                 {
                     var Params = _HelperMethods.BuildQueryParams(userAuth, perms);
                     // Uses an `Update` with different response and request types,
                     // `InvoicereturnedpaymentView` and `ReplacementReqView`, on the same
                     // `Replacement` path that `CreateReplacement` posts to.
                     var response = await httpClientHelper.Update<InvoicereturnedpaymentView, ReplacementReqView>($"api/PosInvoices/Replacement?" + Params, ReqDetail, true);

                     // A response with `InvoiceHeaderId` 0 is still returned to the caller but is
                     // not added to the payments list; for example, header id 0 skips the block,
                     // while 42 adds a payment row.
                     if (response is not null && response.InvoiceHeaderId != 0)
                     {
                         // Copies the fields of the returned-payment view one by one into an
                         // `InvoicePaymentView`, because `UpdateInvoicePayments` takes that type.
                         var temp = new InvoicePaymentView()
                         {
                             Id = response.Id,
                             InvoiceHeaderId = response.InvoiceHeaderId,
                             PaymentTypeId = response.PaymentTypeId,
                             PaymentTypeName = response.PaymentTypeName,
                             Amount = response.Amount,
                             Rate = response.Rate,
                             CurrencyId = response.CurrencyId,
                             CurrencyName = response.CurrencyName,
                             ReturnInvoiceBarcode = response.ReturnInvoiceBarcode,


                         };
                         await _HelperMethods.UpdateInvoicePayments(temp.Clone());
                     }
                     // A null response becomes an empty returned-payment view instead of null.
                     return response ?? new InvoicereturnedpaymentView();
                 }

                 ,



                async () =>
                {
                    // The local path calls the controller's credit-note payment method, which has
                    // a different name from the remote endpoint.
                    return await _invoicesController.AddCreditNotePayment(ReqDetail, userAuth, perms);

                },
                "Adding Replaced Payment"



                );

        }

        /// <summary>
        /// The result is discarded, so the only visible effect for callers is the payments-list
        /// update done in the callback.
        /// </summary>
        public async Task Refund(InvoicePaymentView invoiceDetail)
        {

            await _HelperMethods.ExecuteWithFallback(
                async () =>
                {

                    return await httpClientHelper.Update<InvoicePaymentView, InvoicePaymentView>($"api/PosInvoices/ConfirmRefund", invoiceDetail, true, default);
                },


                async () =>
                {

                    // The local branch calls `AddPayment` on the controller, not a refund-specific
                    // method.
                    return await _invoicesController.AddPayment(invoiceDetail);
                },
                "Confirm Refund",
                async response =>
                {
                    await _HelperMethods.UpdateInvoicePayments(response.Clone());
                });


        }

        public async Task<InvoiceHeaderViewModel> GetInvoiceByGuid(string Guid)
        {

            return await _HelperMethods.ExecuteWithFallback(
                 async () =>
                 {

                     // The identifier is put into the path as given, without escaping.
                     return await httpClientHelper.Get<InvoiceHeaderViewModel>($"api/PosInvoices/InvoiceGuid/{Guid}", true);
                 },


                async () =>
                {

                    return await _invoicesController.InvoiceGuid(Guid);
                },
                "Confirm Refund"

                );

        }

        /// <summary>
        /// Has a real remote path only; the local branch never contacts the controller and always
        /// reports failure.
        /// </summary>
        public async Task<WhatsAppSessionApiResponseView> SendInvoiceViaWhatsApp(string invoiceBarcode, int customerId)
        {
            return await _HelperMethods.ExecuteWithFallback(
                async () =>
                {
                    var url = $"api/WhatsAppSession/SendInvoiceToCustomer";
                    // The request carries just the barcode and customer id; the server is left to
                    // look up the invoice and the customer's number.
                    WhatsAppMessageRequestView request = new WhatsAppMessageRequestView() { InvoiceBarcode = invoiceBarcode, CustomerId = customerId };
                    return await httpClientHelper.Add<WhatsAppSessionApiResponseView, WhatsAppMessageRequestView>(url, request, true, default);
                },


                () =>
                {


                    // This builds a reply with `success` set to false and a fixed message, so when
                    // this branch runs the caller gets a normal response object, not an exception.
                    var response = new WhatsAppSessionApiResponseView()
                    {
                        success = false,
                        message = "Sending invoice on WhatsApp while being offline is not permitted."
                    };

                    // Wraps the ready-made response in a completed task, because this lambda is
                    // not `async` but must return a task.
                    return Task.FromResult(response);

                },
                "Send Invoice via WhatsApp"

               );
        }
    }
}
