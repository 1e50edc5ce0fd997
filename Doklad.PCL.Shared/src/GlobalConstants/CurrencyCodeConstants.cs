/*
 * Currency code strings matching the CurrencyEnum member names CZK and EUR.
 */
namespace Doklad.PCL.Shared.GlobalConstants
{
    public class CurrencyCodeConstants
    {
        public const string CzCurrency = "CZK";
        public const string SkCurrency = "EUR";
    }
}
