// Stand-in for the host program's MADMINLib type library: its preferences and path macros.
using System;

namespace MADMINLib
{
    public class MantaPreferences
    {
        /// <summary>There are no host preferences here: security is off.</summary>
        public bool UseSecurity
        {
            get { return false; }
        }
    }

    public class MantaPaths
    {
        public object SecurityManager { get; set; }

        /// <summary>
        /// Expands the environment variables in the path; the host's own macros are not known here.
        /// </summary>
        public void ExpandFilePathMacro(string pathSpec, string relativeTo, string assayName, bool createFolder, ref string expandedPath)
        {
            expandedPath = Environment.ExpandEnvironmentVariables(pathSpec ?? "");
        }
    }
}
