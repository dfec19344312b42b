/*
 * Holds the state of the export dialog: the output path, whether the complete or the filtered log
 * is exported, and the chosen file format. The constructor registers XML and CSV formats, selects
 * the first and turns on CompleteLog. Initialize then sets whether filtered export is offered and
 * the default file-name prefix. Browse fills FilePath from a save dialog, and ValidateExport
 * checks the result before the window exports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics.CodeAnalysis;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using Microsoft.Win32;


namespace Common.UI.ViewModels
{
    public class ExportOptionsWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Set by Initialize and used only to build the suggested file name, where a null prefix
        /// formats as an empty string.
        /// </summary>
        private string _fileNamePrefix;

        private string _filePath;
        private bool _completeLog;
        private bool _filteredLog;

        private readonly List<ExportFormat> _exportFormats = new List<ExportFormat>();
        private int _selectedExportFormatIndex;

        private bool _isFilteredExportAvailable;


        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath == value) return;

                _filePath = value;
                RaisePropertyChanged("FilePath");
            }
        }

        public bool CompleteLog
        {
            get { return _completeLog; }
            set
            {
                if (_completeLog == value) return;

                _completeLog = value;
                // CompleteLog and FilteredLog exclude each other in one direction only: turning
                // one on turns the other off, but turning one off leaves both false. The equality
                // guard ends the recursion, because the nested setter receives false and does not
                // touch CompleteLog again.
                if (value) FilteredLog = false;

                RaisePropertyChanged("CompleteLog");
            }
        }

        public bool FilteredLog
        {
            get { return _filteredLog; }
            set
            {
                if (_filteredLog == value) return;

                _filteredLog = value;
                if (value) CompleteLog = false;
                
                RaisePropertyChanged("FilteredLog");
            }
        }

        public IEnumerable<ExportFormat> ExportFormats
        {
            get { return _exportFormats; }
        }

        public int SelectedExportFormatIndex
        {
            get { return _selectedExportFormatIndex; }
            set
            {
                if (_selectedExportFormatIndex == value) return;

                _selectedExportFormatIndex = value;
                RaisePropertyChanged("SelectedExportFormatIndex");
                // Changing the format clears the path, because a path picked for the previous
                // format carries that format's extension.
                FilePath = "";
            }
        }

        public ExportFormat SelectedExportFormat
        {
            get
            {
                // An out-of-range index, such as -1 when no item is selected, gives null, which
                // Browse and ValidateExport both check.
                if (_selectedExportFormatIndex > -1 &&
                    _selectedExportFormatIndex < _exportFormats.Count)
                {
                    return _exportFormats[_selectedExportFormatIndex];
                }
                return null;
            }
        }


        public bool IsFilteredExportAvailable
        {
            get { return _isFilteredExportAvailable; }
            private set
            {
                if (_isFilteredExportAvailable == value) return;

                _isFilteredExportAvailable = value;
                RaisePropertyChanged("IsFilteredExportAvailable");
            }
        }

        public RelayCommand BrowseCommand { get; private set; }

        public ExportOptionsWindowViewModel()
        {
            BrowseCommand = new RelayCommand(BrowseCommandExecute);

            _exportFormats = new List<ExportFormat>
            {
                new ExportFormat(ExportFormatType.Xml, "XML", "xml", "XML Files|*.xml"),
                new ExportFormat(ExportFormatType.Csv, "CSV", "csv", "Comma Separated Values Files|*.csv")
            };

            _selectedExportFormatIndex = 0;
            CompleteLog = true;
        }

        private void BrowseCommandExecute()
        {
            if (SelectedExportFormat == null)
            {
                throw new InvalidOperationException("Export format is not selected");
            }

            // The suggested name is the prefix, an underscore, the current local time as full
            // month name, day, year and 24-hour time separated by dots, then the format extension.
            // The dialog opens in the user's Documents folder and is filtered to the selected
            // format.
            var dialog = new SaveFileDialog
            {
                Filter = SelectedExportFormat.FileDialogFormat,
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                FileName = string.Format("{0}_{1:MMMM.dd.yyyy HH.mm.ss}.{2}", _fileNamePrefix, DateTime.Now, SelectedExportFormat.Extension)
            };
            if (dialog.ShowDialog() == true)
            {
                FilePath = dialog.FileName;
            }
        }


        public void Initialize(bool isFilteredExportEnabled, string fileNamePrefix)
        {
            IsFilteredExportAvailable = isFilteredExportEnabled;
            _fileNamePrefix = fileNamePrefix;
        }

        public string ValidateExport()
        {
            if (string.IsNullOrEmpty(FilePath))
            {
                return "Please specify the path for saving the log";
            }

            // Path.GetDirectoryName returns null for a root path, which is reported the same way
            // as a folder that does not exist.
            var folder = Path.GetDirectoryName(FilePath);
            if (folder == null || !Directory.Exists(folder))
            {
                return "Please enter a valid path for saving the log";
            }

            if (SelectedExportFormat == null)
            {
                return "Please select a log export format";
            }

            // Null signals success. The checks run in order, so only the first failing one is
            // reported.
            return null;
        }
    }
}
