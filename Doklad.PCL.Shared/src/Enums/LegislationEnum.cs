namespace Doklad.PCL.Shared.Enums
{
    public enum LegislationEnum
    {
        /// <summary>
        /// Starts at 1, so zero is no legislation.
        /// CzechRepublic and Slovakia are the same values under their full names.
        /// </summary>
        CZ = 1, SK,
        CzechRepublic = CZ, Slovakia = SK
    }
}
