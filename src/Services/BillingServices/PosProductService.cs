/*
 * Looks up point-of-sale products, categories and product images, reading first from a local
 * SQLite store and, for single-item lookups, falling back to a remote API when the connectivity
 * helper reports online. Rows fetched remotely are written into the local store so later lookups
 * can find them there. Single-item and category lookups go through CacheService.GetOrAddAsync
 * under string keys. Listing and counting methods build one filtered query per call and expand a
 * category id into that category plus all its descendants. Every database access opens its own
 * context from the factory and disposes it before returning.
 */
using Microsoft.EntityFrameworkCore;
using SoldaRa.PointOfSale.DataSqliteWasmHelper.Interface;
using SoldaRa.PointOfSale.ViewModels;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Helper.BillingHelpers;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;

namespace GaldaTra.Common.Services.BillingServices
{

    public class PosProductService
    {
        /// <summary>
        /// Factory for the local database context; each method creates a fresh context and disposes
        /// it with using, so no tracked entities carry over between calls.
        /// </summary>
        private readonly ISqliteWasmDbContextFactory<SoldaRa.PointOfSale.Data.POSDbContext> _POSDbContext;
        private readonly HttpClientHelper httpClientHelper;
        private readonly POSConnectivityHelper _connectivityHelper;
        private readonly CacheService _cacheService;

        public PosProductService(
            ISqliteWasmDbContextFactory<SoldaRa.PointOfSale.Data.POSDbContext> _POSDbContext,
            HttpClientHelper httpClientHelper, POSConnectivityHelper connectivityHelper, CacheService cacheService)
        {
            this._POSDbContext = _POSDbContext;
            this.httpClientHelper = httpClientHelper;
            _connectivityHelper = connectivityHelper;
            _cacheService = cacheService;
        }

