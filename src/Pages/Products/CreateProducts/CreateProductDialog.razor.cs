/*
 * A Blazor dialog that builds a new product with its units, optional barcodes, a retail price and
 * an optional supplier reference, then sends it to the product service. OpenDialog,
 * OpenDialogFromTransactions and CreateDuplicate load lookup data through DataSetup and fill the
 * form. The category and unit handlers edit the shared ProductUnits list. ProductSaveValidations
 * checks the form and either stops with a message, tooltip or reference modal, or calls
 * CreateProduct. After saving, the dialog goes to the product page, resets for another entry, or
 * passes the new SKU to the caller; CancelProductCreation and the end of CreateProduct clear the
 * shared state.
 */
using Blazored.Toast.Services;
using Syncfusion.Blazor.DropDowns;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Popups;
using GaldaTra.Common.Components.ProductComponents;
using GaldaTra.Common.Components.SearchBoxes;
using GaldaTra.Common.Extensions;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.Product;
using GaldaTra.Common.Services.Settings;
using GaldaTra.Common.Shared;
using GaldaTra.Common.ViewModels.Masters;
using GaldaTra.Common.ViewModels.Products;
using GaldaTra.Common.ViewModels.Products.Pricing;
using GaldaTra.Common.ViewModels.UOM;
using Microsoft.AspNetCore.Authorization;
using SoldaRa.Shared.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GaldaTra.Common.UIComponents;

namespace GaldaTra.Common.Pages.Products.CreateProducts
{
    [Authorize]
    public partial class CreateProductDialog
    {

        //==========================================Variables===========================================//
        [CascadingParameter] public Error Error { get; set; } = new();
        [Inject] public DictionaryService DictionarySrv { get; set; } = null!;
        [Inject] public LanguageHelper _languageHelper { get; set; } = null!;
        [Inject] public IToastService ToastService { get; set; } = null!;
        [Inject] public NavigationManager NavigationManager { get; set; } = null!;
        [Inject] public UnitsOfMeasureService UOMService { get; set; } = null!;
        [Inject] public ProductsService ProductsService { get; set; } = null!;
        [Inject] public PriceGroupService PriceGroupService { get; set; } = null!;

        /// <summary>
        /// Although this is a parameter, the dialog also sets it itself: true when opening, false
        /// on cancel or after a save that does not keep the form open.
        /// </summary>
        [Parameter] public bool DialogOpened { get; set; } = false!;
        [Parameter] public int? ScreenExpCAllerID { get; set; } = 2;

        /// <summary>
        /// When true, a save goes to the product page, or resets the form if SaveAndAdd is set;
        /// when false, the new SKU goes to ProductAddedSku instead. OpenDialogFromTransactions sets
        /// it to false.
        /// </summary>
        [Parameter] public bool NavigateToDetailsPage { get; set; } = true;
        [Parameter] public EventCallback<string> ProductAddedSku { get; set; }
        [Parameter] public EventCallback AfterProductCreated { get; set; }
        /// <summary>
        /// Passed as the forceLoad argument of NavigateTo when CreateProduct goes to the new
        /// product's page.
        /// </summary>
        [Parameter] public bool ForceReloadAfterSave { get; set; } = false!;



        public Dictionary<string, string> PDictionary { get; set; } = new();
        /// <summary>
        /// Looks the text up in the screen dictionary; a key that is not there gives null, not the
        /// original text.
        /// </summary>
        public string TranslateTxt(string Txt) => PDictionary.GetValueOrDefault(Txt);
        public ProductDetailDto CreatedProduct { get; set; } = new();
        public bool DictionaryInitialized { get; set; }
        public bool EnableProductNameEditing { get; set; } = false;
        public SupplierReferenceDto ProductSupplierReference { get; set; } = new();
        /// <summary>
        /// When true, saving requires a supplier and a reference, checks that reference for
        /// duplicates and attaches it to the new product marked as main.
        /// </summary>
        public bool AddProductRef { get; set; } = false;
        public List<ProductUnitsDto> ProductUnits { get; set; } = new();
        public PriceGroups ProductPriceGroups { get; set; } = new();
        /// <summary>
        /// Set from whether GetPriceGroupByLocation returned a price group; CreateProduct checks
        /// ProductPriceGroups itself before adding a retail price.
        /// </summary>
        public bool HasPricegroup { get; set; } = false;
        /// <summary>
        /// Set to false only when the dialog is opened from a transaction with a supplier fixed in
        /// advance.
        /// </summary>
        public bool AllowSupplierChange { get; set; } = true;
        /// <summary>
        /// When set together with NavigateToDetailsPage, a successful save keeps the dialog open
        /// and resets it for the next product.
        /// </summary>
        public bool SaveAndAdd { get; set; } = false;

