// Stand-in for the maker's Jalrinix.Utility library (cron windows), which no registry here serves;
// hands on to Cronos.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Cronos;

namespace Jalrinix.Utility.Cron
{
    public class CronResult
    {
        public DateTime Begin { get; set; }

        public DateTime End { get; set; }
    }

    public static class CronHelper
    {
        /// <summary>
        /// One window per occurrence of the cron expression in [begin, end): it lasts period, or,
        /// where period is zero, up to the next occurrence (the last one up to end). Five-field or
        /// six-field (with seconds) expressions, in local time.
        /// </summary>
        public static List<CronResult> GetCronResults(string cron, TimeSpan period, DateTime begin, DateTime end)
        {
            var format = cron.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries).Length == 6 ? CronFormat.IncludeSeconds : CronFormat.Standard;
            var occurrences = CronExpression.Parse(cron, format)
                .GetOccurrences(ToUtc(begin), ToUtc(end), TimeZoneInfo.Local, fromInclusive: true, toInclusive: false)
                .Select(x => TimeZoneInfo.ConvertTimeFromUtc(x, TimeZoneInfo.Local))
                .ToList();
            return occurrences.Select((x, i) => new CronResult
            {
                Begin = x,
                End = period != TimeSpan.Zero ? x.Add(period) : i + 1 < occurrences.Count ? occurrences[i + 1] : end
            }).ToList();
        }

        /// <summary>
        /// The expression is an ISO 8601 duration ("P7D") giving the scope [begin, begin + duration);
        /// windows of period are laid end to end over it, or one window covers it where period is zero.
        /// </summary>
        public static List<CronResult> GetCustomizeInScopeCronResults(string expression, TimeSpan period, DateTime begin)
        {
            var scopeEnd = begin.Add(XmlConvert.ToTimeSpan(expression));
            var results = new List<CronResult>();
            var step = period > TimeSpan.Zero ? period : scopeEnd - begin;
            for (var start = begin; start < scopeEnd; start = start.Add(step))
            {
                var stop = start.Add(step);
                results.Add(new CronResult { Begin = start, End = stop < scopeEnd ? stop : scopeEnd });
            }
            return results;
        }

        private static DateTime ToUtc(DateTime time)
        {
            return time.Kind == DateTimeKind.Utc ? time : TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(time, DateTimeKind.Unspecified), TimeZoneInfo.Local);
        }
    }
}
