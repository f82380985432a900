/*
 * Identifies a header by id, optional reference number and document type.
 */
namespace GaldaTra.Common.ViewModels.Documents
{
    public class HeadersUseReferenceDto
    {
        public int Id { get; set; }
        public string? ReferenceNumber { get; set; }
        public byte DocumentTypeId { get; set; }

    }
}
