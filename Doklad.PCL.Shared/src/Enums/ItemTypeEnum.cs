/*
 * Item kinds numbered 0 to 3, with Normal as the default zero value.
 */
namespace Doklad.PCL.Shared.Enums
{
    public enum ItemTypeEnum
    {
        Normal, Round, Reduce, Discount
    }
}
