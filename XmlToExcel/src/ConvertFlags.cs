using System;

namespace XmlToExcel
{
    /// <summary>
    /// An enumeration of convert flags for customising output.
    /// </summary>
    [Flags]
    public enum ConvertFlags
    {
        /// <summary>
        /// None is 1, not 0, so a default ConvertFlags value matches no member.
        /// </summary>
        None = 1,
    }
}
