namespace Doklad.PCL.Shared.Enums
{
    public enum CountryEnum
    {
        /// <summary>
        /// The service's country id of Slovakia, as in CountryIdsConstants.Sk.
        /// </summary>
        SK = 1
    }
}
