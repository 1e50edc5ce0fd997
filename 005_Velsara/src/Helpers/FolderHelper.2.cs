using System.IO;

namespace Velsara.Helpers
{
    public static class FolderHelper
    {
        /// <summary>
        /// Deletes only files; subfolders and their contents are left in place.
        /// </summary>
        public static void ClearOrCreateFolder(string path)
        {
            DirectoryInfo directory = new DirectoryInfo(path);
            if (directory.Exists)
            {
                foreach (var file in directory.EnumerateFiles())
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
