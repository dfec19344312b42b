/*
 * Internal enum naming four kinds of last-login summary: first, locked, failed, succeeded.
 */
using MyAssays.PlugIns.Interfaces.Security;

namespace SecurityManagementLibrary
{
    internal enum LastLoginSummaryType
    {
        First,
        Locked,
        Failed,
        Succeeded
    }
}
