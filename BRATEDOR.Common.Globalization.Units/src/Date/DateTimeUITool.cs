using System;
using System.Globalization;

namespace BRATEDOR.Common.Globalization.Date
{
    /// <summary>
    /// Formats dates for display in the current culture, led by the day name.
    /// </summary>
    public static class DateTimeUITool
    {
        /// <summary>
        /// The day name followed by the short date, for example "Monday 03.02.2025" in de-DE
        /// order; abbreviated gives "Mon".
        /// </summary>
        public static string FormatDayName(DateTime dateTime, bool abbreviated)
        {
            return $"{GetDayName(dateTime, abbreviated)} {dateTime.ToString("d", CultureInfo.CurrentCulture)}";
        }

        /// <summary>
        /// The short time after the day name, with the short date between them when withDate is
        /// set, for example "Monday 03.02.2025 14:30".
        /// </summary>
        public static string FormatTimeWithDayName(DateTime dateTime, bool abbreviated, bool withDate)
        {
            var time = dateTime.ToString("t", CultureInfo.CurrentCulture);
            return withDate
                ? $"{FormatDayName(dateTime, abbreviated)} {time}"
                : $"{GetDayName(dateTime, abbreviated)} {time}";
        }

        private static string GetDayName(DateTime dateTime, bool abbreviated)
        {
            var format = CultureInfo.CurrentCulture.DateTimeFormat;
            return abbreviated ? format.GetAbbreviatedDayName(dateTime.DayOfWeek) : format.GetDayName(dateTime.DayOfWeek);
        }

        /// <summary>
        /// The text shown in place of a missing date of the given format.
        /// </summary>
        public static string GetNullText(DateTimeFormat format)
        {
            switch (format)
            {
                case DateTimeFormat.TimeWithDayName:
                    return "-- --:--";
            }
            throw new ArgumentException($"DateTimeFormat {format} not implemented in {nameof(GetNullText)}!");
        }
    }
}
