/*
 * Asynchronous operations over the invoicing API: agendas with their contact and summary, issued
 * invoices by page, by id or by issue-date range, countries, and setting an invoice's exported
 * state. All of them return DAL DTO types.
 */
using BRAVIRA.Enums;
using Doklad.PCL.DAL.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BRAVIRA.RESTApi
{
    public interface IRestApiAccess
    {

        Task<DataDTO<AgendaDTO>> GetCurrentUserAgendas();

        Task<AgendaSummaryDTO> GetInvoicesCount();

        Task<DataDTO<IssuedInvoiceDTO>> GetAllInvoicesHeader(int pageSize, int pageNumber);

        Task<List<IssuedInvoiceDTO>> GetAllInvoicesExpanded(DateTime startTime, DateTime endTime);
   
        Task<DataDTO<IssuedInvoiceDTO>> GetAllInvoices();
   
        Task<IssuedInvoiceDTO> GetInvoiceById(int id);
    
        Task<int> GetInvoicesCountInSeason(DateTime? startSeason, DateTime? endSeason);

        Task<ContactDTO> GetAgenaContact();

        Task<DataDTO<CountryDTO>> GetCountries();

        Task<bool> UpdateExportedFlag(ExportedStateEnum exportedState, int invoiceId);
    }
}
