/*
 * Stand-in for the NetSparkleUpdater library, which is not served: a small replacement with only
 * what the program calls. The update feed is an XML list of items, each with title, version,
 * releaseNotesLink and downloadLink, read over HTTP from the address the updater is given.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace NetSparkleUpdater
{
    /// <summary>
    /// One release offered by the update feed.
    /// </summary>
    public class AppCastItem
    {
        public string Title { get; set; }

        public Version Version { get; set; }

        public string ReleaseNotesLink { get; set; }

        public string DownloadLink { get; set; }
    }

    public class SparkleUpdater
    {
        private readonly string appCastUrl;

        public SparkleUpdater(string appCastUrl)
        {
            this.appCastUrl = appCastUrl;
        }

        /// <summary>
        /// The newest item of the feed whose version is above the running program's, or null.
        /// </summary>
        public async Task<AppCastItem> CheckForUpdateAsync(Version runningVersion)
        {
            using (var client = new HttpClient())
            {
                var feed = XDocument.Parse(await client.GetStringAsync(appCastUrl));
                return feed.Descendants("item")
                    .Select(item => new AppCastItem
                    {
                        Title = (string)item.Element("title"),
                        Version = Version.Parse((string)item.Element("version")),
                        ReleaseNotesLink = (string)item.Element("releaseNotesLink"),
                        DownloadLink = (string)item.Element("downloadLink"),
                    })
                    .Where(item => item.Version > runningVersion)
                    .OrderByDescending(item => item.Version)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Downloads the item's file into the temp folder and starts it.
        /// </summary>
        public async Task InstallUpdateAsync(AppCastItem item)
        {
            using (var client = new HttpClient())
            {
                string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(item.DownloadLink).LocalPath));
                File.WriteAllBytes(path, await client.GetByteArrayAsync(item.DownloadLink));
                Process.Start(path);
            }
        }
    }
}
