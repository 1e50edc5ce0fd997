/*
 * Shows the running assembly's product name as the window title and text, and its version after
 * "Verze "; OK closes the window.
 */
using System.Reflection;
using System.Windows;

namespace Doklad2Pohoda
{
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            // InitializeComponent must run first, because it creates the txtProduct and txtVersion
            // fields that are filled below.
            InitializeComponent();

            var assembly = Assembly.GetExecutingAssembly();
            string product = assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            Title = product;
            txtProduct.Text = product;
            txtVersion.Text = "Verze " + assembly.GetName().Version;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
