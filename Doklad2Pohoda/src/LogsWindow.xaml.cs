/*
 * Displays processing logs as plain text. The list constructor chains to the parameterless one so
 * the XAML controls exist before LoadLogs writes each entry's document-number header and messages
 * into one string for the text box.
 */
using Velsara.Pohoda;
using System.Collections.Generic;
using System.Windows;
using Doklad2Pohoda.Properties;
using System.Text;

namespace Doklad2Pohoda
{
    public partial class LogsWindow : Window
    {
        public LogsWindow()
        {
            InitializeComponent();
            
            Title = "Log";
        }

        public LogsWindow(IList<LogInfo> logs) : this()
        {
            LoadLogs(logs);
        }

        private void LoadLogs(IList<LogInfo> logs)
        {
            var logText = new StringBuilder();
            for (int i = 0; i < logs.Count; i++)
            {
                logText.AppendLine(string.Format(ViewModelTexts.DocumentWithNumber, logs[i].DocumentNumber));
                foreach (var message in logs[i].Messages)
                {
                    logText.AppendLine(message);
                }

                // Entries are separated by a blank line, with none after the last one. For
                // example, two logs give: header, messages, blank line, header, messages.
                if (i != logs.Count - 1)
                {
                    logText.AppendLine();
                }
            }

            textBoxLogs.Text = logText.ToString();
        }
    }
}
