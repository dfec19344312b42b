/*
 * Checks that LogFilterManager combines its content, date-range and user filters over a fixed set
 * of three rows. It also checks that Validate reports a problem that names the active filter at
 * fault. Each test gets a fresh manager from Manager, switches filters on through IsActive and
 * their properties, then reads GetFilteredCollection or Validate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Filtering;
using Xunit;

namespace Security.Tests
{
    public class FilterTests
    {
        /// <summary>
        /// The smallest IFilterableItem the filters can work on: a user name, a time stamp and some
        /// content.
        /// </summary>
        private class Row : IFilterableItem
        {
            public string UserName { get; set; }
            public DateTime TimeStamp { get; set; }
            public string Content { get; set; }
        }

        /// <summary>
        /// Each call returns a new, seeded manager, so no filter settings carry over between tests.
        /// </summary>
        private static LogFilterManager<Row> Manager()
        {
            var manager = new LogFilterManager<Row>();
            manager.Initialize(new List<Row>
            {
                new Row { UserName = "alice", TimeStamp = new DateTime(2024, 1, 1), Content = "LogIn ok" },
                new Row { UserName = "alice", TimeStamp = new DateTime(2024, 2, 1), Content = "LogOut" },
                new Row { UserName = "bob", TimeStamp = new DateTime(2024, 2, 2), Content = "LogIn failed" },
            });
            return manager;
        }

        [Fact]
        public void ActiveFiltersAreCombined()
        {
            var manager = Manager();
            Assert.Equal(3, manager.GetFilteredCollection().Count());

            manager.ContentFilter.IsActive = true;
            manager.ContentFilter.Content = "login";
            // The lower-case "login" still picks both "LogIn" rows and drops "LogOut", so content
            // matching must ignore case.
            Assert.Equal(new[] { "alice", "bob" }, manager.GetFilteredCollection().Select(r => r.UserName));

            manager.DateRangeFilter.IsActive = true;
            manager.DateRangeFilter.StartDate = new DateTime(2024, 1, 15);
            manager.DateRangeFilter.EndDate = new DateTime(2024, 3, 1);
            manager.UserFilter.IsActive = true;
            manager.UserFilter.UserName = "alice";
            // The date range drops the first user's January login, and the content filter already
            // drops that user's February logout. The user filter for that user therefore leaves no
            // rows.
            Assert.Empty(manager.GetFilteredCollection());

            manager.UserFilter.UserName = "bob";
            // Only the user name changes here, so the content and date filters stay active and
            // just one row passes all three.
            Assert.Equal(new DateTime(2024, 2, 2), manager.GetFilteredCollection().Single().TimeStamp);
        }

        [Fact]
        public void ValidationNamesTheFaultyFilter()
        {
            var manager = Manager();
            // With no filter active, Validate returns null.
            Assert.Null(manager.Validate());
            manager.DateRangeFilter.IsActive = true;
            manager.DateRangeFilter.StartDate = new DateTime(2024, 2, 1);
            manager.DateRangeFilter.EndDate = new DateTime(2024, 1, 1);
            // An active date range whose start is later than its end is reported, and the message
            // names the start date.
            Assert.Contains("start date", manager.Validate());
            manager.DateRangeFilter.IsActive = false;
            manager.UserFilter.IsActive = true;
            // With the date filter off, the newly active user filter has no user name set, and the
            // message names the user.
            Assert.Contains("user", manager.Validate());
        }
    }
}
