/*
 * Tests the client that reads the invoicing service's account data. Each test writes an account
 * JSON file into its own folder, points the IDOKLAD_DATA variable at it, and builds the client
 * through the same factory and authorization classes the program uses. The tests then check what
 * the client returns for agendas, season counts, paging, the exported flag and the paid or unpaid
 * state. The subscription flag and the payment-required observer are process-wide, so the
 * constructor, Dispose and the finally blocks put them back after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using BRAVIRA.Doklad;
using BRAVIRA.Enums;
using BRAVIRA.Observer;
using BRAVIRA.RESTApi;
using BRAVIRA.RESTApi.Authorization;
using Doklad.PCL.Shared.Enums;
using IdokladSdk;
using Newtonsoft.Json;
using Xunit;

namespace Doklad2Pohoda.Tests
{
    /// <summary>
    /// The BRAVIRA part as the program builds its client, on account files of the service's
    /// stand-in; the account is paid unless a test says otherwise.
    /// </summary>
    public class InvoicingServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh temporary folder,
        /// and TestFolders.Create also repoints the data and desktop variables into it.
        /// </summary>
        private readonly string folder = TestFolders.Create();

        public InvoicingServiceTests()
        {
            // Static flag shared by all clients; setting it here makes paid the default for each
            // test.
            ApiExplorer.SubscriptionPaid = true;
        }

        public void Dispose()
        {
            // Reset after every test, including those that set it to false themselves.
            ApiExplorer.SubscriptionPaid = false;
        }

        /// <summary>
        /// Builds one issued invoice as the account JSON carries it. Id 21 gives DocumentNumber
        /// "FV0021" and a maturity 14 days after issue. PriceType 0 and VatRateType 1 come back
        /// from the client as PriceType.WithVat and VatRateType.HighFromFromOssHistory.
        /// </summary>
        private static object InvoiceRecord(int id, DateTime dateOfIssue, int exported = 0)
        {
            return new
            {
                Id = id, DocumentNumber = $"FV{id:D4}", DateOfIssue = dateOfIssue, DateOfTaxing = dateOfIssue,
                DateOfMaturity = dateOfIssue.AddDays(14), Exported = exported, VariableSymbol = id.ToString(),
                ItemsTextPrefix = "Fakturujeme Vám", OrderNumber = "", Note = "", ExchangeRate = 1m, ExchangeRateAmount = 1m,
                Currency = new { Id = 1, Code = "CZK" },
                MyCompanyDocumentAddress = new { IdentificationNumber = "12345678", Iban = "CZ6508000000192000145399" },
                PurchaserDocumentAddress = new { NickName = "Odběratel s.r.o.", CountryId = 2 },
                IssuedInvoiceItems = new[] { new { Name = "Služba", Amount = 1m, PriceType = 0, VatRateType = 1, ItemType = 0, PriceUnitWithVat = 121m } },
            };
        }

        private string WriteAccount(IEnumerable<object> invoices)
        {
            // The file name is fixed, so a second call in the same test overwrites the first
            // account.
            string path = Path.Combine(folder, "account.json");
            // One agenda whose contact 9 has country 1, which maps to "SK"; that country sets the
            // agenda's legislation to Slovakia.
            File.WriteAllText(path, JsonConvert.SerializeObject(new
            {
                Agendas = new[] { new { Id = 3, Name = "Moje firma", ContactId = 9 } },
                Contact = new { Id = 9, CompanyName = "Moje firma s.r.o.", CountryId = 1, IdentificationNumber = "87654321" },
                Countries = new[] { new { Id = 1, Code = "SK" }, new { Id = 2, Code = "CZ" } },
                IssuedInvoices = invoices,
            }));
            // The client finds the account through this process-wide variable. Tests therefore
            // must not run in parallel, which ModelsTests turns off for the assembly.
            Environment.SetEnvironmentVariable("IDOKLAD_DATA", path);
            return path;
        }

        /// <summary>
        /// 25 unexported invoices in 2025, two before and two after it, and three exported in it.
        /// </summary>
        private string WriteSeasonAccount()
        {
            // Invoice i is issued 14·i days after 1 January 2025: i = 1 falls on 15 January and i
            // = 25 (350 days) on 17 December, so all 25 fall inside 2025. Ids 26–29 fall in 2024
            // or 2026, and ids 30–32 are in 2025 but already exported.
            var invoices = Enumerable.Range(1, 25).Select(i => InvoiceRecord(i, new DateTime(2025, 1, 1).AddDays(i * 14)))
                .Concat(new[] { InvoiceRecord(26, new DateTime(2024, 12, 31)), InvoiceRecord(27, new DateTime(2024, 6, 1)) })
                .Concat(new[] { InvoiceRecord(28, new DateTime(2026, 1, 1)), InvoiceRecord(29, new DateTime(2026, 2, 1)) })
                .Concat(Enumerable.Range(30, 3).Select(i => InvoiceRecord(i, new DateTime(2025, 5, 5), exported: 1)));
            return WriteAccount(invoices);
        }

        /// <summary>
        /// Builds the client as the program does after sign-in, with the code in the thread slot.
        /// </summary>
        private static Task<IRestApiAccess> Connect()
        {
            // The sign-in code is set on the calling thread before the factory builds the client.
            Thread.SetData(Thread.GetNamedDataSlot("Code"), "code-from-sign-in");
            return new DokladApiAccessFactory(new AuthorizationCodeApiAuth()).GetInitializedRestApiClient();
        }

        [Fact]
        public async Task Connect_LoadsTheAgendaAndItsContact()
        {
            WriteAccount(new object[0]);
            var client = await Connect();

            var agenda = (await client.GetCurrentUserAgendas()).Data.Single();
            // The agenda list does not carry the contact; a separate call fills it in.
            agenda.Contact = await client.GetAgenaContact();

            Assert.Equal("Moje firma", agenda.Name);
            Assert.Equal(9, agenda.ContactId);
            Assert.Equal("87654321", agenda.Contact.IdentificationNumber);
            // Contact country 1 is "SK" in the account, so the legislation is Slovakia.
            Assert.Equal(LegislationEnum.Slovakia, agenda.Legislation);
        }

        [Fact]
        public async Task Season_CountsAndFetchesItsUnexportedInvoicesOverSeveralPages()
        {
            WriteSeasonAccount();
            var client = await Connect();
            DateTime start = new DateTime(2025, 1, 1), end = new DateTime(2025, 12, 31);

            // Only ids 1–25 count: 26–29 lie outside the dates and 30–32 are already exported.
            Assert.Equal(25, await client.GetInvoicesCountInSeason(start, end));
            var invoices = await client.GetAllInvoicesExpanded(start, end);

            // Sorted, because only the set of ids is checked, not the order they arrive in.
            Assert.Equal(Enumerable.Range(1, 25), invoices.Select(i => i.Id).OrderBy(id => id));
            var invoice = invoices.Single(i => i.Id == 21);
            Assert.Equal("FV0021", invoice.DocumentNumber);
            Assert.Equal("CZK", invoice.Currency.Code);
            Assert.Equal("12345678", invoice.MyCompanyDocumentAddress.IdentificationNumber);
            // The invoice's Iban is the one written under MyCompanyDocumentAddress.
            Assert.Equal("CZ6508000000192000145399", invoice.Iban);
            Assert.Equal(PriceType.WithVat, invoice.IssuedInvoiceItems.Single().PriceType);
            Assert.Equal(VatRateType.HighFromFromOssHistory, invoice.IssuedInvoiceItems.Single().VatRateType);
        }

        [Fact]
        public async Task UpdateExportedFlag_MarksTheInvoice_SoItDoesNotComeBack()
        {
            WriteSeasonAccount();
            var client = await Connect();
            DateTime start = new DateTime(2025, 1, 1), end = new DateTime(2025, 12, 31);

            // Succeeds for an existing id and returns false, without throwing, for an unknown one.
            Assert.True(await client.UpdateExportedFlag(ExportedStateEnum.Exported, 4));
            Assert.False(await client.UpdateExportedFlag(ExportedStateEnum.Exported, 999));

            Assert.DoesNotContain(4, (await client.GetAllInvoicesExpanded(start, end)).Select(i => i.Id));
            // Marking invoice 4 drops the season count from 25 to 24.
            Assert.Equal(24, await client.GetInvoicesCountInSeason(start, end));
            // The marked invoice can still be fetched by id and now carries Exported = 1.
            Assert.Equal(1, (await client.GetInvoiceById(4)).Exported);
        }

        [Fact]
        public async Task Unpaid_AnswersDefaultsAndRaisesPaymentRequired()
        {
            WriteSeasonAccount();
            // Overrides the constructor's default for this test only.
            ApiExplorer.SubscriptionPaid = false;
            int raised = 0;
            EventHandler handler = (s, e) => raised++;
            // The observer is a shared instance, so the handler is removed in finally to keep
            // later tests from counting into this closure.
            PaymentRequiredObserver.Instance.ShowPaymentRequired += handler;
            try
            {
                var client = await Connect();

                // Unpaid calls answer a default instead of throwing, and every call raises the
                // event once.
                Assert.Null(await client.GetCurrentUserAgendas());
                Assert.Equal(1, raised);

                Assert.Equal(0, await client.GetInvoicesCountInSeason(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31)));
                Assert.Equal(2, raised);
            }
            finally
            {
                PaymentRequiredObserver.Instance.ShowPaymentRequired -= handler;
            }
        }

        [Fact]
        public async Task UnreachableService_ReachesTheCallerAsANetworkError_NotAsPaymentRequired()
        {
            // Nothing is written, so the file named here does not exist in the fresh folder.
            Environment.SetEnvironmentVariable("IDOKLAD_DATA", Path.Combine(folder, "missing.json"));
            int raised = 0;
            EventHandler handler = (s, e) => raised++;
            PaymentRequiredObserver.Instance.ShowPaymentRequired += handler;
            try
            {
                var client = await Connect();

                await Assert.ThrowsAsync<WebException>(() => client.GetCurrentUserAgendas());
                await Assert.ThrowsAsync<WebException>(() => client.GetAllInvoicesExpanded(new DateTime(2025, 1, 1), new DateTime(2025, 12, 31)));
                // A failed connection must not be shown to the user as a payment request.
                Assert.Equal(0, raised);
            }
            finally
            {
                PaymentRequiredObserver.Instance.ShowPaymentRequired -= handler;
            }
        }

        [Fact]
        public async Task ClientCredentials_ReadInvoicesCountsAndCountries()
        {
            WriteSeasonAccount();
            // Same factory, but with client-credentials authorization instead of the sign-in code.
            var client = await new DokladApiAccessFactory(new ClientCredentialsApiAuth(ApiContants.iDoklad2PohodaClientId, ApiContants.iDoklad2PohodaClientSecret)).GetInitializedRestApiClient();

            Assert.Equal("FV0005", (await client.GetInvoiceById(5)).DocumentNumber);

            var newest = await client.GetAllInvoices();
            // GetAllInvoices includes exported invoices and returns the 20 newest ids, 32 down to
            // 13.
            Assert.Equal(Enumerable.Range(13, 20).Reverse(), newest.Data.Select(i => i.Id));

            var header = await client.GetAllInvoicesHeader(10, 3);
            // The header list holds only the 29 unexported invoices. With 10 per page, page 3
            // holds items 21–29, for 3 pages in total.
            Assert.Equal(new[] { 21, 22, 23, 24, 25, 26, 27, 28, 29 }, header.Data.Select(i => i.Id));
            Assert.Equal(29, header.TotalItems);
            Assert.Equal(3, header.TotalPages);

            // The plain count includes the three exported invoices: 29 + 3 = 32.
            Assert.Equal(32, (await client.GetInvoicesCount()).IssuedInvoicesCount);
            Assert.Equal(new[] { "SK", "CZ" }, (await client.GetCountries()).Data.Select(c => c.Code));
        }

        [Fact]
        public void UserPrincipalProvider_KeepsOneUserPerThread()
        {
            // The provider keeps one principal per thread.
            var provider = new UserPrincipalProvider();
            provider.CreateUserPrincipal("anna", "heslo");

            string otherThreadUser = "not read";
            var thread = new Thread(() =>
            {
                otherThreadUser = provider.GetCurrentUserPrincipal()?.Username;
                // Set on the second thread after reading; it must not replace the first thread's
                // user.
                provider.CreateUserPrincipal("petr", "heslo");
            });
            thread.Start();
            thread.Join();

            Assert.Null(otherThreadUser);
            Assert.Equal("anna", provider.GetCurrentUserPrincipal().Username);
        }
    }
}
