using System.Runtime.Serialization;

namespace Common.Logs
{
    /// <summary>
    /// Fault detail of the log services.
    /// </summary>
    [DataContract]
    public class LogExceptionDetails
    {
        [DataMember]
        public LogExceptionType Type { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string FilePath { get; set; }
    }
}
