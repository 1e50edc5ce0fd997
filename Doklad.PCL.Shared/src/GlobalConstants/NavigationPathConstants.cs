/*
 * Page paths, each a leading slash plus a .xaml file name; PageEnum has Home rather than Main and
 * no Login member.
 */
namespace Doklad.PCL.Shared.GlobalConstants
{
    public class NavigationPathConstants
    {
        public const string Login = "/LoginPage.xaml";
        public const string Main = "/MainPage.xaml";
        public const string IssuedInvoice = "/IssuedInvoicePage.xaml";
        public const string Contact = "/ContactPage.xaml";
        public const string PriceListItem = "/PriceListItemPage.xaml";
    }
}
