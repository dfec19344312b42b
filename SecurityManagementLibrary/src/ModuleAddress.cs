/*
 * Immutable pair of an assembly name and a class name, set only through the constructor; a default
 * instance holds null for both.
 */
using System;

namespace SecurityManagementLibrary
{
    public struct ModuleAddress
    {
        private readonly String _assemblyName;
        private readonly String _className;

        public String AssemblyName
        {
            get { return _assemblyName; }
        }

        public String ClassName
        {
            get { return _className; }
        }

        public ModuleAddress(String assemblyName, String className)
        {
            _assemblyName = assemblyName;
            _className = className;
        }
    }
}
