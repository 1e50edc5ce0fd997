/*
 * Holds one accounting entry with an id, key and name; ToString joins them, e.g. Key 311 and Name
 * Sales give "311 - Sales", while an empty or null Key gives just "Sales".
 */
using System.Linq;
using System.Text;

namespace Velsara.Pohoda
{
    public class Accounting
    {
        public enum PokladniAgenda
        {
            VydaneFaktury = 3
        }

        public int PokladniAgendaId { get; set; }

        public string Key { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            StringBuilder str = new StringBuilder(Key);

            if (str.Length > 0)
            {
                str.Append(" - ");
            }

            str.Append(Name);

            return str.ToString();
        }
    }
}