        public List<ProductTypeDto> ProductTypes { get; set; } = new();
        public List<UnitCategoryDto> UOMCategorylist { get; set; } = new();
        public List<UnitOfMeasureDto> UnitsList { get; set; } = new();
        public string ErrorMessage { get; set; } = string.Empty;
        public SfTooltip UnitsTooltip { get; set; } = new();
        public string UnitsErrorMessage { get; set; } = string.Empty;
        public SfTooltip RefTooltip { get; set; } = new();

        /// <summary>
        /// For Arabic, OpenDialog and CreateDuplicate swap these two classes between the product
        /// name and the foreign name inputs.
        /// </summary>
        string ProductNameCssClass { get; set; } = "e-custom2";
        string ForeignNameCssClass { get; set; } = "e-custom";
        public SearchProductsByReference ProductRefModal { get; set; } = new();
        public SfDropDownList<byte, UnitOfMeasureDto> UnitOfMeasure { get; set; } = new();
        public SfDropDownList<byte, UnitCategoryDto> UnitOfMeasureCategory { get; set; }
        public CategorySelection categorySelectionComp { get; set; } = new();

        /// <summary>
        /// DataSetup must run before ResetForm, because ResetForm takes the first unit category and
        /// its base unit from the lists that DataSetup loads. Any failure is passed to the
        /// cascading Error component instead of being thrown.
        /// </summary>
        public async Task OpenDialog()
        {
            try
            {
                await DataSetup();
                ResetForm();
                if (_languageHelper.LangCode == "ar")
                {
                    ProductNameCssClass = "e-custom";
                    ForeignNameCssClass = "e-custom2";
                }
                DictionaryInitialized = true;
                DialogOpened = true;
                StateHasChanged();

            }
            catch (Exception ex)
            {
                await Error.ProcessError(ex);
            }

        }
        /// <summary>
        /// Loads the screen dictionary, the price group for the location, product types, unit
        /// categories and units. Exceptions are rethrown to the caller.
        /// </summary>
        public async Task DataSetup()
        {
            try
            {
                PDictionary = await DictionarySrv.GetScreenDictionaryAsync(38);
                ProductPriceGroups = await PriceGroupService.GetPriceGroupByLocation();

                if (ProductPriceGroups == null)
                {
                    HasPricegroup = false;
                }
                else
                {
                    HasPricegroup = true;
                }

                var allProductTypes = await ProductsService.GetProductTypes();
                // Only product types flagged CreateDirectly are offered in the form.
                ProductTypes = allProductTypes.Where(t => t.CreateDirectly == true).ToList();
                UOMCategorylist = (await UOMService.GetCategories()).ToList();
                UnitsList = (await UOMService.GetUnits()).ToList();
            }
            catch (Exception)
            {
                throw;
            }


        }
        /// <summary>
        /// A supplier id fixes the supplier reference and turns on reference entry; when IsCustomer
        /// is true the id is ignored. In both cases the name is editable and no page navigation
        /// happens after the save.
        /// </summary>
        public async Task OpenDialogFromTransactions(int? supplierId = null, bool IsCustomer = false)
        {
            if (supplierId.HasValue && IsCustomer == false)
            {
                AddProductRef = true;
                AllowSupplierChange = false;
                ProductSupplierReference.SupplierId = supplierId;
            }

            EnableProductNameEditing = true;
            NavigateToDetailsPage = false;
            await OpenDialog();
        }
        /// <summary>
        /// Prefills the form from an existing product without calling ResetForm and without
        /// catching errors. Only product types 1 and 5 are copied; for any other type,
        /// CreatedProduct and ProductUnits keep whatever they held before.
        /// </summary>
        public async Task CreateDuplicate(int ProductMasterId)
        {
            await DataSetup();
            var prodShow = await ProductsService.GetProductsDetails(ProductMasterId);
            if (prodShow.ProductTypeId == 1 || prodShow.ProductTypeId == 5)
            {
                CreatedProduct = new ProductDetailDto()
                {
                    ProductTypeId = prodShow.ProductTypeId,
                    UnitCategoryId = prodShow.UnitCategoryId,
                    CategoryId = prodShow.CategoryId,
                    ProductTitle = prodShow.ProductTitle,
                    ProductTitle2 = prodShow.ProductTitle2,
                    Expires = prodShow.Expires,
                    HasVariants = prodShow.HasVariants,
                    Products = new()
                };
                if (prodShow.Products != null && prodShow.Products.Any())
                {
                    var product = prodShow.Products.First();
                    if (product.ProductUnits != null && product.ProductUnits.Any())
                    {
                        // The source product must have a unit with PackUnits 1, or First throws
                        // InvalidOperationException.
                        var mainunit = product.ProductUnits.First(u => u.PackUnits == 1);

                        var recreatedUnit = new ProductUnitsDto
                        {
                            Id = 1,
                            UnitOfMeasureId = mainunit.UnitOfMeasureId,
                            PackUnits = mainunit.PackUnits,
                            AllowChanging = mainunit.AllowChanging,
                        };

                        // Units start from a fresh list, so no rows from before remain.
                        ProductUnits = new() { recreatedUnit };

                        // The other units get Ids in order after the main unit, for example 2 and
                        // 3 for two extra units. Barcodes and prices are not copied.
                        foreach (var item in product.ProductUnits.Where(u => u.PackUnits != 1))
                        {
                            recreatedUnit = new ProductUnitsDto
                            {
                                Id = ProductUnits.Count() + 1,
                                UnitOfMeasureId = item.UnitOfMeasureId,
                                PackUnits = item.PackUnits,
                                AllowChanging = item.AllowChanging,
                            };
                            ProductUnits.Add(recreatedUnit);
                        }
                    }
                }
            }
            if (_languageHelper.LangCode == "ar")
            {
                ProductNameCssClass = "e-custom";
                ForeignNameCssClass = "e-custom2";
            }
            DictionaryInitialized = true;
            DialogOpened = true;
            StateHasChanged();
        }

