/*
 * Event data for a finished import: a status, the exported invoice document numbers, and error
 * messages grouped by a string key, with duplicates within each group collapsed by the set.
 */
using System;
using System.Collections.Generic;

namespace Velsara.Pohoda
{
    public class ImportCompletedEventArgs : EventArgs
    {
        public ImportCompletedEventArgs()
        {
            ExportedInvoiceDocumentNumbers = new List<string>();
            ImportErrorMessages = new Dictionary<string, HashSet<string>>();
        }
        public ImportResultStatus Status { get; set; }

        public IList<string> ExportedInvoiceDocumentNumbers { get; set; }

        public IDictionary<string, HashSet<string>> ImportErrorMessages { get; set; }
    }
}
