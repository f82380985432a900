namespace GaldaTra.Common;

/// <summary>
/// Dictionary screen codes by screen, for the components that name their screen.
/// </summary>
public enum ScreenList
{
    Users = 7
}
