using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Doklad2Pohoda.Properties;
using NetSparkleUpdater;

namespace Doklad2Pohoda
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindow = new MainWindow { DataContext = new ViewModel() };
            MainWindow.Show();
            CheckForUpdate();
        }

        /// <summary>
        /// Runs once at start without holding up the main window. A feed that cannot be read
        /// shows no message; an update found is offered in UpdateWindow and installed on yes.
        /// </summary>
        private async void CheckForUpdate()
        {
            try
            {
                var updater = new SparkleUpdater(Settings.Default.UpdateFeedUrl);
                var item = await updater.CheckForUpdateAsync(Assembly.GetExecutingAssembly().GetName().Version);
                if (item == null)
                {
                    return;
                }

                var updateWindow = new UpdateWindow(item) { Owner = MainWindow };
                await updateWindow.LoadReleaseNotesAsync();
                updateWindow.ShowDialog();
                if (updateWindow.CanStartUpdate)
                {
                    await updater.InstallUpdateAsync(item);
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception.Message);
            }
        }
    }
}
