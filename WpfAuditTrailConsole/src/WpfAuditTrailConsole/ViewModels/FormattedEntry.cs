/*
 * All-string shape of an audit entry written by the CSV export; TimeStamp carries a "Date/Time"
 * Description, while the other properties carry none.
 */
using System.ComponentModel;

namespace WpfAuditTrailConsole.ViewModels
{
    /// <summary>
    /// Formatted version of AuditTrailEntryViewModel
    /// </summary>
    internal class FormattedEntry
    {
        [Description("Date/Time")]
        public string TimeStamp { get; set; }
        public string UserName { get; set; }
        public string Type { get; set; }
        public string Data { get; set; }
    }
}
