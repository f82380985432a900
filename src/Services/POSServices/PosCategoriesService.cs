/*
 * Reads and saves POS categories through the shared HttpClientHelper. One call fetches the
 * category list; the other sends a single edited category and returns the object the helper
 * deserializes from the response.
 */
using GaldaTra.Common.Helper;
using GaldaTra.Common.ViewModels.POS;

namespace GaldaTra.Common.Services.POSServices
{
    public class PosCategoriesService
    {
        private readonly HttpClientHelper httpClientHelper;

        public PosCategoriesService(HttpClientHelper httpClientHelper)
        {
            this.httpClientHelper = httpClientHelper;
        }

        public async Task<IEnumerable<PosCategory>> GetPosCategories()
        {
            return await httpClientHelper.Get<IEnumerable<PosCategory>>(
                            $"api/PosCategories/Categories", true);
        }
        /// <summary>
        /// Sends the whole category through the helper's Update method. Nothing is checked or
        /// changed on this side first.
        /// </summary>
        public async Task<PosCategory> UpdatePosCategories(PosCategory Category)
        {
            return await httpClientHelper.Update<PosCategory,PosCategory>(
                            $"api/PosCategories", Category, true);
        }
    }
}
