/*
 * Holds UI language state: IsRTL is true only when LangCode equals "ar", and dir maps that to rtl
 * or ltr.
 */
using System.Globalization;
namespace GaldaTra.Common.Helper;

public class LanguageHelper
{
	public string LangCode { get; set; } = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
	public bool IsRTL => LangCode == "ar";
	public CultureInfo Culture { get; set; } = new CultureInfo("en");
	public string dir => IsRTL ? "rtl" : "ltr";
	public LanguageHelper()
	{

	}
}
