/*
 * Turns an Html5Control XML definition into an Html5ControlDataModel. ParseHtml5ControlDataModel
 * drives a sink through ParseHelp, which picks up the declared encoding and locates the
 * Html5Control root. ParseRootElement then passes General to ParseGeneral and ControlProperties to
 * ParseControlProperties, and the sink assembles the model. All helpers share the one _reader,
 * each leaving it on a known node for the next, and ExceptionHelper reads that same reader to add
 * positions to errors. When requested, LocalizationParser afterwards imports the model's text list
 * file from the definition's directory and copies its rows into the model's localization table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    /// <summary>
    /// An instance of this class can be used to parse a stream or a file for Html5Control data.
    /// </summary>
    public class Html5ControlParser
    {
        /// <summary>
        /// The parser never disposes this stream, and XmlReaderSettings leaves CloseInput false, so
        /// closing _reader leaves the stream open for the caller.
        /// </summary>
        private readonly Stream _str;
        /// <summary>
        /// Directory against which LocalizationParser resolves the text list file.
        /// </summary>
        private readonly string _stLocation;
        private readonly bool _bImportTextList;
        private readonly ExceptionHelper _exceptionHelper;
        /// <summary>
        /// Created by ParseHelp and set back to null when ParseHelp ends, so it is only valid
        /// during a parse.
        /// </summary>
        private XmlReader _reader;
        /// <summary>
        /// Encoding named in the XML declaration, or null when none was declared or the name was
        /// unknown; ParseControlProperties uses it to re-encode the inner XML.
        /// </summary>
        private Encoding _encoding;

        /// <summary>
        /// Constructs the parser and assigns a valid stream to read from.
        /// </summary>
        /// <param name="stream">A readable stream.</param>
        /// <param name="stLocation">last origin of stream.</param>
        /// <exception cref="ArgumentNullException">Thrown in case of <paramref name="stream"/> equals <c>null</c> or <paramref name="stLocation"/> equals <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Thrown in case of <paramref name="stream"/> is not readable.</exception>
        public Html5ControlParser(System.IO.Stream stream, string stLocation, bool bImportTextList)
        {
            if (stream == null) { throw new ArgumentNullException("stream"); }
            if (!stream.CanRead) { throw new ArgumentException("Readable Stream required"); }
            if (stLocation == null) { throw new ArgumentNullException("stLocation"); }

            this._str = stream;
            this._stLocation = stLocation;
            this._bImportTextList = bImportTextList;
            // The helper keeps this parser so it can read the current _reader position at the
            // moment an error is built.
            this._exceptionHelper = new ExceptionHelper(this);
        }

        /// <summary>
        /// Parses an XML file with Html5Control definitions and returns the created <see cref="Html5ControlDataModel"/> instance.
        /// </summary>
        /// <param name="stPath">The path to the Html5Control definition.</param>
        /// <returns>In case of success an initialized Html5ControlDataModel, in case of failure an exception is throw.</returns>
        public static Html5ControlDataModel ParseFileToDataModel(string stPath)
        {
            return ParseFileToDataModel(stPath, true);
        }

        /// <summary>
        /// Parses an XML file with Html5Control definitions and returns the created <see cref="Html5ControlDataModel"/> instance.
        /// </summary>
        /// <param name="stPath">The path to the Html5Control definition.</param>
        /// <param name="bImportTextList">true to import corresponding TextList, otherwise false.</param>
        /// <returns>In case of success an initialized Html5ControlDataModel, in case of failure an exception is throw.</returns>
        public static Html5ControlDataModel ParseFileToDataModel(string stPath, bool bImportTextList)
        {
            if (stPath == null) { throw new ArgumentNullException("stPath"); }

            // The using block disposes the file stream after parsing, whether parsing succeeds or
            // throws.
            using (var str = AuthFile.OpenRead(stPath))
            {
                // The directory, not the file path, becomes the location: for
                // Controls/Gauge/Gauge.xml, text list files are looked up in Controls/Gauge.
                var parser = new Html5ControlParser(str, Path.GetDirectoryName(stPath), bImportTextList);

                return parser.ParseHtml5ControlDataModel();
            }
        }

        /// <summary>
        /// Parses the provided XML and returns the created <see cref="Html5ControlDataModel"/> instance.
        /// </summary>
        /// <returns>In case of success an initialized Html5ControlDataModel, in case of failure an exception is throw.</returns>
        public Html5ControlDataModel ParseHtml5ControlDataModel()
        {
            var sink = new Html5ControlDataModelParseSink();
            this.ParseHelp(sink);

            // The import runs after parsing because it reads the text list name and file from the
            // finished model and fills that model's localization table.
            if (_bImportTextList)
            {
                var parser = new LocalizationParser(this._stLocation);
                parser.ImportTextList(sink.Result);
            }

            Debug.Assert(sink.Result != null, "sink.Result != null");
            return sink.Result;
        }

        private void ParseHelp(IHtml5ControlParseSink sink)
        {
            Debug.Assert(_str != null, "_str != null");
            Debug.Assert(sink != null, "sink != null");

            try
            {
                // Comments are kept because the sink asks for them, and whitespace-only nodes are
                // dropped so each Read lands on markup or text.
                var readerSettings = new XmlReaderSettings
                    {
                        IgnoreComments = !sink.IncludeComments,
                        IgnoreWhitespace = true,
                    };
                _reader = XmlReader.Create(_str, readerSettings);

                // Scans only up to the first element; an XML declaration comes before it.
                while (_reader.Read())
                {
                    if (_reader.NodeType == XmlNodeType.XmlDeclaration && sink.IncludeEncoding)
                    {
                        // An unknown encoding name makes Encoding.GetEncoding throw
                        // ArgumentException. That exception is swallowed, so parsing continues
                        // with _encoding unchanged and UTF-8 used later.
                        try
                        {
                            string stEncoding = _reader.GetAttribute("encoding");
                            if (stEncoding != null)
                            {
                                _encoding = Encoding.GetEncoding(stEncoding);
                                sink.SetEncoding(_encoding);
                            }
                        }
                        catch (ArgumentException) { }
                    }
                    else if (_reader.NodeType == XmlNodeType.Element)
                    {
                        // The first element must be the Html5Control root; anything else fails
                        // with the reader's line and position appended.
                        if (_reader.Name != "Html5Control")
                        {
                            throw _exceptionHelper.CreateException();
                        }
                        ParseRootElement(sink);
                        // Returning here skips the throw below, while the finally block still
                        // closes the reader.
                        return;

                    }
                }
            }
            finally
            {
                // Closing the reader does not close _str, and nulling it ends the window in which
                // ExceptionHelper can report positions.
                if (_reader != null)
                {
                    _reader.Close();
                }

                _reader = null;
            }

            // Reached when reading ends without meeting any element.
            throw new InvalidHtml5ControlDefinitionException(Strings.InvalidHtml5ControlDefinition);
        }

        /// <summary>
        /// Reads every remaining node of the document and acts only on non-empty General and
        /// ControlProperties elements. General must precede ControlProperties, and each General
        /// hands the sink a new model. A document without a non-empty General fails at the end.
        /// </summary>
        private void ParseRootElement(IHtml5ControlParseSink sink)
        {
            Debug.Assert(_reader != null, "_reader != null");
            Debug.Assert(sink != null, "sink != null");

            bool bHaveGeneralElem = false;
            IHtml5ControlGeneralInformation2 ident = null;

            while (_reader.Read())
            {
                if (_reader.NodeType == XmlNodeType.Element && !_reader.IsEmptyElement)
                {
                    if (_reader.Name == "General")
                    {
                        // ParseGeneral consumes nodes up to the General end tag, so this loop
                        // resumes after it.
                        ParseGeneral(out ident);
                        Debug.Assert(ident != null, "ident != null");

                        sink.SetGeneralInformation(ident);
                        bHaveGeneralElem = true;
                    }
                    else if (_reader.Name == "ControlProperties")
                    {
                        // The sink needs a model from General before it can store control
                        // properties, so this order is enforced.
                        if (!bHaveGeneralElem)
                        {
                            throw _exceptionHelper.CreateException();
                        }

                        ParseControlProperties(sink);
                    }
                }
            }

            // An empty or absent General element leaves ident null.
            if(ident == null)
                    throw new InvalidHtml5ControlDefinitionException(Strings.InvalidHtml5ControlDefinition);
        }

        /// <summary>
        /// Takes the inner markup of ControlProperties as text, re-encodes it into a memory stream
        /// and loads it with the XML archive reader. The loaded object goes to the sink as the
        /// hierarchical properties.
        /// </summary>
        private void ParseControlProperties(IHtml5ControlParseSink sink)
        {
            Debug.Assert(_reader != null, "_reader != null");
            Debug.Assert(_reader.Name == "ControlProperties", "_reader.Name == XmlNames.ControlProperties");

            var stXml = string.Empty;

            if (_reader.NodeType == XmlNodeType.Element && !_reader.IsEmptyElement)
            {
                // ReadInnerXml returns the children as one string and moves the reader past the
                // ControlProperties end tag onto the following node.
                stXml = _reader.ReadInnerXml();

                var stream = new ChunkedMemoryStream();
                // If no encoding was declared, _encoding is still null and UTF-8, the XML default,
                // is used.
                var buffer = (this._encoding ?? Encoding.UTF8).GetBytes(stXml.ToCharArray());

                stream.Write(buffer, 0, buffer.Count());
                // Rewinds so the archive reader starts at the first byte just written.
                stream.Position = 0;

                var reader = ObjectHelper.CreateXmlArchiveReader();
                reader.Initialize(stream);
                IArchivable iResult = reader.Load();

                // The as cast passes null when the loaded object is not IHierarchicalProperties.
                sink.SetHierarchicalProperties(iResult as IHierarchicalProperties);
            }

            // After ReadInnerXml the reader is expected on the root end tag, meaning
            // ControlProperties is expected to be the last child of Html5Control.
            Debug.Assert(_reader.Name == "Html5Control", "_reader.Name == XmlNames.RootElem");
            Debug.Assert(_reader.NodeType == XmlNodeType.EndElement, "_reader.NodeType == XmlNodeType.EndElement");
        }

        /// <summary>
        /// True when the reader sits on the end tag named stEndElem; the General read loop stops on
        /// it.
        /// </summary>
        private bool HaveToBreakReadLoop(string stEndElem)
        {
            return _reader.NodeType == XmlNodeType.EndElement && _reader.Name == stEndElem;
        }

        private void ParseGeneral(out IHtml5ControlGeneralInformation2 ident)
        {
            Debug.Assert(_reader != null, "_reader != null");
            Debug.Assert(_reader.Name == "General", "_reader.Name == XmlNames.General");

            Html5ControlUniqueIdentifier uniqueIdentifier;
            string stDescription, stImage, stControlText;
            List<string> additionalFiles;
            ToolboxCategoryItems toolboxCategory;
            string stDisplayName;

            // ParseGeneralContent builds the Html5ControlUniqueIdentifier, whose constructor
            // throws ArgumentException when Name, Company or Version is missing or empty.
            ParseGeneralContent(out uniqueIdentifier, out stDescription, out stImage, out stControlText, out additionalFiles, out toolboxCategory, out stDisplayName);

            var checker = new Html5ControlDataModelChecker();
            // Validation runs on a temporary model built from the parsed values, and the display
            // name is not part of it.
            checker.Validate(new Html5ControlDataModel(uniqueIdentifier, stDescription, stImage, stControlText, additionalFiles, toolboxCategory));

            // The general information, now including the display name, is built only after
            // validation has passed.
            ident = new Html5ControlGeneralInformation(uniqueIdentifier, stDescription, stImage, stControlText, additionalFiles, toolboxCategory, stDisplayName);

            Debug.Assert(_reader.Name == "General", "_reader.Name == XmlNames.General");
            Debug.Assert(_reader.NodeType == XmlNodeType.EndElement, "_reader.NodeType == XmlNodeType.EndElement");
        }

        private void ParseGeneralContent(out Html5ControlUniqueIdentifier uniqueIdentifier, out string stDescription, out string stImage, out string stControlText, out List<string> additionalFiles, out ToolboxCategoryItems toolboxCategory, out string stDisplayName)
        {
            // Reads the children of General until its end tag. Only non-empty elements are read,
            // so <Image/> leaves the value null. A repeated element overwrites the earlier value,
            // except File, whose values accumulate in order, and unknown names are ignored.
            var stName = default (string);
            var stCompany = default(string);
            var stVersion = default(string);

            toolboxCategory = new ToolboxCategoryItems();
            stDisplayName = default(string);
            stDescription = default (string);
            stImage = default(string);
            stControlText = default(string);
            additionalFiles = new List<string>();

            while (_reader.Read())
            {
                // Checked before the element test so the loop stops exactly on the General end
                // tag, where ParseGeneral expects the reader.
                if (HaveToBreakReadLoop("General"))
                {
                    break;
                }

                if (_reader.NodeType == XmlNodeType.Element && !_reader.IsEmptyElement)
                {
                    switch (_reader.Name)
                    {
                        case "Name":
                            stName = ReadCurrentString();
                            break;
                        case "DisplayName":
                            stDisplayName = ReadCurrentString();
                            break;
                        case "Company":
                            stCompany = ReadCurrentString();
                            break;
                        case "Description":
                            stDescription = ReadCurrentString();
                            break;
                        case "Version":
                            stVersion = ReadCurrentString();
                            break;
                        case "Image":
                            stImage = ReadCurrentString();
                            break;
                        case "ControlText":
                            stControlText = ReadCurrentString();
                            break;
                        case "File":
                            additionalFiles.Add(ReadCurrentString());
                            break;
                        case "Category":
                            // Category sets the selected item on the fresh ToolboxCategoryItems
                            // created above.
                            toolboxCategory.SelectedItem = ReadCurrentString();
                            break;
                    }
                }
            }

            // Without a DisplayName element the display name falls back to Name, so
            // <Name>Gauge</Name> alone gives display name Gauge.
            if (stDisplayName == null)
                stDisplayName = stName;

            uniqueIdentifier = new Html5ControlUniqueIdentifier(stName, stCompany, stVersion);
        }

        /// <summary>
        /// Moves one node into the current element and returns that node's Value. For
        /// &lt;Version&gt;1.0&lt;/Version&gt; it returns "1.0" and leaves the reader on the text
        /// node, so the caller's next Read reaches the Version end tag.
        /// </summary>
        private string ReadCurrentString()
        {
            Debug.Assert(_reader.NodeType ==  XmlNodeType.Element, "_reader.NodeType == XmlNodeType.Element");

            var bValidRead = _reader.Read();
            Debug.Assert(bValidRead, "bValidRead");

            return _reader.Value;
        }

        /// <summary>
        /// Builds InvalidHtml5ControlDefinitionException with the parser's current reader position
        /// appended when available. It must be called while _reader is still set, since ParseHelp
        /// nulls it in its finally block.
        /// </summary>
        private class ExceptionHelper
        {
            private readonly Html5ControlParser _p;

            internal ExceptionHelper(Html5ControlParser p)
            {
                Debug.Assert(p != null, "p != null");
                this._p = p;
            }

            internal Exception CreateException()
            {
                return CreateException(Strings.InvalidHtml5ControlDefinition);
            }

            internal Exception CreateException(string stMsg)
            {
                return CreateException(stMsg, null);
            }

            private Exception CreateException(string stMsg, Exception ex)
            {
                // Position text is added only when the reader implements IXmlLineInfo and has line
                // data; otherwise the plain message is used.
                var info = this._p._reader as IXmlLineInfo;
                if (info != null && info.HasLineInfo())
                {
                    stMsg += " " + string.Format(Strings.PositionInfo, info.LineNumber, info.LinePosition);
                }

                return ex == null
                           ? new InvalidHtml5ControlDefinitionException(stMsg)
                           : new InvalidHtml5ControlDefinitionException(stMsg, ex);
            }
        }

        /// <summary>
        /// Imports a control's text list into the project and mirrors its contents into the model's
        /// localization table.
        /// </summary>
        private class LocalizationParser
        {
            private readonly string _location;

            internal LocalizationParser(string location)
            {
                this._location = location;
            }

            internal void ImportTextList(Html5ControlDataModel dataModel)
            {
                var stTextList = dataModel.ControlTextlist;
                var project = ObjectHelper.CreateProjectIfNecessary();
                var textListGuid = ObjectHelper.GetTextListGuid(project, stTextList, true);
                // Guid.Empty skips the import entirely.
                if (textListGuid != Guid.Empty)
                {
                    // The text list file name from the model is resolved relative to the
                    // definition's directory.
                    ObjectHelper.ImportTextList(System.IO.Path.Combine(_location, dataModel.ControlTextlistFile), project.Handle, textListGuid);

                    APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, textListGuid); //materialize! If object is not loaded yet, Object property returns null.
                    var textList = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, textListGuid).Object as ITextListObject;
                    if (textList != null)
                    {
                        var localizationTable = dataModel.Localization;
                        LoadLocalizationTableFromTextList(localizationTable, textList);
                    }
                }
            }

            /// <summary>
            /// Each text list language column either becomes a new localization language or is
            /// merged into an existing one matched by name. Rows with a null or empty ID are
            /// skipped. For example, languages [en, de] and a row with ID Title and texts Hello and
            /// Hallo add Title to en as Hello and to de as Hallo.
            /// </summary>
            private void LoadLocalizationTableFromTextList(LocalizationTable localizationTable, ITextListObject textListObject)
            {
                var tlobjLanguages = textListObject.Languages;

                for (int i = 0; i < tlobjLanguages.Count; i++)
                {
                    var language = tlobjLanguages[i].ToString();
                    var langColumnIdx = i;
                    // Names are compared with ordinal, case-sensitive string equality, so an
                    // existing language is reused instead of added twice.
                    var localizationLanguage = Fun.Find(new Fun1<LocalizationLanguage, bool>(langInList => langInList.Language == language), localizationTable.GetAllLanguages());

                    if (localizationLanguage == null)
                    {
                        localizationLanguage = localizationTable.AddLanguage(language);
                    }

                    // A null result from AddLanguage skips this language column.
                    if (localizationLanguage != null)
                    {
                        for (int j = 0; j < textListObject.Count; j++)
                        {
                            var textListRow = textListObject.GetTextListRowAt(j);
                            // Column index i selects this language's text within every row.
                            var lineText = textListRow.LanguageTexts[langColumnIdx].ToString();
                            var identifier = textListRow.ID;

                            if (!string.IsNullOrEmpty(identifier))
                            {
                                localizationLanguage.AddText(identifier, lineText);
                            }
                        }
                    }
                }
            }
        }
    }
}
