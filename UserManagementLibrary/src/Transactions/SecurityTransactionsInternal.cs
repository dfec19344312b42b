/*
 * Two internal enums list the group and user action kinds, with implicit values counting up from
 * zero in declaration order.
 */
namespace UserManagementLibrary.Transactions
{
    internal enum GroupActionType
    {
        Create,
        Update,
        Remove,
    }

    internal enum UserActionType
    {
        Create,
        Update,
        SetPassword,
        SetEnabledState,
        SetLockedState,
        SetLoginSummary,
    }
}
