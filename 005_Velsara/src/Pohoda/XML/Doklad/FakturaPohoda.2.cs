using Doklad.PCL.DAL.Annotations;
using Doklad.PCL.DAL.Models;
using Doklad.PCL.Shared.Enums;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;

namespace Velsara.Pohoda.XML.Doklad
{
    public class BaseDoklad
    {
        protected const string DatNameSpace = "http://www.velsara.cz/schema/version_2/data.xsd";
        protected const string InvNameSpace = "http://www.velsara.cz/schema/version_2/invoice.xsd";
        protected const string TypNameSpace = "http://www.velsara.cz/schema/version_2/type.xsd";
    }

    /// <summary>
    /// Builds one issued invoice as a data-pack XML file for the program's automatic import.
    /// </summary>
    public class FakturaPohoda : BaseDoklad
    {
        private const int CountryIdSk = 1;

        private const int ItemTypeNormal = 0;
        private const int ItemTypeRounding = 1;

        private const int PriceTypeWithVat = 0;
        private const int PriceTypeOnlyBase = 2;

        private const int VatRateTypeHigh = 1;
        private const int VatRateTypeWithoutVat = 2;
        private const int VatRateTypeReduced = 3;

        private string defaultCurrencyPohoda = string.Empty;

        #region constructor

        public FakturaPohoda()
        {
        }

        /// <summary>
        /// Only classificationVAT is checked for null; an empty accounting value means "without
        /// accounting" in the XML.
        /// </summary>
        public FakturaPohoda(string accounting, [NotNull] string classificationVAT, string rpdpClassificationVAT, string defaultCurrencyPohoda)
        {
            if (classificationVAT == null)
            {
                throw new ArgumentNullException("classificationVAT");
            }

            this.Accounting = accounting;
            this.ClassificationVat = classificationVAT;
            this.RpdpClassificationVat = rpdpClassificationVAT;
            this.DefaultCurrencyPohoda = defaultCurrencyPohoda;
        }

        #endregion constructor

        #region Properties

        /// <summary>
        /// Defaults to "3Fv"; ImportProcess.PohodaAcounting reads this default from a fresh
        /// instance.
        /// </summary>
        public string Accounting { get; set; } = "3Fv";

        public string ClassificationVat { get; set; } = string.Empty;

        public string DefaultCurrencyPohoda { get => !string.IsNullOrEmpty(defaultCurrencyPohoda) ? defaultCurrencyPohoda : "CZK"; set => defaultCurrencyPohoda = value; }

        public string RpdpClassificationVat { get; set; }

        #endregion Properties

        #region private methods

        /// <summary>
        /// Errors while writing are only traced, not rethrown, so a caller cannot tell a failed
        /// export from a successful one and may be left with a partial file.
        /// </summary>
        public void CreateXmlFile(IssuedInvoiceDTO invoice, string exportDirectoiry, LegislationEnum iDokladLegistlation)
        {
            if (invoice == null)
            {
                throw new Exception("Objekt Faktury nebyl inicializován");
            }

            // Windows-1250 is declared in the XML prolog so Czech and Slovak characters keep their
            // meaning on import.
            var settings = new XmlWriterSettings() {
                Indent = true,
                Encoding = Encoding.GetEncoding("Windows-1250")
            };
            try
            {
                // The file name uses the document serial number, so exporting the same number
                // again overwrites the earlier file.
                var filepath = exportDirectoiry + @"\invoice_iDoklad(" + invoice.DocumentSerialNumber.ToString() + ").xml";
                var dir = Path.GetDirectoryName(filepath);

                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                using (XmlWriter xw = XmlWriter.Create(filepath, settings))
                {
                    xw.WriteStartDocument();
                    xw.WriteStartElement("dat", "dataPack", DatNameSpace);
                    xw.WriteAttributeString("id", "fa" + invoice.Id);
                    xw.WriteAttributeString("ico", invoice.MyCompanyDocumentAddress.IdentificationNumber.ToString());
                    xw.WriteAttributeString("application", "iDoklad");
                    xw.WriteAttributeString("version", "2.0");
                    xw.WriteAttributeString("note", "Faktur z iDokladu prostřednictvím automatického XML importu");
                    xw.WriteAttributeString("xmlns", "inv", null, InvNameSpace);
                    xw.WriteAttributeString("xmlns", "typ", null, TypNameSpace);

                    xw.WriteStartElement("dat", "dataPackItem", DatNameSpace);
                    xw.WriteAttributeString("id", "AD" + invoice.Id.ToString());
                    xw.WriteAttributeString("version", "2.0");

                    xw.WriteStartElement("inv", "invoice", InvNameSpace);
                    xw.WriteAttributeString("version", "2.0");

                    xw.WriteStartElement("inv", "invoiceHeader", InvNameSpace);

                    //Identifikační číslo dokladu
                    xw.WriteStartElement("inv", "invoiceType", InvNameSpace);
                    xw.WriteRaw("issuedInvoice");
                    xw.WriteEndElement();
                    xw.WriteStartElement("inv", "number", InvNameSpace);
                    xw.WriteStartElement("typ", "numberRequested", TypNameSpace);
                    // WriteRaw writes text unescaped, so every value goes through
                    // SecurityElement.Escape first; Escape returns null for null, hence the
                    // fallback to empty.
                    xw.WriteRaw(SecurityElement.Escape(invoice.DocumentNumber) ?? string.Empty);
                    xw.WriteEndElement();
                    xw.WriteEndElement();
                    xw.WriteStartElement("inv", "symVar", InvNameSpace);
                    xw.WriteRaw((SecurityElement.Escape(invoice.VariableSymbol) ?? string.Empty));
                    xw.WriteEndElement();

                    //Datum vystavení
                    xw.WriteStartElement("inv", "date", InvNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfIssue)));
                    xw.WriteEndElement();

                    //Datum povinnosti přiznat DPH
                    xw.WriteStartElement("inv", "dateTax", InvNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfTaxing)) ?? string.Empty);
                    xw.WriteEndElement();

