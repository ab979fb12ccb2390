// Stand-in for the maker's Jalrinix.Utility library (dates), which no registry here serves.
using System;
using System.Globalization;
using System.Xml;

namespace Jalrinix.Utility.Date
{
    public static class DateExtensions
    {
        /// <summary>
        /// Reads a TimeSpan text ("08:00:00", "1.00:00:00") or an ISO 8601 duration ("PT8H");
        /// null or empty is zero.
        /// </summary>
        public static TimeSpan Prase(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return TimeSpan.Zero;
            }
            return TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var span) ? span : XmlConvert.ToTimeSpan(text);
        }
    }
}
