/*
 * Pairs an int status id with its display name, which starts empty.
 */
namespace GaldaTra.Common.ViewModels.Documents;

public class DocumentStatus
{
    public int Id { get; set; }
    public string StatusName { get; set; } = string.Empty;
}
