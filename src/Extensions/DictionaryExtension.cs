/*
 * Translates messages that carry bracketed values. Each bracketed value is swapped for a numbered
 * slot, and the slotted text is looked up as a dictionary key. The values are then put back into
 * the translation. ReplacePlaceholderStrings builds the key and the value list in one regex pass,
 * and ReplacePlaceholders fills the translated text from that list. When the key is missing, the
 * lookup returns the key itself, so an untranslated message comes back with its values restored in
 * order.
 */
using System.Text.RegularExpressions;

namespace GaldaTra.Common.Extensions
{
    public static class DictionaryExtension
    {
        /// <summary>
        /// A null, empty or absent key is returned unchanged, so a lookup miss yields the input
        /// text rather than null.
        /// </summary>
        public static string GetValueOrDefault(this Dictionary<string, string> dictionary, string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return key;
            }

            if (dictionary != null && dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }

            return key;
        }

        /// <summary>
        /// Unlike the string overload, a miss here gives an empty string rather than anything
        /// derived from the key.
        /// </summary>
        public static string GetValueOrDefault(this Dictionary<byte, string> dictionary, byte key)
        {
            if (dictionary != null && dictionary.ContainsKey(key))
            {
                return dictionary[key];
            }

            return string.Empty;
        }

        public static string ReplaceAndTranslateTxt(this Dictionary<string, string> dictionary, string message)
        {
            // Example: "Hi {Ann}, {3} left" becomes the key "Hi {s1}, {s2} left" with values
            // ["Ann","3"]; a translation "{s2} left, {s1}" then yields "3 left, Ann".
            var replacedString = ReplacePlaceholderStrings(message, '{', '}');
            return ReplacePlaceholders(GetValueOrDefault(dictionary, replacedString.Value), replacedString.PlaceHolders ?? [], '{', '}');
        }

        public static string ReplaceAndTranslateTxt2(this Dictionary<string, string> dictionary, string message)
        {
            // Same flow as above with square brackets, so "[x]" values are slotted as "[s1]",
            // "[s2]" and so on.
            var replacedString = ReplacePlaceholderStrings(message, '[', ']');
            return ReplacePlaceholders(GetValueOrDefault(dictionary, replacedString.Value), replacedString.PlaceHolders ?? [], '[', ']');
        }

        private static StringToReplace ReplacePlaceholderStrings(string inputString, char startChar, char endChar)
        {
            int placeholderCounter = 1;
            // The lazy group stops at the first closing char, and '.' skips newlines, so a pair
            // split across lines is not treated as a value; an empty pair still takes a slot.
            var pattern = @"\" + startChar + @"(.*?)\" + endChar;

            var replacedString = new StringToReplace();
            replacedString.Value = Regex.Replace(inputString, pattern, match =>
            {
                var placeholder = startChar + "s" + placeholderCounter + endChar;
                // The list is created only on the first match, so a message without brackets
                // leaves it null, which is why both callers fall back to an empty list.
                replacedString.PlaceHolders ??= [];
                replacedString.PlaceHolders.Add(match.Groups[1].Value);
                placeholderCounter++;
                return placeholder;
            });
            return replacedString;
        }

        /// <summary>
        /// Placeholders are filled by slot number; a bracket pair that is not a known slot takes
        /// the value at its position in the translated text. A translation with more bracket pairs
        /// than the message had throws.
        /// </summary>
        private static string ReplacePlaceholders(string replacedTxt, List<string> placeholders, char startChar, char endChar)
        {
            var pattern = @"\" + startChar + @"(.*?)\" + endChar;

            var position = 0;
            replacedTxt = Regex.Replace(replacedTxt, pattern, match =>
            {
                var slot = match.Groups[1].Value;
                // Only s1 up to sCount count as slots; with two values, "{s3}" or "{s0}" fall
                // through to the positional branch.
                if (slot.Length > 1 && slot[0] == 's' && int.TryParse(slot.Substring(1), out var number)
                    && number >= 1 && number <= placeholders.Count)
                {
                    position++;
                    return placeholders[number - 1];
                }

                var placeholder = placeholders[position];
                position++;
                return placeholder;
            });
            return replacedTxt;
        }

        private class StringToReplace()
        {
            public List<string> PlaceHolders { get; set; } = default!;
            public string Value { get; set; } = string.Empty;
        }
    }
}
