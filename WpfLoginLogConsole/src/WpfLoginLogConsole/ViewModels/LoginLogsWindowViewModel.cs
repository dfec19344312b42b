/*
 * Holds the login log shown in the window. It asks the ILogInLog provider to write its log to a
 * temporary XML file, deserializes that into LoginLog, wraps each entry in a LogOperationViewModel
 * and hands the full list to the filter options. ApplyFilters then copies the filtered result into
 * the observable Operations collection that the window binds to. Initialise must run before
 * refresh or export, since both depend on the provider and the loaded log. Export writes either
 * the filtered view or the complete loaded log as CSV or XML and reports the outcome in a message
 * box.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Common;
using Common.Filtering;
using Common.Helpers;
using Common.UI;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Common.UI.ViewModels;
using MyAssays.PlugIns.Interfaces.Security;

namespace WpfLoginLogConsole.ViewModels
{
    internal class LoginLogsWindowViewModel : ViewModelBase
    {
        private ILogInLog _logProvider;
        private LoginLog _loginLog;

        public IEnumerable<LogOperationViewModel> Operations
        {
            get { return _operations; }
        }

        private readonly FilterOptionsViewModel<LogOperationViewModel> _filterOptions = new FilterOptionsViewModel<LogOperationViewModel>();

        public FilterOptionsViewModel<LogOperationViewModel> FilterOptions
        {
            get { return _filterOptions; }
        }

        private readonly List<LogOperationViewModel> _allOperations = new List<LogOperationViewModel>();

        /// <summary>
        /// The same instance is kept for the life of the view model and is only cleared and
        /// refilled, so bindings to Operations stay attached.
        /// </summary>
        private readonly ObservableCollection<LogOperationViewModel> _operations = new ObservableCollection<LogOperationViewModel>();

        public RelayCommand RefreshCommand { get; private set; }

        public LoginLogsWindowViewModel()
        {
            // The default filter covers the seven days up to the current UTC time and starts
            // active.
            _filterOptions.EndDate = DateTime.UtcNow;
            _filterOptions.StartDate = _filterOptions.EndDate.AddDays(-7);
            _filterOptions.IsDateRangeFilterActive = true;

            RefreshCommand = new RelayCommand(RefreshCommandExecute);
        }

        private void RefreshCommandExecute()
        {
            // Reloading comes first because ApplyFilters reads the list that RefreshOperationList
            // passes to the filter options.
            RefreshOperationList();
            ApplyFilters();
        }

        public Window BuildExportDialog(Action resetTimeoutAction)
        {
            var dlg = new ExportOptionsWindow(resetTimeoutAction, ExportLogRoutine);
            dlg.ViewModel.Initialize(_filterOptions.HasActiveConstraints, "Login Log");
            return dlg;
        }

        /// <summary>
        /// The export helpers return null on success or a message for the user. Any exception
        /// thrown while exporting is caught here and shown in a message box rather than passed back
        /// to the export dialog.
        /// </summary>
        private void ExportLogRoutine(bool completeLog, string filePath, ExportFormatType type)
        {
            try
            {
                string result;
                switch (type)
                {
                    case ExportFormatType.Csv:
                        result = ExportLogAsCsv(completeLog, filePath);
                        break;
                    // Every format other than Csv is written as XML.
                    default:
                        result = ExportLogAsXml(completeLog, filePath);
                        break;
                }

                if (result == null)
                {
                    MessageBox.Show("Log was exported successfully", "Success");
                }
                else
                {
                    MessageBox.Show(result, "Error");
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format("Log was not exported due to the following error:\n{0}", e.Message), "Error");
            }
        }

        private string ExportLogAsCsv(bool completeLog, string filePath)
        {
            List<FormattedOperation> listToExport = null;

            // A partial export takes the rows currently shown after filtering, while a complete
            // export rewraps every loaded entry, so its dates and times are parsed and formatted
            // again.
            if (!completeLog)
            {
                listToExport = _operations.Select(op => op.ToFormattedOperation()).ToList();
            }
            else if (_loginLog.Operation != null && _loginLog.Operation.Any())
            {
                listToExport = _loginLog.Operation.Select(entry => new LogOperationViewModel(entry).ToFormattedOperation()).ToList();
            }

            // Covers both an empty filtered view and a loaded log with no entries; in either case
            // no file is written.
            if (listToExport == null || !listToExport.Any())
            {
                return "There is no data to export. The file was not created";
            }

            ConfigSerializer.SerializeAsCsv(filePath, listToExport);
            return null;
        }

        private string ExportLogAsXml(bool completeLog, string filePath)
        {
            var exportLog = _loginLog;

            if (!completeLog)
            {
                // A filtered XML export wraps the original LoginLogOperation objects of the shown
                // rows in a new root, so the file keeps their source attribute strings.
                exportLog = new LoginLog
                {
                    Operation = _operations.Select(model => model.DataModel).ToArray()
                };
            }
            
            if (exportLog.Operation == null || !exportLog.Operation.Any())
            {
                return "There is no data to export. The file was not created";
            }

            ConfigSerializer.Serialize(filePath, exportLog);
            return null;
        }

        public string ValidateFilters()
        {
            return _filterOptions.Validate();
        }

        public void ApplyFilters()
        {
            // Clearing and re-adding raises change notifications on the existing collection, so a
            // bound grid updates without the collection being swapped.
            _operations.Clear();
            foreach (var item in _filterOptions.GetFilteredCollection())
            {
                _operations.Add(item);
            }
        }

        public void Initialise(ILogInLog logProvider)
        {
            _logProvider = logProvider;
            RefreshOperationList();
            ApplyFilters();
        }

        private void RefreshOperationList()
        {
            // generate name for temp file 
            string tempFile = Guid.NewGuid().ToString();
            // The GUID name is resolved against the current working directory, so the provider
            // writes the file there.
            tempFile = Path.GetFullPath(tempFile);

            // The provider writes its whole log to this file. The file is read back into
            // _loginLog, with an empty LoginLog used when deserialization returns null, and is
            // then deleted.
            _logProvider.ExportLogAsXml(tempFile);

            // deserialize config data from XML
            _loginLog = ConfigSerializer.Deserialize<LoginLog>(tempFile) ?? new LoginLog();

            File.Delete(tempFile);

            _allOperations.Clear();

            if (_loginLog.Operation != null)
            {
                // Each entry's constructor parses its date and time, so one malformed entry throws
                // ArgumentException out of this method before the filter options are initialized
                // again.
                _allOperations.AddRange(_loginLog.Operation.Select(op => new LogOperationViewModel(op)));
            }

            // The filter options keep the complete list, and ApplyFilters later reads the filtered
            // subset from them.
            _filterOptions.Initialize(_allOperations);
        }
    }
}
