// Stand-in for the printer behind Office's PrintOut: a printed document is written as a file into the folder that the PrintFolder setting names.
using System;
using System.IO;
using DocumentFormat.OpenXml.Packaging;
using SysKobo.Stdlib;

namespace Microsoft.Office.Interop
{
    internal static class PrintFolder
    {
        /// <summary>App setting (or INI [AppSettings] key) that names the folder of printed documents.</summary>
        public const string SettingName = "PrintFolder";

        /// <summary>The folder of a printer: the setting's folder, with a subfolder for a named printer.</summary>
        public static string GetPath(string printer)
        {
            string folder = Tool.PathReplace(Tool.GetAppSettings(SettingName, Path.Combine(Tool.GetAppPath(), "PrintOut"), false));
            if (!string.IsNullOrEmpty(printer))
            {
                foreach (char c in Path.GetInvalidFileNameChars())
                    printer = printer.Replace(c, '_');
                folder = Path.Combine(folder, printer.Replace(':', '_'));
            }
            return folder;
        }

        /// <summary>Prints a document: one file per copy, named after the document and the time of the job.</summary>
        public static void Write<T>(T package, string name, string extension, object copies, object printer) where T : OpenXmlPackage
        {
            string folder = GetPath(printer as string);
            Directory.CreateDirectory(folder);

            int nCopies = copies == null || copies is System.Reflection.Missing ? 1 : Math.Max(1, Convert.ToInt32(copies));
            string job = Path.GetFileNameWithoutExtension(name) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            string stem = job;
            for (int n = 1; File.Exists(Path.Combine(folder, stem + "_1" + extension)); n++)
                stem = job + "-" + n;

            for (int i = 0; i < nCopies; i++)
                package.Clone(Path.Combine(folder, string.Format("{0}_{1}{2}", stem, i + 1, extension))).Dispose();
        }

        /// <summary>Opens a file as an editable copy in memory, so the file itself stays as it is.</summary>
        public static MemoryStream Load(string file)
        {
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                throw new FileNotFoundException("Cannot find the file.", file);
            byte[] data = File.ReadAllBytes(file);
            MemoryStream ms = new MemoryStream();
            ms.Write(data, 0, data.Length);
            ms.Position = 0;
            return ms;
        }
    }
}
