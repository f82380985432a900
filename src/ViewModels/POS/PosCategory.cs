namespace GaldaTra.Common.ViewModels.POS;

public class PosCategory
{
}
