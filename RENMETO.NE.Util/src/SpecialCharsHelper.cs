/*
 * Converts every "#" in a string to a fixed five-character token and back again. The round trip
 * restores the input only if the input did not already contain the token:
 * PoundReplace(PoundSubstitute("a$%P^&")) returns "a#". Every method throws on a null string.
 */
using System;

namespace RENMETO.NE.Util
{
    public class SpecialCharsHelper
    {
        const string POUNDSIGN_SUBSTITUTION_STRING = "$%P^&";

        public static string PoundSubstitute(string sIn)
        {
            string sOut = sIn;
            if (sIn.Contains("#"))
            {
                sOut = sIn.Replace("#", POUNDSIGN_SUBSTITUTION_STRING);
            }

            return sOut;
        }

        public static string PoundReplace(string sIn)
        {
            string sOut = sIn;
            if (sIn.Contains(POUNDSIGN_SUBSTITUTION_STRING))
            {
                sOut = sIn.Replace(POUNDSIGN_SUBSTITUTION_STRING, "#");
            }

            return sOut;
        }

        public static bool HasPound(string sIn)
        {
            return sIn.Contains("#");
        }

        public static bool HasPoundSubstitute(string sIn)
        {
            return sIn.Contains(POUNDSIGN_SUBSTITUTION_STRING);
        }
    }
}
