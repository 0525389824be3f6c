/*
 * Converts between sequences and comma-separated strings, always formatting and parsing with the
 * invariant culture so the text does not depend on the server's locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelraDex.Core.Helpers
{
    public static class StringHelper
    {
        public static string GetCommaSeparatedString<T>(this IEnumerable<T> items)
        {
            // Each item itself is the value that gets formatted.
            return GetCommaSeparatedString(items, x => x);
        }

        public static string GetCommaSeparatedString<T>(this IEnumerable<T> items, Func<T, object> selector)
        {
            // No spaces are added. For example, 1, 2 and 3 give "1,2,3", and an empty sequence
            // gives an empty string.
            return string.Join(",", items.Select(x => Convert.ToString(selector(x), CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Parses "1, 2,x,3" into 1, 2, 3: entries that are not integers are skipped; null gives an empty list.
        /// </summary>
        public static List<int> GetIntegerListFromCommaSeparatedList(string list)
        {
            var result = new List<int>();
            foreach (var item in (list ?? string.Empty).Split(','))
            {
                // Trim allows spaces around entries, and NumberStyles.Integer also accepts a
                // leading sign, so "-4" is kept as -4.
                if (int.TryParse(item.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
                {
                    result.Add(value);
                }
            }
            return result;
        }
    }
}
