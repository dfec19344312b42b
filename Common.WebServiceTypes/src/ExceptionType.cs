/*
 * Names the authentication failure categories carried in AuthenticationExceptionDetails.Type, with
 * fixed integer values per member.
 */
using System.Runtime.Serialization;

namespace Common.WebServiceTypes
{
    [DataContract]
    public enum ExceptionType
    {
        [EnumMember] UserAlreadyLoggedIn = 0,
        [EnumMember] UserNotLoggedIn = 1,
        [EnumMember] NotInitialised = 2,
        [EnumMember] Unexpected = 3,
    }
}
