/*
 * Pairs a category name with its count; DataLabelMappingName joins them, e.g. "Food" and 12 give
 * "Food : 12".
 */
namespace GaldaTra.Common.ViewModels.Dashboard
{
    public class CategoryCountView
    {
        public string CategoryName { get; set; } = string.Empty;
        public int Count { get; set; }
        public string DataLabelMappingName => CategoryName + " : " + Count;
    }
}
