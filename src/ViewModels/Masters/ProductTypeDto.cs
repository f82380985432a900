/*
 * Holds a byte product type id, its name, a foreign name and a CreateDirectly flag.
 */
namespace GaldaTra.Common.ViewModels.Masters;

public class ProductTypeDto
{
    public byte Id { get; set; }
    public string TypeName { get; set; } = string.Empty;
    public string ForeignTypeName { get; set; } = string.Empty;
    public bool CreateDirectly { get; set; }
}
