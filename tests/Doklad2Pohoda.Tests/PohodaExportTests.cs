/*
 * Exports issued invoices to the accounting program's XML and reads the written file back to check
 * chosen elements. Each test builds an invoice with Invoice and Item and exports it through
 * FakturaPohoda. Export writes the file to the test's folder and reloads it, and Value looks up
 * one element along a path of qualified names. The constructor arguments are, in order, the
 * accounting code, the inland and reverse-charge VAT classifications, the home currency and the
 * country list. The tests cover home and foreign currency, Czech and Slovak legislation, OSS and
 * reverse charge.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Doklad.PCL.DAL.Models;
using Doklad.PCL.Shared.Enums;
using Velsara.Helpers;
using Velsara.Pohoda.XML.Doklad;
using Xunit;

namespace Doklad2Pohoda.Tests
{
    public class PohodaExportTests
    {
        /// <summary>
        /// Elements are looked up by qualified name, so these must match the namespaces the export
        /// writes.
        /// </summary>
        private static readonly XNamespace Inv = "http://www.velsara.cz/schema/version_2/invoice.xsd";
        private static readonly XNamespace Typ = "http://www.velsara.cz/schema/version_2/type.xsd";

        private readonly string folder = TestFolders.Create();

        /// <summary>
        /// The purchaser has country 1 and both a full VAT number and the Slovak short form. Slovak
        /// exports write the short form as dic and the full one as icDph.
        /// </summary>
        internal static IssuedInvoiceDTO Invoice(string number, string currency, params IssuedInvoiceItemDTO[] items)
        {
            var invoice = new IssuedInvoiceDTO
            {
                Id = 7,
                DocumentNumber = number,
                Currency = new CurrencyDTO { Code = currency },
                IssuedInvoiceItems = items.ToList(),
            };
            invoice.MyCompanyDocumentAddress.IdentificationNumber = "12345678";
            invoice.PurchaserDocumentAddress.NickName = "Odběratel s.r.o.";
            invoice.PurchaserDocumentAddress.CountryId = 1;
            invoice.PurchaserDocumentAddress.VatIdentificationNumber = "SK2020202020";
            invoice.PurchaserDocumentAddress.VatIdentificationNumberSk = "2020202020";
            return invoice;
        }

        /// <summary>
        /// Two hours at 100.00 without VAT and 21 % VAT give 121.00 each and 242.00 in total.
        /// </summary>
        internal static IssuedInvoiceItemDTO Item(PriceType priceType, VatRateType vatRateType)
        {
            return new IssuedInvoiceItemDTO
            {
                Name = "Konzultace", Unit = "hod", Amount = 2, VatRate = 21, PriceType = priceType, VatRateType = vatRateType,
                PriceUnitWithVat = 121.00m, PriceUnitWithoutVat = 100.00m, PriceTotalWithVat = 242.00m, PriceTotalWithVatHc = 242.00m,
            };
        }

        private XElement Export(FakturaPohoda faktura, IssuedInvoiceDTO invoice, LegislationEnum legislation)
        {
            // The file name comes from the document number. Exporting the same invoice twice
            // overwrites the earlier file, which is why Export reloads right after writing.
            faktura.CreateXmlFile(invoice, folder, legislation);
            return XDocument.Load(Path.Combine(folder, FileNameHelper.GetInvoiceFileName(invoice.DocumentNumber))).Root;
        }

        private static string Value(XElement root, params XName[] path)
        {
            // Each step searches all descendants of the previous matches, at any depth.
            IEnumerable<XElement> elements = new[] { root };
            foreach (var name in path)
            {
                elements = elements.Descendants(name);
            }

            // Single throws if the path matches no element or more than one, so every assertion
            // also checks that the element is unique.
            return elements.Single().Value;
        }

        [Fact]
        public void HomeCurrencyInvoice_WritesItsItemsAndTheRoundingLine()
        {
            // The rounding line is given first on purpose, so the test sees it moved to the end.
            var rounding = new IssuedInvoiceItemDTO { Name = "Zaokrouhlení", ItemType = (int)DatabaseItemType.RoundingLine, PriceTotalWithVat = 0.40m, PriceTotalWithVatHc = 0.40m };
            var invoice = Invoice("FV/2024/1", "CZK", rounding, Item(PriceType.WithVat, VatRateType.HighFromFromOssHistory));
            var root = Export(new FakturaPohoda("3Fv", "UD", "UDdp", "CZK", new List<CountryDTO>()), invoice, LegislationEnum.CzechRepublic);

            Assert.Equal("FV/2024/1", Value(root, Typ + "numberRequested"));
            Assert.Equal("3Fv", Value(root, Inv + "accounting", Typ + "ids"));
            Assert.Equal("UD", Value(root, Inv + "classificationVAT", Typ + "ids"));
            // Items are written ordered by their type, so the rounding line comes last.
            var items = root.Descendants(Inv + "invoiceItem").ToList();
            Assert.Equal(2, items.Count);
            // High rate with PriceType.WithVat: VAT is paid and the unit price written is the
            // price with VAT.
            Assert.Equal("high", Value(items[0], Inv + "rateVAT"));
            Assert.Equal("true", Value(items[0], Inv + "payVAT"));
            Assert.Equal("121.00", Value(items[0], Inv + "homeCurrency", Typ + "unitPrice"));
            // The rounding line's 0.40 goes to the summary as priceRound, not into an item.
            Assert.Equal("0.40", Value(root, Inv + "invoiceSummary", Typ + "priceRound"));
            // Under Czech legislation dic carries the full VAT number.
            Assert.Equal("SK2020202020", Value(root, Inv + "partnerIdentity", Typ + "dic"));
        }

        [Fact]
        public void ForeignCurrencyInvoice_WritesTheExchangeRateByLegislation()
        {
            var invoice = Invoice("FV2", "EUR", Item(PriceType.WithVat, VatRateType.HighFromFromOssHistory));
            // 25.30 per 1 unit of the foreign currency.
            invoice.ExchangeRate = 25.30m;
            invoice.ExchangeRateAmount = 1;
            var faktura = new FakturaPohoda("3Fv", "UD", "UDdp", "CZK", new List<CountryDTO>());

            var czech = Export(faktura, invoice, LegislationEnum.CzechRepublic);
            Assert.Equal("EUR", Value(czech, Inv + "invoiceSummary", Inv + "foreignCurrency", Typ + "ids"));
            // Czech legislation writes the exchange rate as rate and the unit count as amount.
            Assert.Equal("25.30", Value(czech, Inv + "invoiceSummary", Typ + "rate"));
            Assert.Equal("1", Value(czech, Inv + "invoiceSummary", Typ + "amount"));
            Assert.Equal("121.00", Value(czech, Inv + "invoiceItem", Inv + "foreignCurrency", Typ + "unitPrice"));

            var slovak = Export(faktura, invoice, LegislationEnum.Slovakia);
            // Slovak legislation swaps them: rate 1 and amount 25.30.
            Assert.Equal("1", Value(slovak, Inv + "invoiceSummary", Typ + "rate"));
            Assert.Equal("25.30", Value(slovak, Inv + "invoiceSummary", Typ + "amount"));
            Assert.Equal("2020202020", Value(slovak, Inv + "partnerIdentity", Typ + "dic"));
            Assert.Equal("SK2020202020", Value(slovak, Inv + "partnerIdentity", Typ + "icDph"));
        }

        [Fact]
        public void OssInvoice_TakesTheOssClassificationAndTheMossCountry()
        {
            var invoice = Invoice("FV3", "CZK", Item(PriceType.WithVat, VatRateType.HighFromFromOssHistory));
            invoice.HasVatRegimeOss = true;
            // Country 5 is looked up in the list passed to the constructor and resolves to "DE".
            invoice.PurchaserDocumentAddress.CountryId = 5;
            var countries = new List<CountryDTO> { new CountryDTO { Id = 4, Code = "AT" }, new CountryDTO { Id = 5, Code = "DE" } };
            var faktura = new FakturaPohoda("3Fv", "UD", "UDdp", "CZK", countries);

            var czech = Export(faktura, invoice, LegislationEnum.CzechRepublic);
            // With OSS, the classification no longer comes from the constructor arguments; it
            // depends on legislation.
            Assert.Equal("RDzasEU", Value(czech, Inv + "classificationVAT", Typ + "ids"));
            Assert.Equal("DE", Value(czech, Inv + "MOSS", Typ + "ids"));
            // The same high rate is written as historyHigh under OSS, and high otherwise.
            Assert.Equal("historyHigh", Value(czech, Inv + "rateVAT"));
            Assert.Equal("GD", Value(czech, Inv + "typeServiceMOSS", Typ + "ids"));

            Assert.Equal("RDdodEU", Value(Export(faktura, invoice, LegislationEnum.Slovakia), Inv + "classificationVAT", Typ + "ids"));

            // A purchaser country missing from the list fails the export instead of passing as written.
            Assert.Throws<System.InvalidOperationException>(() => new FakturaPohoda().CreateXmlFile(invoice, folder, LegislationEnum.CzechRepublic));
        }

        [Fact]
        public void ReverseChargeItem_TakesTheRpdpClassificationAndThePriceWithoutVat()
        {
            // PriceType.WithVatInForeignCurrency with a none rate makes this a reverse-charge
            // item.
            var invoice = Invoice("FV4", "CZK", Item(PriceType.WithVatInForeignCurrency, VatRateType.NoneFromFromOssHistory));

            var root = Export(new FakturaPohoda("3Fv", "UD", "UDdp", "CZK", new List<CountryDTO>()), invoice, LegislationEnum.CzechRepublic);
            Assert.Equal("UDdp", Value(root, Inv + "classificationVAT", Typ + "ids"));
            Assert.Equal("false", Value(root, Inv + "payVAT"));
            Assert.Equal("none", Value(root, Inv + "rateVAT"));
            // The home-currency unit price is the price without VAT, 100.00, not 121.00.
            Assert.Equal("100.00", Value(root, Inv + "invoiceItem", Inv + "homeCurrency", Typ + "unitPrice"));

            // Without an accounting or a reverse-charge classification the invoice is written
            // without accounting and as inland.
            root = Export(new FakturaPohoda(string.Empty, "UD", string.Empty, "CZK", new List<CountryDTO>()), invoice, LegislationEnum.CzechRepublic);
            Assert.Equal("withoutAccounting", Value(root, Inv + "accounting", Typ + "accountingType"));
            Assert.Equal("inland", Value(root, Inv + "classificationVAT", Typ + "classificationVATType"));
        }
    }
}
