/*
 * Currency choices numbered from 1, so CZK is 1 and EUR 2.
 */
namespace Doklad.PCL.Shared.Enums
{
    public enum CurrencyEnum
    {
        CZK = 1, EUR
    }
}
