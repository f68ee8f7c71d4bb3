/*
 * Builds month-boundary dates at midnight relative to today for date-range filters, rereading the
 * clock on every call through the first-of-current-month property.
 */
using System;

namespace Daltelor.APSMobile.Portable.Helper
{
    public static class FilterHelper
    {
        private static DateTime _CurrentMonth => new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

        public static DateTime GetMonthFrom(int intMonthNumber)
        {
            // Goes back n months from the first of this month; n = 0 gives this month's first day.
            return _CurrentMonth.AddMonths(-intMonthNumber);
        }

        public static DateTime GetMonthTo(int intMonthNumber)
        {
            // Unlike GetMonthFrom, n moves forward here; n = 0 gives the last day of the current
            // month and n = -1 the last day of the previous month.
            var intLastDayOfTheMonth = DateTime.DaysInMonth(_CurrentMonth.AddMonths(intMonthNumber).Year, _CurrentMonth.AddMonths(intMonthNumber).Month);

            return new DateTime(_CurrentMonth.AddMonths(intMonthNumber).Year, _CurrentMonth.AddMonths(intMonthNumber).Month, intLastDayOfTheMonth);
        }

        public static DateTime GetFirstDayOfCurrentMonthButLastYear()
        {
            DateTime dtCurrentDate = DateTime.Today.AddYears(-1);

            return new DateTime(dtCurrentDate.Year, DateTime.Today.Month, 1);
        }

        public static DateTime GetLastDayOfCurrentMonthAndYear()
        {
            DateTime dtCurrentDate = DateTime.Today;

            return new DateTime(dtCurrentDate.Year, dtCurrentDate.Month, DateTime.DaysInMonth(dtCurrentDate.Year, dtCurrentDate.Month));
        }
    }
}
