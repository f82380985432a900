/*
 * An empty class with no members, so an instance holds nothing.
 */
namespace GaldaTra.Common.ViewModels.POS;

public class PosLivesalesView
{
}
