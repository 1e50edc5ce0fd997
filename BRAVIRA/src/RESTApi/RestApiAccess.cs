/*
 * Wraps an IdokladSdk ApiExplorer, built once from the injected authorization, and maps each SDK
 * result to a DAL DTO with AutoMapper's static Mapper. Invoice listing and counting ask the API
 * only for invoices not yet exported. They then fetch the remaining pages one after another and
 * filter them by issue date locally. UpdateExportedFlag writes an invoice's exported state back
 * through a batch call. Only GetCurrentUserAgendas handles the payment-required failure itself;
 * the other methods let exceptions reach the caller.
 */
using AutoMapper;
using BRAVIRA.Enums;
using BRAVIRA.RESTApi.Authorization;
using Doklad.PCL.DAL.Models;
using IdokladSdk;
using IdokladSdk.ApiFilters;
using IdokladSdk.ApiModels;
using IdokladSdk.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BRAVIRA.RESTApi
{
    public sealed class RestApiAccess : IRestApiAccess
    {
        /// <summary>
        /// Page size used by both season methods, so each further 20 invoices costs one more
        /// request.
        /// </summary>
        private const int DefaultPageSize = 20;
        public ApiExplorer Api { get; set; }
        /// <summary>
        /// Credentials are taken once, here. Assigning ApiAuthorization later does not change the
        /// context that Api already holds.
        /// </summary>
        public RestApiAccess(IApiAuthorization apiAuthorization)
        {
            this.ApiAuthorization = apiAuthorization;
            var apiContext = new ApiContext(ApiAuthorization.GetCredentials()){AppName = "iDoklad2Pohoda"};
            Api = new ApiExplorer(apiContext);
        }

        public IApiAuthorization ApiAuthorization { get; set; }

        public async Task<DataDTO<AgendaDTO>> GetCurrentUserAgendas()
        {
            // Only a failure whose inner message reports PaymentRequired is caught. It notifies
            // the shared observer and returns null, so callers must handle a null result.
            try
            {
                var agendas = await Api.Agendas.AgendasAsync();

                return Mapper.Map<DataDTO<AgendaDTO>>(agendas);
            }
            catch (ApplicationException exception) when (exception.InnerException?.Message == "Response from API is PaymentRequired")
            {
                Observer.PaymentRequiredObserver.Instance.OnShowPaymentRequired(new EventArgs());
                return null;
            }
        }

        public async Task<AgendaSummaryDTO> GetInvoicesCount()
        {
            var agendaSummary = await Api.Agendas.AgendaSummaryAsync();
            return Mapper.Map<AgendaSummaryDTO>(agendaSummary);
        }

        /// <summary>
        /// Returns one page of non-exported invoices without expansion, with no date filter.
        /// </summary>
        public async Task<DataDTO<IssuedInvoiceDTO>> GetAllInvoicesHeader(int pageSize, int pageNumber)
        {
            var filter = new ApiFilter(FilterForNonExportedInvoices());
            AddRequestParameterForPageSize(pageSize, pageNumber, filter);
            var invoices = await Api.IssuedInvoices.IssuedInvoicesAsync(filter);
            return Mapper.Map<DataDTO<IssuedInvoiceDTO>>(invoices);
        }

        private IssuedInvoiceFilter FilterForNonExportedInvoices()
        {
            var issuedInvoiceFilter = new IssuedInvoiceFilter();
            // The enum is sent as its integer value, 0.
            issuedInvoiceFilter.Exported.Set(FilterOperator.Equals, (int)ExportedStateEnum.NotExported);
            return issuedInvoiceFilter;
        }

        /// <summary>
        /// Private overload keyed by page. The server filters on exported state and on DateOfIssue
        /// at or after startTime, while the end of the range is applied later on the client.
        /// </summary>
        private async Task<DataDTO<IssuedInvoiceDTO>> GetAllInvoicesExpanded(int pageSize, int pageNumber, DateTime startTime)
        {          
            var filter = FilterForNonExportedInvoices();
            filter.DateOfIssue.Set(FilterOperator.GreaterThanOrEqual, startTime);
            var apiFilter = new ApiFilter(filter);
            AddRequestParameterForPageSize(pageSize, pageNumber, apiFilter);
            var invoices = await Api.IssuedInvoices.IssuedInvoicesExpandAsync(apiFilter);        
            return Mapper.Map<DataDTO<IssuedInvoiceDTO>>(invoices);
        }

        /// <summary>
        /// Example: if the first page reports TotalPages = 3, page 1 is fetched here and the loop
        /// then fetches pages 2 and 3. Every page is cut to startTime through endTime inclusive and
        /// appended, so the list keeps page order.
        /// </summary>
        public async Task<List<IssuedInvoiceDTO>> GetAllInvoicesExpanded(DateTime startTime, DateTime endTime)
        {
            //get all invoices from startTime
            var invoices = await this.GetAllInvoicesExpanded(DefaultPageSize, 1, startTime);

            //get only invoices issued in selected season
            var invoiceResult = GetInvoicesInSeason(startTime, endTime, invoices);


            // Pages are 1-based and page 1 is already fetched, so the index starts at 1 and
            // requests i + 1.
            for (int i = 1; i < invoices.TotalPages; i++)
            {
                var moreinvoices = await this.GetAllInvoicesExpanded(DefaultPageSize, i + 1, startTime);
                var filteredInvoices = GetInvoicesInSeason(startTime, endTime, moreinvoices);
                invoiceResult.AddRange(filteredInvoices);
            }

            return invoiceResult;
        }

        private void AddRequestParameterForPageSize(int pageSize, int pageNumber, ApiFilter filter)
        {
            filter.PageSize = pageSize;
            filter.Page = pageNumber;
        }

        public async Task<DataDTO<IssuedInvoiceDTO>> GetAllInvoices()
        {
            // No exported filter is applied, only newest-first order by Id. PageSize and Page are
            // left unset, so the API's defaults decide how many invoices come back.
            var invoices = await Api.IssuedInvoices.IssuedInvoicesExpandAsync(new ApiFilter().AddOrderDesc("Id"));
            return Mapper.Map<DataDTO<IssuedInvoiceDTO>>(invoices);
        }

        public async Task<IssuedInvoiceDTO> GetInvoiceById(int id)
        {
            var issuedInvoice = await Api.IssuedInvoices.IssuedInvoiceExpandAsync(id);
            return Mapper.Map<IssuedInvoiceDTO>(issuedInvoice);
        }
  
        /// <summary>
        /// Counts non-exported invoices across every header page, testing issue dates on the
        /// client. If either bound is null, the lifted comparisons are false and the count is 0.
        /// </summary>
        public async Task<int> GetInvoicesCountInSeason(DateTime? startSeason, DateTime? endSeason)
        {
           
            //get first page of non-exported invoices
            var invoices = await this.GetAllInvoicesHeader(DefaultPageSize, 1);

            //get invocies count on one page in selected season
            int resultCount = this.GetInvoicesCountInSeason(startSeason, endSeason, invoices);

            for (int i = 1; i < invoices.TotalPages; i++)
            {
                var moreinvoices = await this.GetAllInvoicesHeader(DefaultPageSize, i + 1);
                resultCount += this.GetInvoicesCountInSeason(startSeason, endSeason, moreinvoices);
            }

            return resultCount;
        }

        private int GetInvoicesCountInSeason(DateTime? startSeason, DateTime? endSeason, DataDTO<IssuedInvoiceDTO> invoices)
        {
            // Both bounds are inclusive; the same test is used by GetInvoicesInSeason below.
            return invoices.Data.Count(all => all.DateOfIssue >= startSeason && all.DateOfIssue <= endSeason);
        }

        private List<IssuedInvoiceDTO> GetInvoicesInSeason(DateTime? startSeason, DateTime? endSeason, DataDTO<IssuedInvoiceDTO> invoices)
        {
            return invoices.Data.Where(all => all.DateOfIssue >= startSeason && all.DateOfIssue <= endSeason).ToList();
        }

        public async Task<ContactDTO> GetAgenaContact()
        {
            var contact = await Api.Agendas.AgendaContactAsync();
            return Mapper.Map<ContactDTO>(contact);
        }

        public async Task<DataDTO<CountryDTO>> GetCountries()
        {
            var countries = await Api.Countries.CountriesAsync();
            return Mapper.Map<DataDTO<CountryDTO>>(countries);
        }

        /// <summary>
        /// Wraps a single invoice in a one-item batch and returns true only when the batch status
        /// is Ok.
        /// </summary>
        public async Task<bool> UpdateExportedFlag(ExportedStateEnum exportedState, int invoiceId)
        {
            var updateExported = new UpdateExported()
            {
                EntityType = ExportableEntityTypeEnum.IssuedInvoice,
                Exported = exportedState,
                Id = invoiceId
            };


            var updateFlag = await Api.Batches.UpdateExportedAsync(new List<UpdateExported>() { updateExported });

            return updateFlag.Status == BatchResultTypeEnum.Ok;
        }

    
    }
}
