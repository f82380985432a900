/*
 * Unit category lookup: byte id and a name that defaults to empty.
 */
namespace GaldaTra.Common.ViewModels.UOM
{
    public class UnitCategoryDto
    {
        public byte Id { get; set; }

        public string CategoryName { get; set; } = string.Empty;
    }
}
