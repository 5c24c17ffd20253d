/*
 * Parses text into int or DateTime values and returns a fallback value instead of throwing when
 * the text does not parse.
 */
using System;

namespace Telranor.Utilities
{
    public static class Conversion
    {
        public static int StringToInt(string text)
        {
            return StringToInt(text, 0);
        }

        public static int StringToInt(string text, int defaultValue)
        {
            int returnValue;

            if (!Int32.TryParse(text, out returnValue)) return defaultValue;

            return returnValue;
        }

        public static DateTime StringToDateTime(string text)
        {
            var dt = DateTime.MinValue;

            // When parsing fails, TryParse sets dt to DateTime.MinValue, so null or unparsable
            // text returns MinValue.
            DateTime.TryParse(text, out dt);

            return dt;
        }
    }
}
