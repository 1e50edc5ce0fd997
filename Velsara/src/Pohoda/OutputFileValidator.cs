/*
 * Checks a Windows-1250 XML response file for import success. The root element's state attribute
 * decides the path: any value other than "ok" yields failure carrying the root's note, while "ok"
 * scans on for the first rdc:importDetails element and gathers note texts from entries reporting
 * an error. Success means no such notes were found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace Velsara.Pohoda
{
#pragma warning disable CS1998
    public class OutputFileValidator
    {
        private const string ImportDetailsNodeName = "rdc:importDetails";
        public async System.Threading.Tasks.Task<(bool validationResult, IList<string> errorMessages)> ValidateFileAsync(string filePath)
        {
            var xmlReaderSettings = new XmlReaderSettings {Async = true, IgnoreWhitespace = true};
            using var fileStream = new System.IO.StreamReader(filePath, Encoding.GetEncoding("Windows-1250"));
            using var xmlReader = XmlReader.Create(fileStream, xmlReaderSettings);
            while (await xmlReader.ReadAsync())
            {
                // Only the first element, the root, is examined, since the method returns from
                // inside the loop.
                if (xmlReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    return xmlReader.GetAttribute("state") == "ok"
                        ? await CheckImportDetailsAsync(xmlReader)
                        : GetError(xmlReader);
                }
            }
            // Reached only when the file contains no element at all.
            return (false, null);
        }
        private async System.Threading.Tasks.Task<(bool validationResult, IList<string> errorMessages)> CheckImportDetailsAsync(XmlReader reader)
        {
            IList<string> notes = null;
            while (await reader.ReadAsync())
            {
                // Compares the prefixed name literally, so the same element written under a
                // different prefix is skipped.
                if (reader.Name != ImportDetailsNodeName)
                    continue;

                // ReadFrom loads the whole subtree into memory and moves the reader past it.
                var readNode = System.Xml.Linq.XNode.ReadFrom(reader);
                notes = InspectDetailsForErrors(readNode as System.Xml.Linq.XElement);
                break;
            }
            // Example: two error notes give (false, [n1, n2]); no details element, or details
            // without errors, give (true, null).
            return (notes == null || !notes.Any(), (notes != null && notes.Any()) ? notes : null);
        }
        private (bool validationResult, IList<string> errorMessages) GetError(XmlReader reader)
        {
            // If the root has no note attribute, the list holds a single null entry.
            var note = reader.GetAttribute("note");
            return (false, new List<string> { note });
        }
        private System.Xml.Linq.XNamespace responseNamespace = "http://www.velsara.cz/schema/version_2/documentresponse.xsd";
        private IList<string> InspectDetailsForErrors(System.Xml.Linq.XElement element)
        {
            if (element == null)
                return null;

            // Keeps each descendant that has a state descendant equal to "error" in the response
            // namespace, then flattens the note values found beneath those elements.
            return element.Descendants()
                .Where(x => x.Descendants(responseNamespace + "state").Any(e => e.Value == "error"))
                .Select(x => x.Descendants(responseNamespace + "note").Select(e => e.Value))
                .SelectMany(x => x)
                .ToList();
        }
    }
#pragma warning restore CS1998
}
