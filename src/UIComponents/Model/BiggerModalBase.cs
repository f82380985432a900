/*
 * Generic modal base that pages through items from a caller-supplied ItemsProvider, lets the user
 * pick items, and hands the picked list back through ConfirmAdd. The first page loads on
 * initialization. An Enter key event passed to HandleSearch restarts at page one, and
 * HandleItemLoading appends further pages while the metadata reports more. paginationParams, items
 * and metaData are shared by these loaders, and ItemsToAdd collects selections until
 * HandleAddConfirmed passes it on.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Reflection;
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.RequestViewModel;
using GaldaTra.Common.ViewModels.ResponseDto;

namespace GaldaTra.Common.UIComponents.Model
{
    public class BiggerModalBase<TItem>: ComponentBase
    {
        public bool IsLoading { get; set; } = false ;
        [Inject]public LanguageHelper LanguageHelper { get ; set ;}
        [Parameter]
        public string? ErrorMessage { get; set; }
        [Parameter]
        public EventCallback HandleCancelClicked { get; set; }
        [Parameter]
        public EventCallback<List<TItem>> ConfirmAdd { get; set; }
        [Parameter]
        public Func<PaginationParams, Task<PagedList<TItem>>> ItemsProvider { get; set; }
        [Parameter] public RenderFragment<TItem> Item { get; set; }
        [Parameter] public string PrimaryField { get; set; } = string.Empty;
        public List<TItem> ItemsToAdd { get; set; } = new List<TItem>();
        [Parameter]
        public int? MaxItems { get; set; }
        /// <summary>
        /// Shared request state: HandleSearch resets its PageNumber and HandleItemLoading advances
        /// it.
        /// </summary>
        public PaginationParams paginationParams { get; set; } = new PaginationParams();
        public List<TItem> items { get; set; } = new List<TItem>();
        public SoldaRa.Shared.ResponseDto.MetaData? metaData { get; set; }

        public string Add { get 
            {
                if (LanguageHelper.IsRTL)
                    return "أضف";
                else 
                    return "Add";
            } 
        }
        public string Search { get
            {
                if (LanguageHelper.IsRTL)
                    return "بحث";
                else
                    return "Search";
            }
        }
        protected override async Task OnInitializedAsync()
        {
            var DataProvided = await ItemsProvider(paginationParams);
            items.AddRange(DataProvided.List);
            metaData= DataProvided.MetaData;
        }
        public async Task HandleSearch(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                paginationParams.PageNumber = 1;
                // A fresh list replaces the old results instead of appending to them, so earlier
                // pages drop out of view.
                items = new List<TItem>();
                IsLoading = true;
                var DataProvided = await ItemsProvider(paginationParams);
                items.AddRange(DataProvided.List);
                metaData = DataProvided.MetaData;
                IsLoading = false;
            }
        }
        public async Task HandleItemLoading()
        {
            // metaData is first set by OnInitializedAsync; the HasNext flag stops paging past the
            // last page.
            if (metaData.HasNext)
            {
                IsLoading =true;
                paginationParams.PageNumber++;
                var DataProvided = await ItemsProvider(paginationParams);
                items.AddRange(DataProvided.List);
                metaData = DataProvided.MetaData;
                IsLoading = false;
            }
        }
        public void SelectItemtoAdd(TItem selectedItem)
        {
            // Items are matched by the string form of the PrimaryField property, read through
            // reflection, so two distinct objects with equal keys count as duplicates.
            var propertyInfo = selectedItem.GetType().GetProperty(PrimaryField);
            var fieldValue = propertyInfo.GetValue(selectedItem);
            if (ItemsToAdd.Contains(selectedItem) || ItemsToAdd.Any(v =>
            {
                var propertyInfo = v.GetType().GetProperty(PrimaryField);
                var fieldValue2 = propertyInfo.GetValue(v);
                return fieldValue2.ToString() == fieldValue.ToString();
            }))
                return;
            // A null MaxItems never equals the count, so there is no cap; with MaxItems 3 and
            // three items already chosen, a fourth pick is ignored.
            if (MaxItems == ItemsToAdd.Count)
                return;
            ItemsToAdd.Add(selectedItem);
        }
        public async Task HandleAddConfirmed()
        {
            // Passes the same list instance the component keeps adding to.
            await ConfirmAdd.InvokeAsync(ItemsToAdd);
        }
    }
}
