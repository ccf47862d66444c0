/*
 * Reads an XML firmware description completely in the constructor and serves the ILfwFileElements
 * members from what it collected. The text of eight known element names is copied into a
 * dictionary, and the attributes of each Firmware element become one LfwXmlFirmwareEntry. The
 * properties then read that dictionary or return fixed values. If the file cannot be opened or
 * parsed, the constructor returns early, and the properties return the seeded empty strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using System.Xml.Schema;

namespace Lanrovel.Implementations.Firmware
{
    /// <summary>
    /// Holds the number, tag and name attributes of one Firmware element; any attribute that is
    /// missing leaves its field at 0 or null.
    /// </summary>
    public class LfwXmlFirmwareEntry
    {
        /// <summary>
        /// This field stays 0 when "number" is absent, and is also 0 when its value is not numeric,
        /// because TryParse writes 0 on failure.
        /// </summary>
        internal int index;
        internal string tag;
        internal string fileName;
    }

    public class LfwXmlFile : ILfwFileElements, IDisposable
    {
        private readonly XmlDocument xml;
        private readonly FileStream fs;
        /// <summary>
        /// Seeded with eight keys, so the property getters can index the dictionary without a
        /// missing-key exception; only these keys are ever filled.
        /// </summary>
        private readonly Dictionary<string, string> LfwXmlContentManagement = new Dictionary<string, string>();
        private readonly List<LfwXmlFirmwareEntry> lfwXmlFirmwareEntries = new List<LfwXmlFirmwareEntry>();

        public LfwXmlFile(string file)
        {
            this.LfwFileInfo = new FileInfo(file);

            // These keys are compared with the element names in the scan below using the default
            // ordinal, case-sensitive string comparer.
            LfwXmlContentManagement.Add("Device", string.Empty);
            LfwXmlContentManagement.Add("ProductType", string.Empty);
            LfwXmlContentManagement.Add("Version", string.Empty);
            LfwXmlContentManagement.Add("BuildNo", string.Empty);
            LfwXmlContentManagement.Add("Company", string.Empty);
            LfwXmlContentManagement.Add("Department", string.Empty);
            LfwXmlContentManagement.Add("Comment", string.Empty);
            LfwXmlContentManagement.Add("BuildDate", string.Empty);

            // If opening fails, fs and xml both stay null; ProcessLfw then sees a null xml.
            try
            {
                fs = File.Open(file, FileMode.Open, FileAccess.Read);
            }
            catch (Exception )
            {
               fs?.Close();
               return;
            }

            xml = new XmlDocument();
            // A null resolver keeps the load from fetching external DTDs or entities.
            xml.XmlResolver = null;
            try
            {
                xml.Load(fs);
            }
            catch (Exception)
            {
                fs?.Close();
                return;
            }
            XmlElement root = xml.DocumentElement;

            if (root == null)
            {
                fs?.Close();
                return;
            }
            
            if (string.Compare(root.Name, "LfwFile", StringComparison.OrdinalIgnoreCase) != 0)
            {
                string fileVersion = root.GetAttribute("FileVersion");
                string configType = root.GetAttribute("ConfigType");
            }
 
            // This walks every element in document order. If a known name occurs more than once,
            // the last occurrence wins. InnerText joins the text of all descendants.
            foreach (XmlNode element in xml.GetElementsByTagName("*"))
            {
                if (LfwXmlContentManagement.ContainsKey(element.Name))
                {
                    LfwXmlContentManagement[element.Name] = element.InnerText;
                }
            }

            // Firmware elements are found at any depth; elements without attributes are skipped,
            // and attribute names other than number, tag and name are ignored.
            XmlNodeList firmwareElements = xml.GetElementsByTagName("Firmware");
            if (firmwareElements.Count > 0)
            {
                foreach (XmlNode firmwareElement in firmwareElements)
                {
                    if (firmwareElement != null)
                    {
                        if (firmwareElement.Attributes?.Count > 0)
                        {
                            LfwXmlFirmwareEntry xmlFirmwareEntry = new LfwXmlFirmwareEntry();

                            foreach (XmlAttribute attribute in firmwareElement.Attributes)
                            {
                                switch (attribute.Name)
                                {
                                    case "number":
                                        int.TryParse(attribute.Value, out xmlFirmwareEntry.index);
                                        break;
                                    case "tag":
                                        xmlFirmwareEntry.tag = attribute.Value;
                                        break;
                                    case "name":
                                        xmlFirmwareEntry.fileName = attribute.Value;
                                        break;
                                }
                            }
                            lfwXmlFirmwareEntries.Add(xmlFirmwareEntry);
                        }
                    }
                }
            }

            // The whole document is in memory by now, so the file does not need to stay open.
            fs?.Close();
        }
        


        public bool ProcessLfw()
        {
            if (xml is null)
            {
                return false;
            }

            return false; 
        }

        public FileInfo LfwFileInfo { get; }


        /// <summary>
        /// These values have no XML source and are constants; Ekz and Variant both return the
        /// ProductType text.
        /// </summary>
        public long LengthExBinFile => 0;
        public string Ekz => LfwXmlContentManagement["ProductType"];
        public string FwVersion => LfwXmlContentManagement["Version"];
        public string Model => "IS";
        public string Variant => LfwXmlContentManagement["ProductType"];
        public int MainVersionFromLfwHeader => 1;
        public int BuildNumber
        {
            get
            {
                // For example, "123" gives 123, while empty or non-numeric text gives -1.
                if (int.TryParse(LfwXmlContentManagement["BuildNo"], out int result))
                {
                    return result;
                }

                return -1;
            }
        }
        /// <summary>
        /// The Company and Department texts fill the author name and surname slots.
        /// </summary>
        public string AuthorName => LfwXmlContentManagement["Company"];
        public string AuthorSurName => LfwXmlContentManagement["Department"];
        public string BuildDate => LfwXmlContentManagement["BuildDate"];
        public uint HeaderSize => 0;
        public string VariantExtended => Variant;
        public string FullVersion => LfwXmlContentManagement["Version"];
        public string CommentExtended => LfwXmlContentManagement["Comment"];
        public TargetType TargetSystem => TargetType.LXm_Motion;
        /// <summary>
        /// Returns the internal list itself, so changes a caller makes to it are visible here.
        /// </summary>
        public List<LfwXmlFirmwareEntry> FileList => lfwXmlFirmwareEntries;
        /// <summary>
        /// Closes the stream if one was opened; the constructor normally closed it already.
        /// </summary>
        public void Dispose()
        {
            fs?.Close();
        }
    }
}