                    // An accounting date is written only when an accounting code is set, matching
                    // the choice below between ids and withoutAccounting.
                    if (!string.IsNullOrEmpty(Accounting))
                    {
                        xw.WriteStartElement("inv", "dateAccounting", InvNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfIssue)) ?? string.Empty);
                        xw.WriteEndElement();
                    }

                    xw.WriteStartElement("inv", "dateDue", InvNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfMaturity)) ?? string.Empty);
                    xw.WriteEndElement();

                    //Účetní agenta (aby se vůbec dostala do pohody)
                    xw.WriteStartElement("inv", "accounting", InvNameSpace);

                    if (string.IsNullOrEmpty(Accounting))
                    {
                        xw.WriteStartElement("typ", "accountingType", TypNameSpace);
                        xw.WriteRaw("withoutAccounting");
                        xw.WriteEndElement();
                    }
                    else
                    {
                        xw.WriteStartElement("typ", "ids", TypNameSpace);
                        xw.WriteRaw((SecurityElement.Escape(Accounting) ?? string.Empty));
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();

                    //Kód režimu DPH
                    xw.WriteStartElement("inv", "classificationVAT", InvNameSpace);
                    var classificationVatCode = ClassificationVat;
                    // When any normal item is priced as base only, the reverse-charge
                    // classification replaces the regular one; if that is empty, "inland" is
                    // written.
                    if (CheckRPDP(invoice.IssuedInvoiceItems))
                    {
                        classificationVatCode = RpdpClassificationVat;
                    }

                    if (string.IsNullOrEmpty(classificationVatCode))
                    {
                        xw.WriteStartElement("typ", "classificationVATType", TypNameSpace);
                        xw.WriteRaw("inland");
                        xw.WriteEndElement();
                    }
                    else
                    {
                        xw.WriteStartElement("typ", "ids", TypNameSpace);
                        xw.WriteRaw((SecurityElement.Escape(classificationVatCode) ?? string.Empty));
                        xw.WriteEndElement();
                    }
                    xw.WriteEndElement();

                    //Poznámka
                    xw.WriteStartElement("inv", "text", InvNameSpace);
                    // Notes longer than 230 characters become the first 230 plus " ...", 234 in
                    // all. A null prefix throws here.
                    var pText = invoice.ItemsTextPrefix.Length > 230 ? invoice.ItemsTextPrefix.Truncate(230) + " ..." : invoice.ItemsTextPrefix;
                    xw.WriteRaw(SecurityElement.Escape(pText) ?? string.Empty);
                    xw.WriteEndElement();

                    //Odběratel
                    xw.WriteStartElement("inv", "partnerIdentity", InvNameSpace);
                    CreateAddress(xw, iDokladLegistlation, invoice.PurchaserDocumentAddress);
                    xw.WriteEndElement();

                    //Objednávka
                    if (!string.IsNullOrEmpty(invoice.OrderNumber))
                    {
                        xw.WriteStartElement("inv", "numberOrder", InvNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(invoice.OrderNumber) ?? string.Empty);
                        xw.WriteEndElement();

                        xw.WriteStartElement("inv", "dateOrder", InvNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(FormatDate(invoice.DateOfIssue)) ?? string.Empty);
                        xw.WriteEndElement();
                    }

                    if (!string.IsNullOrEmpty(invoice.Note))
                    {
                        xw.WriteStartElement("inv", "note", InvNameSpace);
                        xw.WriteRaw(SecurityElement.Escape(invoice.Note) ?? string.Empty);
                        xw.WriteEndElement();

                        xw.WriteStartElement("inv", "intNote", InvNameSpace); //Interní poznámka
                        xw.WriteRaw(SecurityElement.Escape(invoice.Note) ?? string.Empty);
                        xw.WriteEndElement();
                    }

                    xw.WriteEndElement();

                    #region polozky faktury

                    // Items are written ordered by type, so normal items (0) come before rounding
                    // items (1); zero-value rounding items are skipped.
                    if (invoice.IssuedInvoiceItems.Count > 0)
                    {
                        xw.WriteStartElement("inv", "invoiceDetail", InvNameSpace);

                        foreach (var item in invoice.IssuedInvoiceItems.OrderBy(ii => ii.ItemType))
                        {
                            if (IsNotRoundedWithZeroValue(item))
                                CreateInvoiceItemSection(invoice, xw, item);
                        }
                        xw.WriteEndElement();
                    }
                    #endregion polozky faktury

                    #region cenove shrnuti faktury

                    xw.WriteStartElement("inv", "invoiceSummary", InvNameSpace); // zacatek
                    ////// Pokud ma faktura odlisnou menu od pohody, pak se vyplni v sekci cenového shrnutí
                    ////// sekce fromeignCuremcz a roundingVAT. Pokud se zaokrouhluje v dokladu, pak
                    ////// netřeba vyplňovat souhrnnou cenu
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
                        xw.WriteEndElement();  // end typ:currency

                        if (invoice.HasExchangeRate)
                        {
                            xw.WriteStartElement("typ", "rate", TypNameSpace);
                            xw.WriteRaw(SecurityElement.Escape(GetExchangeRate(invoice, iDokladLegistlation)) ?? string.Empty); //je nutné používat tečku jako oddělovač
                            xw.WriteEndElement();

                            xw.WriteStartElement("typ", "amount", TypNameSpace);
                            xw.WriteRaw(SecurityElement.Escape(GetExchangeRateAmount(invoice, iDokladLegistlation)) ?? string.Empty);
                            xw.WriteEndElement();
                        }

                        xw.WriteEndElement();
                    }
                    else
                    {
                        xw.WriteStartElement("inv", "homeCurrency", InvNameSpace);

                        xw.WriteStartElement("typ", "round", TypNameSpace);
                        xw.WriteStartElement("typ", "priceRound", TypNameSpace);
                        // The first rounding item supplies the price rounding in home currency;
                        // without one, 0.0000 is written.
                        var pFirstItem = invoice.IssuedInvoiceItems.FirstOrDefault(p => p.ItemType == ItemTypeRounding);
                        if (pFirstItem != null)
                        {
                            xw.WriteRaw(SecurityElement.Escape(ToDecimaString(pFirstItem.PriceTotalWithVatHc)) ?? string.Empty);
                        }
                        else
                        {
                            xw.WriteRaw(SecurityElement.Escape(ToDecimaString(0.0000m)) ?? string.Empty);
                        }
                        xw.WriteEndElement();  //typ:priceRound
                        xw.WriteEndElement();  //typ:round

                        xw.WriteEndElement();  // end inv:homeCurrency
                    }

                    xw.WriteStartElement("inv", "roundingDocument", InvNameSpace);
                    xw.WriteRaw("none");

                    xw.WriteEndElement();  // end inv:roundingDocument

                    xw.WriteEndElement();  // end inv:invoiceSummary

                    #endregion cenove shrnuti faktury

                    xw.WriteEndDocument();

                    xw.Flush();
                    xw.Close();
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message);
            }
        }

        private string GetExchangeRate(IssuedInvoiceDTO invoice, LegislationEnum legistlation)
        {
            // For Slovak legislation the rate and amount fields are swapped compared with Czech.
            return ToDecimaString(legistlation == LegislationEnum.Sk ? invoice.ExchangeRateAmount : invoice.ExchangeRate);
        }

        private string GetExchangeRateAmount(IssuedInvoiceDTO invoice, LegislationEnum legistlation)
        {
            // The amount is cut to a whole number, e.g. 100.5 becomes 100.
            return ToDecimaString((decimal)(int)(legistlation == LegislationEnum.Sk ? invoice.ExchangeRate : invoice.ExchangeRateAmount));
        }

        private bool IsInForeignCurrency(IssuedInvoiceDTO invoice)
        {
            // Exact, case-sensitive comparison of currency codes; a null Currency throws.
            return invoice.Currency.Code != DefaultCurrencyPohoda;
        }

        /// <summary>
        /// Only rounding items can be dropped, and only when their total with VAT is exactly zero.
        /// </summary>
        private bool IsNotRoundedWithZeroValue(IssuedInvoiceItemDTO item)
        {
            if (item.ItemType != ItemTypeRounding)
            {
                return true;
            }

            return !item.PriceTotalWithVat.Equals(decimal.Zero);
        }

        private void CreateInvoiceItemSection(IssuedInvoiceDTO invoice, XmlWriter xw, IssuedInvoiceItemDTO item)
        {
            xw.WriteStartElement("inv", "invoiceItem", InvNameSpace); // pocatek inv:invoiceItem

            xw.WriteStartElement("inv", "text", InvNameSpace);
            // Item names are cut to 90 characters.
            xw.WriteRaw(SecurityElement.Escape(item.Name.Truncate(90)) ?? string.Empty);
            xw.WriteEndElement();
            xw.WriteStartElement("inv", "quantity", InvNameSpace);
            xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.Amount)) ?? string.Empty);
            xw.WriteEndElement();
            xw.WriteStartElement("inv", "unit", InvNameSpace);
            xw.WriteRaw(SecurityElement.Escape(item.Unit) ?? string.Empty);
            xw.WriteEndElement();
            xw.WriteStartElement("inv", "rateVAT", InvNameSpace);

            // Unknown VAT rate types fall through to "low".
            switch (item.VatRateType)
            {
                case VatRateTypeHigh:
                    xw.WriteRaw("high");
                    break;

                case VatRateTypeWithoutVat:
                    xw.WriteRaw("none"); //Bez dph se posílá jako none
                    break;

                case VatRateTypeReduced:
                    xw.WriteRaw("third"); //Snížená se posílá jako third
                    break;

                default:
                    xw.WriteRaw("low"); //Základní
                    break;
            }

            xw.WriteEndElement(); // konec inv:rateVAT
            xw.WriteStartElement("inv", "payVAT", InvNameSpace);
            //Default presetajeme price bez vat, tudíš false

            var withVat = false;
            switch (item.PriceType)
            {
                case PriceTypeWithVat:
                    withVat = true;
                    xw.WriteRaw("true"); //Jednotkova cena je s DPH
                    break;

                default:
                    xw.WriteRaw("false"); //Jednotkova cena je bez DPH
                    break;
            }
            xw.WriteEndElement(); // konec inv:payVAT

            if (IsInForeignCurrency(invoice))
            {
                xw.WriteStartElement("inv", "foreignCurrency", InvNameSpace); //Jednotková cena v cizí měně
            }
            else
            {
                xw.WriteStartElement("inv", "homeCurrency", InvNameSpace);
            }

            xw.WriteStartElement("typ", "unitPrice", TypNameSpace);
            // The unit price sent matches payVAT: with VAT when the price type is with VAT,
            // otherwise without.
            if (withVat)
            {
                xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.PriceUnitWithVat)) ?? string.Empty);
            }
            else
            {
                xw.WriteRaw(SecurityElement.Escape(ToDecimaString(item.PriceUnitWithoutVat)) ?? string.Empty);
            }
            xw.WriteEndElement();  // konec typ:unitPrice
            xw.WriteEndElement();
            xw.WriteEndElement(); // konec inv:invoiceItem
        }

        /// <summary>
        /// True when at least one normal item has the base-only price type; a null list throws.
        /// </summary>
        private bool CheckRPDP(System.Collections.Generic.List<IssuedInvoiceItemDTO> dataServiceCollection)
        {
            return dataServiceCollection.Count > 0 && (dataServiceCollection.Where(pfv => pfv.ItemType == ItemTypeNormal && pfv.PriceType == PriceTypeOnlyBase).Count() > 0);
        }

        private void CreateAddress(XmlWriter xw, LegislationEnum legislation, DocumentAddressApiModelDTO address)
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

            // Under Slovak legislation, dic is written only for Slovak partners and icDph is
            // always written; otherwise only dic is written.
            if (legislation == LegislationEnum.Sk)
            {
                if (address.CountryId == CountryIdSk)
                {
                    xw.WriteStartElement("typ", "dic", TypNameSpace);
                    xw.WriteRaw(SecurityElement.Escape(address.VatIdentificationNumberSk) ?? string.Empty);
                    xw.WriteEndElement();
                }

                xw.WriteStartElement("typ", "icDph", TypNameSpace);
                xw.WriteRaw(SecurityElement.Escape(address.VatIdentificationNumber) ?? string.Empty);
            }
            else
            {
                xw.WriteStartElement("typ", "dic", TypNameSpace);
                xw.WriteRaw(SecurityElement.Escape(address.VatIdentificationNumber) ?? string.Empty);
            }

            // Closes icDph or dic, whichever branch opened it, then typ:address.
            xw.WriteEndElement();
            xw.WriteEndElement();
        }

        /// <summary>
        /// Uses the current culture and then turns a decimal comma into a dot, e.g. "1234,50"
        /// becomes "1234.50"; a culture with a dot-free group separator could still leak through.
        /// </summary>
        private string ToDecimaString(decimal value)
        {
            return value.ToString().Replace(",", ".");
        }

        private string FormatDate(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd");
        }

        #endregion private methods
    }
}
