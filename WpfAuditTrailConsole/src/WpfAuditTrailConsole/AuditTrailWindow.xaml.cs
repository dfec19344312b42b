/*
 * Code-behind for the modal audit trail window, whose view model is read from DataContext. Every
 * button click and every filter edit reported by FilterControl calls the reset-timeout action
 * supplied by the caller. Apply asks the view model to validate the filters, then either shows the
 * error in the filter control or applies the filters. Export builds its dialog through the view
 * model and keeps a reference to it, so that CloseDependencies can close that dialog before the
 * window itself is closed. Clicking the TimeStamp column header bypasses the DataGrid's default
 * sorting and uses a comparer on the parsed TimeStamp instead.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Common.UI.Helpers;
using WpfAuditTrailConsole.ViewModels;

namespace WpfAuditTrailConsole
{
    /// <summary>
	/// Interaction logic for AuditTrailWindow.xaml
	/// </summary>
	internal partial class AuditTrailWindow
    {
        private Window _exportDialog;
        private readonly Action _resetTimeOutAction;

        public AuditTrailWindow(Action resetTimeOutAction)
        {
            _resetTimeOutAction = resetTimeOutAction;
            InitializeComponent();

            FilterControl.UserAction += OnUserAction;
            FilterControl.ApplyAction += OnApplyAction;
        }

        public AuditTrailWindowViewModel ViewModel
        {
            get { return (AuditTrailWindowViewModel)DataContext; }
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            _resetTimeOutAction();
            
            DialogResult = true;
        }
        
        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            _resetTimeOutAction();

            DialogResult = false;
        }
        
        private void OnUserAction()
        {
            // Filter events raised before the window has finished loading are ignored, so they
            // neither clear the error nor reset the timeout.
            if (!IsLoaded)
                return;

            FilterControl.HideError();
            
            _resetTimeOutAction();
        }

        private void OnExportButtonClick(object sender, RoutedEventArgs e)
        {
            _resetTimeOutAction();

            _exportDialog = ViewModel.BuildExportDialog(_resetTimeOutAction);
            // ShowDialog blocks until the export dialog closes. The field stays set afterwards,
            // which is why CloseDependencies also checks IsLoaded.
            _exportDialog.ShowDialog();
        }

        public void CloseDependencies()
        {
            if (_exportDialog != null && _exportDialog.IsLoaded)
            {
                _exportDialog.Close();
            }
        }

        private void OnApplyAction()
        {
            // A null result means the filters are valid; any other string is an error message for
            // the user.
            string error = ViewModel.ValidateFilters();
            if (error != null)
            {
                FilterControl.ShowError(error);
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

        private void DataGrid_OnSorting(object sender, DataGridSortingEventArgs e)
        {
            var column = e.Column;
            // Only the column whose header text is "TimeStamp" is handled here. Every other column
            // falls through to the DataGrid's built-in sort.
            if ((string) column.Header == "TimeStamp")
            {
                // Marking the event handled stops the DataGrid from applying its own sort on top
                // of the custom one.
                e.Handled = true;

                // A column with no direction yet, or one sorted Descending, becomes Ascending; an
                // Ascending column becomes Descending. So the first click on the column sorts
                // ascending.
                var direction = (column.SortDirection != ListSortDirection.Ascending)
                    ? ListSortDirection.Ascending 
                    : ListSortDirection.Descending;

                column.SortDirection = direction;

                // The cast requires the ItemsSource's default view to be a ListCollectionView.
                // Setting CustomSort clears any SortDescriptions on that view.
                var view = (ListCollectionView)CollectionViewSource.GetDefaultView(dataGrid.ItemsSource);
                view.CustomSort = BuildOperationsTimeStampComparer(direction);
            }
        }

        private System.Collections.IComparer BuildOperationsTimeStampComparer(ListSortDirection direction)
        {
            return AuditTrailEntryViewModel.GetTimeStampComparer(direction);
        }
	}
}
