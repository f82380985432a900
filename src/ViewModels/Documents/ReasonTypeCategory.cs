/*
 * A reason category's byte id with its name and its foreign name.
 */
namespace GaldaTra.Common.ViewModels.Documents
{
    public class ReasonTypeCategory
    {
        public byte Id { get; set; }
        public string ReasonTypeCategoryName { get; set; }
        public string ReasonTypeCategoryForeignName { get; set; }
    }
}
