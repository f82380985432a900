/*
 * Pairs a byte document type id with its name, which starts null.
 */
namespace GaldaTra.Common.ViewModels.Documents;

public class DocumentTypeViewModel
{
    public byte Id { get; set; }
    public string DocumentName { get; set; }
}
