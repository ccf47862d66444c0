/*
 * Reads EtherCAT description streams and module files into device description objects, collected
 * in _devdescbuilders, with every module also kept in _liAllModules. Import clears earlier state
 * and calls ReadEthercatXMLFile, which runs CollectEthercatDevices and then gives devices that
 * share modules a common identification made by AND-ing their product codes. Every description
 * passes through AddDeviceDesc, which filters for reimport, drops duplicates, and hides or
 * suffixes devices before storing them. Helpers parse hex and boolean text, build identifiers, and
 * turn embedded bitmaps into temporary .ico files cached by name in _dictTemporaryFiles.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Ethercat.EtherCATModuleClass;
using System.IO.Compression;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorEthercat;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter
    {
        #region Variables
        internal const string MODULE_VERSION = "1.0.0.0";

        internal const string INTERFACE_ETHC = "Ethercat";
        internal const string INTERFACE_ETHCFAST = "EthercatFast";

        internal const string PREFIX_COMMON = "Common";
        internal const string PREFIX_LOCAL = "local";
        internal const string PREFIX_LOCAL_TYPES = "localTypes";

        /// <summary>
        /// These concatenate at compile time, so INTERFACE_COMMON_ETHC is "Common.Ethercat" and
        /// INTERFACE_COMMON_ETHC_MODULE is "Common.Ethercat.Module".
        /// </summary>
        internal const string INTERFACE_COMMON_ETHC = PREFIX_COMMON + "." + INTERFACE_ETHC;
        internal const string INTERFACE_COMMON_ETHCFAST = PREFIX_COMMON + "." + INTERFACE_ETHCFAST;
        internal const string INTERFACE_COMMON_ETHC_MODULE = INTERFACE_COMMON_ETHC + ".Module";

        // Parametertags
        internal const string PREFIX_PHYSICALADDRESS = "physicalAddress";
        internal const string PREFIX_GLOBALSTARTADDR = "globstartadr";

        // File entity keys in a .library file
        internal const string FILEID_DEVICEIMAGE = "DeviceImage";   // for ETCDevice: bitmap of the device; for ETCModule: bitmap of the ETCModule
        internal const string FILEID_DEVICEICON = "DeviceIcon";     // for ETCModule: icon

        // Grundtypen
        internal const string PREFIX_STD = "std";

        internal const string PREFIX_STD_BIT = "std:BIT";
        internal const string PREFIX_STD_BOOL = "std:BOOL";

        internal const string PREFIX_STD_INT = "std:INT";
        internal const string PREFIX_STD_SINT = "std:SINT";
        internal const string PREFIX_STD_DINT = "std:DINT";

        internal const string PREFIX_STD_UDINT = "std:UDINT";
        internal const string PREFIX_STD_UINT = "std:UINT";
        internal const string PREFIX_STD_USINT = "std:USINT";
        internal const string PREFIX_STD_BYTE = "std:BYTE";
        internal const string PREFIX_STD_WORD = "std:WORD";
        internal const string PREFIX_STD_DWORD = "std:DWORD";

        internal const string PREFIX_STD_STRING = "std:STRING";
        internal const string PREFIX_STD_STRING255 = "std:STRING(255)";

        internal const string PREFIX_STD_REAL = "std:REAL";
        internal const string PREFIX_STD_LREAL = "std:LREAL";

        internal const string Array = "ARRAY";

        internal const string INT_TYPE = "INT";

        /// <summary>
        /// Flag whether a reimport is in progress which should not open the descriptions again.
        /// </summary>
        protected bool _bReimportInProgress=false;
        private string _stTempPath = null;

        /// <summary>
        /// Errors go to the collected _messages list when it exists; otherwise a message box is
        /// shown, but only when no reimport is running, so during a reimport with no list the error
        /// is dropped.
        /// </summary>
        internal void ShowError(string stError)
        {
            if (_messages!=null)
                _messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, stError, string.Empty));
            else if (!_bReimportInProgress)
                APEnvironment.MessageService.Error(stError, stError);
        }

        /// <summary>
        /// Gets the messages created by this implicit device description converter.
        /// </summary>
        /// <value>A list with information, warning and error messages accordingly created to the informations made in the import stream.</value>
        public List<ConverterMessage> Messages
        {
            get
            {
                // Returns a copy and then clears the internal list, so each message is handed out
                // once and a second read straight after returns an empty list.
                List<ConverterMessage> messages = new List<ConverterMessage>();
                messages.AddRange(_messages);
                _messages.Clear();

                return messages;
            }
        }
        #endregion
        #region IDeviceDescriptionConverter Members

        /// <summary>
        /// Imports an external EtherCat Device Description (*.xml) as device parameters.
        /// </summary>
        /// <param name="stream">Stream position must be adjusted to the content of interest; on exit the stream position is undefined.</param>
        /// <param name="stStreamName">System id of the associated stream.</param>
        /// <returns>Returns true if all went well.</returns>
        public bool Import(System.IO.Stream stream, string stStreamName)
        {
            // Clearing the ESI message category and the builder list first keeps results of an
            // earlier import out of this one; the method returns true whatever the read produced.
            APEnvironment.MessageStorage.ClearMessages(ESIMessageCategory.Instance);
            _devdescbuilders.Clear();
            ReadEthercatXMLFile(stream, stStreamName);
            return true;
        }
        #endregion
        /// <summary>
        /// "1" gives true; any other text goes through bool.TryParse, which accepts "true" or
        /// "false" in any case and leaves false on failure, so "0", "yes" or null all give false.
        /// </summary>
        internal bool GetBoolValue(string stValue)
        {
            bool retVal;
            //value could be "1" or "true" in systemvalues
            if (stValue == "1")
                retVal = true;
            else
                bool.TryParse(stValue, out retVal);
            return retVal;
        }

        /// <summary>
        /// Normalizes a number to uppercase hex without prefix: "#x001a" becomes "#X001A", then
        /// "001A" is parsed as hex 26 and returned as "1A"; plain "26" is read as decimal and also
        /// gives "1A". Leading zeros are lost, and text that does not fit a uint throws
        /// ArgumentException.
        /// </summary>
        internal static string GetStringValueHex(string stValue)
        {
            uint uiValue;
            stValue = stValue.ToUpper(CultureInfo.InvariantCulture);
            if(stValue.Contains("#X"))
            {
                if (uint.TryParse(stValue.Replace("#X", ""), System.Globalization.NumberStyles.HexNumber, null, out uiValue))
                    return uiValue.ToString("X");
            }
            else if (uint.TryParse(stValue, out uiValue))
                return uiValue.ToString("X");

            throw new ArgumentException("Could not parse value " + stValue);
        }

        /// <summary>
        /// Uppercases the character first, so 'a' to 'f' pass as well; the two range checks accept
        /// character codes 'A' to 'A'+5 and '0' to '0'+9.
        /// </summary>
        internal static bool IsHexDigit(char c) 
        {
            int iVal;
            // quick bounds check up here.
            int numA = Convert.ToInt32( 'A' );
            int num0 = Convert.ToInt32( '0' );

            c = char.ToUpper( c, CultureInfo.InvariantCulture );

            // Check with the new value now.
            iVal = Convert.ToInt32( c );

            if(iVal >= numA && iVal < (numA + 6))
            {
                // it tests between A and F.
                return true;
            }
            if (iVal >= num0 && iVal < (num0 + 10))
            {
                 // it tests between 0 and 9
                return true;
            }
            return false;
        }

        private static byte HexToByte(string hex)
        {
            // The TryParse result is ignored, so a pair that is not hex gives 0; GetBytes only
            // passes characters it has already filtered.
            if (hex.Length > 2 || hex.Length <= 0)
                throw new ArgumentException("hex must be 1 or 2 characters in length");
            byte newByte;
            byte.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out newByte);
            return newByte;
        }

        /// <summary>
        /// Every non-hex character is skipped and counted in discarded; an odd trailing digit is
        /// dropped too. Example: "0A-1B-C" keeps "0A1BC" with discarded 2, then drops 'C'
        /// (discarded 3) and returns {0x0A, 0x1B}. An empty string gives an empty array.
        /// </summary>
        internal static byte[] GetBytes(string hexString, out int discarded)
        {
            discarded = 0;
            StringBuilder newString = new StringBuilder();
            char c;
            int i;
            // remove all none A-F, 0-9, characters
            for (i = 0; i < hexString.Length; i++)
            {
                c = hexString[i];
                if (IsHexDigit(c))
                    newString.Append(c);
                else
                    discarded++;
            }
            // if odd number of characters, discard last character
            if (newString.Length % 2 != 0)
            {
                discarded++;
                newString.Remove(newString.Length - 1, 1);
            }

            string stSub = newString.ToString();
            byte[] returnBytes = new byte[stSub.Length / 2];

            int currentChar=0;
            for (i = 0; i < returnBytes.Length; i++)
            {
                string stHex = new String(new Char[] { stSub[currentChar], stSub[currentChar + 1] });
                returnBytes[i] = HexToByte(stHex);
                currentChar += 2;
            }
            return returnBytes;
        }

        /// <summary>
        /// Only ETCDevice values are changed here: a device whose product code and revision both
        /// equal one key/value pair of _alHideTypes is marked hidden.
        /// </summary>
        private void AddDeviceDescHideOrAddSuffix(object value)
        {
            if (!(value is ETCDevice))
                return;
            ETCDevice valueDevice = value as ETCDevice;
            foreach (KeyValuePair<string, string> kvp in _alHideTypes)
            {
                if (valueDevice.sProductCode == kvp.Key)
                    if (valueDevice.sProductRevisionNo == kvp.Value)
                        valueDevice.bHide = true;
            }
            if (string.IsNullOrEmpty(valueDevice.stVersion))
            {
                //we have to do some extra work if there is no revision.
                //some products have no revision, in this case we add an increasing number to the name
                bool bWasIncreased = true;
                int i = 1;
                // Any suffix change restarts the scan of all builders, because a new suffix may
                // now equal the id of a builder that was already passed; i keeps rising across
                // passes, so no suffix is tried twice.
                while (bWasIncreased)
                {
                    bWasIncreased = false;
                    foreach (object obj in _devdescbuilders)
                    {
                        ETCDevice compareDevice = obj as ETCDevice;
                        if (compareDevice == null)
                            continue;
                        // This inner loop ends only once setting stIdSuffix makes the two id
                        // strings differ.
                        while (compareDevice.GetDeviceIdString() == ((value as ETCDevice).GetDeviceIdString()))
                        {
                            (value as ETCDevice).stIdSuffix = i.ToString();
                            i++;
                            bWasIncreased = true;
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Returns false for a module whose id string is already stored, or for a logical device
        /// with the same id string and revision; ETCDevice values are never rejected here, since
        /// their collisions get a suffix instead.
        /// </summary>
        private bool AddDeviceDescCheckMultiple(object value)
        {
            foreach (object obj in _devdescbuilders)
            {
                if (obj is ETCModule && value is ETCModule && (obj as ETCModule).GetDeviceIdString() == (value as ETCModule).GetDeviceIdString())
                    return false;
                if (obj is ETCLogicalDevice && value is ETCLogicalDevice &&
                    (obj as ETCLogicalDevice).GetDeviceIdString() == (value as ETCLogicalDevice).GetDeviceIdString()
                    && (obj as ETCLogicalDevice).sProductRevisionNo == (value as ETCLogicalDevice).sProductRevisionNo)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Outside a reimport everything is accepted; during one, a logical device, device or
        /// module is accepted only when its id string equals _stReimportDeviceId, and objects of
        /// other types pass.
        /// </summary>
        private bool AddDeviceDescReimport(object value)
        {
            if (!_bReimportInProgress)
                return true;
            if (value is ETCLogicalDevice)
            {
                ETCLogicalDevice dev = value as ETCLogicalDevice;
                if (dev.GetDeviceIdString() != _stReimportDeviceId)
                    return false;
            }
            if (value is ETCDevice)
            {
                ETCDevice dev = value as ETCDevice;
                if (dev.GetDeviceIdString() != _stReimportDeviceId)
                    return false;
            }
            if (value is ETCModule)
            {
                ETCModule dev = value as ETCModule;
                if (dev.GetDeviceIdString() != _stReimportDeviceId)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Add Description to member list _devdescbuilders
        /// </summary>
        private void AddDeviceDesc(object value)
        {
            // Modules are recorded before any filtering, so the grouping in ReadEthercatXMLFile
            // also sees modules that are later rejected as duplicates or by the reimport filter.
            if (value is ETCModule)
                _liAllModules.Add(value as ETCModule);
            if (!AddDeviceDescReimport(value))
                return;
            if (!AddDeviceDescCheckMultiple(value))
                return;
            // Hiding and suffixing run last because the suffix search compares against builders
            // that were already accepted.
            AddDeviceDescHideOrAddSuffix(value);
            _devdescbuilders.Add(value);
        }

        /// <summary>
        /// stBase must not be empty, since its first character is read. ASCII letters and digits
        /// are kept and every other character becomes its UTF-8 bytes as two uppercase hex digits
        /// each, so "1 ä" gives "_1" + "20" + "C3A4" = "_120C3A4".
        /// </summary>
        internal static string BuildStringIdentifier(string stBase)
        {
            // One-element buffer reused for encoding each single character.
            char[] chars = new char[1];
            StringBuilder sb = new StringBuilder(stBase.Length * 2);

            if ("0123456789".IndexOf(stBase[0]) >= 0) sb.Append('_'); // assure first character is not a number
            foreach (char c in stBase)
            {
                if (('a' <= c && c <= 'z')
                 || ('A' <= c && c <= 'Z')
                 || ('0' <= c && c <= '9'))
                {
                    sb.Append(c);
                    continue;
                }

                chars[0] = c;
                byte[] cax = Encoding.UTF8.GetBytes(chars);
                for (int i = 0; i < cax.Length; i++)
                    sb.AppendFormat("{0:X2}", cax[i]);
            }

            return sb.ToString();
        }
        /// <summary>
        /// A leading digit gets a '_' and sets the flag, and each run of other characters collapses
        /// into one '_'. Example: "2-Port  Slave" gives "_2", then "_2_" for '-', then "_2_Port",
        /// one '_' for both spaces, then "_2_Port_Slave".
        /// </summary>
        internal static string BuildIecIdentifier(string stBase)
        {
            bool lastCharWasInvalid = false;
            StringBuilder sb = new StringBuilder();

            if ("0123456789".IndexOf(stBase[0]) >= 0)
            {
                sb.Append('_'); // assure first character is not a number
                lastCharWasInvalid = true;
            }
            for (int i = 0; i < stBase.Length; ++i)
            {
                char c = stBase[i];

                if (('0' <= c && c <= '9')
                 || ('a' <= c && c <= 'z')
                 || ('A' <= c && c <= 'Z'))
                {
                    sb.Append(c);
                    lastCharWasInvalid = false;
                }
                else if (!lastCharWasInvalid)
                {
                    sb.Append('_');
                    lastCharWasInvalid = true;
                }
            }

            string value = sb.ToString();
            // Only the first token is checked; if the language model's scanner does not read it as
            // an identifier, a trailing '_' is appended.
            IScanner sc = APEnvironment.LanguageModelMgr.CreateScanner(value, false, false, false, false);
            IToken token;
            sc.GetNext(out token);
            if (token.Type == TokenType.Identifier)
                return value;
            return value + "_";
        }

        /// <summary>
        /// Results are cached by file name, including null when the content is not an
        /// EtherCATModule document, so a named file is parsed only once; without a name nothing is
        /// cached.
        /// </summary>
        private EtherCATModule ReadModuleFile(Stream fsSource, string stFileName = null)
        {
            EtherCATModule etmodule = null;
            if (!String.IsNullOrEmpty(stFileName) && _dictModuleFiles.TryGetValue(stFileName,out etmodule))
                return etmodule;

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            XmlReader reader = XmlReader.Create(fsSource, settings);
            if (reader != null)
            {
                XmlSerializer moduleFileSerializer = new XmlSerializer(typeof(EtherCATModule));
                // CanDeserialize checks the root element against EtherCATModule; if it does not
                // match, etmodule stays null.
                if (moduleFileSerializer.CanDeserialize(reader))
                {
                    etmodule = moduleFileSerializer.Deserialize(reader) as EtherCATModule;
                }
                reader.Close();
            }
            if (!String.IsNullOrEmpty(stFileName))
                _dictModuleFiles[stFileName] = etmodule;
            return etmodule;
        }

        /// <summary>
        /// Each ModuleType in the file becomes one ETCModule carrying the file's vendor, an
        /// optional icon, the full file path and, for safety modules, an extra logical device; a
        /// file that does not deserialize adds nothing.
        /// </summary>
        private void ReadEthercatModuleFile(Stream fsSource, string fsName)
        {
            EtherCATModule module = ReadModuleFile(fsSource, fsName);
            if (module != null)
            {
                string s;
                foreach (ModuleType mdType in module.Modules)
                {
                    ETCModule newModule = new ETCModule();
                    newModule.Vendor = module.Vendor;
                    newModule.Module = mdType;
                    // The icon is built only from 16x14 image data and only when the module has a
                    // type value, which also becomes the icon's cache and file name.
                    if (mdType.Item != null && mdType.ItemElementName == ItemChoiceType1.ImageData16x14)
                    {
                        byte[] data = mdType.Item as byte[];
                        if (null != mdType.Type && null != mdType.Type.Value &&
                            null != data)
                        {
                            newModule.IconFile = CreateIcon(data, mdType.Type.Value);
                        }
                    }
                    CheckEtherCATSafetModule(fsName, mdType, module, newModule);
                    s = Path.GetFullPath(fsName);
                    newModule.sFileName = s;
                    AddDeviceDesc(newModule);
                }
            }
        }

        /// <summary>
        /// Stops at the first PDO that has entries and returns true; only that PDO's entries are
        /// searched for index 0x10E0, which sets bSupportsSafeCRC. Later PDOs are not looked at,
        /// and no PDO with entries gives false.
        /// </summary>
        private bool HasSafetyParams(ModuleType module, out bool bSupportsSafeCRC)
        {
            bSupportsSafeCRC = false;
            if (module == null || module.SafetyParaMapping == null)
                return false;
            foreach (PdoType pdotype in module.SafetyParaMapping)
            {
                if (pdotype.Entry != null)
                {
                    foreach (PdoTypeEntry entry in pdotype.Entry)
                    {
                        uint ui;
                        XMLFileHelper.GetHexValue(entry.Index.Value, out ui);
                        if (ui == 0x10E0)
                        {
                            bSupportsSafeCRC = true;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only an EtherCATModuleModule with a non-empty Crc32 and safety parameter entries goes
        /// on; such a module gets a companion ETCDevice and ETCLogicalDevice, and the ETCModule is
        /// marked as a safety module and takes the device's name and revision.
        /// </summary>
        private void CheckEtherCATSafetModule(string fsName, ModuleType module, EtherCATModule ethercatModule, ETCModule etcmodule)
        {
            EtherCATModuleModule moduleG = module as EtherCATModuleModule;
            bool bSupportsSafeCRC;
            if (moduleG == null || moduleG.Crc32 == null || moduleG.Crc32 == string.Empty || !HasSafetyParams(module, out bSupportsSafeCRC))
                return;

            ETCDevice device = new ETCDevice();
            device.sFileName = fsName;
            device.bSupportsSafeCRC = bSupportsSafeCRC;
            // The instance name is the module type value, or the ModuleIdent when the value is
            // null or empty.
            if (moduleG.Type.Value != null && moduleG.Type.Value != String.Empty)
                device.sInstanceName = moduleG.Type.Value;
            else
                device.sInstanceName = moduleG.Type.ModuleIdent;

            if (ethercatModule.Vendor != null && ethercatModule.Vendor.Name != null && ethercatModule.Vendor.Name.Length > 0)
            {
                // The vendor id is normalized to hex by GetStringValueHex, and any leading zeros
                // left are trimmed.
                device.sID = GetStringValueHex(ethercatModule.Vendor.Id).TrimStart(new char[] { '0' });
                device.sVendorName = ethercatModule.Vendor.Name[0].Value;
            }
            if (moduleG.Name != null && moduleG.Name.Length > 0)
                device.sName = moduleG.Name[0].Value;

            etcmodule.Crc32 = moduleG.Crc32;
            etcmodule.bIsSafetyModule = true;

            ETCLogicalDevice etDevice = new ETCLogicalDevice(device, moduleG);

            etcmodule.stDeviceName = device.sInstanceName;
            etcmodule.stRevision = device.sProductRevisionNo;

            AddDeviceDesc(etDevice);
        }

        /// <summary>
        /// Every two characters of the trimmed text become one byte, e.g. "424D" gives {0x42,
        /// 0x4D}; a pair that is not hex is stored as 0.
        /// </summary>
        private byte[] GetImageData(XmlNode xnImage)
        {
            string stValue = xnImage.InnerText.Trim();
            byte[] data = new byte[stValue.Length / 2];
            byte currentByte;
            for(int i = 0; i < stValue.Length; i+=2)
            {
                byte.TryParse(stValue.Substring(i, 2), System.Globalization.NumberStyles.HexNumber, null, out currentByte);
                data[i/2] = currentByte; 
            }
            return data; 
        
        }

        /// <summary>
        /// Returns the name unchanged when it has no invalid file-name characters; otherwise each
        /// one becomes '_'.
        /// </summary>
        private string CreateValidFileName(string stFileName)
        {
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            if (stFileName.IndexOfAny (invalidFileNameChars) < 0)
                // no invalid chars
                return stFileName;

            // replace them
            StringBuilder sb = new StringBuilder (stFileName);
            foreach (char c in invalidFileNameChars)
                sb.Replace (c, '_');
            return sb.ToString();
        }

        private string CreateIcon(XmlNode xnImage, string stFileName)
        {
            // The hex text is parsed only when no icon is cached under this name.
            if (!_dictTemporaryFiles.ContainsKey(stFileName))
            {
                byte[] data = GetImageData(xnImage);
                return CreateIconNoCheck(data, stFileName);
            }
            return _dictTemporaryFiles[stFileName];
        }

        private string CreateIcon(byte[] iconData, string stFileName)
        {
            // Returns the cached temporary path for this name when there is one; otherwise the
            // icon is created and written.
            if (!_dictTemporaryFiles.ContainsKey(stFileName))
                return CreateIconNoCheck(iconData, stFileName);
            return _dictTemporaryFiles[stFileName];
        }

        /// <summary>
        /// Header fields are read from offsets 10 (pixel data offset), 18 (width), 22 (height,
        /// absolute for top-down bitmaps) and 28 (bits per pixel); the 30-byte minimum covers the
        /// last of these.
        /// </summary>
        private static bool IsWithinBitmapImageSize(byte[] bitmapData, ulong ulSize)
        {
            // size described by the BITMAPINFOHEADER following the file header
            if (bitmapData.Length < 30)
                return false;
            ulong ulOffBits = BitConverter.ToUInt32(bitmapData, 10);
            ulong ulWidth = (ulong)Math.Abs((long)BitConverter.ToInt32(bitmapData, 18));
            ulong ulHeight = (ulong)Math.Abs((long)BitConverter.ToInt32(bitmapData, 22));
            ulong ulBitCount = BitConverter.ToUInt16(bitmapData, 28);
            // Rows are padded to 4 bytes: width 16 at 24 bits gives (384+31)/32*4 = 48 bytes per
            // row.
            ulong ulStride = (ulWidth * ulBitCount + 31) / 32 * 4;
            if (ulSize <= ulOffBits)
                return true;
            // A size within the header is accepted; otherwise the rows after the offset, rounded
            // up, must fit the height. With offset 54, height 14 and stride 48, size 726 gives
            // (672+47)/48 = 14, accepted, while 727 gives 15, rejected; a zero stride is rejected.
            return ulStride > 0 && (ulSize - ulOffBits + ulStride - 1) / ulStride <= ulHeight;
        }

        /// <summary>
        /// Pads a short bitmap to its header size, decodes it, rewrites magenta pixels, saves the
        /// result as an icon in the temp folder and caches the path by the cleaned file name; any
        /// failure inside the try returns null.
        /// </summary>
        private string CreateIconNoCheck(byte[] iconData, string stFileName)
        {
            string stTempPath = null;
            stFileName = CreateValidFileName(stFileName);
            //bug 22680 
            //The file size given in the bitmap header may be bigger than the delivered data
            //see bug 22678 
            if (iconData.Length > 10)
            {
                ushort bfType = BitConverter.ToUInt16(iconData, 0); //!!!Attention: System must be little-endian
                ulong bfSize = BitConverter.ToUInt32(iconData, 2);
                //Check if Header is Bitmaptype check if Filesize is bigger than Data
                //and still matches the image described by the header
                if (bfType == 0x4D42 && bfSize > (ulong)iconData.Length && bfSize <= int.MaxValue
                    && IsWithinBitmapImageSize(iconData, bfSize))
                {
                    //Copy the data into a buffer of the file size given in the header
                    byte[] data = new byte[(int)bfSize];
                    iconData.CopyTo(data, 0);
                    iconData = data;
                }
            }
            //end bug 22680
            try
            {
                using (MemoryStream ms = new MemoryStream(iconData))
                {
                    Bitmap bmpImage = new Bitmap(ms);
                    Bitmap bmp = new Bitmap(bmpImage.Width, bmpImage.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    for (int i = 0; i < bmpImage.Width; i++)
                    {
                        for (int j = 0; j < bmpImage.Height; j++)
                        {
                            Color pixelValue = bmpImage.GetPixel(i, j);
                            // Only exact magenta (R 255, G 0, B 255) is rewritten, with the color
                            // built from Color.Transparent; every other pixel is copied unchanged.
                            if (pixelValue.R == 255 && pixelValue.B == 255 && pixelValue.G == 0)
                                bmp.SetPixel(i, j, Color.FromArgb(255, Color.Transparent));//transparent color
                            else
                                bmp.SetPixel(i, j, pixelValue);
                        }
                    }
                    Icon icon = GraphicsHelper.IconFromBitmap(bmp);
                    using (MemoryStream stream = new MemoryStream())
                    {
                        icon.Save(stream);
                        byte[] data = stream.GetBuffer();
                        data[9] = 0;
                        AuthFileStream fs = null;
                        try
                        {
                            // The file name is the cleaned name with its extension replaced by
                            // ".ico"; FileMode.Create overwrites an earlier file of the same name.
                            stTempPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(stFileName) + ".ico");
                            fs = AuthFile.Open(stTempPath, FileMode.Create, FileAccess.Write, FileShare.None);
                            fs.Write(data, 0, data.Length);
                            // The path is cached only after the write succeeded, so a failed write
                            // leaves no cache entry.
                            _dictTemporaryFiles[stFileName] = stTempPath;
                        }
                        finally
                        {
                            if (fs != null)
                                fs.Close();
                        }
                    }
                    bmpImage.Dispose();
                    bmp.Dispose();
                }
            }
            catch
            {
                stTempPath = null;
            }
            return stTempPath;
        }

        /// <summary>
        /// Reads the devices of the stream and assigns a common identification to devices sharing modules.
        /// </summary>
        private void ReadEthercatXMLFile(Stream fsSource, string fsName)
        {
            // CollectEthercatDevices fills _liAllModules and the builder list; with no modules
            // there is nothing to group.
            CollectEthercatDevices(fsSource, fsName);
            if (_liAllModules.Count == 0)
                return;

            // modules of this file, grouped by their device
            LDictionary<ETCDevice, LDictionary<ETCModule, string>> dictDeviceModules = new LDictionary<ETCDevice, LDictionary<ETCModule, string>>();
            foreach (ETCModule module in _liAllModules)
            {
                // Only modules linked to a device and read from a file of the same name are
                // grouped; the directory is not compared.
                if (module.etcDevice == null || Path.GetFileName(module.sFileName) != Path.GetFileName(fsName))
                    continue;
                LDictionary<ETCModule, string> dictModules;
                if (!dictDeviceModules.TryGetValue(module.etcDevice, out dictModules))
                {
                    dictModules = new LDictionary<ETCModule, string>();
                    dictDeviceModules.Add(module.etcDevice, dictModules);
                }
                // The module's id string is stored as the value so groups can match modules of
                // different devices by id.
                dictModules.Add(module, module.GetDeviceIdString());
            }

            // devices which share at least one module are put into one group
            List<Tuple<List<ETCDevice>, LDictionary<ETCModule, string>>> liGroups = new List<Tuple<List<ETCDevice>, LDictionary<ETCModule, string>>>();
            // For each module of a device, the first group already holding the same id string
            // takes the device and all its modules; break ends only the group search, so another
            // module of the same device may add it to a second group, and groups are never merged.
            foreach (KeyValuePair<ETCDevice, LDictionary<ETCModule, string>> kvpDevice in dictDeviceModules)
            {
                bool bFound = false;
                foreach (KeyValuePair<ETCModule, string> kvpModule in kvpDevice.Value)
                {
                    foreach (Tuple<List<ETCDevice>, LDictionary<ETCModule, string>> group in liGroups)
                    {
                        if (!group.Item2.ContainsValue(kvpModule.Value))
                            continue;
                        bFound = true;
                        if (!group.Item1.Contains(kvpDevice.Key))
                            group.Item1.Add(kvpDevice.Key);
                        foreach (KeyValuePair<ETCModule, string> kvpOther in kvpDevice.Value)
                        {
                            if (!group.Item2.ContainsKey(kvpOther.Key))
                                group.Item2.Add(kvpOther.Key, kvpOther.Value);
                        }
                        break;
                    }
                }
                if (!bFound)
                {
                    List<ETCDevice> liDevices = new List<ETCDevice>();
                    liDevices.Add(kvpDevice.Key);
                    // The new group uses the device's own dictionary, so modules merged into the
                    // group later also appear in that device's entry of dictDeviceModules.
                    liGroups.Add(new Tuple<List<ETCDevice>, LDictionary<ETCModule, string>>(liDevices, kvpDevice.Value));
                }
            }

            // the common identification is the product codes of all devices of a group combined by AND
            foreach (Tuple<List<ETCDevice>, LDictionary<ETCModule, string>> group in liGroups)
            {
                // Starts with all bits set and ANDs each product code: 0x00010001 and 0x00010003
                // give 0x00010001. A one-device group gets its own code, and a code that fails to
                // parse counts as 0, so the result is 0.
                uint uiCommon = uint.MaxValue;
                foreach (ETCDevice device in group.Item1)
                {
                    uint uiProductCode;
                    uint.TryParse(device.sProductCode, System.Globalization.NumberStyles.HexNumber, null, out uiProductCode);
                    uiCommon &= uiProductCode;
                }
                // A result of 0 means no shared bits, so the group's devices and modules keep
                // their previous identification.
                if (uiCommon == 0)
                    continue;
                foreach (ETCDevice device in group.Item1)
                    device.uiCommonIdentification = uiCommon;
                foreach (ETCModule module in group.Item2.Keys)
                {
                    module.uiCommonIdentification = uiCommon;
                    module._DeviceIdString = null;
                }
            }
        }
    }
}
