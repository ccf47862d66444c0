/*
 * Reads and edits the system bus configuration XML, whose location comes from a registry folder
 * and, as a fallback, from an INI file in that folder. OpenConfig must succeed first, because it
 * loads the document into xmlDoc and every other public method works on that in-memory copy. The
 * setters change one child element of a Hardware entry, and ReOpenConfig then writes the document
 * back to the file and reloads it. The getters rebuild a table of the Hardware entries on each
 * call, so they reflect the current document and return 0 or -1 when nothing is loaded.
 */
using Lanrovel.Engineering;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// Values parsed from one Hardware element; any field whose element is absent or not an integer
    /// keeps false or 0.
    /// </summary>
    class HardwareConfig
    {
        public bool Active { get; set; }

        public bool Default { get; set; }

        public int HardwareType { get; set; }

        public int Baudrate { get; set; }

        public int ParameterChannel { get; set; }
    }

    class SystembusConfigFileAccess
    {
        private const string SystembusConfigIni = "systembuskonfigurator.ini";

        private XmlDocument xmlDoc;

        /// <summary>
        /// Returns the full path of the configuration XML, or an empty string when the registry
        /// value is missing or neither candidate file exists. The file systembusconfig.xml directly
        /// in the registry folder wins, and the INI file is read for another file name only when
        /// that file is absent.
        /// </summary>
        static private string GetSystembusConfigFileName()
        {
            var inipath = RegistryReader.GetValueFromLocalMachine(@"SOFTWARE\Lanrovel\Systembus\Configuration", "InIPath", true) as string;

            if (string.IsNullOrEmpty(inipath))
            {
                return string.Empty;
            }

            // XML Konfig direkt am Standard Ort?
            var sbcfile = Path.Combine(inipath as string, "systembusconfig.xml");
            if (string.IsNullOrEmpty(sbcfile))
            {
                return string.Empty;
            }
            FileInfo xmlfile = new FileInfo(sbcfile);
            if (xmlfile.Exists)
            {
                return xmlfile.FullName;
            }

            // Erst am Standard Ort Ini-Datei öffnen (siehe T90160-1)
            InIFile sbcon = new InIFile(Path.Combine(inipath as string, SystembusConfigIni));
            // The name read from the INI file is passed to FileInfo unchanged, so a relative entry
            // resolves against the current working directory, not the INI folder.
            sbcfile = sbcon.InIReadValueTrimmed("XMLConfig", "Configfilename", "");
            if (string.IsNullOrEmpty(sbcfile))
            {
                return string.Empty;
            }

            xmlfile = new FileInfo(sbcfile);
            if (xmlfile.Exists)
            {
                return xmlfile.FullName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Resolves the file name again, saves the edited document over that file and loads a fresh
        /// XmlDocument from it. Returns false without saving when no file name is found; only the
        /// reload is guarded, so an exception from Save reaches the setter's caller.
        /// </summary>
        private bool ReOpenConfig()
        {
            string sbcfile = GetSystembusConfigFileName();
            if (string.IsNullOrEmpty(sbcfile))
            {
                return false;
            }

            xmlDoc.Save(sbcfile);
            xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(sbcfile);
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// xmlDoc is replaced only once a file name is found. If the load then fails, xmlDoc is
        /// left as a new, empty document, so the getters see no hardware and the setters return
        /// false.
        /// </summary>
        public bool OpenConfig()
        {
            string sbcfile = GetSystembusConfigFileName();
            if (string.IsNullOrEmpty(sbcfile))
            {
                return false;
            }

            this.xmlDoc = new XmlDocument();
            try 
            { 
                this.xmlDoc.Load(sbcfile); 
            } 
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// index selects among all elements named exactly Hardware below the root, in document
        /// order as returned by GetElementsByTagName, whereas the getters count only Hardware
        /// children of Configuration elements. The BaudRate child is matched case-insensitively,
        /// and the method returns true once the first match is set and written back; it returns
        /// false when there is no BaudRate child or no document is loaded.
        /// </summary>
        public bool SetBaudrateByHardwareIndex(int index, int baud)
        {
            if (xmlDoc != null && xmlDoc.DocumentElement != null)
            {
                XmlNode child;
                XmlNodeList nodeList = this.xmlDoc.DocumentElement.GetElementsByTagName("Hardware");

                XmlNodeList childList = nodeList[index].ChildNodes;
                for (int i = 0; i < childList.Count; ++i)
                {
                    child = childList[i];
                    if (string.Compare(child.Name, "BaudRate", System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        child.InnerText = baud.ToString(CultureInfo.InvariantCulture);
                        this.ReOpenConfig();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same lookup as SetBaudrateByHardwareIndex, but sets the ParChannel child to
        /// sdo.
        /// </summary>
        public bool SetParameterChannelByHardwareIndex(int index, int sdo)
        {
            if (xmlDoc != null && xmlDoc.DocumentElement != null)
            {
                XmlNode child;
                XmlNodeList nodeList = this.xmlDoc.DocumentElement.GetElementsByTagName("Hardware");

                XmlNodeList childList = nodeList[index].ChildNodes;
                for (int i = 0; i < childList.Count; ++i)
                {
                    child = childList[i];
                    if (string.Compare(child.Name, "ParChannel", System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        child.InnerText = sdo.ToString(CultureInfo.InvariantCulture);
                        this.ReOpenConfig();
                        return true;
                    }
                }
            }

            return false;
        }

        /*
         * Enthaelt Informationen dazu, ob die gefundene Hardware Aktiv/Default bzw.  Inaktiv ist. 
         * Index beginnt immer bei "0"
        */
        private Dictionary<int, HardwareConfig> GetNumberAndAttributesOfHardware()
        {
            // <key, value>   int/HardwareConfig
            var hw = new Dictionary<int, HardwareConfig>();
            // i numbers Hardware entries across all Configuration elements in document order, so
            // two Configuration elements with two Hardware children each give keys 0 to 3. Element
            // names match case-insensitively, and other children are skipped.
            int i = 0;

            if (this.xmlDoc != null && this.xmlDoc.DocumentElement != null)
            {
                XmlNodeList hwConfigList = this.xmlDoc.DocumentElement.ChildNodes;
                for (int iConfig = 0; iConfig < hwConfigList.Count; ++iConfig)
                {
                    XmlNode hwConfig = hwConfigList[iConfig];

                    if (string.Compare(hwConfig.Name, "Configuration", System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        XmlNodeList hardwareList = hwConfig.ChildNodes;
                        for (int iHw = 0;  iHw < hardwareList.Count; ++iHw)
                        {
                            XmlNode hardware = hardwareList[iHw];

                            if (string.Compare(hardware.Name, "Hardware", System.StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                HardwareConfig item = new HardwareConfig();

                                XmlNodeList childList = hardware.ChildNodes;
                                for (int iChild = 0; iChild < childList.Count; ++iChild)
                                {
                                    XmlNode child = childList[iChild];

                                    // IsActive and IsDefault become true only for the integer 1;
                                    // 0, 2 or any other number gives false, and unparsable text
                                    // leaves the previous value. tmp is shared by the five checks
                                    // but is read only after a successful parse.
                                    if (string.Compare(child.Name, "IsActive", System.StringComparison.OrdinalIgnoreCase) == 0
                                        && int.TryParse(child.InnerText, out var tmp))
                                        item.Active = tmp == 1;

                                    if (string.Compare(child.Name, "IsDefault", System.StringComparison.OrdinalIgnoreCase) == 0 
                                        && int.TryParse(child.InnerText, out tmp))
                                        item.Default = tmp == 1;

                                    if (string.Compare(child.Name, "HWType", System.StringComparison.OrdinalIgnoreCase) == 0 
                                        && int.TryParse(child.InnerText, out tmp))
                                        item.HardwareType = tmp;

                                    if (string.Compare(child.Name, "BaudRate", System.StringComparison.OrdinalIgnoreCase) == 0 
                                        && int.TryParse(child.InnerText, out tmp))
                                        item.Baudrate = tmp;

                                    if (string.Compare(child.Name, "ParChannel", System.StringComparison.OrdinalIgnoreCase) == 0
                                        && int.TryParse(child.InnerText, out tmp))
                                        item.ParameterChannel = tmp;
                                }
                                // Every Hardware element gets an entry, even when none of its
                                // children were recognised.
                                hw.Add(i, item);
                                ++i;
                            }
                        }
                    }
                }
            }
            return hw;
        }

        /// <summary>
        /// Returns the position of the single entry that is both active and default, or -1 if there
        /// is none, and returns -2 as soon as a second one is found. For example, entries flagged
        /// (active), (active, default), (active, default) give -2 at the third entry.
        /// </summary>
        public int GetIndexOfActiveHardware()
        {
            int index = 0;
            int activeindex = -1;
            Dictionary<int, HardwareConfig> hardwareTable = this.GetNumberAndAttributesOfHardware();

            Dictionary<int, HardwareConfig>.ValueCollection valueColl = hardwareTable.Values;
            foreach (HardwareConfig item in valueColl)
            {
                if (item.Active && item.Default)
                {
                    //more than 1 IsDefault 
                    if (activeindex != -1)
                    {
                        return -2;
                    }
                    activeindex = index;
                }        
                ++index;
            }

            return activeindex;
        }

        /// <summary>
        /// Returns 0 for an unknown index, which looks the same as an entry whose BaudRate is 0,
        /// missing or not numeric.
        /// </summary>
        public int GetBaudrateByIndex(int index)
        {
            Dictionary<int, HardwareConfig> hardwareTable = this.GetNumberAndAttributesOfHardware();
            HardwareConfig hwConfig = null;

            if (hardwareTable.TryGetValue(index, out hwConfig))
            {
                return hwConfig.Baudrate;
            }
            return 0;
        }

        /// <summary>
        /// Takes the first entry that is both active and default and, unlike
        /// GetIndexOfActiveHardware, does not check for a second one; returns 0 when there is none.
        /// </summary>
        public int GetBaudrateOfActiveChannel()
        {
            Dictionary<int, HardwareConfig> hardwareTable = this.GetNumberAndAttributesOfHardware();
            Dictionary<int, HardwareConfig>.ValueCollection valueColl = hardwareTable.Values;
            foreach (HardwareConfig item in valueColl)
            {
                if (item.Active && item.Default)
                {
                    return item.Baudrate;
                }
            }
            return 0;
        }

        
        /// <summary>
        /// Returns 0 for an unknown index, the same value as for a missing or non-numeric
        /// ParChannel.
        /// </summary>
        public int GetParameterChannelByIndex(int index)
        {
            Dictionary<int, HardwareConfig> hardwareTable = this.GetNumberAndAttributesOfHardware();
            HardwareConfig hwConfig = null;

            if (hardwareTable.TryGetValue(index, out hwConfig))
            {
                return hwConfig.ParameterChannel;
            }
            return 0;
        }

        /// <summary>
        /// Uses the same first-match rule as GetBaudrateOfActiveChannel, but returns the parameter
        /// channel.
        /// </summary>
        public int GetParameterChannelOfActiveChannel()
        {
            Dictionary<int, HardwareConfig> hardwareTable = this.GetNumberAndAttributesOfHardware();
            Dictionary<int, HardwareConfig>.ValueCollection valueColl = hardwareTable.Values;
            foreach (HardwareConfig item in valueColl)
            {
                if (item.Active && item.Default)
                {
                    return item.ParameterChannel;
                }
            }
            return 0;
        }
    }
}
