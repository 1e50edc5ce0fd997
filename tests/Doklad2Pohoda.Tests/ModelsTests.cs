/*
 * Checks model behaviour that needs neither the service nor files: display texts looked up from
 * resources by code or rate type, the agenda's legislation following its contact's country, and
 * change notification raised only when a value really changes. The assembly attribute also makes
 * every test in the assembly run one at a time.
 */
using System.Collections.Generic;
using Doklad.PCL.DAL.Models;
using Doklad.PCL.Shared.Enums;
using Xunit;

// The tests share static state (environment, static lists and folders), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Doklad2Pohoda.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void PaymentOptionAndVatRateTexts_ComeFromTheResources()
        {
            // Code "B" takes the resource text and ignores Name. Lowercase "b" matches no
            // resource, so Name is used instead.
            Assert.Equal("Bankovní převod", new PaymentOptionDTO { Code = "B", Name = "x" }.TranslatedName);
            Assert.Equal("Proforma", new PaymentOptionDTO { Code = "ZF" }.TranslatedName);
            Assert.Equal("Vlastní", new PaymentOptionDTO { Code = "b", Name = "Vlastní" }.TranslatedName);

            // Rate types 1, 3 and 7 map to the base, second reduced and zero rate texts.
            Assert.Equal("Základní sazba", new VatRateTypeDTO { RateType = 1 }.LocalizedName);
            Assert.Equal("Snížená sazba 2", new VatRateTypeDTO { RateType = 3 }.LocalizedName);
            Assert.Equal("Nulová sazba", new VatRateTypeDTO { RateType = 7 }.LocalizedName);
        }

        [Fact]
        public void AgendaLegislation_FollowsTheContactsCountry()
        {
            // A new agenda already has a Contact, so its country can be set straight away.
            var agenda = new AgendaDTO();
            agenda.Contact.CountryId = 1;
            Assert.Equal(LegislationEnum.Slovakia, agenda.Legislation);
            agenda.Contact.CountryId = 2;
            Assert.Equal(LegislationEnum.CzechRepublic, agenda.Legislation);
        }

        [Fact]
        public void NotifyBase_RaisesOnlyForAChangedValue()
        {
            // Set in the initializer, before the handler is attached, so this first value raises
            // nothing.
            var invoice = new IssuedInvoiceDTO { Description = "a" };
            var raised = new List<string>();
            invoice.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // Assigning the same value again must stay silent.
            invoice.Description = "a";
            Assert.Empty(raised);
            invoice.Description = "b";
            Assert.Equal(new[] { "Description" }, raised);
        }
    }
}
