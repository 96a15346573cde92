/*
 * Tracks in-game time as hours, days within a month, months and years, plus a running total of
 * days. Setting Hours or Days runs Simplify, which carries overflow upward: 24 hours make a day, a
 * month's length in days makes a month, and 12 months make a year. Month lengths are fixed and add
 * up to a 365-day year, with no leap years. Months and Years can only change through that carry,
 * and PureDays is what drives the day of the week.
 */
using UnityEngine;

namespace GameTime
{
    public class DateTime
    {
        /// <summary>
        /// Kept within 0 to 23 by Simplify after every set.
        /// </summary>
        int hours = 0;
        int days = 0;
        int months = 0;
        int years = 0;
        /// <summary>
        /// Running total of days, not reset by month or year rollover; it counts days that hours
        /// carried in as well as days set directly.
        /// </summary>
        int pureDays = 0;

        public int Hours {
            get { return hours; }
            set
            {
                hours = value;
                Simplify();
            }
        }

        /// <summary>
        /// True for hours 7 through 17; hours 6 and 18 count as night.
        /// </summary>
        public bool Daytime
        {
            get { return hours > 6 && hours < 18; }
        }

        public int Days {
            get { return days; }
            set
            {
                // Only the change is added to the running total, so setting Days from 3 to 5 adds
                // 2 to pureDays.
                pureDays += value - days;
                days = value;
                Simplify();
            }
        }

        public int Months
        {
            get { return months; }
        }

        public int Years
        {
            get { return years; }
        }

        public int DayOfWeek
        {
            // Gives 0 to 6 while pureDays is not negative; day 0 of the total is weekday 0.
            get { return pureDays % 7; }
        }

        public int PureDays
        {
            get { return pureDays; }
        }

        private void Simplify()
        {
            // Example: hours 50 gives 2 carried days and leaves hours at 2.
            int daysAdded = hours / 24;
            days += daysAdded;
            pureDays += daysAdded;

            hours %= 24;

            // Example: with days 40 and month 0, 31 is subtracted once, which leaves days 9 in
            // month 1; 9 is below 28, so the loop stops.
            while (days >= GetDaysInMonth(months))
            {
                days -= GetDaysInMonth(months);
                months++;
            }

            years += months / 12;
            months %= 12;
        }

        private int GetDaysInMonth(int month)
        {
            // The month is wrapped, so a months value of 12 or more still gets a real length
            // before the years carry runs.
            int yearMonth = (month % 12);
            if (yearMonth == 0)
                return 31;
            if (yearMonth == 1)
                return 28;
            if (yearMonth == 2)
                return 31;
            if (yearMonth == 3)
                return 30;
            if (yearMonth == 4)
                return 31;
            if (yearMonth == 5)
                return 30;
            if (yearMonth == 6)
                return 31;
            if (yearMonth == 7)
                return 31;
            if (yearMonth == 8)
                return 30;
            if (yearMonth == 9)
                return 31;
            if (yearMonth == 10)
                return 30;
            if (yearMonth == 11)
                return 31;
            return -1;
        }
    }
}
