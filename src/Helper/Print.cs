/*
 * Declares Print, whose only member is an empty parameterless constructor.
 */
using Syncfusion.Blazor.Grids;


namespace GaldaTra.Common.Helper;

public class Print
{
	public Print()
	{

	}


}
