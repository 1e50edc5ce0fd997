/*
 * Page identifiers numbered 0 to 3, with Home as the default.
 */
namespace Doklad.PCL.Shared.Enums
{
    public enum PageEnum
    {
        Home, IssuedInvoice, ContactList, PriceList
    }
}
