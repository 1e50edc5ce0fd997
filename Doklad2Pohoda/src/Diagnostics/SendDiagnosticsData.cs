/*
 * The packer property must be assigned before the call; the call itself only builds the zip.
 */
namespace Doklad2Pohoda.Diagnostics
{
    public class SendDiagnosticsData
    {
        public DiagnosticDataPacker DiagnosticDataPacker { get; set; }

        public void SendDataToHelpdesk()
        {
            DiagnosticDataPacker.PrepareData();
        }
    }
}
