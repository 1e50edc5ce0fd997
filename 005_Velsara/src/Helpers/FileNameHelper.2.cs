using System.IO;

namespace Velsara.Helpers
{
    public static class FileNameHelper
    {
        public const string InvoiceFileNamePrefix = "invoice_iDoklad(";
        public const string FileNamePostfix = ").xml";
        /// <summary>
        /// Invalid characters are stripped after joining, so "A/1" becomes
        /// "invoice_iDoklad(A1).xml" on Windows.
        /// </summary>
        public static string GetInvoiceFileName(string documentNumber)
        {
            return GetWithoutInvalidChars(InvoiceFileNamePrefix + documentNumber + FileNamePostfix);
        }
        /// <summary>
        /// Reverses GetInvoiceFileName only when no characters were stripped; null or blank input
        /// is returned as is.
        /// </summary>
        public static string GetDocumentNumberFromInvoice(string fileName)
        {
            return string.IsNullOrWhiteSpace(fileName)
                ? fileName
                : fileName.Replace(InvoiceFileNamePrefix, string.Empty).Replace(FileNamePostfix, string.Empty);
        }
        public static string GetWithoutInvalidChars(string fileName)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                fileName = fileName.Replace(c.ToString(), string.Empty);
            }
            return fileName;
        }
    }
}
