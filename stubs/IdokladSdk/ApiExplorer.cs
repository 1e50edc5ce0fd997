/*
 * Stand-in for the iDoklad invoicing service's SDK, which is not served, and for the service
 * behind it. Written from the calls of the BRAVIRA part and the sign-in window only. The account
 * is a JSON file named by the environment variable IDOKLAD_DATA (agendas, the agenda's contact,
 * countries and the issued invoices in their expanded form); every call reads it anew, does the
 * service's work on it and writes export flags back. Without the variable or the file a call fails
 * as an unreachable service would. The service's subscription check stays in force: while the
 * account is unpaid, the default, every call is answered PaymentRequired. Calls complete
 * synchronously and throw their failures from the call itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using IdokladSdk.ApiFilters;
using IdokladSdk.ApiModels;
using IdokladSdk.ApiModels.BaseModels;
using IdokladSdk.ApiModels.ReadOnlyEntites;
using IdokladSdk.Clients.Auth;
using IdokladSdk.Enums;
using Newtonsoft.Json;

namespace IdokladSdk
{
    public class ApiContext
    {
        public ApiContext(IAuth auth)
        {
        }

        public string AppName { get; set; }
    }

    public class ApiExplorer
    {
        /// <summary>
        /// The account's subscription. Unpaid unless test code sets it.
        /// </summary>
        internal static bool SubscriptionPaid { get; set; }

        public ApiExplorer(ApiContext context)
        {
        }

        public AgendaClient Agendas { get; } = new AgendaClient();

        public IssuedInvoiceClient IssuedInvoices { get; } = new IssuedInvoiceClient();

        public BatchClient Batches { get; } = new BatchClient();

        public CountryClient Countries { get; } = new CountryClient();
    }

    /// <summary>
    /// The account file named by IDOKLAD_DATA.
    /// </summary>
    internal class Account
    {
        public List<Agenda> Agendas { get; set; } = new List<Agenda>();

        public Contact Contact { get; set; }

        public List<Country> Countries { get; set; } = new List<Country>();

        public List<IssuedInvoiceExpand> IssuedInvoices { get; set; } = new List<IssuedInvoiceExpand>();

        private string path;

        public static Account Open()
        {
            string path = Environment.GetEnvironmentVariable("IDOKLAD_DATA");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new WebException("The invoicing service cannot be reached.", WebExceptionStatus.ConnectFailure);
            }

            if (!ApiExplorer.SubscriptionPaid)
            {
                throw new ApplicationException("The invoicing service refused the request.", new Exception("Response from API is PaymentRequired"));
            }

            var account = JsonConvert.DeserializeObject<Account>(File.ReadAllText(path));
            account.path = path;
            return account;
        }

        public void Save()
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }

    public class AgendaClient
    {
        public Task<RowsResultWrapper<Agenda>> AgendasAsync()
        {
            return Task.FromResult(new ApiFilter { PageSize = int.MaxValue }.Apply(Account.Open().Agendas));
        }

        public Task<AgendaSummary> AgendaSummaryAsync()
        {
            return Task.FromResult(new AgendaSummary { IssuedInvoicesCount = Account.Open().IssuedInvoices.Count });
        }

        public Task<Contact> AgendaContactAsync()
        {
            return Task.FromResult(Account.Open().Contact);
        }
    }

    public class CountryClient
    {
        public Task<RowsResultWrapper<Country>> CountriesAsync()
        {
            return Task.FromResult(new ApiFilter { PageSize = int.MaxValue }.Apply(Account.Open().Countries));
        }
    }

    public class IssuedInvoiceClient
    {
        public Task<RowsResultWrapper<IssuedInvoice>> IssuedInvoicesAsync(ApiFilter filter)
        {
            return Task.FromResult(filter.Apply<IssuedInvoice>(Account.Open().IssuedInvoices));
        }

        public Task<RowsResultWrapper<IssuedInvoiceExpand>> IssuedInvoicesExpandAsync(ApiFilter filter)
        {
            return Task.FromResult(filter.Apply(Account.Open().IssuedInvoices));
        }

        public Task<IssuedInvoiceExpand> IssuedInvoiceExpandAsync(int id)
        {
            return Task.FromResult(Account.Open().IssuedInvoices.Single(invoice => invoice.Id == id));
        }
    }

    public class BatchClient
    {
        /// <summary>
        /// Writes each invoice's new export state; the result is Ok only when every id is known.
        /// </summary>
        public Task<BatchResult> UpdateExportedAsync(List<UpdateExported> updates)
        {
            var account = Account.Open();
            var status = BatchResultTypeEnum.Ok;
            foreach (var update in updates)
            {
                var invoice = account.IssuedInvoices.FirstOrDefault(i => i.Id == update.Id);
                if (invoice == null)
                {
                    status = BatchResultTypeEnum.Failure;
                    continue;
                }

                invoice.Exported = Convert.ToInt32(update.Exported);
            }

            account.Save();
            return Task.FromResult(new BatchResult { Status = status });
        }
    }
}