        /// <summary>
        /// Closes the dialog and clears the error, the supplier reference, its lock and the unit
        /// rows.
        /// </summary>
        public void CancelProductCreation()
        {
            ErrorMessage = string.Empty;
            DialogOpened = false;
            AddProductRef = false;
            ProductSupplierReference = new();
            AllowSupplierChange = true;
            ProductUnits = new();
            categorySelectionComp.Dispose();
        }
        /// <summary>
        /// A new row can be added only when every existing row has a unit and a packing above 0.
        /// The new Id is one above the largest current Id, so Ids 1 and 3 give 4, and an empty list
        /// gives 1.
        /// </summary>
        public void AddUnit()
        {
            if (ProductUnits.Any(u => u.UnitOfMeasureId == 0 || u.PackUnits <= 0))
            {
                ToastService.ShowWarning("Each product Unit must have a unit selected and a packing greater than 0");
                return;
            }
            ProductUnits.Add(new ProductUnitsDto
            {
                Id = ProductUnits.Select(u => u.Id).DefaultIfEmpty(0).Max() + 1,
                UnitOfMeasureId = 0,
                PackUnits = 0,
                AllowChanging = true
            });
        }
        /// <summary>
        /// A value of 0 means the selection was cleared, so the row is left unchanged. Otherwise
        /// the row takes the unit's name and AllowChanging flag, and its packing from the unit's
        /// UnitRatio. First throws if no row has unitId.
        /// </summary>
        public void ProductUnitchanged(ChangeEventArgs<byte, UnitOfMeasureDto> args, int unitId)
        {
            if (args.Value != 0)
            {
                var unit = ProductUnits.First(u => u.Id == unitId);
                unit.UoMName = args.ItemData.UnitName!;
                unit.AllowChanging = args.ItemData.AllowChanging;
                unit.PackUnits = args.ItemData.UnitRatio;
            }
            StateHasChanged();
        }

        /// <summary>
        /// Limits the input it is bound to to 30 characters; Max20Chars below does the same with
        /// 20.
        /// </summary>
        public Dictionary<string, object> htmlattribute = new()
        {
            {"maxlength","30" }
        };
        public Dictionary<string, object> Max20Chars = new()
        {
            {"maxlength","20" }
        };

