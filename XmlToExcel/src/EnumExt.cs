using System;

namespace XmlToExcel
{
    public static class EnumExt
    {
        /// <summary>
        /// Returns true if a flagged enum includes another flag.
        /// This function detects whether a bitmask includes another value.
        /// </summary>
        /// <param name="variable">The bitmask (variable) to check</param>
        /// <param name="value">The flag to check for, may include multiple flags</param>
        public static bool HasFlag(this Enum variable, Enum value)
        {
            if (variable == null)
                return false;

            if (value == null)
                throw new ArgumentNullException("value");

            if (variable.GetType() != value.GetType())
            {
                throw new ArgumentException(
                    string.Format(
                        "Enumeration type mismatch.  The flag is of type '{0}', was expecting '{1}'.",
                        value.GetType(), variable.GetType()));
            }

            // Using Convert.ToUInt64 rather than the direct cast to support extended enums (of type ulong)
            ulong num = Convert.ToUInt64(value);
            return ((Convert.ToUInt64(variable) & num) == num);
        }
    }
}
