/*
 * Part of the stand-in for the invoicing service's SDK (see ApiExplorer.cs): the service's records
 * with the members that the BRAVIRA part's maps and their readers use.
 */
using System;
using System.Collections.Generic;
using IdokladSdk.ApiModels.ReadOnlyEntites;
using IdokladSdk.Enums;

namespace IdokladSdk.ApiModels.BaseModels
{
    /// <summary>
    /// One page of a list and the size of the whole list.
    /// </summary>
    public class RowsResultWrapper<T>
    {
        public List<T> Data { get; set; }

        public int TotalItems { get; set; }

        public int TotalPages { get; set; }
    }
}

namespace IdokladSdk.ApiModels.ReadOnlyEntites
{
    public class Country
    {
        public int Id { get; set; }

        public string Code { get; set; }
    }

    public class Currency
    {
        public int Id { get; set; }

        public string Code { get; set; }
    }

    public class Bank
    {
    }

    public class PaymentOption
    {
    }

    public class ConstantSymbol
    {
    }
}

namespace IdokladSdk.ApiModels
{
    public class Agenda
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int ContactId { get; set; }
    }

    public class AgendaSummary
    {
        public int IssuedInvoicesCount { get; set; }
    }

    public class Contact
    {
        public int Id { get; set; }

        public string CompanyName { get; set; }

        public int CountryId { get; set; }

        public string IdentificationNumber { get; set; }
    }

    public class ContactExpand
    {
        public string CompanyName { get; set; }
    }

    public class BankAccount
    {
    }

    public class DocumentAddress
    {
        public string NickName { get; set; }

        public string Firstname { get; set; }

        public string Surname { get; set; }

        public string Street { get; set; }

        public string City { get; set; }

        public string PostalCode { get; set; }

        public int CountryId { get; set; }

        public string IdentificationNumber { get; set; }

        public string VatIdentificationNumber { get; set; }

        public string VatIdentificationNumberSk { get; set; }

        public string AccountNumber { get; set; }

        public string Bank { get; set; }

        public string BankNumberCode { get; set; }

        public string Iban { get; set; }

        public string Swift { get; set; }
    }

    /// <summary>
    /// An issued invoice as the header list gives it.
    /// </summary>
    public class IssuedInvoice
    {
        public int Id { get; set; }

        public string DocumentNumber { get; set; }

        public DateTime DateOfIssue { get; set; }

        public decimal Discount { get; set; }

        public int Exported { get; set; }
    }

    /// <summary>
    /// An issued invoice with its items, currency and both document addresses.
    /// </summary>
    public class IssuedInvoiceExpand : IssuedInvoice
    {
        public DateTime DateOfTaxing { get; set; }

        public DateTime DateOfMaturity { get; set; }

        public string VariableSymbol { get; set; }

        public string OrderNumber { get; set; }

        public string Note { get; set; }

        public string ItemsTextPrefix { get; set; }

        public bool HasVatRegimeOss { get; set; }

        public decimal ExchangeRate { get; set; }

        public decimal ExchangeRateAmount { get; set; }

        public Currency Currency { get; set; }

        public DocumentAddress MyCompanyDocumentAddress { get; set; }

        public DocumentAddress PurchaserDocumentAddress { get; set; }

        public List<IssuedInvoiceItem> IssuedInvoiceItems { get; set; }
    }

    public class IssuedInvoiceItem
    {
        public string Name { get; set; }

        public string Unit { get; set; }

        public decimal Amount { get; set; }

        public decimal VatRate { get; set; }

        public int VatRateType { get; set; }

        public int PriceType { get; set; }

        public int ItemType { get; set; }

        public decimal PriceUnitWithVat { get; set; }

        public decimal PriceUnitWithoutVat { get; set; }

        public decimal PriceTotalWithVat { get; set; }

        public decimal PriceTotalWithVatHc { get; set; }
    }

    public class UpdateExported
    {
        public ExportableEntityTypeEnum EntityType { get; set; }

        /// <summary>
        /// The new export state; any enum, stored by its number.
        /// </summary>
        public Enum Exported { get; set; }

        public int Id { get; set; }
    }

    public class BatchResult
    {
        public BatchResultTypeEnum Status { get; set; }
    }
}