        /// <summary>
        /// Changing the category replaces every unit row with one base unit of that category
        /// (UnitTypeId 1, packing 1, locked). If no such unit exists, the row uses a new empty
        /// UnitOfMeasureDto.
        /// </summary>
        public void UOMChange(ChangeEventArgs<byte, UnitCategoryDto> args)
        {
            var defaultunit = UnitsList?.FirstOrDefault(u => u.UnitCategoryId == args.Value && u.UnitTypeId == 1) ?? new();
            ProductUnits = new()
            {
                new ProductUnitsDto
                {
                    Id = 1,
                    UnitOfMeasureId = defaultunit.Id,
                    PackUnits = 1,
                    AllowChanging = false
                }
            };
            StateHasChanged();
        }
        /// <summary>
        /// Ids are not renumbered after a delete, which is why AddUnit takes the largest Id and
        /// does not use the count.
        /// </summary>
        public void DeleteUnit(int Id)
        {
            ProductUnits.RemoveAll(u => u.Id == Id);
            StateHasChanged();
        }
        public bool PreventSave { get; set; } = false;
        /// <summary>
        /// Pressing Enter sets PreventSave, so the next ProductSaveValidations call returns without
        /// saving and clears the flag; any other key clears it at once.
        /// </summary>
        public void DisableSaveOnEnter(KeyboardEventArgs args)
        {
            if (args.Key == "Enter")
            {
                PreventSave = true;
                return;
            }
            PreventSave = false;
        }
        /// <summary>
        /// The checks run in order: required fields, complete units, unique packings, barcodes
        /// already in use, then the supplier reference. The first one that fails stops the save.
        /// </summary>
        public async Task ProductSaveValidations()
        {
            if (PreventSave)
            {
                PreventSave = false;
                return;
            }
            // An expiry date is required only when Expires is set.
            if (string.IsNullOrEmpty(CreatedProduct.ProductTitle) || CreatedProduct.UnitCategoryId == 0 || CreatedProduct.CategoryId == 0 || (CreatedProduct.Expires && CreatedProduct.ExpiryDate == null))
            {
                ErrorMessage = TranslateTxt("All Fields With (*) Are Required");
                return;
            }
            if (ProductUnits.Any(u => u.UnitOfMeasureId == 0 || u.PackUnits <= 0))
            {
                UnitsErrorMessage = "Each product Unit must have a unit selected and a packing greater than 0";
                await UnitsTooltip.OpenAsync();
                return;
            }
            // Two rows with the same packing, for example two units both packing 12, block the
            // save.
            if (ProductUnits
    .GroupBy(u => u.PackUnits)
    .Where(g => g.Count() > 1)
    .Count() > 0)
            {
                UnitsErrorMessage = "Cannot have two units with the Same Packing";
                await UnitsTooltip.OpenAsync();
                return;
            }
            // Check if any barcode exists for the units
            foreach (var unit in ProductUnits)
            {
                // Only barcodes at least 4 characters long after trimming are checked against
                // existing products; the first one found stops the save.
                if (unit.Barcode.Trim().Length >= 4)
                {
                    var CheckedBarcode = await ProductsService.CheckBarcode(unit.Barcode.Trim());
                    if (CheckedBarcode != null)
                    {
                        UnitsErrorMessage = "[" + unit.Barcode.Trim() + "] " + TranslateTxt("Barcode Already Exists");
                        await UnitsTooltip.OpenAsync();
                        return;
                    }
                }

            }

            // Check if any Products Has Reference for the selected supplier
            if (AddProductRef)
            {
                if (ProductSupplierReference.SupplierId == null || ProductSupplierReference.ProductReference == null || ProductSupplierReference.ProductReference.Trim().Length == 0)
                {
                    ErrorMessage = TranslateTxt("All Fields With (*) Are Required");
                    return;
                }
                ErrorMessage = string.Empty;
                // If the same supplier already has this reference, it is cleared and the tooltip
                // opens. If only other suppliers have it, the modal opens and its answer comes
                // back through OnSaveProductReference. Either way this call does not save.
                var prodsRefs = (await ProductsService.GetSupplierReferenceByRef(ProductSupplierReference.ProductReference)).ToList();
                if (prodsRefs.Count > 0)
                {
                    var prodrefsame = prodsRefs.FirstOrDefault(r => r.SupplierId == ProductSupplierReference.SupplierId);
                    var prodrefdifferentsupplier = prodsRefs.FirstOrDefault();
                    if (prodrefsame != null)
                    {
                        await RefTooltip.OpenAsync();
                        ProductSupplierReference.ProductReference = string.Empty;
                    }
                    else if (prodrefdifferentsupplier != null)
                    {
                        await ShowProductRefModal();
                    }
                    return;
                }
                else
                {
                    // No product uses this reference, so any tooltip still showing from an earlier
                    // attempt is closed before saving.
                    await RefTooltip.CloseAsync();
                }
            }

            // Create Product && Go to Product Page
            await CreateProduct();
        }

