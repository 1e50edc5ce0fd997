/*
 * Builds invoice file names by wrapping a document number in a fixed prefix and postfix and
 * removing characters the file system rejects, and recovers the number by stripping those parts
 * again.
 */
using System.IO;

namespace Velsara.Helpers
{
    public static class FileNameHelper
    {
        public const string InvoiceFileNamePrefix = "invoice_AccountingToPohoda(";

        public const string FileNamePostfix = ").xml";

        public static string GetInvoiceFileName(string documentNumber)
        {
            return GetWithoutInvalidChars(InvoiceFileNamePrefix + documentNumber + FileNamePostfix);
        }

        /// <summary>
        /// Removed characters are not restored, so FV/12 is saved as FV12 between prefix and
        /// postfix and read back as FV12; null or whitespace input is returned unchanged.
        /// </summary>
        public static string GetDocumentNumberFromInvoice(string fileName)
        {
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                return fileName.Replace(InvoiceFileNamePrefix, string.Empty).Replace(FileNamePostfix, string.Empty);
            }

            return fileName;
        }

        public static string GetWithoutInvalidChars(string fileName)
        {
            var invalidFileNameChars = Path.GetInvalidFileNameChars();
            foreach (var invalidChar in invalidFileNameChars)
            {
                fileName = fileName.Replace(invalidChar.ToString(), string.Empty);
            }

            return fileName;
        }
    }
}
