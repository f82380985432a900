/*
 * Holds the open state and product selection for a product history view. Open stores the product
 * id, master flag and location and makes the view visible. Trans translates the header text only
 * when the interface language is Arabic.
 */
using Microsoft.AspNetCore.Components;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.ProductComponents
{
    public class ProductHistoryComponentV2Base<TItem> : ComponentBase
    {
        [Parameter]
        public EventCallback OnProductSelected { get; set; }
        public ProductHistoryCompV2? Comp_ProductHistoryComp { get; set; }
        public int? ProductId { get; set; }
        [Parameter]
        public bool IsMaster { get; set; } = false;
        protected short? LocationId { get; set; }
        [Parameter]
        public string? Sku { get; set; }
        [Inject] private LanguageHelper languageHelper { get; set; }
        /// <summary>
        /// The language code is compared in lowercase, so "AR" also matches. Keys missing from
        /// header come back unchanged.
        /// </summary>
        public string Trans(string key)
        {
            if (languageHelper.LangCode.ToLower() == "ar")
            {
                return header.GetValueOrDefault(key, key);
            }
            else
            {
                return key;
            }
        }
        public Dictionary<string, string> header { get; set; } = new Dictionary<string, string>
    {
        {"Product History","حركة الصنف"}
    };
        public bool Show { get; set; }
        /// <summary>
        /// Stores the selection and shows the view without loading any data itself.
        /// </summary>
        public async Task Open(int? productId,
            bool isMaster = false,
            short? locationId = null) // Optional parameter 
        {
            Show = true;
            ProductId = productId;
            IsMaster = isMaster;
            LocationId = locationId;
            StateHasChanged();
        }
    }
}
