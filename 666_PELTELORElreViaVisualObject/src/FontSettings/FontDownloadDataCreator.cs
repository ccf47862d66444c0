/*
 * Renders each character of a set of Unicode ranges with System.Drawing into 1-bit bitmaps and
 * packs the results into a binary font image made of sections. Initialize stores the font
 * parameters. PrivateInit then parses the range string and creates the font and the byte buffers.
 * CreateSections fills the character-description, bitmap-data, area and info buffers, and for each
 * one appends a 12-byte offset/size/id entry to the section table. CreateHeader prefixes the magic
 * number, format and section count. Dump must follow Initialize and writes the header, the section
 * table and the four sections in the order their offsets were assigned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject.FontSettings
{
    [TypeGuid("{4ED9F310-1B27-4CD0-B043-8F7A66C3C8AB}")]
    public class FontDownloadDataCreator: IFontDownloadDataCreator
    {
        #region Konstruktoren
        public FontDownloadDataCreator()
        {
        }

        /// <summary>
        /// The order is required: PrivateInit builds the ranges, font and buffers that
        /// CreateSections fills, and CreateHeader needs the section count and section table that
        /// CreateSections produces.
        /// </summary>
        public void Initialize(string stFontname, int iFontsize, FontStyle eFontStyle, string stCharacterRangesToDownload)
        {
            _stFontname = stFontname;
            _iFontsize = iFontsize;
            _eFontStyle = eFontStyle;
            _CharRange = stCharacterRangesToDownload;

            PrivateInit();

            CreateSections();

            CreateHeader();
        }

        #endregion

        #region Methoden
        public void Dump(BinaryWriter binWriter)
        {
            // Section offsets are counted from the first byte after the header and table, so the
            // sections must be written in exactly the order CreateSections assigned them:
            // description, bitmap data, areas, info.
            binWriter.Write(_listByHeader.ToArray());
            binWriter.Write(_listByFontCharDesc.ToArray());
            binWriter.Write(_listByFontBitmapData.ToArray());
            binWriter.Write(_listByFontAreas.ToArray());
            binWriter.Write(_listByFontInfo.ToArray());
        }

        private void PrivateInit()
        {
            _iSectionCount = 0;
            FontStyle fontstyle = _eFontStyle;

            // Builds a style mask with Bold=2, Italic=1, Underline=4 and Strikeout=8; for example,
            // Bold|Italic gives 3 and Bold|Underline gives 6.
            if ((fontstyle & FontStyle.Bold) != 0)
            {
                _iFontStyleConverted = 0x2;
            }
            if ((fontstyle & FontStyle.Italic) != 0)
            {
                _iFontStyleConverted++;
            }
            if ((fontstyle & FontStyle.Underline) != 0)
            {
                _iFontStyleConverted += 0x4;
            }
            if ((fontstyle & FontStyle.Strikeout) != 0)
            {
                _iFontStyleConverted += 0x8;
            }

            if (_CharRange != null)
            {
                List<CharacterRange> rangelist = new List<CharacterRange>();

                // The string is a ';'-separated list of hex code points, each either a 'low-high'
                // pair with an optional 'U+' on both ends or a single value that must carry 'U+';
                // for example, "U+0020-U+007E;U+00E4" yields 0x20..0x7E and 0xE4..0xE4. Entries
                // with more than one '-', and bare single values, are ignored.
                string[] rangestrings = _CharRange.Split(new char[] { ';' });
                foreach (string str in rangestrings)
                {
                    CharacterRange charrange = null; ;
                    if (str.Contains("-"))
                    {
                        string[] singleRanges = str.Split(new char[] { '-' });
                        if (singleRanges.Length == 2)
                        {
                            string low = singleRanges[0].Trim();
                            if (low.StartsWith("U+"))
                            {
                                low = low.Remove(0, 2);
                            }
                            string high = singleRanges[1].Trim();
                            if (high.StartsWith("U+"))
                            {
                                high = high.Remove(0, 2);
                            }
                            // Convert.ToInt32 with base 16 throws FormatException on non-hex text,
                            // and CharacterRange rejects values outside 0..0xFFFF or low above
                            // high.
                            int lowValue = Convert.ToInt32(low, 16);
                            int highValue = Convert.ToInt32(high, 16);
                            charrange = new CharacterRange(lowValue, highValue);
                            rangelist.Add(charrange);
                        }
                    }
                    else
                    {
                        if (str.StartsWith("U+"))
                        {
                            int value = Convert.ToInt32(str.Remove(0, 2), 16);
                            charrange = new CharacterRange(value, value);
                            rangelist.Add(charrange);
                        }
                    }
                }
                if (rangelist.Count > 0)
                {
                    _ranges = new CharacterRange[rangelist.Count];
                    rangelist.CopyTo(_ranges);
                }
            }

            try
            {
                // The size is interpreted in points, the Font constructor's default unit.
                _font = new Font(_stFontname, _iFontsize, _eFontStyle);
            }
            catch
            {
            }
            _listByFontCharDesc = new List<byte>();
            _listByFontBitmapData = new List<byte>();
            _listByFontAreas = new List<byte>();
            _listByFontInfo = new List<byte>();
            _listByHeader = new List<byte>();
            _listBySections = new List<byte>();
        }

        /// <summary>
        /// Calculate number of chars to be contained in downloaded font
        /// </summary>
        private int NumChars
        {
            get
            {
                int numChars = 0;
                foreach (CharacterRange r in _ranges)
                {
                    // Ranges are inclusive, so 0x41-0x5A counts 0x5A - 0x41 + 1 = 26 characters.
                    numChars += r.To - r.From + 1;
                }
                return numChars;
            }
        }

        private int FontSize
        {
            // Math.Round uses banker's rounding, so 10.5 becomes 10 and 11.5 becomes 12.
            get { return (int)Math.Round(_font.Size); }
        }
        #endregion

        #region private methodes

        /// <summary>
        /// Each step appends its table entry and advances _iSectionOffset, so this order fixes the
        /// section layout; the font info also needs the height that the glyph pass computes.
        /// </summary>
        private void CreateSections()
        {
            int nFontHeight;
            CreateCharacterDescAndCharacterData(out nFontHeight);
            CreateFontAreas();
            CreateFontInfo(nFontHeight);
        }

        private void CreateHeader()
        {
            // Layout: 4-byte magic, 2-byte format, 2-byte section count, then 12 bytes per section
            // entry, so four sections give 8 + 48 = 56 bytes. BitConverter uses the machine's byte
            // order.
            _listByHeader.AddRange(BitConverter.GetBytes(iMagicNumber));
            _listByHeader.AddRange(BitConverter.GetBytes((short)iFileFormat));
            _listByHeader.AddRange(BitConverter.GetBytes(_iSectionCount));
            _listByHeader.AddRange(_listBySections);
        }

        private void CreateCharacterDescAndCharacterData(out int nFontHeight)
        {
            // CHARACTER_DESCRIPTION
            nFontHeight = 0;
            // Fills both the description and bitmap buffers before their sizes are read below.
            GetSingleCharDataBitmapData(out nFontHeight);

            // Description size is 2 bytes of count plus 8 bytes per character; for example, 95
            // characters give 2 + 760 = 762 bytes, and the bitmap data then starts at offset 762.
            _iSectionOffset = 0;
            int iSectionSize = _listByFontCharDesc.Count;
            int iSectionId = CharacterDescID;
            _listBySections.AddRange(BitConverter.GetBytes(_iSectionOffset));
            _listBySections.AddRange(BitConverter.GetBytes(iSectionSize));
            _listBySections.AddRange(BitConverter.GetBytes(iSectionId));

            // CHARACTER_DATA
            _iSectionOffset += iSectionSize;
            iSectionSize = _listByFontBitmapData.Count;
            iSectionId = CharacterDataID;

            _listBySections.AddRange(BitConverter.GetBytes(_iSectionOffset));
            _listBySections.AddRange(BitConverter.GetBytes(iSectionSize));
            _listBySections.AddRange(BitConverter.GetBytes(iSectionId));

            _iSectionOffset += iSectionSize;

            _iSectionCount += 2;
        }

        private void CreateFontAreas()
        {
            int AreaOffset = 0;
            // The size is computed before the buffer is filled; for example, two ranges give 2 +
            // 12 = 14 bytes.
            int iSectionSize = (6 * _ranges.Length) + 2; // 2(number of areas) + 6(size of each area)
            int iSectionId = FontAreaID;
            _listBySections.AddRange(BitConverter.GetBytes(_iSectionOffset));
            _listBySections.AddRange(BitConverter.GetBytes(iSectionSize));
            _listBySections.AddRange(BitConverter.GetBytes(iSectionId));
            _iSectionCount++;

            _iSectionOffset += iSectionSize;

            _listByFontAreas.AddRange(BitConverter.GetBytes((short)_ranges.Length));
            for (int i = 0; i < _ranges.Length; i++)
            {
                _listByFontAreas.AddRange(BitConverter.GetBytes((short)_ranges[i].From));
                _listByFontAreas.AddRange(BitConverter.GetBytes((short)_ranges[i].To));
                // AreaOffset is the index of the range's first glyph in the description table; for
                // example, ranges 0x20-0x7E (95 chars) and 0xE4 get offsets 0 and 95. The casts to
                // short keep only the low 16 bits.
                _listByFontAreas.AddRange(BitConverter.GetBytes((short)AreaOffset));
                AreaOffset += _ranges[i].To - _ranges[i].From + 1;
            }
        }

        private void CreateFontInfo(int nFontHeight)
        {
            // The name field is 80 chars, each cast to one byte (the high byte is dropped) and
            // zero-padded; CopyTo throws if the name is longer. Size, style mask, height and one
            // zero byte follow, giving 84 bytes.
            char[] fontName = new char[FONTNAME_LENGTH];
            _font.Name.CopyTo(0, fontName, 0, _font.Name.Length);
 
            for (int x = 0; x < FONTNAME_LENGTH; x++)
                _listByFontInfo.Add((byte)fontName[x]);

            _listByFontInfo.Add((byte)FontSize);
            _listByFontInfo.Add((byte)_iFontStyleConverted);
            _listByFontInfo.Add((byte)nFontHeight);
            _listByFontInfo.Add(0);

            // The info section is the last one, so the running offset is not advanced afterwards.
            int iSectionSize = _listByFontInfo.Count;
            int iSectionId = FontInfoID;
            _listBySections.AddRange(BitConverter.GetBytes(_iSectionOffset));
            _listBySections.AddRange(BitConverter.GetBytes(iSectionSize));
            _listBySections.AddRange(BitConverter.GetBytes(iSectionId));
            _iSectionCount++;
        }

        private void GetSingleCharDataBitmapData(out int nFontHeight)
        {
            int iCounter = 0;
            int curDataOffset = 0;

            // A square bitmap of twice the line height, e.g. 32x32 for Height 16, leaves room for
            // wide glyphs.
            int bmpSize = _font.Height * 2;

            List<CharacterInfo> charInfos = new List<CharacterInfo>();
            foreach (CharacterRange r in _ranges)
            {
                // The break at 0xFFFF is needed because c++ on char 0xFFFF wraps to 0, and c <=
                // r.To would then never become false.
                for (char c = r.From; c <= r.To; c++)
                {
                    using (Bitmap bmp = new Bitmap(bmpSize, bmpSize))
                    {
                        // GenericTypographic avoids the extra padding of the default format, and
                        // vertical centering puts every glyph against the same vertical reference,
                        // so their bottoms can be compared.
                        StringFormat sf = (StringFormat)StringFormat.GenericTypographic.Clone();
                        sf.Alignment = StringAlignment.Near;
                        sf.LineAlignment = StringAlignment.Center;
                        
                        CharacterInfo charInfo;
                        // A space renders no ink, so its width is measured instead of scanned.
                        if (c == ' ')
                        {
                            charInfo = CharacterInfo.SpaceCharacterInfo(_font, bmp);
                        }
                        else
                        {
                            using (Graphics g = Graphics.FromImage(bmp))
                            {
                                g.Clear(Color.White);

                                g.SmoothingMode = SmoothingMode.None;
                                // SingleBitPerPixelGridFit without smoothing gives pure black and
                                // white pixels, so CharacterInfo's not-white test picks up only
                                // glyph pixels.
                                g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;

                                g.DrawString(c.ToString(), _font, Brushes.Black, new RectangleF(1, 1, bmp.Width - 1, bmp.Height - 1), sf);
                            }
                            charInfo = new CharacterInfo(c, bmp);
                        }
                        charInfos.Add(charInfo);
                    }
                    ++iCounter;
                    if (c == 0xffff)
                        break;
                }
            }

            byte btMaxYPosAllChars = 0;
            // MaxYPos is each glyph's lowest inked row (y grows downward), so the maximum is the
            // lowest ink of the whole set and serves as the common reference for baselines.
            charInfos.ForEach(info => btMaxYPosAllChars = Math.Max(btMaxYPosAllChars, info.MaxYPos));
            // The count comes from the ranges, and the loops above add exactly one CharacterInfo
            // per code point, so it matches the entries written below.
            _listByFontCharDesc.AddRange(BitConverter.GetBytes((short)NumChars));

            nFontHeight = 0;
            foreach (CharacterInfo c in charInfos)
            {
                c.CalculateBaseLine(btMaxYPosAllChars);
                WriteSingleCharData(c, curDataOffset);
                WriteFontBitmapDataForChar(c, ref curDataOffset);
                // For example, a glyph with BaseLine 4 and Height 10 reaches 14 rows; the largest
                // such value becomes the font height.
                nFontHeight = Math.Max(nFontHeight, c.BaseLine + c.Height);
            }
        }

        private void WriteSingleCharData(CharacterInfo c, int curDataOffset)
        {
            // Each entry is 8 bytes: height, width in pixels, width in bytes and baseline (one
            // byte each), then a 4-byte offset into the bitmap data section.
            _listByFontCharDesc.Add(c.Height);
            _listByFontCharDesc.Add(c.WidthPixels);
            _listByFontCharDesc.Add(c.WidthBytes);
            _listByFontCharDesc.Add(c.BaseLine);
            _listByFontCharDesc.AddRange(BitConverter.GetBytes(curDataOffset));

        }

        private void WriteFontBitmapDataForChar(CharacterInfo c, ref int curDataOffset)
        {
            for (int j = 0; j < c.Data.Length; j++)
            {
                _listByFontBitmapData.Add(c.Data[j]);
            }

            // Glyph data is stored back to back, so each offset is the sum of all earlier data
            // lengths.
            curDataOffset += c.Data.Length;
        }
        #endregion

        #region internal class CharacterInfo

        internal class CharacterInfo
        {
            /// <summary>
            /// Scans the bitmap bottom row first, packing 8 pixels per byte with the leftmost pixel
            /// in bit 0x80. It keeps only the rows from the lowest to the highest inked row and,
            /// per row, the bytes needed for the rightmost inked column. Rows are stored bottom row
            /// first.
            /// </summary>
            internal CharacterInfo(char c, Bitmap bmp)
            {
                if (bmp == null)
                    throw new ArgumentNullException("bmp");
                
                _c = c;

                byte btByte;
                byte btNewYPos;
                byte btFirstNonWhiteYPos = 0;
                // 0xff marks that no inked row has been found yet.
                _btMaxYPosWithPixels = 0xff;
                _btWidthPixels = 0;
                Dictionary<int, List<byte>> data = new Dictionary<int, List<byte>>();
                for (int y = bmp.Height - 1; y >= 0; y--)
                {
                    btByte = 0;
                    int btMask = 0x80;
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        Color cPixelColor = bmp.GetPixel(x, y);
                        if (cPixelColor.ToArgb() != Color.White.ToArgb()) // black pixel
                        {
                            btByte |= (byte)btMask;
                            if (_btMaxYPosWithPixels == 0xff)
                            {
                                _btMaxYPosWithPixels = (byte)y;
                            }
                            // Overwritten on every inked pixel, so after the scan it holds the
                            // topmost inked row.
                            btFirstNonWhiteYPos = (byte)y;
                            _btWidthPixels = Math.Max((byte)(x + 1), _btWidthPixels);
                        }
                        btMask >>= 1;

                        if (btMask == 0)
                        {
                            List<byte> line;
                            if (!data.TryGetValue(y, out line))
                            {
                                line = new List<byte>();
                                data.Add(y, line);
                            }
                            line.Add(btByte);
                            btMask = 0x80;
                            btByte = 0;
                        }
                    }
                    // Flushes a partial byte when the width is not a multiple of 8; for example,
                    // width 20 gives bytes for pixels 0-7, 8-15 and 16-19. On exact multiples an
                    // extra zero byte is added, but only WidthBytes bytes per row are copied
                    // later.
                    if (btMask != 0)
                    {
                        List<byte> line;
                        if (!data.TryGetValue(y, out line))
                        {
                            line = new List<byte>();
                            data.Add(y, line);
                        }
                        line.Add(btByte);
                    }
                }

                if (_btWidthPixels == 0)
                    _btWidthPixels = 1;

                // For example, 9 inked columns need (9 + 7) / 8 = 2 bytes per row.
                _btWidthBytes = (byte)Math.Max(1, (_btWidthPixels + 7) / 8);

                if (_btMaxYPosWithPixels != 0xff)
                {
                    List<byte> lstData = new List<byte>();
                    for (btNewYPos = _btMaxYPosWithPixels; btNewYPos >= btFirstNonWhiteYPos; btNewYPos--)
                    {
                        List<byte> listLine = data[btNewYPos];
                        byte[] lineData = new byte[_btWidthBytes];
                        listLine.CopyTo(0, lineData, 0, _btWidthBytes);
                        lstData.AddRange(lineData);
                        // btNewYPos is a byte, so decrementing past 0 would wrap to 255 and the >=
                        // test would stay true; this stops after row 0.
                        if (btFirstNonWhiteYPos == 0)
                            break;
                    }
                    _btData = lstData.ToArray();
                    // For example, ink in rows 5 to 14 gives height 1 + 14 - 5 = 10.
                    _btHeight = (byte)(1 + _btMaxYPosWithPixels - btFirstNonWhiteYPos);
                }
                else // space
                {
                    // A glyph without ink becomes one blank row with MaxYPos 0, which
                    // CalculateBaseLine maps to baseline 0.
                    _btHeight = 1;
                    _btMaxYPosWithPixels = 0;
                    _btData = new byte[1];
                }

            }

            private CharacterInfo()
            {
            }

            /// <summary>
            /// The space glyph gets the measured pixel width of " " minus 2, rounded, and one
            /// all-zero row of WidthBytes bytes.
            /// </summary>
            public static CharacterInfo SpaceCharacterInfo(Font f, Bitmap bmp)
            {
                CharacterInfo ret = new CharacterInfo();
                ret._btHeight = 1;
                ret._btMaxYPosWithPixels = 0;
                using (Graphics gfx = Graphics.FromImage(bmp))
                {
                    gfx.PageUnit = GraphicsUnit.Pixel;
                    ret._btWidthPixels = (byte)(Math.Round(gfx.MeasureString(" ", f).Width) - 2);
                }
                ret._btWidthBytes = (byte)Math.Max(1, (ret._btWidthPixels + 7) / 8);
                ret._btData = new byte[ret._btWidthBytes];
                for (int i = 0; i < ret._btWidthBytes; i++)
                {
                    ret._btData[0] = 0;
                }
                ret._c = ' ';
                return ret;
            }

            public byte BaseLine { get { return _btBaseLine; } }
            public byte Height { get { return _btHeight; } }
            public byte WidthPixels { get { return _btWidthPixels; } }
            public byte WidthBytes { get { return _btWidthBytes; } }
            public char Char { get { return _c; } }
            public byte[] Data { get { return _btData; } }
            public byte MaxYPos { get { return _btMaxYPosWithPixels; } }


            /// <summary>
            /// Baseline is the number of rows between this glyph's lowest ink and the lowest ink of
            /// all glyphs; for example, with bottoms at 18 and 22, the glyphs get 4 and 0. Glyphs
            /// with MaxYPos 0 get 0.
            /// </summary>
            public void CalculateBaseLine(byte btMaxYPosAllChars)
            {
                if (0 == _btMaxYPosWithPixels)
                {
                    _btBaseLine = 0;
                }
                else
                {
                    _btBaseLine = (byte)(btMaxYPosAllChars - _btMaxYPosWithPixels);
                }
            }

            private byte _btBaseLine;
            private byte _btHeight;
            private byte _btWidthPixels;
            private byte _btWidthBytes;
            private byte[] _btData;
            private char _c;
            private byte _btMaxYPosWithPixels;

        }
        #endregion

        /// <summary>
        /// Inclusive range of UTF-16 code units; the constructor enforces 0 &lt;= From &lt;= To
        /// &lt;= 0xFFFF.
        /// </summary>
        public class CharacterRange : IComparable
        {
            public CharacterRange(int nFrom, int nTo)
            {
                if (nFrom < 0 || nFrom > ushort.MaxValue)
                    throw new ArgumentOutOfRangeException("nFrom");
                if (nTo < 0 || nTo > ushort.MaxValue)
                    throw new ArgumentOutOfRangeException("nTo");
                if (nFrom > nTo)
                    throw new ArgumentException("nFrom, nTo");
                _cFrom = (char)nFrom;
                _cTo = (char)nTo;
            }

            public char From { get { return _cFrom; } }
            public char To { get { return _cTo; } }

            public override string ToString()
            {
                return string.Format("{0}\t({1})\t->\t{2}\t({3})", (int)_cFrom, _cFrom, (int)_cTo, _cTo);
            }

            /// <summary>
            /// Sorting with this comparison puts higher From values first.
            /// </summary>
            public int CompareTo(object obj)
            {
                return ((CharacterRange)obj)._cFrom - _cFrom;
            }
            private char _cFrom;
            private char _cTo;
        }

        /// <summary>
        /// Section ids written into the third field of each section-table entry.
        /// </summary>
        private const int FontInfoID = 10;
        private const int FontAreaID = 8;
        private const int CharacterDataID = 1;
        private const int CharacterDescID = 3;
        private const int FONTNAME_LENGTH = 80;

        private string _stFontname;
        private int _iFontsize;
        private FontStyle _eFontStyle;
        /// <summary>
        /// Style bit mask built in PrivateInit and stored as one byte in the font info.
        /// </summary>
        private int _iFontStyleConverted;
        private string _CharRange;
        private CharacterRange[] _ranges;

        private Font _font;

        /// <summary>
        /// The header's first two fields.
        /// </summary>
        private const int iMagicNumber = 0x03D4A0CF;
        private const int iFileFormat = 0x00000000;
        /// <summary>
        /// A short, so it takes 2 bytes in the header.
        /// </summary>
        private short _iSectionCount;
        /// <summary>
        /// Running start of the next section, counted from the first section byte.
        /// </summary>
        private int _iSectionOffset;

        /// <summary>
        /// One buffer per section; _listBySections holds the 12-byte table entries that the header
        /// embeds.
        /// </summary>
        private List<byte> _listByFontCharDesc;
        private List<byte> _listByFontBitmapData;
        private List<byte> _listByFontAreas;
        private List<byte> _listByFontInfo;
        private List<byte> _listByHeader;
        private List<byte> _listBySections;

    }
}
