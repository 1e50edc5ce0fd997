/*
 * Builds a diagnostics zip of the application directory on the desktop. Any earlier zip is deleted
 * first, so compression writes a fresh archive.
 */
using System;
using System.IO;
using Velsara.Pohoda;

namespace Doklad2Pohoda.Diagnostics
{
    public class DiagnosticDataPacker
    {
        private static readonly string OutputZipFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\iDoklad2PohodaData.zip";

        public void PrepareData()
        {
            // Deletion comes first, so compression never finds an existing file at the output
            // path.
            RemovePreviousDiagnosticsPackage();

            PackApplicationFolder();
        }

        private void PackApplicationFolder()
        {
            Compression.CompressDirectory(ImportProcess.ApplicationDirectoryPath, OutputZipFilePath);
        }

        private void RemovePreviousDiagnosticsPackage()
        {
            if (File.Exists(OutputZipFilePath))
            {
                File.Delete(OutputZipFilePath);
            }
        }
    }
}
