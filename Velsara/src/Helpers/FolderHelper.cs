/*
 * Prepares an export folder: an existing folder loses only the files directly inside it and keeps
 * its subfolders, while a missing folder is created.
 */
using System.IO;

namespace Velsara.Helpers
{
    public static class FolderHelper
    {
        public static void ClearOrCreateFolder(string path)
        {
            DirectoryInfo directory = new DirectoryInfo(path);
            if (directory.Exists)
            {
                foreach (FileInfo file in directory.EnumerateFiles())
                {
                    file.Delete();
                }
            }
            else
            {
                directory.Create();
            }
        }
    }
}
