/*
 * Mirrors the filter options bound in the UI into a LogFilterManager: each setter stores its
 * value, raises change notification, then copies the value onto the matching date-range, user or
 * content filter of the manager. Initialize loads the items into the manager and rebuilds the list
 * of user names offered for selection. Validate and GetFilteredCollection forward to that same
 * manager instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using Common.Filtering;

namespace Common.UI.ViewModels
{
    /// <summary>
    /// This ViewModel encapsulates the filtering logic & options.
    /// </summary>
    public class FilterOptionsViewModel<T> : ViewModelBase
        where T : IFilterableItem
    {
        private bool _isDateRangeFilterActive;
        private DateTime _startDate;
        private DateTime _endDate;

        private bool _isUserFilterEnabled;
        private string _userName;

        private bool _isContentFilterEnabled;
        private string _content;

        private readonly LogFilterManager<T> _filterManager = new LogFilterManager<T>();
        private readonly ObservableCollection<string> _users = new ObservableCollection<string>();

        public bool IsDateRangeFilterActive
        {
            get { return _isDateRangeFilterActive; }
            set
            {
                if (_isDateRangeFilterActive == value) return;

                _isDateRangeFilterActive = value;
                RaisePropertyChanged("IsDateRangeFilterActive");

                _filterManager.DateRangeFilter.IsActive = value;
            }
        }

        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                if (_startDate == value) return;

                _startDate = value;
                RaisePropertyChanged("StartDate");

                _filterManager.DateRangeFilter.StartDate = value;
            }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate == value) return;

                _endDate = value;
                RaisePropertyChanged("EndDate");

                // The manager gets the end of the chosen day rather than its start: a midnight
                // value plus one day minus one millisecond is 23:59:59.999 on the same day. The
                // property itself keeps the value exactly as set.
                _filterManager.DateRangeFilter.EndDate = value.AddDays(1).AddMilliseconds(-1);
            }
        }

        public bool IsUserFilterEnabled
        {
            get { return _isUserFilterEnabled; }
            set
            {
                if (_isUserFilterEnabled == value) return;

                _isUserFilterEnabled = value;
                RaisePropertyChanged("IsUserFilterEnabled");

                _filterManager.UserFilter.IsActive = value;
            }
        }

        public IEnumerable<string> Users
        {
            get { return _users; }
        }

        /// <summary>
        /// Derived from UserName. The getter returns the name's position in Users, or -1 if it is
        /// not there. The setter ignores out-of-range indexes and otherwise sets UserName, which
        /// raises both notifications.
        /// </summary>
        public int SelectedUserIndex
        {
            get { return _users.IndexOf(UserName); }
            set
            {
                if (value > -1 && value < _users.Count)
                {
                    UserName = _users[value];
                }
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                // There is no equality guard, so assigning the same name still raises
                // notifications and reassigns the manager's filter.
                _userName = value;
                RaisePropertyChanged("UserName");
                RaisePropertyChanged("SelectedUserIndex");

                _filterManager.UserFilter.UserName = value;
            }
        }

        public bool IsContentFilterEnabled
        {
            get { return _isContentFilterEnabled; }
            set
            {
                if (_isContentFilterEnabled == value) return;

                _isContentFilterEnabled = value;
                RaisePropertyChanged("IsContentFilterEnabled");

                _filterManager.ContentFilter.IsActive = value;
            }
        }

        public string Content
        {
            get { return _content; }
            set
            {
                if (_content == value) return;

                _content = value;
                RaisePropertyChanged("Content");

                _filterManager.ContentFilter.Content = value;
            }
        }

        /// <summary>
        /// True when any of the three toggles is on, whatever the dates, user or content values
        /// are.
        /// </summary>
        public bool HasActiveConstraints
        {
            get
            {
                return this.IsDateRangeFilterActive || this.IsContentFilterEnabled || this.IsUserFilterEnabled;
            }
        }

        public void Initialize(IEnumerable<T> source)
        {
            // Reuses the source when it is already a list and otherwise materialises it once, so
            // the source is enumerated a single time for both the manager and the user names.
            var list = source as IList<T> ?? source.ToList();
            _filterManager.Initialize(list);
            _users.Clear();

            foreach (var user in list.Select(op => op.UserName).Distinct())
            {
                _users.Add(user);
            }
            // Selects the first user. With an empty source, the setter ignores index 0 and
            // UserName keeps its earlier value.
            SelectedUserIndex = 0;
        }

        public string Validate()
        {
            return _filterManager.Validate();
        }

        public IEnumerable<T> GetFilteredCollection()
        {
            return _filterManager.GetFilteredCollection();
        }
    }
}
