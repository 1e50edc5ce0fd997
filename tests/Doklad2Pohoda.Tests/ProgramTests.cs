/*
 * Tests program classes that run without the WPF interface. One checks the season list built from
 * the current year. The other checks the diagnostic package: a zip on the desktop folder, which
 * TestFolders points into the test's own temporary folder. The test shows the package holds the
 * settings file and the temporary input folder, and replaces a file of the same name already
 * there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Doklad2Pohoda.Diagnostics;
using Doklad2Pohoda.Model;
using Ionic.Zip;
using Velsara.Pohoda;
using Xunit;

namespace Doklad2Pohoda.Tests
{
    /// <summary>
    /// The program's classes that run without WPF.
    /// </summary>
    public class ProgramTests
    {
        [Fact]
        public void FillSeasonsList_AddsThePreviousAndTheCurrentYear()
        {
            var seasons = new List<Season>();
            Season.FillSeasonsList(seasons);

            int year = DateTime.Now.Year;
            // Seasons run from the previous year to the current one, each from 1 January to 31
            // December, and print as their year.
            Assert.Equal(new[] { year - 1, year }, seasons.Select(s => s.StartDate.Year));
            Assert.Equal(new DateTime(year, 1, 1), seasons[1].StartDate);
            Assert.Equal(new DateTime(year, 12, 31), seasons[1].EndDate);
            Assert.Equal(year.ToString(), seasons[1].ToString());
        }

        [Fact]
        public void PrepareData_PacksTheDataFolderIntoAZipOnTheDesktop_ReplacingAnEarlierOne()
        {
            string root = TestFolders.Create();
            string desktop = Path.Combine(root, "Desktop");
            Directory.CreateDirectory(desktop);
            Directory.CreateDirectory(ImportProcess.InputTemporaryFolder);
            // The input folder's paths come from ImportProcess, not from the test's folder.
            File.WriteAllText(ImportProcess.InputTemporaryFolder + @"\invoice.xml", "<dataPack/>");
            File.WriteAllText(ImportProcess.ApplicationDirectoryPath + @"\ImportSettings.ini", "[XML]");
            string zipPath = Path.Combine(desktop, "iDoklad2PohodaData.zip");
            // Plain text, not a zip: ZipFile.Read succeeding below shows it was replaced.
            File.WriteAllText(zipPath, "an earlier package");

            new DiagnosticDataPacker().PrepareData();

            using var zip = ZipFile.Read(zipPath);
            // Directory entries are dropped and names sorted. Entry names are relative, so the
            // settings file sits at the top and the input folder's files go under InputTemp.
            Assert.Equal(new[] { "ImportSettings.ini", "InputTemp/invoice.xml" }, zip.Entries.Where(entry => !entry.IsDirectory).Select(entry => entry.FileName).OrderBy(name => name));
        }
    }
}