        /// <summary>
        /// Turns the unit rows into the product to save, sends it to the service, and then
        /// navigates, resets, or reports the SKU. The unit rows themselves are sent, so they are
        /// changed in place.
        /// </summary>
        public async Task CreateProduct()
        {
            await UnitsTooltip.CloseAsync();
            foreach (var unit in ProductUnits)
            {
                // The local row Ids are cleared to 0 before the rows are sent.
                unit.Id = 0;
                // Each barcode of 4 or more characters becomes a barcode entry whose descriptions
                // are cut to 30 characters, so a 45-character title keeps its first 30.
                if (unit.Barcode.IsNullOrEmpty() == false && unit.Barcode.Length >= 4)
                {
                    unit.ProductBarcodes = new(){
                        new BarcodeDto()
                        {
                            Barcode = unit.Barcode,
                            IsSystemGenerated = false,
                            BarcodeTypeId = 1,
                            ShortDescription = CreatedProduct.ProductTitle.Substring(0, Math.Min(30, CreatedProduct.ProductTitle.Length)),
                            ForeignDescription =  CreatedProduct.ProductTitle2?.Substring(0, Math.Min(30, CreatedProduct.ProductTitle2.Length)) ?? "",
                            ExpiryDate = CreatedProduct.ExpiryDate
                        }
                    };
                }
                // A retail price is added only for a price above 0 and only when a price group was
                // loaded.
                if (unit.price > 0 && ProductPriceGroups != null)
                {
                    unit.ProductRetails = new()
                    {
                        new RetailDto
                        {
                            PriceGroupId = ProductPriceGroups.Id,
                            Retail = unit.price
                        }
                    };
                }
            }
            var newProduct = new NewProductDto
            {
                ProductMasterId = 0,
                ProductName = CreatedProduct.ProductTitle,
                ProductName2 = CreatedProduct.ProductTitle2,
                DateCreated = DateTime.Now,
                DateLastModified = DateTime.Now,
                CreatedByName = "",
                UpdatedByName = "",
                ProductUnits = ProductUnits,
                ProductSupplierReferences = new(),
                ProductAttributeVariants = new()
            };
            if (AddProductRef)
            {
                ProductSupplierReference.IsMain = true;
                newProduct.ProductSupplierReferences.Add(ProductSupplierReference);
            }
            // After ResetForm or CreateDuplicate, Products is an empty list, so it ends up holding
            // just this product.
            if (CreatedProduct.Products == null)
            {
                CreatedProduct.Products = new() { newProduct };
            }
            else
            {
                CreatedProduct.Products.Add(newProduct);
            }

            // CreatedProduct is replaced by what the service returns; the Id used for navigation
            // and the SKU sent to the caller come from this result.
            CreatedProduct = await ProductsService.NewProduct(CreatedProduct);
            ErrorMessage = string.Empty;
            StateHasChanged();
            if (NavigateToDetailsPage)
            {
                // Keeps the dialog open, tells the parent a product was created, then clears the
                // form and the category picker.
                if (SaveAndAdd)
                {
                    await AfterProductCreated.InvokeAsync();
                    ResetForm();
                    categorySelectionComp.clear();
                    StateHasChanged();

                    return;
                }
                NavigationManager.NavigateTo($"BO/Products/{CreatedProduct.Id}", ForceReloadAfterSave);
            }
            else
            {
                if (ProductAddedSku.HasDelegate)
                {
                    // Sends the SKU of the first saved product, or an empty string if there is
                    // none.
                    await ProductAddedSku.InvokeAsync(CreatedProduct.Products?.FirstOrDefault()?.Sku ?? string.Empty);
                }
            }
            categorySelectionComp.Dispose();
            DialogOpened = false;
            AddProductRef = false;
            ProductSupplierReference = new();
            AllowSupplierChange = true;

        }

        /// <summary>
        /// Handles the answer from the reference modal: true saves the product with the reference
        /// as entered, and false clears the reference so the user can enter another one.
        /// </summary>
        public async Task OnSaveProductReference(bool saved)
        {

            if (saved)
            {
                await CreateProduct();
                return;
            }
            ProductSupplierReference.ProductReference = string.Empty;
            return;
        }
        public async Task ShowProductRefModal()
        {
            await ProductRefModal.Open();
        }
        /// <summary>
        /// Starts a new product of type 1 in the first unit category, with one locked base unit of
        /// packing 1. If that category has no base unit, ProductUnits is left as it was.
        /// </summary>
        public void ResetForm()
        {
            CreatedProduct = new()
            {
                ProductTypeId = 1,
                UnitCategoryId = UOMCategorylist?.FirstOrDefault()?.Id ?? 0,
                HasVariants = false,
                Products = new()
            };

            var mainUnit = UnitsList?.FirstOrDefault(u =>
            u.UnitCategoryId == CreatedProduct.UnitCategoryId
         && u.UnitTypeId == 1);

            if (mainUnit != null)
                ProductUnits = new()
                {
                   new ()
                {
                    Id = 1,
                    UnitOfMeasureId = mainUnit.Id,
                    PackUnits = 1,
                    AllowChanging = false
                }
                };
        }
    }
}
