/*
 * Supplies the Windows-1250 text encoding, looked up anew on every read of the property.
 */
using System.Text;

namespace Doklad.PCL.Shared.GlobalConstants
{
    public static class ApplicationConstants
    {
        public static System.Text.Encoding DefaultEncoding => System.Text.Encoding.GetEncoding("Windows-1250");
    }
}
