/*
 * String helpers that strip ASCII punctuation or test text against regular expressions; each regex
 * helper trims the text first.
 */
using System.Text.RegularExpressions;
using static System.Text.RegularExpressions.Regex;

namespace GaldaTra.Common.Helper;
public static class StringExtensions
{
	/// <summary>
	/// Strips from one end only. Example: "!!abc!!" gives "!!abc" by default and "abc!!" with
	/// fromStart.
	/// </summary>
	public static string RemoveSpecialCharacters(this string s, bool fromStart = false)
	{
		string specialChars = "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~";
		int i = 0, j = s.Length;
		if (fromStart)
			while (i < j && specialChars.Contains(s[i])) i++;
		else
			while (j > i && specialChars.Contains(s[j - 1])) j--;
		return s.Substring(i, j - i);
	}

	public static string RegexRemoveSpecialCharacters(this string text)
	{
		return Replace(text.Trim(), "[^\\p{L}\\p{Nd}\\s]", "");
	}
	public static bool englishAndNumbersPattern(this string text)
	{
		// The pattern is anchored only at the end, so only the last character counts: "ab-c1" and
		// the empty string both return true, and NumbrsOnly works the same way.
		return !IsMatch(text.Trim(), "[^a-zA-Z0-9]$");
	}
	public static bool NumbrsOnly(this string text)
	{
		return !IsMatch(text.Trim(), "[^0-9]$");
	}


	public static bool ValidEmailAddress(this string text)
	{
		return IsMatch(text.Trim(), @"^[\w-\.]+@([\w-]+\.)+[\w-]{2,4}$");
	}

	public static bool ValidPhoneNumber(this string text)
	{
		return IsMatch(text.Trim(), @"^[+]*[(]{0,1}[0-9]{1,4}[)]{0,1}[-\s\./0-9]*$");
	}


}
