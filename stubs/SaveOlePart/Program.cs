// Stand-in for FabriWIN's SaveOlePart.exe (SavePartToSDDJ), which the Inventor add-in runs after
// exporting the active part into a temporary folder. It reads, from the temporary folder (%TEMP%):
//   exportpath.txt          the exported part's path without extension, ended by a NUL
//   APDOMInput.xml          <AICDOM><Part><PartName>
//   <name>_PartInfo.xml     the part's information
// and stores the part's files that exist (<path>.prt, .iga, .bmf) together with the part
// information in the part folder that the machine's settings name (WIN.INI, MSF_DEFAULT_PART_PATH).
// It writes the files; no database of the real SDDJ is kept. Exit code 0 on success, 1 on error.
using System;
using System.IO;
using System.Xml;
using PRIRALIA.CommonUtilLib.Win32;

namespace SaveOlePart
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                string temp = Path.GetTempPath();
                string exportPath = Local(File.ReadAllText(Path.Combine(temp, "exportpath.txt")).TrimEnd('\0', '\r', '\n'));

                XmlDocument input = new XmlDocument();
                input.Load(Path.Combine(temp, "APDOMInput.xml"));
                string partName = input.SelectSingleNode("/AICDOM/Part/PartName").InnerText;
                string partInfo = Path.Combine(temp, partName + "_PartInfo.xml");
                if (!File.Exists(partInfo))
                    throw new FileNotFoundException("No part information " + partInfo);

                string partFolder = Local(WindowsAPI.GetFabriWinFolder("MSF_DEFAULT_PART_PATH"));
                if (partFolder == "")
                    throw new InvalidOperationException("MSF_DEFAULT_PART_PATH is not set in WIN.INI.");
                Directory.CreateDirectory(partFolder);

                int copied = 0;
                foreach (string extension in new string[] { ".prt", ".iga", ".bmf" })
                {
                    if (File.Exists(exportPath + extension))
                    {
                        File.Copy(exportPath + extension, Path.Combine(partFolder, partName + extension), true);
                        copied++;
                    }
                }
                if (copied == 0)
                    throw new FileNotFoundException("No exported part at " + exportPath);
                File.Copy(partInfo, Path.Combine(partFolder, partName + "_PartInfo.xml"), true);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("SaveOlePart: " + e.Message);
                return 1;
            }
        }

        private static string Local(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
