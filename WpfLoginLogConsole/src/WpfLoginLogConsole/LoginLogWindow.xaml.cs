/*
 * Code-behind for the login log dialog. It forwards filter, export, print and sort actions to the
 * LoginLogsWindowViewModel held in DataContext. It calls the supplied reset action on user
 * activity so the caller's timeout restarts. Filter edits clear any shown error, while Apply
 * validates first and applies the filters only when validation returns no message. Sorting on the
 * TimeStamp column is replaced by a comparer over parsed DateTime values.
 */
using System;
using System.Windows;
using Common.UI.Helpers;
using WpfLoginLogConsole.ViewModels;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Data;

namespace WpfLoginLogConsole
{
    /// <summary>
    ///     Interaction logic for LoginLogWindow.xaml
    /// </summary>
    internal partial class LoginLogWindow
    {
        private Window _exportDialog;
        private readonly Action _resetTimeOutAction;

        /// <summary>
        /// Casts DataContext on each access, so it throws InvalidCastException if DataContext holds
        /// any other type.
        /// </summary>
        public LoginLogsWindowViewModel ViewModel => (LoginLogsWindowViewModel) DataContext;

        public LoginLogWindow(Action resetTimeOutAction)
        {
            _resetTimeOutAction = resetTimeOutAction;
            InitializeComponent();
            // Subscribed after InitializeComponent because FilterControl only exists once the XAML
            // has been loaded.
            FilterControl.UserAction += OnUserAction;
            FilterControl.ApplyAction += OnApplyAction;
        }

        #region ** event handlers **

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            _resetTimeOutAction();
            DialogResult = true;
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            _resetTimeOutAction();
            DialogResult = true;
        }

        private void OnUserAction()
        {
            // Filter changes raised while the window is still loading are ignored, so setting up
            // the controls neither hides errors nor resets the timeout.
            if (!IsLoaded)
                return;

            FilterControl.HideError();
            _resetTimeOutAction();
        }

        private void OnExportButtonClick(object sender, RoutedEventArgs e)
        {
            _resetTimeOutAction();
            // The dialog is kept in a field so CloseDependencies can close it if this window is
            // shut from outside.
            _exportDialog = ViewModel.BuildExportDialog(_resetTimeOutAction);
            _exportDialog.ShowDialog();
        }

        #endregion

        public void CloseDependencies()
        {
            // Closes the export dialog only while it is still loaded, so this does nothing when no
            // export was opened or the dialog was already closed.
            if (_exportDialog != null && _exportDialog.IsLoaded)
            {
                _exportDialog.Close();
            }
        }
        
        private void OnApplyAction()
        {
            var errorMessage = ViewModel.ValidateFilters();
            if (errorMessage != null)
            {
                FilterControl.ShowError(errorMessage);
            }
            else
            {
                ViewModel.ApplyFilters();
            }
        }

        private void OnPrintButtonClick(object sender, RoutedEventArgs e)
        {
            PrintHelper.Print(dataGrid, Title);
        }

        /// <summary>
        /// it allows sorting log operations by a date but not by a formatted string 
        /// </summary>
        private void DataGrid_OnSorting(object sender, DataGridSortingEventArgs e)
        {
            var column = e.Column;
            if ((string) column.Header == "TimeStamp")
            {
                // Marking the event handled stops the grid from applying its own sort for this
                // column.
                e.Handled = true;

                // A column with no sort yet, or one sorted descending, becomes ascending, and only
                // an ascending column flips to descending, so the first click sorts oldest first.
                var newDirection = (column.SortDirection == ListSortDirection.Ascending) ? ListSortDirection.Descending : ListSortDirection.Ascending;

                column.SortDirection = newDirection;

                var lcv = (ListCollectionView) CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                // Setting CustomSort on the default view re-sorts the items already shown, using
                // the parsed DateTime rather than the displayed text.
                lcv.CustomSort = BuildOperationsTimeStampComparer(newDirection);
            }
        }

        private System.Collections.IComparer BuildOperationsTimeStampComparer(ListSortDirection direction)
        {
            return LogOperationViewModel.GetTimeStampComparer(direction);
        }
    }
}
