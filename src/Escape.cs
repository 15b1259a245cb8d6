/*
 * Doubles each single quote, double quote and closing square bracket in a string; null or empty
 * input comes back as is.
 */
using System;
using System.Web;

namespace WcfSolvalioLibrary
{
    public class Escape
    {
        public static string Done(string strIn)
        {
            if (String.IsNullOrEmpty(strIn))
                return strIn;

            // Example: a'b]c becomes a''b]]c; each Replace is skipped when IndexOf finds no such
            // character.
            string strOut = strIn;
            if (strOut.IndexOf("'") > -1)
            {
                strOut = strOut.Replace("'", "''");
            }
            if (strOut.IndexOf("\"") > -1)
            {
                strOut = strOut.Replace("\"", "\"\"");
            }
            if (strOut.IndexOf("]") > -1)
            {
                strOut = strOut.Replace("]", "]]");
            }
            return strOut;
        }
    }
}
