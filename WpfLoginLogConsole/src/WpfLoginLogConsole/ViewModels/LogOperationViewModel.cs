/*
 * Wraps each deserialized LoginLogOperation in a display model that parses its Date and Time
 * strings into one DateTime, builds a formatted timestamp and a combined Content text, and keeps
 * the source object for XML export. A nested comparer orders these models by the parsed DateTime
 * in either direction for the grid. An extension converts a model into FormattedOperation, a flat
 * all-string record that the window view model passes to CSV export.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using Common.Filtering;

namespace WpfLoginLogConsole.ViewModels
{
    internal class LogOperationViewModel : IFilterableItem
    {
        private readonly LoginLogOperation _operation;

        /// <summary>
        /// Works on untyped objects because ListCollectionView.CustomSort takes a non-generic
        /// IComparer.
        /// </summary>
        private class EntryTimeStampComparer: IComparer
        {
            private readonly ListSortDirection _direction;

            public EntryTimeStampComparer(ListSortDirection direction = ListSortDirection.Ascending)
            {
                _direction = direction;
            }

            public int Compare(object x, object y)
            {
                int compareResults = CompareAsc(x, y);

                // Descending just negates the ascending result, so null items end up last instead
                // of first.
                if (_direction == ListSortDirection.Descending)
                    compareResults *= -1;

                return compareResults;
            }

            private static int CompareAsc(object x, object y)
            {
                var first = x as LogOperationViewModel;
                var second = y as LogOperationViewModel;

                // Anything that is not a LogOperationViewModel counts as null and sorts before
                // real entries, and two such items compare equal.
                if (first == null)
                {
                    if (second == null)
                        return 0;

                    return -1;
                }
                if (second == null)
                    return 1;

                return first.TimeStamp.CompareTo(second.TimeStamp);
            } 
        }

        public static IComparer GetTimeStampComparer(ListSortDirection direction)
        {
            return new EntryTimeStampComparer(direction);
        }

        /// <summary>
        /// Parse date and time from xml file
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        public string UserName { get; private set; }

        /// <summary>
        /// message text
        /// </summary>
        public string Content { get; private set; }

        public string FormattedTimeStamp { get; private set; }

        public string Type { get; private set; }

        public bool Success { get; private set; }

        public string Description { get; private set; }

        public LoginLogOperation DataModel
        {
            get { return _operation; }
        }

        /// <summary>
        /// Fails fast: a Date not in yyyy-MM-dd form or a Time not in the invariant constant
        /// TimeSpan form throws ArgumentException before the remaining properties are set.
        /// </summary>
        public LogOperationViewModel(LoginLogOperation operation)
        {
            _operation = operation;

            DateTime parsedDate;
            // AssumeLocal marks the parsed date as local time, and the result is midnight of that
            // day.
            if (DateTime.TryParseExact(_operation.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out parsedDate))
            {
                TimeStamp = parsedDate;
            }
            else
            {
                throw new ArgumentException("Operation Date format is not correct");
            }

            TimeSpan parsedTime;
            if (TimeSpan.TryParseExact(_operation.Time, "c", CultureInfo.InvariantCulture, TimeSpanStyles.None, out parsedTime))
            {
                // Adds the time of day to that midnight, so Time "08:30:15" gives 08:30:15 on the
                // parsed day; a "c" value with a day part such as "1.02:00:00" moves the stamp
                // into the next day.
                TimeStamp += parsedTime;
            }
            else
            {
                throw new ArgumentException("Operation Time format is not correct");
            }

            // With no culture argument, the month name comes from the current culture.
            FormattedTimeStamp = TimeStamp.ToString("MMMM dd, yyyy HH:mm:ss");
            UserName = _operation.UserName;
            Type = _operation.Type;
            Description = _operation.Description;
            // String concatenation treats null as empty, so a missing Type and Description give a
            // single space rather than an exception.
            Content = Type + " " + Description;

            Success = _operation.Success;
        }
    }

    internal static class LogOperationViewModelExtensions
    {
        /// <summary>
        /// Success becomes "True" or "False" through bool.ToString.
        /// </summary>
        public static FormattedOperation ToFormattedOperation(this LogOperationViewModel model)
        {
            return new FormattedOperation
                       {
                           TimeStamp = model.FormattedTimeStamp,
                           Type = model.Type,
                           UserName = model.UserName,
                           Success = model.Success.ToString(),
                           Description = model.Description
                       };
        }
    }

    internal class FormattedOperation
    {
        [Description("Date/Time")]
        public string TimeStamp { get; set; }
        
        public string Type { get; set; }
        
        public string UserName { get; set; }
        
        public string Success { get; set; }
        
        public string Description { get; set; }
    }
}
