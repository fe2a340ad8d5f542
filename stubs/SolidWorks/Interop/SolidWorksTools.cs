// Stands in for SolidWorksTools (the SolidWorks add-in helper library): the [SwAddin] attribute the
// add-in class carries and BitmapHandler, which writes embedded bitmaps to files for the command group.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace SolidWorksTools
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class SwAddinAttribute : System.Attribute
    {
        public string Description { get; set; }
        public string Title { get; set; }
        public bool LoadAtStartup { get; set; }
    }
}

namespace SolidWorksTools.File
{
    public class BitmapHandler : IDisposable
    {
        private readonly List<string> files = new List<string>();

        // Writes the manifest resource to a file in the temp folder and returns its path.
        public string CreateFileFromResourceBitmap(string fileName, Assembly assembly)
        {
            string path = Path.Combine(Path.GetTempPath(), fileName);
            using (Stream stream = assembly.GetManifestResourceStream(fileName))
            {
                if (stream == null)
                    return "";
                using (FileStream file = System.IO.File.Create(path))
                    stream.CopyTo(file);
            }
            files.Add(path);
            return path;
        }

        public void Dispose()
        {
            foreach (string path in files)
            {
                try { System.IO.File.Delete(path); }
                catch (IOException) { }
            }
            files.Clear();
        }
    }
}
