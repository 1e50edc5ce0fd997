namespace Doklad.PCL.Shared.Enums
{
    public enum VatRateType
    {
        /// <summary>
        /// Zero, the low rate, has no name here: it is the default branch of every mapping.
        /// </summary>
        HighFromFromOssHistory = 1, NoneFromFromOssHistory = 2, ThirdFromFromOssHistory = 3
    }
}
