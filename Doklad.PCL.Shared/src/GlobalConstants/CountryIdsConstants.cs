/*
 * Country ids with Sk as 1 and Cz as 2, the reverse of LegislationEnum's order.
 */
namespace Doklad.PCL.Shared.GlobalConstants
{
    public class CountryIdsConstants
    {
        public const int Sk = 1;
        public const int Cz = 2;
    }

}
