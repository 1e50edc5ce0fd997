namespace Doklad.PCL.Shared.Enums
{
    public enum LegislationEnum
    {
        /// <summary>
        /// Starts at 1, so zero is no legislation.
        /// </summary>
        CZ = 1, SK
    }
}
