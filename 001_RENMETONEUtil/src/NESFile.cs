using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace RENMETO.NE.Util
{
    [Serializable()]
    public class NESFile
    {
        [System.Xml.Serialization.XmlAttribute()]
        public String Name;
        [XmlAttribute()]
        public String Version;
        [XmlAttribute(DataType = "dateTime")]
        public DateTime TimeStamp;

        public NESFile()
        {
        }

        public int compareDate(DateTime dIn)
        {
            return DateTime.Compare(TimeStamp, dIn);
        }

        /// <summary>
        /// Ticks are 100 ns, so 100000000 ticks is 10 seconds. Dates closer than that count as
        /// equal; otherwise the signed tick difference is returned.
        /// </summary>
        public long compareDateEx(DateTime dIn)
        {
            if (Math.Abs(TimeStamp.Ticks - dIn.Ticks) <= 100000000)
            {
                return 0;
            }
            return TimeStamp.Ticks - dIn.Ticks; 
        }

        public int compareVersion(String vIn)
        {
            if (Version.CompareTo(vIn) == 0)
            {
                return 0;
            }
            // Drops every non-digit and reads what is left as one integer, so "1.10" becomes 110
            // and "2.0.1" becomes 201. This can misorder versions with differently sized parts,
            // and a string with no digits makes ToInt32 throw.
            String regex = "[^\\d]*";
            String v1 = Regex.Replace(Version, regex, "");
            String v2 = Regex.Replace(vIn, regex, "");

            int n1 = System.Convert.ToInt32(v1);
            int n2 = System.Convert.ToInt32(v2);

            // Different strings with the same digits, such as "1.2" and "12", give -1, never 0.
            if (n1 <= n2)
                return -1;

            return 1;
        }
    }
}
