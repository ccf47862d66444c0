using System;
using System.IO;
using System.Drawing;
using System.Xml;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>
    /// Serializes an instance of <see cref="StyleDataModel"/>
    /// </summary>
    public class StyleSerializer
    {
        #region construction
        /// <summary>
        /// Creates a new serializer.
        /// </summary>
        /// <param name="model">model to serialize to xml</param>
        /// <param name="encoding">encoding of file (UTF-8 or UTF-16); other values will result in error output</param>
        public StyleSerializer(StyleDataModel model, System.Text.Encoding encoding)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            _model = model;
            // A null encoding leaves XmlWriterSettings at its default, which is UTF-8.
            _encoding = encoding;
        }

        /// <summary>
        /// Creates a new serializer writing XML files in UTF-8 encoding.
        /// </summary>
        /// <param name="model">model to serialize to xml</param>
        public StyleSerializer(StyleDataModel model)
            : this(model, null)
        {
        }
        #endregion

        #region public functions
        /// <summary>
        /// Saves the visualization style model to the given file.
        /// </summary>
        /// <param name="stPath">path of save file location</param>
        public void Save(string stPath)
        {
            // FileMode.Create overwrites an existing file. The using block disposes the stream,
            // which closing the XmlWriter leaves open.
            using (FileStream stream = new PELTELOR.ElreVia.Utilities.AuthFileStream(stPath, FileMode.Create, FileAccess.Write))
            {
                Save(stream);
            }
        }

        /// <summary>
        /// Saves the visualization style model to the stream
        /// </summary>
        /// <param name="stream">stream where the input is written</param>
        public void Save(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "\t";
            if (_encoding != null)
            {
                settings.Encoding = _encoding;
            }

            XmlWriter writer = XmlWriter.Create(stream, settings);

            // General is written before StyleDefinition, so the base style name, partial flag,
            // strings and style info precede all entries.
            writer.WriteStartDocument();
            writer.WriteStartElement("VisualizationStyle");
            WriteGeneralInformation(writer);
            WriteStyleDefinition(writer);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Close flushes the writer's buffer into the stream; without it the end of the
            // document may be missing. The stream itself stays open because CloseOutput is left at
            // false.
            writer.Close();
        }
        #endregion

        #region helpers

        /// <summary>
        /// Writes styles definition section with the visualization style categories (Colors, Images, Values, Fonts) to the xml.
        /// </summary>
        private void WriteStyleDefinition(XmlWriter writer)
        {
            writer.WriteStartElement("StyleDefinition");
            // Categories are written in this fixed order, and each category element is written
            // even when it has no entries.
            WriteFonts(writer);
            WriteColors(writer);
            WriteImages(writer);
            WriteAdditionalStyles(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Delegate for content serializer.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="entry"></param>
        private delegate void WriteStyleEntryContentDelegate(XmlWriter writer, StyleDataEntry entry);

        /// <summary>
        /// Helper for a single type filter
        /// </summary>
        private void WriteStyleEntriesHelp(
            XmlWriter writer,
            string stCategoryTag,
            string stEntryTag,
            VisualizationStyleEntryType typeFilter,
            WriteStyleEntryContentDelegate contentWriter)
        {
            // Wraps the single type in a one-element array for the general overload.
            WriteStyleEntriesHelp(writer, stCategoryTag, stEntryTag, new VisualizationStyleEntryType[] { typeFilter }, contentWriter);
        }

        /// <summary>
        /// Generic Helper method for serializing a specific style entry group. 
        /// </summary>
        /// <param name="writer">xml writer</param>
        /// <param name="stCategoryTag">name of category XML tag</param>
        /// <param name="stEntryTag">XML tag of style entry</param>
        /// <param name="typesFilter">filter for entry type (e.g. only serialize color entries)</param>
        /// <param name="contentWriter">delegate method serializing the values to XML</param>
        private void WriteStyleEntriesHelp(
                              XmlWriter writer, 
                              string stCategoryTag,
                              string stEntryTag, 
                              VisualizationStyleEntryType[] typesFilter,
                              WriteStyleEntryContentDelegate contentWriter)
        {
            //write category tag
            writer.WriteStartElement(stCategoryTag);

            // Inherited entries are skipped below, so a category whose entries all come from the
            // base style is written as an empty element.
            foreach (var entry in FilterEntriesByType(typesFilter))
            {
                //Only write entry of model if not inherited from base
                if (!entry.FromBaseStyle)
                {
                   //write entry tag
                    WriteCommentIf(writer, entry.Comment);
                    // The comment was written just before this element as a sibling node, not
                    // inside it, so it precedes the entry it belongs to.
                    writer.WriteStartElement(stEntryTag);

                    //write name attribute
                    writer.WriteAttributeString("name", entry.Name);

                    // The attributes attribute is omitted for an empty string. Attributes is never
                    // null because its setter replaces null.
                    if (!string.IsNullOrEmpty(entry.Attributes))
                    {
                        writer.WriteAttributeString("attributes", entry.Attributes);
                    }

                    //call delegate to serialize value
                    contentWriter(writer, entry);
                    // The content delegate runs after the name and attributes and before this end
                    // tag. A delegate may still add attributes, as long as it writes them before
                    // any text.
                    writer.WriteEndElement();
                }   
            }

            //write category tag end
            writer.WriteEndElement();
        }

        /// <summary>
        /// Helper method for serializing images.
        /// </summary>
        /// <param name="writer">xml file writer</param>
        /// <param name="entry">style entry</param>
        private void WriteImageContentHelp(XmlWriter writer, StyleDataEntry entry)
        {
            VisualizationStyleImage image = entry.Value as VisualizationStyleImage;
 
            string stImagePath;

            // When a relative path is set, it is written in preference to the full image file
            // path.
            if (image != null && image.RelativePath != null)
            {
                stImagePath = image.RelativePath;
            }            
            else
            {
                stImagePath = image.ImageFilePath;
            }
            writer.WriteString(stImagePath);         
        }

        /// <summary>
        /// Write images to styles xml file.
        /// </summary>
        /// <param name="writer">xml file writer</param>       
        private void WriteImages(XmlWriter writer)
        {
            WriteStyleEntriesHelp(writer, "Images", "Image", VisualizationStyleEntryType.Image,
                    WriteImageContentHelp);
        }

        /// <summary>
        /// Helper method for serializing colors.
        /// </summary>
        /// <param name="writer">xml file writer</param>
        /// <param name="entry">style entry</param>
        private void WriteColorContentHelp(XmlWriter writer, StyleDataEntry entry)
        {
            Color value = (Color)entry.Value;
            // Each channel becomes two uppercase hex digits, alpha first: Color.FromArgb(255, 0,
            // 128, 255) gives 0xFF0080FF.
            string stValue = String.Format("0x{0:X2}{1:X2}{2:X2}{3:X2}", value.A, value.R, value.G, value.B); 
            writer.WriteString(stValue);     
        }

        /// <summary>
        /// Write colors to styles xml file.
        /// </summary>
        /// <param name="writer">xml file writer</param>        
        private void WriteColors(XmlWriter writer)
        {
            WriteStyleEntriesHelp(writer, "Colors", "Color", VisualizationStyleEntryType.Color,
                    WriteColorContentHelp);
        }

        /// <summary>
        /// Helper method for serializing additional style values.
        /// </summary>
        /// <param name="writer">xml file writer</param>
        /// <param name="entry">style entry</param>
        private void WriteAdditionylStylesContentHelp(XmlWriter writer, StyleDataEntry entry)
        {
            // The type attribute must be written before the text, because XmlWriter refuses
            // attributes once element content has started.
            writer.WriteAttributeString("type", Utilities.TypeToString(entry.Type));
            // Integer, Float and String values are all held as strings, so the value is written
            // unchanged.
            writer.WriteString((string)entry.Value);
        }

        /// <summary>
        /// Write value(s) to styles xml file.
        /// </summary>
        /// <param name="writer">xml file writer</param>        
        private void WriteAdditionalStyles(XmlWriter writer)
        {
            WriteStyleEntriesHelp(writer, "AdditionalStyles", "Value",
                                                                          new VisualizationStyleEntryType[] 
                                                                          {
                                                                              VisualizationStyleEntryType.Integer, 
                                                                              VisualizationStyleEntryType.Float,
                                                                              VisualizationStyleEntryType.String
                                                                          }, WriteAdditionylStylesContentHelp);
        }

        /// <summary>
        /// Helper method for serializing fonts.
        /// </summary>
        /// <param name="writer">xml file writer</param>
        /// <param name="entry">style entry</param>
        private void WriteFontContentHelp(XmlWriter writer, StyleDataEntry entry)
        {
            IVisualizationStyleFont fontValue = (IVisualizationStyleFont) entry.Value;
            writer.WriteElementString("FontName", fontValue.Name);
            // If Size is a fractional number, ToString() formats it with the current culture, so
            // the decimal separator depends on the machine writing the file.
            writer.WriteElementString("FontSize", fontValue.Size.ToString());

            // Regular is never written, so a missing FontStyle element stands for a regular font.
            if (fontValue.Style != System.Drawing.FontStyle.Regular)
            {
                writer.WriteElementString("FontStyle", Utilities.FontStyleToString(fontValue.Style));
            }
        }

        /// <summary>
        /// Write fonts to styles xml file.
        /// </summary>
        /// <param name="writer">xml file writer</param>
        private void WriteFonts(XmlWriter writer)
        {
            WriteStyleEntriesHelp(writer, "Fonts", "Font", VisualizationStyleEntryType.Font,
                    WriteFontContentHelp);
        }  
        
        /// <summary>
        /// Writes given comment to xml file if existing
        /// </summary>
        /// <param name="writer">XmlWriter instance to write style file</param>
        /// <param name="stOptComment">comment string, safe to be null or empty</param>
        private void WriteCommentIf(XmlWriter writer, string stOptComment)
        {
            if (!string.IsNullOrEmpty(stOptComment))
            {
                writer.WriteComment(stOptComment);
            }
        }

        private IEnumerable<StyleDataEntry> FilterEntriesByType(VisualizationStyleEntryType[] visualizationStyleEntryTypes)
        {
            return Utilities.FilterEntriesByTypes(_model.Entries, visualizationStyleEntryTypes);
        }

        /// <summary>
        /// Writes the general general information section.
        /// </summary>
        private void WriteGeneralInformation(XmlWriter writer)
        {
            writer.WriteStartElement("General");
            //optional attribute
            if (_model.Partial)
            {
                // partialOnly is written only when true; its absence means a complete style.
                writer.WriteAttributeString("partialOnly", "true");
            }

            //optional attribute
            if (!string.IsNullOrEmpty(_model.BaseDisplayName))
            {
                // baseStyle is omitted when the base name is null or empty.
                writer.WriteAttributeString("baseStyle", _model.BaseDisplayName);
            }

            // Strings are written before StyleInfo inside General.
            WriteStringSection(writer);
            WriteStyleInfo(writer);
            writer.WriteEndElement();
        }       

        /// <summary>
        /// Writes all strings data of model as xml.
        /// </summary>
        private void WriteStringSection(XmlWriter writer)
        {
            writer.WriteStartElement("Strings");
            // Every language gets a Language element, even one whose texts are all empty.
            foreach (var language in _model.Localization.GetAllLanguages())
            {
                WriteLanguageSection(writer, language);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes language data of model.
        /// </summary>
        private static void WriteLanguageSection(XmlWriter writer, PELTELOR.ElreVia.VisualToolsUtilities.Localization.LocalizationLanguage language)
        {
            writer.WriteStartElement("Language");  
            writer.WriteAttributeString("lang", language.Language);

            foreach (var identifier in language.GetAllTextEntries())
            {
                //Only write text entries which are not empty...
                if (!identifier.Value.Empty)
                {
                    //Write single text entry
                    writer.WriteStartElement("String");
                    writer.WriteAttributeString("identifier", identifier.Key);
                    writer.WriteString(identifier.Value.Text);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();          
        }

        /// <summary>
        /// Write style info of model.
        /// </summary>
        /// <param name="writer"></param>
        private void WriteStyleInfo(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("StyleInfo");
            writer.WriteElementString("Name", _model.Name);
            writer.WriteElementString("Company", _model.Company);
            writer.WriteElementString("Version", _model.VersionString);
            writer.WriteEndElement();
        }
        #endregion

        #region data fields
        private StyleDataModel _model;
        private System.Text.Encoding _encoding;
        #endregion
    }
}
