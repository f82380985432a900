/*
 * Reports whether a grid cell edit changed its value, treating null on either side as an empty
 * string.
 */
using Syncfusion.Blazor.Grids;



namespace GaldaTra.Common.Helper;
public static class CellSavedArgsExtensions
{
	public static bool IsChangeHappend<T>(this CellSaveArgs<T> args)
	{
		object PreviousValue = args.PreviousValue ?? string.Empty;
		object NewValue = args.Value ?? string.Empty;
		if (PreviousValue.Equals(NewValue))
		{
			return false;
		}
		return true;
	}
}
