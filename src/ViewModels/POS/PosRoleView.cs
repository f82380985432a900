namespace GaldaTra.Common.ViewModels.POS;

public class PosRoleView
{
}
