/*
 * Loads INI-style settings, either from a text file or from a binary record file whose bytes may
 * be inverted, into an in-memory map of section to key to values. Load clears the map and picks
 * the parser from SaveAsBinaryFile. On failure it clears the map again, so no half-parsed data
 * remains, and the stored path changes only when parsing succeeds. Repeated keys keep every value
 * in file order, but GetKeyValue and the typed readers return only the first. Lookups trim names
 * and are case-sensitive, and a failed read leaves its output untouched, so callers preset
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace RENMETO.Util
{
    public class KcScriptReader
    {
        /// <summary>
        /// Line classes used while parsing text; the same numbers tag records in the binary format.
        /// </summary>
        private enum LineType
        {
            Unknown = -1,
            Comment = 0,
            Section = 1,
            KeyValue = 2,
            Script = 3,
        };

        private string filePath;
        private bool saveAsBinaryFile;
        private bool encryptBinaryFile;
        /// <summary>
        /// Section name, then key name, then every value seen for that key, in load order.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<string>>> sections;
        /// <summary>
        /// Null until set, so the GetKeyValue overload without a section fails until a caller sets
        /// DefaultSectionName.
        /// </summary>
        private string defaultSectionName;
        /// <summary>
        /// Defaults to text parsing, with inversion already on in case the binary format is
        /// selected later.
        /// </summary>
        public KcScriptReader()
        {
            saveAsBinaryFile = false;
            encryptBinaryFile = true;
            filePath = string.Empty;
            sections = new Dictionary<string, Dictionary<string, List<string>>>();
        }
        public KcScriptReader(bool binary, bool encrypt)
        {
            saveAsBinaryFile = binary;
            encryptBinaryFile = encrypt;
            filePath = string.Empty;
            sections = new Dictionary<string, Dictionary<string, List<string>>>();
        }
        /// <summary>
        /// Setting FilePath only records the path; it neither loads nor clears the map.
        /// </summary>
        public string FilePath { get { return filePath; } set { filePath = value; } }
        public bool SaveAsBinaryFile { get { return saveAsBinaryFile; } set { saveAsBinaryFile = value; } }
        public bool EncryptBinaryFile { get { return encryptBinaryFile; } set { encryptBinaryFile = value; } }
        public bool SetFilePath(string scriptFilePath)
        {
            return SetFilePath(scriptFilePath, true);
        }
        /// <summary>
        /// With bLoad false, the path is stored and the current map is kept. With bLoad true, the
        /// path is stored only if Load succeeds.
        /// </summary>
        public bool SetFilePath(string scriptFilePath, bool bLoad)
        {
            if (bLoad)
            {
                return Load(scriptFilePath);
            }
            else
            {
                filePath = scriptFilePath;
                return true;
            }
        }
        public bool Load()
        {
            return Load(filePath);
        }
        public bool Load(string scriptFilePath)
        {
            // The map is cleared before any check, so even a missing file leaves the reader empty.
            RemoveAll();
            string target;
            if (scriptFilePath == null || scriptFilePath == string.Empty)
            {
                // A null or empty argument reloads the stored path instead.
                target = filePath;
            }
            else
            {
                target = scriptFilePath;
            }
            if (target == null || target == string.Empty)
            {
                return false;
            }
            if (!File.Exists(target))
            {

                return false;
            }
            bool result;
            if (saveAsBinaryFile)
            {
                result = LoadBinaryFile(target);
            }
            else
            {
                result = LoadTextFile(target);
            }
            if (!result)
            {
                RemoveAll();
            }
            else
            {
                //Update only the file is parsed successfully
                filePath = target;
            }
            return result;
        }
        private bool LoadTextFile(string targetFilePath)
        {
            try
            {
                // Bytes are read as ASCII unless a byte order mark marks them as UTF-8 or UTF-16.
                // StreamReader detects the mark because the third argument is true.
                using (StreamReader reader = new StreamReader(targetFilePath, Encoding.ASCII, true))
                {
                    string line;
                    // Current section. It stays null until the first header, and any key line
                    // before that aborts the whole load.
                    string section = null;
                    while ((line = reader.ReadLine()) != null)
                    {
                        LineType lineType = GetLineType(line);
                        switch (lineType)
                        {
                            case LineType.Section:
                                int rb = 0;
                                line = line.Trim();
                                if (line[0] == '[')
                                {
                                    // LastIndexOf finds the outermost bracket, so "[a]b]" names a
                                    // section "a]b". A blank name such as "[ ]" is ignored, and
                                    // later keys keep going to the previous section.
                                    if ((rb = line.LastIndexOf(']')) >= 1)
                                    {
                                        string tmpStr = line.Substring(1, rb - 1);
                                        string tmpStr2 = tmpStr.Trim();
                                        if (tmpStr2 != string.Empty)
                                        {
                                            section = tmpStr2;
                                            // A repeated header reopens the existing section, so
                                            // its keys merge.
                                            if (!sections.ContainsKey(section))
                                            {
                                                sections.Add(section, new Dictionary<string, List<string>>());
                                            }
                                        }
                                    }
                                }
                                break;
                            case LineType.KeyValue:
                                if (section == null)
                                {
                                    throw new ApplicationException("Script file does not have section");
                                }
                                // The '=' is found in the untrimmed line, so the key name is
                                // trimmed separately.
                                int eq = line.IndexOf('=');
                                if (eq >= 1)
                                {
                                    string name = line.Substring(0, eq).Trim();
                                    // Names containing a double quote are dropped. A line ending
                                    // right at '=' is skipped, but "key= " with trailing spaces
                                    // stores an empty value.
                                    if (name.IndexOf("\"") < 0 && eq < line.Length - 1)
                                    {
                                        string value = line.Substring(eq + 1).Trim();
                                        Dictionary<string, List<string>> keys = sections[section];
                                        // Duplicate keys append rather than overwrite, which keeps
                                        // file order.
                                        if (keys.ContainsKey(name))
                                            keys[name].Add(value);
                                        else
                                        {
                                            List<string> vl = new List<string>();
                                            vl.Add(value);
                                            keys.Add(name, vl);
                                        }
                                    }
                                }
                                break;
                            default://ignore comments & unknown lines
                                break;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {

                // Any exception, including the missing-section error above and I/O errors, is
                // written to Trace and reported as false, after which Load clears the map.
                Trace.WriteLine(e.Message);
                return false;

            }
        }
        /// <summary>
        /// Classifies a line by its first non-blank character and by '='. Blank lines count as
        /// comments. A '[' line without a later ']' falls through to the key test, so "[x=1" is a
        /// key named "[x". Anything unmatched is Script, which both parsers ignore.
        /// </summary>
        private LineType GetLineType(string line)
        {
            string trimString = line.Trim();
            if (trimString == string.Empty)
            {
                return LineType.Comment;
            }
            char c = trimString[0];
            if (c == ';')
            {
                return LineType.Comment;
            }
            if (c == '[')
            {
                int rb = trimString.LastIndexOf(']');
                if (rb >= 1)
                {
                    return LineType.Section;
                }
            }
            int eq = trimString.IndexOf('=');
            // Requiring eq >= 1 demands text before '=', so a line such as "=x" is Script.
            if (eq >= 1)
            {
                string key = trimString.Substring(0, eq).Trim();
                if (key.IndexOf("\"") < 0)
                {
                    return LineType.KeyValue;
                }
            }
            return LineType.Script;
        }
        /// <summary>
        /// Detects the text encoding from the byte order mark and positions the stream after it:
        /// FF FE       UTF-16, little endian
        /// FE FF       UTF-16, big endian
        /// EF BB BF    UTF-8
        /// Anything else is treated as ASCII.
        /// </summary>
        /// <param name="stream"></param>
        private Encoding GetTextFileEncoding(FileStream stream)
        {
            // Returns before reading anything when the stream is shorter than two bytes, leaving
            // the position unchanged.
            if (stream.Length < 2)
                return Encoding.ASCII;
            int b0 = stream.ReadByte();
            int b1 = stream.ReadByte();
            int b2 = stream.ReadByte();

            if (b0 == 0xFF && b1 == 0xFE)
            {
                stream.Seek(2, SeekOrigin.Begin);
                return Encoding.Unicode;
            }
            else if (b0 == 0xFE && b1 == 0xFF)
            {
                stream.Seek(2, SeekOrigin.Begin);
                return Encoding.BigEndianUnicode;
            }
            else if (b2 == -1)
            {
                stream.Seek(0, SeekOrigin.Begin);
                return Encoding.ASCII;
            }
            else if (b0 == 0xEF && b1 == 0xBB && b2 == 0xBF)
            {
                stream.Seek(3, SeekOrigin.Begin);
                return Encoding.UTF8;
            }
            else
            {
                stream.Seek(0, SeekOrigin.Begin);
                return Encoding.ASCII;
            }
        }
        /// <summary>
        /// The file holds a two-byte zero, then an eight-byte constant, then records. Each record
        /// has a four-byte size and that many payload bytes. A payload starts with a two-byte type,
        /// and a KeyValue payload then holds section, key and value as length-prefixed UTF-16
        /// strings. BitConverter reads every integer in the machine's byte order.
        /// </summary>
        private bool LoadBinaryFile(string targetFilePath)
        {
            try
            {
                using (FileStream stream = File.OpenRead(targetFilePath))
                {
                    //Read header
                    UInt16 header1 = 0x0000;
                    UInt64 header2 = 0;
                    // One buffer is reused for every record. It grows when a record is larger and
                    // never shrinks.
                    byte[] buff = new byte[4096];
                    if (stream.Read(buff, 0, 2) != 2)
                    {
                        throw new ApplicationException("Read header 1 failed.");
                    }
                    header1 = BitConverter.ToUInt16(buff, 0);
                    if (header1 != 0)
                    {
                        throw new ApplicationException("Header 1 verify failed.");
                    }
                    if (stream.Read(buff, 0, 8) != 8)
                    {
                        throw new ApplicationException("Read head 2 failed.");
                    }
                    header2 = BitConverter.ToUInt64(buff, 0);
                    // A mismatched constant rejects the file before any record is read.
                    if (header2 != 0x33D75DC6D)
                    {
                        throw new ApplicationException("Header 2 verify failed.");
                    }

                    while (stream.Position < stream.Length)
                    {

                        //Read size
                        if (stream.Read(buff, 0, 4) != 4)
                        {
                            throw new ApplicationException("Read size failed.");
                        }
                        uint size = BitConverter.ToUInt32(buff, 0);
                        // A zero-size record contributes nothing; the loop goes straight to the
                        // next size field.
                        if (size > 0)
                        {
                            if (size > buff.Length)
                            {
                                buff = new byte[size];
                            }
                            //Read file
                            if (stream.Read(buff, 0, (int)size) != size)
                            {
                                throw new ApplicationException("Read file content failed.");
                            }
                            if (encryptBinaryFile)
                            {
                                // Bitwise NOT is its own inverse, so applying it again restores
                                // the stored bytes. Only the first size bytes are flipped.
                                for (int i = 0; i < size; i++)
                                {
                                    buff[i] = (byte)(~buff[i]);
                                }
                            }
                            // Only KeyValue records are kept. A section record is not needed
                            // because each KeyValue record names its section and creates it if
                            // absent.
                            LineType type = (LineType)BitConverter.ToUInt16(buff, 0);
                            switch (type)
                            {
                                case LineType.Unknown:
                                case LineType.Comment:
                                case LineType.Section:
                                    break;
                                case LineType.KeyValue:
                                    {
                                        //section name
                                        string section;
                                        // des counts the bytes consumed after the type field.
                                        // Example: section "A" takes 4 + 2 = 6 bytes, so the key
                                        // starts at offset 2 + 6 = 8.
                                        int des = ReadString(buff, 2, out section);
                                        if (section != string.Empty)
                                        {
                                            //key name
                                            string key;
                                            des += ReadString(buff, 2 + des, out key);
                                            //value
                                            string value;
                                            ReadString(buff, 2 + des, out value);

                                            // Records with an empty key, or a key holding a double
                                            // quote, are dropped, matching the text rule. Records
                                            // with an empty section were already skipped above.
                                            if (key != string.Empty && key.IndexOf("\"") < 0)
                                            {
                                                if (!sections.ContainsKey(section))
                                                {
                                                    sections.Add(section, new Dictionary<string, List<string>>());
                                                }
                                                Dictionary<string, List<string>> keys = sections[section];
                                                if (keys.ContainsKey(key))
                                                    keys[key].Add(value);
                                                else
                                                {
                                                    List<string> vl = new List<string>();
                                                    vl.Add(value);
                                                    keys.Add(key, vl);
                                                }
                                            }
                                        }
                                        break;
                                    }
                                case LineType.Script:
                                    break;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {

                Trace.WriteLine(e.Message);
                return false;

            }
        }
        /// <summary>
        /// Reads a four-byte byte count, then that many UTF-16 little-endian bytes, trimmed. It
        /// returns 4 plus the count so callers can step to the next string. A count that runs past
        /// the end of the buffer makes GetString throw, which fails the load.
        /// </summary>
        private int ReadString(byte[] buff, int offset, out string str)
        {
            UInt32 length = BitConverter.ToUInt32(buff, offset);
            if (length > 0)
            {
                str = Encoding.Unicode.GetString(buff, offset + 4, (int)length).Trim();
            }
            else
            {
                str = string.Empty;
            }
            return (int)length + 4;
        }
        /// <summary>
        /// Empties every value list and key table, then drops the sections themselves.
        /// </summary>
        private void RemoveAll()
        {
            if (sections.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<string, Dictionary<string, List<string>>> section in sections)
            {
                foreach (KeyValuePair<string, List<string>> key in section.Value)
                {
                    key.Value.Clear();
                }
                section.Value.Clear();
            }
            sections.Clear();
        }
        public string DefaultSectionName { get { return defaultSectionName; } set { defaultSectionName = value; } }
        public bool GetKeyValue(string keyName, ref string keyValue)
        {
            return GetKeyValue(keyName, defaultSectionName, ref keyValue);
        }
        /// <summary>
        /// Trims both names before the lookup. On any failure keyValue keeps what the caller passed
        /// in; on success it receives the first value stored for the key.
        /// </summary>
        public bool GetKeyValue(string keyName, string sectionName, ref string keyValue)
        {
            if (sectionName == null || sectionName == string.Empty || sectionName.Trim() == string.Empty || keyName == null || keyName == string.Empty || keyName.Trim() == string.Empty)
            {
                return false;
            }
            string realSectionName = sectionName.Trim();
            if (!sections.ContainsKey(realSectionName))
            {
                return false;
            }
            Dictionary<string, List<string>> keyValues = sections[realSectionName];
            string realKeyName = keyName.Trim();
            if (!keyValues.ContainsKey(realKeyName))
            {
                return false;
            }
            keyValue = keyValues[realKeyName][0];
            return true;
        }
        /// <summary>
        /// Int32.TryParse uses the current culture and allows surrounding whitespace. Text that is
        /// not a number, or is out of range, returns false with v unchanged.
        /// </summary>
        public bool R_int(string keyName, ref int v, string sectionName)
        {
            string keyValue = string.Empty;
            if (!GetKeyValue(keyName, sectionName, ref keyValue))
            {
                return false;
            }
            int rs;
            if (!Int32.TryParse(keyValue, out rs))
            {
                return false;
            }
            v = rs;
            return true;
        }
        /// <summary>
        /// Needs at least two comma-separated parts and ignores any extras, so "3,4,5" gives 3 and
        /// 4. v1 is written before the second part is parsed, so "3,x" sets v1 to 3 yet returns
        /// false.
        /// </summary>
        public bool R_int2(string keyName, ref int v1, ref int v2, string sectionName)
        {
            string keyValue = string.Empty;
            if (!GetKeyValue(keyName, sectionName, ref keyValue))
            {
                return false;
            }
            string[] strArray = keyValue.Split(new char[] { ',' });
            if (strArray.Length < 2)
            {
                return false;
            }
            int rs;
            if (!Int32.TryParse(strArray[0], out rs))
            {
                return false;
            }
            v1 = rs;
            if (!Int32.TryParse(strArray[1], out rs))
            {
                return false;
            }
            v2 = rs;
            return true;
        }
        /// <summary>
        /// Same partial-write rule as R_int2: parts are assigned one by one, so a bad third part
        /// leaves v1 and v2 already updated.
        /// </summary>
        public bool R_int4(string keyName, ref int v1, ref int v2, ref int v3, ref int v4, string sectionName)
        {
            string keyValue = string.Empty;
            if (!GetKeyValue(keyName, sectionName, ref keyValue))
            {
                return false;
            }
            string[] strArray = keyValue.Split(new char[] { ',' });
            if (strArray.Length < 4)
            {
                return false;
            }
            int rs;
            if (!Int32.TryParse(strArray[0], out rs))
            {
                return false;
            }
            v1 = rs;
            if (!Int32.TryParse(strArray[1], out rs))
            {
                return false;
            }
            v2 = rs;
            if (!Int32.TryParse(strArray[2], out rs))
            {
                return false;
            }
            v3 = rs;
            if (!Int32.TryParse(strArray[3], out rs))
            {
                return false;
            }
            v4 = rs;
            return true;
        }
        /// <summary>
        /// Boolean.TryParse accepts only true or false, in any letter case, with surrounding
        /// whitespace; "1" or "yes" return false.
        /// </summary>
        public bool R_bool(string keyName, ref bool v, string sectionName)
        {
            string keyValue = string.Empty;
            if (!GetKeyValue(keyName, sectionName, ref keyValue))
            {
                return false;
            }
            bool rs;
            if (!Boolean.TryParse(keyValue, out rs))
            {
                return false;
            }
            v = rs;
            return true;
        }
        /// <summary>
        /// Parsing follows the current culture, so the expected decimal separator depends on the
        /// machine's settings.
        /// </summary>
        bool R_double(string keyName, ref double v, string sectionName)
        {
            string keyValue = string.Empty;
            if (!GetKeyValue(keyName, sectionName, ref keyValue))
            {
                return false;
            }
            double rs;
            if (!Double.TryParse(keyValue, out rs))
            {
                return false;
            }
            v = rs;
            return true;
        }
        bool R_long(string keyName, ref long v, string sectionName)
        {
            string keyValue = string.Empty;
            if (!GetKeyValue(keyName, sectionName, ref keyValue))
            {
                return false;
            }
            long rs;
            if (!long.TryParse(keyValue, out rs))
            {
                return false;
            }
            v = rs;
            return true;
        }
        /// <summary>
        /// Returns a new list copied from the section names. It always succeeds and gives an empty
        /// list before any load.
        /// </summary>
        public bool FindSections(out IList<string> sectionNames)
        {
            sectionNames = new List<string>();
            foreach (string sectionName in sections.Keys)
            {
                sectionNames.Add(sectionName);
            }
            return true;
        }
        /// <summary>
        /// Hands back the stored key table itself, so changes made through it alter the loaded
        /// settings.
        /// </summary>
        private bool FindKeyValues(string sectionName, out Dictionary<string, List<string>> result)
        {
            result = null;
            if (sectionName == null || sectionName == string.Empty || sectionName.Trim() == string.Empty)
            {
                return false;
            }
            if (!sections.ContainsKey(sectionName.Trim()))
            {
                return false;
            }
            result = sections[sectionName.Trim()];
            return true;
        }
        /// <summary>
        /// Returns the live value list for one key, holding every duplicate in load order.
        /// </summary>
        private bool FindKeyValues(string sectionName, string keyName, out IList<string> result)
        {
            result = null;
            if (sectionName == null || sectionName == string.Empty || sectionName.Trim() == string.Empty || keyName == null || keyName == string.Empty || keyName.Trim() == string.Empty)
            {
                return false;
            }
            string realKeyName = keyName.Trim();
            string realSectionName;
            realSectionName = sectionName.Trim();
            if (!sections.ContainsKey(realSectionName))
            {
                return false;
            }
            Dictionary<string, List<string>> keyValues = sections[realSectionName];
            if (!keyValues.ContainsKey(realKeyName))
            {
                return false;
            }
            result = keyValues[realKeyName];
            return true;
        }
    }
}
