// Stand-in for the host's plug-in library (MyAssays.PlugIns): creates a plug-in class by its
// assembly and class name.
using System;
using System.IO;
using System.Reflection;

namespace MyAssays.PlugIns
{
    public static class PlugInFactory
    {
        /// <summary>
        /// Loads the named assembly from beside this library first (the host's folder may be
        /// another), then by name, and creates the named class, which must be a T.
        /// </summary>
        public static T CreatePlugIn<T>(string assemblyName, string className)
        {
            var besideThis = Path.Combine(Path.GetDirectoryName(typeof(PlugInFactory).Assembly.Location), assemblyName + ".dll");
            var assembly = File.Exists(besideThis) ? Assembly.LoadFrom(besideThis) : Assembly.Load(assemblyName);
            var type = assembly.GetType(className, true);
            if (!typeof(T).IsAssignableFrom(type))
            {
                throw new InvalidCastException(String.Format("Plug-in class {0} in {1} is not a {2}", className, assemblyName, typeof(T).FullName));
            }
            return (T)Activator.CreateInstance(type);
        }
    }
}
