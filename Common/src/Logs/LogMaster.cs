using System;
using System.Xml.Serialization;

namespace Common.Logs
{
    /// <summary>
    /// The master file: the log files in creation order, with the checksum over their names.
    /// </summary>
    [XmlRoot("LogMaster")]
    public class LogMaster
    {
        [XmlElement("Log")]
        public LogMasterLog[] Log { get; set; }

        [XmlAttribute]
        public string MasterChecksum { get; set; }

        /// <summary>UTC.</summary>
        [XmlAttribute]
        public DateTime NewestLogFileCreated { get; set; }

        [XmlAttribute]
        public string Extension { get; set; }
    }

    public class LogMasterLog
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Checksum { get; set; }
    }
}
