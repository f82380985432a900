/*
 * One attribute variant of a product, which can point at its product either by the nullable
 * ProductId or by ProductTempKey.
 */
namespace GaldaTra.Common.ViewModels.Products;
public class ProductVariantsDto
{
    public int Id { get; set; }
    /// <summary>
    /// Each new instance gets its own Guid when it is created, so variants whose Id is still 0
    /// remain distinct.
    /// </summary>
    public Guid TempKey { get; set; } = Guid.NewGuid();
    public Guid ProductTempKey { get; set; }
    public int? ProductId { get; set; }
    public short AttributesVariantId { get; set; }
    public string? AttributeName { get; set; }
    public byte AttributeId { get; set; }
    public string ParentAttributeName { get; set; } = string.Empty;
}
