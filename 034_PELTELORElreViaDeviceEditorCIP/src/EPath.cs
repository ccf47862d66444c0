/*
 * Holds a CIP EPATH as a list of segments. Each segment is a header byte, split into a type (bits
 * 5 to 7) and a format (bits 0 to 4), plus data bytes kept as two-digit hex strings or placeholder
 * tokens. SetEPath parses space-separated hex text into that list and sizes each segment from its
 * header; AppendLogicalSegment and the CIPObject overload build the list from numbers, and
 * ToString and GetIECArray write it back out. GetCIPObjects reads class, instance and attribute
 * values back out of logical segments. Placeholder tokens such as Param names survive parsing and
 * are later matched and replaced by ExtractParameters and ResolveParameters.
 */
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// A EPath - an identification of an device object (class, instance, attribute)
    /// And a connection point for connections.
    /// </summary>
    public class EPath
    {
        #region Public Members

        /// <summary>
        /// The 3-bit segment type stored in bits 5 to 7 of a header byte. SetEPath rejects the
        /// value 7 because it is not defined here, and it also rejects the two datatype values.
        /// </summary>
        public enum CipSegmentType : byte
        {
            PORT_SEGMENT = 0,

            LOGICAL_SEGMENT = 1,

            NETWORK_SEGMENT = 2,

            SYMBOLIC_SEGMENT = 3,

            DATA_SEGMENT = 4,

            CONSTRUCTED_DATATYPE = 5,

            ELEMENTARY_DATATYPE = 6
        }

        /// <summary>
        /// Bits 0 and 1 of a logical segment's Format, meaning 1, 2 or 4 data bytes. GetSegmentData
        /// casts the raw bits to this type, so the value 3 lands in its default branch.
        /// </summary>
        public enum LogicalFormatType : byte
        {
            BYTE = 0x00,

            WORD = 0x01,

            DWORD = 0x02
        }

        /// <summary>
        /// Bits 2 to 4 of a logical segment's Format. AppendLogicalSegment shifts the value left by
        /// 2 into that position, and GetCIPObjects shifts Format right by 2 to read it back.
        /// </summary>
        public enum LogicalSegmentType : byte
        {
            CLASS = 0x00,

            INSTANCE = 0x01,

            CONNECTIONPOINT = 0x03,

            ATTRIBUTE = 0x04
        }

        /// <summary>
        /// In PADDED mode a zero byte sits between the header and a 16- or 32-bit logical value.
        /// That keeps the header, pad and value at an even byte count, and GetSegmentData strips
        /// the zero byte again.
        /// </summary>
        public enum EPathType
        {
            PADDED = 0x00,

            PACKED = 0x01
        }

        #endregion Public Members

        #region Private Members

        /// <summary>
        /// A value type, so copying a segment copies the Segments list reference, not the list.
        /// Format holds only the low five header bits. Segments holds the bytes after the header,
        /// including length bytes and zero pads, or a single placeholder token.
        /// </summary>
        public struct CIPSegment
        {
            #region Properties

            public CipSegmentType Type { get; set; }

            public byte Format { get; set; }

            public List<string> Segments { get; set; }

            #endregion Properties
        };

        /// <summary>
        /// Defaults to packed, which is what the parameterless constructor and a fresh instance use
        /// until SetEPath or the other constructor sets it.
        /// </summary>
        EPathType ePathType = EPathType.PACKED;

        #endregion Private Members

        #region Properties

        /// <summary>
        /// Only SetEPath, the CIPObject overload and Clone replace this list; AppendLogicalSegment
        /// and AppendEPath add to it in place.
        /// </summary>
        public List<CIPSegment> Segments { get; private set; } = new List<CIPSegment>();

        /// <summary>
        /// Returns length of the Epath computed by its structure.
        /// Padded mode computes length */16.
        /// </summary>
        public uint Length
        {
            // Counts one for each header plus one for each data token. For an all-hex path that
            // equals the byte count: "20 04 24 01" gives 2 headers plus 2 data tokens = 4. A
            // placeholder counts as one token, whatever size its value later takes.
            get
            {
                uint len = 0;
                if (Segments == null || Segments.Count == 0)
                    return 0;
                //Add overhead of every segment
                len = (uint)Segments.Count;
                //Add number of segmentsData
                foreach (var s in Segments)
                {
                    len += (uint)(s.Segments.Count);
                }
                return len;
            }
        }

        /// <summary>
        /// Check if ePATHType is padded type.
        /// </summary>
        public bool bIsPadded => ePathType == EPathType.PADDED;

        #endregion Properties

        #region Construction

        /// <summary>
        /// Leaves the mode packed and Segments empty, so Length is 0 and IsZero is true until a
        /// path is set.
        /// </summary>
        public EPath()
        {

        }

        public EPath(EPathType ePathType)
        {
            this.ePathType = ePathType;
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Decodes a symbolic EPath and returns it as a hex-char string.
        /// </summary>
        /// <param name="stLine">Symbol name.</param>
        public string ParseSymbolicEPath(string stLine)
        {
            // Builds a string without touching this instance; feeding the result to SetEPath gives
            // a single data segment (header 91 means type 4, format 0x11), which IsSymbolANSI
            // recognises.
            stLine = stLine.Trim();

            //Epath compare is case sensitive, so we use lower class names exclusively
            stLine = stLine.ToLowerInvariant();

            // Encoding.Default depends on the runtime and system code page, so a non-ASCII
            // character can take more than one byte, and the length token counts bytes, not
            // characters.
            byte[] abyteString = Encoding.Default.GetBytes(stLine);
            string start = @"91 ";
            // The length is written with X2. A text of more than 255 bytes gives three hex digits,
            // for example "12C", and SetEPath then rejects that token because it is longer than
            // two characters.
            StringBuilder stringBuilder = new StringBuilder(start + abyteString.Count().ToString("X2"));
            foreach (byte b in abyteString)
            {
                stringBuilder.Append(" ");
                stringBuilder.Append(b.ToString("X2"));
            }
            // An odd byte count gets a zero pad so the segment stays word-aligned. Example: "abc"
            // gives "91 03 61 62 63 00", while "ab" gives "91 02 61 62".
            if ((abyteString.Count() % 2) != 0)
            {
                stringBuilder.Append(" 00");
            }
            stLine = stringBuilder.ToString();
            return stLine;
        }

        /// <summary>
        /// Sets EPath by a string and checks its integrity
        /// </summary>
        /// <param name="stLine">String with path - hexnumbers split with spaces. E.g. "01 02 25 98"</param>
        /// <param name="bPacked">Padded or packed format</param>
        public bool SetEPath(string stLine, bool bPacked)
        {
            // Same as the three-argument overload with plain hex input, not ANSI text.
            return SetEPath(stLine, bPacked, false);
        }

        /// <summary>
        /// Sets EPath by a string and checks its integrity
        /// </summary>
        /// <param name="stLine">String with path - hexnumbers split with spaces. E.g. "01 02 25 98"</param>
        /// <param name="bPacked">Padded or packed format</param>
        /// <param name="isAnsiText">Nur wahr falls es sich um ASCII Text handelt (UnconnectedSend Konfiguration durch TcpTable)</param>
        public bool SetEPath(string stLine, bool bPacked, bool isAnsiText)
        {
            // Works in two passes: first it tokenizes the text into two-digit hex strings or
            // placeholders, then it walks the tokens header by header. Each case reads as many
            // following tokens as the header demands and moves i past them. Segments is replaced
            // only when every token has been consumed without error.
            int cnt = 0;
            List<CIPSegment> lstSegments = new List<CIPSegment>();
            List<string> lstStrHexArray = new List<string>();
            // The null-conditional keeps a null input null so the next branch can flag it, instead
            // of throwing.
            stLine = stLine?.NormalizeEdsString();

            // A null input is remembered in IsNullString and parsed as empty text, so the method
            // returns false while the flag stays true.
            if (stLine == null)
            {
                IsNullString = true;
                stLine = string.Empty;
            }
            else
            {
                IsNullString = false;
            }

            stLine = stLine.Trim();
            // The mode is set before parsing. A failed parse still changes bIsPadded while
            // Segments keeps the previous path.
            ePathType = bPacked ? EPathType.PACKED : EPathType.PADDED;

            //First, make a string.Split() on the epath and store the substrings in an array
            try
            {
                // The keyword becomes an ANSI symbol data segment of length zero. ToString then
                // decodes it to an empty string, and IsZero reports true.
                if (stLine.Equals("SYMBOL_ANSI", StringComparison.InvariantCultureIgnoreCase))
                {
                    stLine = "91 00";
                }

                //convert ansi string to epath if isAnsiText
                if (isAnsiText)
                {
                    // Empty ANSI text is refused here, because it would otherwise encode to the
                    // zero-length "91 00" path.
                    if (string.IsNullOrEmpty(stLine))
                        return false;

                    byte[] bytes = Encoding.Default.GetBytes(stLine);
                    StringBuilder sb = new StringBuilder(string.Format("91 {0:X2}", bytes.Count()));
                    foreach (var b in bytes)
                    {
                        sb.Append(" ");
                        sb.Append(b.ToString("X2"));
                    }
                    if ((bytes.Count() % 2) != 0)
                    {
                        sb.Append(" 00");
                    }
                    stLine = sb.ToString();
                }

                // Text recognised as IEC array notation is converted to space-separated hex by the
                // extension methods before tokenizing.
                if (stLine.IsIecArray())
                {
                    stLine = stLine.IecArrayToEpath();
                }

                // For a null input the loop is skipped, so the token list stays empty and the
                // check below returns false.
                if (!IsNullString)
                {
                    foreach (string seg in stLine.Split(' '))
                    {
                        if (seg == "")
                            continue;

                        byte val;
                        string placeHolderKey = string.Empty;
                        bool bGlobal = false;

                        // A token is accepted if it parses as one hex byte and has one or two
                        // characters; a single digit is padded to two, so "4" becomes "04". Longer
                        // tokens such as "004" fail even though they parse as a byte.
                        if (byte.TryParse(seg, System.Globalization.NumberStyles.AllowHexSpecifier, null, out val))
                        {
                            if (seg.Length == 2)
                            {
                                lstStrHexArray.Add(seg);
                            }
                            else if (seg.Length == 1)
                            {
                                lstStrHexArray.Add("0" + seg);
                            }
                            else
                                return false;
                        }
                        else if (TryParsePlaceholder(seg, out placeHolderKey, out bGlobal))
                        {
                            // A placeholder is kept as typed, brackets included, so it appears
                            // unchanged in ToString and later in ResolveParameters.
                            lstStrHexArray.Add(seg);
                        }

                        else
                            return false;

                    }
                }

                // An empty or all-space input yields no tokens and is rejected.
                if (lstStrHexArray.Count == 0)
                    return false;
                // The index i always points at a header token when an iteration starts; each case
                // leaves i on the last token it consumed, so the loop's i++ lands on the next
                // header.
                for (int i = 0; i < lstStrHexArray.Count; i++)
                {
                    // If a placeholder sits where a header is expected, this Parse throws and the
                    // catch block turns it into false.
                    byte val = byte.Parse(lstStrHexArray[i], System.Globalization.NumberStyles.AllowHexSpecifier);

                    List<string> lstHexSegments = new List<string>();

                    CIPSegment tSegment = new CIPSegment();
                    byte byType = 0;
                    byte byFormat = 0;

                    //bit 5-7 determine the type
                    byType = (byte)((val & 0xe0) >> 5);
                    // The top three bits give 0 to 7; only 7 is undefined and rejected here, and
                    // types 5 and 6 are rejected by the switch below.
                    if (Enum.IsDefined(typeof(CipSegmentType), byType))
                    {
                        tSegment.Type = (CipSegmentType)byType;
                    }
                    else
                        return false;

                    //bit 0-4 determine the format
                    tSegment.Format = (byte)(val & 0x1f);

                    switch (tSegment.Type)
                    {
                        case CipSegmentType.PORT_SEGMENT:
                            // With format bit 4 set, the next token is a link address size, and
                            // the count covers that size byte plus the address: "11 03 0A 0B 0C
                            // 00" reads 4 tokens. Without the bit, exactly one address byte
                            // follows.
                            if ((tSegment.Format & 0x10) != 0)
                            {
                                //ext_link_addr
                                byFormat = byte.Parse(lstStrHexArray[i + 1], System.Globalization.NumberStyles.AllowHexSpecifier);
                                byFormat++;
                            }
                            else
                            {
                                // ext_link_addr one byte
                                byFormat = 1;
                            }
                            // A port field of 15 adds two more tokens to the count.
                            if ((tSegment.Format & 0x0F) == 0x0F)
                            {
                                //port
                                byFormat += 2;
                            }
                            // Reading past the end of the token list returns false instead of
                            // throwing.
                            for (cnt = i + 1; cnt < i + 1 + byFormat; cnt++)
                            {
                                if (lstStrHexArray.Count == 0 || cnt > lstStrHexArray.Count - 1)
                                    return false;

                                lstHexSegments.Add(lstStrHexArray[cnt]);
                            }
                            i = cnt - 1;
                            // When the header plus data is odd, the next token must be a zero pad
                            // in either mode. In the example above, 1 + 4 = 5, so "00" is required
                            // and stored.
                            if (((byFormat + 1) % 2) != 0)
                            {
                                if (byte.Parse(lstStrHexArray[++i], System.Globalization.NumberStyles.AllowHexSpecifier) != 0)
                                    return false;
                                lstHexSegments.Add("00");
                            }
                            tSegment.Segments = lstHexSegments;
                            break;

                        case CipSegmentType.LOGICAL_SEGMENT:
                            byte byLogicalType;
                            // For logical segments, Format bits 2 to 4 give the logical type and
                            // bits 0 and 1 give the size code.
                            byLogicalType = (byte)((tSegment.Format & 0x1C) >> 2);
                            byFormat = (byte)(tSegment.Format & 0x03);

                            //MESSAGE_ROUTER = 0b100101020000
                            if (byLogicalType == 0x05)
                            {
                                // Logical type 5 (header 0x34) needs size code 0 and a following
                                // token equal to 4. It then reads 9 tokens, starting with that 4.
                                if (byFormat == 0)
                                {
                                    if (byte.Parse(lstStrHexArray[i + 1], System.Globalization.NumberStyles.AllowHexSpecifier) == 4)
                                        byFormat = 9;
                                    else
                                        return false;
                                }
                                else
                                    return false;
                            }

                            //HLBYTE_ATTRIBUTE = 0b100110000000
                            else if (byLogicalType == 0x06)
                            {
                                // Logical type 6 allows only size code 0 and always takes one data
                                // byte.
                                if (byFormat == 0)
                                    byFormat = 1;
                                else
                                    return false;
                            }

                            else
                            {
                                // Size codes 0, 1 and 2 mean 1, 2 and 4 data bytes. Code 3 is
                                // rejected.
                                switch (byFormat)
                                {
                                    case 0:
                                        byFormat = 1;
                                        break;

                                    case 1:
                                        byFormat = 2;
                                        break;

                                    case 2:
                                        byFormat = 4;
                                        break;

                                    default:
                                        return false;
                                }
                            }
                            // In padded mode a 2- or 4-byte value is preceded by a pad token that
                            // must be zero: "21 00 34 12" stores 00 34 12, while the packed form
                            // "21 34 12" stores 34 12.
                            if (bIsPadded && ((byFormat + 1) % 2) != 0)
                            {
                                byte val1 = 0;

                                var seg = lstStrHexArray[++i];

                                if (byte.TryParse(seg, System.Globalization.NumberStyles.AllowHexSpecifier, new System.Globalization.NumberFormatInfo(), out val1))
                                {
                                    if (val1 == 0)
                                        lstHexSegments.Add("00");
                                    else
                                        return false;
                                }
                                else
                                {
                                    string paramkey = string.Empty;
                                    bool bGlobal = false;

                                    // A placeholder is also accepted where the pad byte belongs.
                                    if (TryParsePlaceholder(seg, out paramkey, out bGlobal))
                                    {
                                        tSegment.Segments = new List<string> { seg };
                                        lstStrHexArray.Add(seg);
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }

                            // A placeholder may stand for the whole value. If at most the pad
                            // token has been collected, the list is reduced to that single
                            // placeholder and reading stops there. Example padded "21 00 Param1":
                            // the pad is consumed, Param1 replaces it, and the segment data is
                            // just "Param1".
                            for (cnt = i + 1; cnt < i + 1 + byFormat; cnt++)
                            {
                                if (cnt > lstStrHexArray.Count - 1)
                                    return false;
                                string paramkey = string.Empty;
                                bool bGlobal = false;
                                string seg = lstStrHexArray[cnt];
                                if (TryParsePlaceholder(seg, out paramkey, out bGlobal))
                                {
                                    // A placeholder after two or more real data tokens is
                                    // rejected, so one segment never mixes bytes and a
                                    // placeholder.
                                    if (lstHexSegments.Count > 1)
                                        return false;
                                    lstHexSegments.Clear();
                                    lstHexSegments.Add(seg);
                                    cnt++;
                                    break;
                                }
                                lstHexSegments.Add(seg);
                            }
                            // After the break, cnt was already advanced past the placeholder, so i
                            // ends on the placeholder itself.
                            i = cnt - 1;
                            tSegment.Segments = lstHexSegments;
                            break;

                        case CipSegmentType.NETWORK_SEGMENT:
                            // Without format bit 4, one data byte follows, as in "43 05". With the
                            // bit set, the next token is a word count, and the count byte plus
                            // that many words are read: "50 02 AA BB CC DD" reads 5 tokens.
                            if ((byte)(tSegment.Format & 0x10) == 0)
                            {
                                byFormat = 1;
                            }
                            else
                            {
                                // The arithmetic is done in a byte, so a word count above 127
                                // wraps modulo 256.
                                byFormat = byte.Parse(lstStrHexArray[i + 1], System.Globalization.NumberStyles.AllowHexSpecifier);
                                byFormat *= 2;
                                byFormat++;
                            }
                            for (cnt = i + 1; cnt < i + 1 + byFormat; cnt++)
                            {
                                if (lstStrHexArray.Count == 0 || cnt > lstStrHexArray.Count - 1)
                                    return false;

                                lstHexSegments.Add(lstStrHexArray[cnt]);
                            }
                            i = cnt - 1;
                            tSegment.Segments = lstHexSegments;
                            break;

                        case CipSegmentType.SYMBOLIC_SEGMENT:

                            // Format 0 is the extended symbol form: the next token's top three
                            // bits choose the width, and its low five bits the size. Form 1 takes
                            // two bytes per character, form 2 three bytes, and form 6 takes sizes
                            // 6, 7 and 8 as 1, 2 and 4 numeric bytes. Example "60 C7 34 12": C7 is
                            // form 6, size 7, so 2 bytes are read.
                            if (tSegment.Format == 0)
                            {
                                byte val1 = byte.Parse(lstStrHexArray[i + 1], System.Globalization.NumberStyles.AllowHexSpecifier);
                                byte byForm = (byte)((val1 & 0xe0) >> 5);
                                byFormat = (byte)(val1 & 0x1f);
                                if (byForm == 1)
                                {
                                    byFormat *= 2;
                                }
                                else if (byForm == 2)
                                {
                                    byFormat *= 3;
                                }
                                else if (byForm == 6)
                                {
                                    if (byFormat == 6)
                                        byFormat = 1;
                                    else if (byFormat == 7)
                                        byFormat = 2;
                                    else if (byFormat == 8)
                                        byFormat = 4;
                                    else
                                        return false;
                                }
                                else
                                    return false;

                                // Adds one so that the extended format token itself is read as
                                // data.
                                byFormat++;
                            }
                            else
                            {
                                // A non-zero format is the character count itself, so "62 61 62"
                                // reads two tokens. No pad byte is checked for this type.
                                byFormat = tSegment.Format;
                            }
                            for (cnt = i + 1; cnt < i + 1 + byFormat; cnt++)
                            {
                                if (lstStrHexArray.Count == 0 || cnt > lstStrHexArray.Count - 1)
                                    return false;

                                lstHexSegments.Add(lstStrHexArray[cnt]);
                            }
                            i = cnt - 1;
                            tSegment.Segments = lstHexSegments;
                            break;

                        case CipSegmentType.DATA_SEGMENT:
                            bool bNeedsPadding = false;
                            // The token after the header is the length, and it is stored as the
                            // first data element, so ToString and IsSymbolANSI can read it back.
                            byFormat = byte.Parse(lstStrHexArray[++i], System.Globalization.NumberStyles.AllowHexSpecifier);
                            lstHexSegments.Add(lstStrHexArray[i]);
                            // Format 0 counts words, so "80 02 01 02 03 04" reads 4 bytes. Format
                            // 0x11 counts bytes and needs padding when odd. Any other format
                            // fails.
                            if (tSegment.Format == 0)
                                byFormat *= 2;
                            else if (tSegment.Format == 0x11)
                            {
                                bNeedsPadding = true;
                            }
                            else
                                return false;
                            // The loop first moves i from the length token onto the first data
                            // token, then reads byFormat tokens from there.
                            for (++i, cnt = i; cnt < i + (byFormat); cnt++)
                            {
                                if (cnt > lstStrHexArray.Count - 1)
                                    return false;

                                lstHexSegments.Add(lstStrHexArray[cnt]);
                            }
                            i = cnt - 1;

                            // Seite 33
                            if (bNeedsPadding && (byFormat % 2) != 0)
                            {
                                // An odd ANSI byte count must be followed by a zero pad: "91 03 61
                                // 62 63 00" stores 03 61 62 63 00.
                                if (byte.Parse(lstStrHexArray[++i], System.Globalization.NumberStyles.AllowHexSpecifier) != 0)
                                    return false;
                                lstHexSegments.Add("00");
                            }
                            tSegment.Segments = lstHexSegments;
                            break;

                        // Datatype segments are not parsed, so a path containing one is refused as
                        // a whole.
                        case CipSegmentType.CONSTRUCTED_DATATYPE:
                            return false;

                        case CipSegmentType.ELEMENTARY_DATATYPE:
                            return false;

                        default:
                            return false;
                    }
                    lstSegments.Add(tSegment);
                }
            }
            catch
            {
                // Index overruns, a non-hex token in a header or length position, and similar
                // parse errors all end here as false, and the previous Segments are kept.
                return false;
            }
            // The path is committed only after every token has been consumed.
            Segments = lstSegments;
            ePathType = bIsPadded ? EPathType.PADDED : EPathType.PACKED;
            return true;
        }

        /// <summary>
        /// Replaces the path with the concatenation of each given object's EPath, skipping null or
        /// zero objects and keeping the current padded mode. GetEPath gets true for the first
        /// object appended and for any object whose Class differs from the last class noted, and
        /// false when the Class repeats. The mode is passed to GetEPath, and AppendEPath's result
        /// is ignored, so a part whose mode does not match is silently left out.
        /// </summary>
        public bool SetEPath(CIPObject ConfigObj, CIPObject ConsumingObj, CIPObject ProducingObj)
        {
            IsNullString = false;
            Segments = new List<CIPSegment>();

            //Always use config object

            bool bClassAppended = false;
            uint uiLastClass = 0;

            // Example: a config object of class 4, then a consuming object of class 4, means the
            // second call passes false.
            if (ConfigObj != null && (!ConfigObj.IsZero))
            {
                AppendEPath(ConfigObj.GetEPath(bIsPadded, true));
                bClassAppended = true;
                uiLastClass = ConfigObj.Class;
            }

            if (ConsumingObj != null && (!ConsumingObj.IsZero))
            {
                if (bClassAppended && uiLastClass == ConsumingObj.Class)
                {
                    AppendEPath(ConsumingObj.GetEPath(bIsPadded, false));
                }
                else
                {
                    AppendEPath(ConsumingObj.GetEPath(bIsPadded, true));
                    bClassAppended = true;
                    uiLastClass = ConsumingObj.Class;
                }
            }

            if (ProducingObj != null && (!ProducingObj.IsZero))
            {
                // The producing object is compared with the last class noted, but since it is the
                // final part, the noted class is not updated after it.
                if (bClassAppended && uiLastClass == ProducingObj.Class)
                {
                    AppendEPath(ProducingObj.GetEPath(bIsPadded, false));
                }
                else
                {
                    AppendEPath(ProducingObj.GetEPath(bIsPadded, true));
                }
            }
            // The result is true even when every object was null or zero and the path ended up
            // empty.
            return true;
        }

        /// <summary>
        /// Picks the smallest size that holds the value and writes it little-endian as hex tokens.
        /// Values above 0xFFFF are allowed only for instance and connection-point segments; a class
        /// or attribute value that large returns false and adds nothing.
        /// </summary>
        public bool AppendLogicalSegment(LogicalSegmentType eLogicalType, uint value)
        {
            CIPSegment temp = new CIPSegment();
            string str = string.Empty;

            if (Segments == null)
            {
                Segments = new List<CIPSegment>();
            }

            temp.Type = CipSegmentType.LOGICAL_SEGMENT;

            List<string> lstHexSegments = new List<string>();

            // Values up to 0xFF use size code 0 and one byte, with no pad byte even in padded
            // mode.
            if (value <= 0xFF)
            {
                temp.Format = 0x00;
                str = Convert.ToString(value, 16).ToUpperInvariant();
                if (str.Length == 1)
                    str = "0" + str;
                lstHexSegments.Add(str);
            }
            else if (value <= 0xFFFF)
            {
                // Example: INSTANCE 0x1234 in padded mode gives Format 0x05 and data 00 34 12,
                // which ToString writes as "25 00 34 12"; in packed mode it is "25 34 12".
                temp.Format = 0x01;
                if (bIsPadded)
                {
                    lstHexSegments.Add("00");
                }
                for (byte cnt = 0; cnt < 2; cnt++)
                {
                    // The low byte comes first. Convert.ToString gives lowercase hex without a
                    // leading zero, hence the upper-casing and padding.
                    str = Convert.ToString((byte)(value >> (cnt * 8)), 16).ToUpperInvariant();
                    if (str.Length == 1)
                        str = "0" + str;
                    lstHexSegments.Add(str);
                }
            }
            else if ((eLogicalType == LogicalSegmentType.INSTANCE) || (eLogicalType == LogicalSegmentType.CONNECTIONPOINT))
            {
                temp.Format = 0x02;
                if (bIsPadded)
                {
                    lstHexSegments.Add("00");
                }
                for (byte cnt = 0; cnt < 4; cnt++)
                {
                    str = Convert.ToString((byte)(value >> (cnt * 8)), 16).ToUpperInvariant();
                    if (str.Length == 1)
                        str = "0" + str;
                    lstHexSegments.Add(str);
                }
            }
            else
                return false;

            // The logical type goes into bits 2 to 4, next to the size code in bits 0 and 1.
            temp.Format = (byte)(temp.Format | ((byte)((byte)eLogicalType << 2)));
            temp.Segments = lstHexSegments;
            Segments.Add(temp);
            return true;
        }

        /// <summary>
        /// Appends EPath. Padding information has to be correct.
        /// </summary>
        /// <param name="Path"></param>
        /// <returns></returns>
        public bool AppendEPath(EPath Path)
        {
            // A path in the other mode is rejected, because its logical values would carry pad
            // bytes that do not match this path's mode.
            if (bIsPadded != Path.bIsPadded)
                return false;

            // The segment structs are copied, but each one's data list is shared with Path, so a
            // later in-place change, such as ResolveParameterInSegment clearing a list, shows in
            // both paths.
            Segments.AddRange(Path.Segments);
            return true;
        }

        /// <summary>
        /// Check if EPath contains a symbol ANSI segment.
        /// </summary>
        public bool IsSymbolANSI
        {
            get
            {
                // True only for a path made of exactly one data segment with format 0x11, as
                // produced by ANSI text or SYMBOL_ANSI.
                if (Segments != null && Segments.Count == 1)
                {
                    if (Segments[0].Type == CipSegmentType.DATA_SEGMENT)
                        return Segments[0].Format == 0x11;
                }
                return false;
            }
        }

        /// <summary>
        /// An ANSI symbol path is returned as its decoded text unless forceShowBytes is set. Every
        /// other path is returned as space-separated uppercase hex, with each header rebuilt from
        /// type and format and placeholders copied as stored.
        /// </summary>
        public string ToString(bool forceShowBytes)
        {
            StringBuilder stringBuilder = new StringBuilder();

            if (Segments == null)
                return "";

            if (this.IsSymbolANSI && !forceShowBytes)
            {
                string stAnsiString = string.Empty;
                if (Segments[0].Segments.Count > 0)
                {
                    try
                    {
                        // The first data token is the byte count, and the characters follow it.
                        // The count must be smaller than the number of data tokens, so "03 61 62
                        // 63 00" decodes three bytes.
                        byte charCount = byte.Parse(Segments[0].Segments[0], System.Globalization.NumberStyles.AllowHexSpecifier);
                        if (charCount < Segments[0].Segments.Count)
                        {
                            var charArray = new List<byte>();
                            for (var i = 1; i <= charCount; i++)
                            {
                                charArray.Add(byte.Parse(Segments[0].Segments[i], System.Globalization.NumberStyles.AllowHexSpecifier));
                            }
                            // Uses the same Encoding.Default as the encoders, so text survives a
                            // round trip when the code page is the same.
                            stAnsiString = Encoding.Default.GetString(charArray.ToArray());
                        }
                    }
                    catch
                    {

                    }
                }

                // A bad count or a parse failure yields an empty string, which IsZero treats as an
                // empty path.
                return stAnsiString;
            }

            foreach (var segment in Segments)
            {
                // The header is rebuilt as (type << 5) | format and padded to two digits:
                // LOGICAL_SEGMENT with Format 0x04 gives "24".
                StringBuilder str = new StringBuilder(Convert.ToString((byte)((byte)(segment.Type) << 5 | (byte)(segment.Format)), 16).ToUpperInvariant());
                if (str.Length == 1)
                    str.Insert(0, "0");
                str.Append(" ");
                stringBuilder.Append(str.ToString());

                foreach (string seg in segment.Segments)
                {
                    stringBuilder.Append(seg);
                    stringBuilder.Append(" ");
                }
            }

            // Trim removes the trailing space left after the last token.
            return stringBuilder.ToString().Trim();
        }

        /// <summary>
        /// For ANSI symbol paths this returns the decoded text, which Equals, GetHashCode and
        /// IsZero all rely on.
        /// </summary>
        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// Assumes that only identical EPaths have the same length.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Two paths are equal when their token counts match and their default string forms
            // match. The padded or packed mode itself is not compared.
            EPath testPath;
            try
            {
                testPath = obj as EPath;
            }
            catch
            {
                return false;
            }
            if (testPath == null)
                return false;
            // A cheap check on token count before building both strings.
            if (this.Length != testPath.Length)
                return false;

            // For ANSI symbol paths this compares the decoded text, not the bytes.
            return this.ToString().Equals(testPath.ToString());
        }

        public override int GetHashCode()
        {
            // Based on the same string as Equals, so paths that are equal hash alike.
            return this.ToString().GetHashCode();
        }

        /// <summary>
        /// Exports as array for IEC61131-3 compilers.
        /// </summary>
        /// <param name="uiLength">Length of the path.</param>
        /// <returns></returns>
        public string GetIECArray(out uint uiLength)
        {
            // Produces IEC 61131-3 hex literals with no spaces, for example
            // "[16#20,16#04,16#24,16#01]" with uiLength 4. An empty path gives an empty string and
            // a length of 0.
            StringBuilder str = new StringBuilder();

            uiLength = Length;

            if (Length == 0)
                return str.ToString();

            bool bSpacerNeeded = false;
            str.Append("[");
            foreach (var segment in Segments)
            {
                if (bSpacerNeeded)
                    str.Append(",");
                // The header is rebuilt the same way as in ToString; data tokens, placeholders
                // included, are prefixed with 16# unchanged.
                string temp = Convert.ToString((byte)((byte)(segment.Type) << 5 | (byte)(segment.Format)), 16).ToUpperInvariant();
                if (temp.Length == 1)
                    temp = "0" + temp;
                str.Append("16#");
                str.Append(temp);
                if (segment.Segments.Count != 0)
                {
                    foreach (var seg in segment.Segments)
                    {
                        str.Append(",");
                        str.Append("16#");
                        str.Append(seg);
                    }
                }
                bSpacerNeeded = true;
            }
            str.Append("]");
            return str.ToString();
        }

        /// <summary>
        /// Overwrites this instance with a copy of original rather than returning a new object.
        /// IsNullString is not copied, and when original.Segments is null the current list is kept.
        /// </summary>
        public void Clone(EPath original)
        {

            ePathType = original.ePathType;
            if (original.Segments != null)
            {
                Segments = new List<CIPSegment>();
                foreach (var segment in original.Segments)
                {
                    // Each segment gets its own new data list, so later in-place changes to one
                    // path's lists do not reach the other.
                    CIPSegment newSegment = new CIPSegment()
                    {
                        Segments = segment.Segments?.Select(item => (string)item.Clone()).ToList(),
                        Format = segment.Format,
                        Type = segment.Type
                    };
                    Segments.Add(newSegment);
                }
            }
        }

        /// <summary>
        /// Turns a logical segment's data tokens into a number. Placeholder tokens make the hex
        /// parse throw a FormatException, which GetCIPObjects catches.
        /// </summary>
        private uint GetSegmentData(CIPSegment segment, byte bySegmentFormat)
        {
            uint uiValue;

            var data = segment.Segments.Select(item => byte.Parse(item, System.Globalization.NumberStyles.HexNumber)).ToList();

            // In padded mode the leading zero pad is dropped and a zero is appended to keep the
            // array long enough for BitConverter: 00 34 12 becomes 34 12 00, read as 0x1234. A
            // one-byte value has no pad and is left alone.
            if (bIsPadded && data.Count > 1)
            {
                data.RemoveAt(0);
                data.Add(0); //padding byte
            }

            // BitConverter reads from index 0 in the platform byte order; the data is stored low
            // byte first. Logical type 5 segments have size code 0, so only their first byte is
            // returned.
            switch ((LogicalFormatType)bySegmentFormat)
            {
                case LogicalFormatType.BYTE:
                    uiValue = data[0];
                    break;

                case LogicalFormatType.WORD:
                    uiValue = BitConverter.ToUInt16(data.ToArray(), 0);
                    break;

                case LogicalFormatType.DWORD:
                    uiValue = BitConverter.ToUInt32(data.ToArray(), 0);
                    break;

                default:
                    // Size code 3 cannot come from SetEPath or AppendLogicalSegment, but a segment
                    // with any other origin may still carry it.
                    throw (new FormatException("Invalid segment format!"));
            }

            return uiValue;
        }

        /// <summary>
        /// Logical type 3 (connection point) creates a connection-point object; every other logical
        /// type creates a generic object.
        /// </summary>
        private CIPObject CreateCIPObject(byte byLogicalType)
        {
            CIPObject tObject;

            if (byLogicalType == 0x03)
            {
                tObject = new CIPObject(CIPObject.CipObjectType.CONNECTION_POINT);
            }
            else
                tObject = new CIPObject(CIPObject.CipObjectType.GENERIC_OBJECT);

            return tObject;
        }

        /// <summary>
        /// Returns array of cip objects extracted from EPath.
        /// </summary>
        /// <returns>Array of CIPObject if successful, null if not</returns>
        public CIPObject[] GetCIPObjects()
        {
            // Walks the segments with a small state machine: a class segment sets the current
            // class, and each later instance or connection-point segment emits an object with
            // attribute 3. An attribute segment directly after such an object overrides that 3.
            // Example "20 04 24 64 30 05 24 65" gives class 4 instance 0x64 attribute 5, then
            // class 4 instance 0x65 attribute 3.
            List<CIPObject> lstReturn = new List<CIPObject>();
            bool bClassFound = false;
            ushort usClass = 0;
            bool bInstanceFound = false;

            //Two ways of retrieving cip objects. One which retrieves the object name, second which identifies the object by its class
            //Current implementation uses second form

            if (Segments == null)
                return lstReturn.ToArray(); //no epath exists - so return empty array

            for (int i = 0; i < Segments.Count; i++)
            {
                try
                {
                    var segment = Segments[i];

                    //We're not checking port segments, data segments, etc.
                    if (segment.Type != CipSegmentType.LOGICAL_SEGMENT)
                    {
                        // A non-logical segment, such as a port or data segment, ends the current
                        // class, so a later instance needs a new class segment first.
                        bClassFound = false;
                        bInstanceFound = false;
                        continue;
                    }

                    uint uiSegmentData = 0;
                    // Format holds five bits, so the shift yields the logical type (0 to 7) and
                    // the mask yields the size code.
                    byte byLogicalType = (byte)(segment.Format >> 2);
                    byte byLogicalFormat = (byte)(segment.Format & 0x03);
                    uiSegmentData = GetSegmentData(segment, byLogicalFormat);


                    if (byLogicalType == (byte)LogicalSegmentType.CLASS)
                    {
                        // Class values above 0xFFFF are cut to 16 bits here.
                        usClass = (ushort)uiSegmentData;
                        bClassFound = true;
                    }
                    else
                    {
                        if (bClassFound)
                        {
                            // The class flag is not cleared after an instance, so consecutive
                            // instances reuse the same class.
                            if (byLogicalType == (byte)LogicalSegmentType.CONNECTIONPOINT || byLogicalType == (byte)LogicalSegmentType.INSTANCE)
                            {
                                uint uiInstance = uiSegmentData;
                                var cipobj = CreateCIPObject(byLogicalType);
                                cipobj.Class = usClass;
                                cipobj.Instance = uiInstance;
                                cipobj.Attribute = 3; //Default attribute
                                bInstanceFound = true;
                                lstReturn.Add(cipobj); //Add CIPObject
                                continue;
                            }
                        }
                        // An attribute counts only directly after an instance, because every other
                        // path through this loop clears bInstanceFound; an attribute without an
                        // instance before it is ignored.
                        if (byLogicalType == (byte)LogicalSegmentType.ATTRIBUTE && bInstanceFound)
                        {
                            lstReturn.Last().Attribute = (ushort)uiSegmentData;
                        }
                    }
                    bInstanceFound = false;
                }
                catch
                {
                    //Observed case: When symbolic adressing is used,
                    //the symbols are not part of the CIPSegments - only the format
                    //in which the symbols are coded.

                    lstReturn = new List<CIPObject>();
                    // Any failure, such as a placeholder token or an unknown size code, discards
                    // all objects found so far and returns an empty array.
                    break;
                }
            }

            return lstReturn.ToArray();
        }

        /// <summary>
        /// True only after SetEPath received null text; the CIPObject overload resets it to false.
        /// </summary>
        public bool IsNullString { get; private set; }

        public bool IsZero
        {
            get
            {
                // An empty path, or an ANSI symbol path that decodes to empty text (such as the
                // one from SYMBOL_ANSI), counts as zero.
                if (Segments == null || Segments.Count == 0 || //Contains no segments
                    (IsSymbolANSI && string.IsNullOrEmpty(this.ToString()))) //Contains empty ANSI String
                {
                    return true;
                }
                return false;
            }
        }

        #region Parameter Handling

        /// <summary>
        /// Checks only the first data token of each segment, which is where SetEPath stores a
        /// placeholder. A segment with an empty data list would throw on the [0] index.
        /// </summary>
        public bool HasParameters()
        {
            if (Segments != null)
            {
                foreach (var segment in Segments)
                {
                    string placeholder;
                    bool isGlobal;
                    if (TryParsePlaceholder(segment.Segments[0], out placeholder, out isGlobal))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Extract parameters from epath. First file and epath are matched to retrieve the available parameters.
        /// Then current path is parsed to extract the encoded values.
        /// </summary>
        /// <param name="edsFile">File that contains the parameters</param>
        /// <param name="edsPath">Epath equivalent of the first path</param>
        /// <returns>List of all parameters in this path and indication of its scope.
        /// If the epaths can not be matched an empty list is returned</returns>
        public List<Tuple<CIPParameter, bool>> ExtractParameters(CIPEDSFile edsFile, EPath edsPath)
        {

            // Pairs this path's segments with edsPath's segments by position, so both paths must
            // have the same segment count; otherwise the list is empty. For each placeholder in
            // edsPath, the named parameter is cloned from edsFile, filled from the matching
            // segment of this path, and returned with the flag TryParsePlaceholder reported.
            var parameters = new List<Tuple<CIPParameter, bool>>();

            if (edsFile == null || this.Segments == null || edsPath == null || this.Segments.Count != edsPath.Segments.Count)
                return parameters;

            for (int _i = 0; _i < edsPath.Segments.Count; _i++)
            {
                var edsPathSegment = edsPath.Segments[_i];
                var currentPathSegment = this.Segments[_i];
                string key;
                bool isLocal;
                //Check if parameter is used in this segment
                if (TryParsePlaceholder(edsPathSegment.Segments[0], out key, out isLocal))
                {
                    // A key that edsFile does not know is skipped without any error.
                    var param = edsFile.GetParam(key);
                    if (param != null)
                    {
                        // The parameter is cloned so that filling it from this path does not
                        // change the parameter held by edsFile.
                        param = param.Clone() as CIPParameter;
                        parameters.Add(new Tuple<CIPParameter, bool>(param, isLocal));
                        // The tuple already holds the reference, so SetData also updates the
                        // parameter in the returned list.
                        param?.SetData(currentPathSegment);
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Resolves the parameters inside this EPath.
        /// </summary>
        /// <param name="parameters">List of parameters that might be used</param>
        /// <returns>true if all placeholders have been replaced by a parameter, false if there was an error/missing parameter.</returns>
        public bool ResolveParameters(IEnumerable<CIPParameter> parameters)
        {
            // Replaces each placeholder segment in place with the value of the parameter whose key
            // matches, ignoring case. A missing parameter makes the result false, but the
            // remaining segments are still resolved, so a false result can leave the path partly
            // resolved.
            bool result = true;

            try
            {
                // Keys are lower-cased to allow a case-insensitive match. Two parameters whose
                // keys differ only in case make ToDictionary throw, and a null parameters argument
                // throws too; both end in the catch block and return false.
                var paramDict = parameters.ToDictionary(item => item.ParamKey.ToLowerInvariant());

                for (int _i = 0; _i < this.Segments.Count; _i++)
                {
                    string key = string.Empty;
                    bool isLocal = false;
                    //We take index 0 of all segments lists because a parameter segment is always a single segment
                    if (TryParsePlaceholder(this.Segments[_i].Segments[0], out key, out isLocal))
                    {
                        CIPParameter matchedParameter;
                        if (paramDict.TryGetValue(key.ToLowerInvariant(), out matchedParameter))
                        {
                            this.ResolveParameterInSegment(_i, matchedParameter);
                        }
                        else
                        {
                            result = false;
                        }
                    }
                }
            }
            catch
            {
                // An exception part way through leaves the segments already resolved in their new
                // state.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Rewrites one placeholder segment into real bytes: it adjusts the size code in Format to
        /// the parameter's DataSize and fills the data list with the values from GetData as
        /// two-digit hex.
        /// </summary>
        private void ResolveParameterInSegment(int segmentIndex, CIPParameter param)
        {
            var hexValues = param.GetData();
            // An even DataSize (2 or 4) gets a leading zero so the header, pad and value stay an
            // even byte count, and this happens in packed mode too. A DataSize of 1 is stored as
            // it is.
            if (param.DataSize % 2 == 0) // EPATH ist immer 16Bit alligned
                hexValues.Insert(0, 0);

            //Calculate the new format field value
            var bits = new System.Collections.BitArray(new byte[] { this.Segments[segmentIndex].Format });

            //Set data size as defined in CIPParameter class
            switch (param.DataSize)
            {
                // BitArray indexes from the least significant bit, so bits 0 and 1 are the size
                // code: DataSize 1 gives 00, 2 gives 01 and 4 gives 10. Any other DataSize leaves
                // the old size code, and the logical type in bits 2 to 4 is always kept. Example:
                // header 24 with DataSize 2 becomes 25.
                case 1:
                    bits.Set(0, false);
                    bits.Set(1, false);
                    break;
                case 2:
                    bits.Set(0, true);
                    bits.Set(1, false);
                    break;
                case 4:
                    bits.Set(0, false);
                    bits.Set(1, true);
                    break;
            }

            byte[] data = new byte[1];
            bits.CopyTo(data, 0);

            //Store new data size in the structure
            var edited = this.Segments[segmentIndex];
            // The list indexer returns a copy of the struct, so the new Format must be stored back
            // or it would be lost. The data list below needs no write-back, because the copy
            // shares the same List instance.
            edited.Format = data[0];
            this.Segments[segmentIndex] = edited;

            //Populate value
            this.Segments[segmentIndex].Segments.Clear();
            foreach (var val in hexValues)
            {
                // Each value is written as two uppercase hex digits, matching the tokens SetEPath
                // produces.
                this.Segments[segmentIndex].Segments.Add(string.Format("{0:X02}", val));
            }
        }
        /// <summary>
        /// Tries to parse a EPath segment to check wether it contains a placeholder (CIPParameter.Param1Key or CIPParameter.Param2Key) or not.
        /// </summary>
        /// <param name="segment">EPath segment to check</param>
        /// <param name="placeholderKey">Out variable, contains the key of the placeholder found (CIPParameter.Param1Key or CIPParameter.Param2Key).</param>
        /// <param name="global">Out variable, true if its a globaly defined parameter, false if not. A global parameter is encapsulated by square brackets
        /// and thus would look like this: [ParamX].</param>
        /// <returns>True if segment contains placeholders, false if it does not.</returns>
        public static bool TryParsePlaceholder(string segment, out string placeholderKey, out bool global)
        {
            // After trimming, one pair of square brackets is stripped: the out flag is false for a
            // bracketed token and true for a bare one, and it is set even when no placeholder is
            // found. The token is a placeholder when the rest starts with "Param" or "ProxyParam",
            // ignoring case. "[Param3]" gives key "Param3" with the flag false, while "42" gives
            // an empty key. A null segment throws.
            var result = false;

            segment = segment.Trim();

            if (segment.StartsWith("[", StringComparison.InvariantCultureIgnoreCase) && segment.EndsWith("]", StringComparison.InvariantCultureIgnoreCase))
            {
                global = false;
                segment = segment.Substring(1, segment.Length - 2);
            }
            else
            {
                global = true;
            }

            // "ProxyParam" needs its own test because it does not start with "Param". The key
            // keeps the case it was written in; ResolveParameters lower-cases it for lookup, but
            // edsFile.GetParam receives it as written.
            if (segment.StartsWith("Param", StringComparison.InvariantCultureIgnoreCase) || segment.StartsWith("ProxyParam", StringComparison.InvariantCultureIgnoreCase))
            {
                placeholderKey = segment.Trim();
                result = true;
            }
            else
            {
                placeholderKey = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Splits the EPATH string where an placeholder is found and returns a list of segments that either contain either
        /// byte sequences or placeholder.
        /// </summary>
        /// <param name="EPATH"></param>
        /// <returns></returns>
        public static List<string> SplitByPlaceholder(string EPATH)
        {
            // Splits on spaces, so repeated spaces collapse. Runs of non-placeholder tokens are
            // joined into one string, and each placeholder becomes its own entry, with its
            // brackets kept. Example: "20 04 24 Param1 30 03" gives "20 04 24", "Param1" and "30
            // 03". Empty input gives an empty list.
            var splitted = new List<string>();
            var eatoms = EPATH.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);

            StringBuilder seq = new StringBuilder();
            foreach (var atom in eatoms)
            {
                string placeholder = string.Empty;
                bool @global = false;

                // The out flag is not used here; only whether the token is a placeholder decides
                // where the split goes.
                if (EPath.TryParsePlaceholder(atom, out placeholder, out global))
                {
                    //We found a placeholder, save the sequence buffer if it is not empty and also save the placeholder
                    if (seq.Length > 0)
                    {
                        splitted.Add(seq.ToString().Trim());
                        seq.Clear();
                    }
                    splitted.Add(atom);
                }
                else
                {
                    //We found something that apparently belongs to the byte sequence
                    seq.Append(atom);
                    seq.Append(" ");
                }
            }

            //Save last sequence
            if (seq.Length > 0)
            {
                // Bytes after the last placeholder, or a path with no placeholders at all, end up
                // as one final entry.
                splitted.Add(seq.ToString().Trim());
                seq.Clear();
            }

            return splitted;
        }

        #endregion

        #endregion Methods
    }
}
