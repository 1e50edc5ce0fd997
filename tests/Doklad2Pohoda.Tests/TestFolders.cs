using System;
using System.IO;

namespace Doklad2Pohoda.Tests
{
    internal static class TestFolders
    {
        /// <summary>
        /// Gives the calling test its own temporary folder and points the application data and
        /// desktop folders into it.
        /// </summary>
        public static string Create()
        {
            string root = Path.Combine(Path.GetTempPath(), "Doklad2Pohoda.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(root, "Desktop"));
            return root;
        }
    }
}
