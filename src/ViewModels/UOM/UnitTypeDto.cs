/*
 * Unit type lookup: byte id, a name defaulting to empty, and a nullable foreign name.
 */
namespace GaldaTra.Common.ViewModels.UOM
{
    public class UnitTypeDto
    {
        public byte Id { get; set; }

        public string TypeName { get; set; } = string.Empty;

        public string? ForeignTypeName { get; set; }
    }
}
