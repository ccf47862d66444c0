/*
 * Reads a visual style definition from an XML stream in one forward pass and reports each piece it
 * finds to an IStyleParseSink. The four public parse methods differ only in which sink they create
 * and what they return from it. ParseHelp creates the XmlReader and keeps it in _reader, so the
 * nested Parse methods and CreateException share one cursor and one source of line information.
 * Each nested method reads until its own end element and leaves the reader there for its caller.
 * The stream is never rewound, so a second parse call on the same instance starts where the first
 * one stopped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Xml;
using PELTELOR.ElreVia.Utilities;
using System.IO;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

using PELTELOR.ElreVia.VisualStyles.Resources;

namespace PELTELOR.ElreVia.VisualStyles
{
    public class StylesParser
    {
        /// <summary>
        /// Not owned by the parser: the reader is created with CloseInput at its default of false,
        /// so closing it leaves this stream open, and the static helpers dispose it through their
        /// using blocks.
        /// </summary>
        private readonly Stream _str;
        /// <summary>
        /// Directory joined with relative image file names in ParseImages; only null is rejected
        /// here.
        /// </summary>
        private readonly string _stLocation;
        /// <summary>
        /// When true, ParseImages makes each image file prove that it exists and loads before the
        /// entry is added.
        /// </summary>
        private readonly bool _checkImages;

        /// <summary>Der aktuell genutzte XmlReader</summary>
        private XmlReader _reader;

        public StylesParser(Stream stream, string stLocation, bool checkImages)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            if (!stream.CanRead)
                throw new ArgumentException("stream", "Readable Stream required");
            if (stLocation == null)
                throw new ArgumentNullException("stLocation");

            _str = stream;
            _stLocation = stLocation;
            _checkImages = checkImages;
        }

        /// <summary>
        /// The using block disposes the file stream once parsing finishes, also when it throws.
        /// </summary>
        public static VisualizationStyle ParseFile(string stPath, bool checkImages)
        {
            if (stPath == null)
                throw new ArgumentNullException("stPath");

            using (AuthFileStream str = AuthFile.OpenRead(stPath))
            {
                StylesParser parser = new StylesParser(str, Path.GetDirectoryName(stPath), checkImages);
                
                return parser.ParseStyle();
            }
        }

        /// <summary>
        /// Image checking is off here; whether the rest of the file after General is read depends
        /// on the sink's IncludeStyleContent flag, which ParseRootElement checks.
        /// </summary>
        public static IVisualizationStyleIdentification ParseFileIdentOnly(string stPath)
        {
            if (stPath == null)
                throw new ArgumentNullException("stPath");

            using (AuthFileStream str = AuthFile.OpenRead(stPath))
            {
                StylesParser parser = new StylesParser(str, Path.GetDirectoryName(stPath), false);

                return parser.ParseIdentOnly();
            }
        }

        /// <summary>
        /// Unlike the ident-only helper, this one and ParseFileToMetaInfo turn image checking on,
        /// so a missing or broken image file fails the whole parse.
        /// </summary>
        public static Editor.StyleDataModel ParseFileToDataModel(string stPath)
        {
            if (stPath == null)
                throw new ArgumentNullException("stPath");

            using (AuthFileStream str = AuthFile.OpenRead(stPath))
            {
                StylesParser parser = new StylesParser(str, Path.GetDirectoryName(stPath), true);

                return parser.ParseDataModel();
            }
        }

        internal static VisualizationStyleMetaInfo ParseFileToMetaInfo(string stPath)
        {
            if (stPath == null)
                throw new ArgumentNullException("stPath");

            using (AuthFileStream str = AuthFile.OpenRead(stPath))
            {
                StylesParser parser = new StylesParser(str, Path.GetDirectoryName(stPath), true);

                return parser.ParseMetaInfo();
            }
        }

        /// <summary>
        /// Loads the whole document into a DOM, rewrites the text of each Image element and writes
        /// the result into a new memory stream that the caller owns.
        /// </summary>
        internal static Stream ReplaceImagePaths(Stream strStyle)
        {
            ChunkedMemoryStream dest = new ChunkedMemoryStream();

            // Style parsen
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the DOM from fetching external DTDs or entities while loading.
            doc.XmlResolver = null;
            doc.Load(strStyle);
            // GetElementsByTagName matches Image elements at any depth, not only those inside an
            // Images section.
            XmlNodeList listImages = doc.GetElementsByTagName("Image");
            foreach (XmlElement el in listImages)
            {
                // name-attribut finden
                string stKey = el.GetAttribute("name");

                // Pfad ersetzen
                el.InnerText = Utilities.NormalizeImageFileName(stKey, el.InnerText);
            }

            doc.Save(dest);

            return dest;
        }


        #region XML document parsing

        /// <summary>
        /// Each parse method creates a fresh sink, runs the shared reader loop and returns that
        /// sink's result.
        /// </summary>
        public VisualizationStyle ParseStyle()
        {
            RepositoryStyleParseSink styleSink = new RepositoryStyleParseSink();
            ParseHelp(styleSink);
            return styleSink.StyleResult;
        }

        public IVisualizationStyleIdentification ParseIdentOnly()
        {
            IdentOnlyStyleParseSink identOnlySink = new IdentOnlyStyleParseSink();
            ParseHelp(identOnlySink);
            return identOnlySink.Ident;
        }

        public Editor.StyleDataModel ParseDataModel()
        {
            StyleDataModelParseSink sink = new StyleDataModelParseSink();
            ParseHelp(sink);
            return sink.Result;
        }

        internal VisualizationStyleMetaInfo ParseMetaInfo()
        {
            MetaInfoParseSink metaInfoSink = new MetaInfoParseSink();
            ParseHelp(metaInfoSink);
            return metaInfoSink.Result;
        }

        /// <summary>
        /// Skips everything before the root element, feeds the encoding from the XML declaration to
        /// the sink when it asks for it, and requires the first element to be VisualizationStyle.
        /// </summary>
        private void ParseHelp(IStyleParseSink sink)
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // Comment nodes reach CheckForComment only when the sink wants them; otherwise the
                // reader drops them.
                settings.IgnoreComments = !sink.IncludeComments;
                // Whitespace is dropped so that ReadCurrentElementString finds the Text node
                // directly after a start tag.
                settings.IgnoreWhitespace = true;
                _reader = XmlReader.Create(_str, settings);

                while (_reader.Read())
                {
                    if (_reader.NodeType == XmlNodeType.XmlDeclaration && sink.IncludeEncoding)
                    {
                        try
                        {
                            // The reader exposes the declaration's encoding as a pseudo-attribute;
                            // Encoding.GetEncoding throws ArgumentException for a name it does not
                            // know, which is caught below.
                            string stEncoding = _reader.GetAttribute("encoding");
                            if (stEncoding != null)
                                sink.SetEncoding(Encoding.GetEncoding(stEncoding));
                        }
                        catch (ArgumentException)
                        {
                            // encoding contains no valid value -> use default
                        }
                        continue;
                    }
                    else if (_reader.NodeType == XmlNodeType.Element)
                    {
                        // Only the first element is checked; anything other than
                        // VisualizationStyle fails with position information.
                        if (_reader.Name != "VisualizationStyle")
                            throw CreateException();

                        ParseRootElement(sink);
                        // Returning here skips the throw after the finally block, which therefore
                        // fires only when the stream ends without any element.
                        return;
                    }
                }
            }
            finally
            {
                // _reader is cleared after closing, so the exception thrown after this block is
                // built directly and carries no position.
                if (_reader != null)
                    _reader.Close();
                _reader = null;
            }
            // Root element not found
            throw new VisualStylesInvalidStyleDefinitionRepositoryException(Strings.InvalidStylesDefinition);
        }

        /// <summary>
        /// Each CreateException overload ends in the one taking a message and an inner exception,
        /// which adds the reader's current position.
        /// </summary>
        private Exception CreateException()
        {
            return CreateException(Strings.InvalidStylesDefinition);
        }
        
        private Exception CreateException(string stMsg)
        {
            // The cast picks the non-formatting overload; a plain null would match both the
            // Exception and the params object[] overloads and not compile.
            return CreateException(stMsg, (Exception)null);
        }

        private Exception CreateException(string stPattern, params object[] args)
        {
            return CreateException(stPattern, null, args);
        }

        private Exception CreateException(string stMsg, Exception ex)
        {
            // Adds a suffix built from Strings.PositionInfo with the line number and position,
            // when the reader supplies line information.
            if (_reader is System.Xml.IXmlLineInfo && ((System.Xml.IXmlLineInfo)_reader).HasLineInfo())
            {
                stMsg += " " + string.Format(Strings.PositionInfo, ((System.Xml.IXmlLineInfo)_reader).LineNumber, ((System.Xml.IXmlLineInfo)_reader).LinePosition);
            }
            if (ex != null)
            {
                return new VisualStylesInvalidStyleDefinitionRepositoryException(stMsg, ex);
            }
            else
            {
                return new VisualStylesInvalidStyleDefinitionRepositoryException(stMsg);
            }
        }

        /// <summary>
        /// Fills the pattern's placeholders from args first, for example InvalidStyleImage with the
        /// image's name, then adds the position.
        /// </summary>
        private Exception CreateException(string stPattern, Exception ex, params object[] args)
        {
            string stMsg = string.Format(stPattern, args);
            return CreateException(stMsg, ex);
        }


        /// <summary>Parst das RootElement eines Styles</summary>
        /// <remarks>Wenn als General auch die Sprachen gelesen werden sollen, müssen diese an den Anfang des Styles konfiguriert sein.</remarks>
        private void ParseRootElement(IStyleParseSink sink)
        {
            // Records that General came first; StyleDefinition is rejected until it is set.
            bool bGeneralRead = false;

            // zugehöriger Style nicht bekannt
            IVisualizationStyleIdentification ident = null;
            LocalizationTable localization = null;
            
            // Runs to the end of the document rather than to the root's end tag; empty elements
            // such as <General/> are skipped, so they never set ident.
            while (_reader.Read())
            {
                if (_reader.NodeType == XmlNodeType.Element && !_reader.IsEmptyElement)
                {
                    if (_reader.Name == "General")
                    {
                        bool partialOnly;
                        string stOptBaseDisplayname;
                        Version optionalRequiredVersion;
                        ParseGeneral(out ident, out localization, out partialOnly, out stOptBaseDisplayname, out optionalRequiredVersion);

                        sink.SetIdentAndLocalization(ident, localization);
                        sink.AssignGeneralAttributes(partialOnly, stOptBaseDisplayname, optionalRequiredVersion);

                        // A sink that wants only identification data stops the parse right after
                        // General, without reading StyleDefinition.
                        if (!sink.IncludeStyleContent)
                            return;
                        bGeneralRead = true;
                    }
                    else if (_reader.Name == "StyleDefinition")
                    {
                        if (!bGeneralRead)
                            throw CreateException();

                        ParseStyles(sink);
                    }
                }
            }

            // Reached with a null ident only when no non-empty General element was found, because
            // ParseGeneral throws when its own StyleInfo is missing.
            if (ident == null)
                throw new VisualStylesInvalidStyleDefinitionRepositoryException(Strings.InvalidStylesDefinition);
        }

        /// <summary>
        /// Stops at the first end element it meets, which is &lt;/StyleDefinition&gt;, because each
        /// section parser consumes its own end element before returning.
        /// </summary>
        private void ParseStyles(IStyleParseSink sink)
        {
            while (_reader.Read() && _reader.NodeType != XmlNodeType.EndElement)
            {
                if (_reader.NodeType == XmlNodeType.Element && !_reader.IsEmptyElement)
                {
                    if (_reader.Name == "Fonts")
                    {
                        ParseFonts(sink);
                    }
                    else if (_reader.Name == "Colors")
                    {
                        ParseColors(sink);
                    }
                    else if (_reader.Name == "Images")
                    {
                        ParseImages(sink);
                    }
                    else if (_reader.Name == "AdditionalStyles")
                    {
                        ParseElementStyles(sink);
                    }
                }
            }
        }

        /// <summary>
        /// Parses the Value entries of AdditionalStyles, each with a name, a type attribute and a
        /// text value.
        /// </summary>
        private void ParseElementStyles(IStyleParseSink sink)
        {
            while (_reader.Read())
            {
                if (HaveToBreakReadLoop("AdditionalStyles"))
                    break;

                if (CheckForComment(sink))
                    continue;

                if (_reader.NodeType == XmlNodeType.Element && _reader.Name == "Value")
                {
                    // Name, type and the attribute list are read while the reader is still on the
                    // start tag; EvaluateTypedValue moves it to the text node, where these
                    // attributes are no longer available.
                    string stKey = _reader.GetAttribute("name");
                    string stType = _reader.GetAttribute("type");
                    IEnumerable<string> attributes  = ReadStyleEntryAttributes();
                    VisualizationStyleEntryType type = EvaluateTypeString(stType);
                    object value = EvaluateTypedValue(type, sink.IntegralValuesAsStrings);
                    AddStyleEntry(sink, stKey, type, value, attributes);
                }
            }
        }

        /// <summary>
        /// Splits the comma-separated attributes value and trims each piece, e.g. " a ,
        /// displayAfter=b," gives "a" and "displayAfter=b"; a missing or empty value gives an empty
        /// array.
        /// </summary>
        private IEnumerable<string> ReadStyleEntryAttributes()
        {
            string stAttr = _reader.GetAttribute("attributes");
            if (string.IsNullOrEmpty(stAttr))
                return new string[0];

            return Array.ConvertAll(stAttr.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), stIn => stIn.Trim());
        }

        /// <summary>
        /// True when the reader stands on the end tag of the given section, which ends that
        /// section's loop.
        /// </summary>
        private bool HaveToBreakReadLoop(string stEndElem)
        {
            return _reader.NodeType == XmlNodeType.EndElement && _reader.Name == stEndElem;
        }

        /// <summary>Evaluates the value of the current element.</summary>
        /// <param name="type">[in] The expected type of the element.</param>
        private object EvaluateTypedValue(VisualizationStyleEntryType type, bool bIntegralAsString)
        {
            string stVal = ReadCurrentElementString();
            switch (type)
            {
                case VisualizationStyleEntryType.DWord:
                    {
                        uint uiValue = CheckedParseUint(stVal);
                        if (bIntegralAsString)
                            return stVal;
                        return uiValue;
                    }
                case VisualizationStyleEntryType.Integer:
                    {
                        object objValue = CheckedParseDInt(stVal);
                        if (bIntegralAsString)
                            return stVal;
                        return objValue;
                    }
                case VisualizationStyleEntryType.String:
                    {
                        return stVal;
                    }
                default:
                    throw CreateException();
            }
        }

        /// <summary>Wertet den Typ aus einem String aus.</summary>
        /// <param name="stType">[in] Der übergebene Typ.</param>
        /// <returns>Der ausgewertete Typ des String.</returns>
        /// <exception cref="VisualStylesInvalidStyleDefinitionRepositoryException">Der String konnte nicht ausgewertet werden.</exception>
        private VisualizationStyleEntryType EvaluateTypeString(string stType)
        {
            if (string.IsNullOrEmpty(stType))
                throw CreateException();

            bool bValid;
            VisualizationStyleEntryType objRes = Utilities.EvaluateTypeString(stType, out bValid);
            if (!bValid || !(objRes == VisualizationStyleEntryType.DWord
                            || objRes == VisualizationStyleEntryType.Integer
                            || objRes == VisualizationStyleEntryType.String))
            {
                throw CreateException(Strings.InvalidStyleType, stType);
            }

            return objRes;
        }

        /// <summary>
        /// Builds an image entry from each Image element; a relative file is joined with
        /// _stLocation, e.g. "img/a.png" under location "styles" gives "styles/img/a.png", while a
        /// rooted path is kept as it is.
        /// </summary>
        private void ParseImages(IStyleParseSink sink)
        {
            while (_reader.Read())
            {
                if (HaveToBreakReadLoop("Images"))
                    break;

                if (CheckForComment(sink))
                    continue;

                if (_reader.NodeType == XmlNodeType.Element && _reader.Name == "Image")
                {
                    string stKey = _reader.GetAttribute("name");
                    if (string.IsNullOrEmpty(stKey))
                        throw CreateException();

                    // Read before ReadCurrentElementString moves the reader off the start tag.
                    IEnumerable<string> attributes = ReadStyleEntryAttributes();
                    string stFile = ReadCurrentElementString();
                    if (string.IsNullOrEmpty(stFile))
                        throw CreateException();
                    string stAbsoluteFilePath = stFile;
                    // check vor valid Image if requested
                    if (!Path.IsPathRooted(stFile))
                    {
						stAbsoluteFilePath = Path.Combine(_stLocation, stFile);
                    }
					if(_checkImages)
					{
						CheckForValidImage(stAbsoluteFilePath, stKey);
					}
                    // Keeps both forms: the resolved path for loading and the text exactly as
                    // written in the file.
                    VisualizationStyleImage image = new VisualizationStyleImage(stAbsoluteFilePath, stFile);

                    AddStyleEntry(sink, stKey, VisualizationStyleEntryType.Image, image, attributes);
                }
            }
        }

        /// <summary>
        /// Existence is checked first so a missing file gets the InvalidFileReference message; a
        /// load failure is wrapped with InvalidStyleImage and the image's name, and the loaded
        /// image is disposed because it only serves as a test.
        /// </summary>
        private void CheckForValidImage(string stFilePath, string stName)
        {
            if (!AuthFile.Exists(stFilePath))
            {
                // The message is already formatted and goes through the single-string overload, so
                // braces in the path are not taken as format placeholders.
                throw CreateException(string.Format(Strings.InvalidFileReference, stFilePath));
            }
            
            Image temp = null;
            try
            {
                temp = Utilities.LoadImageFromFile(stFilePath);
            }
            catch (Exception ex)
            {
                throw CreateException(Strings.InvalidStyleImage, ex, stName);
            }
            finally
            {
                if (temp != null)
                    temp.Dispose();
            }
        }

        /// <summary>
        /// The name is not checked here; AddStyleEntry rejects a missing or empty name after the
        /// color value has been parsed.
        /// </summary>
        private void ParseColors(IStyleParseSink sink)
        {
            while (_reader.Read())
            {
                if (HaveToBreakReadLoop("Colors"))
                    break;

                if (CheckForComment(sink))
                    continue;

                if (_reader.NodeType == XmlNodeType.Element && _reader.Name == "Color")
                {
                    string stKey = _reader.GetAttribute("name");
                    IEnumerable<string> attributes = ReadStyleEntryAttributes();
                    string colorValue = ReadCurrentElementString();
                    if (string.IsNullOrEmpty(colorValue))
                        throw CreateException();
                    Color color = CheckedColorFromString(colorValue);

                    AddStyleEntry(sink, stKey, VisualizationStyleEntryType.Color, color, attributes);
                }
            }
        }

        /// <summary>
        /// Only non-empty Font elements are parsed; an empty &lt;Font/&gt; is skipped without an
        /// error.
        /// </summary>
        private void ParseFonts(IStyleParseSink sink)
        {
            while (_reader.Read())
            {
                if (HaveToBreakReadLoop("Fonts"))
                    break;

                if (CheckForComment(sink))
                    continue;

                if (_reader.NodeType == XmlNodeType.Element && !_reader.IsEmptyElement && _reader.Name == "Font")
                {
                    // Attributes are read before ParseFont advances the reader into the Font
                    // element's children.
                    IEnumerable<string> attributes = ReadStyleEntryAttributes();
                    string stKey;
                    IVisualizationStyleFont font = ParseFont(out stKey);

                    AddStyleEntry(sink, stKey, VisualizationStyleEntryType.Font, font, attributes);
                }
            }
        }

        /// <summary>
        /// Hands a comment node to the sink as the pending comment and tells the caller to skip to
        /// the next node.
        /// </summary>
        private bool CheckForComment(IStyleParseSink sink)
        {
            if (_reader.NodeType == XmlNodeType.Comment)
            {
                sink.SetComment(_reader.Value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every section funnels its entries through here, so an empty or missing name fails the
        /// same way in every section.
        /// </summary>
        private void AddStyleEntry(IStyleParseSink sink, string stName, VisualizationStyleEntryType type, object value, IEnumerable<string> attributes)
        {
            if (String.IsNullOrEmpty(stName))
                throw CreateException();

            sink.AddEntry(stName, type, value, attributes);
            // After each entry the sink's comment is set back to null, so a comment is passed on
            // once and not repeated for later entries.
            if (sink.IncludeComments)
                sink.SetComment(null);
        }

        /// <summary>
        /// The name attribute is taken from the Font start tag before its children are read; child
        /// order is free and a repeated child overwrites the earlier value.
        /// </summary>
        private IVisualizationStyleFont ParseFont(out string stName)
        {
            string stFamily = null;
            FontStyle style = FontStyle.Regular;
            // -1 marks a missing FontSize; a parsed negative size such as -2 fails the same check,
            // while 0 is accepted.
            int iSize = -1;

            stName = _reader.GetAttribute("name");

            while (_reader.Read())
            {
                if (HaveToBreakReadLoop("Font"))
                    break;

                if (_reader.NodeType == XmlNodeType.Element)
                {
                    if (_reader.Name == "FontName")
                    {
                        stFamily = ReadCurrentElementString();
                    }
                    else if (_reader.Name == "FontSize")
                    {
                        if (!Int32.TryParse(ReadCurrentElementString(), out iSize))
                            throw CreateException();
                    }
                    else if (_reader.Name == "FontStyle")
                    {
                        style = ParseFontStyle(ReadCurrentElementString());
                    }
                }
            }

            // FontName and a non-negative FontSize are required; FontStyle defaults to Regular.
            if (stFamily == null || iSize < 0)
                throw CreateException();

            return new VisualizationStyleFont(stFamily, iSize, style);
        }

        private uint CheckedParseUint(string stValue)
        {
            uint uiValue;
            if (!ValueParser.ParseUDint(stValue, out uiValue))
                throw CreateException();
            return uiValue;
        }

        private int CheckedParseDInt(string stValue)
        {
            int iValue;
            if (!ValueParser.ParseDInt(stValue, out iValue))
                throw CreateException();
            return iValue;
        }

        /// <summary>
        /// Colors use the same unsigned parsing as DWord values before the bits are reinterpreted.
        /// </summary>
        private Color CheckedColorFromString(string stValue)
        {
            // Der Wert ist in der ARGB Reihenfolge hinterlegt: 0xAARRGGBB
            uint ui = CheckedParseUint(stValue);

            return ColorFromUInt(ui);
        }

        /// <summary>
        /// The unchecked cast keeps the bits: 4278255360 (0xFF00FF00) becomes -16711936, which
        /// FromArgb reads as A=255, R=0, G=255, B=0; a checked cast would throw for any alpha of
        /// 128 or more.
        /// </summary>
        private Color ColorFromUInt(uint ui)
        {
            // Color.FromArgb(int) nimmt die gleichen Bits in der gleichen Reihenfolge
            return Color.FromArgb(unchecked((int)ui));
        }

        /// <summary>
        /// Combines comma-separated names regardless of case, e.g. "Bold, italic" gives
        /// Bold|Italic; "regular" adds nothing, and any other piece, including the empty piece
        /// after a trailing comma, throws.
        /// </summary>
        private FontStyle ParseFontStyle(string st)
        {
            FontStyle fs = FontStyle.Regular;

            foreach (string stStyle in st.Split(new char[] { ',' }))
            {
                if (stStyle.Trim().Equals("bold", StringComparison.OrdinalIgnoreCase))
                {
                    fs |= FontStyle.Bold;
                }
                else if (stStyle.Trim().Equals("italic", StringComparison.OrdinalIgnoreCase))
                {
                    fs |= FontStyle.Italic;
                }
                else if (stStyle.Trim().Equals("strikeout", StringComparison.OrdinalIgnoreCase))
                {
                    fs |= FontStyle.Strikeout;
                }
                else if (stStyle.Trim().Equals("underline", StringComparison.OrdinalIgnoreCase))
                {
                    fs |= FontStyle.Underline;
                }
                else if (!stStyle.Trim().Equals("regular", StringComparison.OrdinalIgnoreCase))
                {
                    throw CreateException();
                }
            }

            return fs;
        }

        /// <summary>
        /// Reads the General element's attributes, then its children; localized names resolve only
        /// from Strings elements that come before StyleInfo, because ParseStyleInfo looks them up
        /// as soon as it finishes.
        /// </summary>
        private void ParseGeneral(out IVisualizationStyleIdentification ident, out LocalizationTable localization, out bool partialOnly, out string optionalBaseDisplayName, out Version optionalRequiredLibVersion)
        {
            localization = new LocalizationTable(new Editor.LocalizationLanguages());
            ident = null;
            optionalRequiredLibVersion = null;

            partialOnly = false;
            string stOptPartialOnly = _reader.GetAttribute("partialOnly");
            // A missing partialOnly attribute leaves false; a present one must be "true" or
            // "false" in any case.
            if (stOptPartialOnly != null && !Boolean.TryParse(stOptPartialOnly, out partialOnly))
                throw CreateException(Strings.InvalidPartialOnlyContent, "partialOnly");

            optionalBaseDisplayName = _reader.GetAttribute("baseStyle");
            if (optionalBaseDisplayName != null && !DisplayNameHelper.IsValidDisplayName(optionalBaseDisplayName))
                throw CreateException(Strings.InvalidBaseDisplayNameAttr, "baseStyle");
            // Empty child elements are skipped, and a repeated StyleInfo or version element
            // overwrites the earlier result.
            while (_reader.Read())
            {
                if (HaveToBreakReadLoop("General"))
                    break;

                if (_reader.NodeType == XmlNodeType.Element && !_reader.IsEmptyElement)
                {
                    if (_reader.Name == "Strings")
                    {
                        ParseLocalization(localization);
                    }
                    else if (_reader.Name == "StyleInfo")
                    {
                        ParseStyleInfo(out ident, localization);
                    }
                    else if (_reader.Name == "OptionalRequiredVisuprofile")
                    {
                        ParseOptVersion(out optionalRequiredLibVersion);
                    }
                }
            }

            if (ident == null)
                throw CreateException();
        }

        /// <summary>
        /// Leaves the version null when the section has no Version element; an unparsable version
        /// is wrapped with the reader's position.
        /// </summary>
        private void ParseOptVersion(out Version optionalRequiredLibVersion)
        {
            optionalRequiredLibVersion = null;
            while (_reader.Read())
            {
                if (HaveToBreakReadLoop("OptionalRequiredVisuprofile"))
                    break;

                if (_reader.NodeType == XmlNodeType.Element)
                {
                    if (_reader.Name == "Version")
                    {
                        try
                        {
                            optionalRequiredLibVersion = new Version(ReadCurrentElementString());
                        }
                        catch(Exception ex)
                        {
                            throw CreateException(Strings.InvalidStylesDefinition, ex);
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Name, Company and Version are all required; the untranslated name and company are the
        /// keys used to look up their localized texts.
        /// </summary>
        private void ParseStyleInfo(out IVisualizationStyleIdentification ident, LocalizationTable localization)
        {
            string stName = null;
            string stCompany = null;
            Version version = null;

            while (_reader.Read())
            {
                if (HaveToBreakReadLoop("StyleInfo"))
                    break;

                if (_reader.NodeType == XmlNodeType.Element)
                {
                    if (_reader.Name == "Name")
                    {
                        stName = ReadCurrentElementString();
                        // localization is done by merging localized info into resulting ident
                    }
                    else if (_reader.Name == "Company")
                    {
                        stCompany = ReadCurrentElementString();
                    }
                    else if (_reader.Name == "Version")
                    {
                        try
                        {
                            version = new Version(ReadCurrentElementString());
                        }
                        catch (Exception ex)
                        {
                            throw CreateException(Strings.InvalidStylesDefinition, ex);
                        }
                    }
                }
            }

            if (stName == null || stCompany == null || version == null)
                throw CreateException();

            string stLocalizedName = localization.GetLocalizedTextForCurrentCulture(stName);
            string stLocalizedCompany = localization.GetLocalizedTextForCurrentCulture(stCompany);

            // The identification constructor also checks name and company for characters that are
            // not allowed and throws a repository exception for them.
            ident = new VisualizationStyleIdentification(stName, stCompany, version, stLocalizedName, stLocalizedCompany);
        }

        /// <summary>
        /// Language and String are read as a flat sequence: each String attaches to the most recent
        /// Language, and a String before any Language throws.
        /// </summary>
        private void ParseLocalization(LocalizationTable localization)
        {
            LocalizationLanguage lang = null;

            while (_reader.Read())
            {
                if (HaveToBreakReadLoop("Strings"))
                    break;

                // An empty Language element is skipped, so the Strings after it attach to the
                // previous language.
                if (_reader.NodeType == XmlNodeType.Element && !_reader.IsEmptyElement)
                {
                    if (_reader.Name == "Language")
                    {
                        string stLang = _reader.GetAttribute("lang");
                        if (string.IsNullOrEmpty(stLang))
                            throw CreateException();

                        lang = localization.AddLanguage(stLang);
                    }
                    else if (_reader.Name == "String")
                    {
                        if (lang == null)
                            throw CreateException();

                        ParseLanguageText(lang);
                    }
                }
            }
        }

        /// <summary>
        /// The identifier is read from the start tag before ReadCurrentElementString moves the
        /// reader to the text.
        /// </summary>
        private void ParseLanguageText(LocalizationLanguage lang)
        {
            string stIdent = _reader.GetAttribute("identifier");
            if (stIdent == null)
                throw CreateException();

            string stText = ReadCurrentElementString();
            lang.AddText(stIdent, stText);
        }

        /// <summary>Liest den Value des aktuell gesetzten Elements über die Spezifikation gemäß ReadElementString hinaus</summary>
        /// <remarks>Zu beachten ist, dass auch auf Value einiges berechnet werden kann (abhängig von der Implementierung)</remarks>
        private string ReadCurrentElementString()
        {
            if (!_reader.Read() || _reader.NodeType != XmlNodeType.Text)
                throw CreateException();

            return _reader.Value;
        }

        #endregion
    }
}