        /// <summary>
        /// Result comes from the cached local lookup first, then from
        /// "api/PosServices/DefaultService". Any null result becomes an InvalidOperationException,
        /// so callers get either a non-null product or an exception. Being offline, an API or save
        /// failure, and an empty store all end in that same exception.
        /// </summary>
        public async Task<ProductView> GetDefaultService()
        {
            // The pattern "is not ProductView service" is also true for null, which is how a
            // missing service turns into the throw below.
            if (await _cacheService.GetOrAddAsync("DefaultService", async () =>
            {
                var localService =await GetDefaultServiceAsync();
                if (localService != null)
                    return localService;

                if (await _connectivityHelper.IsOnline()) // Check if online
                {
                    try
                    {
                        var remoteService = await httpClientHelper.Get<ProductView>("api/PosServices/DefaultService", true);
                        if (remoteService != null)
                        {
                            // A new context is needed here because the one used by the local
                            // lookup was already disposed.
                            using var dbContext = await _POSDbContext.CreateDbContextAsync();
                            // Inserts the fetched row; if a row with the same key is already
                            // stored, that row is updated with the fetched values instead.
                            try
                            {
                                await dbContext.PosProducts.AddAsync(remoteService);
                                await dbContext.SaveChangesAsync();
                            }
                            catch (DbUpdateException)
                            {
                                // After the failed insert the entity is still tracked as Added, so
                                // SaveChanges would retry the insert; clearing the tracker lets
                                // Update attach it again as Modified.
                                dbContext.ChangeTracker.Clear();
                                dbContext.PosProducts.Update(remoteService);
                                await dbContext.SaveChangesAsync();
                            }
                        }
                        // If the Update save also throws, control goes to the outer catch and the
                        // caller receives null rather than the fetched row.
                        return remoteService;
                    }
                    catch (Exception detail)
                    {
                        // Handle exceptions during API fetch and save
                        return null;
                    }
                }
                else
                {
                    return null; // Offline, no remote data found
                }
            }) is not ProductView service)
            {
                throw new InvalidOperationException("Services are not configured in the back office");
            }
            return service;
            
        }
        /// <summary>
        /// Returns the first product whose type is Service, cached under "PosService" separately
        /// from the outer "DefaultService" key. There is no ordering, so with several service
        /// products the database decides which is returned.
        /// </summary>
        private async Task<ProductView> GetDefaultServiceAsync()
        {
            return await _cacheService.GetOrAddAsync("PosService", async () =>
            {
                using var dbContext = await _POSDbContext.CreateDbContextAsync();
                return  await dbContext.PosProducts.Where(v => v.ProductTypeId == SoldaRa.Shared.Enums.ProductTypes.Service).FirstOrDefaultAsync();

            });


        }
        /// <summary>
        /// Tries the local store, then "api/PosProducts/{Code}" when online, saving any fetched row
        /// locally. The cache key and URL use Code as given, while FindProduct trims it, so " 123"
        /// and "123" are cached under different keys but resolve to the same local row.
        /// </summary>
        public async Task<ProductView?> GetProduct(string Code)
        {
            return await _cacheService.GetOrAddAsync($"Product_{Code}", async () =>
            {
                // First, try to fetch the product from the local database
                ProductView? localProduct;
                try
                {
                    // FindProduct throws when nothing matches, so the catch turns "not found" into
                    // null to allow the remote fallback.
                    localProduct = await FindProduct(Code);
                }
                catch
                {
                    localProduct = null;
                }
                if (localProduct != null)
                    return localProduct;

                if (await _connectivityHelper.IsOnline()) // Check if online
                {
                    try
                    {
                        // Both network failures and save failures inside this block return null,
                        // so the caller cannot tell them apart from "not found".
                        var remoteProduct = await httpClientHelper.Get<ProductView>($"api/PosProducts/{Code}", true);

                        if (remoteProduct != null)
                        {
                            using var dbContext = await _POSDbContext.CreateDbContextAsync();
                            // Inserts the fetched row; if a row with the same key is already
                            // stored, that row is updated with the fetched values instead.
                            try
                            {
                                await dbContext.PosProducts.AddAsync(remoteProduct);
                                await dbContext.SaveChangesAsync();
                            }
                            catch (DbUpdateException)
                            {
                                dbContext.ChangeTracker.Clear();
                                dbContext.PosProducts.Update(remoteProduct);
                                await dbContext.SaveChangesAsync();
                            }
                        }
                        return remoteProduct;
                    }
                    catch
                    {
                        // Handle exceptions during API fetch and save
                        return null;
                    }
                }
                else
                {
                    return null; // Offline, no remote data found
                }
            });
        }
        /// <summary>
        /// Matches the trimmed code against the trimmed Barcode or Sku of each stored product. If
        /// nothing matches, it retries with a 7-character prefix for 13-character codes starting
        /// with '2'. Throws instead of returning null when both attempts fail.
        /// </summary>
        public async Task<ProductView?> FindProduct(string Code)
        {
            using var dbContext = await _POSDbContext.CreateDbContextAsync();
            Code = Code.Trim();
            ProductView? productView = null;
            productView = await dbContext.PosProducts.Where(v => v.Barcode.Trim().Equals(Code) || v.Sku.Trim().Equals(Code)).FirstOrDefaultAsync();

            // Example: "2123456012345" has length 13 and starts with '2', so a second query uses
            // "2123456". A 12-character code, or one starting with any other digit, skips this
            // retry.
            if (productView == null && Code.Length == 13 && Code[0] == '2')
            {
                var scaleCode = Code.Substring(0, 7);
                productView = await dbContext.PosProducts.Where(v => v.Barcode.Trim().Equals(scaleCode) || v.Sku.Trim().Equals(scaleCode)).FirstOrDefaultAsync();
            }

            if (productView == null)
            {
                throw new Exception("Product Was Not Found");
            }
            return productView;
        }
        /// <summary>
        /// Returns every stored category, cached under "PosCategories"; a null cached value is
        /// replaced by an empty list so callers can enumerate without a check.
        /// </summary>
        public async Task<IEnumerable<PosCategoryView>> GetListOfCategories()
        {
            var result = await _cacheService.GetOrAddAsync("PosCategories", async () =>
            {
                using var dbcontext = await _POSDbContext.CreateDbContextAsync();
                return await dbcontext.PosCategories
                                   .ToListAsync();

            });
            return result ?? new List<PosCategoryView>();
        }
        /// <summary>
        /// Returns one page of products ordered by ProductTypeId. Skip is (pageNumber - 1) *
        /// pageSize, so page 3 at 12 per page skips 24 rows. With RequirePluProducts false (the
        /// default), only BarcodeTypeId 1 products are returned; true or null keeps all barcode
        /// types.
        /// </summary>
        public async Task<IEnumerable<ProductView>> GetProducts(int pageNumber = 1, int categoryId = 0, int ItemsperPage = 12, string SearchString = "", bool? RequirePluProducts = false)
        {
            int pageSize = ItemsperPage;
            int skip = (pageNumber - 1) * pageSize;
            using var dbcontext = await _POSDbContext.CreateDbContextAsync();

            IQueryable<ProductView>? ProductListQueryable = dbcontext.PosProducts
                                   .OrderBy(v => v.ProductTypeId).AsQueryable();
            if (ProductListQueryable != null)
            {
                ProductListQueryable = ProductListQueryable.OrderBy(v => v.ProductTypeId);
                if (RequirePluProducts.HasValue && !RequirePluProducts.Value)
                {
                    ProductListQueryable = ProductListQueryable.Where(v => v.BarcodeTypeId == 1);
                }
                if (categoryId != 0)
                {
                    // Expands the chosen category to itself and all descendants, so selecting a
                    // parent also lists products filed under its sub-categories.
                    var AllCategories = await GetListOfCategories();
                    List<PosCategoryView> CategoryIdWithChildren = GetCategoryWithChildren(categoryId, AllCategories.ToList());
                    var categoryIds = CategoryIdWithChildren.Select(b => b.Id).ToList();
                    ProductListQueryable = ProductListQueryable.Where(x => categoryIds.Contains(x.CategoryId));
                }

                if (!String.IsNullOrEmpty(SearchString))
                {
                    SearchString = SearchString.ToUpper();
                    // Upper-casing both the search text and the stored names makes the match
                    // ignore case; either the first or the second product name may contain it.
                    ProductListQueryable = ProductListQueryable.Where(x => x.ProductName.ToUpper().Contains(SearchString) || x.ProductName2.ToUpper().Contains(SearchString));
                }
                return await ProductListQueryable.Skip(skip).Take(pageSize).ToListAsync();
            }
            else
            {
                return new List<ProductView>();
            }
        }
        /// <summary>
        /// Finds products sharing tags with the products whose names match SearchString. It returns
        /// one page plus the total count, and returns empty results for an empty search or any
        /// exception. The same paging, PLU and category rules as GetProducts apply, and only
        /// products with a non-empty ProductTags value are considered.
        /// </summary>
        public async Task<ProductResult> GetSimilarProducts(int pageNumber = 1, int categoryId = 0, int ItemsperPage = 6, string SearchString = "", bool? RequirePluProducts = false)
        {
            try
            {
                if (string.IsNullOrEmpty(SearchString))
                {
                    return new ProductResult { Products = new List<ProductView>(), TotalCount = 0 };
                }
                int pageSize = ItemsperPage;
                int skip = (pageNumber - 1) * pageSize;
                using var dbcontext = await _POSDbContext.CreateDbContextAsync();

                IQueryable<ProductView>? ProductListQueryable = dbcontext.PosProducts.AsQueryable();
                ProductListQueryable = ProductListQueryable.Where(v => !string.IsNullOrEmpty(v.ProductTags));
                if (ProductListQueryable != null)
                {
                    ProductListQueryable = ProductListQueryable.OrderBy(v => v.ProductTypeId);
                    if (RequirePluProducts.HasValue && !RequirePluProducts.Value)
                    {
                        ProductListQueryable = ProductListQueryable.Where(v => v.BarcodeTypeId == 1);
                    }
                    if (categoryId != 0)
                    {
                        var AllCategories = await GetListOfCategories();
                        List<PosCategoryView> CategoryIdWithChildren = GetCategoryWithChildren(categoryId, AllCategories.ToList());
                        var categoryIds = CategoryIdWithChildren.Select(b => b.Id).ToList();
                        ProductListQueryable = ProductListQueryable.Where(x => categoryIds.Contains(x.CategoryId));
                    }
                    // Captured before the name filter, so the similar set may include tagged
                    // products whose names do not contain the search text.
                    var similarProductsQueryable = ProductListQueryable;
                    if (!String.IsNullOrEmpty(SearchString))
                    {
                        SearchString = SearchString.ToUpper();
                        ProductListQueryable = ProductListQueryable.Where(x => x.ProductName.ToUpper().Contains(SearchString) || x.ProductName2.ToUpper().Contains(SearchString));

                        // Runs the name-filtered query now to collect the '#'-separated tag
                        // strings of the matching products.
                        var productTagsList = await ProductListQueryable.Select(v => v.ProductTags).ToListAsync();
                        // Example: tag strings "red#big" and "big#soft" split, de-duplicate and
                        // rejoin to "red#big#soft".
                        string allTags = string.Join("#", productTagsList
                                                        .Where(tags => tags != null)
                                                        .SelectMany(tags => tags.Split('#'))
                                                        .Distinct());
                        // Contains is a substring test on the joined string, so with
                        // "red#big#soft" a product tagged "soft" qualifies, and so does any
                        // TagName that is a substring of it.
                        similarProductsQueryable = similarProductsQueryable
                                                 .Where(v => v.ProductTagsList.Any(tag => allTags.Contains(tag.TagName)));
                    }
                    // Counted before Skip and Take, so TotalCount covers every similar product and
                    // can drive the page count.
                    int totalCount = await similarProductsQueryable.CountAsync();

                    var products = await similarProductsQueryable.Skip(skip).Take(pageSize).ToListAsync();

                    return new ProductResult { Products = products, TotalCount = totalCount };
                }
                else
                {
                    return new ProductResult { Products = new List<ProductView>(), TotalCount = 0 };
                }
            }
            catch (Exception det)
            {
                Console.WriteLine(det.Message);
                return new ProductResult { Products = new List<ProductView>(), TotalCount = 0 };
            }
            
        }

