namespace Velsara.Pohoda.XML.Doklad
{
    /// <summary>
    /// The namespaces of the accounting program's XML import: data pack, invoice and type.
    /// </summary>
    public class BaseDoklad
    {
        protected const string DatNameSpace = "http://www.velsara.cz/schema/version_2/data.xsd";
        protected const string InvNameSpace = "http://www.velsara.cz/schema/version_2/invoice.xsd";
        protected const string TypNameSpace = "http://www.velsara.cz/schema/version_2/type.xsd";
    }
}
