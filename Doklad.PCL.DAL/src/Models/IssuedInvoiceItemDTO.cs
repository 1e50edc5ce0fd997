using Doklad.PCL.Shared.Enums;

namespace Doklad.PCL.DAL.Models
{
    /// <summary>
    /// One line of an issued invoice. ItemType holds a DatabaseItemType value as a number; prices
    /// ending in Hc are in the home currency.
    /// </summary>
    public class IssuedInvoiceItemDTO
    {
        public string Name { get; set; }

        public string Unit { get; set; }

        public decimal Amount { get; set; }

        public decimal VatRate { get; set; }

        public VatRateType VatRateType { get; set; }

        public PriceType PriceType { get; set; }

        public int ItemType { get; set; }

        public decimal PriceUnitWithVat { get; set; }

        public decimal PriceUnitWithoutVat { get; set; }

        public decimal PriceTotalWithVat { get; set; }

        public decimal PriceTotalWithVatHc { get; set; }

        /// <summary>
        /// Addresses of the line on the service; not mapped.
        /// </summary>
        public string Links { get; set; }
    }
}
