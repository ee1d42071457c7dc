/*
 * Converts between byte arrays and uppercase hexadecimal strings, with extension-method wrappers
 * for both directions. It also has a hex-and-ASCII buffer dump that runs only in DEBUG builds.
 */
#region

using System;
using System.Diagnostics;
using System.Text;

#endregion

namespace RENMETO.Util.Security
{
    public static class KcHexHelper
    {
        /// <summary>
        /// Extension form of FromString: parses a hex string into bytes.
        /// </summary>
        public static byte[] ToHex(this string src)
        {
            return KcHexHelper.FromString(src);
        }

        public static string HexToString(this byte[] source)
        {
            return KcHexHelper.ToString(source);
        }

        public static byte[] FromString(string src)
        {
            // Length/2 truncates, so an odd trailing character is ignored: "ABC" gives the single
            // byte 0xAB. A non-hex pair throws FormatException.
            byte[] array = new byte[src.Length/2];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = Convert.ToByte(src.Substring(i*2, 2), 16);
            }
            return array;
        }

        public static string ToString(byte[] src)
        {
            var sb = new StringBuilder(src.Length * 2);
            for (int i = 0; i < src.Length; i++)
            {
                // "X2" gives two uppercase digits per byte, for example 10 becomes "0A".
                sb.Append(src[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Calls to this method are removed by the compiler when DEBUG is not defined.
        /// </summary>
        [Conditional("DEBUG")]
        public static void DumpBuffer(byte[] buffer, int offset, int count)
        {
            // Prints 15 bytes per row: hex values, space padding for a short final row, then the
            // bytes as ASCII with non-printable values shown as dots.
            for (int s = 0; s < count; s += 15)
            {
                int num = count - s;
                if (num > 15)
                {
                    num = 15;
                }

                for (int i = 0; i < num; i++)
                {
                    Console.Write(" {0:X2}", buffer[offset + s + i]);
                }

                for (int i = 15 - num; i >= 0; i--)
                {
                    Console.Write("   ");
                }

                for (int i = 0; i < num; i++)
                {
                    var val = buffer[offset + s + i];
                    if (val < 32 || val >= 128)
                    {
                        Console.Write(".");
                    }
                    else
                    {
                        Console.Write((char) val);
                    }
                }

                Console.WriteLine();
            }
        }
    }
}
