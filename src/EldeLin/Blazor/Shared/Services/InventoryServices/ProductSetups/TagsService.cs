/*
 * Client for tags and their links to product masters through HttpClientHelper. The read and create
 * methods turn a null reply into an empty list or a new instance, so callers never get null from
 * them. TagUsage returns the count as received. Both delete methods discard the reply.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.Masters;

namespace EldeLin.Blazor.Shared.Services.InventoryServices.ProductSetups
{
    public class TagsService
    {
        private readonly HttpClientHelper _httpClientHelper;
        public TagsService(HttpClientHelper httpClientHelper)
        {
            _httpClientHelper = httpClientHelper;
        }
        public async Task<List<TagVM>> GetTags()
        {
            var result = await _httpClientHelper.Get<List<TagVM>>($"api/Tags", true);
            // A null reply becomes an empty list.
            return result ?? new List<TagVM>();
        }
        public async Task<List<TagVM>> AvailableTags(int MasterId)
        {
            var result = await _httpClientHelper.Get<List<TagVM>>($"api/Tags/AvailableTags/{MasterId}", true);
            return result ?? new List<TagVM>();
        }
        public async Task<List<ProductTagVM>> GetProductTags(int MasterId)
        {
            var result = await _httpClientHelper.Get<List<ProductTagVM>>($"api/Tags/ProductTags/{MasterId}", true);
            return result ?? new List<ProductTagVM>();
        }
        public async Task<int> TagUsage(int tagId)
        {
            // The tag id forms the last path segment, e.g. 12 gives api/Tags/TagUsage/12.
            var result = await _httpClientHelper.Get<int>($"api/Tags/TagUsage/{tagId}", true);
            return result;
        }
        public async Task<TagVM> NewTag(string TagName)
        {
            // The name is appended to the path as given, e.g. "Red" gives api/Tags/NewTag/Red. No
            // body is sent.
            var result = await _httpClientHelper.Add<TagVM>("api/Tags/NewTag/" + TagName, true);
            // A null reply yields an empty TagVM, so failure cannot be told apart by a null.
            return result ?? new TagVM();
        }
        public async Task<TagVM> UpdateTag(TagVM UpdatedTag)
        {
            var result = await _httpClientHelper.Update<TagVM, TagVM>("api/Tags/UpdateTag", UpdatedTag, true);
            return result ?? new TagVM();
        }
        public async Task<ProductTagVM> NewProductTag(ProductTagVM productTag)
        {
            var result = await _httpClientHelper.Add<ProductTagVM, ProductTagVM>("api/Tags/NewProductTag", productTag, true);
            return result ?? new ProductTagVM();
        }
        public async Task DeleteTag(int tagId)
        {
            await _httpClientHelper.Delete<TagVM>($"api/Tags/DeleteTag/{tagId}", true);
        }
        public async Task DeleteProductTag(int productTagId, int ProductMasterId)
        {
            // Example: productTagId 9 and ProductMasterId 4 give
            // api/Tags/DeleteProductTag/9?ProductMasterId=4.
            await _httpClientHelper.Delete<TagVM>($"api/Tags/DeleteProductTag/{productTagId}?ProductMasterId={ProductMasterId}", true);
        }
    }
}
