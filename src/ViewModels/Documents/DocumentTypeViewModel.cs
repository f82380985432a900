namespace GaldaTra.Common.ViewModels.Documents;

public class DocumentTypeViewModel
{
}
