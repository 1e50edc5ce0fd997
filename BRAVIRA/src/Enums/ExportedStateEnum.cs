namespace BRAVIRA.Enums
{
    /// <summary>
    ///  Příznak exportu
    /// </summary>
    public enum ExportedStateEnum
    {
        /// <summary>
        ///  Neexportováno
        /// </summary>
        NotExported = 0,

        /// <summary>
        ///  Exportováno
        /// </summary>
        Exported = 1,

        /// <summary>
        ///  Je potřeba exportovat
        /// </summary>
        Changed = 2,

        /// <summary>
        ///  Položka je smazána
        /// </summary>
        Deleted = 3
    }
}
