/*
 * Code-behind for a currency search box. OnParametersSet turns a PartnerId of 0 into null and
 * remembers the last partner it saw. When a dropdown change carries an item, the full Currencies
 * object is passed on through CurrencySelected.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Syncfusion.Blazor.DropDowns;
using GaldaTra.Common.Helper;

namespace GaldaTra.Common.Components.SearchBoxes
{
    public partial class SearchCurrencies : ComponentBase
    {
        [Inject] private HttpClientHelper httpClient { get; set; }

        [Parameter]
        public int? PartnerId { get; set; } = null;
        [Parameter]
        public string CurrencyName { get; set; } = string.Empty;
        [Parameter]
        public byte CurrencyId { get; set; } = 0;
        [Parameter]
        public bool IsEditing { get; set; } = true;

        [Parameter]
        public EventCallback<GaldaTra.Common.ViewModels.GeneralViewModels.Currencies> CurrencySelected { get; set; }

        [Parameter]
        public EventCallback<bool> IsEditingChanged { get; set; }

        public bool firstRender { get; set; } = true;
        public int? prevPartner { get; set; } = null;
        protected override void OnParametersSet()
        {
            try
            {
                // A PartnerId of 0 is treated the same as no partner. For example, 0 on the first
                // set becomes null and is stored in prevPartner, so a later 0 also matches and
                // returns early.
                PartnerId = PartnerId == 0 ? null : PartnerId;
                // After the first set, the rest of the method is skipped when the partner is
                // unchanged.
                if (!firstRender && prevPartner == PartnerId)
                    return;

                firstRender = false;
                prevPartner = PartnerId;
            }
            catch (Exception)
            {
            }
        }

        public async Task CurrencyChangedExt(ChangeEventArgs<byte, GaldaTra.Common.ViewModels.GeneralViewModels.Currencies> args)
        {
            GaldaTra.Common.ViewModels.GeneralViewModels.Currencies args_ = args.ItemData;
            // A change that has no item data, such as a cleared selection, raises no event.
            if (args_ is null)
                return;

            await CurrencySelected.InvokeAsync(args_);
        }
    }
}
