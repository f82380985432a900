/*
 * Drives a Blazor product image gallery. It loads the images of the product passed in
 * ProductDetails, keeps one image selected for display, and lets the user upload or delete images.
 * SelectedImage and SelectedImageId are the selection state shared by every handler. After an
 * upload completes or a delete is confirmed, the product master's details are fetched again and
 * the image list and selection are rebuilt from the entry whose Id matches this product.
 * DeleteDialog must be set before DeleteConfirmation, OkClick or CancelClick run.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Options;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;
using System.Linq;
using GaldaTra.Common.Helper;
using GaldaTra.Common.Interfaces;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Services;
using GaldaTra.Common.Services.AuthproviderServices;
using GaldaTra.Common.Services.Product;
using SoldaRa.Shared.ViewModels;

namespace GaldaTra.Common.Pages.Products.ProductDetails
{
    public class ProductImagesBase : ComponentBase
    {
        [CascadingParameter(Name = "ApiAddress")]
        public string? ApiAddress { get; set; }
        [Parameter]
        public bool EnableEdit { get; set; } = true;
        [Parameter]
        public bool Disabled { get; set; }
        [Parameter]
        public EventCallback<bool> DisabledChanged { get; set; }
        [Parameter]
        public NewProductDto ProductDetails { get; set; } = new NewProductDto();
        public List<ProductImagesDto> ImagesList { get; set; } = new List<ProductImagesDto>();
        public List<NewProductDto> UpdatedProductDetails { get; set; } = new List<NewProductDto>();
        [Inject] public ProductsService ProductsService { get; set; }
        [Inject] public DictionaryService Dictionary { get; set; } = null!;
        [Inject] public SharedAuthService SharedAuthService { get; set; } = null!;
        [Inject] public IAppLocalStorageService localStorageService { get; set; } = null!;
        [Inject] public NavigationManager navManager { get; set; } = null!;
        [Inject] public IOptions<ApplicationSettings> AppSettings { get; set; }
        public SfDialog DeleteDialog;
        protected async override Task OnInitializedAsync()
        {
            try
            {
                // If ProductImages is null, ToList throws and the exception is only logged, so
                // ImagesList stays the initial empty list and value stays false.
                ImagesList = ProductDetails.ProductImages.ToList();
                // The loop breaks after one pass, so only the first image becomes the initial
                // selection; with no images, SelectedImage stays null and SelectedImageId stays 0.
                foreach (var item in ImagesList)
                {
                    SelectedImage = item.ImageBase64;
                    SelectedImageId = item.Id;
                    break;
                }
                value = true;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        public void OnBtnClick()
        {
            // While Disabled is true, the click leaves Visibility unchanged.
            if (!Disabled)
            {
                Visibility = true;
            }
        }
        public async void DeleteConfirmation()
        {
            await this.DeleteDialog.ShowAsync();
        }
        public void OpenUploader()
        {
            AddImageVisibility = true;
        }
        public bool Visibility { get; set; } = false;
        public bool AddImageVisibility { get; set; } = false;
        public string? SelectedImage { get; set; }
        public int SelectedImageId { get; set; }
        public bool value { get; set; }
        /// <summary>
        /// The image and its Id are set together so that a later delete removes the image being
        /// shown.
        /// </summary>
        public void DisplayImage(string image, int Id)
        {
            SelectedImage = image;
            SelectedImageId = Id;
        }

        public async void OnActionCompleteHandler(ActionCompleteEventArgs args)
        {
            try
            {
                // Convert.ToInt32 turns a null ProductDetails or ProductMasterId into 0. The call
                // returns every product under the master, and the next lines pick this product out
                // of them.
                var res = await ProductsService.GetProductsDetails(Convert.ToInt32(ProductDetails?.ProductMasterId));
                UpdatedProductDetails = res.Products!.ToList();

                // If no product matches, or the match has no images, the list becomes empty rather
                // than null.
                ImagesList = UpdatedProductDetails.FirstOrDefault(x => x.Id == ProductDetails.Id)?.ProductImages?.ToList() ?? new List<ProductImagesDto>();
                foreach (var item in ImagesList)
                {
                    SelectedImage = item.ImageBase64;
                    SelectedImageId = item.Id;
                    break;
                }
                // The handler runs as an uploader callback outside Blazor's own event pipeline, so
                // the re-render is requested through InvokeAsync.
                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {

            }
        }
        public string TranslateTxt(string key)
        {
            return Dictionary.GetDictionaryValue(key);
        }
        public async Task BeforeUploadHandler(BeforeUploadEventArgs args)
        {
            // When UIFramework is "Client", the subdomain comes from the current URL; otherwise it
            // comes from configuration.
            string subDomain = (AppSettings.Value.UIFramework == "Client") ? navManager.GetSubdomain() : AppSettings.Value.Subdomain;
            var accessToken = await localStorageService.GetItemAsync<string>("token");
            byte CompanyId = (await SharedAuthService.GetActiveUserCompany(false)).Id;
            // Each value is wrapped in an anonymous object with a value property and sent in this
            // order: token, company Id, subdomain.
            args.CurrentRequest = new List<object>(){
                new { value = accessToken },
                new { value = CompanyId },
                new{ value = subDomain }
            };
        }
        public async void OkClick()
        {
            try
            {
                await ProductsService.DeleteProductImage(this.SelectedImageId);

                var res = await ProductsService.GetProductsDetails(Convert.ToInt32(ProductDetails?.ProductMasterId));
                UpdatedProductDetails = res.Products!.ToList();
                ImagesList = UpdatedProductDetails.FirstOrDefault(x => x.Id == ProductDetails.Id)?.ProductImages?.ToList() ?? new List<ProductImagesDto>();
                // The selection is cleared before the loop so that deleting the last image leaves
                // nothing selected instead of the removed image.
                SelectedImage = null;
                SelectedImageId = 0;
                foreach (var item in ImagesList)
                {
                    SelectedImage = item.ImageBase64;
                    SelectedImageId = item.Id;
                    break;
                }
                await InvokeAsync(StateHasChanged);
                // The dialog is hidden only after a successful reload; on an exception it stays
                // open and only the message is logged.
                await this.DeleteDialog.HideAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }
        public void CancelClick()
        {
            // Cancelling closes the dialog without deleting anything and leaves the selection
            // unchanged.
            this.DeleteDialog.HideAsync();
        }
    }
}
