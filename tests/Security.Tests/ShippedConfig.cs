/*
 * Gives each test its own copy of the repository's config folder, found by walking up from the
 * test binaries to the solution file. Tests can then edit settings and write output files without
 * changing the shipped ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Security.Tests
{
    /// <summary>
    /// A temporary copy of the shipped configuration folder, deleted on Dispose.
    /// </summary>
    public sealed class ShippedConfig : IDisposable
    {
        /// <summary>
        /// A fresh GUID makes the folder unique to each instance, so two tests never share files.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "SecurityTests-" + Guid.NewGuid().ToString("N"));

        public ShippedConfig()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Security.sln"))) dir = Path.GetDirectoryName(dir);
            Directory.CreateDirectory(Folder);
            // Only top-level files are copied; subfolders of config are left out.
            foreach (var file in Directory.GetFiles(Path.Combine(dir, "config")))
                File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
        }

        public string this[string fileName] => Path.Combine(Folder, fileName);

        /// <summary>
        /// Sets one appSettings value of the copied MantaSecurity.config.xml.
        /// </summary>
        public void SetSetting(string key, string value)
        {
            var document = XDocument.Load(this["MantaSecurity.config.xml"]);
            // Single throws unless exactly one add element anywhere in the document has this key,
            // so a missing or duplicated setting fails the call.
            document.Descendants("add").Single(a => (string)a.Attribute("key") == key).SetAttributeValue("value", value);
            document.Save(this["MantaSecurity.config.xml"]);
        }

        public void Dispose()
        {
            // A file still held open raises IOException, which is swallowed so that cleanup never
            // fails a test; the folder may then be left on disk.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
