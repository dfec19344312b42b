/*
 * Kinds of log configuration errors, marked for data contract serialization.
 */
using System.Runtime.Serialization;

namespace Common.Logs
{
    [DataContract]
    public enum LogExceptionType
    {
        [EnumMember]
        InconsistentConfiguration,
        [EnumMember]
        Undefined,
    }
}
