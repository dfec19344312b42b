/*
 * Wraps one deserialized audit entry for display. The constructor adds the entry's Time string to
 * its Date to build TimeStamp, renders a display string from it, and copies the text fields
 * across. The nested comparer orders wrapped entries by TimeStamp and is used by the window's
 * custom column sort.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using Common.Filtering;
using GalaSoft.MvvmLight;

namespace WpfAuditTrailConsole.ViewModels
{
    /// <summary>
    /// Audit Trail entry view model
    /// </summary>
    internal class AuditTrailEntryViewModel : ViewModelBase, IFilterableItem
    {
        private readonly AuditTrailEntry _entry;

        public static IComparer GetTimeStampComparer(ListSortDirection direction)
        {
            return new EntryTimeStampComparer(direction);
        }

        /// <summary>
        /// Reuses one ascending comparison and negates its result for descending order.
        /// </summary>
        private class EntryTimeStampComparer : IComparer
        {
            private readonly ListSortDirection _direction;

            public EntryTimeStampComparer(ListSortDirection direction = ListSortDirection.Ascending)
            {
                _direction = direction;
            }

            public int Compare(object x, object y)
            {
                int result = CompareAsc(x, y);
                // For example, comparing 10:00 with 11:00 gives a negative result ascending and a
                // positive result descending.
                if(_direction == ListSortDirection.Descending) result *= -1;
    
                return result;
            }

            private static int CompareAsc(object x, object y)
            {
                var a = x as AuditTrailEntryViewModel;
                var b = y as AuditTrailEntryViewModel;

                // Nulls, and objects that are not entry view models, sort before every entry view
                // model; two such values compare as equal.
                if (a == null)
                {
                    if (b == null) return 0;
                    return -1;
                }
                if (b == null) return 1;
                
                return a.TimeStamp.CompareTo(b.TimeStamp);
            }
        }

        public AuditTrailEntryViewModel(AuditTrailEntry entry)
        {
            _entry = entry;
            // Date is read as an xs:date, so it carries no time of day until Time is added below.
            TimeStamp = entry.Date;

            TimeSpan time;
            // The "c" format expects [-][d.]hh:mm:ss[.fffffff]. For example, a Time of "14:05:30"
            // adds 14 h 5 min 30 s to midnight of Date.
            if (TimeSpan.TryParseExact(entry.Time, "c", CultureInfo.InvariantCulture, TimeSpanStyles.None, out time))
            {
                TimeStamp += time;
            }
            else
            {
                // A missing or malformed Time aborts construction. Because the window view model
                // wraps every entry while loading, a single bad entry stops the whole list from
                // loading.
                throw new ArgumentException("Operation Time format is not correct");
            }
            // The month name comes from the current culture, and the hours use a 24-hour clock.
            FormattedTimeStamp = TimeStamp.ToString("MMMM dd, yyyy HH:mm:ss");

            UserName = entry.UserName;
            Type = entry.Type;
            Data = entry.Data1;
            Content = Type + " " + Data;
        }

        /// <summary>
        /// Exposes the original model object, which the filtered XML export writes back out
        /// unchanged.
        /// </summary>
        public AuditTrailEntry DataModel
        {
            get { return _entry; }
        }

        public string FormattedTimeStamp { get; private set; }
        
        public string Type { get; private set; }
        
        public string Data { get; private set; }

        public DateTime TimeStamp { get; private set; }

        public string UserName { get; private set; }
        
        public string Content { get; private set; }
    }
}
