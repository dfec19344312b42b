/*
 * Keeps the full list of parsed entries and a filtered, observable subset that the window binds
 * to. Initialize and the refresh command pull the log from the provider as XML through a temporary
 * file, rebuild the full list, reseed the filter options from it, and then copy the filtered
 * result into Operations. The export dialog calls back into this class to write CSV or XML for
 * either the complete log or just the entries currently shown, and the outcome is reported in
 * message boxes. The filter starts as a date range covering the last seven days.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Common;
using Common.Helpers;
using Common.UI;
using Common.UI.ViewModels;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MyAssays.PlugIns.Interfaces.Security;

namespace WpfAuditTrailConsole.ViewModels
{
    /// <summary>
    /// Audit Trail window view model
    /// </summary>
    internal class AuditTrailWindowViewModel : ViewModelBase
    {
        private readonly FilterOptionsViewModel<AuditTrailEntryViewModel> _filterOptions = new FilterOptionsViewModel<AuditTrailEntryViewModel>();
        /// <summary>
        /// Holds every entry parsed from the latest log.
        /// </summary>
        private readonly List<AuditTrailEntryViewModel> _allOperations = new List<AuditTrailEntryViewModel>();
        /// <summary>
        /// Holds the currently displayed subset. It is refilled in place, so existing bindings keep
        /// the same collection instance.
        /// </summary>
        private readonly ObservableCollection<AuditTrailEntryViewModel> _operations = new ObservableCollection<AuditTrailEntryViewModel>();
        private IAuditTrail _logProvider;
        /// <summary>
        /// The last deserialized log, used as the source for complete-log exports; it is null until
        /// the first refresh.
        /// </summary>
        private AuditTrail _auditTrail;
        
        public AuditTrailWindowViewModel()
        {
            // EndDate is taken in UTC, and StartDate is set seven days before it.
            _filterOptions.EndDate = DateTime.UtcNow;
            _filterOptions.StartDate = _filterOptions.EndDate.AddDays(-7);
            _filterOptions.IsDateRangeFilterActive = true;

            RefreshCommand = new RelayCommand(RefreshCommandExecute);
        }

        private void RefreshCommandExecute()
        {
            RefreshOperationList();
            ApplyFilters();
        }

        public IEnumerable<AuditTrailEntryViewModel> Operations
        {
            get
            {
                return _operations;
            }
        }
        
        public FilterOptionsViewModel<AuditTrailEntryViewModel> FilterOptions
        {
            get
            {
                return _filterOptions;
            }
        }
        
        public RelayCommand RefreshCommand { get; private set; }

        /// <summary>
        /// Must run before RefreshCommand or any export, since both rely on the provider and the
        /// log that are set here.
        /// </summary>
        public void Initialize(IAuditTrail logProvider)
        {
            _logProvider = logProvider;
            RefreshOperationList();
            ApplyFilters();
        }

        private void RefreshOperationList()
        {
            // A bare GUID is a relative path, so the provider writes into the current working
            // directory; the file is read and then deleted.
            var tempFile = Guid.NewGuid().ToString();
            _logProvider.ExportLogAsXml(tempFile);

            _auditTrail = ConfigSerializer.Deserialize<AuditTrail>(tempFile);
            File.Delete(tempFile);

            // Clearing first keeps repeated refreshes from duplicating entries. Entry is null when
            // the XML contains no Entry elements.
            _allOperations.Clear();
            if (_auditTrail.Entry != null)
            {
                foreach (var entry in _auditTrail.Entry)
                {
                    _allOperations.Add(new AuditTrailEntryViewModel(entry));
                }
            }

            // The filter options are re-seeded with the full list on every refresh.
            _filterOptions.Initialize(_allOperations);
        }

        public Window BuildExportDialog(Action resetTimeoutAction)
        {
            // ExportLogRoutine is passed as the callback that the dialog invokes with the user's
            // choices.
            var dialog = new ExportOptionsWindow(resetTimeoutAction, ExportLogRoutine);
            dialog.ViewModel.Initialize(_filterOptions.HasActiveConstraints, "Audit Trail");
            return dialog;
        }
        
        private void ExportLogRoutine(bool completeLog, string filePath, ExportFormatType type)
        {
            try
            {
                string error;
                // Any format other than Csv is written as XML.
                switch (type)
                {
                    case ExportFormatType.Csv:
                        error = ExportLogAsCsv(completeLog, filePath);
                        break;
                    default:
                        error = ExportLogAsXml(completeLog, filePath);
                        break;
                }

                // Exceptions thrown by either export, including ArgumentException from re-parsing
                // entries, are caught below and reported instead of propagating.
                if (error == null)
                {
                    MessageBox.Show("Log was exported successfully", "Success");
                }
                else
                {
                    MessageBox.Show(error, "Error");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Log was not exported due to the following error:\n{0}", ex.Message), "Error");
            }
        }

        private string ExportLogAsCsv(bool completeLog, string filePath)
        {
            List<FormattedEntry> entries = null;
            // A filtered export uses the displayed entries as they are; a complete export rebuilds
            // view models from the raw entries, which parses every Time again.
            if (!completeLog)
            {
                entries = _operations.Select(op => op.ToFormattedEntry()).ToList();
            }
            else if (_auditTrail.Entry != null && _auditTrail.Entry.Any())
            {
                entries = _auditTrail.Entry.Select(entry => new AuditTrailEntryViewModel(entry).ToFormattedEntry()).ToList();
            }

            // entries is still null when a complete export is requested but the log has no
            // entries.
            if (entries == null || !entries.Any())
            {
                return "There is no data to export. The file was not created";
            }

            ConfigSerializer.SerializeAsCsv(filePath, entries);
            return null;
        }

        private string ExportLogAsXml(bool completeLog, string filePath)
        {
            var model = _auditTrail;
            if (!completeLog)
            {
                // Wraps the original model objects of the displayed entries, so the XML keeps the
                // Date and Time attributes exactly as they were read.
                model = new AuditTrail { Entry = _operations.Select(op => op.DataModel).ToArray() };
            }

            if (model.Entry == null || !model.Entry.Any())
            {
                return "There is no data to export. The file was not created";
            }

            ConfigSerializer.Serialize(filePath, model);
            return null;
        }

        public string ValidateFilters()
        {
            return _filterOptions.Validate();
        }
        
        public void ApplyFilters()
        {
            // Each Add raises its own collection-changed notification rather than a single reset.
            _operations.Clear();
            foreach (var item in _filterOptions.GetFilteredCollection())
            {
                _operations.Add(item);
            }
        }
    }
}
