/*
 * Exercises KcScriptReader on two formats: text scripts of bracketed sections with "key = value"
 * lines, and binary scripts assembled in memory from length-prefixed, byte-inverted records. Each
 * test writes its input under a folder from TestFolder.Create. The asserts pin down lookup rules,
 * failed loads that empty the reader, and the typed readers that parse or leave their targets
 * alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RENMETO.Util;
using Xunit;

namespace RENMETO.Tests
{
    public class KcScriptReaderTests
    {
        static string Write(string text)
        {
            string file = Path.Combine(TestFolder.Create(), "script.info");
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void ReadsSectionsKeysAndValues()
        {
            KcScriptReader reader = new KcScriptReader();
            // The input mixes a comment, a value that holds '=', a repeated key and a header with
            // spaces inside the brackets; the value is split at the first '=', the first of two
            // equal keys wins, and names are trimmed.
            string file = Write("; comment\n[General]\nName = a = b\nName = second\n  [ Other ]\nKey=1\n");
            // The path is stored here, so Load with an empty string reads this stored file and
            // FilePath reports it.
            reader.SetFilePath(file, false);
            Assert.True(reader.Load(""));
            Assert.Equal(file, reader.FilePath);
            string value = null;
            Assert.True(reader.GetKeyValue("Name", "General", ref value));
            Assert.Equal("a = b", value);
            Assert.True(reader.GetKeyValue(" Key ", "Other", ref value));
            Assert.Equal("1", value);
            // Keys are looked up only in the named section, and a section that does not exist just
            // returns false.
            Assert.False(reader.GetKeyValue("Key", "General", ref value));
            Assert.False(reader.GetKeyValue("Key", "Missing", ref value));
            IList<string> sections;
            reader.FindSections(out sections);
            Assert.Equal(new[] { "General", "Other" }, sections);
        }

        [Fact]
        public void AKeyBeforeAnySectionFailsTheLoadAndEmptiesTheReader()
        {
            KcScriptReader reader = new KcScriptReader();
            Assert.True(reader.Load(Write("[General]\nName = x\n")));
            // A key before any section fails the load, and the failed load discards what the
            // earlier successful one read, so the lookup below fails.
            Assert.False(reader.Load(Write("Name = x\n[General]\n")));
            string value = null;
            Assert.False(reader.GetKeyValue("Name", "General", ref value));
            // A missing file makes Load return false rather than throw.
            Assert.False(reader.Load(Path.Combine(TestFolder.Create(), "missing.info")));
        }

        [Fact]
        public void TypedReadsParseOrFail()
        {
            KcScriptReader reader = new KcScriptReader();
            reader.Load(Write("[S]\nInt = 42\nBad = x\nPair = 3,4\nQuad = 1,2,3,4,5\nShort = 1,2,3\nHalf = 7,x\nFlag = True\nOne = 1\n"));
            int a = 0, b = 0, c = 0, d = 0;
            Assert.True(reader.R_int("Int", ref a, "S"));
            Assert.Equal(42, a);
            // A value that does not parse leaves the target as it was, so a stays 42.
            Assert.False(reader.R_int("Bad", ref a, "S"));
            Assert.Equal(42, a);

            Assert.True(reader.R_int2("Pair", ref a, ref b, "S"));
            Assert.Equal(new[] { 3, 4 }, new[] { a, b });
            // A single value is not a pair, so R_int2 on "42" fails.
            Assert.False(reader.R_int2("Int", ref a, ref b, "S"));
            // The first value is kept when the second fails.
            Assert.False(reader.R_int2("Half", ref a, ref b, "S"));
            Assert.Equal(new[] { 7, 4 }, new[] { a, b });

            // R_int4 takes the first four of Quad's five values, while Short's three values are
            // too few.
            Assert.True(reader.R_int4("Quad", ref a, ref b, ref c, ref d, "S"));
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { a, b, c, d });
            Assert.False(reader.R_int4("Short", ref a, ref b, ref c, ref d, "S"));

            bool flag = false;
            Assert.True(reader.R_bool("Flag", ref flag, "S"));
            Assert.True(flag);
            // R_bool accepts "True" but not "1", and a missing key fails as well.
            Assert.False(reader.R_bool("One", ref flag, "S"));
            Assert.False(reader.R_bool("Missing", ref flag, "S"));
        }

        static byte[] Text(string s)
        {
            // A four-byte count of UTF-16 bytes comes first, then the text itself, so "Name" gives
            // a count of 8 followed by 8 bytes.
            byte[] text = Encoding.Unicode.GetBytes(s);
            return BitConverter.GetBytes((uint)text.Length).Concat(text).ToArray();
        }

        /// <summary>
        /// A key/value record as the binary script stores it: size, then the inverted payload.
        /// </summary>
        static byte[] Record(string section, string key, string value)
        {
            // The ushort 2 and the three strings are joined first, and every payload byte is then
            // inverted with ~ before its length is prefixed.
            byte[] payload = BitConverter.GetBytes((ushort)2).Concat(Text(section)).Concat(Text(key)).Concat(Text(value)).Select(x => (byte)~x).ToArray();
            return BitConverter.GetBytes((uint)payload.Length).Concat(payload).ToArray();
        }

        static string WriteBinary(ulong header, params byte[][] records)
        {
            string file = Path.Combine(TestFolder.Create(), "script.bin");
            // The file begins with a two-byte zero and the eight-byte header value, and the
            // records follow back to back.
            byte[] head = BitConverter.GetBytes((ushort)0).Concat(BitConverter.GetBytes(header)).ToArray();
            File.WriteAllBytes(file, records.Aggregate(head, (all, r) => all.Concat(r).ToArray()));
            return file;
        }

        [Fact]
        public void ReadsABinaryScriptAndRejectsABadOne()
        {
            // This reader is built with both flags true, and with it Load reads the binary file.
            KcScriptReader reader = new KcScriptReader(true, true);
            // Both records share section and key, and the lookup returns the first one, as with
            // text scripts.
            Assert.True(reader.Load(WriteBinary(0x33D75DC6D, Record("General", "Name", "first"), Record("General", "Name", "second"))));
            string value = null;
            Assert.True(reader.GetKeyValue("Name", "General", ref value));
            Assert.Equal("first", value);

            // A header that differs only in its lowest digit is refused, and so is a file whose
            // last record is cut to 10 bytes; after such a failed load the reader holds nothing.
            Assert.False(reader.Load(WriteBinary(0x33D75DC6E, Record("General", "Name", "x"))));
            byte[] truncated = Record("General", "Name", "x").Take(10).ToArray();
            Assert.False(reader.Load(WriteBinary(0x33D75DC6D, Record("General", "Name", "x"), truncated)));
            Assert.False(reader.GetKeyValue("Name", "General", ref value));
        }
    }
}
