/*
 * Converts an entry view model into the all-string FormattedEntry used for CSV export, taking the
 * pre-formatted timestamp instead of the DateTime; Content is not copied.
 */
namespace WpfAuditTrailConsole.ViewModels
{
    /// <summary>
    /// Extension methods for AuditTrailEntryViewModel
    /// </summary>
    internal static class AuditTrailEntryViewModelExtensions
    {
        public static FormattedEntry ToFormattedEntry(this AuditTrailEntryViewModel model)
        {
            return new FormattedEntry
            {
                Data = model.Data,
                TimeStamp = model.FormattedTimeStamp,
                UserName = model.UserName,
                Type = model.Type
            };
        }
    }
}
