/*
 * Manages point-of-sale invoices kept in a local SQLite database reached through a context
 * factory. It creates sale, pro-forma and replacement invoices, edits and voids lines, takes
 * payments, holds, recalls, cancels, discounts and refunds. Most public methods open their own
 * short-lived context, check store policies and user permissions through BillingHelperMethods,
 * change entities and save, and line changes then recompute header totals in a separate context.
 * Every new invoice passes through CreateInvoice, which saves once to get the database Id and
 * again to store a barcode built from shift, user, Id and status. Links between invoices are plain
 * strings: CalledInvoiceGuid ties a new invoice to the one it came from, and a payment's
 * ReturnInvoiceBarcode holds a credit note's InvoiceGuid.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.Enums;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Services.BillingServices;

namespace GaldaTra.Common.Services.POSServices
{
    /// <summary>
    /// Stateless apart from its injected services, so each call works on whatever the database
    /// holds at that moment rather than on cached invoices.
    /// </summary>
    public class PosInvoicesController
    {
        /// <summary>
        /// Factory rather than a single context: each method creates and disposes its own context,
        /// so entities returned from one method are no longer tracked by the context of another.
        /// </summary>
        private readonly ISqliteWasmDbContextFactory<POSDbContext> _pOSDbContext;
        /// <summary>
        /// Supplies claims lookup, permission checks, paid and pending checks, active shift data,
        /// invoice numbering and digit helpers used throughout.
        /// </summary>
        private readonly BillingHelperMethods _helperMethods;
        /// <summary>
        /// Read only in PayInvoice, for the company's decimal places used when rounding totals.
        /// </summary>
        private readonly BillingCompanyService _companyService;
        /// <summary>
        /// Target barcode length that CreateInvoice pads towards with Id digits and random digits.
        /// </summary>
        private int BarcodeLength { get; set; } = 16;
        public PosInvoicesController(ISqliteWasmDbContextFactory<POSDbContext> POSDbContext, BillingHelperMethods helperMethods, BillingCompanyService companyService)
        {
            _pOSDbContext = POSDbContext;
            _helperMethods = helperMethods;
            _companyService = companyService;
        }
        /// <summary>
        /// Returns the current user's Pending invoice with payments, lines, delivery data, points
        /// distribution and customer, or null when there is none or an error is logged. The user
        /// filter runs in memory after ToListAsync, so every invoice and its related rows are
        /// loaded before FirstOrDefault picks one.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> GetRecentInvoice()
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                // Only the user id from the claims tuple is used here; the shift id is ignored.
                var (ShiftId, userId) = await _helperMethods.GetShiftIdAndUserIdFromClaimsAsync();
                var invoice = (await dbContext.Invoices
                    .Include(v => v.InvoicePayments)
                    .Include(v => v.InvoiceDetails)
                    .Include(v => v.InvoiceDeliveryDetail)
                    .Include(i => i.PtsDistribution)
                    .Include(i => i.PosCustomer).ToListAsync())
                    .FirstOrDefault(u => u.UserId == userId && u.StatusId == (byte)InvoiceStatusesEnum.Pending);
                return invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(GetRecentInvoice), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                return null;
            }
        }

        /// <summary>
        /// Looks up a paid invoice by barcode for a return and rejects it unless it can still be
        /// returned. Unlike GetRecentInvoice, errors are logged and rethrown so the caller sees the
        /// message.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> InvoiceBarcode(string InvoiceBarcode)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                var Invoice = await dbContext.Invoices
                    .Include(v => v.InvoicePayments)
                    .Include(v => v.InvoiceDetails)
                    .Include(v => v.InvoiceDeliveryDetail)
                    .Include(i => i.PtsDistribution)
                    .Include(i => i.PosCustomer)
                    .Where(v => v.Barcode.Equals(InvoiceBarcode)).FirstOrDefaultAsync();
                // Three checks in order: the barcode must match an invoice, that invoice must be
                // Paid, and no Replacement invoice may already point at it.
                if (Invoice == null)
                    throw new Exception("No Invoice with Matching Barcode Found");
                // The message uses InvoiceStatuses.GetStatusName so a held or cancelled invoice is
                // reported by its status name.
                if (Invoice.StatusId != (byte)InvoiceStatusesEnum.Paid)
                    throw new ApplicationException($"The Invoice is Not Valid - {InvoiceStatuses.GetStatusName(Invoice.StatusId)} Invoice");
                // Contains, not equality, is used on CalledInvoiceGuid, so a Replacement whose
                // called value includes this guid anywhere in the string counts as already called.
                if (await dbContext.Invoices.AnyAsync(v => !string.IsNullOrEmpty(v.CalledInvoiceGuid) && v.CalledInvoiceGuid.Contains(Invoice.InvoiceGuid) && v.StatusId == (byte)InvoiceStatusesEnum.Replacement))
                    throw new ApplicationException("Invoice Has Already Been Called For Return");
                return Invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(InvoiceBarcode), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }
        /// <summary>
        /// Thin wrapper over GetInvoiceByGuid. Because that helper returns null both on no match
        /// and on a caught error, both cases surface here as the same not-found exception.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> InvoiceGuid(string Guid)
        {
            try
            {
                var Invoice = await GetInvoiceByGuid(Guid);
                if (Invoice == null)
                    throw new Exception("Requested Invoice is Not Found");
                return Invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(InvoiceGuid), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }

        /// <summary>
        /// Starts a new Pending sale for the user in the claims. Callers may pass a partly filled
        /// invoice, but status, code and payments are reset before CreateInvoice fills the rest.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> NewInvoice(InvoiceHeaderViewModel invoice, userAuth userAuth = null, string perms = null)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                // The permission check runs only when perms is given, and here it is called
                // without a user id, unlike UpdateDetail and HoldInvoice.
                if (!perms.IsNullOrEmpty())
                    if (!await _helperMethods.CheckUserPerms(perms ?? string.Empty))
                        throw new Exception("User Doesn't Have Permission!");
                // A recalled invoice may be reopened only once; any invoice already carrying the
                // same CalledInvoiceGuid blocks this one.
                if (!invoice.CalledInvoiceGuid.IsNullOrEmpty() && await InvoiceHasBeenCalled(invoice.CalledInvoiceGuid))
                    throw new Exception("Invoice Has Been Called Already");
                invoice.StatusId = (byte)InvoiceStatusesEnum.Pending;
                invoice.InvoiceCode = string.Empty;
                // Payments are dropped so a copied invoice starts unpaid; the null-conditional
                // keeps a null collection from throwing.
                invoice.InvoicePayments?.Clear();
                var (ShiftId, userId) = await _helperMethods.GetShiftIdAndUserIdFromClaimsAsync();
                // CreateInvoice also refuses when the user already has a Pending invoice in the
                // active shift.
                invoice = await CreateInvoice(dbContext, invoice, userId);
                return invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(NewInvoice), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }

        /// <summary>
        /// Adds one line to an invoice and refreshes the header totals. Any failure, including a
        /// permission or price rejection, is logged and returned as null rather than thrown, and
        /// null is also returned for an already paid invoice.
        /// </summary>
        public async Task<InvoiceDetailViewModel> AddDetail(InvoiceDetailViewModel invoiceDetail, userAuth userAuth = null, string perms = null)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                if (!perms.IsNullOrEmpty())
                    if (!await _helperMethods.CheckUserPerms(perms ?? string.Empty))
                        throw new Exception("User Doesn't Have Permission!");
                // Zero is allowed; only negative prices are rejected.
                if (invoiceDetail.Price < 0)
                    throw new Exception("Price can't be less than zero");
                if (await _helperMethods.IsInvoicePaid(invoiceDetail.InvoiceHeaderId))
                    return null;
                // UpdatedOffline marks rows changed locally; every write path in this class sets
                // it.
                invoiceDetail.UpdatedOffline = true;
                var Result = await dbContext.InvoiceDetails.AddAsync(invoiceDetail);
                // The line must be saved before UpdateinvoiceHeaderSummary runs, because that
                // method reads the details through a new context and would not see an unsaved
                // line.
                await dbContext.SaveChangesAsync();
                await UpdateinvoiceHeaderSummary(invoiceDetail.InvoiceHeaderId);
                return Result.Entity;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(AddDetail), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                return null;
            }
        }
        /// <summary>
        /// Edits an existing line's quantity, tax, amount and price and refreshes header totals;
        /// other line fields such as discount or voided state are left as stored. Errors are logged
        /// and returned as null.
        /// </summary>
        public async Task<InvoiceDetailViewModel> UpdateDetail(InvoiceDetailViewModel invoiceDetail, userAuth userAuth = null, string perms = null)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                var (ShiftId, userId) = await _helperMethods.GetShiftIdAndUserIdFromClaimsAsync();
                // The permission check here passes the user id taken from the claims.
                if (!string.IsNullOrEmpty(perms))
                    if (!await _helperMethods.CheckUserPerms(perms, userId))
                        throw new Exception("User Doesn't Have Permission!");
                {
                    // Paid invoices are rejected with an exception, which the catch turns into a
                    // null result.
                    if (await dbContext.Invoices.AnyAsync(i => i.Id == invoiceDetail.InvoiceHeaderId && i.StatusId == (byte)InvoiceStatusesEnum.Paid))
                        throw new Exception("Invoice is Paid Already! Please Double Check the Invoice");
                    // FindAsync looks the line up by primary key, so invoiceDetail.Id must be a
                    // saved line's Id.
                    var LineEdit = await dbContext.InvoiceDetails.FindAsync(invoiceDetail.Id);
                    if (LineEdit == null)
                        throw new Exception("Invoice Detail Couldn't be Updated Successfully");
                    LineEdit.Quantity = invoiceDetail.Quantity;
                    LineEdit.Tax = invoiceDetail.Tax;
                    LineEdit.Amount = invoiceDetail.Amount;
                    LineEdit.Price = invoiceDetail.Price;
                    LineEdit.UpdatedOffline = true;
                    await dbContext.SaveChangesAsync();
                    await UpdateinvoiceHeaderSummary(invoiceDetail.InvoiceHeaderId);
                    // Returns the tracked entity with the copied values, not the object passed in.
                    return LineEdit;
                }
                return invoiceDetail;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(UpdateDetail), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                return null;
            }
        }
        /// <summary>
        /// Records a payment line and, for ordinary payments, caps it at the amount still due and
        /// tries to mark the invoice paid. Credit-note payments, recognised by a non-null
        /// ReturnInvoiceBarcode, are saved at their full amount and do not trigger PayInvoice here.
        /// </summary>
        public async Task<InvoicePaymentView> AddPayment(InvoicePaymentView line)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                // Returns null for an already paid invoice; callers such as AddCreditNotePayment
                // read null as that case.
                if (await _helperMethods.IsInvoicePaid(line.InvoiceHeaderId))
                    return null;
                if (line.ReturnInvoiceBarcode == null)
                {
                    var invoice = await dbContext.Invoices.Include(v => v.InvoiceDetails).Include(v => v.InvoicePayments)
                        .FirstOrDefaultAsync(v => v.Id == line.InvoiceHeaderId);
                    if (invoice == null)
                        throw new Exception("Invoice not Found");
                    // Due amount is the total of non-voided lines including tax minus payments
                    // converted by their rate, where a null rate counts as 1.
                    var invoiceAmount = invoice.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Amount + v.Tax);
                    var invoicePaid = invoice.InvoicePayments == null ? 0 : invoice.InvoicePayments.Sum(v => v.Amount * (v.Rate ?? 1));
                    var DueAmount = invoiceAmount - invoicePaid;
                    if (line.CurrencyId != null)
                    {
                        DueAmount = DueAmount / (line.Rate ?? 1);
                    }
                    var PaymentAmount = line.Amount;
                    // Continuing the example, a payment of 40 is stored as 32.5 and the remaining
                    // 7.5 goes to ExtraAmount as change; a payment below the due amount keeps
                    // ExtraAmount at 0.
                    line.Amount = PaymentAmount > DueAmount ? DueAmount : PaymentAmount;
                    line.ExtraAmount = PaymentAmount - line.Amount;
                }
                line.UpdatedOffline = true;
                var CreatedLine = await dbContext.InvoicePayments.AddAsync(line);
                await dbContext.SaveChangesAsync();
                // PayInvoice runs in its own context after this save, so it sees the new payment
                // when deciding whether the invoice is fully paid.
                if (line.ReturnInvoiceBarcode == null && line.ReturnInvoiceBarcode == null)
                    await PayInvoice(line.InvoiceHeaderId);
                return CreatedLine.Entity;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(AddPayment), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                return null;
            }
        }
        /// <summary>
        /// Puts an invoice on hold so it can later be reopened by CallHolded. Requires the active
        /// HoldingSale policy and, by default, the hold permission.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> HoldInvoice(InvoiceHeaderViewModel invoice, userAuth userAuth, string perms = "Get hold receipt")
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                // Policies are read from the local PosProfilePolicies table; an inactive or
                // missing policy row blocks the action.
                if (!dbContext.PosProfilePolicies.Any(policy => policy.PolicyId == (int)PosProfilePoliciesEnum.HoldingSale && policy.IsActive == true))
                    throw new Exception("Can't perform Hold Action");
                if (!perms.IsNullOrEmpty())
                    if (!await _helperMethods.CheckUserPerms(perms ?? string.Empty, int.TryParse(userAuth?.Username, out var authorizedBy) ? authorizedBy : null))
                        throw new Exception("User Doesn't Have Permission!");
                var InvoiceToUpdate = await dbContext.Invoices.FirstOrDefaultAsync(p => p.Id == invoice.Id);
                if (InvoiceToUpdate == null)
                    throw new Exception("Invoice Couldn't be Holded Successfully");
                InvoiceToUpdate.StatusId = (byte)InvoiceStatusesEnum.Hold;
                // The barcode's last character is replaced by the new status value, so the same
                // barcode prefix now identifies a held invoice. Example: a barcode ending in the
                // Pending status digit ends in the Hold status value instead; a two-digit status
                // would make it one character longer.
                InvoiceToUpdate.Barcode = (InvoiceToUpdate.Barcode?.Remove(InvoiceToUpdate.Barcode.Length - 1) ?? string.Empty) + InvoiceToUpdate.StatusId.ToString();
                InvoiceToUpdate.UpdatedOffline = true;
                await dbContext.SaveChangesAsync();
                return InvoiceToUpdate;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(HoldInvoice), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }
        /// <summary>
        /// Cancels an invoice when the CancelationOfInvoice policy is active, marking it Canceled
        /// and rewriting the barcode's status character.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> CancelInvoice(InvoiceHeaderViewModel invoice, userAuth userAuth)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                if (!dbContext.PosProfilePolicies.Any(policy => policy.PolicyId == (int)PosProfilePoliciesEnum.CancelationOfInvoice && policy.IsActive == true))
                    throw new Exception("Can't Perform Cancel Action");
                // FindAsync loads only the header, so InvoicePayments is whatever the context has
                // loaded for it, which affects the paid check below.
                var Invoice = await dbContext.Invoices.FindAsync(invoice.Id);
                if (Invoice == null)
                    throw new Exception("Invoice Couldn't be Cancelled Successfully");
                // A Paid invoice with payments is returned unchanged unless at least one payment
                // is a credit note carrying a return barcode; such an invoice can still be
                // cancelled. Unpaid invoices are always cancelled.
                if (Invoice.StatusId == (byte)InvoiceStatusesEnum.Paid && !Invoice.InvoicePayments.IsNullOrEmpty() &&
                    !Invoice.InvoicePayments.Where(i => i.PaymentTypeName == "Credit Note" && i.ReturnInvoiceBarcode != null).Any())
                {
                    return Invoice;
                }
                Invoice.StatusId = (byte)InvoiceStatusesEnum.Canceled;
                Invoice.Barcode = (Invoice.Barcode?.Remove(Invoice.Barcode.Length - 1) ?? string.Empty) + Invoice.StatusId.ToString();
                Invoice.UpdatedOffline = true;
                await dbContext.SaveChangesAsync();
                return Invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(CancelInvoice), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }
        /// <summary>
        /// Writes client-calculated discount values onto the stored lines and header. Totals are
        /// copied from the request as given, not recomputed by GetinvoiceHeaderSummary.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> ApplyDiscountToInvoice(InvoiceHeaderViewModel invoiceHeader, userAuth userAuth = null, string perms = null)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                var Invoice = await dbContext.Invoices.Include(v => v.InvoiceDetails)
                    .Include(v => v.InvoicePayments).FirstOrDefaultAsync(v => v.Id == invoiceHeader.Id);
                if (Invoice == null)
                    throw new Exception("Invoice Coudn't Be Found! Please Try Again");
                if (!perms.IsNullOrEmpty())
                    if (!await _helperMethods.CheckUserPerms(perms ?? string.Empty, int.TryParse(userAuth?.Username, out var authorizedBy) ? authorizedBy : null))
                        throw new Exception("User Doesn't Have Permission!");
                // Discounts are refused on paid invoices; any other status is accepted.
                if (Invoice.StatusId == (byte)InvoiceStatusesEnum.Paid)
                    throw new Exception("Invoice is Paid Already! Please Double Check the Invoice");
                if (!Invoice.InvoiceDetails.IsNullOrEmpty())
                    foreach (var DiscountedInvoiceDetail in invoiceHeader.InvoiceDetails)
                    {
                        // First throws when a request line's Id is not on the stored invoice,
                        // which aborts the whole discount before anything is saved.
                        var InvoiceDetail = Invoice.InvoiceDetails.First(v => v.Id == DiscountedInvoiceDetail.Id);
                        InvoiceDetail.Tax = DiscountedInvoiceDetail.Tax;
                        InvoiceDetail.Price = DiscountedInvoiceDetail.Price;
                        InvoiceDetail.Amount = DiscountedInvoiceDetail.Amount;
                        InvoiceDetail.DiscountAmount = DiscountedInvoiceDetail.DiscountAmount;
                        InvoiceDetail.IsDiscountByPercent = DiscountedInvoiceDetail.IsDiscountByPercent;
                    }
                // GrandTotal, TaxAmount and TaxInclusiveDiscountAmt are trusted from the caller
                // and must match the discounted lines for later payment checks to agree.
                Invoice.GrandTotal = invoiceHeader.GrandTotal;
                Invoice.TaxAmount = invoiceHeader.TaxAmount;
                Invoice.TaxInclusiveDiscountAmt = invoiceHeader.TaxInclusiveDiscountAmt;
                Invoice.UpdatedOffline = true;
                await dbContext.SaveChangesAsync();
                return Invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(ApplyDiscountToInvoice), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }

        /// <summary>
        /// Updates comment and reference on a Pending invoice found by barcode. Returns null when
        /// no Pending invoice has that barcode, so held, paid or cancelled invoices are left
        /// untouched.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> AddorUpdateInvoiceReference(InvoiceHeaderViewModel invoice)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                var Invoice = await dbContext.Invoices.FirstOrDefaultAsync(v => v.Barcode != null &&
                v.Barcode.Equals(invoice.Barcode) && v.StatusId == (byte)InvoiceStatusesEnum.Pending);
                if (Invoice == null)
                    return null;
                Invoice.Comment = invoice.Comment;
                Invoice.Reference = invoice.Reference;
                Invoice.UpdatedOffline = true;
                await dbContext.SaveChangesAsync();
                return Invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(AddorUpdateInvoiceReference), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }

        /// <summary>
        /// Voids one line when the VoidInvoice policy is active and the user, or the authoriser
        /// named in userAuth, has the Void permission. The line stays in the table with IsVoided
        /// set, and all totals skip voided lines.
        /// </summary>
        public async Task<InvoiceDetailViewModel> VoidDetail(InvoiceDetailViewModel invoiceDetail, userAuth userAuth, string perms = "Void")
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                if (!dbContext.PosProfilePolicies.Any(policy => policy.PolicyId == (int)PosProfilePoliciesEnum.VoidInvoice && policy.IsActive == true))
                    throw new Exception("Can't peform Void Action");
                if (!perms.IsNullOrEmpty())
                    if (!await _helperMethods.CheckUserPerms(perms ?? string.Empty, int.TryParse(userAuth?.Username, out var authorizedBy) ? authorizedBy : null))
                        throw new Exception("User Doesn't Have Permission!");
                var LineEdit = await dbContext.InvoiceDetails.FindAsync(invoiceDetail.Id);
                if (LineEdit == null)
                    throw new Exception("Invoice Detail Couldn't be Voided Successfully");
                // The paid check uses the header id of the stored line, not the one sent by the
                // caller.
                if (await _helperMethods.IsInvoicePaid(LineEdit.InvoiceHeaderId))
                    return null;
                LineEdit.IsVoided = true;
                LineEdit.UpdatedOffline = true;
                await dbContext.SaveChangesAsync();
                // Header totals are recomputed after the void is saved so the voided line drops
                // out of GrandTotal and TaxAmount.
                await UpdateinvoiceHeaderSummary(LineEdit.InvoiceHeaderId);
                return LineEdit;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(VoidDetail), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }

        #region Aiming Features
        /// <summary>
        /// Attaches a customer to an invoice by setting only PosCustomerId and returns the invoice
        /// with its related data loaded before the change.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> AddCustomerToInvoice(InvoiceHeaderViewModel invoice)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                var ExistingInvoice = await dbContext.Invoices.Include(v => v.InvoicePayments)
                    .Include(v => v.InvoiceDetails)
                    .Include(v => v.InvoiceDeliveryDetail)
                    .Include(i => i.PtsDistribution)
                    .Include(i => i.PosCustomer).FirstOrDefaultAsync(u => u.Id == invoice.Id);
                if (ExistingInvoice == null)
                    throw new Exception("The Invoice Couldn't be Found");
                ExistingInvoice.PosCustomerId = invoice.PosCustomerId;
                ExistingInvoice.UpdatedOffline = true;
                await dbContext.SaveChangesAsync();
                return ExistingInvoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(AddCustomerToInvoice), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }
        /// <summary>
        /// Turns a Replacement invoice, used as a credit note, into a payment on another invoice.
        /// The credit note is found by barcode and must not already appear as a return barcode on
        /// any non-cancelled invoice's payments.
        /// </summary>
        public async Task<InvoicereturnedpaymentView> AddCreditNotePayment(ReplacementReqView ReqDetail, userAuth userAuth = null, string perms = null)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                if (!dbContext.PosProfilePolicies.Any(policy => policy.PolicyId == (int)PosProfilePoliciesEnum.Replacement && policy.IsActive == true))
                    throw new Exception("Can't Perform Replacement Action");
                var Invoice = await dbContext.Invoices.Include(v => v.InvoicePayments)
                    .Include(v => v.InvoiceDetails)
                    .Include(v => v.InvoiceDeliveryDetail)
                    .Include(i => i.PtsDistribution)
                    .Include(i => i.PosCustomer).Where(v => v.Barcode.Equals(ReqDetail.Barcode) && v.StatusId == (byte)InvoiceStatusesEnum.Replacement).FirstOrDefaultAsync();
                if (Invoice == null)
                    throw new Exception("Credit Note Doesn't Exists");
                // A credit note counts as used if a payment refers to it by barcode or by guid,
                // since both forms may be stored in ReturnInvoiceBarcode.
                if (await dbContext.Invoices.AnyAsync(v => v.StatusId != (byte)InvoiceStatusesEnum.Canceled && v.InvoicePayments != null && v.InvoicePayments.Any(p => p.ReturnInvoiceBarcode == ReqDetail.Barcode || p.ReturnInvoiceBarcode == Invoice.InvoiceGuid)))
                    throw new Exception("Credit note is already used");
                // The credit value is the credit note's non-voided line amounts plus tax, and the
                // payment links back by the credit note's InvoiceGuid.
                var payment = new InvoicePaymentView()
                {
                    InvoiceHeaderId = ReqDetail.Id,
                    ReturnInvoiceBarcode = Invoice.InvoiceGuid,
                    PaymentTypeId = (byte)SoldaRa.Shared.Enums.PaymentTypes.CreditNote,
                    Amount = Invoice.InvoiceDetails.Where(x => !x.IsVoided).Sum(x => x.Amount + x.Tax)
                };
                // With Id 0 there is no target invoice, so the payment is only built and returned
                // without being saved.
                if (ReqDetail.Id != 0)
                {
                    // Because ReturnInvoiceBarcode is set, AddPayment saves the full credit value
                    // without capping it to the due amount and without calling PayInvoice;
                    // settling and refunding happen later in ConfirmRefund.
                    var result = await AddPayment(payment);
                    // AddPayment returns null both for a paid invoice and for a caught error, and
                    // both are reported here as already paid.
                    if (result == null)
                        throw new Exception("Invoice is Already Paid");
                    payment = result;
                }
                payment.PaymentTypeName = "Credit Note";
                // The returned view adds the credit note's old barcode and customer so the caller
                // can show which credit note was applied.
                var creditnote = new InvoicereturnedpaymentView()
                {
                    Id = payment.Id,
                    InvoiceHeaderId = payment.InvoiceHeaderId,
                    PaymentTypeId = payment.PaymentTypeId,
                    PaymentTypeName = payment.PaymentTypeName,
                    Amount = payment.Amount,
                    Rate = payment.Rate,
                    CurrencyId = payment.CurrencyId,
                    CurrencyName = payment.CurrencyName,
                    ReturnInvoiceBarcode = payment.ReturnInvoiceBarcode,
                    OldBarcode = ReqDetail.Barcode,
                    PosCustomer = Invoice.PosCustomer
                };
                return creditnote;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole("Replcaement", nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }

        /// <summary>
        /// Creates a Replacement invoice, which serves as a credit note, from a copy of a paid
        /// invoice's lines. Skips the pending-invoice check so a cashier can create one while a
        /// sale is open.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> CreateReplacement(InvoiceHeaderViewModel invoice)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                var (ShiftId, userId) = await _helperMethods.GetShiftIdAndUserIdFromClaimsAsync();
                // Line ids and header ids are zeroed so the copied lines are inserted as new rows
                // under the new invoice rather than matched to the original's rows.
                foreach (var item in invoice.InvoiceDetails)
                {
                    item.Id = 0;
                    item.InvoiceHeaderId = 0;
                }
                // The invoice being replaced must be paid, checked by its guid.
                if (!string.IsNullOrEmpty(invoice.CalledInvoiceGuid) && !await _helperMethods.IsInvoicePaid(null, invoice.CalledInvoiceGuid))
                    throw new Exception("The invoice called for replacement is not paid");
                // Each invoice may be replaced only once; an existing CalledInvoiceGuid match
                // blocks a second replacement.
                if (!string.IsNullOrEmpty(invoice.CalledInvoiceGuid) && await InvoiceHasBeenCalled(invoice.CalledInvoiceGuid))
                    throw new Exception("This invoice has already been used for another replacement");
                invoice.StatusId = (byte)InvoiceStatusesEnum.Replacement;
                invoice.InvoiceCode = string.Empty;
                invoice.InvoicePayments?.Clear();
                invoice = await CreateInvoice(dbContext, invoice, userId,false);
                return invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(CreateReplacement), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }
        /// <summary>
        /// Completes a credit-note payment: validates the credit note and the balance, enforces the
        /// refund period for any overpayment, then marks the invoice paid through
        /// RefundPaymentLine.
        /// </summary>
        public async Task<InvoicePaymentView> ConfirmRefund(InvoicePaymentView PaymentDetail)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                if (PaymentDetail.ReturnInvoiceBarcode == null)
                    throw new Exception("Credit Note Not Set Properly");
                // ReturnInvoiceBarcode holds the credit note's InvoiceGuid, so the lookup is by
                // guid rather than by barcode.
                var RefundVoucher = await GetInvoiceByGuid(PaymentDetail.ReturnInvoiceBarcode);
                if (RefundVoucher == null)
                    throw new Exception("Credit Note Not Set Properly");
                // Balance has ExtraAmount set when payments exceed the invoice total; the amount
                // above the total is what would be refunded.
                var Balance = await RefundAmountValidation(PaymentDetail);
                var Profile = await dbContext.PosProfile.FirstAsync();
                // Only a refund of extra money is limited by age: when the credit note is older
                // than RefundExpiryPeriod days and there is extra, the refund is refused. Example:
                // with a period of 14, a credit note from 20 days ago with 5 extra is rejected,
                // while one with no extra passes.
                if ((DateTime.Now - RefundVoucher.InvoiceDate).TotalDays > Profile.RefundExpiryPeriod && Balance.ExtraAmount > 0)
                    throw new Exception("Refund Period Exceeded! Whole Amount can't be refunded ");
                // Negative extra means the payments do not cover the total, leaving nothing to
                // give back.
                if (Balance.ExtraAmount < 0)
                    throw new Exception("No amount to refund");
                PaymentDetail = await RefundPaymentLine(PaymentDetail);
                return PaymentDetail;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(ConfirmRefund), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }
        /// <summary>
        /// Reopens a held invoice from today as a new Pending invoice. The held invoice itself is
        /// left as it is; the copy points back to it through CalledInvoiceGuid, which stops it from
        /// being called again.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> CallHolded(string Code, userAuth userAuth = null, string perms = null)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                var (ShiftId, userId) = await _helperMethods.GetShiftIdAndUserIdFromClaimsAsync();
                // CallInvoice returns null both when no held invoice from today matches and when
                // it rejects an already called invoice, so both end up as the not-found message.
                var invoice = await CallInvoice(Code);
                if (invoice == null)
                    throw new Exception("No Holded Invoice is Found");
                // The copy records the held invoice's guid before CreateInvoice gives it a fresh
                // guid.
                invoice.CalledInvoiceGuid = invoice.InvoiceGuid;
                // Zeroing the header id, and the child ids below, makes the context insert a full
                // new invoice tree instead of updating the held one.
                invoice.Id = 0;
                invoice.StatusId = (byte)InvoiceStatusesEnum.Pending;
                foreach (var detail in invoice.InvoiceDetails)
                {
                    detail.InvoiceHeaderId = 0;
                    detail.Id = 0;
                }
                if (invoice.InvoicePayments != null)
                    foreach (var payment in invoice.InvoicePayments)
                    {
                        payment.InvoiceHeaderId = 0;
                        payment.Id = 0;
                    }
                if (invoice.InvoiceDeliveryDetail != null)
                    foreach (var deliveryDetail in invoice.InvoiceDeliveryDetail)
                    {
                        deliveryDetail.InvoiceHeaderId = 0;
                        deliveryDetail.Id = 0;
                    }
                // CreateInvoice also blocks this when the user already has a Pending invoice in
                // the current shift.
                invoice = await CreateInvoice(dbContext, invoice, userId);
                return invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(CallHolded), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }
        /// <summary>
        /// Creates a ProForma invoice for the claims user, with the same called-once and
        /// single-pending checks as a new sale. Unlike NewInvoice it keeps InvoiceCode and returns
        /// null on any error instead of rethrowing.
        /// </summary>
        public async Task<InvoiceHeaderViewModel> CreatePerformaInvoice(InvoiceHeaderViewModel invoice, userAuth userAuth = null, string perms = null)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                var (ShiftId, userId) = await _helperMethods.GetShiftIdAndUserIdFromClaimsAsync();
                if (!perms.IsNullOrEmpty())
                    if (!await _helperMethods.CheckUserPerms(perms ?? string.Empty, userId))
                        throw new Exception("User Doesn't Have Permission!");
                if (!invoice.CalledInvoiceGuid.IsNullOrEmpty() && await InvoiceHasBeenCalled(invoice.CalledInvoiceGuid))
                    throw new Exception("Invoice Has Been Called Already");
                invoice.StatusId = (byte)InvoiceStatusesEnum.ProForma;
                invoice.InvoicePayments?.Clear();
                invoice = await CreateInvoice(dbContext, invoice, userId);
                return invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(CreatePerformaInvoice), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                return null;
            }
        }
        #region Helper Methods
        /// <summary>
        /// Loads an invoice with all related data by its InvoiceGuid; returns null when none
        /// matches or when an error is logged.
        /// </summary>
        private async Task<InvoiceHeaderViewModel> GetInvoiceByGuid(string Guid)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                return await dbContext.Invoices
                    .Include(v => v.InvoicePayments)
                    .Include(v => v.InvoiceDetails)
                    .Include(v => v.InvoiceDeliveryDetail)
                    .Include(i => i.PtsDistribution)
                    .Include(i => i.PosCustomer).Where(v => v.InvoiceGuid.Equals(Guid)).FirstOrDefaultAsync();
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole(nameof(GetInvoiceByGuid), nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                return null;
            }
        }
        /// <summary>
        /// True when any invoice already points at the given guid through CalledInvoiceGuid by
        /// exact match; used so a held or replaced invoice yields at most one follow-up.
        /// </summary>
        private async Task<bool> InvoiceHasBeenCalled(string InvoiceGuid)
        {
            using var dbContext = await _pOSDbContext.CreateDbContextAsync();
            dbContext.Database.EnsureCreated();
            return await dbContext.Invoices.AnyAsync(h => h.CalledInvoiceGuid == InvoiceGuid);
        }
        /// <summary>
        /// Fills the server-side fields of a new invoice, saves it to obtain an Id, then builds and
        /// saves the barcode in the caller's context. CheckForPending is false only for
        /// replacements.
        /// </summary>
        private async Task<InvoiceHeaderViewModel> CreateInvoice(POSDbContext dbContext, InvoiceHeaderViewModel invoice, int UserId, bool CheckForPending = true)
        {
            try
            {
                // The active shift record supplies both the shift id and the shift-user id; a user
                // with no active shift is not handled here and will surface as an exception.
                var CurrentShift = await _helperMethods.GetActiveShiftUser(UserId);
                // Only invoices in Pending status are counted, whatever status the new invoice
                // has; the message mentions Proforma when a pro-forma is being created.
                if (CheckForPending && await _helperMethods.UserHasPendingInvoice(UserId, CurrentShift.Id, (byte)InvoiceStatusesEnum.Pending))
                    throw new Exception($"User Has A Pending {(invoice.StatusId == (byte)InvoiceStatusesEnum.ProForma ? "Proforma" : "")} Invoice");
                invoice.ShiftId = CurrentShift.ShiftId;
                invoice.InvoiceGuid = Guid.NewGuid().ToString();
                invoice.UserId = UserId;
                // Invoice numbers come from the helper per user, not from the database Id.
                invoice.InvoiceNo = await _helperMethods.GetUserInvoiceNo(UserId);
                invoice.InvoiceDate = DateTime.Now;
                invoice.ShiftId = CurrentShift.ShiftId;
                invoice.ShiftUserId = CurrentShift.Id;
                // The barcode needs the generated Id, so it is left empty until after the first
                // save.
                invoice.Barcode = string.Empty;
                invoice.isMadeOffline = true;
                if (!invoice.InvoiceDetails.IsNullOrEmpty())
                {
                    // Header totals are derived from the lines the caller supplied, so copied or
                    // replacement invoices start with matching totals.
                    var (GrandTotal, TaxAmount, TaxInclusiveDiscountAmt) = GetinvoiceHeaderSummary(invoice);
                    invoice.GrandTotal = GrandTotal;
                    invoice.TaxAmount = TaxAmount;
                    invoice.TaxInclusiveDiscountAmt = TaxInclusiveDiscountAmt;
                }
                var result = await dbContext.Invoices.AddAsync(invoice);
                await dbContext.SaveChangesAsync();
                // The base barcode is shift id, user id and status digits concatenated. Example:
                // shift 12 and user 7 give "127" plus the status, so with a one-digit status 12
                // characters are missing from the 16.
                var Barcode = $"{CurrentShift.ShiftId}{UserId}{invoice.StatusId}";
                var BarcodemissingChars = (BarcodeLength - Barcode.Length);
                if (BarcodemissingChars > 0)
                {
                    // The gap is first filled with digits from the end of the new Id, placed
                    // before the status so the status stays the last character for later rewrites.
                    Barcode = $"{CurrentShift.ShiftId}{UserId}{_helperMethods.TakeDigitsFromEnd(result.Entity.Id.ToString(), BarcodemissingChars)}{invoice.StatusId}";
                    BarcodemissingChars = (BarcodeLength - Barcode.Length);
                }
                // If the Id supplies too few digits, random digits are added in front. Example: if
                // the Id part yields only "345", the barcode has 7 characters and 9 random digits
                // are prefixed to reach 16.
                if (BarcodemissingChars > 0)
                {
                    _helperMethods.GenerateRandomNumericString(BarcodemissingChars);
                    Barcode = _helperMethods.GenerateRandomNumericString(BarcodemissingChars) + Barcode;
                }
                // The tracked entity is updated and saved again, so the returned invoice carries
                // its final barcode.
                result.Entity.Barcode = Barcode;
                await dbContext.SaveChangesAsync();
                return result.Entity;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole($"private : {nameof(CreateInvoice)}", nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }
        /// <summary>
        /// Marks an invoice Paid once payments cover the non-voided line totals, comparing both
        /// sums after rounding to the company's decimal places. Otherwise returns the invoice
        /// unchanged.
        /// </summary>
        private async Task<InvoiceHeaderViewModel> PayInvoice(int Id)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                dbContext.Database.EnsureCreated();
                var Invoice = await dbContext.Invoices.Include(v => v.InvoicePayments)
                    .Include(v => v.InvoiceDetails).Include(v => v.InvoiceDeliveryDetail)
                    .FirstOrDefaultAsync(v => v.Id == Id);
                if (Invoice == null)
                    throw new Exception("Error Updating Invoice Status");
                var companyinfo = (await _companyService.GetCompanyInfo());
                // Sums are taken as double and rounded before comparing, so tiny differences below
                // the company precision do not keep an invoice open. Example: with 2 decimal
                // places, lines of 115.004 round to 115.00 and a payment of 115 settles it.
                var invoiceAmount = Invoice.InvoiceDetails == null ? 0 : (decimal)Math.Round(Invoice.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => (double)(v.Amount + v.Tax)), (int)companyinfo.DecimalPlaces);
                // Payments in other currencies are converted with their rate, a null rate counting
                // as 1.
                var invoicePaid = Invoice.InvoicePayments == null ? 0 : (decimal)Math.Round(Invoice.InvoicePayments.Sum(v => (double)(v.Amount * (v.Rate ?? 1))), (int)companyinfo.DecimalPlaces);
                if (invoiceAmount - invoicePaid > 0)
                    return Invoice;
                Invoice.StatusId = (byte)InvoiceStatusesEnum.Paid;
                // The status character at the end of the barcode is rewritten to the Paid value,
                // as HoldInvoice and CancelInvoice do for their statuses.
                Invoice.Barcode = (Invoice.Barcode?.Remove(Invoice.Barcode.Length - 1) ?? string.Empty) + Invoice.StatusId.ToString();
                Invoice.UpdatedOffline = true;
                await dbContext.SaveChangesAsync();
                return Invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole($"private : {nameof(PayInvoice)}", nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                throw;
            }
        }
        /// <summary>
        /// Finds a held invoice by barcode that was created today and has not been called yet.
        /// Errors, including the already-called case, are logged and returned as null.
        /// </summary>
        private async Task<InvoiceHeaderViewModel> CallInvoice(string Barcode)
        {
            try
            {
                using var dbContext = await _pOSDbContext.CreateDbContextAsync();
                var Invoice = await dbContext.Invoices.Include(v => v.InvoicePayments)
                    .Include(v => v.InvoiceDetails)
                    .Include(v => v.InvoiceDeliveryDetail)
                    .Include(i => i.PtsDistribution)
                    .Include(i => i.PosCustomer).FirstOrDefaultAsync(u => u.Barcode != null && u.Barcode.Equals(Barcode) && u.StatusId == (byte)InvoiceStatusesEnum.Hold && u.InvoiceDate.Date == DateTime.Now.Date);
                if (Invoice == null)
                    return null;
                if (await dbContext.Invoices.AnyAsync(i => i.CalledInvoiceGuid == Invoice.InvoiceGuid))
                    throw new ApplicationException("Holded Invoice has already been called");
                if (!string.IsNullOrEmpty(Invoice.Barcode))
                {
                    // The status character is rewritten only on the returned object; nothing is
                    // saved in this method.
                    Invoice.Barcode = Invoice.Barcode.Remove(Invoice.Barcode.Length - 1) + Invoice.StatusId.ToString();
                }
                return Invoice;
            }
            catch (Exception ex)
            {
                WriteErrorInConsole.WriteToConsole("GetCallPerformaInvoice", nameof(PosInvoicesController), ex.Message, ex.InnerException, null);
                return null;
            }
        }
        /// <summary>
        /// Recomputes the payment balance for a refund. The stored payment row is used when one
        /// exists with the given Id, and when payments exceed the invoice total the excess moves
        /// from Amount into ExtraAmount.
        /// </summary>
        private async Task<InvoicePaymentView> RefundAmountValidation(InvoicePaymentView line)
        {
            using var dbContext = await _pOSDbContext.CreateDbContextAsync();
            dbContext.Database.EnsureCreated();
            {
                var result = await dbContext.InvoicePayments.FindAsync(line.Id);
                if (result != null)
                    line = result;
            }
            // Totals come from the invoice named by the payment's header id, using non-voided
            // lines plus tax against rate-converted payments.
            var invoice = await dbContext.Invoices.Where(v => v.Id == line.InvoiceHeaderId).Include(v => v.InvoiceDetails).Include(v => v.InvoicePayments).FirstOrDefaultAsync();
            if (invoice == null)
                throw new Exception("Invoice not Found");
            var InvoiceTotalAmount = invoice.InvoiceDetails.Where(v => !v.IsVoided).Sum(v => v.Amount + v.Tax);
            var AmountPaid = invoice.InvoicePayments == null ? 0 : invoice.InvoicePayments.Sum(v => v.Amount * (v.Rate ?? 1));
            var Change = InvoiceTotalAmount - AmountPaid;

            // Example: a total of 80 with payments worth 100 gives Change of -20, so ExtraAmount
            // becomes 20 and Amount is reduced by 20; when Change is zero or positive the line is
            // returned as read.
            if (Change < 0)
            {
                line.ExtraAmount = (Math.Abs(Change));
                line.Amount = line.Amount - line.ExtraAmount;
            }
            return line;
        }
        /// <summary>
        /// Settles an invoice paid with a credit note: sets the header to Paid and saves it, then
        /// calls PayInvoice to run the rounded balance check and rewrite the barcode status when
        /// the balance is covered.
        /// </summary>
        private async Task<InvoicePaymentView> RefundPaymentLine(InvoicePaymentView line)
        {
            using var dbContext = await _pOSDbContext.CreateDbContextAsync();
            dbContext.Database.EnsureCreated();
            var invoice = await dbContext.Invoices.FindAsync(line.InvoiceHeaderId);
            if (invoice == null)
                throw new Exception("The Invoice Couldn't be Found");
            var RefundVoucher = await GetInvoiceByGuid(line.ReturnInvoiceBarcode);
            // Returns null without changes when the invoice is already paid or the payment has no
            // return barcode.
            if (await _helperMethods.IsInvoicePaid(line.InvoiceHeaderId))
                return null;
            if (line.ReturnInvoiceBarcode == null)
                return null;
            invoice.StatusId = (byte)InvoiceStatusesEnum.Paid;
            invoice.UpdatedOffline = true;
            await dbContext.SaveChangesAsync();
            await PayInvoice(line.InvoiceHeaderId);
            return line;
        }
        /// <summary>
        /// Recomputes GrandTotal, TaxAmount and TaxInclusiveDiscountAmt from the stored lines in
        /// its own context. Nothing is written when the invoice is missing or has no lines, so an
        /// invoice whose lines are all removed keeps its last totals.
        /// </summary>
        private async Task UpdateinvoiceHeaderSummary(int HeaderId)
        {
            using var dbContext = await _pOSDbContext.CreateDbContextAsync();
            var invoice = await dbContext.Invoices.Include(v => v.InvoiceDetails)
                .FirstOrDefaultAsync(j => j.Id == HeaderId);
            if (invoice != null && invoice.InvoiceDetails != null && invoice.InvoiceDetails.Any())
            {
                (invoice.GrandTotal, invoice.TaxAmount, invoice.TaxInclusiveDiscountAmt) = GetinvoiceHeaderSummary(invoice);
                invoice.UpdatedOffline = true;
                await dbContext.SaveChangesAsync();
            }
        }
        /// <summary>
        /// Pure calculation over the non-voided lines: GrandTotal is amount plus tax, TaxAmount is
        /// tax alone, and TaxInclusiveDiscountAmt is each discount grossed up by its line tax
        /// percentage. A null detail list yields three zeros.
        /// </summary>
        private (decimal GrandTotal, decimal TaxAmount, decimal TaxInclusiveDiscountAmt) GetinvoiceHeaderSummary(InvoiceHeaderViewModel invoiceHeader)
        {
            decimal GrandTotal = 0;
            decimal TaxAmount = 0;
            decimal TaxInclusiveDiscountAmt = 0;
            if (invoiceHeader.InvoiceDetails != null)
            {
                GrandTotal = invoiceHeader.InvoiceDetails.Where(det => !det.IsVoided).Sum(v => v.Amount + v.Tax);
                TaxAmount = invoiceHeader.InvoiceDetails.Where(det => !det.IsVoided).Sum(v => v.Tax);
                // A missing discount counts as 0. Example: a discount of 10 on a line whose
                // TaxPercentage divided by 100 gives 0.15 adds 10 plus 1.5, so 11.5.
                TaxInclusiveDiscountAmt = invoiceHeader.InvoiceDetails.Where(det => !det.IsVoided)
                    .Sum(v => v.DiscountAmount.GetValueOrDefault() + v.DiscountAmount.GetValueOrDefault() * (v.TaxPercentage / 100));
            }
            return (GrandTotal, TaxAmount, TaxInclusiveDiscountAmt);
        }
        #endregion
        #endregion
    }
}
