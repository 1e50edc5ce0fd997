namespace Doklad.PCL.Shared.Enums
{
    public enum PriceType
    {
        /// <summary>
        /// WithVatInForeignCurrency marks the reverse-charge (RPDP) lines of an invoice.
        /// </summary>
        WithVat = 0, WithVatInForeignCurrency = 2
    }
}
