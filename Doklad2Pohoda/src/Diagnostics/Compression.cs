using Ionic.Zip;

namespace Doklad2Pohoda.Diagnostics
{
    public static class Compression
    {
        /// <summary>
        /// Packs the folder's files and subfolders into a new zip file.
        /// </summary>
        public static void CompressDirectory(string sourceDirectory, string zipFilePath)
        {
            using (var zip = new ZipFile())
            {
                zip.AddDirectory(sourceDirectory);
                zip.Save(zipFilePath);
            }
        }
    }
}
