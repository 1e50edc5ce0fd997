/*
 * Writes one issued invoice as a dat:dataPack XML document with inv and typ content. CreateXmlFile
 * opens the target file and writes the header, the item details and the summary in that fixed
 * order, calling private helpers for classification, addresses, items and number formatting. The
 * settings given to the constructor (accounting code, VAT classifications, default currency,
 * country list) are read on every call. The legislation argument switches between Czech and Slovak
 * rules for OSS classification, exchange rate layout and VAT identifiers. Every variable text is
 * XML-escaped before WriteRaw, and numbers go through ToDecimaString so they always use a dot as
 * decimal separator.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;
using Velsara.Helpers;
using Doklad.PCL.DAL;
using Doklad.PCL.DAL.Models;
using Doklad.PCL.Shared;
using Doklad.PCL.Shared.Enums;
using Velsara.Pohoda.XML;
using Velsara.Pohoda;

namespace Velsara.Pohoda.XML.Doklad
{
    /// <summary>
    /// The DatNameSpace, InvNameSpace and TypNameSpace values used for the dat, inv and typ
    /// prefixes come from BaseDoklad.
    /// </summary>
    public class FakturaPohoda : BaseDoklad
    {
        /// <summary>
        /// Compared with the purchaser's CountryId in CreateAddress to decide whether a Slovak dic
        /// element is written.
        /// </summary>
        private const int CountryIdSk = 1;

        /// <summary>
        /// Written as the version attribute on dataPack, dataPackItem and invoice alike.
        /// </summary>
        private const string Version = "2.0";
        /// <summary>
        /// Used only to look up the MOSS country code of OSS invoices; it is empty when the
        /// parameterless constructor is used.
        /// </summary>
        private readonly IEnumerable<CountryDTO> countries;

        /// <summary>
        /// Classification id for OSS invoices under Czech legislation; ClassificationVatOssSk
        /// covers every other legislation value.
        /// </summary>
        const string ClassificationVatOssCz = "RDzasEU";
        const string ClassificationVatOssSk = "RDdodEU";

        private string defaultCurrencyPohoda = string.Empty;

        /// <summary>
        /// Fallback classification id; when it and any chosen override are empty, the invoice is
        /// marked inland.
        /// </summary>
        public string ClassificationVat { get; set; } = string.Empty;

        /// <summary>
        /// Sets the accounting code to 3fv and leaves all classifications and the default currency
        /// empty.
        /// </summary>
        public FakturaPohoda()
        {
            this.Accounting = "3fv";
            countries = new List<CountryDTO>();
        }

        /// <summary>
        /// A null accounting falls back to 3fv, but an empty string is kept and later produces
        /// withoutAccounting; classificationVAT must not be null, although an empty value is
        /// allowed.
        /// </summary>
        public FakturaPohoda(string accounting, string classificationVAT, string rpdpClassificationVAT, string defaultCurrencyPohoda, IEnumerable<CountryDTO> countries)
        {
            this.Accounting = accounting ?? "3fv";
            this.ClassificationVat = classificationVAT ?? throw new ArgumentNullException(nameof(classificationVAT));
            this.RpdpClassificationVat = rpdpClassificationVAT;
            this.DefaultCurrencyPohoda = defaultCurrencyPohoda;
            this.countries = countries;
        }

        /// <summary>
        /// When this is null or empty, the invoice is exported withoutAccounting and with no
        /// dateAccounting element; otherwise the value is written as the accounting ids.
        /// </summary>
        public string Accounting { get; set; }

        /// <summary>
        /// Falls back to CZK when unset or empty; invoices whose currency code differs from it are
        /// exported in foreign currency.
        /// </summary>
        public string DefaultCurrencyPohoda
        {
            get
            {
                return !string.IsNullOrEmpty(defaultCurrencyPohoda) ? defaultCurrencyPohoda : "CZK";
            }

            set
            {
                defaultCurrencyPohoda = value;
            }
        }

        /// <summary>
        /// Classification id used instead of ClassificationVat whenever CheckRPDP finds a matching
        /// item, even on OSS invoices.
        /// </summary>
        public string RpdpClassificationVat { get; set; }

        /// <summary>
        /// Builds the whole document in a single XmlWriter pass, so elements must be opened and
        /// closed in the order the import schema expects; the helpers write into whichever element
        /// is open at the time.
        /// </summary>
        public void CreateXmlFile(IssuedInvoiceDTO invoice, string exportDirectory, LegislationEnum legislation)
        {
            // A null invoice is rejected before the try block; a failure inside it is traced and
            // rethrown, so the caller does not take a partial file for a written one.
            if (invoice == null)
            {
                throw new Exception("Objekt Faktury nebyl inicializován");
            }

            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = System.Text.Encoding.UTF8 };

            try
            {
                // Characters that are invalid in file names are stripped from the document number,
                // so two numbers that differ only in such characters map to the same file name.
                string fileName = FileNameHelper.GetInvoiceFileName(invoice.DocumentNumber);
                string xmlFile = exportDirectory + "\\" + fileName;

                // The directory is taken from the combined path and created when missing, so
                // XmlWriter.Create does not fail on a new export folder.
                string directory = Path.GetDirectoryName(xmlFile);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                using (XmlWriter xw = XmlWriter.Create(xmlFile, settings))
                {
                    xw.WriteStartDocument();
                    xw.WriteStartElement("dat", "dataPack", DatNameSpace);
                    // Ids derive from the invoice id: for example, Id 42 gives fa42 here and AD42
                    // on the data pack item.
                    xw.WriteAttributeString("id", "fa" + invoice.Id.ToString());
                    xw.WriteAttributeString("ico", invoice.MyCompanyDocumentAddress.IdentificationNumber.ToString());
                    xw.WriteAttributeString("application", "AccountingToPohoda");
                    xw.WriteAttributeString("version", Version);
                    xw.WriteAttributeString("note", "Faktur z AccountingToPohoda prostřednictvím automatického XML importu");

                    // Declaring the inv and typ prefixes on the root lets every nested element
                    // reuse them without repeating the namespace declarations.
                    xw.WriteAttributeString("xmlns", "inv", null, InvNameSpace);
                    xw.WriteAttributeString("xmlns", "typ", null, TypNameSpace);

                    xw.WriteStartElement("dat", "dataPackItem", DatNameSpace);
                    xw.WriteAttributeString("id", "AD" + invoice.Id.ToString());
                    xw.WriteAttributeString("version", Version);

                    xw.WriteStartElement("inv", "invoice", InvNameSpace);
                    xw.WriteAttributeString("version", Version);

                    #region INVOICE HEADER
                    xw.WriteStartElement("inv", "invoiceHeader", InvNameSpace);

                    xw.WriteStartElement("inv", "invoiceType", InvNameSpace);
                    // WriteRaw writes text unescaped, which is why every variable value below
                    // first goes through SecurityElement.Escape; the ?? covers Escape returning
                    // null for null input.
                    xw.WriteRaw("issuedInvoice");
                    xw.WriteEndElement();

                    #region NUMBER
                    xw.WriteStartElement("inv", "number", InvNameSpace);
                    xw.WriteStartElement("typ", "numberRequested", TypNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(invoice.DocumentNumber) ?? string.Empty);
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                    #endregion

                    xw.WriteStartElement("inv", "symVar", InvNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(invoice.VariableSymbol) ?? string.Empty);
                    xw.WriteEndElement();

                    xw.WriteStartElement("inv", "date", InvNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfIssue)) ?? string.Empty);
                    xw.WriteEndElement();

                    xw.WriteStartElement("inv", "dateTax", InvNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfTaxing)) ?? string.Empty);
                    xw.WriteEndElement();

                    // dateAccounting reuses the issue date and is only emitted when an accounting
                    // code is set.
                    if (!string.IsNullOrEmpty(this.Accounting))
                    {
                        xw.WriteStartElement("inv", "dateAccounting", InvNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfIssue)) ?? string.Empty);
                        xw.WriteEndElement();
                    }

                    xw.WriteStartElement("inv", "dateDue", InvNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfMaturity)) ?? string.Empty);
                    xw.WriteEndElement();

                    xw.WriteStartElement("inv", "accounting", InvNameSpace);
                    if (string.IsNullOrEmpty(this.Accounting))
                    {
                        xw.WriteStartElement("typ", "accountingType", TypNameSpace);
                        xw.WriteRaw("withoutAccounting");
                        xw.WriteEndElement();
                    }
                    else
                    {
                        xw.WriteStartElement("typ", "ids", TypNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(this.Accounting) ?? string.Empty);
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();

                    xw.WriteStartElement("inv", "classificationVAT", InvNameSpace);
                    var vatValue = this.ClassificationVat;

                    // Priority order: a CheckRPDP match wins over OSS, and OSS wins over the
                    // configured ClassificationVat.
                    if (this.CheckRPDP(invoice.IssuedInvoiceItems))
                    {
                        vatValue = RpdpClassificationVat;
                    }
                    else if (invoice.HasVatRegimeOss)
                    {
                        vatValue = GetClassificationVatForOss(legislation);
                    }

                    // An empty result, for example a matching item while RpdpClassificationVat is
                    // not configured, falls back to the inland type instead of an empty ids
                    // element.
                    if (string.IsNullOrEmpty(vatValue))
                    {
                        xw.WriteStartElement("typ", "classificationVATType", TypNameSpace);
                        xw.WriteRaw("inland");
                        xw.WriteEndElement();
                    }
                    else
                    {
                        xw.WriteStartElement("typ", "ids", TypNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(vatValue) ?? string.Empty);
                        xw.WriteEndElement();
                    }

                    xw.WriteEndElement();

                    xw.WriteStartElement("inv", "text", InvNameSpace);
                    // A prefix longer than 230 characters is cut with Truncate(230) and given a
                    // trailing " ..."; shorter ones pass unchanged.
                    string text = invoice.ItemsTextPrefix.Length > 230 ? $"{invoice.ItemsTextPrefix.Truncate(230)} ..." : invoice.ItemsTextPrefix;
                    xw.WriteRaw(SecurityElement.Escape(text) ?? string.Empty);
                    xw.WriteEndElement();

                    xw.WriteStartElement("inv", "partnerIdentity", InvNameSpace);
                    CreateAddress(xw, legislation, invoice.PurchaserDocumentAddress);
                    xw.WriteEndElement();

                    if (!string.IsNullOrEmpty(invoice.OrderNumber))
                    {
                        xw.WriteStartElement("inv", "numberOrder", InvNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(invoice.OrderNumber) ?? string.Empty);
                        xw.WriteEndElement();

                        // The order date is only written together with an order number, and it
                        // reuses the issue date.
                        xw.WriteStartElement("inv", "dateOrder", InvNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfIssue)) ?? string.Empty);
                        xw.WriteEndElement();
                    }

                    if (invoice.HasVatRegimeOss)
                    {
                        // First throws when the purchaser's CountryId has no entry in countries,
                        // which ends the export through the catch below, and the caller gets it.
                        var codeCountry = countries.First(x => x.Id == invoice.PurchaserDocumentAddress.CountryId).Code;
                        xw.WriteStartElement("inv", "MOSS", InvNameSpace);
                        xw.WriteStartElement("typ", "ids", TypNameSpace);
                        // WriteString escapes its input itself, so no SecurityElement.Escape is
                        // needed here.
                        xw.WriteString(codeCountry);
                        xw.WriteEndElement();
                        xw.WriteEndElement();
                    }

                    if (!string.IsNullOrEmpty(invoice.Note))
                    {
                        // The same note fills both the public and the internal note.
                        xw.WriteStartElement("inv", "note", InvNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(invoice.Note) ?? string.Empty);
                        xw.WriteEndElement();

                        xw.WriteStartElement("inv", "intNote", InvNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(invoice.Note) ?? string.Empty);
                        xw.WriteEndElement();
                    }

                    xw.WriteEndElement();
                    #endregion

                    #region INVOICE DETAILS
                    // When there are no items, the invoiceDetail element is left out entirely.
                    if (invoice.IssuedInvoiceItems.Count > 0)
                    {
                        xw.WriteStartElement("inv", "invoiceDetail", InvNameSpace);
                        // Items are written ordered by ItemType, and rounding lines with a zero
                        // total are skipped.
                        foreach (var item in invoice.IssuedInvoiceItems.OrderBy(ii => ii.ItemType))
                        {
                            if (IsNotRoundedWithZeroValue(item))
                            {
                                CreateInvoiceItemSection(invoice, xw, item);
                            }
                        }
                        xw.WriteEndElement();
                    }
                    #endregion

                    #region INVOICE SUMMARY
                    xw.WriteStartElement("inv", "invoiceSummary", InvNameSpace);
                    // Foreign-currency invoices carry no price rounding; home-currency invoices
                    // take it from the rounding line.
                    if (IsInForeignCurrency(invoice))
                    {
                        xw.WriteStartElement("inv", "roundingVAT", InvNameSpace);
                        xw.WriteRaw("noneEveryRate");
                        xw.WriteEndElement();

                        xw.WriteStartElement("inv", "foreignCurrency", InvNameSpace);
                        xw.WriteStartElement("typ", "currency", TypNameSpace);
                        xw.WriteStartElement("typ", "ids", TypNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(invoice.Currency.Code) ?? string.Empty);
                        xw.WriteEndElement();
                        xw.WriteEndElement();

                        // Without HasExchangeRate, only the currency code is written inside
                        // foreignCurrency.
                        if (invoice.HasExchangeRate)
                        {
                            xw.WriteStartElement("typ", "rate", TypNameSpace);
                            xw.WriteRaw(SecurityElement.Escape(GetExchangeRate(invoice, legislation)) ?? string.Empty);
                            xw.WriteEndElement();

                            xw.WriteStartElement("typ", "amount", TypNameSpace);
                            xw.WriteRaw(SecurityElement.Escape(GetExchangeRateAmount(invoice, legislation)) ?? string.Empty);
                            xw.WriteEndElement();
                        }

                        xw.WriteEndElement();
                    }
                    else
                    {
                        xw.WriteStartElement("inv", "homeCurrency", InvNameSpace);
                        xw.WriteStartElement("typ", "round", TypNameSpace);
                        xw.WriteStartElement("typ", "priceRound", TypNameSpace);
                        // Only the first rounding line is used, and its home-currency total
                        // becomes priceRound.
                        IssuedInvoiceItemDTO? round = invoice.IssuedInvoiceItems.FirstOrDefault(p => p.ItemType == (int)DatabaseItemType.RoundingLine);
                        if (round != null)
                        {
                            xw.WriteRaw(SecurityElement.Escape(ToDecimaString(round.PriceTotalWithVatHc)) ?? string.Empty);
                        }
                        else
                        {
                            // ToDecimaString keeps the decimal's scale, so this fallback is
                            // written as 0.0000.
                            xw.WriteRaw(SecurityElement.Escape(ToDecimaString(0.0000M)) ?? string.Empty);
                        }
                        xw.WriteEndElement();
                        xw.WriteEndElement();
                        xw.WriteEndElement();
                    }

                    xw.WriteStartElement("inv", "roundingDocument", InvNameSpace);
                    xw.WriteRaw("none");
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                    #endregion

                    xw.WriteEndDocument();

                    xw.Flush();
                    xw.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including a missing country entry, is written to
                // Trace and rethrown.
                System.Diagnostics.Trace.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Czech legislation gets ClassificationVatOssCz; every other legislation value, not only
        /// Slovakia, gets the Sk value.
        /// </summary>
        private string GetClassificationVatForOss(LegislationEnum legislation)
        {
            if (legislation == LegislationEnum.CzechRepublic)
            {
                return ClassificationVatOssCz;
            }

            return ClassificationVatOssSk;
        }

        /// <summary>
        /// Slovak exports swap the two fields: ExchangeRate 25.3 with ExchangeRateAmount 1 gives a
        /// rate of 25.3 under Czech rules but 1 under Slovak rules.
        /// </summary>
        private string GetExchangeRate(IssuedInvoiceDTO invoice, LegislationEnum legistlation)
        {
            return legistlation == LegislationEnum.Slovakia ? ToDecimaString(invoice.ExchangeRateAmount) : ToDecimaString(invoice.ExchangeRate);
        }

        /// <summary>
        /// The counterpart of GetExchangeRate; continuing the example, the Czech amount is 1 and the
        /// Slovak amount is 25.3.
        /// </summary>
        private string GetExchangeRateAmount(IssuedInvoiceDTO invoice, LegislationEnum legistlation)
        {
            return ToDecimaString(legistlation == LegislationEnum.Slovakia ? invoice.ExchangeRate : invoice.ExchangeRateAmount);
        }

        /// <summary>
        /// A plain case-sensitive string comparison, so eur and EUR count as different currencies.
        /// </summary>
        private bool IsInForeignCurrency(IssuedInvoiceDTO invoice)
        {
            return invoice.Currency.Code != DefaultCurrencyPohoda;
        }

        /// <summary>
        /// Keeps every non-rounding item, but only those rounding lines whose PriceTotalWithVat is
        /// non-zero.
        /// </summary>
        private bool IsNotRoundedWithZeroValue(IssuedInvoiceItemDTO item)
        {
            if (item.ItemType != (int)DatabaseItemType.RoundingLine)
            {
                return true;
            }

            return item.PriceTotalWithVat != decimal.Zero;
        }

        /// <summary>
        /// Writes one invoiceItem and must be called while invoiceDetail is open; the currency
        /// wrapper follows IsInForeignCurrency, so item prices match the summary.
        /// </summary>
        private void CreateInvoiceItemSection(IssuedInvoiceDTO invoice, XmlWriter xw, IssuedInvoiceItemDTO item)
        {
            xw.WriteStartElement("inv", "invoiceItem", InvNameSpace);

            xw.WriteStartElement("inv", "text", InvNameSpace);
            xw.WriteRaw(SecurityElement.Escape(item.Name.Truncate(90)) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("inv", "quantity", InvNameSpace);
            xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.Amount)) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("inv", "unit", InvNameSpace);
            xw.WriteRaw(SecurityElement.Escape(item.Unit) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("inv", "rateVAT", InvNameSpace);
            // Not escaped, because GetVatRateType returns only fixed words.
            xw.WriteRaw(GetVatRateType(item.VatRateType, invoice.HasVatRegimeOss));
            xw.WriteEndElement();

            xw.WriteStartElement("inv", "percentVAT", InvNameSpace);
            xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.VatRate)));
            xw.WriteEndElement();

            xw.WriteStartElement("inv", "payVAT", InvNameSpace);

            bool isPrice = false;

            // Only WithVat counts as a VAT-inclusive price; WithVatInForeignCurrency and all other
            // types write false and use the price without VAT.
            if (item.PriceType == PriceType.WithVat)
            {
                isPrice = true;
                xw.WriteRaw("true");
            }
            else
            {
                xw.WriteRaw("false");
            }

            xw.WriteEndElement();

            if (this.IsInForeignCurrency(invoice))
            {
                xw.WriteStartElement("inv", "foreignCurrency", InvNameSpace);
            }
            else
            {
                xw.WriteStartElement("inv", "homeCurrency", InvNameSpace);
            }

            xw.WriteStartElement("typ", "unitPrice", TypNameSpace);

            if (isPrice)
            {
                xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.PriceUnitWithVat)) ?? string.Empty);
            }
            else
            {
                xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.PriceUnitWithoutVat)) ?? string.Empty);
            }

            xw.WriteEndElement();
            xw.WriteEndElement();

            if (invoice.HasVatRegimeOss)
            {
                // Every item on an OSS invoice gets the same fixed GD service type.
                xw.WriteStartElement("inv", "typeServiceMOSS", InvNameSpace);
                xw.WriteStartElement("typ", "ids", TypNameSpace);
                xw.WriteString("GD");
                xw.WriteEndElement();
                xw.WriteEndElement();
            }

            xw.WriteEndElement();
        }

        /// <summary>
        /// OSS invoices use the history-prefixed names; any rate type not listed, in either branch,
        /// maps to the low rate.
        /// </summary>
        private string GetVatRateType(VatRateType vatRateType, bool isOss)
        {
            string val;

            if (isOss)
            {
                switch (vatRateType)
                {
                    case VatRateType.HighFromFromOssHistory: val = "historyHigh"; break;
                    case VatRateType.NoneFromFromOssHistory: val = "none"; break;
                    case VatRateType.ThirdFromFromOssHistory: val = "historyThird"; break;
                    default: val = "historyLow"; break;
                }

                return val;
            }

            switch (vatRateType)
            {
                case VatRateType.HighFromFromOssHistory: val = "high"; break;
                case VatRateType.NoneFromFromOssHistory: val = "none"; break;
                case VatRateType.ThirdFromFromOssHistory: val = "third"; break;
                default: val = "low"; break;
            }

            return val;
        }

        /// <summary>
        /// Returns true when at least one regular Item line is priced WithVatInForeignCurrency;
        /// rounding and other line types are ignored, and an empty list gives false.
        /// </summary>
        private bool CheckRPDP(List<IssuedInvoiceItemDTO> dataServiceCollection)
        {
            if (dataServiceCollection.Count > 0)
            {
                return dataServiceCollection.Where(pfv => pfv.ItemType == (int)DatabaseItemType.Item && pfv.PriceType == PriceType.WithVatInForeignCurrency).Count() > 0;
            }

            return false;
        }

        /// <summary>
        /// Writes the typ:address block inside partnerIdentity; the name joins Firstname and
        /// Surname with a space, so missing parts leave a bare space.
        /// </summary>
        private void CreateAddress(XmlWriter xw, LegislationEnum legislation, DocumentAddressApiModelDTO? address)
        {
            xw.WriteStartElement("typ", "address", TypNameSpace);

            xw.WriteStartElement("typ", "company", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.NickName) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("typ", "name", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.Firstname + " " + address.Surname) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("typ", "city", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.City) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("typ", "street", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.Street) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("typ", "zip", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.PostalCode) ?? string.Empty);
            xw.WriteEndElement();

            xw.WriteStartElement("typ", "ico", TypNameSpace);
            xw.WriteRaw(SecurityElement.Escape(address.IdentificationNumber) ?? string.Empty);
            xw.WriteEndElement();

            // Under Slovak legislation, dic holds VatIdentificationNumberSk and is only written
            // for CountryIdSk purchasers, while icDph always carries VatIdentificationNumber;
            // under any other legislation, VatIdentificationNumber goes into dic.
            if (legislation == LegislationEnum.Slovakia)
            {
                if (address.CountryId == CountryIdSk)
                {
                    xw.WriteStartElement("typ", "dic", TypNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(address.VatIdentificationNumberSk) ?? string.Empty);
                    xw.WriteEndElement();
                }

                xw.WriteStartElement("typ", "icDph", TypNameSpace);
                xw.WriteRaw(SecurityElement.Escape(address.VatIdentificationNumber) ?? string.Empty);
                xw.WriteEndElement();
            }
            else
            {
                xw.WriteStartElement("typ", "dic", TypNameSpace);
                xw.WriteRaw(SecurityElement.Escape(address.VatIdentificationNumber) ?? string.Empty);
                xw.WriteEndElement();
            }

            xw.WriteEndElement();
        }

        /// <summary>
        /// decimal.ToString follows the current culture, so a comma separator is turned into a dot
        /// (12,50 becomes 12.50), and the decimal's scale is kept.
        /// </summary>
        private string ToDecimaString(decimal value)
        {
            return value.ToString().Replace(",", ".");
        }

        /// <summary>
        /// Produces a four-digit year followed by a two-digit month and day, joined by hyphens.
        /// </summary>
        private string FormatDate(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd");
        }
    }
}