        /// <summary>
        /// One page of products together with the count of all matches across every page.
        /// </summary>
        public class ProductResult
        {
            public IEnumerable<ProductView> Products { get; set; }
            public int TotalCount { get; set; }
        }

        /// <summary>
        /// Has no RequirePluProducts parameter, so the count only lines up with GetProducts pages
        /// when GetProducts is called with RequirePluProducts false.
        /// </summary>
        public async Task<int> GetProductsCount(int categoryId = 0, string SearchString = "")
        {
            using var dbcontext = await _POSDbContext.CreateDbContextAsync();

            IQueryable<ProductView>? ProductListQueryable = dbcontext.PosProducts.AsQueryable();

            // Like GetProducts with its defaults, this count includes the category and its
            // children and only BarcodeTypeId 1 products.
            ProductListQueryable = ProductListQueryable.Where(v => v.BarcodeTypeId == 1);
            if (categoryId != 0)
            {
                var AllCategories = await GetListOfCategories();
                var categoryIds = GetCategoryWithChildren(categoryId, AllCategories.ToList()).Select(b => b.Id).ToList();
                ProductListQueryable = ProductListQueryable.Where(x => categoryIds.Contains(x.CategoryId));
            }


            if (!String.IsNullOrEmpty(SearchString))
            {
                SearchString = SearchString.ToUpper();
                ProductListQueryable = ProductListQueryable.Where(x => x.ProductName.ToUpper().Contains(SearchString) || x.ProductName2.ToUpper().Contains(SearchString));
            }

            return await ProductListQueryable.CountAsync();
        }
        /// <summary>
        /// Returns the category followed by its descendants in depth-first order. The list is empty
        /// when categoryId is not among the given categories.
        /// </summary>
        private List<PosCategoryView> GetCategoryWithChildren(int categoryId, List<PosCategoryView> CategoriesList)
        {
            List<PosCategoryView> resultCatVMsList = new List<PosCategoryView>();
            AddCategoryAndChildren(categoryId, resultCatVMsList, CategoriesList);
            return resultCatVMsList;
        }

