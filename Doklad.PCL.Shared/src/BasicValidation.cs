/*
 * Static null and empty-string checks on any object, plus a guard that throws
 * NullReferenceException when given null.
 */
using System;

namespace Doklad.PCL.Shared
{
    public class BasicValidation
    {
        public static bool IsNull(object o)
        {
            return o == null;
        }

        public static bool IsNullOrEmpty(object o)
        {
            // Empty means o.Equals(string.Empty), so a whitespace-only string does not count as
            // empty.
            return o == null || o.Equals(string.Empty);
        }

        public static bool IsNotNull(object o)
        {
            return o != null;
        }

        public static bool IsNotNullOrEmpty(object o)
        {
            return o != null && !o.Equals(string.Empty);
        }

        public static void IsNullThrowException(Object o)
        {
            
            if (!IsNotNull(o))
            {
                throw new NullReferenceException();
            }
        }

    }
}
