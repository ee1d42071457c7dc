/*
 * Describes one file by name, version string and timestamp, all stored as XML attributes, and
 * compares it with another timestamp or version.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace RENMETO.NE.Util
{
    [Serializable()]
    public class NESFile
    {
        [XmlAttribute()]
        public String Name;
        [XmlAttribute()]
        public String Version;
        /// <summary>
        /// Serialized in XML Schema dateTime form instead of the serializer's default.
        /// </summary>
        [XmlAttribute(DataType = "dateTime")]
        public DateTime TimeStamp;

        public NESFile()
        {
        }

        /// <summary>
        /// DateTime.Compare looks only at ticks, so the Kind of either value is ignored; the result
        /// is negative, zero or positive.
        /// </summary>
        public int compareDate(DateTime dIn)
        {
            return DateTime.Compare(TimeStamp, dIn);
        }

        /// <summary>
        /// Ticks are 100 ns each, so 100000000 ticks is 10 seconds. Within that window the result
        /// is 0; otherwise it is the signed tick difference. For example, a TimeStamp 15 s after
        /// dIn returns 150000000.
        /// </summary>
        public long compareDateEx(DateTime dIn)
        {
            if (Math.Abs(TimeStamp.Ticks - dIn.Ticks) <= 100000000)
            {
                return 0;
            }
            return TimeStamp.Ticks - dIn.Ticks; 
        }

        /// <summary>
        /// Returns -1, 0 or 1, with this instance's Version on the left. A null Version throws,
        /// strings with no digits at all compare as equal, and a run of digits too long for Int64
        /// throws an OverflowException.
        /// </summary>
        public int compareVersion(String vIn)
        {
            if (Version.CompareTo(vIn) == 0)
            {
                return 0;
            }
            // Compares the runs of digits in order as numbers, so "1.10" is newer than "1.9" and
            // older than "2.0"; a missing part counts as 0.
            String regex = "\\d+";
            MatchCollection v1 = Regex.Matches(Version, regex);
            MatchCollection v2 = Regex.Matches(vIn, regex);

            for (int i = 0; i < Math.Max(v1.Count, v2.Count); i++)
            {
                long n1 = i < v1.Count ? System.Convert.ToInt64(v1[i].Value) : 0;
                long n2 = i < v2.Count ? System.Convert.ToInt64(v2[i].Value) : 0;
                if (n1 != n2)
                    return n1 < n2 ? -1 : 1;
            }

            return 0;
        }
    }
}
