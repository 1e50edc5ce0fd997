/*
 * Stand-in for the Pohoda accounting program, a host program that is not rebuilt here. It does
 * what ImportProcess asks of Pohoda.exe: started with /XML "user" "password" "settings file", it
 * reads the [XML] section of the settings file, imports every XML file of input_dir into the
 * database named there and writes a response file of the same name into response_dir, in
 * Windows-1250. The numbers it imported are kept per database in a file beside this program, so
 * with check_duplicity=1 an invoice number imported before is refused. Started without
 * arguments, it starts and ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Pohoda
{
    public static class Program
    {
        private static readonly XNamespace Dat = "http://www.velsara.cz/schema/version_2/data.xsd";
        private static readonly XNamespace Inv = "http://www.velsara.cz/schema/version_2/invoice.xsd";
        private static readonly XNamespace Typ = "http://www.velsara.cz/schema/version_2/type.xsd";
        private static readonly XNamespace Rsp = "http://www.velsara.cz/schema/version_2/response.xsd";
        private static readonly XNamespace Rdc = "http://www.velsara.cz/schema/version_2/documentresponse.xsd";

        public static int Main(string[] args)
        {
            if (args.Length < 4 || args[0] != "/XML")
            {
                return 0;
            }

            var settings = ReadXmlSettings(args[3]);
            string database = settings["database"];
            bool checkDuplicity = settings.TryGetValue("check_duplicity", out var check) && check == "1";
            string importedFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pohoda.imported.txt");
            var imported = File.Exists(importedFile) ? File.ReadAllLines(importedFile).ToList() : new List<string>();

            Directory.CreateDirectory(settings["response_dir"]);
            var writerSettings = new XmlWriterSettings { Indent = true, Encoding = Encoding.GetEncoding("Windows-1250") };
            foreach (string file in Directory.GetFiles(settings["input_dir"], "*.xml"))
            {
                var response = Import(file, database, checkDuplicity, imported);
                using (var writer = XmlWriter.Create(Path.Combine(settings["response_dir"], Path.GetFileName(file)), writerSettings))
                {
                    response.Save(writer);
                }
            }

            File.WriteAllLines(importedFile, imported);
            return 0;
        }

        private static Dictionary<string, string> ReadXmlSettings(string settingsFile)
        {
            var settings = new Dictionary<string, string>();
            bool inXmlSection = false;
            foreach (string line in File.ReadAllLines(settingsFile, Encoding.Default))
            {
                if (line.StartsWith("["))
                {
                    inXmlSection = line.Trim() == "[XML]";
                }
                else if (inXmlSection && line.Contains("="))
                {
                    int separator = line.IndexOf('=');
                    settings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }

            return settings;
        }

        /// <summary>
        /// One import detail per invoice of the data pack; a refused duplicate gets state error.
        /// </summary>
        private static XElement Import(string file, string database, bool checkDuplicity, List<string> imported)
        {
            XDocument document;
            try
            {
                document = XDocument.Load(file);
            }
            catch (XmlException exception)
            {
                return Response("error", exception.Message);
            }

            if (document.Root.Name != Dat + "dataPack")
            {
                return Response("error", "Soubor není datový balík (dataPack).");
            }

            var details = new XElement(Rdc + "importDetails");
            foreach (var invoice in document.Root.Descendants(Inv + "invoice"))
            {
                string number = (string)invoice.Descendants(Typ + "numberRequested").FirstOrDefault();
                string key = database + "\t" + number;
                bool duplicate = checkDuplicity && imported.Contains(key);
                if (!duplicate)
                {
                    imported.Add(key);
                }

                details.Add(new XElement(Rdc + "detail",
                    new XElement(Rdc + "state", duplicate ? "error" : "ok"),
                    new XElement(Rdc + "documentNumber", number),
                    new XElement(Rdc + "note", duplicate ? $"Doklad s číslem {number} již v databázi existuje." : "Doklad byl importován.")));
            }

            var response = Response("ok", null);
            response.Add(details);
            return response;
        }

        private static XElement Response(string state, string note)
        {
            return new XElement(Rsp + "responsePack",
                new XAttribute(XNamespace.Xmlns + "rsp", Rsp),
                new XAttribute(XNamespace.Xmlns + "rdc", Rdc),
                new XAttribute("version", "2.0"),
                new XAttribute("state", state),
                note == null ? null : new XAttribute("note", note));
        }
    }
}
