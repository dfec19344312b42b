/*
 * Code-behind for the export options dialog: the caller supplies a timeout-reset callback and an
 * export callback, and the window validates the options through the view model held in its
 * DataContext before passing them to the export callback. Any user interaction restarts the
 * timeout and hides a stale error message.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

using Common.UI.ViewModels;

namespace Common.UI
{
    /// <summary>
    /// Interaction logic for ExportOptionsWindow.xaml
    /// </summary>
    public partial class ExportOptionsWindow
    {
        private readonly Action _resetTimeoutAction;
        private readonly Action<bool, string, ExportFormatType> _exportAction;

        public ExportOptionsWindowViewModel ViewModel
        {
            // Cast of DataContext; this throws InvalidCastException if the DataContext holds
            // another type, and yields null if it is unset.
            get { return (ExportOptionsWindowViewModel)DataContext; }
        }

        public ExportOptionsWindow(Action resetTimeoutAction, Action<bool, string, ExportFormatType> exportAction)
        {
            _resetTimeoutAction = resetTimeoutAction;
            _exportAction = exportAction;
            InitializeComponent();
        }

        private void OnUserActionPerformed(object sender, RoutedEventArgs e)
        {
            _resetTimeoutAction();
            ErrorTextBlock.Visibility = Visibility.Hidden;
        }

        private void OnExportButtonClick(object sender, RoutedEventArgs e)
        {
            string error = ViewModel.ValidateExport();
            // A non-null message means validation failed, so the export callback is skipped and
            // the window stays open with the error shown.
            if (error != null)
            {
                ErrorTextBlock.Text = error;
                ErrorTextBlock.Visibility = Visibility.Visible;
                return;
            }

            _exportAction(ViewModel.CompleteLog, ViewModel.FilePath, ViewModel.SelectedExportFormat.Type);
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
