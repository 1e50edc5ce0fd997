/*
 * Describes an issued invoice to be inserted: the purchaser, currency and exchange rate, dates,
 * payment symbols, bank details, print text and colour, with its line items as a nested list.
 * Json.NET attributes set which null bank and language fields appear when it is serialized.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Doklad.PCL.DAL.Models.Insert.Interfaces
{
    public interface IIssuedInvoiceInsertDTO
    {
        string DocumentNumber { get; set; }
        string Description { get; set; }
        int CurrencyId { get; set; }
        int PurchaserId { get; set; }
        Decimal TotalWithVat { get; set; }
        Decimal TotalWithVatHc { get; set; }
        DateTime DateOfIssue { get; set; }
        DateTime DateOfMaturity { get; set; }
        DateTime DateOfTaxing { get; set; }
        DateTime DateOfPayment { get; set; }
        int ConstantSymbolId { get; set; }
        string VariableSymbol { get; set; }

        /// <summary>
        /// Swift is marked to write an explicit JSON null when unset, unlike the bank fields below.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Include)]
        string Swift { get; set; }

        /// <summary>
        /// A null value here leaves the property out of the JSON output entirely.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        string Iban { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        string AccountNumber { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        string BankName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        string BankNumberCode { get; set; }

        int BankId { get; set; }
        decimal ExchangeRateAmount { get; set; }
        decimal ExchangeRate { get; set; }
        int PaymentOptionId { get; set; }
        string OrderNumber { get; set; }
        string Note { get; set; }

        /// <summary>
        /// A null language code is left out of the JSON, like the bank fields.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        string LanguageCode { get; set; }
        string ItemsTextSuffix { get; set; }
        string ItemsTextPrefix { get; set; }
        string ReportColorValue { get; set; }
        List<IssuedInvoiceItemInsertDTO> IssuedInvoiceItems { get; set; }
    }
}
