namespace BRAVIRA.Enums
{
    /// <summary>
    ///  Typ položky faktury
    /// </summary>
    public enum IssuedInvoiceItemTypeEnum
    {
        /// <summary>
        ///  Type normal
        /// </summary>
        ItemTypeNormal = 0,

        /// <summary>
        /// Round item Type
        /// </summary>
        ItemTypeRound = 1,

        /// <summary>
        /// Reduce item Type
        /// </summary>
        ItemTypeReduce = 2,

        /// <summary>
        /// Discount item Type
        /// </summary>
        ItemTypeDiscount = 3
    }
}
