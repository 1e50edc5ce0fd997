/*
 * Asks the user whether to install an available update and shows its release notes. The
 * constructor fills the labels and creates an HttpClient. The caller may then await
 * LoadReleaseNotesAsync to download the notes text, and after the window closes it reads
 * CanStartUpdate, which the pressed button sets. Closing disposes the client, so the notes must be
 * loaded while the window is still open.
 */
using Doklad2Pohoda.Properties;
using NetSparkleUpdater;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

namespace Doklad2Pohoda
{
    public partial class UpdateWindow : Window
    {
        private readonly AppCastItem _item;
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Stays false unless Yes was clicked, so closing the window any other way means the update
        /// does not start.
        /// </summary>
        public bool CanStartUpdate { get; private set; }

        public UpdateWindow(AppCastItem item)
        {
            InitializeComponent();
            
            lblUpdateName.Content = $"{ViewModelTexts.UpdateAvailable}: {item.Title}";
            lblInstallUpdate.Content = ViewModelTexts.InstallUpdate;

            Title = ViewModelTexts.UpdateWindowTitle;

            _httpClient = new HttpClient();
            _item = item;
        }

        public async Task LoadReleaseNotesAsync()
        {
            try
            {
                var response = await _httpClient.GetAsync(_item.ReleaseNotesLink);
                // Turns a non-success status into an HttpRequestException, so it reaches the
                // fallback text below.
                response.EnsureSuccessStatusCode();
                txtbxReleaseNotes.Text = await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException)
            {
                txtbxReleaseNotes.Text = ViewModelTexts.CouldNotRetrieveReleaseNotes;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            _httpClient.Dispose();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            CanStartUpdate = true;
            Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            CanStartUpdate = false;
            Close();
        }
    }
}
