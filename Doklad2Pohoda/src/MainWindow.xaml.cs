using System;
using System.Windows;

namespace Doklad2Pohoda
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The settings are saved when the main window closes, also when the program exits.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            ((ViewModel)DataContext).SaveSettings();
        }
    }
}
