namespace Doklad.PCL.Shared.Enums
{
    public enum DatabaseItemType
    {
        /// <summary>
        /// An invoice line's ItemType: a regular item, or the line that rounds the total.
        /// </summary>
        Item = 0, RoundingLine = 1
    }
}
