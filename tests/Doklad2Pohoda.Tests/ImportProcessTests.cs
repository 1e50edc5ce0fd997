using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Doklad.PCL.DAL.Models;
using Doklad.PCL.Shared.Enums;
using Velsara.Pohoda;
using Velsara.Pohoda.XML.Doklad;
using Xunit;

namespace Doklad2Pohoda.Tests
{
    public class ImportProcessTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder here.
        /// </summary>
        private readonly string folder = TestFolders.Create();

        private static readonly string PohodaPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pohoda.exe");

        private static async Task<ImportCompletedEventArgs> RunImport(string database)
        {
            // Run reports through a callback, and this source turns that callback into a task the
            // test can await.
            var completed = new TaskCompletionSource<ImportCompletedEventArgs>();
            ImportProcess.Run("Admin", "heslo", database, PohodaPath, result =>
            {
                completed.SetResult(result);
                return Task.CompletedTask;
            });
            // If the callback has not run within a minute, the delay wins WhenAny and Assert.Same
            // fails the test instead of letting it hang; once this passes, Result returns without
            // blocking.
            Assert.Same(completed.Task, await Task.WhenAny(completed.Task, Task.Delay(TimeSpan.FromMinutes(1))));
            return completed.Task.Result;
        }

        [Fact]
        public async Task Run_ImportsThroughPohoda_AndRefusesAnInvoiceImportedBefore()
        {
            string database = Path.Combine(folder, $"12345678_{Guid.NewGuid():N}.mdb");
            var faktura = new FakturaPohoda("3Fv", "UD", "UDdp", "CZK", new List<CountryDTO>());
            var item = PohodaExportTests.Item(PriceType.WithVat, VatRateType.HighFromFromOssHistory);
            faktura.CreateXmlFile(PohodaExportTests.Invoice("FV-1", "CZK", item), ImportProcess.InputTemporaryFolder, LegislationEnum.CzechRepublic);

            var first = await RunImport(database);
            Assert.Contains("database=" + Path.GetFileName(database), File.ReadAllText(new ImportProcess(PohodaPath).SettingsFile));
            // The launch script beside the settings file keeps no password.
            Assert.DoesNotContain("heslo", File.ReadAllText(ImportProcess.ApplicationDirectoryPath + @"\run.bat"));
            Assert.Equal(ImportResultStatus.Success, first.Status);
            Assert.Equal(new[] { "FV-1" }, first.ExportedInvoiceDocumentNumbers);

            faktura.CreateXmlFile(PohodaExportTests.Invoice("FV-2", "CZK", item), ImportProcess.InputTemporaryFolder, LegislationEnum.CzechRepublic);
            // The expected results show FV-1's file is still in the input folder, so it is sent
            // again. Duplicate checking refuses it, while FV-2 goes in, which gives
            // PartialSuccess.
            var second = await RunImport(database);
            Assert.Equal(ImportResultStatus.PartialSuccess, second.Status);
            Assert.Equal(new[] { "FV-2" }, second.ExportedInvoiceDocumentNumbers);
            Assert.Contains("již v databázi existuje", string.Join(" ", second.ImportErrorMessages["FV-1"]));

            // No new file is written, so both numbers are sent again and both are refused. With
            // nothing imported, the status is Failure.
            var third = await RunImport(database);
            Assert.Equal(ImportResultStatus.Failure, third.Status);
            Assert.Equal(new[] { "FV-1", "FV-2" }, third.ImportErrorMessages.Keys.OrderBy(number => number));
        }

        [Fact]
        public async Task OutputFileValidator_FailsAResponseInErrorState_WithItsNote()
        {
            string response = Path.Combine(folder, "response.xml");
            File.WriteAllText(response, "<?xml version=\"1.0\" encoding=\"Windows-1250\"?><rsp:responsePack xmlns:rsp=\"http://www.velsara.cz/schema/version_2/response.xsd\" version=\"2.0\" state=\"error\" note=\"Chybný formát\"/>", System.Text.Encoding.GetEncoding("Windows-1250"));

            // The error state makes the file invalid, and the note of the response pack is
            // returned as the only message.
            var (validationResult, errorMessages) = await new OutputFileValidator().ValidateFileAsync(response);

            Assert.False(validationResult);
            Assert.Equal(new[] { "Chybný formát" }, errorMessages);
        }

        [Fact]
        public void UpdateListsFromDb_OnAMissingFile_ThrowsAndKeepsTheLists()
        {
            var accounting = new List<Accounting> { new Accounting { Key = "3Fv", Name = "Prodej" } };
            ImportProcess.AccountingList = accounting;
            string missing = Path.Combine(folder, "missing.mdb");

            var exception = Assert.Throws<Exception>(() => ImportProcess.UpdateListsFromDb(missing));

            Assert.Equal($"Databázový soubor '{missing}' systému pohoda nebyl nalezen.", exception.Message);
            // The same instance shows that the failed read replaced no list.
            Assert.Same(accounting, ImportProcess.AccountingList);
            Assert.Equal("3Fv", ImportProcess.AccountingList[0].Key);
        }
    }
}
