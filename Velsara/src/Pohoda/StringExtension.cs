/*
 * Truncate returns null or empty input as empty, otherwise at most maxLength characters: "abcdef"
 * with 3 gives "abc".
 */
using System;

namespace Velsara.Pohoda
{
    public static class StringExtension
    {
        public static string Truncate(this string str, int maxLength)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            return str.Substring(0, Math.Min(str.Length, maxLength));
        }
    }
}