        private void AddCategoryAndChildren(int categoryId, List<PosCategoryView> result, List<PosCategoryView> CategoriesList)
        {
            // Find the category by Id
            var category = CategoriesList.FirstOrDefault(c => c.Id == categoryId);

            // The Contains check stops a category from being added twice. It also ends the
            // recursion if ParentId values form a loop, such as A under B and B under A.
            if (category != null && !result.Contains(category))
            {
                result.Add(category); // Add the category itself

                // Find and add all child categories
                foreach (var child in CategoriesList.Where(c => c.ParentId == category.Id).ToList())
                {
                    AddCategoryAndChildren(child.Id, result, CategoriesList); // Recursively add the child categories
                }
            }
        }

        /// <summary>
        /// When offline, returns a new empty ProductImageBase64 without a request. When online,
        /// returns whatever the API call yields for the relative path, placed unescaped in the
        /// query string.
        /// </summary>
        public async Task<ProductImageBase64> GetBase64Image(string path)
        {
            var ImageBase66 = new ProductImageBase64();
            if (await _connectivityHelper.IsOnline())
            {
                ImageBase66 = await httpClientHelper.Get<ProductImageBase64>($"api/Product/Base64ProductImage?RelativePath={path}", true);
            }
            return ImageBase66;
        }

    }
}
