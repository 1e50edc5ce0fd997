/*
 * Pairs a document number with its messages; both start non-null, as an empty string and an empty
 * list.
 */
using System.Collections.Generic;

namespace Velsara.Pohoda
{
    public class LogInfo
    {
        public string DocumentNumber { get; set; } = string.Empty;
        public IList<string> Messages { get; set; } = new List<string>();
    }
}
