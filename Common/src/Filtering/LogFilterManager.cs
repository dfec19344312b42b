using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Filtering
{
    /// <summary>
    /// Holds the date range, user and content filters and applies the active ones together.
    /// </summary>
    public class LogFilterManager<T> where T : IFilterableItem
    {
        public class DateRange
        {
            public bool IsActive { get; set; }
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
        }

        public class User
        {
            public bool IsActive { get; set; }
            public string UserName { get; set; }
        }

        public class ContentText
        {
            public bool IsActive { get; set; }
            public string Content { get; set; }
        }

        private IList<T> _items = new List<T>();

        public DateRange DateRangeFilter { get; } = new DateRange();
        public User UserFilter { get; } = new User();
        public ContentText ContentFilter { get; } = new ContentText();

        /// <summary>
        /// Keeps the list itself, so later changes to it are filtered too.
        /// </summary>
        public void Initialize(IList<T> items)
        {
            _items = items;
        }

        /// <summary>
        /// Null when the active filters can be applied, else the message to show.
        /// </summary>
        public string Validate()
        {
            if (DateRangeFilter.IsActive && DateRangeFilter.StartDate > DateRangeFilter.EndDate)
                return "The start date must not be later than the end date.";
            if (UserFilter.IsActive && string.IsNullOrEmpty(UserFilter.UserName))
                return "Select a user to filter by.";
            if (ContentFilter.IsActive && string.IsNullOrEmpty(ContentFilter.Content))
                return "Enter the text to filter by.";
            return null;
        }

        public IEnumerable<T> GetFilteredCollection()
        {
            return _items.Where(item =>
                (!DateRangeFilter.IsActive || (item.TimeStamp >= DateRangeFilter.StartDate && item.TimeStamp <= DateRangeFilter.EndDate)) &&
                (!UserFilter.IsActive || item.UserName == UserFilter.UserName) &&
                (!ContentFilter.IsActive || (item.Content ?? "").IndexOf(ContentFilter.Content, StringComparison.OrdinalIgnoreCase) >= 0));
        }
    }
}
