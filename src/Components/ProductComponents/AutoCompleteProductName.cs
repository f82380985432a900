/*
 * Blazor autocomplete for choosing a product name. Each time parameters are set, it rebuilds a
 * search URL from the category and a variant filter. Opening the popup is cancelled while no
 * category is set, and each opening records whether the category changed since the previous one.
 * On a value change it finds the matching item among those the autocomplete holds and reports the
 * name, category and matched product to the parent through callbacks.
 */
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Components.SyncfusionAdaptors;
using GaldaTra.Common.Pages.InventoryQuavoto.Products;
using GaldaTra.Common.Services;

namespace GaldaTra.Common.Components.ProductComponents
{
    public partial class AutoCompleteProductName : ComponentBase
    {
        #region PARAMETERS
        [Parameter]
        public EventCallback<string> SelectedNameChanged { get; set; }
        [Parameter]
        public EventCallback<bool> IsEditingChanged { get; set; }

        [Parameter]
        public EventCallback<bool> OnNameSelected { get; set; }

        [Parameter]
        public EventCallback<int> CategoryIdChanged { get; set; }

        [Parameter]
        public EventCallback<ProductListDto> NameChosen { get; set; }

        [Parameter]
        public EventCallback<ProductListDto> ProductSearchChanged { get; set; }


        [Inject]
        public DictionaryService Dictionary { get; set; }


        #endregion
        #region PARAMETERS VARIABLES
        [Parameter]
        public string SelectedName { get; set; }

        [Parameter]
        public int CategoryId { get; set; }


        [Parameter]
        public ProductListDto ProductSearch { get; set; }

        protected int? CategoryIdPrevious { get; set; }

        #endregion
        #region UI FORM
        [Parameter]
        public string TextboxPlaceholder { get; set; } = string.Empty;
        [Parameter]
        public bool IsEditing { get; set; } = true;
        [Parameter]
        public string stringChecked { get; set; } = "All";

        [Parameter]
        public string CssClass { get; set; } = string.Empty;
        #endregion
        #region ORDINARY VARIABLES
        public SfAutoComplete<string, ProductListDto> ProductsAutoComplete { get; set; }
        public string urlstring { get; set; } = string.Empty;
        #endregion
        #region LOGIC VARIABLES
        public bool Visible { get; set; }
        #endregion

        public bool ResetPage { get; set; } = true;
        #region DICTIONARY
        public string TranslateTxt(string key)
        {
            return Dictionary.GetDictionaryValue(key);
        }
        public Dictionary<string, string> PDictionary { get; set; } = new();


        /// <summary>
        /// Extra input attributes that cap typed text at 120 characters.
        /// </summary>
        public Dictionary<string, object> Max120Chars = new Dictionary<string, object>()
    {   {"maxlength", "120"}
    };
        #endregion
        protected override async Task OnInitializedAsync()
        {
            try
            {
                PDictionary = Dictionary.ChosenDictionary;
                // An empty placeholder falls back to the dictionary entry; if that key is missing
                // the indexer throws, the catch below logs it, and Visible stays false.
                TextboxPlaceholder = TextboxPlaceholder.Length == 0 ? PDictionary["Select a Name"] : TextboxPlaceholder;
                Visible = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected async Task OnValueSelect()
        {
            // The popup is hidden only once the component reference has been captured.
            if (ProductsAutoComplete != null)
            {
                await ProductsAutoComplete.HidePopupAsync();
            }
        }

        protected override void OnParametersSet()
        {
            // For example, CategoryId 5 with "WithVariants" gives
            // api/Product/AutoSearch?categoryId=5&hasVariants=1; any other value, including the
            // default "All", leaves out the hasVariants filter.
            switch (stringChecked)
            {
                case "WithoutVariants":
                    urlstring = $"api/Product/AutoSearch?categoryId={CategoryId}&hasVariants=0";
                    break;

                case "WithVariants":
                    urlstring = $"api/Product/AutoSearch?categoryId={CategoryId}&hasVariants=1";
                    break;

                default: urlstring = $"api/Product/AutoSearch?categoryId={CategoryId}";
                    break;
            }
        }


        public async Task valueChanged(string value)
        {
            SelectedName = value;
            await SelectedNameChanged.InvokeAsync(SelectedName);
            IEnumerable<ProductListDto> DataSource = await ProductsAutoComplete.GetItemsAsync();
            // The match is by exact ProductName against the current items, so the first item wins
            // among duplicates; typed text with no match leaves ProductSearch null and reports
            // false below.
            var variant = DataSource.FirstOrDefault(S => S.ProductName == value);

            ProductSearch = variant;
            // The category is reported whether or not a product matched.
            await CategoryIdChanged.InvokeAsync(CategoryId);

            if (variant != null)
            {
                await OnNameSelected.InvokeAsync(true);
                await NameChosen.InvokeAsync(variant);
                await ProductSearchChanged.InvokeAsync(ProductSearch);
            }
            else
            {
                await OnNameSelected.InvokeAsync(false);
            }
        }

        public void Opened(PopupEventArgs args)
        {
            // Category 0 means none is chosen, so the list is not opened.
            if (CategoryId == 0)
            {
                args.Cancel = true;
            }

            // True on the first opening, when the previous value is still null, or whenever the
            // category differs: previous 3, now 4 gives true; 4 again gives false. The previous
            // value is updated even when the opening was cancelled.
            ResetPage = CategoryIdPrevious != CategoryId ? true : false;

            CategoryIdPrevious = CategoryId;
        }
    }
}
