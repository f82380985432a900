/*
 * Downloads point-of-sale data from server endpoints through HttpClientHelper and writes it into a
 * local SQLite database. Every method opens its own short-lived context from the factory and
 * returns nothing when the download is null. After a non-null download, it deletes the existing
 * rows of the matching tables and inserts the downloaded objects, so each table mirrors the last
 * successful download. StorePosProfile calls StorePosUsers with the profile's location.
 * UploadInvoices also fills the shared _HelperMethods.Invoices list, and falls back to local rows
 * when the download fails. The template and font methods read the local table first and download
 * only on a miss. Most methods log exceptions to the console and return a fallback value;
 * StoreShifts rethrows, and StorePosShortcuts and StoreWhatsAppPolicy have no catch at all.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using System.Security.Claims;
using SoldaRa.PointOfSale.Data;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using SoldaRa.Shared.Extensions;
using GaldaTra.Common.Services;
using GaldaTra.Common.ViewModels.POS;
using PosProfileView = SoldaRa.PointOfSale.ViewModels.PosProfileView;
using LoyaltyPgrmSettingsView = SoldaRa.PointOfSale.ViewModels.LoyaltyPgrmSettingsView;
using PosCustomerView = SoldaRa.PointOfSale.ViewModels.PosCustomerView;
using GaldaTra.Common.ViewModels.Masters;

namespace GaldaTra.Common.Helper.BillingHelpers
{
    /// <summary>
    /// The methods do not share any context. Each one creates and disposes its own, so a call only
    /// sees rows that earlier calls have already saved.
    /// </summary>
    public class SQlitePopulatorHelper
    {
        /// <summary>
        /// Factory used to open a fresh POSDbContext for each operation. No context lives between
        /// calls.
        /// </summary>
        private readonly ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext;
        /// <summary>
        /// Used for every download. Each call passes isMultiDomainSession: true.
        /// </summary>
        private readonly HttpClientHelper httpClientHelper;
        /// <summary>
        /// Read only by StoreCompanyInfo, through IsEnglish, to pick the language for the company
        /// name swap.
        /// </summary>
        private readonly DictionaryService dictionaryService;
        /// <summary>
        /// Supplies the user claims for UploadInvoices and holds the Invoices list that
        /// UploadInvoices assigns.
        /// </summary>
        private readonly BillingHelperMethods _HelperMethods;

        public SQlitePopulatorHelper(ISqliteWasmDbContextFactory<POSDbContext> _POSDbContext,
            HttpClientHelper httpClientHelper, DictionaryService dictionaryService, BillingHelperMethods _HelperMethods)
        {
            this._POSDbContext = _POSDbContext;
            this.httpClientHelper = httpClientHelper;
            this.dictionaryService = dictionaryService;
            this._HelperMethods = _HelperMethods;
        }

        /// <summary>
        /// Returns the downloaded company after the language swap, once it has replaced the local
        /// Company row. Returns null on a null download and an empty CompanyView on any exception.
        /// </summary>
        public async Task<CompanyView> StoreCompanyInfo()
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {
                    // Only "EN" or "AR" can result, so the nullable type never actually holds null
                    // here.
                    string? languageCode = dictionaryService.IsEnglish ? "EN" : "AR";
                    var response = await httpClientHelper.Get<CompanyView>("api/PosDownloads/CompanyPOSInfo"
                        , isMultiDomainSession: true);
                    if (response == null) { return null; }
                    // Swaps the primary and foreign fields for two pairings. For example, an
                    // English UI with LanguageId 2 swaps them, as does Arabic with LanguageId 1.
                    // English with LanguageId 1 leaves the fields as downloaded.
                    if ((languageCode == "EN" && response.LanguageId == 2) || 
                        (languageCode == "AR" && response.LanguageId == 1))
                    {
                        // A pair is swapped only when both sides are non-empty, so a populated
                        // name is never swapped out for an empty one. The address pair below
                        // follows the same rule.
                        if (!string.IsNullOrEmpty(response.CompanyName) && !string.IsNullOrEmpty(response.ForeignCompanyName))
                        {
                            (response.CompanyName, response.ForeignCompanyName) = (response.ForeignCompanyName, response.CompanyName);
                        }
                        if (!string.IsNullOrEmpty(response.CompanyAddress) && !string.IsNullOrEmpty(response.ForeignCompanyAddress))
                        {
                            (response.CompanyAddress, response.ForeignCompanyAddress) = (response.ForeignCompanyAddress, response.CompanyAddress);
                        }

                    }

                    // SingleOrDefaultAsync throws if the table holds more than one row. The catch
                    // then turns that into an empty CompanyView, and nothing is saved.
                    var exisitingInfo = await dbContext.Company.SingleOrDefaultAsync();
                    if (exisitingInfo == null)
                    {
                        //Assign
                        await dbContext.Company.AddAsync(response);
                    }
                    else
                    {
                        // The removal and the insert are committed together by the single
                        // SaveChangesAsync below.
                        dbContext.Company.Remove(exisitingInfo);
                        await dbContext.Company.AddAsync(response);
                    }

                    await dbContext.SaveChangesAsync();

                    return response;

                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
                // A failure yields a non-null empty object, which differs from the null returned
                // when the download itself is null.
                return new CompanyView();
            }
        }
        public async Task StoreLoyaltyPgrmSetting()
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {

                    // Creates the schema if the database has none yet. Most methods below do this
                    // before touching their tables.
                    dbContext.Database.EnsureCreated();
                    var response = await httpClientHelper.Get<LoyaltyPgrmSettingsView>("api/PosLoyaltyPgrm/Settings"
                        , isMultiDomainSession: true);
                    if (response == null) { return; }
                    // The raw DELETE runs at once and bypasses the change tracker. The
                    // SaveChangesAsync that follows has nothing pending from it.
                    await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM LoyaltyPgrm");
                    await dbContext.SaveChangesAsync();
                    // The endpoint returns a single settings object, so the table ends up with
                    // exactly one row.
                    await dbContext.LoyaltyPgrm.AddRangeAsync(new[] { response });
                    await dbContext.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
            }
        }
        public async Task UploadPosMachines()
        {
            // Context creation and EnsureCreated sit outside the try, so their exceptions reach
            // the caller instead of the log.
            using (var dbContext = await _POSDbContext.CreateDbContextAsync())
            {
                dbContext.Database.EnsureCreated();
                try
                {
                    var Machines = await httpClientHelper.Get<List<PosMachineView>>("api/Machines/GetAllMachines"
                        , isMultiDomainSession: true);
                    if (Machines == null) { return; }
                    // Loads each machine together with its MachineDevices so those related rows
                    // are tracked when the machines are removed.
                    var olddata = await dbContext.Machines.Include(v => v.MachineDevices).ToListAsync();
                    dbContext.Machines.RemoveRange(olddata);
                    await dbContext.SaveChangesAsync();
                    // The old machines are already deleted at this point, so an empty but non-null
                    // list leaves the table empty.
                    if (Machines.Any())
                    {
                        await dbContext.Machines.AddRangeAsync(Machines);
                        await dbContext.SaveChangesAsync();
                    }
                }
                catch (Exception e)
                {
                    WriteErrorInConsole.WriteToConsole("UploadPosMachines", "SQlitePopulatorHelper", e.Message, e.InnerException,null);

                }
            }
        }
        //StoreUserPermissions
        public async Task<List<UserPermissions>?> StoreUserPermissions()
        {
            // Returns the downloaded permissions, or null both when the download is null and when
            // an exception is caught.
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {

                    dbContext.Database.EnsureCreated();
                    var response = await httpClientHelper.Get<List<UserPermissions>>("api/PosPermission/ShiftUser",
                        isMultiDomainSession: true);
                    if (response != null)
                    {
                        // Clears the table with raw SQL before adding. A null download skips this
                        // and keeps the old rows.
                        await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM UserPermissins");
                        await dbContext.UserPermissins.AddRangeAsync(response);
                        await dbContext.SaveChangesAsync();
                    }
                    // The response is returned whether or not anything was stored.
                    return response;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
                return null;
            }
        }
        /// <summary>
        /// Replaces the local profile and its related tables with the downloaded profile. Then it
        /// refreshes the opening-balance denominations and the POS users for the profile's
        /// location.
        /// </summary>
        public async Task<PosProfileView?> StorePosProfile()
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {

                    dbContext.Database.EnsureCreated();
                    var response = await httpClientHelper.Get<PosProfileView>("api/PosProfile/UserLocation",
                        isMultiDomainSession: true);
                    if (response != null)
                    {
                        // Payments, policies, delivery profiles, products and customer-service
                        // devices are each cleared and saved on their own, in this order, before
                        // the PosProfile rows. The profile rows are therefore deleted last.
                        var payments = await dbContext.PosProfilePayment.ToListAsync();
                        dbContext.PosProfilePayment.RemoveRange(payments);
                        await dbContext.SaveChangesAsync();


                        var policy = await dbContext.PosProfilePolicies.ToListAsync();
                        dbContext.PosProfilePolicies.RemoveRange(policy);
                        await dbContext.SaveChangesAsync();

                        var deliveryprofiles = await dbContext.PosDeliveryProfiles.ToListAsync();
                        dbContext.PosDeliveryProfiles.RemoveRange(deliveryprofiles);
                        await dbContext.SaveChangesAsync();

                        var products = await dbContext.PosProfileProducts.ToListAsync();
                        dbContext.PosProfileProducts.RemoveRange(products);
                        await dbContext.SaveChangesAsync();

                        var customerservices = await dbContext.CustomerServiceDevices.ToListAsync();
                        dbContext.CustomerServiceDevices.RemoveRange(customerservices);
                        await dbContext.SaveChangesAsync();

                        var data = await dbContext.PosProfile.ToListAsync();
                        dbContext.PosProfile.RemoveRange(data);
                        await dbContext.SaveChangesAsync();


                        // Stored only after all the old rows are gone. The response is returned
                        // below even if a later step fails inside StorePosUsers.
                        await dbContext.PosProfile.AddAsync(response);
                        await dbContext.SaveChangesAsync();


                        // Uses the downloaded profile's Id in the path, so the denominations
                        // belong to the profile just stored.
                        var ProfileOBDenominations = await httpClientHelper.Get<IEnumerable<PosOpeningBalanceByDenominationDto>>
                            ($"api/PosAuth/ProfileOBDenominations/{response.Id}",
                            isMultiDomainSession: true);
                        // A null download keeps the old denominations. Otherwise they are deleted
                        // and saved before the new set is added.
                        if (ProfileOBDenominations != null)
                        {
                            var deletListPosOpeningBalanceByDenominationDto = await dbContext.OpeningBalanceDenominations.ToListAsync();
                            dbContext.OpeningBalanceDenominations.RemoveRange(deletListPosOpeningBalanceByDenominationDto);
                            await dbContext.SaveChangesAsync();
                            await dbContext.OpeningBalanceDenominations.AddRangeAsync(ProfileOBDenominations);
                            await dbContext.SaveChangesAsync();
                        }

                        // StorePosUsers catches its own errors and returns null, and that result
                        // is ignored here. So a failed user download does not stop this method
                        // from returning the profile.
                        await StorePosUsers(response.LocationId);
                    }
                    return response;
                }

            }
            catch (Exception e)
            {
                // Logs the error and returns null, the same value a null profile download gives,
                // so the caller cannot tell the two apart.
                WriteErrorInConsole.WriteToConsole("SQlitePopulatorHelper", "StorePosProfile", e.Message, e.InnerException,null);
                return null;

            }
        }

        public async Task StoreInventoryProductsPolicies()
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {
                    dbContext.Database.EnsureCreated();
                    // The endpoint returns one policy object, which is wrapped in an array below
                    // so the table holds a single row.
                    var policies = await httpClientHelper.Get<InventoryProductsPolicyView>("api/PosProfile/InventoryProductPolicies", isMultiDomainSession: true);
                    if (policies != null)
                    {
                        // The raw DELETE commits at once, so the table is already empty before the
                        // new policy is added.
                        await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM InventoryProductsPolicies");
                        await dbContext.SaveChangesAsync();

                        await dbContext.InventoryProductsPolicies.AddRangeAsync(new[] { policies });
                        await dbContext.SaveChangesAsync();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
            }
        }

        /// <summary>
        /// Unlike most methods here, this one does not call EnsureCreated before using its table.
        /// </summary>
        public async Task StorePaymentTypes()
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {

                    var response = await httpClientHelper.Get<IEnumerable<PaymentType>>("api/PosProfile/PaymentTypes"
                        , isMultiDomainSession: true);
                    // A null download keeps the cached payment types; an empty one clears them.
                    if (response == null) { return; }
                    // Runs immediately, before any add. If the save below fails, the table is left
                    // empty.
                    await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM PosPaymentTypes");
                    // Guards the AddRange so that an empty download still clears the table.
                    if (!response.IsNullOrEmpty())
                    {
                        await dbContext.PosPaymentTypes.AddRangeAsync(response);
                    }
                    await dbContext.SaveChangesAsync();

                }

            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
            }
        }

        public async Task StorePosCurrencies()
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {

                    dbContext.Database.EnsureCreated();
                    // Downloads the currencies. A null result leaves both currency tables as they
                    // are.
                    var response = await httpClientHelper.Get<IEnumerable<Currency>>("api/PosCurrency"
                        , isMultiDomainSession: true);
                    if (response == null) { return; }
                    // Denominations are deleted before their currencies, and both deletes commit
                    // immediately.
                    await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM PosCurrencyDenominations");
                    await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM PosCurrencies");
                    await dbContext.SaveChangesAsync();
                    if (!response.IsNullOrEmpty())
                    {
                        await dbContext.PosCurrencies.AddRangeAsync(response);
                        await dbContext.SaveChangesAsync();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
            }
        }
        /// <summary>
        /// Has no try/catch, so download and database exceptions reach the caller.
        /// </summary>
        public async Task StorePosShortcuts()
        {
            using (var dbContext = await _POSDbContext.CreateDbContextAsync())
            {

                dbContext.Database.EnsureCreated();
                var response = await httpClientHelper.Get<IEnumerable<PosShortcutsView>>("api/PosShortcuts/GetPosShortcuts"
                    , isMultiDomainSession: true);
                if (response != null)
                {
                    await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM PosShortcuts");
                    // The raw DELETE has already committed, so a failure in this save leaves the
                    // table empty.
                    await dbContext.PosShortcuts.AddRangeAsync(response.ToList());
                    await dbContext.SaveChangesAsync();
                }
            }
        }

        /// <summary>
        /// Downloads all products and builds each product's tag list from its ProductTags text. It
        /// then replaces both the tags and the products in the local database.
        /// </summary>
        public async Task UploadProductInformation()
        {
            using (var dbContext = await _POSDbContext.CreateDbContextAsync())
            {
                try
                {
                    var ProductsResponse = await httpClientHelper.Get<IEnumerable<ProductView>>("api/PosProducts"
                        , isMultiDomainSession: true);

                    // Only products with a non-empty ProductTags string get a ProductTagsList. The
                    // other products keep the list exactly as it was downloaded.
                    foreach (ProductView product in ProductsResponse.Where(v => !string.IsNullOrEmpty(v.ProductTags)))
                    {
                        if (!string.IsNullOrEmpty(product.ProductTags))
                        {
                            // Splits on '#', drops empty pieces and removes duplicates. For
                            // example, "#red#blue##red" gives red and blue, which become two TagVM
                            // rows with this product's Id and an Id of 0.
                            product.ProductTagsList = product.ProductTags.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries)
                          .Distinct().Select(tag => new TagVM
                          {
                              Id = 0,
                              ProductId = product.Id,
                              TagName = tag
                          }).ToList();
                        }
                    }
                    if (ProductsResponse != null)
                    {
                        // Tags are deleted before products. Both raw deletes commit before the
                        // inserts are saved.
                        await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM PosTags;");
                        await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM PosProducts;");
                        // The tag lists built above are attached to the products being added here.
                        await dbContext.PosProducts.AddRangeAsync(ProductsResponse);
                        await dbContext.SaveChangesAsync();

                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("An error occurred: " + e.Message);
                }
            }

        }
        /// <summary>
        /// Writes the Base64 text into ImagePath of the one product matching both Id and Barcode.
        /// If there is no match, nothing changes.
        /// </summary>
        public async Task SaveProductBase64Image(int Id, string Barcode, string Base64Image)
        {
            using (var dbContext = await _POSDbContext.CreateDbContextAsync())
            {
                try
                {
                    // Both Id and Barcode must match. A correct Id with a different barcode
                    // updates nothing.
                    var ProductToUpdate = await dbContext.PosProducts.Where(v => v.Id == Id &&
                    v.Barcode == Barcode).FirstOrDefaultAsync();
                    if (ProductToUpdate != null)
                    {
                        ProductToUpdate.ImagePath = Base64Image;
                        await dbContext.SaveChangesAsync();
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("An error occurred: " + e.Message);
                }
            }
        }
        /// <summary>
        /// Replaces all local categories with the download. A null download keeps the existing
        /// ones.
        /// </summary>
        public async Task StoreCategories()
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {

                    dbContext.Database.EnsureCreated();
                    var response = await httpClientHelper.Get<IEnumerable<PosCategoryView>>("api/PosProducts/Categories",
                        isMultiDomainSession: true);
                    if (response != null)
                    {
                        var list = await dbContext.PosCategories.ToListAsync();
                        dbContext.PosCategories.RemoveRange(list);
                        // The removal and the insert are committed together by the single save
                        // below.
                        await dbContext.PosCategories.AddRangeAsync(response);
                        await dbContext.SaveChangesAsync();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
            }
        }
        /// <summary>
        /// Replaces the local sessions with the server's sessions and marks each one as not started
        /// offline.
        /// </summary>
        public async Task StoreUserSessions()
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {

                    dbContext.Database.EnsureCreated();
                    var response = await httpClientHelper.Get<IEnumerable<UserSessionView>>("api/Shifts/Sessions",
                        isMultiDomainSession: true);

                    if (response == null) { return; }
                    await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM UserSessions");
                    // Clears StartedOffline on each downloaded session before the sessions are
                    // added below.
                    response.ToList().ForEach(item => item.StartedOffline = false);
                    await dbContext.UserSessions.AddRangeAsync(response);
                    await dbContext.SaveChangesAsync();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
            }
        }
        /// <summary>
        /// Replaces the local invoices and customers with the current shift user's invoices from
        /// the server, and sets _HelperMethods.Invoices. If anything in the try fails, that list is
        /// loaded from the local database instead.
        /// </summary>
        public async Task UploadInvoices()
        {
            using (var dbContext = await _POSDbContext.CreateDbContextAsync())
            {
                dbContext.Database.EnsureCreated();
                // These two lines sit outside the try. A missing shiftUserId claim makes First
                // throw, and a non-numeric value makes int.Parse throw, and either exception
                // reaches the caller.
                var claims = await _HelperMethods.GetUserClaimsAsync();
                int shiftUserId = int.Parse(claims.First(c => c.Type.Equals("shiftUserId")).Value);
                try
                {
                    var InvoicesReceived = await httpClientHelper.Get<IEnumerable<InvoiceHeaderViewModel>>($"api/PosInvoices/GetAllInvoices/{shiftUserId}",
                        isMultiDomainSession: true);
                    // A null download is turned into an exception so that the catch block fills
                    // the invoice list from local data.
                    if (InvoicesReceived == null) { throw new InvalidOperationException("No invoices were received."); }
                    // Details and payments are removed before invoices, then customers. All four
                    // removals are committed by one save.
                    dbContext.InvoiceDetails.RemoveRange(await dbContext.InvoiceDetails.ToListAsync());
                    dbContext.InvoicePayments.RemoveRange(await dbContext.InvoicePayments.ToListAsync());
                    dbContext.Invoices.RemoveRange(await dbContext.Invoices.ToListAsync());
                    dbContext.PosCustomers.RemoveRange(await dbContext.PosCustomers.ToListAsync());
                    await dbContext.SaveChangesAsync();
                    List<PosCustomerView> NewCustomers = new List<PosCustomerView>();
                    // Collects each customer once, keyed by PosCustomerId. Then it clears
                    // PosCustomer and PtsDistribution on every invoice, so the invoices are
                    // inserted without those objects. For example, invoices with customers 5, 5
                    // and 7 give NewCustomers {5, 7}.
                    InvoicesReceived.ToList().ForEach(i =>
                    {
                        if (i.PosCustomer != null && !NewCustomers.Any(c => c.Id == i.PosCustomerId))
                        {
                            NewCustomers.Add(i.PosCustomer);
                        }
                        i.PosCustomer = null;
                        i.PtsDistribution = null;
                    });
                    if (InvoicesReceived.Any())
                    {
                        await dbContext.Invoices.AddRangeAsync(InvoicesReceived);
                        // Keeps the invoices whose status is not Invoice, newest Id first. If the
                        // download is empty, this list is not assigned and keeps its previous
                        // value.
                        _HelperMethods.Invoices = InvoicesReceived.Where(i => i.StatusId != (byte)CustomerTransactionStatus.Invoice).OrderByDescending(v => v.Id).ToList();
                    }
                    if (NewCustomers.Any())
                    {
                        await dbContext.PosCustomers.AddRangeAsync(NewCustomers);
                    }
                    await dbContext.SaveChangesAsync();
                    return;

                }
                catch (Exception ex)
                {
                    // The fallback list holds this shift user's local invoices that are not in
                    // Invoice status, with their related rows loaded. It is not sorted by Id,
                    // unlike the list built in the try.
                    _HelperMethods.Invoices = await dbContext.Invoices
    .Include(v => v.InvoicePayments)
    .Include(v => v.InvoiceDetails)
    .Include(v => v.InvoiceDeliveryDetail)
    .Include(i => i.PtsDistribution)
    .Include(i => i.PosCustomer)
    .Where(r => r.ShiftUserId == shiftUserId && r.StatusId != (byte)CustomerTransactionStatus.Invoice)
    .ToListAsync();

                    WriteErrorInConsole.WriteToConsole("UploadCustomersAndInvoices", "SQlitePopulatorHelper", ex.Message, ex.InnerException,null);
                }



            }
        }

        /// <summary>
        /// Stores the current shift user together with the other shift users returned for that
        /// user's UserId, and returns the current user. It returns null on failure or a null
        /// download.
        /// </summary>
        public async Task<PosShiftUserView?> StoreShiftUser()
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {

                    dbContext.Database.EnsureCreated();
                    var CurrentUser = await httpClientHelper.Get<PosShiftUserView>("api/Shifts/ShiftUser",
                        isMultiDomainSession: true);
                    if (CurrentUser != null)
                    {

                        // The second download depends on the current user's UserId, so it can only
                        // run after the first one succeeds.
                        var OtherUsers = await httpClientHelper.
                            Get<List<PosShiftUserView>>($"api/Shifts/OtherShiftUsers?userId={CurrentUser.UserId}",
                        isMultiDomainSession: true);
                        // Old rows are removed and the new users are added, all committed by the
                        // one save below.
                        var old = await dbContext.ShiftUsers.ToListAsync();
                        dbContext.ShiftUsers.RemoveRange(old);
                        await dbContext.ShiftUsers.AddAsync(CurrentUser);
                        if (OtherUsers.Any())
                        {
                            await dbContext.ShiftUsers.AddRangeAsync(OtherUsers);
                        }
                        await dbContext.SaveChangesAsync();

                    }
                    return CurrentUser;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Replaces the local shifts with the active shifts for the given profile.
        /// </summary>
        public async Task StoreShifts(short? ProfileId)
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {
                    dbContext.Database.EnsureCreated();
                    // ProfileId is nullable. A null value leaves the last path segment empty.
                    var response = await httpClientHelper.Get<List<OfflineShift>>($"api/Shifts/GetActiveShifts/{ProfileId}"
                        , isMultiDomainSession: true);
                    if (response != null)
                    {
                        var shifts = await dbContext.Shifts.ToListAsync();
                        dbContext.Shifts.RemoveRange(shifts);
                        await dbContext.Shifts.AddRangeAsync(response);
                        await dbContext.SaveChangesAsync();
                    }
                }
            }
            catch (Exception e)
            {
                WriteErrorInConsole.WriteToConsole("StoreShifts", "SQlitePopulatorHelper", e.Message, e.InnerException,null);
                // Unlike the other methods, this one rethrows after logging, so the caller sees
                // the failure.
                throw;
            }
        }
        /// <summary>
        /// Replaces the local POS users with the users for the given location and returns the
        /// download, or null on failure.
        /// </summary>
        public async Task<IEnumerable<PosUser>?> StorePosUsers(short LocationId)
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {
                    dbContext.Database.EnsureCreated();
                    var response = await httpClientHelper.Get<IEnumerable<PosUser>>($"api/PosPermission/GetAllUsersWithPosRoles/{LocationId}",
                        isMultiDomainSession: true);
                    if (response != null)
                    {
                        // All UserPermissins rows are removed along with the users. Rows written
                        // earlier by StoreUserPermissions are therefore gone after this method
                        // runs with a non-null download.
                        var permissions = await dbContext.UserPermissins.ToListAsync();
                        dbContext.UserPermissins.RemoveRange(permissions);
                        var users = await dbContext.PosUsers.ToListAsync();
                        dbContext.PosUsers.RemoveRange(users);
                        await dbContext.PosUsers.AddRangeAsync(response);
                        await dbContext.SaveChangesAsync();
                    }
                    return response;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred in --StorePosUsers--: " + e.Message);
                return null;
            }
        }
        /// <summary>
        /// Replaces the stored invoice design with the downloaded one. A null download keeps the
        /// current design.
        /// </summary>
        public async Task StorePosInvoiceDesign()
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {

                    dbContext.Database.EnsureCreated();
                    var response = await httpClientHelper.Get<PosInvoiceDesignerView>("api/PosInvoiceDesigner", isMultiDomainSession: true);
                    if (response != null)
                    {
                        var olddata = await dbContext.PosInvoiceDesign.ToListAsync();
                        dbContext.PosInvoiceDesign.RemoveRange(olddata);
                        await dbContext.PosInvoiceDesign.AddAsync(response);
                        await dbContext.SaveChangesAsync();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: " + e.Message);
            }
        }
        /// <summary>
        /// Has no try/catch, so exceptions reach the caller. A null download keeps the stored
        /// policy.
        /// </summary>
        public async Task StoreWhatsAppPolicy()
        {
            using (var dbContext = await _POSDbContext.CreateDbContextAsync())
            {
                dbContext.Database.EnsureCreated();
                var response = await httpClientHelper.Get<WhatsAppPolicyView>("api/WhatsAppSession/PolicyForPos",
                        isMultiDomainSession: true);
                if (response != null)
                {
                    await dbContext.Database.ExecuteSqlRawAsync("DELETE FROM WhatsAppPolicies");
                    await dbContext.WhatsAppPolicies.AddAsync(response);
                    await dbContext.SaveChangesAsync();
                }
            }
        }
        /// <summary>
        /// Returns one byte array per report name, in the same order as PosReports. A cached
        /// template is used when one exists; otherwise the report is downloaded and cached.
        /// </summary>
        public async Task<byte[][]> StorePosInvoiceTemplates(string ReportPath, string[] PosReports)
        {
            try
            {
                byte[][] dataValues = new byte[PosReports.Length][];
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {
                    dbContext.Database.EnsureCreated();
                    for (var i = 0; i < PosReports.Length; i++)
                    {
                        // Matches names case-insensitively by upper-casing both sides.
                        var reportTemplate = await dbContext.PosInvoiceTemplates
                            .FirstOrDefaultAsync(v => v.ReportName.ToUpper() == PosReports[i].ToUpper());
                        // For example, with reports {"A","B"} where only A is cached, slot 0 comes
                        // from the database and slot 1 is downloaded from ReportPath + "B".
                        if (reportTemplate != null)
                        {
                            dataValues[i] = reportTemplate.PdfData;
                        }
                        else
                        {
                            byte[]? reportData = await httpClientHelper.GetReport(ReportPath + PosReports[i]
                                , isMultiDomainSession: true);
                            // A null download is stored as an empty array, so later calls find the
                            // row and do not download that report again.
                            var reportTmplet = new PosInvoiceTemplate
                            {
                                ReportId = 0,
                                ReportName = PosReports[i],
                                PdfData = reportData ?? new byte[0]
                            };
                            dataValues[i] = reportData ?? new byte[0];
                            await dbContext.PosInvoiceTemplates.AddAsync(reportTmplet);
                        }
                    }
                    // All new templates are saved together after the loop, so a failure inside the
                    // loop stores none of them.
                    await dbContext.SaveChangesAsync();
                    return dataValues;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred --StorePosInvoiceTemplates--: " + e.Message);
                // On error, returns an array of the same length whose slots are all null.
                return new byte[PosReports.Length][];
            }
        }
        /// <summary>
        /// Returns the font bytes, read from the local table when a font with that name exists.
        /// Otherwise it downloads the font from FontPath and caches it.
        /// </summary>
        public async Task<byte[]> StorePosInvoiceFonts(string FontPath, string FontName)
        {
            try
            {
                using (var dbContext = await _POSDbContext.CreateDbContextAsync())
                {
                    dbContext.Database.EnsureCreated();
                    var reportFontTemplate = await dbContext.PosInvoiceFonts
                            .FirstOrDefaultAsync(v => v.FontName.ToUpper() == FontName.ToUpper());
                    if (reportFontTemplate != null)
                    {
                        return reportFontTemplate.FontData;
                    }
                    else
                    {
                        byte[]? reportFont = await httpClientHelper.GetReport(FontPath
                            , isMultiDomainSession: true);
                        // A null download is cached as an empty array, so this name is not fetched
                        // again on later calls.
                        var reportTmplet = new PosInvoiceFont
                        {
                            FontId = 0,
                            FontName = FontName,
                            FontData = reportFont ?? new byte[0]
                        };
                        await dbContext.PosInvoiceFonts.AddAsync(reportTmplet);
                        await dbContext.SaveChangesAsync();
                        return reportFont ?? new byte[0];
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred --StorePosInvoiceFonts--: " + e.Message);
                // On failure, returns an empty array rather than null.
                return new byte[0];
            }
        }
    }
}
