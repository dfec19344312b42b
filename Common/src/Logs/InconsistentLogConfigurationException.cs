using System;

namespace Common.Logs
{
    /// <summary>
    /// A master or log file that is missing or does not match its checksum.
    /// </summary>
    public class InconsistentLogConfigurationException : Exception
    {
        public InconsistentLogConfigurationException(string message, string filePath)
            : base(message)
        {
            FilePath = filePath;
        }

        public InconsistentLogConfigurationException(string message, string filePath, Exception innerException)
            : base(message, innerException)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }
    }
}
