/*
 * Reads the EtherCAT device description XML attached to a device object, along with an optional
 * separate dictionary file, an optional diagnostics file or a CANopen EDS file. It picks the
 * device entry whose product code and revision match the connector, and caches that entry's
 * capabilities, slot layout, distributed clock modes, PDOs and object dictionary for the rest of
 * the configurator. Reading is lazy: most getters call ReadDescription, which runs only while no
 * description has been parsed, so each instance fills its lists once. Parsed files are also kept
 * in static dictionaries keyed by file name, size and creation time, and a slot module's helper
 * can reuse its coupler's parse. CreateObjectDirectoryFromXML builds SdoArray and merges the
 * plugged slot modules with shifted indices, while the SDO and Sercos IDN lists move between that
 * directory and connector host parameters, and raw diagnosis messages are decoded into localized
 * text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UtilitiesContrib;
using EtherCATInfo = PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;
using EtherCATDiag = PELTELOR.ElreVia.Ethercat.EtherCATDiagClass;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Holds all per-device parse state in instance fields, filled step by step by ReadDescription,
    /// CreateObjectDirectoryFromXML and the Load methods. It also uses two static parse caches and
    /// one static hex-value cache that every instance shares.
    /// </summary>
    public class XMLFileHelper
    {
        #region Public Properties

        /// <summary>
        /// The device whose repository files and connectors feed every read and save. It stays null
        /// only for the constructor that takes an already parsed description.
        /// </summary>
        public IDeviceObject Device { get; set; }

        /// <summary>
        /// Full path of the common XML file, recorded by CheckCoupler. A slot module's helper
        /// compares its own file with this value on its coupler to decide whether it can reuse the
        /// coupler's parsed description.
        /// </summary>
        internal string _stFileName = string.Empty;

        #endregion

        #region Public or Internal Methods

        /// <summary>
        /// Returns a stream on the device's common description XML. It returns null when there is
        /// no device info, no such file reference, or an earlier open has failed. The caller owns
        /// the stream and must close it.
        /// </summary>
        public Stream OpenXMLFile()
        {
            Stream stream = null;
            if (Device != null && Device.DeviceInfo != null)
            {
                // AdditionalFiles is indexed by file key; a device without this file yields a null
                // reference and so a null result.
                IRepositoryFileReference reference = Device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML];
                if (reference != null && !_bXMLFileMissing)
                {
                    // The missing flag is set before the open and cleared only after it succeeds.
                    // If OpenFileStream throws, the flag stays set, and every later call returns
                    // null without trying again.
                    _bXMLFileMissing = true;
                    stream = reference.OpenFileStream();
                    _bXMLFileMissing = false;
                }
            }
            return stream;
        }

        /// <summary>
        /// Same pattern as OpenXMLFile, for the separate dictionary XML that a profile names by
        /// string instead of embedding its dictionary inline.
        /// </summary>
        public Stream OpenDictXMLFile()
        {
            Stream stream = null;
            if (Device != null && Device.DeviceInfo != null)
            {
                IRepositoryFileReference reference = Device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML_DICT];
                if (reference != null && !_bXMLDictFileMissing)
                {
                    _bXMLDictFileMissing = true;
                    stream = reference.OpenFileStream();
                    _bXMLDictFileMissing = false;
                }
            }
            return stream;
        }

        /// <summary>
        /// Same pattern again, for the separate diagnostics XML that ReadDiagDescription
        /// deserializes into _DiagnosticsTypeFile.
        /// </summary>
        public Stream OpenDiagXMLFile()
        {
            Stream stream = null;
            if (Device != null && Device.DeviceInfo != null)
            {
                IRepositoryFileReference reference = Device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML_DIAG];
                if (reference != null && !_bXMLDiagFileMissing)
                {
                    _bXMLDiagFileMissing = true;
                    stream = reference.OpenFileStream();
                    _bXMLDiagFileMissing = false;
                }
            }
            return stream;
        }

        /// <summary>
        /// Tests whether one ESI device entry describes the configured device. The entry's product
        /// code and revision are rewritten from #x notation to IEC literals (a missing value counts
        /// as 0), then compared with the values read from the connector. When both match, the entry
        /// is accepted. With bWithHidden set, revisions listed under HideType may also match.
        /// </summary>
        private bool DeviceFound(EtherCATInfo.EtherCATInfoDescriptionsDevice device, bool bWithHidden = false)
        {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // Fills uiProductcode and uiRevision from the connector on first use; after that the
            // call returns at once.
            GetProductCode(converter);
            // Example: a ProductCode of #x00010002 becomes 16#00010002 and converts to 65538. An
            // empty attribute keeps the literal 0.
            string stProductCode = "0";
            if (!string.IsNullOrEmpty(device.Type.ProductCode))
            {
                stProductCode = ConvertToIEC(device.Type.ProductCode);
            }
            string stRevision = "0";
            if (!string.IsNullOrEmpty(device.Type.RevisionNo))
            {
                stRevision = ConvertToIEC(device.Type.RevisionNo);
            }
            uint uiDeviceProductCode;
            // The converter parses the IEC literal; the outputs are then compared as plain
            // unsigned numbers, so #x10 and 16 are equal.
            ConvertHelper.ConvertToUInt32(converter, stProductCode, out uiDeviceProductCode);
            uint uiDeviceRevision;
            ConvertHelper.ConvertToUInt32(converter, stRevision, out uiDeviceRevision);
            // A match of both product code and revision is enough on its own; the name comparison
            // does not narrow it.
            if ((device.Name[0].Value == Device.DeviceInfo.Name && uiProductcode == uiDeviceProductCode && uiRevision == uiDeviceRevision)
                || (uiProductcode == uiDeviceProductCode && uiRevision == uiDeviceRevision))
            {
                return true;
            }
            // This is reached only when the entry's own revision failed. It returns false unless
            // the hidden-revision pass is active.
            return CheckHidden(device, bWithHidden, converter, uiDeviceProductCode);
        }

        /// <summary>
        /// Checks each HideType revision of the entry against the configured revision, keeping the
        /// entry's own product code. Example: an entry with RevisionNo #x2 and a hidden revision
        /// #x1 matches a connector revision of 1, but only on the second search pass in
        /// ReadDescription.
        /// </summary>
        private bool CheckHidden(EtherCATInfo.EtherCATInfoDescriptionsDevice device, bool bWithHidden, IConverterFromIEC converter, uint uiDeviceProductCode)
        {
            if (!bWithHidden || device.HideType == null)
            {
                return false;
            }
            foreach (EtherCATInfo.DeviceTypeHideType hideType in device.HideType)
            {
                // HideType elements that give no revision cannot match and are skipped.
                if (hideType.RevisionNo == null)
                {
                    continue;
                }
                string stRevision = ConvertToIEC(hideType.RevisionNo);
                uint uiHiddenRevision;
                ConvertHelper.ConvertToUInt32(converter, stRevision, out uiHiddenRevision);
                if ((device.Name[0].Value == Device.DeviceInfo.Name && uiProductcode == uiDeviceProductCode && uiRevision == uiHiddenRevision)
                    || (uiProductcode == uiDeviceProductCode && uiRevision == uiHiddenRevision))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads product code and revision from the host parameters of SLAVE or extended-slave
        /// connectors. Having both values at zero means "not read yet", so a connector that really
        /// carries 0 and 0 is simply read again on every call. With several such connectors, the
        /// last one found wins.
        /// </summary>
        private void GetProductCode(IConverterFromIEC converter)
        {
            if (uiProductcode != 0 || uiRevision != 0)
            {
                return;
            }
            foreach (IConnector connector in Device.Connectors)
            {
                // MODULETYPE_SLAVE_EXTENDED is compared beside the plain SLAVE module type, so
                // both kinds of connector supply the identity.
                if (connector.ModuleType == (int)ModulePluginInfo.ModuleType.SLAVE || connector.ModuleType == MODULETYPE_SLAVE_EXTENDED)
                {
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_PRODUCTCODESLAVE))
                    {
                        // A parameter that is present but not convertible leaves whatever
                        // ConvertToUInt32 writes to the out value.
                        ConvertHelper.ConvertToUInt32(converter, connector.HostParameterSet.GetParameter(ETCConstants.ETC_PRODUCTCODESLAVE).Value, out uiProductcode);
                    }
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_REVNUMBEROFSLAVE))
                    {
                        ConvertHelper.ConvertToUInt32(converter, connector.HostParameterSet.GetParameter(ETCConstants.ETC_REVNUMBEROFSLAVE).Value, out uiRevision);
                    }
                }
            }
        }

        /// <summary>
        /// Deserializes the separate diagnostics XML into _DiagnosticsTypeFile, which
        /// FindMessageText searches first. A missing file, a root element that doesn't fit, or any
        /// parser error leaves the previous value and is swallowed.
        /// </summary>
        internal void ReadDiagDescription()
        {
            try
            {
                Stream file = OpenDiagXMLFile();
                if (file != null)
                {
                    XmlTextReader reader = new XmlTextReader(file);
                    // Clearing the resolver stops the reader from fetching external DTDs or
                    // entities that the file references.
                    reader.XmlResolver = null;

                    XmlSerializer serializer = new XmlSerializer(typeof(EtherCATDiag.EtherCATDiag));
                    // CanDeserialize checks the root element, so a file with a different root is
                    // skipped quietly, without an exception.
                    if (serializer.CanDeserialize(reader))
                    {
                        EtherCATDiag.EtherCATDiag info = serializer.Deserialize(reader) as EtherCATDiag.EtherCATDiag;
                        if (info != null)
                        {
                            // Only the DiagMessages block is kept; the rest of the diagnostics
                            // document is dropped.
                            _DiagnosticsTypeFile = info.DiagMessages;
                        }
                    }
                    reader.Close();
                    file.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Deserializes the separate dictionary XML and passes its Dictionary to ReadDictionary,
        /// which adds entries to SdoArray. SdoArray must already exist, otherwise the entries are
        /// dropped. Errors are swallowed.
        /// </summary>
        internal void ReadDictDescription()
        {
            try
            {
                System.IO.Stream file = OpenDictXMLFile();
                if (file != null)
                {
                    XmlTextReader reader = new XmlTextReader(file);
                    reader.XmlResolver = null;
                    XmlSerializer serializer = new XmlSerializer(typeof(EtherCATInfo.EtherCATDict));
                    if (serializer.CanDeserialize(reader))
                    {
                        object obj = serializer.Deserialize(reader);
                        if (obj is EtherCATInfo.EtherCATDict)
                        {
                            EtherCATInfo.EtherCATDict comObj = obj as EtherCATInfo.EtherCATDict;
                            if (comObj.Dictionary != null)
                            {
                                // Entries go into whatever table SdoArray currently points to, so
                                // the caller decides the target by setting SdoArray beforehand.
                                ReadDictionary(comObj.Dictionary);
                            }
                        }
                    }
                    reader.Close();
                    file.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lazy entry point that most getters call. It runs only while _ethercatdevice is null.
        /// Once a description is loaded, even if no device entry matched, later calls do nothing,
        /// and the appended lists are never filled twice. Order of work: parse the file or fetch it
        /// from a cache, select the module matching the slot connector's ident, then select the
        /// device entry and extract its data.
        /// </summary>
        internal void ReadDescription()
        {
            if (_ethercatdevice == null)
            {
                try
                {
                    // No file, or a file that failed to open earlier, leaves _ethercatdevice null,
                    // so the next call tries again.
                    Stream file = OpenXMLFile();
                    if (file != null)
                    {
                        // This may fill _ethercatdevice from the coupler or a static cache instead
                        // of parsing the stream.
                        GetEtherCATDevice(file);
                        if (_ethercatdevice != null)
                        {
                            if (_ethercatdevice.Descriptions != null)
                            {
                                if (_ethercatdevice.Descriptions.Modules != null)
                                {
                                    // This stays 0 when no SLOT connector carries a module ident.
                                    // In that case only a module whose ident converts to 0 can
                                    // match.
                                    uint uiModuleIdentConnector = 0;
                                    IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                                    // If several SLOT connectors carry an ident, the last one read
                                    // decides.
                                    foreach (IConnector connector in Device.Connectors)
                                    {
                                        if (connector.ModuleType == (int)ModulePluginInfo.ModuleType.SLOT && connector.HostParameterSet.Contains(ETCConstants.ETC_MODULE_MODULEIDENT))
                                        {
                                            ConvertHelper.ConvertToUInt32(converter, connector.HostParameterSet.GetParameter(ETCConstants.ETC_MODULE_MODULEIDENT).Value, out uiModuleIdentConnector);
                                        }
                                    }
                                    foreach (EtherCATInfo.EtherCATInfoDescriptionsModule module in _ethercatdevice.Descriptions.Modules)
                                    {
                                        if (module.Type != null)
                                        {
                                            // Example: ModuleIdent #x00001A2B becomes 16#00001A2B
                                            // before conversion, so hex idents compare as numbers
                                            // whatever their case or leading zeros.
                                            string stModuleIdent = module.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                                            uint uiModuleIdentModule;
                                            ConvertHelper.ConvertToUInt32(converter, stModuleIdent, out uiModuleIdentModule);
                                            if (uiModuleIdentConnector == uiModuleIdentModule)
                                            {
                                                _ethercatmodule = module;
                                                // The first matching module in file order wins;
                                                // ReadModuleProfiles reads it later.
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (_ethercatdevice.Descriptions.Devices != null)
                                {
                                    // At most two passes. The first accepts only each entry's own
                                    // revision, the second also hidden revisions. The first
                                    // matching entry in file order is read, and the loop ends
                                    // after the second pass even when nothing matched.
                                    bool bDeviceFound = false;
                                    bool bWithHidden = false;
                                    while (!bDeviceFound)
                                    {
                                        foreach (EtherCATInfo.EtherCATInfoDescriptionsDevice device in _ethercatdevice.Descriptions.Devices)
                                        {
                                            if (DeviceFound(device, bWithHidden))
                                            {
                                                // ReadDescriptionDevice runs for one entry only,
                                                // which keeps its append-only lists free of
                                                // duplicates.
                                                ReadDescriptionDevice(device);
                                                bDeviceFound = true;
                                                break;
                                            }
                                        }
                                        if (bWithHidden || bDeviceFound)
                                        {
                                            break;
                                        }
                                        bWithHidden = true;
                                    }
                                }
                            }
                        }
                        file.Close();
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Sets _ethercatdevice from the first source that has it: the coupler's parse when
        /// CheckCoupler finds the same file, the static device cache, the static module cache, a
        /// fresh parse as an EtherCATInfo document, and last a parse as an EtherCATModule document.
        /// Each fresh parse is stored in the matching cache under the file identity key.
        /// </summary>
        private void GetEtherCATDevice(Stream stream)
        {
            // CheckCoupler must run first, because it records _stFileName and may set
            // _ethercatdevice directly from the coupler.
            string stFileIdent = CheckCoupler();
            if (_ethercatdevice != null)
            {
                return;
            }
            // An empty key (no file path available) skips both caches and always leads to a fresh
            // parse.
            if (!string.IsNullOrEmpty(stFileIdent) && _dictDevices.TryGetValue(stFileIdent, out _ethercatdevice))
            {
                return;
            }
            if (!string.IsNullOrEmpty(stFileIdent) && _dictModules.TryGetValue(stFileIdent, out _ethercatdevice))
            {
                return;
            }
            // Comments are ignored so that they reach neither the serializer nor the XmlDocument
            // built in ReadModuleDescription.
            XmlReaderSettings settings = new XmlReaderSettings { IgnoreComments = true };
            XmlReader reader = XmlReader.Create(stream, settings);
            if (_ethercatdevice == null)
            {
                ReadEtherCatDescription(stFileIdent, reader);
            }
            // This is reached when the root was not EtherCATInfo. A file that is neither kind
            // makes ReadModuleDescription throw, and ReadDescription swallows the exception.
            if (_ethercatdevice == null)
            {
                ReadModuleDescription(stFileIdent, settings, reader);
            }
            reader.Close();
        }

        /// <summary>
        /// Builds the cache key for the common XML file from its name, its length and its creation
        /// time text. Example: a file named dev.xml of 15320 bytes gives "dev.xml15320" followed by
        /// the time text. When the file reference can't report a path, the key stays empty.
        /// </summary>
        private string CheckCoupler()
        {
            string stFileIdent = string.Empty;
            // The null-conditional chain gives a null reference when the device or its info is
            // missing, and the type test below then fails.
            IRepositoryFileReference reference = Device?.DeviceInfo?.AdditionalFiles[ETCConstants.FILEKEY_COMMON_XML];
            if (reference is IRepositoryFileReference2)
            {
                _stFileName = (reference as IRepositoryFileReference2).GetFilePath;
                FileInfo fi = new FileInfo(_stFileName);
                stFileIdent = LongPath.GetFileName(_stFileName) + fi.Length.ToString() + fi.CreationTime.ToString();
                // A slot module's helper reuses its coupler's parse when both files have the same
                // name and size; creation time is not compared here. A FileInfo error just skips
                // the reuse.
                if (_coupler != null && !string.IsNullOrEmpty(_coupler._stFileName) && !string.IsNullOrEmpty(_stFileName))
                {
                    try
                    {
                        FileInfo f1 = new FileInfo(_coupler._stFileName);
                        if (fi.Length == f1.Length && LongPath.GetFileName(_stFileName) == LongPath.GetFileName(_coupler._stFileName))
                        {
                            _ethercatdevice = _coupler._ethercatdevice;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return stFileIdent;
        }

        /// <summary>
        /// Deserializes a document whose root is EtherCATInfo and caches it by file identity. If
        /// the root differs, nothing is set and the reader is left for ReadModuleDescription.
        /// </summary>
        private void ReadEtherCatDescription(string stFileIdent, XmlReader reader)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(EtherCATInfo.EtherCATInfo));
            if (serializer.CanDeserialize(reader))
            {
                EtherCATInfo.EtherCATInfo ethercatinfo = serializer.Deserialize(reader) as EtherCATInfo.EtherCATInfo;
                if (ethercatinfo != null)
                {
                    _ethercatdevice = ethercatinfo;
                    // The indexer overwrites an existing entry with the same key, so a re-parse
                    // replaces the cached object.
                    _dictDevices[stFileIdent] = _ethercatdevice;
                }
            }
        }

        /// <summary>
        /// Handles files whose root is EtherCATModule. It copies the Modules element into a new
        /// in-memory document shaped as EtherCATInfo / Descriptions / Modules, then deserializes
        /// that with the same EtherCATInfo serializer. The result has Modules but no Devices, so
        /// ReadDescription only selects a module for it.
        /// </summary>
        private void ReadModuleDescription(string stFileIdent, XmlReaderSettings settings, XmlReader reader)
        {
            XmlDocument inDoc = new XmlDocument();
            // The XmlDocument takes the remaining content of the reader that CanDeserialize
            // already inspected.
            inDoc.Load(reader);
            MemoryStream writeStream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(writeStream, Encoding.UTF8);
            writer.Formatting = Formatting.None;
            writer.WriteStartDocument(false);
            writer.WriteStartElement("EtherCATInfo");
            // The indexer returns the first child element with that name; missing EtherCATModule
            // or Modules elements cause a NullReferenceException on the next lines.
            XmlNode module = inDoc["EtherCATModule"];
            writer.WriteStartElement("Descriptions");
            // WriteRaw copies the element's markup unchanged between the synthetic wrapper
            // elements.
            writer.WriteRaw(module["Modules"].OuterXml);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();

            // Only the written part of the buffer is read. GetBuffer returns the whole backing
            // array, which can be longer than the data, so the length comes from Position.
            XmlReader reader2 = XmlReader.Create(new MemoryStream(writeStream.GetBuffer(), 0, (int)writeStream.Position), settings);

            XmlSerializer serializer = new XmlSerializer(typeof(EtherCATInfo.EtherCATInfo));
            if (serializer.CanDeserialize(reader2))
            {
                EtherCATInfo.EtherCATInfo ethercatmoduleinfo = serializer.Deserialize(reader2) as EtherCATInfo.EtherCATInfo;
                if (ethercatmoduleinfo != null)
                {
                    _ethercatdevice = ethercatmoduleinfo;
                    _dictModules[stFileIdent] = _ethercatdevice;
                }
            }
        }

        /// <summary>
        /// Sets _bIsSafetyMDP when the low 16 bits of the ident are one of the listed values. The
        /// flag is never cleared here. Example: 0x000200C3 &amp; 0xFFFF = 0xC3, which is in the
        /// list.
        /// </summary>
        internal void CheckSafetyMDP(UInt32 uiModuleIdentModule)
        {
            UInt32 uiTemp = uiModuleIdentModule & (UInt32)0xFFFF;
            if (uiTemp == 0xBE || uiTemp == 0xC3 || uiTemp == 0x0122 || uiTemp == 0x0316 || uiTemp == 0x0317
                || uiTemp == 0x1AF4)
            {
                _bIsSafetyMDP = true;
            }
        }

        /// <summary>
        /// Copies everything the rest of the class needs from the chosen ESI device entry: FMMU
        /// list, safety parameter mapping, physics, identification, slots and slot groups, module
        /// PDO groups, mailbox protocol flags, EEPROM data, distributed clock modes, sync unit and
        /// alternative sync manager mappings. Several lists are only appended to, so this relies on
        /// ReadDescription calling it once per instance.
        /// </summary>
        internal void ReadDescriptionDevice(EtherCATInfo.EtherCATInfoDescriptionsDevice device)
        {
            // Stored before anything else, so FMMU returns the entry's list even if a later step
            // throws.
            _fmmu = device.Fmmu;
            if (device.Slots != null && device.Slots.Slot != null)
            {
                // Safety pass: for each module ident a slot allows, the module with that ident is
                // looked up in the description.
                foreach (EtherCATInfo.SlotType slot in device.Slots.Slot)
                {
                    if (slot.Items != null)
                    {
                        for(int i = 0; i < slot.Items.Length; i++)
                        {
                            if (slot.Items[i] is EtherCATInfo.SlotTypeModuleIdent)
                            {
                                IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                                // The slot's ident uses #x notation. After conversion it is
                                // compared numerically with each module's ident.
                                string stIdentDevice = (slot.Items[i] as EtherCATInfo.SlotTypeModuleIdent).Value.ToUpperInvariant().Replace("#X", "16#");
                                UInt32 uiModuleIdentConnector;
                                ConvertHelper.ConvertToUInt32(converter, stIdentDevice, out uiModuleIdentConnector);
                                if (_ethercatdevice.Descriptions.Modules != null)
                                {
                                    foreach (EtherCATInfo.EtherCATInfoDescriptionsModule module in _ethercatdevice.Descriptions.Modules)
                                    {
                                        if (module.Type != null)
                                        {
                                            string stModuleIdent = module.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                                            UInt32 uiModuleIdentModule;
                                            ConvertHelper.ConvertToUInt32(converter, stModuleIdent, out uiModuleIdentModule);
                                            if (uiModuleIdentConnector == uiModuleIdentModule)
                                            {
                                                // This runs for every matching module, so an ident
                                                // in the special list marks the device even without
                                                // a safety mapping.
                                                CheckSafetyMDP(uiModuleIdentModule);
                                                // A module with a safety parameter mapping marks the
                                                // device as safety and gets a parameter table of its
                                                // own.
                                                if (module.SafetyParaMapping != null)
                                                {
                                                    _bIsSafetyMDP = true;
                                                    EtherCATInfo.EtherCATInfoDescriptionsModule moduleMapping = module;
                                                    if (moduleMapping.Profile != null && moduleMapping.Profile.Item != null)
                                                    {
                                                        EtherCATInfo.DictionaryType dictionary = module.Profile.Item as EtherCATInfo.DictionaryType;
                                                        if (dictionary != null)
                                                        {
                                                            // ReadDictionary writes into SdoArray, so SdoArray
                                                            // is swapped for a fresh table while the module's
                                                            // dictionary is read, then restored in finally. The
                                                            // main object directory stays untouched, and the
                                                            // fresh table becomes _safetyParams.
                                                            var SdoArrayBackup = SdoArray;
                                                            try
                                                            {
                                                                SdoArray = new LDictionary<UInt32, LList<SDOITEM>>();
                                                                ReadDictionary(dictionary);
                                                                _safetyParams = SdoArray;
                                                            }
                                                            finally
                                                            {
                                                                SdoArray = SdoArrayBackup;
                                                            }
                                                        }
                                                    }
                                                    // Bit offsets are packed in mapping order. Example:
                                                    // entries of 16 and 8 bits get bits 0..15 and
                                                    // 16..23, and the length becomes (24 + 7) / 8 = 3
                                                    // bytes.
                                                    int iBitOffs = 0;
                                                    if (moduleMapping.SafetyParaMapping != null)
                                                    {
                                                        foreach (EtherCATInfo.PdoType pdoType in moduleMapping.SafetyParaMapping)
                                                        {
                                                            if (pdoType.Entry != null)
                                                            {
                                                                foreach (EtherCATInfo.PdoTypeEntry pdoEntry in pdoType.Entry)
                                                                {
                                                                    ushort usSubIndex = 0;
                                                                    // The mapping's index and subindex use #x notation
                                                                    // and are converted like all other identifiers. A
                                                                    // missing subindex means subindex 0.
                                                                    string stIndex = ConvertToIEC(pdoEntry.Index.Value);
                                                                    UInt32 uiIndex;
                                                                    ConvertHelper.ConvertToUInt32(converter, stIndex, out uiIndex);
                                                                    if (!String.IsNullOrEmpty(pdoEntry.SubIndex))
                                                                    {
                                                                        string stSubIndex = ConvertToIEC(pdoEntry.SubIndex);
                                                                        ConvertHelper.ConvertToUInt16(converter, stSubIndex, out usSubIndex);
                                                                    }
                                                                    // Only entries below index 0x9000 advance the
                                                                    // offset, and only while a parameter table exists;
                                                                    // other entries take no bits.
                                                                    if (uiIndex < 0x9000 && _safetyParams != null)
                                                                    {
                                                                        LList<SDOITEM> itemList;
                                                                        if (_safetyParams.TryGetValue(uiIndex, out itemList))
                                                                        {
                                                                            foreach (SDOITEM item in itemList)
                                                                            {
                                                                                // Every item with the same index and subindex is
                                                                                // marked, not just the first one.
                                                                                if (item.uiIndex == uiIndex && item.usSubIndex == usSubIndex)
                                                                                {
                                                                                    item.uiStartBit = (UInt32)iBitOffs;
                                                                                    // The end bit is inclusive: a 16-bit entry starting
                                                                                    // at 0 ends at bit 15.
                                                                                    item.uiEndBit = (UInt32)(iBitOffs + pdoEntry.BitLen - 1);
                                                                                    item.bIsSafetyMapping = true;
                                                                                    _bHasSafetyParamMapping = true;
                                                                                }
                                                                            }
                                                                        }
                                                                        iBitOffs += pdoEntry.BitLen;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // Rounded up to whole bytes. With several matching
                                                    // modules, the last one processed sets the length.
                                                    _uiSafetyParamLength = (UInt32)((iBitOffs + 7) / 8);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Cleared before refilling, unlike the slot and PDO group lists, which are only
            // appended.
            _listDistributedClockSettings.Clear();
            // Assigned even when the entry has no Physics, which replaces the default of YY with
            // null.
            _stPhysics = device.Physics;
            if (device.Info != null)
            {
                // Reg134 and ADO values are taken only when the XML gives them; otherwise the
                // defaults stay.
                if (device.Info.IdentificationReg134Specified)
                {
                    _bIdentificationReg134 = device.Info.IdentificationReg134;
                }
                if (!string.IsNullOrEmpty(device.Info.IdentificationAdo))
                {
                    _stIdentificationAdo = device.Info.IdentificationAdo;
                }
            }
            if (device.Slots != null)
            {
                UInt32 uiValue;
                // GetHexValue returns false for null, empty or unparsable text, so absent
                // attributes leave the defaults in _slotsData.
                if (GetHexValue(device.Slots.MaxSlotCount, out uiValue))
                {
                    _slotsData.uiMaxSlotCount = uiValue;
                }
                if (GetHexValue(device.Slots.MaxSlotGroupCount, out uiValue))
                {
                    _slotsData.uiMaxSlotGroupCount = uiValue;
                }
                if (GetHexValue(device.Slots.SlotPdoIncrement, out uiValue))
                {
                    _slotsData.uiSlotPdoIncrement = uiValue;
                }
                if (GetHexValue(device.Slots.SlotGroupPdoIncrement, out uiValue))
                {
                    _slotsData.uiSlotGroupPdoIncrement = uiValue;
                }
                if (GetHexValue(device.Slots.SlotIndexIncrement, out uiValue))
                {
                    _slotsData.uiSlotIndexIncrement = uiValue;
                }
                if (GetHexValue(device.Slots.SlotGroupIndexIncrement, out uiValue))
                {
                    _slotsData.uiSlotGroupIndexIncrement = uiValue;
                }
                if (device.Slots.Slot != null)
                {
                    foreach (EtherCATInfo.SlotType slotType in device.Slots.Slot)
                    {
                        // Each slot starts from the device-wide increments and overrides only
                        // those it states itself.
                        SlotData slot = new SlotData();
                        slot.uiSlotPdoIncrement = _slotsData.uiSlotPdoIncrement;
                        slot.uiSlotGroupPdoIncrement = _slotsData.uiSlotGroupPdoIncrement;
                        slot.uiSlotIndexIncrement = _slotsData.uiSlotIndexIncrement;
                        slot.uiSlotGroupIndexIncrement = _slotsData.uiSlotGroupIndexIncrement;
                        if (GetHexValue(slotType.MinInstances, out uiValue))
                        {
                            slot.uiMinInstances = uiValue;
                        }
                        if (GetHexValue(slotType.MaxInstances, out uiValue))
                        {
                            slot.uiMaxInstances = uiValue;
                        }
                        if (GetHexValue(slotType.SlotPdoIncrement, out uiValue))
                        {
                            slot.uiSlotPdoIncrement = uiValue;
                        }
                        if (GetHexValue(slotType.SlotGroupPdoIncrement, out uiValue))
                        {
                            slot.uiSlotGroupPdoIncrement = uiValue;
                        }
                        if (GetHexValue(slotType.SlotIndexIncrement, out uiValue))
                        {
                            slot.uiSlotIndexIncrement = uiValue;
                        }
                        if (GetHexValue(slotType.SlotGroupIndexIncrement, out uiValue))
                        {
                            slot.uiSlotGroupIndexIncrement = uiValue;
                        }
                        if (GetHexValue(slotType.SlotGroup, out uiValue))
                        {
                            slot.uiSlotGroup = uiValue;
                        }
                        // Only the first name is kept, whatever its language.
                        if (slotType.Name != null && slotType.Name.Length != 0)
                        {
                            slot.stSlotName = slotType.Name[0].Value;
                        }
                        // The slot order in _liSlotData follows the XML.
                        // CreateObjectDirectoryFromXML and CreateDiagMessage index it by adapter
                        // position and module number.
                        _liSlotData.Add(slot);
                    }
                }
                if (device.Slots.ModulePdoGroup != null)
                {
                    foreach (EtherCATInfo.DeviceTypeSlotsModulePdoGroup pdoGroup in device.Slots.ModulePdoGroup)
                    {
                        // RxPdo and TxPdo are parsed through the int overload and cast to UInt16,
                        // so only the low 16 bits are kept.
                        ModulePdoGroup mpg = new ModulePdoGroup();
                        // The alignment is copied only when the XML states it; otherwise the field
                        // keeps its default.
                        if (pdoGroup.AlignmentSpecified)
                        {
                            mpg.uiAlignment = (UInt32)pdoGroup.Alignment;
                        }
                        int iValue;
                        if (GetHexValue(pdoGroup.RxPdo, out iValue))
                        {
                            mpg.usRxPdo = (UInt16)iValue;
                        }
                        if (GetHexValue(pdoGroup.TxPdo, out iValue))
                        {
                            mpg.usTxPdo = (UInt16)iValue;
                        }
                        _liModulePdoGroup.Add(mpg);
                    }
                }
                if (device.Slots.SlotGroupData != null)
                {
                    foreach (EtherCATInfo.DeviceTypeSlotsSlotGroupData slotGroupType in device.Slots.SlotGroupData)
                    {
                        SlotGroupData slotGroup = new SlotGroupData();
                        if (GetHexValue(slotGroupType.SlotGroup, out uiValue))
                        {
                            slotGroup.uiSlotGroup = uiValue;
                        }
                        if (slotGroupType.Name != null && slotGroupType.Name.Length != 0)
                        {
                            slotGroup.stSlotName = slotGroupType.Name[0].Value;
                        }
                        // Slot group names replace the [SG] placeholder in ChangeSG.
                        _liSlotGroupData.Add(slotGroup);
                    }
                }
            }
            // Each mailbox protocol element present in the entry sets its flag. Flags are never
            // reset to false here.
            if (device.Mailbox != null)
            {
                if (device.Mailbox.CoE != null)
                {
                    _bHasCanOpen = true;
                    // SDO info and diagnosis history keep their previous values unless the XML
                    // states them explicitly.
                    if (device.Mailbox.CoE.SdoInfoSpecified)
                    {
                        _bHasSdoInfo = device.Mailbox.CoE.SdoInfo;
                    }
                    if (device.Mailbox.CoE.DiagHistorySpecified)
                    {
                        _bHasDiagHistory = device.Mailbox.CoE.DiagHistory;
                    }
                }
                if (device.Mailbox.SoE != null)
                {
                    _bHasSercos = true;
                    // ChannelCount replaces the default of 1; NbrSercosChannels maps a count of 0
                    // back to 1.
                    _iNbrSoEChannels = device.Mailbox.SoE.ChannelCount;
                }
                if (device.Mailbox.FoE != null)
                {
                    _bHasFileOverEtherCAT = true;
                }
                if (device.Mailbox.EoE != null)
                {
                    _bHasEoE = true;
                    // An EoE element whose IP attribute is set means an IP address has to be
                    // configured for the device.
                    if (device.Mailbox.EoE.IP)
                    {
                        _bNeedsEoEIPAddress = true;
                    }
                }
                if (device.Mailbox.VoE != null)
                {
                    _bHasVoE = true;
                }
                if (device.Mailbox.AoE != null)
                {
                    _bHasAoE = true;
                }
            }
            if (device.Eeprom != null)
            {
                // Items and ItemsElementName are parallel arrays produced by the XML serializer;
                // the element name at the same position tells which choice each item holds.
                for (int i = 0; i < device.Eeprom.Items.Length; i++)
                {
                    switch (device.Eeprom.ItemsElementName[i])
                    {
                        case EtherCATInfo.ItemsChoiceType2.ByteSize:
                            // Without a ByteSize element the default of 2048 stays. Text that
                            // doesn't parse sets the size to 0, because TryParse writes 0 on
                            // failure.
                            UInt32.TryParse(device.Eeprom.Items[i].ToString(), out _uiEEpromSize);
                            break;
                        case EtherCATInfo.ItemsChoiceType2.ConfigData:
                            // ConfigData arrives as bytes from the serializer; any other runtime
                            // type gives null here.
                            _byConfigData = device.Eeprom.Items[i] as byte[];
                            break;
                    }
                }
                // AssignToPdi keeps its previous value unless the XML states it.
                if (device.Eeprom.AssignToPdiSpecified)
                {
                    _bHasAssignToPdi = device.Eeprom.AssignToPdi;
                }
            }
            if (device.Dc != null)
            {
                _bHasDistributedClock = true;
                // One DistributedClockItem per operation mode, in file order. Every OpMode element
                // must be present, because the array is enumerated without a null check.
                foreach (EtherCATInfo.DeviceTypeDCOpMode opMode in device.Dc.OpMode)
                {
                    DistributedClockItem item = new DistributedClockItem();
                    if (opMode.Name != null)
                    {
                        item.stName = opMode.Name;
                    }
                    if (opMode.Desc != null)
                    {
                        item.stDescription = opMode.Desc;
                    }
                    // Each Sync timing copies Value always, and Factor only when the XML states
                    // it; the matching Specified flag tells later code whether the factor is real.
                    if (opMode.CycleTimeSync0 != null)
                    {
                        if (opMode.CycleTimeSync0.FactorSpecified)
                        {
                            item.iCycleTimeSync0Factor = opMode.CycleTimeSync0.Factor;
                            item.bSync0FactorSpecified = true;
                        }
                        item.iSync0Factor = opMode.CycleTimeSync0.Value;
                    }
                    if (opMode.CycleTimeSync1 != null)
                    {
                        if (opMode.CycleTimeSync1.FactorSpecified)
                        {
                            item.iCycleTimeSync1Factor = opMode.CycleTimeSync1.Factor;
                            item.bSync1FactorSpecified = true;
                        }
                        item.iSync1Factor = opMode.CycleTimeSync1.Value;
                    }
                    if (opMode.ShiftTimeSync0 != null)
                    {
                        if (opMode.ShiftTimeSync0.FactorSpecified)
                        {
                            item.iShiftTimeSync0Factor = opMode.ShiftTimeSync0.Factor;
                            item.bShiftTime0FactorSpecified = true;
                        }
                        // The input flag is copied only when it is true, so the item's default
                        // covers false.
                        if (opMode.ShiftTimeSync0.Input)
                        {
                            item.bShiftTimeSync0InputBase = opMode.ShiftTimeSync0.Input;
                        }
                        item.iShiftTimeSync0 = opMode.ShiftTimeSync0.Value;
                    }
                    if (opMode.ShiftTimeSync1 != null)
                    {
                        if (opMode.ShiftTimeSync1.FactorSpecified)
                        {
                            item.iShiftTimeSync1Factor = opMode.ShiftTimeSync1.Factor;
                            item.bShiftTime1FactorSpecified = true;
                        }
                        item.iShiftTimeSync1 = opMode.ShiftTimeSync1.Value;
                    }
                    if (opMode.AssignActivate != null)
                    {
                        // AssignActivate bits: 0x100 sets bDCEnabled, 0x200 sets bSync0Enabled,
                        // 0x400 sets bSync1Enabled, and the low byte becomes byCyclicUnitControl.
                        // Example: #x0300 gives DC and Sync0 enabled, Sync1 off, control byte 0.
                        string stValue = ConvertToIEC(opMode.AssignActivate);
                        UInt32 uiAssignActivate;
                        IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                        ConvertHelper.ConvertToUInt32(converter, stValue, out uiAssignActivate);
                        item.bDCEnabled = (uiAssignActivate & 0x100) != 0;
                        item.bSync0Enabled = (uiAssignActivate & 0x200) != 0;
                        item.bSync1Enabled = (uiAssignActivate & 0x400) != 0;
                        item.byCyclicUnitControl = (byte)(uiAssignActivate & 0xFF);
                    }
                    if (opMode.Sm != null)
                    {
                        foreach (EtherCATInfo.DeviceTypeDCOpModeSM sm in opMode.Sm)
                        {
                            // Each sync manager of the mode keeps its number and the PDOs assigned
                            // to it in this mode.
                            DistributedClockSm slotSm = new DistributedClockSm { iNumber = sm.No };
                            if (sm.Pdo != null)
                            {
                                foreach (EtherCATInfo.DeviceTypeDCOpModeSMPdo pdo in sm.Pdo)
                                {
                                    DistributedClockSmPdo slotSmPdo = new DistributedClockSmPdo();
                                    int iPdoValue;
                                    // The PDO number is parsed as hex when written with #x; a
                                    // value that fails to parse leaves 0.
                                    GetHexValue(pdo.Value, out iPdoValue);
                                    slotSmPdo.iPdo = iPdoValue;
                                    // Both PDO lists are searched, so OS min and max come from
                                    // whichever PDO carries this index; Rx overrides Tx if both
                                    // do.
                                    FindRxTxForSm(slotSmPdo, device.TxPdo);
                                    FindRxTxForSm(slotSmPdo, device.RxPdo);
                                    // The oversampling factor is set only when stated; otherwise
                                    // the default of DistributedClockSmPdo stays.
                                    if (pdo.OSFacSpecified)
                                    {
                                        slotSmPdo.iPdoOsFac = pdo.OSFac;
                                    }
                                    slotSm.liSmPdo.Add(slotSmPdo);
                                }
                            }
                            item.liSm.Add(slotSm);
                        }
                    }
                    _listDistributedClockSettings.Add(item);
                }
            }

            // With several sync units, the last non-empty value is kept.
            if (device?.Su?.Length > 0)
            {
                foreach (EtherCATInfo.DeviceTypeSU su in device.Su)
                {
                    if(!string.IsNullOrEmpty(su.Value))
                    {
                        SyncUnit = su.Value;
                    }
                }
            }

            // A separate helper reads the alternative sync manager mappings from the entry's
            // vendor-specific info.
            AlternativeSmMappings = ReadAlternativeSmMapping.ReadInfoVendorSpecific(device);
        }

        /// <summary>
        /// Copies the OS min and max of every PDO whose index equals the sync manager PDO number.
        /// Attributes not stated in the XML leave the previous values, and a later matching PDO
        /// overwrites an earlier one.
        /// </summary>
        private void FindRxTxForSm(DistributedClockSmPdo smPdo, EtherCATInfo.PdoType[] RxTxPdo)
        {
            if (RxTxPdo == null)
            {
                return;
            }
            foreach (EtherCATInfo.PdoType rxTx in RxTxPdo)
            {
                if (rxTx.Index != null)
                {
                    int iIndex;
                    GetHexValue(rxTx.Index.Value, out iIndex);
                    if (iIndex == smPdo.iPdo)
                    {
                        if (rxTx.OSMinSpecified)
                        {
                            smPdo.iPdoOsMin = rxTx.OSMin;
                        }
                        if (rxTx.OSMaxSpecified)
                        {
                            smPdo.iPdoOsMax = rxTx.OSMax;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns ESI hex notation into IEC notation. Example: #x1a00 becomes 16#1A00. Text without
        /// #x is only uppercased, so decimal values pass through unchanged. A null argument throws.
        /// </summary>
        internal static string ConvertToIEC(string stValue)
        {
            stValue = stValue.ToUpperInvariant().Replace("#X", "16#");
            return stValue;
        }

        /// <summary>
        /// Parses #x text as hex and anything else as decimal. Example: #x1A gives 26, and 26 also
        /// gives 26. Null or empty text returns false with 0.
        /// </summary>
        internal static bool GetHexValue(string stValue, out int iValue)
        {
            iValue = 0;
            if (string.IsNullOrEmpty(stValue))
            {
                return false;
            }
            stValue = stValue.ToUpperInvariant();
            // After uppercasing, any #x marker is removed wherever it stands, and the rest must be
            // a plain hex number; an IEC 16# prefix is not understood here.
            if (stValue.Contains("#X"))
            {
                stValue = stValue.Replace("#X", "");
                return int.TryParse(stValue, System.Globalization.NumberStyles.HexNumber, null, out iValue);
            }
            return int.TryParse(stValue, out iValue);
        }

        /// <summary>
        /// Static cache shared by all instances, mapping the original text to its parsed value.
        /// Only successful parses are stored, and entries are never removed.
        /// </summary>
        internal static readonly LDictionary<string, UInt32> _dictHexValues = new LDictionary<string, UInt32>();

        /// <summary>
        /// Same parsing as the int overload, but unsigned and cached: a repeated string is answered
        /// from _dictHexValues without parsing.
        /// </summary>
        internal static bool GetHexValue(string stValue, out UInt32 uiValue)
        {
            if (string.IsNullOrEmpty(stValue))
            {
                uiValue = 0;
                return false;
            }
            if (_dictHexValues.TryGetValue(stValue, out uiValue))
            {
                return true;
            }
            // The key is the text before uppercasing, so #x1a and #X1A are cached as two entries
            // with the same value.
            string stKey = stValue;
            stValue = stValue.ToUpperInvariant();
            bool bResult;
            if (stValue.Contains("#X"))
            {
                stValue = stValue.Replace("#X", "");
                bResult = uint.TryParse(stValue, System.Globalization.NumberStyles.HexNumber, null, out uiValue);
            }
            else
            {
                bResult = uint.TryParse(stValue, out uiValue);
            }
            // Failed parses are not cached, so bad text is parsed again on each call and keeps
            // returning false.
            if (bResult)
            {
                _dictHexValues[stKey] = uiValue;
            }
            return bResult;
        }

        /// <summary>
        /// True when the selected device entry has a CoE mailbox. It reads the description first.
        /// </summary>
        public bool HasCanOpen()
        {
            ReadDescription();
            return _bHasCanOpen;
        }

        /// <summary>
        /// Filled by FillProfiles during ReadDeviceProfiles, so it stays empty until
        /// CreateObjectDirectoryFromXML has run.
        /// </summary>
        internal LList<EtherCATInfo.ProfileTypeChannelInfo> ProfileChannelInfos
        {
            get
            {
                return _liProfileNos;
            }
        }

        /// <summary>
        /// Maps each list of diagnosis messages to a slot position: 0 for messages of the device or
        /// its module, n for the n-th occupied slot module added by CreateObjectDirectoryFromXML.
        /// </summary>
        public LDictionary<LList<EtherCATInfo.DiagnosticsTypeDiagMessage>, uint> DiagMessages
        {
            get
            {
                // ReadDescription alone adds no messages; they appear once the profiles are read
                // by CreateObjectDirectoryFromXML.
                ReadDescription();
                return _dictDiagMessages;
            }
        }

        public bool HasSercos()
        {
            ReadDescription();
            return _bHasSercos;
        }

        public bool HasEoE()
        {
            ReadDescription();
            return _bHasEoE;
        }

        public bool HasDiagHistory()
        {
            ReadDescription();
            return _bHasDiagHistory;
        }

        public bool NeedsEoEIPAddress()
        {
            ReadDescription();
            return _bNeedsEoEIPAddress;
        }

        /// <summary>
        /// Returns 0 without an SoE mailbox. Otherwise it returns the channel count, with counts of
        /// 0 or below reported as 1. It does not read the description itself.
        /// </summary>
        public int NbrSercosChannels
        {
            get
            {
                if (_bHasSercos)
                {
                    if (_iNbrSoEChannels > 0)
                    {
                        return _iNbrSoEChannels;
                    }
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// This value and the plain getters below are filled by ReadDescriptionDevice and don't
        /// trigger reading, so a reading member must run first.
        /// </summary>
        public bool HasIdentificationReg134
        {
            get
            {
                return _bIdentificationReg134;
            }
        }

        public string IdentificationAdo
        {
            get
            {
                return _stIdentificationAdo;
            }
        }

        /// <summary>
        /// Returns an empty array instead of null when the EEPROM has no ConfigData.
        /// </summary>
        public byte[] ConfigData
        {
            get
            {
                if (_byConfigData != null)
                {
                    return _byConfigData;
                }
                return new byte[0];
            }
        }

        /// <summary>
        /// Unlike most flag methods, HasFoE, HasVoE and HasAoE don't call ReadDescription, so they
        /// report false before the description is read.
        /// </summary>
        public bool HasFoE()
        {
            return _bHasFileOverEtherCAT;
        }

        public bool HasVoE()
        {
            return _bHasVoE;
        }

        public bool HasAoE()
        {
            return _bHasAoE;
        }

        /// <summary>
        /// Set from special module idents, profile 5001, the special product codes and safety
        /// mappings, and by slot modules during CreateObjectDirectoryFromXML.
        /// </summary>
        public bool IsSafetyMDP
        {
            get
            {
                return _bIsSafetyMDP;
            }
        }

        /// <summary>
        /// True when the EEPROM element states AssignToPdi as set. It reads the description first.
        /// </summary>
        public bool AssignToPdi()
        {
            ReadDescription();
            return _bHasAssignToPdi;
        }

        public bool HasSdoInfo()
        {
            ReadDescription();
            return _bHasSdoInfo;
        }

        public bool HasDistributedClock()
        {
            ReadDescription();
            return _bHasDistributedClock;
        }

        /// <summary>
        /// 2048 unless the EEPROM element gives a ByteSize.
        /// </summary>
        public UInt32 EEpromSize
        {
            get
            {
                return _uiEEpromSize;
            }
        }

        /// <summary>
        /// One entry per distributed clock operation mode of the selected device entry, in file
        /// order.
        /// </summary>
        public List<DistributedClockItem> DistributedClockSettings
        {
            get
            {
                return _listDistributedClockSettings;
            }
        }

        public bool HasModulePdoGroup()
        {
            ReadDescription();
            // Counts the ModulePdoGroup elements collected by ReadDescriptionDevice after making
            // sure the description is read.
            return _liModulePdoGroup.Count > 0;
        }

        public List<ModulePdoGroup> ModulePdoGroup
        {
            get
            {
                return _liModulePdoGroup;
            }
        }

        /// <summary>
        /// Device-wide slot counts and increments; each SlotData starts from these values.
        /// </summary>
        public SlotsData SlotsData
        {
            get
            {
                return _slotsData;
            }
        }

        public List<SlotData> SlotData
        {
            get
            {
                return _liSlotData;
            }
        }

        public List<SlotGroupData> SlotGroupData
        {
            get
            {
                return _liSlotGroupData;
            }
        }

        /// <summary>
        /// The last non-empty Su value of the device entry, or null when there is none.
        /// </summary>
        internal string SyncUnit
        {
            get;
            set;
        }

        /// <summary>
        /// Assigned by ReadDescriptionDevice from the helper that reads the vendor-specific info.
        /// </summary>
        internal LList<AlternativeSmMapping> AlternativeSmMappings
        {
            get;
            set;
        }

        /// <summary>
        /// Normal constructor: nothing is read until a member needs the description.
        /// </summary>
        public XMLFileHelper(IDeviceObject device)
        {
            Device = device;
        }

        /// <summary>
        /// Uses an already parsed description. Because _ethercatdevice is set, ReadDescription
        /// never parses a file for this instance, and Device stays null.
        /// </summary>
        public XMLFileHelper(EtherCATInfo.EtherCATInfo ethercatdevice)
        {
            _ethercatdevice = ethercatdevice;
        }

        /// <summary>
        /// Constructor for slot modules: coupler is the parent helper whose parsed file
        /// CheckCoupler may reuse.
        /// </summary>
        public XMLFileHelper(IDeviceObject device, XMLFileHelper coupler)
        {
            Device = device;
            _coupler = coupler;
        }

        /// <summary>
        /// Object directory keyed by index, each value holding that index's entries by subindex.
        /// CreateObjectDirectoryFromXML or CreateObjectDirectoryFromEDS fills it; it stays null
        /// until one of them runs.
        /// </summary>
        internal LDictionary<UInt32, LList<SDOITEM>> SdoArray { get; set; }

        /// <summary>
        /// Returns a new empty list for unknown indices, never null. SdoArray itself must not be
        /// null.
        /// </summary>
        private LList<SDOITEM> FindItemsInArray(UInt32 uiIndex)
        {
            LList<SDOITEM> itemList;
            if (SdoArray.TryGetValue(uiIndex, out itemList))
            {
                return itemList;
            }
            return new LList<SDOITEM>();
        }

        /// <summary>
        /// Appends the item to the list for its index, creating the list on first use. Duplicate
        /// subindices are kept, and nothing is stored while SdoArray is null.
        /// </summary>
        private void AddSDOItem(SDOITEM item)
        {
            if (SdoArray == null)
            {
                return;
            }
            LList<SDOITEM> itemList;
            if (!SdoArray.TryGetValue(item.uiIndex, out itemList))
            {
                itemList = new LList<SDOITEM>();
                SdoArray.Add(item.uiIndex, itemList);
            }
            itemList.Add(item);
        }

        /// <summary>
        /// EDS variant: builds the entry with GetItemData and appends it the same way. Here
        /// SdoArray must already exist.
        /// </summary>
        private void AddSDOItem(int iIndex, int iSubIndex, int iMaxSub)
        {
            SDOITEM item = GetItemData(iIndex, iSubIndex, iMaxSub);
            LList<SDOITEM> itemList;
            if (!SdoArray.TryGetValue((UInt32)iIndex, out itemList))
            {
                itemList = new LList<SDOITEM>();
                SdoArray.Add((UInt32)iIndex, itemList);
            }
            itemList.Add(item);
        }

        /// <summary>
        /// Reverses the byte order of a hex string and prefixes 16#. Example: 0a0b0c becomes
        /// 16#0C0B0A. The input must have an even length, because each step takes two characters.
        /// </summary>
        private string GetDefaultValue(string stDefaultValue)
        {
            string stValue = "16#";
            string stTemp = "";
            for (int iStringPos = 0; iStringPos < stDefaultValue.Length; iStringPos = iStringPos + 2)
            {
                // Each pair is placed before the ones already collected, so the last byte ends up
                // as the most significant digits.
                stTemp = stDefaultValue.Substring(iStringPos, 2) + stTemp;
            }
            stValue = stValue + stTemp;
            return stValue;
        }

        /// <summary>
        /// Turns DefaultData bytes into sDefault. Non-string types become one IEC hex literal with
        /// the first byte least significant. Example: bytes 01 02 give 16#0201.
        /// </summary>
        private void GetDefaultData(byte[] byDataArray, SDOITEM item)
        {
            StringBuilder sb = new StringBuilder();
            if (item.sDataType.ToUpperInvariant().Contains("STRING"))
            {
                foreach (byte data in byDataArray)
                {
                    sb.Append(data);
                }
                item.sDefault = sb.ToString();
                return;
            }
            foreach (byte data in byDataArray)
            {
                // Each byte becomes two lowercase hex digits, so the string always has an even
                // length for GetDefaultValue.
                sb.Append(data.ToString("x").PadLeft(2, '0'));
            }
            item.sDefault = GetDefaultValue(sb.ToString());
        }

        /// <summary>
        /// Applies the default, minimum and maximum from an object's Info to the item, using
        /// ItemsElementName to tell what each entry holds. A SubItem entry whose Name equals the
        /// item's current name is descended into, which may also rename the item to its
        /// DisplayName. bHasDefault reports whether this level, not a nested SubItem, set a
        /// default.
        /// </summary>
        private void GetObjectInfoType(object[] items, EtherCATInfo.ItemsChoiceType1[] ItemInfo, SDOITEM item, out bool bHasDefault)
        {
            bHasDefault = false;
            if (items == null)
            {
                return;
            }
            for (int i = 0; i < items.Length; i++)
            {
                switch (ItemInfo[i])
                {
                    case EtherCATInfo.ItemsChoiceType1.DefaultData:
                        byte[] byDataArray = (byte[])items[i];
                        GetDefaultData(byDataArray, item);
                        bHasDefault = true;
                        break;
                    case EtherCATInfo.ItemsChoiceType1.SubItem:
                        EtherCATInfo.ObjectInfoTypeSubItem subitemObj = (EtherCATInfo.ObjectInfoTypeSubItem)items[i];
                        // SubItems whose name differs from the item, or that have no Info, are
                        // ignored.
                        if (subitemObj.Name != item.sName || subitemObj.Info == null)
                        {
                            break;
                        }
                        if (!String.IsNullOrEmpty(subitemObj.Info.DisplayName))
                        {
                            item.sName = subitemObj.Info.DisplayName;
                        }
                        bool bHasSubDefault;
                        GetObjectInfoType(subitemObj.Info.Items, subitemObj.Info.ItemsElementName, item, out bHasSubDefault);
                        break;
                    case EtherCATInfo.ItemsChoiceType1.DefaultValue:
                        // The default text is uppercased and rewritten from #x to 16#, so #x0a
                        // becomes 16#0A.
                        item.sDefault = (string)items[i];
                        item.sDefault = ConvertToIEC(item.sDefault);
                        bHasDefault = true;
                        break;
                    case EtherCATInfo.ItemsChoiceType1.MinValue:
                        item.stMinValue = ConvertToIEC((string)items[i]);
                        break;
                    case EtherCATInfo.ItemsChoiceType1.MaxValue:
                        item.stMaxValue = ConvertToIEC((string)items[i]);
                        break;
                }
            }
        }

        /// <summary>
        /// Same work for a subitem's own Items, which use the other choice enum. Entries of the
        /// wrong runtime type are skipped, and no default flag is reported.
        /// </summary>
        private void GetObjectInfoType(object[] items, EtherCATInfo.ItemsChoiceType[] ItemInfo, SDOITEM item)
        {
            if (items == null)
            {
                return;
            }
            for (int i = 0; i < items.Length; i++)
            {
                switch (ItemInfo[i])
                {
                    case EtherCATInfo.ItemsChoiceType.DefaultValue:
                        string stValue = items[i] as string;
                        if (stValue == null)
                        {
                            break;
                        }
                        item.sDefault = stValue;
                        item.sDefault = ConvertToIEC(item.sDefault);
                        break;
                    case EtherCATInfo.ItemsChoiceType.MinValue:
                        string stMinValue = items[i] as string;
                        if (stMinValue == null)
                        {
                            break;
                        }
                        item.stMinValue = ConvertToIEC(stMinValue);
                        break;
                    case EtherCATInfo.ItemsChoiceType.MaxValue:
                        string stMaxValue = items[i] as string;
                        if (stMaxValue == null)
                        {
                            break;
                        }
                        item.stMaxValue = ConvertToIEC(stMaxValue);
                        break;
                    case EtherCATInfo.ItemsChoiceType.DefaultData:
                        byte[] byDataArray = (byte[])items[i];
                        GetDefaultData(byDataArray, item);
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces the [SG] and [SL] placeholders in a name and returns true if either was
        /// replaced. Example: "Input [SL]" with uiSlot 2 becomes "Input " followed by the name of
        /// the device's second sub-object.
        /// </summary>
        public bool ChangeSGSL(ref string stName, uint uiSlotGroup, uint uiSlot)
        {
            bool bResult = false;
            // Group first, then slot; each replaces every occurrence of its placeholder.
            ChangeSG(ref stName, uiSlotGroup, ref bResult);
            ChangeSL(ref stName, uiSlot, ref bResult);
            return bResult;
        }

        /// <summary>
        /// uiSlot is 1-based: 0, or a value beyond the sub-object count, leaves the name unchanged.
        /// Lookup errors are swallowed.
        /// </summary>
        private void ChangeSL(ref string stName, uint uiSlot, ref bool bResult)
        {
            if (stName.Contains("[SL]"))
            {
                if (Device.MetaObject.SubObjectGuids.Length >= uiSlot && uiSlot > 0)
                {
                    try
                    {
                        // The slot number indexes the device's sub-objects in their stored order.
                        Guid guid = Device.MetaObject.SubObjectGuids[uiSlot - 1];
                        if (APEnvironment.ObjectMgr.ExistsObject(Device.MetaObject.ProjectHandle, guid))
                        {
                            IDeviceObject iec = APEnvironment.ObjectMgr.GetObjectToRead(Device.MetaObject.ProjectHandle, guid)?.Object as IDeviceObject;
                            if (iec != null)
                            {
                                stName = stName.Replace("[SL]", iec.DeviceInfo.Name);
                                bResult = true;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Uses the first slot group with this number that has a name; unnamed groups leave the
        /// placeholder in place.
        /// </summary>
        private void ChangeSG(ref string stName, uint uiSlotGroup, ref bool bResult)
        {
            if (stName.Contains("[SG]"))
            {
                foreach (SlotGroupData slotGroup in _liSlotGroupData)
                {
                    if (slotGroup.uiSlotGroup == uiSlotGroup && !string.IsNullOrEmpty(slotGroup.stSlotName))
                    {
                        stName = stName.Replace("[SG]", slotGroup.stSlotName);
                        bResult = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only profile number 5001 with AddInfo passes AddInfo to CheckSafetyMDP; other profiles
        /// are ignored here.
        /// </summary>
        private void CheckProfile(EtherCATInfo.ProfileType profile)
        {
            if (!profile.ProfileNoSpecified)
            {
                return;
            }
            if (profile.ProfileNo == 5001 && profile.AddInfoSpecified)
            {
                CheckSafetyMDP((UInt32)profile.AddInfo);
            }
        }

        /// <summary>
        /// Builds SdoArray from the device's and the module's dictionaries and, for modular
        /// devices, merges in the directories of the plugged slot modules. A non-empty SdoArray is
        /// returned as is, so the work runs once per instance. An exception while reading profiles
        /// returns what was gathered so far, without the slot merge.
        /// </summary>
        public LDictionary<UInt32, LList<SDOITEM>> CreateObjectDirectoryFromXML()
        {
            if (SdoArray != null && SdoArray.Count > 0)
            {
                return SdoArray;
            }
            // The description must be read first, because the profile readers work on
            // _ethercatdevice and _ethercatmodule.
            ReadDescription();
            // Created before reading, so ReadDictionary and ReadDictDescription have a table to
            // add to.
            SdoArray = new LDictionary<UInt32, LList<SDOITEM>>();
            try
            {
                ReadDeviceProfiles();
                ReadModuleProfiles();
            }
            catch
            {
                // A partial table is returned and kept; since it is not empty, later calls return
                // it without retrying.
                return SdoArray;
            }
            // The slot merge runs when the device declares module PDO groups or slots.
            if (HasModulePdoGroup() || _liSlotData.Count > 0)
            {
                UInt32 uiSlotGroup = 0;
                UInt32 uiSlot = 0;
                UInt32 uiMaxSlotGroup = 0;
                // The highest slot group number, ignoring UInt32.MaxValue, sizes uiSlotGroupArray,
                // which counts the modules seen in each group.
                foreach (SlotData slotData in _liSlotData)
                {
                    if (slotData.uiSlotGroup > uiMaxSlotGroup && slotData.uiSlotGroup != UInt32.MaxValue)
                    {
                        uiMaxSlotGroup = slotData.uiSlotGroup;
                    }
                }
                UInt32[] uiSlotGroupArray = new UInt32[uiMaxSlotGroup + 1];
                bool bFoundSlot = false;
                // uiIndexOfSlot is the 1-based position among occupied slots, while uiSlot counts
                // all adapters, empty ones included, and picks the SlotData.
                uint uiIndexOfSlot = 0;
                foreach (IConnector connector in Device.Connectors)
                {
                    // Only parent connectors of the slot-host module type carry the plugged
                    // modules.
                    if (connector.ConnectorRole == ConnectorRole.Parent && connector.ModuleType == MODULETYPE_SLOT_HOST)
                    {
                        foreach (IAdapter adapter in connector.Adapters)
                        {
                            foreach (Guid guid in adapter.Modules)
                            {
                                // Empty adapter positions hold Guid.Empty; they are skipped but
                                // still advance uiSlot.
                                if (guid != Guid.Empty)
                                {
                                    uiIndexOfSlot++;
                                    SlotData slot = null;
                                    // A SlotData whose group is UInt32.MaxValue is treated as
                                    // having no slot definition.
                                    if (_liSlotData.Count > uiSlot && _liSlotData[(int)uiSlot].uiSlotGroup != (uint)UInt32.MaxValue)
                                    {
                                        slot = _liSlotData[(int)uiSlot];
                                        uiSlotGroup = slot.uiSlotGroup;
                                        bFoundSlot = true;
                                    }
                                    // Counts this module in its group, so the slot shift below
                                    // uses its position within the group.
                                    uiSlotGroupArray[uiSlotGroup]++;
                                    IMetaObject metaObjSlave = APEnvironment.ObjectMgr.GetObjectToRead(Device.MetaObject.ProjectHandle, guid);
                                    if (metaObjSlave != null)
                                    {
                                        if (metaObjSlave.Object is IDeviceObject)
                                        {
                                            // The module's helper gets this helper as its coupler,
                                            // so a module described in the same file reuses this
                                            // parse.
                                            XMLFileHelper helper = new XMLFileHelper(metaObjSlave.Object as IDeviceObject, this);
                                            // Each module builds its own directory through the
                                            // same method, so nested slot hosts are merged
                                            // recursively.
                                            LDictionary<UInt32, LList<SDOITEM>> sdoArray = helper.CreateObjectDirectoryFromXML();
                                            // A safety module makes the whole device a safety
                                            // device.
                                            _bIsSafetyMDP |= helper._bIsSafetyMDP;
                                            foreach (KeyValuePair<UInt32, LList<SDOITEM>> itemList in sdoArray)
                                            {
                                                // These flags are kept per index list and stay set
                                                // once any item of the list had them, so later items
                                                // of the same index are shifted too.
                                                bool bDependsOnSlot = false;
                                                bool bDependsOnSlotGroup = false;
                                                foreach (SDOITEM item in itemList.Value)
                                                {
                                                    if (item.bDependsOnSlot)
                                                    {
                                                        bDependsOnSlot = true;
                                                    }
                                                    if (item.bDependsOnSlotGroup)
                                                    {
                                                        bDependsOnSlotGroup = true;
                                                    }
                                                    if (bFoundSlot)
                                                    {
                                                        // Worked example with group increment 0x10 and slot
                                                        // increment 1: an item at 0x6000 that depends on
                                                        // slot group and slot, sitting in group 1 as that
                                                        // group's second module, moves to 0x6000 + 1*0x10 +
                                                        // (2-1)*1 = 0x6011. Indices inside 0x1600..0x1BFF
                                                        // use the PDO increments instead of the index
                                                        // increments.
                                                        if (bDependsOnSlotGroup)
                                                        {
                                                            if (item.uiIndex > 0x1BFF || item.uiIndex < 0x1600)
                                                            {
                                                                item.uiIndex += uiSlotGroup * slot.uiSlotGroupIndexIncrement;
                                                            }
                                                            else
                                                            {
                                                                item.uiIndex += uiSlotGroup * slot.uiSlotGroupPdoIncrement;
                                                            }
                                                            if (bDependsOnSlot)
                                                            {
                                                                if (item.uiIndex > 0x1BFF || item.uiIndex < 0x1600)
                                                                {
                                                                    item.uiIndex += (uint)(uiSlotGroupArray[uiSlotGroup] - 1) * slot.uiSlotIndexIncrement;
                                                                }
                                                                else
                                                                {
                                                                    item.uiIndex += (uint)(uiSlotGroupArray[uiSlotGroup] - 1) * slot.uiSlotPdoIncrement;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Without a group dependency, the shift uses the
                                                            // overall slot position. Example: the third occupied
                                                            // slot with increment 0x10 moves 0x6000 to 0x6020.
                                                            if (bDependsOnSlot)
                                                            {
                                                                if (item.uiIndex > 0x1BFF || item.uiIndex < 0x1600)
                                                                {
                                                                    item.uiIndex += (uint)(uiIndexOfSlot - 1) * slot.uiSlotIndexIncrement;
                                                                }
                                                                else
                                                                {
                                                                    item.uiIndex += (uint)(uiIndexOfSlot - 1) * slot.uiSlotPdoIncrement;
                                                                }
                                                            }
                                                        }
                                                        // Placeholders in the item name take the slot
                                                        // group's name and the occupied slot's device name.
                                                        if (slot != null)
                                                        {
                                                            ChangeSGSL(ref item.sName, slot.uiSlotGroup, uiIndexOfSlot);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // With no slot definition, the device-wide
                                                        // increments from _slotsData apply.
                                                        if (bDependsOnSlot)
                                                        {
                                                            if (item.uiIndex > 0x1BFF || item.uiIndex < 0x1600)
                                                            {
                                                                item.uiIndex += (uint)(uiIndexOfSlot - 1) * _slotsData.uiSlotIndexIncrement;
                                                            }
                                                            else
                                                            {
                                                                item.uiIndex += (uint)(uiIndexOfSlot - 1) * _slotsData.uiSlotPdoIncrement;
                                                            }
                                                        }
                                                    }
                                                    // Merge rule: an entry already present at the
                                                    // shifted index and subindex wins; new subindices
                                                    // are appended, and new indices are added.
                                                    LList<SDOITEM> sdoItemArray;
                                                    if (SdoArray.TryGetValue(item.uiIndex, out sdoItemArray))
                                                    {
                                                        bool bFoundItem = false;
                                                        foreach (SDOITEM sdoItem in sdoItemArray)
                                                        {
                                                            if (sdoItem.usSubIndex == item.usSubIndex)
                                                            {
                                                                bFoundItem = true;
                                                                break;
                                                            }
                                                        }
                                                        if (!bFoundItem)
                                                        {
                                                            sdoItemArray.Add(item);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        sdoItemArray = new LList<SDOITEM>() { item };
                                                        SdoArray.Add(item.uiIndex, sdoItemArray);
                                                    }
                                                }
                                            }
                                            // Only the module's last inline diagnostics block is
                                            // copied, keyed by slot position for FindMessageText.
                                            if (helper._DiagnosticsType != null)
                                            {
                                                LList<EtherCATInfo.DiagnosticsTypeDiagMessage> diagMessages = new LList<EtherCATInfo.DiagnosticsTypeDiagMessage>();
                                                diagMessages.AddRange(helper._DiagnosticsType.DiagMessage);
                                                _dictDiagMessages.Add(diagMessages, uiIndexOfSlot);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Advances once per adapter, occupied or not.
                        uiSlot++;
                    }
                }
            }
            return SdoArray;
        }

        /// <summary>
        /// Reads the selected module's profile: safety check, a dictionary from the separate file
        /// (string item) or inline (DictionaryType item), and diagnosis messages stored under key
        /// 0.
        /// </summary>
        private void ReadModuleProfiles()
        {
            if (_ethercatmodule?.Profile == null)
            {
                return;
            }
            CheckProfile(_ethercatmodule.Profile);
            // A string item names an external dictionary, read from the dictionary file key rather
            // than from this name.
            if (_ethercatmodule.Profile.Item is string)
            {
                ReadDictDescription();
            }
            if (_ethercatmodule.Profile.Item is EtherCATInfo.DictionaryType)
            {
                EtherCATInfo.DictionaryType dictionary = _ethercatmodule.Profile.Item as EtherCATInfo.DictionaryType;
                ReadDictionary(dictionary);
            }
            if (_ethercatmodule.Profile?.Items1 != null)
            {
                foreach (object item in _ethercatmodule.Profile.Items1)
                {
                    if (item is EtherCATInfo.DiagnosticsType)
                    {
                        _DiagnosticsType = item as EtherCATInfo.DiagnosticsType;
                        LList<EtherCATInfo.DiagnosticsTypeDiagMessage> diagMessages = new LList<EtherCATInfo.DiagnosticsTypeDiagMessage>();
                        diagMessages.AddRange(_DiagnosticsType.DiagMessage);
                        _dictDiagMessages.Add(diagMessages, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the profiles of the first device entry that matches product code and revision,
        /// without hidden revisions. It runs the safety checks and collects channel infos,
        /// diagnosis messages and dictionary entries into the shared fields. SdoArray must exist
        /// for dictionary entries to be kept.
        /// </summary>
        internal void ReadDeviceProfiles()
        {
            // Nothing is read without parsed device entries, for example for a file built from an
            // EtherCATModule document.
            if (_ethercatdevice?.Descriptions?.Devices == null)
            {
                return;
            }
            foreach (EtherCATInfo.EtherCATInfoDescriptionsDevice device in _ethercatdevice.Descriptions.Devices)
            {
                // Entries without profiles are passed over, so the first matching entry that has
                // profiles is read.
                if (DeviceFound(device) && device.Profile != null)
                {
                    // The product code check runs once per entry, before the profiles.
                    CheckSpecialSafety(device);
                    foreach (EtherCATInfo.DeviceTypeProfile profile in device.Profile)
                    {
                        CheckProfile(profile);
                        FillProfiles(profile);
                        ReadDiagDescription(profile);
                        if (profile.Item is string)
                        {
                            ReadDictDescription();
                        }
                        EtherCATInfo.DictionaryType dictionary = profile.Item as EtherCATInfo.DictionaryType;
                        if (dictionary != null)
                        {
                            ReadDictionary(dictionary);
                        }
                    }
                    // Only one entry is read, even if later entries also match.
                    break;
                }
            }
        }

        /// <summary>
        /// Inline diagnostics are added under key 0. A string item means the messages live in the
        /// separate diagnostics file, which is read into _DiagnosticsTypeFile.
        /// </summary>
        private void ReadDiagDescription(EtherCATInfo.DeviceTypeProfile profile)
        {
            if (profile.Items1 == null)
            {
                return;
            }
            foreach (object obj in profile.Items1)
            {
                if (obj is EtherCATInfo.DiagnosticsType)
                {
                    // Each block overwrites _DiagnosticsType, so it holds the last block read.
                    _DiagnosticsType = obj as EtherCATInfo.DiagnosticsType;
                    LList<EtherCATInfo.DiagnosticsTypeDiagMessage> diagMessages = new LList<EtherCATInfo.DiagnosticsTypeDiagMessage>();
                    diagMessages.AddRange(_DiagnosticsType.DiagMessage);
                    _dictDiagMessages.Add(diagMessages, 0);
                }
                if (obj is string)
                {
                    ReadDiagDescription();
                }
            }
        }

        /// <summary>
        /// Marks the device as a safety device when the vendor id is 2 and the upper 16 bits of the
        /// product code are 0x07A8 or 0x1AFE. Example: product code #x07A80000 shifts down to
        /// 0x07A8. Conversion failures leave the flag unchanged.
        /// </summary>
        private void CheckSpecialSafety(EtherCATInfo.EtherCATInfoDescriptionsDevice device)
        {
            if (device.Type?.ProductCode != null)
            {
                if (_ethercatdevice?.Vendor?.Id != null)
                {
                    IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                    uint uiProductCode;
                    uint uiVendorId;
                    if (ConvertHelper.ConvertToUInt32(converter, device.Type.ProductCode.ToUpperInvariant().Replace("#X", "16#"), out uiProductCode)
                        && ConvertHelper.ConvertToUInt32(converter, _ethercatdevice.Vendor.Id.ToUpperInvariant().Replace("#X", "16#"), out uiVendorId))
                    {
                        if (uiVendorId == 0x00000002)
                        {
                            // The shift drops the low word, so all revisions and variants within
                            // that main code match.
                            uint uiMainProductCode = (uint)uiProductCode >> 16;
                            if (uiMainProductCode == 0x07A8 || uiMainProductCode == 0x1AFE)
                            {
                                _bIsSafetyMDP = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds channel infos to _liProfileNos: from Items when present, otherwise one entry built
        /// from ProfileNo and AddInfo when ProfileNo is given.
        /// </summary>
        private void FillProfiles(EtherCATInfo.DeviceTypeProfile profile)
        {
            if (profile.Items != null)
            {
                foreach (object item in profile.Items)
                {
                    FillProfile(profile, item);
                }
                return;
            }
            if (profile.ProfileNoSpecified)
            {
                EtherCATInfo.ProfileTypeChannelInfo channelInfo = new EtherCATInfo.ProfileTypeChannelInfo();
                channelInfo.ProfileNo = profile.ProfileNo;
                channelInfo.AddInfoSpecified = profile.AddInfoSpecified;
                if (profile.AddInfoSpecified)
                {
                    channelInfo.AddInfo = profile.AddInfo;
                }
                _liProfileNos.Add(channelInfo);
            }
        }

        /// <summary>
        /// An int item is a channel count, and the same channel info object is added that many
        /// times. Example: 4 adds four references to one object. ChannelInfo items are added
        /// directly.
        /// </summary>
        private void FillProfile(EtherCATInfo.DeviceTypeProfile profile, object item)
        {
            if (item is int)
            {
                int iNoOfChannel = (int)item;
                if (profile.ProfileNoSpecified)
                {
                    EtherCATInfo.ProfileTypeChannelInfo channelInfo = new EtherCATInfo.ProfileTypeChannelInfo();
                    channelInfo.ProfileNo = profile.ProfileNo;
                    channelInfo.AddInfoSpecified = profile.AddInfoSpecified;
                    if (profile.AddInfoSpecified)
                    {
                        channelInfo.AddInfo = profile.AddInfo;
                    }
                    // A count of 0 or less adds nothing.
                    for (int i = 0; i < iNoOfChannel; i++)
                    {
                        _liProfileNos.Add(channelInfo);
                    }
                }
            }
            if (item is EtherCATInfo.ProfileTypeChannelInfo)
            {
                _liProfileNos.Add(item as EtherCATInfo.ProfileTypeChannelInfo);
            }
        }

        /// <summary>
        /// Picks the name whose LCID has the same low byte as the UI culture's LCID, ignoring the
        /// upper bits. Example: LcId 1031 (0x407) matches a culture with LCID 0x807. Unparsable
        /// LcIds are ignored. Returns empty for null, or when nothing matches and no fallback
        /// exists.
        /// </summary>
        internal string GetStringName(EtherCATInfo.NameType[] names)
        {
            string stName = string.Empty;
            if (names == null)
            {
                return stName;
            }
            CultureInfo actCulture = Thread.CurrentThread.CurrentUICulture;
            string stFallBackName = string.Empty;
            foreach (EtherCATInfo.NameType name in names)
            {
                int iResult;
                if (int.TryParse(name.LcId, out iResult))
                {
                    // The first direct match ends the search at once.
                    if ((iResult & 0xFF) == (actCulture.LCID & 0xFF))
                    {
                        stName = name.Value;
                        break;
                    }
                    // English is fallback for everything
                    if ((iResult & 0xFF) == 0x09)
                    {
                        // The last fallback entry seen is kept.
                        stFallBackName = name.Value;
                    }
                }
            }
            if (string.IsNullOrEmpty(stName))
            {
                stName = stFallBackName;
            }
            return stName;
        }

        /// <summary>
        /// Converts one ESI dictionary into SDOITEMs in SdoArray. Each object becomes an item for
        /// its index. When its type names a dictionary data type, or starts with DT, the item is
        /// resolved to a base or IEC type, and the data type's subitems become separate items with
        /// their own subindices; arrays are expanded element by element, and enum values become
        /// htEnumTexts.
        /// </summary>
        internal void ReadDictionary(EtherCATInfo.DictionaryType dictionary)
        {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            if (dictionary?.Objects != null)
            {
                foreach (EtherCATInfo.ObjectType eObject in dictionary.Objects)
                {
                    // For SoE devices, objects wider than 32 bits are dropped.
                    if (eObject.BitSize > 32 && _bHasSercos)
                    {
                        continue;
                    }
                    SDOITEM item = new SDOITEM();
                    if (_bHasSercos)
                    {
                        item.bIsSercos3 = true;
                    }

                    if (eObject.Index != null)
                    {
                        string stIndex = ConvertToIEC(eObject.Index.Value);
                        // The object's #x index is converted to a number; the slot dependency
                        // flags decide the shifts in CreateObjectDirectoryFromXML.
                        ConvertHelper.ConvertToUInt32(converter, stIndex, out item.uiIndex);
                        if (eObject.Index.DependOnSlotSpecified)
                        {
                            item.bDependsOnSlot = eObject.Index.DependOnSlot;
                        }
                        if (eObject.Index.DependOnSlotGroupSpecified)
                        {
                            item.bDependsOnSlotGroup = eObject.Index.DependOnSlotGroup;
                        }
                    }
                    // The localized name is used when found, and Info's DisplayName may replace it
                    // further down.
                    string stName = GetStringName(eObject.Name);
                    if (!String.IsNullOrEmpty(stName))
                    {
                        item.sName = stName;
                    }
                    if (eObject.Flags != null)
                    {
                        if (_bHasSercos)
                        {
                            if (eObject.Flags.Attribute != null)
                            {
                                string stAttribute = ConvertToIEC(eObject.Flags.Attribute);
                                uint uiAttribute;
                                ConvertHelper.ConvertToUInt32(converter, stAttribute, out uiAttribute);
                                //  Readable Attribute
                                item.bIsReadable = true;
                                // When the attribute bits 0x70000000 are all set, the item stays
                                // read-only. Example: 0x70000000 is read-only, 0x30000000 is
                                // writable.
                                if ((uiAttribute & 0x70000000) != 0x70000000)
                                {
                                    //  Writable Attribute
                                    item.bIsWritable = true;
                                    item.sFlags = "W";
                                }
                            }
                            if (eObject.Flags.PdoMappingSpecified)
                            {
                                EtherCATInfo.ObjectTypeFlagsPdoMapping pdoType = eObject.Flags.PdoMapping;
                                String stPdoMapping = pdoType.ToString();
                                // The PdoMapping enum name is searched for R and T, so a value
                                // named RT makes the item both receive and transmit mappable.
                                if (stPdoMapping.ToUpperInvariant().Contains("R"))
                                {
                                    item.bIsMappable = true;
                                    item.bIsReceivePDO = true;
                                }
                                if (stPdoMapping.ToUpperInvariant().Contains("T"))
                                {
                                    item.bIsMappable = true;
                                    item.bIsTransmitPDO = true;
                                }
                            }
                        }
                        else
                        {
                            // Access text such as rw is uppercased, then W and R set the flags, so
                            // ro gives readable only.
                            if (eObject.Flags.Access != null && eObject.Flags.Access.Value != null)
                            {
                                item.sFlags = eObject.Flags.Access.Value.ToUpperInvariant();
                                item.bIsWritable = item.sFlags.Contains("W");
                                item.bIsReadable = item.sFlags.Contains("R");
                            }
                            if (eObject.Flags.PdoMappingSpecified)
                            {
                                EtherCATInfo.ObjectTypeFlagsPdoMapping pdoType = eObject.Flags.PdoMapping;
                                String stPdoMapping = pdoType.ToString();
                                if (stPdoMapping.ToUpperInvariant().Contains("R"))
                                {
                                    item.bIsMappable = true;
                                    item.bIsReceivePDO = true;
                                }
                                if (stPdoMapping.ToUpperInvariant().Contains("T"))
                                {
                                    item.bIsMappable = true;
                                    item.bIsTransmitPDO = true;
                                }
                            }
                            if (eObject.Flags.SdoAccessSpecified)
                            {
                                // Complete access is allowed only for the CompleteAccess value of
                                // SdoAccess.
                                item.bCompleteAccessPossible = (eObject.Flags.SdoAccess == EtherCATInfo.ObjectTypeFlagsSdoAccess.CompleteAccess);
                            }
                        }
                    }
                    // The size is in bits, straight from BitSize.
                    item.uiSize = (uint)eObject.BitSize;
                    if (eObject.Type != null)
                    {
                        item.sDataType = eObject.Type;
                    }
                    string stComment = GetStringName(eObject.Comment);
                    if (!String.IsNullOrEmpty(stComment))
                    {
                        item.sComment = stComment;
                    }
                    bool bHasDefault;
                    bool bIsEnum = false;
                    EtherCATInfo.DataTypeType dataType = null;
                    // bIsEnum here means the object's type names a data type of this dictionary.
                    // Objects with empty flags are not looked up.
                    if (dictionary.DataTypes != null && item.sFlags != string.Empty)
                    {
                        foreach (EtherCATInfo.DataTypeType type in dictionary.DataTypes)
                        {
                            if (type.Name == item.sDataType)
                            {
                                dataType = type;
                                bIsEnum = true;
                            }
                        }
                    }
                    if (eObject.Info != null)
                    {
                        if (!String.IsNullOrEmpty(eObject.Info.DisplayName))
                        {
                            item.sName = eObject.Info.DisplayName;
                        }
                        GetObjectInfoType(eObject.Info.Items, eObject.Info.ItemsElementName, item, out bHasDefault);
                        // For structured types the object-level default is dropped, because the
                        // subitem defaults are cut from the same DefaultData further down.
                        if (bHasDefault && bIsEnum)
                        {
                            if (dataType?.Items != null)
                            {
                                bool bIsSubItemType = false;
                                foreach (object itemType in dataType.Items)
                                {
                                    if (itemType is EtherCATInfo.SubItemType)
                                    {
                                        bIsSubItemType = true;
                                        break;
                                    }
                                }
                                if (bIsSubItemType)
                                {
                                    item.sDefault = string.Empty;
                                }
                            }
                        }
                    }
                    // Resolution path for dictionary types and DT-prefixed types.
                    if (bIsEnum || (item.sDataType.ToUpperInvariant().StartsWith("DT") && dictionary.DataTypes != null))
                    {
                        // The original type name is kept, because sDataType is replaced below but
                        // the subitem expansion still looks the type up by that name.
                        string stOldDataType = item.sDataType;

                        if (item.sFlags != string.Empty)
                        {
                            foreach (EtherCATInfo.DataTypeType type in dictionary.DataTypes)
                            {
                                if (type.Name == stOldDataType)
                                {
                                    // Priority order: BaseType, then the type name itself if the
                                    // IEC parser accepts it, then an unsigned type chosen by size.
                                    if (type.BaseType != null)
                                    {
                                        item.sDataType = type.BaseType;
                                    }
                                    else
                                    {
                                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(type.Name, false, false, false, false);
                                        ICompiledType compiledType = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
                                        if (compiledType != null && string.Compare(type.Name, compiledType.ToString(), StringComparison.InvariantCultureIgnoreCase) == 0)
                                        {
                                            item.sDataType = type.Name;
                                        }
                                        else
                                        {
                                            // Example: 16 bits becomes UINT; 48 bits with no items
                                            // becomes ARRAY [0..5] OF USINT.
                                            switch (item.uiSize)
                                            {
                                                case 8:
                                                    item.sDataType = "USINT";
                                                    break;
                                                case 16:
                                                    item.sDataType = "UINT";
                                                    break;
                                                case 32:
                                                    item.sDataType = "UDINT";
                                                    break;
                                                case 64:
                                                    item.sDataType = "ULINT";
                                                    break;
                                                default:
                                                    if (type.Items != null && type.Items.Length != 0)
                                                    {
                                                        item.sDataType = "USINT";
                                                    }
                                                    else
                                                    {
                                                        item.sDataType = string.Format("ARRAY [0..{0}] OF USINT", (item.uiSize / 8) - 1);
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // An entry without flags, or whose type is still unresolved, becomes a
                        // header entry with no type, size or default; its subitems carry the data.
                        if (item.sFlags == string.Empty || item.sDataType.ToUpperInvariant().StartsWith("DT"))
                        {
                            item.sFlags = "";
                            item.sDataType = "";
                            item.uiSize = 0;
                            item.sDefault = "";
                        }
                        // The parent item is stored before its subitems, so it comes first in the
                        // index list.
                        AddSDOItem(item);
                        foreach (EtherCATInfo.DataTypeType type in dictionary.DataTypes)
                        {
                            if (type.Name == stOldDataType)
                            {
                                int iSubItemCount = 0;
                                // A header entry takes the data type's total bit size.
                                if (item.uiSize == 0)
                                {
                                    item.uiSize = (uint)type.BitSize;
                                }
                                if (type.Items != null)
                                {
                                    foreach (object eType in type.Items)
                                    {
                                        EtherCATInfo.EnumInfoType enumType = eType as EtherCATInfo.EnumInfoType;
                                        if (enumType != null)
                                        {
                                            int iEnum;
                                            if (int.TryParse(enumType.Enum, out iEnum))
                                            {
                                                // For a duplicate enum value the first text is kept,
                                                // and only the first text of each value is used,
                                                // whatever its language.
                                                if (!item.htEnumTexts.ContainsKey(iEnum))
                                                {
                                                    string stText = enumType.Text[0].Value;
                                                    item.htEnumTexts.Add(iEnum, stText);
                                                }
                                            }
                                        }
                                        EtherCATInfo.SubItemType subType = eType as EtherCATInfo.SubItemType;
                                        if (subType != null)
                                        {
                                            SDOITEM subItem = new SDOITEM();
                                            // Subitems share the parent's index and differ by
                                            // subindex.
                                            subItem.uiIndex = item.uiIndex;
                                            if (subType.SubIdx != null)
                                            {
                                                string stTemp = subType.SubIdx;
                                                stTemp = ConvertToIEC(stTemp);
                                                // The subindex uses #x notation like the index.
                                                ConvertHelper.ConvertToUInt16(converter, stTemp, out subItem.usSubIndex);
                                            }
                                            if (subType.Name != null)
                                            {
                                                subItem.sName = subType.Name;
                                            }
                                            // DisplayName overrides the plain Name when a
                                            // localized text exists.
                                            string stSubName = GetStringName(subType.DisplayName);
                                            if (!String.IsNullOrEmpty(stSubName))
                                            {
                                                subItem.sName = stSubName;
                                            }
                                            stComment = GetStringName(subType.Comment);
                                            if (!String.IsNullOrEmpty(stComment))
                                            {
                                                subItem.sComment = stComment;
                                            }
                                            // The subitem's own flags come first. Without them,
                                            // the subitem inherits access and PDO mapping from the
                                            // object.
                                            if (subType.Flags != null)
                                            {
                                                if (subType.Flags.Access != null && subType.Flags.Access.Value != null)
                                                {
                                                    subItem.sFlags = subType.Flags.Access.Value.ToUpperInvariant();
                                                    subItem.bIsWritable = subItem.sFlags.Contains("W");
                                                    subItem.bIsReadable = subItem.sFlags.Contains("R");
                                                }
                                                if (subType.Flags.PdoMappingSpecified)
                                                {
                                                    EtherCATInfo.SubItemTypeFlagsPdoMapping mapping = subType.Flags.PdoMapping;
                                                    String stPdoMapping = mapping.ToString().ToUpperInvariant();
                                                    if (stPdoMapping.Contains("R"))
                                                    {
                                                        subItem.bIsMappable = true;
                                                        subItem.bIsReceivePDO = true;
                                                    }
                                                    if (stPdoMapping.Contains("T"))
                                                    {
                                                        subItem.bIsMappable = true;
                                                        subItem.bIsTransmitPDO = true;
                                                    }
                                                }
                                            }
                                            else if (eObject.Flags != null)
                                            {
                                                if (eObject.Flags.Access != null && eObject.Flags.Access.Value != null)
                                                {
                                                    subItem.sFlags = eObject.Flags.Access.Value.ToUpperInvariant();
                                                    subItem.bIsWritable = subItem.sFlags.Contains("W");
                                                    subItem.bIsReadable = subItem.sFlags.Contains("R");
                                                }
                                                if (eObject.Flags.PdoMappingSpecified)
                                                {
                                                    EtherCATInfo.ObjectTypeFlagsPdoMapping pdoType = eObject.Flags.PdoMapping;
                                                    String stPdoMapping = pdoType.ToString();
                                                    if (stPdoMapping.ToUpperInvariant().Contains("R"))
                                                    {
                                                        subItem.bIsMappable = true;
                                                        subItem.bIsReceivePDO = true;
                                                    }
                                                    if (stPdoMapping.ToUpperInvariant().Contains("T"))
                                                    {
                                                        subItem.bIsMappable = true;
                                                        subItem.bIsTransmitPDO = true;
                                                    }
                                                }
                                            }
                                            subItem.uiSize = (uint)subType.BitSize;
                                            // The bit offset places the subitem inside the
                                            // parent's data and is used below to cut out its
                                            // default.
                                            subItem.uiBitOffs = (uint)subType.BitOffs;
                                            if (subType.Type != null)
                                            {
                                                subItem.sDataType = subType.Type;
                                            }
                                            // Types named DT...ARR are expanded into one entry per
                                            // element, each sized total bits / element count, with
                                            // consecutive subindices starting at iSubItemCount.
                                            // Example: 64 bits with Elements 4 gives four 16-bit
                                            // entries.
                                            if (subItem.sDataType.ToUpperInvariant().StartsWith("DT") && subItem.sDataType.ToUpperInvariant().EndsWith("ARR"))
                                            {
                                                foreach (EtherCATInfo.DataTypeType subType1 in dictionary.DataTypes)
                                                {
                                                    if (subType1.Name == subItem.sDataType)
                                                    {
                                                        uint uiBitSizeParent = 0;
                                                        uint uiArrayCount = 1;
                                                        string stNewDataType = string.Empty;
                                                        string stElement = string.Empty;
                                                        uiBitSizeParent = (UInt32)subType1.BitSize;
                                                        if (subType1.BaseType != null)
                                                        {
                                                            stNewDataType = subType1.BaseType;
                                                        }
                                                        foreach (object eType1 in subType1.Items)
                                                        {
                                                            EtherCATInfo.ArrayInfoType arrayType1 = eType1 as EtherCATInfo.ArrayInfoType;
                                                            if (arrayType1 != null)
                                                            {
                                                                if (arrayType1.Elements != null)
                                                                {
                                                                    stElement = arrayType1.Elements;
                                                                    stElement = ConvertToIEC(stElement);
                                                                    ConvertHelper.ConvertToUInt32(converter, stElement, out uiArrayCount);
                                                                }
                                                                // Without an Elements value the count stays 1, and
                                                                // the whole array becomes one entry.
                                                                for (int iArrayElement = 0; iArrayElement < uiArrayCount; iArrayElement++)
                                                                {
                                                                    SDOITEM newItem = new SDOITEM
                                                                    {
                                                                        uiIndex = subItem.uiIndex,
                                                                        sName = subItem.sName,
                                                                        sFlags = subItem.sFlags,
                                                                        sDataType = stNewDataType,
                                                                        bIsWritable = subItem.bIsWritable,
                                                                        bIsMappable = subItem.bIsMappable,
                                                                        bIsReadable = subItem.bIsReadable,
                                                                        bIsTransmitPDO = subItem.bIsTransmitPDO,
                                                                        bIsReceivePDO = subItem.bIsReceivePDO,
                                                                        uiSize = uiBitSizeParent / uiArrayCount,
                                                                        usSubIndex = (ushort)iSubItemCount
                                                                    };
                                                                    if (eObject.Info != null)
                                                                    {
                                                                        // Names and defaults come from the object's Info
                                                                        // entry at the same position as the subindex, when
                                                                        // that entry is a SubItem.
                                                                        if (eObject.Info.Items.Length > newItem.usSubIndex)
                                                                        {
                                                                            EtherCATInfo.ObjectInfoTypeSubItem infoItem = eObject.Info.Items[newItem.usSubIndex] as EtherCATInfo.ObjectInfoTypeSubItem;
                                                                            if (infoItem != null)
                                                                            {
                                                                                newItem.sName = infoItem.Name;
                                                                                if (infoItem.Info != null)
                                                                                {
                                                                                    GetObjectInfoType(infoItem.Info.Items, infoItem.Info.ItemsElementName, newItem, out bHasDefault);
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    // The generic name Elements becomes "SubIndex" plus
                                                                    // the subindex in three hex digits; for example,
                                                                    // subindex 10 gives SubIndex 00A.
                                                                    if (newItem.sName == "Elements")
                                                                    {
                                                                        string stEntry = string.Format("SubIndex {0:X03}", newItem.usSubIndex);
                                                                        newItem.sName = stEntry;
                                                                    }
                                                                    AddSDOItem(newItem);
                                                                    iSubItemCount++;
                                                                }
                                                            }
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                            else if (subItem.usSubIndex > 0)
                                            {
                                                // Defaults come first from the subitem's own Info,
                                                // then from the object's Info, which may override
                                                // them.
                                                if (subType.Items != null)
                                                {
                                                    GetObjectInfoType(subType.Items, subType.ItemsElementName, subItem);
                                                }
                                                if (eObject.Info != null)
                                                {
                                                    GetObjectInfoType(eObject.Info.Items, eObject.Info.ItemsElementName, subItem, out bHasDefault);
                                                    if (bHasDefault && bIsEnum)
                                                    {
                                                        if (dataType?.Items != null)
                                                        {
                                                            bool bIsSubItemType = false;
                                                            foreach (object itemType in dataType.Items)
                                                            {
                                                                if (itemType is EtherCATInfo.SubItemType)
                                                                {
                                                                    bIsSubItemType = true;
                                                                    break;
                                                                }
                                                            }
                                                            if (bIsSubItemType)
                                                            {
                                                                for (int iItemCount = 0; iItemCount < eObject.Info.Items.Length; iItemCount++)
                                                                {
                                                                    if (eObject.Info.ItemsElementName[iItemCount] == EtherCATInfo.ItemsChoiceType1.DefaultData)
                                                                    {
                                                                        byte[] byData = (byte[])eObject.Info.Items[iItemCount];
                                                                        // Cuts the subitem's bits out of the object's
                                                                        // DefaultData. Example: BitOffs 16 and BitSize 8
                                                                        // copy bits 16..23, that is byte 2, into
                                                                        // byDataSlot[0]. Bits beyond the data stay 0.
                                                                        byte[] byDataSlot = new byte[(subType.BitSize + 7) / 8];
                                                                        for (int iBitCount = 0; iBitCount < subType.BitSize; iBitCount++)
                                                                        {
                                                                            int iByteCount = iBitCount / 8;
                                                                            int iBitOffs = iBitCount + subType.BitOffs;
                                                                            int iByteOffs = iBitOffs / 8;
                                                                            int iBitMask = 1 << (iBitOffs % 8);
                                                                            if (byData.Length > iByteOffs)
                                                                            {
                                                                                if ((byData[iByteOffs] & iBitMask) != 0)
                                                                                {
                                                                                    byDataSlot[iByteCount] |= (byte)(1 << (iBitCount % 8));
                                                                                }
                                                                            }
                                                                        }
                                                                        GetDefaultData(byDataSlot, subItem);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // A DT-typed subitem collects enum texts from its
                                                // data type and takes its BaseType; one whose type
                                                // still starts with DT is left untyped.
                                                if (subItem.sDataType.ToUpperInvariant().StartsWith("DT"))
                                                {
                                                    foreach (EtherCATInfo.DataTypeType subType1 in dictionary.DataTypes)
                                                    {
                                                        if (subType1.Name == subItem.sDataType)
                                                        {
                                                            if (subType1.Items != null)
                                                            {
                                                                foreach (object eType1 in subType1.Items)
                                                                {
                                                                    EtherCATInfo.EnumInfoType enumType1 = eType1 as EtherCATInfo.EnumInfoType;
                                                                    if (enumType1 != null)
                                                                    {
                                                                        int iEnum;
                                                                        if (int.TryParse(enumType1.Enum, out iEnum))
                                                                        {
                                                                            if (!subItem.htEnumTexts.ContainsKey(iEnum))
                                                                            {
                                                                                string stText = enumType1.Text[0].Value;
                                                                                subItem.htEnumTexts.Add(iEnum, stText);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            if (subType1.BaseType != null)
                                                            {
                                                                subItem.sDataType = subType1.BaseType;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                if (subItem.sDataType.ToUpperInvariant().StartsWith("DT"))
                                                {
                                                    subItem.sDataType = string.Empty;
                                                }
                                                AddSDOItem(subItem);
                                            }
                                        }
                                        // Counts every item of the data type, enum values
                                        // included, so the subindices of expanded arrays follow
                                        // the items before them.
                                        iSubItemCount++;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Plain objects are stored as they are.
                        AddSDOItem(item);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the SDO list from every SLAVE or SLOT connector. Each call for a connector with
        /// host parameters clears _sdoList first, so afterwards the list holds the last such
        /// connector's items.
        /// </summary>
        public void LoadSDOFromConfig()
        {
            foreach (IConnector connector in Device.Connectors)
            {
                if (connector.ModuleType == (int)ModulePluginInfo.ModuleType.SLAVE || connector.ModuleType == (int)ModulePluginInfo.ModuleType.SLOT)
                {
                    LoadSDOFromConfig(connector);
                }
            }
        }

        /// <summary>
        /// Rebuilds _sdoList from the connector's host parameters: a count parameter, then one
        /// structured parameter per SDO at ETC_SDO_START_ADDRESS + i, plus one at
        /// ETC_SDO_START_ADDRESS_EXTENDED + i for long values. Type and enum texts come from
        /// SdoArray when it is loaded. An error on one parameter skips only that parameter.
        /// </summary>
        public void LoadSDOFromConfig(IConnector con)
        {
            // A connector without host parameters leaves _sdoList as it was.
            if (con.HostParameterSet.Count == 0)
            {
                return;
            }

            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            int iNumberOfSDOs = 0;
            _sdoList.Clear();
            if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
            {
                string stSize = con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS).Value;
                if (!String.IsNullOrEmpty(stSize))
                {
                    // A missing or unparsable count reads no SDOs at all.
                    int.TryParse(stSize, out iNumberOfSDOs);
                }
            }
            int iLine = 1;
            int iParamOffsInSection = 0;
            // iParamOffsInSection is the address of the first parameter in the SDO section; saved
            // jump targets are shifted back by it when loaded.
            bool bFirst = false;
            for (int iAddress = 0; iAddress < iNumberOfSDOs; iAddress++)
            {
                IParameter param;
                long iHostParam = ETCConstants.ETC_SDO_START_ADDRESS + iAddress;
                param = con.HostParameterSet.GetParameter(iHostParam);
                if (param != null && param.Section != null)
                {
                    if (param.Section.Name == ETCConstants.ETC_PARAMETERSECTION_SDO)
                    {
                        if (!bFirst)
                        {
                            bFirst = true;
                            iParamOffsInSection = iAddress;
                        }
                    }
                }
                try
                {
                    // Missing parameters and parameters without read or write access are skipped.
                    // An item is read-only when its right is exactly AR_READ.
                    if (param != null && (param.GetAccessRight(false) & ((AccessRight.AR_READ | AccessRight.AR_WRITE))) > 0)
                    {
                        AccessRight eAccessRight = param.GetAccessRight(false);
                        SDOITEM item = new SDOITEM();
                        item.bReadOnly = false;
                        if (eAccessRight == AccessRight.AR_READ)
                        {
                            item.bReadOnly = true;
                        }
                        string stValue = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_INDEX].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            ConvertHelper.ConvertToUInt32(converter, stValue, out item.uiIndex);
                        }
                        stValue = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_SUBINDEX].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            ConvertHelper.ConvertToUInt16(converter, stValue, out item.usSubIndex);
                        }
                        if (SdoArray != null)
                        {
                            // SdoArray supplies the enum texts and the type of the matching entry.
                            // The type may still be replaced below by the value's description.
                            LList<SDOITEM> itemList = FindItemsInArray(item.uiIndex);
                            if (itemList != null)
                            {
                                for (int iCount = 0; iCount < itemList.Count; iCount++)
                                {
                                    SDOITEM newItem = itemList[iCount];
                                    if (newItem.uiIndex == item.uiIndex && newItem.usSubIndex == item.usSubIndex)
                                    {
                                        item.htEnumTexts = newItem.htEnumTexts;
                                        item.sDataType = newItem.sDataType;
                                    }
                                }
                            }
                        }
                        stValue = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_SIZE].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            ushort iSize;
                            ConvertHelper.ConvertToUInt16(converter, stValue, out iSize);
                            item.uiSize = iSize;
                        }
                        IDataElement paramValue = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE];
                        // When the value element's description is accepted by
                        // ETCHelper.CheckDataType, it overrides the type from the directory.
                        if (ETCHelper.CheckDataType(paramValue.Description))
                        {
                            item.sDataType = paramValue.Description;
                        }
                        if (!string.IsNullOrEmpty(paramValue?.Value))
                        {
                            stValue = paramValue.Value;
                            // The stored value is shown in the item's type; for example, 65535 for
                            // an INT becomes -1.
                            item.sValue = ConvertSDOValueFromConfig(item, stValue);
                        }
                        stValue = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE].DefaultValue;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            item.sDefaultValue = stValue;
                        }
                        stValue = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            // The converter reads IEC boolean text such as TRUE and FALSE.
                            item.bAbortWhenError = converter.GetBoolean(stValue);
                        }
                        stValue = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            item.bJumpLineWhenError = converter.GetBoolean(stValue);
                        }
                        stValue = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_LINE].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            UInt16 uiTemp;
                            ConvertHelper.ConvertToUInt16(converter, stValue, out uiTemp);
                            item.uiJumpLine = uiTemp;
                            if (item.bJumpLineWhenError)
                            {
                                // Example: when the first SDO parameter sits at address 2 and the
                                // stored line is 5, the jump line becomes 3.
                                item.uiJumpLine -= (uint)iParamOffsInSection;
                            }
                        }
                        if (param.SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_TRANSITION))
                        {
                            IDataElement iValue = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_TRANSITION];
                            if (iValue.IsEnumeration)
                            {
                                item.sTransition = iValue.EnumerationValue.VisibleName;
                            }
                        }
                        if (param.SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_COMPLETE))
                        {
                            // Unparsable text sets the flag to false, because TryParse writes
                            // false on failure.
                            bool.TryParse(param.SubElements[ETCConstants.CAN_PARAMETER_SDO_COMPLETE].Value, out item.bCompleteAccess);
                        }
                        if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT))
                        {
                            bool.TryParse(param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT].Value, out item.bDependsOnSlot);
                        }
                        if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP))
                        {
                            bool.TryParse(param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP].Value, out item.bDependsOnSlotGroup);
                        }
                        // Line numbers count the accepted items from 1.
                        item.uiLine = (uint)iLine++;
                        item.sName = param.VisibleName;
                        item.sComment = param.Description;
                        GetAdditionalSdoItemData(item);
                        // The extended parameter holds arrays, reals and long values in brackets.
                        // The brackets are stripped, so [1,2,3] becomes 1,2,3.
                        iHostParam = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + iAddress;
                        if (con.HostParameterSet.Contains(iHostParam))
                        {
                            IParameter eParam = con.HostParameterSet.GetParameter(iHostParam);
                            if (!string.IsNullOrEmpty(eParam.Value))
                            {
                                item.sValue = eParam.Value.Replace("[", string.Empty).Replace("]", string.Empty);
                            }
                            if (!string.IsNullOrEmpty(eParam.DefaultValue))
                            {
                                item.sDefaultValue = eParam.DefaultValue.Replace("[", string.Empty).Replace("]", string.Empty);
                            }
                            if (eParam is IDataElement2 && (eParam as IDataElement2).HasBaseType)
                            {
                                item.sDataType = eParam.BaseType;
                            }
                        }
                        // Only items that got through without an exception are added.
                        _sdoList.Add(item);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Copies min and max from the first directory entry with the same index and subindex; an
        /// item with no match keeps its own values.
        /// </summary>
        internal void GetAdditionalSdoItemData(SDOITEM item)
        {
            LList<SDOITEM> itemList;
            if (SdoArray != null && SdoArray.TryGetValue(item.uiIndex, out itemList))
            {
                SDOITEM tempItem = itemList.FirstOrDefault(x => x.usSubIndex == item.usSubIndex);
                if (tempItem != null)
                {
                    item.stMaxValue = tempItem.stMaxValue;
                    item.stMinValue = tempItem.stMinValue;
                }
            }
        }

        /// <returns>returns true if SDO is valid</returns>
        internal static bool CheckValues(string stDatatype, string stValues)
        {
            // Builds an IEC literal list from the values, each prefixed with the element type's
            // text, and scans it token by token. Every non-comma token counts against the element
            // limit Size / BaseType size. A whitespace type, or any parser or scanner error,
            // yields false.
            try
            {
                // 0x prefixes become IEC 16# prefixes before scanning, so 0x1F is read as 16#1F.
                stValues = stValues.ToUpperInvariant().Replace("0X", "16#");
                if (!String.IsNullOrWhiteSpace(stDatatype))
                {
                    IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDatatype, false, false, false, false);
                    ICompiledType compiledType = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
                    int iMaxSize = compiledType.Size(null);
                    int iBaseSize = compiledType.BaseType.Size(null);
                    int iCount = 0;
                    // Spaces are removed and every comma is followed by a fresh type prefix, so
                    // the values 1, 2 become type#1,type#2.
                    String stValue = compiledType.BaseType + "#" + stValues.Replace(" ", "").Replace(",", "," + compiledType.BaseType + "#");
                    // BIT and BOOL values are written as BOOL literals without 16#.
                    if (stDatatype.ToUpperInvariant() == "BIT" || stDatatype.ToUpperInvariant() == "BOOL")
                    {
                        stValue = stValue.Replace("BIT", "BOOL");
                        stValue = stValue.Replace("16#", "");
                    }
                    scanner.Initialize(stValue);
                    IToken token;
                    scanner.GetNext(out token);
                    do
                    {
                        if (token.Type == TokenType.INTEGER)
                        {
                            ulong uiValue;
                            bool bIsUnsigned;
                            Operator op;
                            bool bOutOfRange;
                            scanner.GetInteger(token, out uiValue, out bIsUnsigned, out op, out bOutOfRange);
                            // An out-of-range integer with a 16# prefix is accepted only if its
                            // bytes above the type size are zero. Any other out-of-range integer
                            // fails.
                            if (bOutOfRange)
                            {
                                if (op != default(Operator))
                                {
                                    if (stValue.Substring(token.SourceOffset, token.Length).Contains("16#"))
                                    {
                                        // The value's 8 bytes are checked from the type size
                                        // upward; for a 2-byte type, bytes 2 to 7 must be zero.
                                        byte[] byData = BitConverter.GetBytes(uiValue);
                                        for (int i = compiledType.Size(null); i < byData.Length; i++)
                                        {
                                            if (byData[i] != 0)
                                            {
                                                return false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                        else if (token.Type == TokenType.BOOL)
                        {
                            scanner.GetBoolean(token);
                        }
                        else if (token.Type == TokenType.REAL)
                        {
                            // Reals are valid only for REAL or LREAL element types, and string
                            // tokens always fail.
                            if (compiledType.BaseType.Class != TypeClass.REAL && compiledType.BaseType.Class != TypeClass.LREAL)
                            {
                                return false;
                            }
                            double dValue;
                            Operator op;
                            bool bOutOfRange;
                            scanner.GetReal(token, out dValue, out op, out bOutOfRange);
                            if (bOutOfRange)
                            {
                                return false;
                            }
                        }
                        else if (token.Type == TokenType.STRING)
                        {
                            return false;
                        }
                        if (token.Type != TokenType.COMMA)
                        {
                            iCount++;
                        }
                        if (iCount > (iMaxSize / iBaseSize))
                        {
                            return false;
                        }
                        scanner.GetNext(out token);
                    }
                    while (token.Type != TokenType.EOF);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Converts an item value into the text stored in the project: 0x becomes 16#, booleans
        /// become 0 or 1, and negative integers are stored as the unsigned number of their raw
        /// bytes. Example: INT -1 gives bytes FF FF, padded to FF FF 00 00 and stored as 65535.
        /// Anything else, or a parse error, returns the uppercased text.
        /// </summary>
        internal static string ConvertSDOValueToConfig(SDOITEM item)
        {
            string stValue = item.sValue.ToUpperInvariant().Replace("0X", "16#");
            if (string.IsNullOrEmpty(item.sDataType))
            {
                return stValue;
            }
            // The type test is case-insensitive, and bool.TryParse accepts TRUE and FALSE in any
            // case.
            if (item.sDataType.ToLowerInvariant() == "bool" || item.sDataType.ToLowerInvariant() == "bit")
            {
                bool bValue;
                if (bool.TryParse(stValue, out bValue))
                {
                    if (bValue == false)
                    {
                        return "0";
                    }
                    return "1";
                }
            }
            try
            {
                object oValue;
                TypeClass typeClass;
                // When GetInteger yields no long, or throws, stValue stays as computed above.
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(item.sValue, out oValue, out typeClass);
                if (oValue is long)
                {
                    long value = (long)oValue;
                    if (value < 0)
                    {
                        IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(item.sDataType, false, false, false, false);
                        ICompiledType compiledType = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
                        // The raw bytes come LSB first, and at most four of them are kept.
                        byte[] byOriginal = APEnvironment.LanguageModelMgr.ConvertToRaw(oValue, compiledType, Guid.Empty, ByteOrder.LSBFirst);
                        byte[] byData = new byte[4];
                        for (int i = 0; i < byOriginal.Length && i < byData.Length; i++)
                        {
                            byData[i] = byOriginal[i];
                        }
                        stValue = BitConverter.ToUInt32(byData, 0).ToString();
                    }
                }
            }
            catch
            {
            }
            return stValue;
        }

        /// <summary>
        /// Reverse of ConvertSDOValueToConfig: the stored integer is laid out as 4 little-endian
        /// bytes, cut or padded to the type size, and read back as the item type. Example: 65535
        /// for INT gives -1, and 258 for ARRAY[0..1] OF BYTE gives 2,1. Values that aren't
        /// integers, and items without a type, are returned unchanged.
        /// </summary>
        internal static string ConvertSDOValueFromConfig(SDOITEM item, string stValue)
        {
            string retSValue = stValue;
            if (string.IsNullOrEmpty(item.sDataType))
            {
                return retSValue;
            }
            try
            {
                object oValue;
                TypeClass typeClass;
                APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(stValue, out oValue, out typeClass);
                byte[] byData;
                if (oValue is long)
                {
                    long value = (long)oValue;
                    if (value < 0)
                    {
                        // Negative values go through Int32, so they must fit 32 bits; larger
                        // values throw and the input is returned.
                        byData = BitConverter.GetBytes(Convert.ToInt32(oValue));
                    }
                    else
                    {
                        byData = BitConverter.GetBytes(Convert.ToUInt32(oValue));
                    }
                }
                else
                {
                    byData = BitConverter.GetBytes(Convert.ToUInt32(oValue));
                }
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(item.sDataType, false, false, false, false);
                ICompiledType compiledType = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
                // The buffer has the type's size, so a USINT keeps only the lowest byte, and types
                // wider than 4 bytes get zero upper bytes.
                byte[] byArray = new byte[compiledType.Size(null)];
                for (int i = 0; i < byArray.Length && i < byData.Length; i++)
                {
                    byArray[i] = byData[i];
                }
                // Array elements are joined with commas in invariant culture, the form SaveSDOItem
                // wraps in brackets.
                if (compiledType.Class == TypeClass.ARRAY)
                {
                    object oArrayValue = APEnvironment.LanguageModelMgr.ConvertRaw(byArray, compiledType, Guid.Empty, ByteOrder.LSBFirst);
                    StringBuilder sbValue = new StringBuilder();
                    bool bFirst = true;
                    foreach (object oneValue in oArrayValue as object[])
                    {
                        if (!bFirst)
                        {
                            sbValue.Append(",");
                        }
                        sbValue.Append(Convert.ToString(oneValue, System.Globalization.CultureInfo.InvariantCulture));
                        bFirst = false;
                    }
                    retSValue = sbValue.ToString();
                }
                else
                {
                    oValue = APEnvironment.LanguageModelMgr.ConvertRaw(byArray, compiledType, Guid.Empty, ByteOrder.LSBFirst);
                    retSValue = Convert.ToString(oValue, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch
            {
            }
            return retSValue;
        }

        /// <summary>
        /// Same as LoadSDOFromConfig, for Sercos IDNs. Only connectors that have an IDN count are
        /// read, and each read clears _idnList.
        /// </summary>
        public void LoadIDNFromConfig()
        {
            foreach (IConnector connector in Device.Connectors)
            {
                if (connector.ModuleType == (int)ModulePluginInfo.ModuleType.SLAVE || connector.ModuleType == (int)ModulePluginInfo.ModuleType.SLOT)
                {
                    if (connector.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
                    {
                        LoadIDNFromConfig(connector);
                    }
                }
            }
        }

        /// <summary>
        /// Reads IDN parameters like the SDO variant, but accepts only read-write parameters and
        /// marks every item as Sercos. An extended parameter means complete access.
        /// </summary>
        public void LoadIDNFromConfig(IConnector con)
        {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            int iNumberOfSDOs = 0;
            _idnList.Clear();
            if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
            {
                string stSize = con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS).Value;
                if (!String.IsNullOrEmpty(stSize))
                {
                    int.TryParse(stSize, out iNumberOfSDOs);
                }
            }
            int iLine = 1;
            int iParamOffsInSection = 0;
            bool bFirst = false;
            for (int iAddress = 0; iAddress < iNumberOfSDOs; iAddress++)
            {
                IParameter param;
                long iHostParam = ETCConstants.ETC_IDN_START_ADDRESS + iAddress;
                param = con.HostParameterSet.GetParameter(iHostParam);
                // The first parameter of the IDN section sets the offset used for jump lines, as
                // in the SDO variant.
                if (param != null && param.Section.Name == ETCConstants.ETC_PARAMETERSECTION_IDN)
                {
                    if (!bFirst)
                    {
                        bFirst = true;
                        iParamOffsInSection = iAddress;
                    }
                }
                try
                {
                    if (param != null && param.GetAccessRight(false) == AccessRight.AR_READ_WRITE)
                    {
                        SDOITEM item = new SDOITEM();
                        item.bIsSercos3 = true;
                        item.bReadOnly = false;
                        string stValue = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_IDN].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            ConvertHelper.ConvertToUInt32(converter, stValue, out item.uiIndex);
                        }
                        stValue = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_SIZE].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            ushort iSize;
                            ConvertHelper.ConvertToUInt16(converter, stValue, out iSize);
                            item.uiSize = iSize;
                        }
                        if (SdoArray != null)
                        {
                            LList<SDOITEM> itemList = FindItemsInArray(item.uiIndex);
                            if (itemList != null)
                            {
                                for (int iCount = 0; iCount < itemList.Count; iCount++)
                                {
                                    SDOITEM newItem = itemList[iCount];
                                    if (newItem.uiIndex == item.uiIndex && newItem.usSubIndex == item.usSubIndex)
                                    {
                                        item.htEnumTexts = newItem.htEnumTexts;
                                        // The type taken from the directory is checked against the
                                        // entry's size by ETCHelper.
                                        item.sDataType = ETCHelper.CheckDataType(newItem.sDataType, newItem.uiSize);
                                    }
                                }
                            }
                        }
                        IDataElement paramValue = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_VALUE];
                        if (ETCHelper.CheckDataType(paramValue.Description))
                        {
                            item.sDataType = paramValue.Description;
                        }
                        if (!string.IsNullOrEmpty(paramValue?.Value))
                        {
                            stValue = paramValue.Value;
                            item.sValue = ConvertSDOValueFromConfig(item, stValue);
                        }
                        stValue = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_ABORTIFERROR].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            item.bAbortWhenError = converter.GetBoolean(stValue);
                        }
                        stValue = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_JUMPTOLINE].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            item.bJumpLineWhenError = converter.GetBoolean(stValue);
                        }
                        stValue = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_LINE].Value;
                        if (!String.IsNullOrEmpty(stValue))
                        {
                            UInt16 uiTemp;
                            ConvertHelper.ConvertToUInt16(converter, stValue, out uiTemp);
                            item.uiJumpLine = uiTemp;
                            if (item.bJumpLineWhenError)
                            {
                                item.uiJumpLine -= (uint)iParamOffsInSection;
                            }
                        }
                        if (param.SubElements.Contains(ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION))
                        {
                            IDataElement iValue = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION];
                            if (iValue.IsEnumeration)
                            {
                                item.sTransition = iValue.EnumerationValue.VisibleName;
                            }
                        }
                        if (param.SubElements.Contains(ETCConstants.SERCOS_PARAMETER_SOE_CHN))
                        {
                            // The Sercos channel is taken when present; unparsable text gives 0.
                            int.TryParse(param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_CHN].Value, out item.iSercosChannel);
                        }
                        item.uiLine = (uint)iLine++;
                        item.sName = param.VisibleName;
                        item.sComment = param.Description;
                        if (SdoArray != null)
                        {
                            LList<SDOITEM> itemList = FindItemsInArray(item.uiIndex);
                            if (itemList != null)
                            {
                                for (int iCount = 0; iCount < itemList.Count; iCount++)
                                {
                                    SDOITEM newItem = itemList[iCount];
                                    if (newItem.uiIndex == item.uiIndex && newItem.usSubIndex == item.usSubIndex)
                                    {
                                        item.htEnumTexts = newItem.htEnumTexts;
                                    }
                                }
                            }
                        }
                        iHostParam = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + iAddress;
                        if (con.HostParameterSet.Contains(iHostParam))
                        {
                            // An extended parameter marks complete access, and its bracketed value
                            // replaces the structured one.
                            item.bCompleteAccess = true;
                            stValue = con.HostParameterSet.GetParameter(iHostParam).Value;
                            item.sValue = stValue.Replace("[", string.Empty).Replace("]", string.Empty);
                        }
                        _idnList.Add(item);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Writes one SDO item to ETC_SDO_START_ADDRESS + iAddress as a structured parameter.
        /// Values that don't fit there (complete access, reals, arrays, more than 32 bits) go to
        /// ETC_SDO_START_ADDRESS_EXTENDED + iAddress. An existing parameter is recreated when its
        /// name, comment or read-only state changed, because those are set at creation.
        /// </summary>
        private void SaveSDOItem(SDOITEM item, int iAddress, IParameterSet2 paramset, IParameterSection2 section)
        {
            IConverterToIEC converter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.NORMAL);
            IStringTable stringtable = paramset.StringTable;
            string stName = item.sName;
            // Unnamed items are named index:subindex, as formatted by the IEC converter.
            if (stName == string.Empty)
            {
                string stIndex = converter.GetInteger(item.uiIndex, TypeClass.UINT);
                string stSubIndex = converter.GetInteger(item.usSubIndex, TypeClass.USINT);
                stName = stIndex + ":" + stSubIndex;
            }
            bool bIsArray = false;
            if (item.sDataType.ToLowerInvariant().Contains("array"))
            {
                // The array size comes from the value count at 8 bits each, so three values give
                // 24 bits.
                string[] asValues = item.sValue.Split(',');
                item.uiSize = (uint)(asValues.Length * 8);
                bIsArray = true;
            }
            long iHostParam = ETCConstants.ETC_SDO_START_ADDRESS + iAddress;
            bool bIsReal = item.sDataType.ToLowerInvariant().Contains("real");
            IStringRef typeRef = stringtable.CreateStringRef("", "", stName);
            IStringRef commentRef = stringtable.CreateStringRef("", "", item.sComment);
            AccessRight type = AccessRight.AR_READ | AccessRight.AR_WRITE;
            if (item.bReadOnly)
            {
                type = AccessRight.AR_READ;
            }
            try
            {
                IParameter param = null;
                if (paramset.Contains(iHostParam))
                {
                    param = paramset.GetParameter(iHostParam);
                    AccessRight accessRight = param.GetAccessRight(false);
                    // Example: a stored AR_READ parameter for an item that is no longer read-only
                    // counts as changed, as does the reverse.
                    bool bChanged = (accessRight != AccessRight.AR_READ && item.bReadOnly) || (accessRight == AccessRight.AR_READ && !item.bReadOnly);
                    if ((param.VisibleName != stName || param.Description != item.sComment) | bChanged)
                    {
                        paramset.RemoveParameter(iHostParam);
                        param = null;
                    }
                }
                if (param == null)
                {
                    // New parameters get the SDO struct type from the local types, with the item's
                    // access as the online right.
                    param = paramset.AddParameter(iHostParam, typeRef, commentRef, AccessRight.AR_READ, type, ChannelType.ANY, 
                        "localTypes:" + ETCConstants.CAN_STRUCT_SDO, section);
                }
                // Index and subindex are written as IEC integer text, which LoadSDOFromConfig
                // converts back.
                string stValue = converter.GetInteger(item.uiIndex, TypeClass.UINT);
                param.SubElements[ETCConstants.CAN_PARAMETER_SDO_INDEX].Value = stValue;
                stValue = converter.GetInteger(item.usSubIndex, TypeClass.USINT);
                param.SubElements[ETCConstants.CAN_PARAMETER_SDO_SUBINDEX].Value = stValue;
                param.SubElements[ETCConstants.CAN_PARAMETER_SDO_SIZE].Value = item.uiSize.ToString();
                IDataElement dataElem = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_VALUE];
                if (!string.IsNullOrEmpty(item.sDataType))
                {
                    IStringRef elementTypeRef = stringtable.CreateStringRef("", "", item.sDataType);
                    (dataElem as IDataElement4).SetDescription(elementTypeRef);
                }
                // The structured value is left empty when the extended parameter carries the
                // value.
                if (!item.bCompleteAccess && !bIsReal && !bIsArray)
                {
                    dataElem.Value = ConvertSDOValueToConfig(item);
                }
                else
                {
                    dataElem.Value = string.Empty;
                }
                param.SubElements[ETCConstants.CAN_PARAMETER_SDO_ABORTIFERROR].Value = item.bAbortWhenError.ToString().ToUpperInvariant();
                param.SubElements[ETCConstants.CAN_PARAMETER_SDO_JUMPTOLINE].Value = item.bJumpLineWhenError.ToString().ToUpperInvariant();
                param.SubElements[ETCConstants.CAN_PARAMETER_SDO_LINE].Value = item.uiJumpLine.ToString();
                if (param.SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_TRANSITION))
                {
                    IDataElement enumElem = param.SubElements[ETCConstants.CAN_PARAMETER_SDO_TRANSITION];
                    if (enumElem.IsEnumeration)
                    {
                        // The transition is chosen by visible name; when no value matches, the
                        // previous one stays.
                        foreach (IEnumerationValue enumVal in (enumElem as IEnumerationDataElement).EnumerationValues)
                        {
                            if (enumVal.VisibleName == item.sTransition)
                            {
                                enumElem.EnumerationValue = enumVal;
                                break;
                            }
                        }
                    }
                }
                if (param.SubElements.Contains(ETCConstants.CAN_PARAMETER_SDO_COMPLETE))
                {
                    param.SubElements[ETCConstants.CAN_PARAMETER_SDO_COMPLETE].Value = item.bCompleteAccess.ToString();
                }
                if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT))
                {
                    param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOT].Value = item.bDependsOnSlot.ToString();
                }
                if (param.SubElements.Contains(ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP))
                {
                    param.SubElements[ETCConstants.ETC_PARAMETER_ENTRY_DEPENDONSLOTGROUP].Value = item.bDependsOnSlotGroup.ToString();
                }
            }
            catch
            {
            }
            // Example: complete access of 64 bits is stored as std:ARRAY[0..7] OF BYTE with value
            // [..], and a real32 as std:REAL.
            if (item.bCompleteAccess || bIsReal || bIsArray || item.uiSize > 32)
            {
                IParameter param = null;
                iHostParam = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + iAddress;
                string stDataType;
                if (item.bCompleteAccess || bIsArray)
                {
                    stDataType = string.Format("std:ARRAY[0..{0}] OF BYTE", (item.uiSize / 8) - 1);
                }
                else
                {
                    switch (item.sDataType.ToLowerInvariant())
                    {
                        case "real":
                        case "real32":
                            stDataType = "std:REAL";
                            break;
                        case "real64":
                        case "lreal":
                            stDataType = "std:LREAL";
                            break;
                        default:
                            stDataType = "std:" + item.sDataType;
                            break;
                    }
                }
                if (paramset.Contains(iHostParam))
                {
                    param = paramset.GetParameter(iHostParam);
                    // A type change also forces recreation, because the type is fixed at creation.
                    string stOldDataType = "std:" + param.GetTypeString();
                    if (param.VisibleName != stName || param.Description != item.sComment || stOldDataType != stDataType)
                    {
                        paramset.RemoveParameter(iHostParam);
                        param = null;
                    }
                }
                if (param == null)
                {
                    param = paramset.AddParameter(iHostParam, typeRef, commentRef, AccessRight.AR_READ, type, ChannelType.ANY, stDataType, section);
                }
                if (param != null)
                {
                    if (item.bCompleteAccess || bIsArray)
                    {
                        // Arrays and complete-access values are stored in brackets;
                        // LoadSDOFromConfig strips them again.
                        param.Value = "[" + item.sValue + "]";
                    }
                    else
                    {
                        param.Value = item.sValue;
                    }
                }
            }
            else
            {
                // Otherwise any extended parameter left from an earlier save is removed.
                iHostParam = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + iAddress;
                if (paramset.Contains(iHostParam))
                {
                    paramset.RemoveParameter(iHostParam);
                }
            }
        }

        public ArrayList GetSDOList
        {
            get
            {
                return _sdoList;
            }
        }

        public ArrayList GetIDNList
        {
            get
            {
                return _idnList;
            }
        }

        /// <summary>
        /// Removes the count parameter and the SDO parameters beyond the current list length, or
        /// all of them with bDeleteAll. Example: with 5 stored and 3 in _sdoList, addresses 3 and 4
        /// are removed, and 0 to 2 are overwritten by the next save.
        /// </summary>
        public void DeleteSDOConfig(IConnector con, bool bDeleteAll)
        {
            int iNumberOfSDOs = 0;
            if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
            {
                string stSize = con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS).Value;
                if (stSize != null && stSize != "")
                {
                    int.TryParse(stSize, out iNumberOfSDOs);
                }
                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS);
            }
            int iCount = _sdoList.Count;
            if (bDeleteAll)
            {
                iCount = 0;
            }
            for (int iAddress = iCount; iAddress < iNumberOfSDOs; iAddress++)
            {
                long iHostParam = ETCConstants.ETC_SDO_START_ADDRESS + iAddress;
                if (con.HostParameterSet.Contains(iHostParam))
                {
                    con.HostParameterSet.RemoveParameter(iHostParam);
                }
                iHostParam = ETCConstants.ETC_SDO_START_ADDRESS_EXTENDED + iAddress;
                if (con.HostParameterSet.Contains(iHostParam))
                {
                    con.HostParameterSet.RemoveParameter(iHostParam);
                }
            }
        }

        /// <summary>
        /// Saves the SDO list to each SLAVE or SLOT connector with the child role.
        /// </summary>
        public void SaveSDOToConfig()
        {
            foreach (IConnector connector in Device.Connectors)
            {
                if (connector.ModuleType == (int)ModulePluginInfo.ModuleType.SLAVE || connector.ModuleType == (int)ModulePluginInfo.ModuleType.SLOT)
                {
                    if (connector.ConnectorRole == ConnectorRole.Child)
                    {
                        SaveSDOToConfig(connector);
                    }
                }
            }
        }

        /// <summary>
        /// Trims old parameters, makes sure the SDO section and the count parameter exist, then
        /// writes each item at consecutive addresses. The object directory is built first if
        /// missing, so SaveSdoArray can fill in types.
        /// </summary>
        public void SaveSDOToConfig(IConnector con)
        {
            DeleteSDOConfig(con, false);
            IParameterSet2 parameterSet = null;
            IStringTable stringTable = null;
            try
            {
                parameterSet = (IParameterSet2)con.HostParameterSet;
                stringTable = parameterSet.StringTable;
            }
            catch
            {
            }
            if (parameterSet == null)
            {
                return;
            }
            IParameterSection2 slots = SectionHelper.GetOrCreateSection(parameterSet, null, ETCConstants.ETC_PARAMETERSECTION_SDO);
            if (slots == null)
            {
                return;
            }
            IStringRef typeRef = stringTable.CreateStringRef("", "", "");
            IStringRef commentRef = stringTable.CreateStringRef("", "", ETCConstants.ETC_NAME_NUMBER_OF_SDO_CONFIGS);
            if (!parameterSet.Contains(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS))
            {
                parameterSet.AddParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS, commentRef, typeRef, AccessRight.AR_READ, AccessRight.AR_READ_WRITE, ChannelType.ANY, "std:UINT", slots);
            }
            // The count equals the list length, matching the addresses 0..n-1 written below.
            IParameter param = parameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_SDO_ADDRESS);
            param.Value = _sdoList.Count.ToString();
            uint uiLineOffset = 0;
            int iAddress = 0;
            if (SdoArray == null)
            {
                CreateObjectDirectoryFromXML();
            }
            for (int i = 0; i < _sdoList.Count; i++)
            {
                SDOITEM item = (SDOITEM)_sdoList[i];
                // Types are completed before writing, so SaveSDOItem can decide between the
                // structured and the extended parameter.
                SaveSdoArray(item);
                if (item.bJumpLineWhenError)
                {
                    item.uiJumpLine += uiLineOffset;
                }
                SaveSDOItem(item, iAddress, parameterSet, slots);
                iAddress++;
            }
        }

        /// <summary>
        /// Works only on untyped items: it takes enum texts and the type from the directory entry
        /// with the same index and subindex, and turns a single-number array value into its comma
        /// list through ConvertSDOValueFromConfig.
        /// </summary>
        private void SaveSdoArray(SDOITEM item)
        {
            if (!string.IsNullOrEmpty(item.sDataType))
            {
                return;
            }
            if (SdoArray == null)
            {
                return;
            }
            LList<SDOITEM> itemList = FindItemsInArray(item.uiIndex);
            if (itemList == null)
            {
                return;
            }
            for (int iCount = 0; iCount < itemList.Count; iCount++)
            {
                SDOITEM newItem = itemList[iCount];
                if (newItem.uiIndex == item.uiIndex && newItem.usSubIndex == item.usSubIndex)
                {
                    item.htEnumTexts = newItem.htEnumTexts;
                    item.sDataType = newItem.sDataType;
                    if (item.sDataType.ToLowerInvariant().Contains("array"))
                    {
                        if (!item.sValue.Contains(","))
                        {
                            item.sValue = ConvertSDOValueFromConfig(item, item.sValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// IDN variant of SaveSDOItem: a structured parameter at ETC_IDN_START_ADDRESS + iAddress,
        /// plus an extended one for complete access or more than 32 bits. Unlike the SDO variant, a
        /// change of the read-only state alone doesn't recreate the parameter.
        /// </summary>
        private void SaveIDNItem(SDOITEM item, int iAddress, IParameterSet2 paramset, IParameterSection2 section)
        {
            IConverterToIEC converter = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.NORMAL);
            IStringTable stringtable = paramset.StringTable;
            string stName = item.sName;
            if (stName == string.Empty)
            {
                string stIndex = converter.GetInteger(item.uiIndex, TypeClass.UINT);
                string stSubIndex = converter.GetInteger(item.usSubIndex, TypeClass.USINT);
                stName = stIndex + ":" + stSubIndex;
            }
            long iHostParam = ETCConstants.ETC_IDN_START_ADDRESS + iAddress;
            IStringRef typeRef = stringtable.CreateStringRef("", "", stName);
            IStringRef commentRef = stringtable.CreateStringRef("", "", item.sComment);
            AccessRight type = AccessRight.AR_READ | AccessRight.AR_WRITE;
            if (item.bReadOnly)
            {
                type = AccessRight.AR_READ;
            }
            try
            {
                IParameter param = null;
                if (paramset.Contains(iHostParam))
                {
                    param = paramset.GetParameter(iHostParam);
                    if (param.VisibleName != stName || param.Description != item.sComment)
                    {
                        paramset.RemoveParameter(iHostParam);
                        param = null;
                    }
                }
                if (param == null)
                {
                    param = paramset.AddParameter(iHostParam, typeRef, commentRef, AccessRight.AR_READ, type, ChannelType.ANY, "localTypes:" + ETCConstants.SERCOS_STRUCT_IDN, section);
                }
                string stValue = converter.GetInteger(item.uiIndex, TypeClass.UINT);
                param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_IDN].Value = stValue;
                param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_SIZE].Value = item.uiSize.ToString();
                IDataElement dataElem = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_VALUE];
                if (!string.IsNullOrEmpty(item.sDataType))
                {
                    IStringRef elementTypeRef = stringtable.CreateStringRef("", "", item.sDataType);
                    (dataElem as IDataElement4).SetDescription(elementTypeRef);
                }
                // Only short values without complete access are stored in the structured value.
                if (!item.bCompleteAccess && item.uiSize <= 32)
                {
                    dataElem.Value = ConvertSDOValueToConfig(item);
                }
                else
                {
                    dataElem.Value = string.Empty;
                }
                param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_ABORTIFERROR].Value = item.bAbortWhenError.ToString().ToUpperInvariant();
                param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_JUMPTOLINE].Value = item.bJumpLineWhenError.ToString().ToUpperInvariant();
                param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_LINE].Value = item.uiJumpLine.ToString();
                param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_CHN].Value = item.iSercosChannel.ToString();
                if (param.SubElements.Contains(ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION))
                {
                    IDataElement enumElem = param.SubElements[ETCConstants.SERCOS_PARAMETER_SOE_TRANSITION];
                    if (enumElem.IsEnumeration)
                    {
                        foreach (IEnumerationValue enumVal in (enumElem as IEnumerationDataElement).EnumerationValues)
                        {
                            if (enumVal.VisibleName == item.sTransition)
                            {
                                enumElem.EnumerationValue = enumVal;
                                break;
                            }
                        }
                    }
                }
                if (item.bCompleteAccess || item.uiSize > 32)
                {
                    param = null;
                    iHostParam = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + iAddress;
                    string stDataType = string.Empty;
                    // Untyped or complete-access values become byte arrays; for example, 48 bits
                    // give std:ARRAY[0..5] OF BYTE.
                    if (item.bCompleteAccess || string.IsNullOrEmpty(item.sDataType))
                    {
                        stDataType = string.Format("std:ARRAY[0..{0}] OF BYTE", (item.uiSize / 8) - 1);
                    }
                    else
                    {
                        stDataType = "std:" + item.sDataType;
                    }
                    if (paramset.Contains(iHostParam))
                    {
                        param = paramset.GetParameter(iHostParam);
                        string stOldDataType = "std:" + param.GetTypeString();
                        if (param.VisibleName != stName || param.Description != item.sComment || stOldDataType != stDataType)
                        {
                            paramset.RemoveParameter(iHostParam);
                            param = null;
                        }
                    }
                    if (param == null)
                    {
                        param = paramset.AddParameter(iHostParam, typeRef, commentRef, AccessRight.AR_READ, type, ChannelType.ANY, stDataType, section);
                    }
                    if (param != null)
                    {
                        if (stDataType.ToLowerInvariant().Contains("array"))
                        {
                            if (!item.sValue.Contains(","))
                            {
                                // Strips the std: prefix so ConvertSDOValueFromConfig sees an IEC
                                // type.
                                item.sDataType = stDataType.Substring(4);
                                item.sValue = ConvertSDOValueFromConfig(item, item.sValue);
                            }
                            param.Value = "[" + item.sValue + "]";
                        }
                        else
                        {
                            param.Value = item.sValue;
                        }
                    }
                }
                else
                {
                    iHostParam = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + iAddress;
                    if (paramset.Contains(iHostParam))
                    {
                        paramset.RemoveParameter(iHostParam);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// IDN variant of DeleteSDOConfig: it removes the count parameter, then the IDN parameters
        /// from the current list length, or from 0 with bDeleteAll, up to the old count.
        /// </summary>
        public void DeleteIDNConfig(IConnector con, bool bDeleteAll)
        {
            int iNumberOfSDOs = 0;
            if (con.HostParameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
            {
                string stSize = con.HostParameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS).Value;
                if (!String.IsNullOrEmpty(stSize))
                {
                    int.TryParse(stSize, out iNumberOfSDOs);
                }
                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS);
            }
            int iCount = _idnList.Count;
            if (bDeleteAll)
            {
                iCount = 0;
            }
            for (int iAddress = iCount; iAddress < iNumberOfSDOs; iAddress++)
            {
                long iHostParam = ETCConstants.ETC_IDN_START_ADDRESS + iAddress;
                if (con.HostParameterSet.Contains(iHostParam))
                {
                    con.HostParameterSet.RemoveParameter(iHostParam);
                }
                iHostParam = ETCConstants.ETC_IDN_START_ADDRESS_EXTENDED + iAddress;
                if (con.HostParameterSet.Contains(iHostParam))
                {
                    con.HostParameterSet.RemoveParameter(iHostParam);
                }
            }
        }

        /// <summary>
        /// Saves the IDN list to each SLAVE or SLOT connector with the child role.
        /// </summary>
        public void SaveIDNToConfig()
        {
            foreach (IConnector connector in Device.Connectors)
            {
                if (connector.ModuleType == (int)ModulePluginInfo.ModuleType.SLAVE || connector.ModuleType == (int)ModulePluginInfo.ModuleType.SLOT)
                {
                    if (connector.ConnectorRole == ConnectorRole.Child)
                    {
                        SaveIDNToConfig(connector);
                    }
                }
            }
        }

        /// <summary>
        /// Trims old IDN parameters, ensures the IDN section and count parameter exist, then writes
        /// each item at consecutive addresses. Unlike the SDO variant it does not build the object
        /// directory first.
        /// </summary>
        public void SaveIDNToConfig(IConnector con)
        {
            DeleteIDNConfig(con, false);
            IParameterSet2 parameterSet = null;
            IStringTable stringTable = null;
            try
            {
                parameterSet = (IParameterSet2)con.HostParameterSet;
                stringTable = parameterSet.StringTable;
            }
            catch
            {
            }
            if (parameterSet == null)
            {
                return;
            }
            IParameterSection2 slots = SectionHelper.GetOrCreateSection(parameterSet, null, ETCConstants.ETC_PARAMETERSECTION_IDN);
            if (slots == null)
            {
                return;
            }
            IStringRef typeRef = stringTable.CreateStringRef("", "", "");
            IStringRef commentRef = stringTable.CreateStringRef("", "", ETCConstants.ETC_NAME_NUMBER_OF_IDN_CONFIGS);
            if (!parameterSet.Contains(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS))
            {
                parameterSet.AddParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS, commentRef, typeRef, AccessRight.AR_READ, AccessRight.AR_READ_WRITE, ChannelType.ANY, "std:UINT", slots);
            }
            IParameter param = parameterSet.GetParameter(ETCConstants.ETC_NUMBER_OF_IDN_ADDRESS);
            if (param != null)
            {
                param.Value = _idnList.Count.ToString();
            }
            uint uiLineOffset = 0;
            int iAddress = 0;
            for (int i = 0; i < _idnList.Count; i++)
            {
                SDOITEM item = (SDOITEM)_idnList[i];
                if (item.bJumpLineWhenError)
                {
                    item.uiJumpLine += uiLineOffset;
                }
                SaveIDNItem(item, iAddress, parameterSet, slots);
                iAddress++;
            }
        }

        /// <summary>
        /// Opens the device's EDS file and keeps its stream in _stream until CloseEdsFile. After a
        /// failed open, later calls skip opening and return the last parsed file, which may be
        /// null.
        /// </summary>
        public CanEdsFile OpenEdsFile()
        {
            if (Device != null)
            {
                if (Device.DeviceInfo != null)
                {
                    IRepositoryFileReference reference = Device.DeviceInfo.AdditionalFiles[ETCConstants.FILEKEY_COMMON_EDS];
                    if (reference != null)
                    {
                        try
                        {
                            if (!_bEDSFileMissing)
                            {
                                _stream = reference.OpenFileStream();
                                // The file name passed to CanEdsFile is the reference name with
                                // .eds appended.
                                _edsFile = new CanEdsFile(_stream, reference.Name + ".eds");
                            }
                        }
                        catch
                        {
                            _bEDSFileMissing = true;
                        }
                    }
                }
            }
            return _edsFile;
        }

        public void CloseEdsFile()
        {
            if (_stream != null)
            {
                _stream.Close();
            }
        }

        /// <summary>
        /// Builds an entry from the EDS for one index and subindex. For subindex 0 of an object
        /// with subentries, the object itself is queried through -1 and gets no type or value; it
        /// is stored as subindex 0.
        /// </summary>
        private SDOITEM GetItemData(int iIndex, int iSubIndex, int iMaxSub)
        {
            SDOITEM item = new SDOITEM();
            item.uiIndex = (uint)iIndex;
            if (iMaxSub > 0 && iSubIndex == 0)
            {
                iSubIndex = -1;
            }
            item.bIsMappable = _edsFile.GetPDOMapping(iIndex, iSubIndex);
            item.bIsWritable = _edsFile.GetAccessTypeString(iIndex, iSubIndex).ToUpperInvariant().Contains("W");
            item.bIsReadable = _edsFile.GetAccessTypeString(iIndex, iSubIndex).ToUpperInvariant().Contains("R");
            // Typed data exists only for plain objects or real subindices, not for the object
            // header.
            if (iMaxSub == 0 || iSubIndex > 0)
            {
                int iDataTypeIndex = _edsFile.GetDataTypeIndex(iIndex, iSubIndex);
                // EDS data type numbers map to IEC types: 1 to BOOL, 2 to 4 to signed 8/16/32
                // bits, 5 to 7 to unsigned 8/16/32 bits, 8 to REAL. Others leave the entry untyped
                // with size 0.
                switch (iDataTypeIndex)
                {
                    case 1:
                        item.uiSize = 1;
                        item.sDataType = "BOOL";
                        break;
                    case 2:
                        item.uiSize = 8;
                        item.sDataType = "SINT";
                        break;
                    case 3:
                        item.uiSize = 16;
                        item.sDataType = "INT";
                        break;
                    case 4:
                        item.uiSize = 32;
                        item.sDataType = "DINT";
                        break;
                    case 5:
                        item.uiSize = 8;
                        item.sDataType = "USINT";
                        break;
                    case 6:
                        item.uiSize = 16;
                        item.sDataType = "UINT";
                        break;
                    case 7:
                        item.uiSize = 32;
                        item.sDataType = "UDINT";
                        break;
                    case 8:
                        item.uiSize = 32;
                        item.sDataType = "REAL";
                        break;
                    default:
                        item.uiSize = 0;
                        item.sDataType = "";
                        break;
                }
                string stDefault = _edsFile.GetDefaultValue(iIndex, iSubIndex);
                // Example: 0x10 becomes 16#10 and serves as both the default and the initial
                // value.
                stDefault = stDefault.ToUpperInvariant().Replace("0X", "16#");
                item.sDefault = stDefault;
                item.sValue = stDefault;
            }
            else
            {
                item.sDataType = "";
                item.sDefault = "";
                item.sValue = "";
            }
            item.sFlags = _edsFile.GetAccessTypeString(iIndex, iSubIndex).ToUpperInvariant();
            // An access string of 0 is treated as no flags.
            if (item.sFlags == "0")
            {
                item.sFlags = "";
            }
            item.sName = _edsFile.GetParameterName(iIndex, iSubIndex);
            if (iSubIndex == -1)
            {
                iSubIndex = 0;
            }
            item.usSubIndex = (ushort)iSubIndex;
            return item;
        }

        /// <summary>
        /// Builds SdoArray from the EDS file when no directory exists yet. Without an EDS, the
        /// current SdoArray, possibly null, is returned.
        /// </summary>
        public LDictionary<UInt32, LList<SDOITEM>> CreateObjectDirectoryFromEDS()
        {
            _edsFile = OpenEdsFile();
            if (_edsFile == null)
            {
                return SdoArray;
            }
            if (SdoArray != null && SdoArray.Count > 0)
            {
                return SdoArray;
            }
            SdoArray = new LDictionary<UInt32, LList<SDOITEM>>();
            // Objects are walked by their position 1..count within 0..0xFFFF, and index 0x1027 is
            // skipped. Objects with subentries add each present subindex below the sub count,
            // while plain objects are added through subindex -1.
            for (int i = 1; i <= _edsFile.nSupportedObjects; i++)
            {
                Int32 iIndex = (Int32)_edsFile.GetObjectIndexInRange(0, 0xFFFF, i);
                if (iIndex != 0x1027)
                {
                    int iMaxSub = _edsFile.GetSubNumber(iIndex, true);
                    for (int j = 0; j < iMaxSub; j++)
                    {
                        if (_edsFile.HasObject(iIndex, j))
                        {
                            AddSDOItem(iIndex, j, iMaxSub);
                        }
                    }
                    if (iMaxSub == 0 && _edsFile.HasObject(iIndex, -1))
                    {
                        AddSDOItem(iIndex, -1, iMaxSub);
                    }
                }
            }
            // Closes the EDS stream once the directory is built.
            CloseEdsFile();
            return SdoArray;
        }

        /// <summary>
        /// The physics string of the device entry, or YY while nothing has been read.
        /// </summary>
        public string DevicePhysics
        {
            get
            {
                ReadDescription();
                return _stPhysics;
            }
        }

        public bool HasSafetyParams
        {
            get
            {
                ReadDescription();
                return _bHasSafetyParamMapping;
            }
        }

        /// <summary>
        /// Safety parameters of the matching safety module, read after ReadDescription.
        /// </summary>
        public LDictionary<UInt32, LList<SDOITEM>> GetSafetyParams
        {
            get
            {
                ReadDescription();
                return _safetyParams;
            }
        }

        /// <summary>
        /// Returns the safety table without triggering a read, for callers that run while reading
        /// is already under way.
        /// </summary>
        public LDictionary<UInt32, LList<SDOITEM>> GetSafetyParamsNoReadDescription
        {
            get
            {
                return _safetyParams;
            }
        }

        /// <summary>
        /// Length in bytes computed by ReadDescriptionDevice; it is 0 before the description is
        /// read.
        /// </summary>
        public UInt32 GetSafetyParamLength
        {
            get
            {
                return _uiSafetyParamLength;
            }
        }

        /// <summary>
        /// Decodes a raw diagnosis message: bytes 0-1 are the info word, 2-3 the module, the high
        /// byte of 4-5 the parameter count, 6-7 the text id, and parameters start at offset 16.
        /// When the info word is 0xE802, the module number selects module-specific texts and slot
        /// placeholders. The text is looked up, %D is normalized to %d, and the result is formatted
        /// with the parameters. Any error returns the parsing error text.
        /// </summary>
        internal string CreateDiagMessage(byte[] byCoeData, IConverterToIEC Converter)
        {
            try
            {
                UInt16 uiConstInfo = BitConverter.ToUInt16(byCoeData, 0);                    
                UInt16 uiModule = BitConverter.ToUInt16(byCoeData, 2);
                UInt16 uiTextId = BitConverter.ToUInt16(byCoeData, 6);
                // Example: bytes 4-5 = 00 02 read little-endian as 0x0200, which gives 2
                // parameters.
                UInt16 uiNumParams = (UInt16)((BitConverter.ToUInt16(byCoeData, 4) >> 8) & 0xFF);
                UInt32 uiModuleOffset = 0;
                if (uiConstInfo == 0xE802)
                {
                    uiModuleOffset = uiModule;
                }
                List<object> parameters = new List<object>();
                FillParameters(byCoeData, Converter, uiNumParams, uiModuleOffset, parameters);
                // FindMessageText already prefixes the text id in parentheses.
                string stMessage = FindMessageText(uiTextId, uiModuleOffset, Converter).Replace("%D", "%d");
                if (!string.IsNullOrEmpty(stMessage))
                {
                    // uiModule is 1-based into _liSlotData, so module 1 uses the first SlotData.
                    if (uiConstInfo == 0xE802 && (_liSlotData.Count >= uiModule) && uiModule > 0)
                    {
                        SlotData slotData = _liSlotData[uiModule - 1];
                        ChangeSGSL(ref stMessage, slotData.uiSlotGroup, uiModule);
                    }
                    // Printf-style formatting through PrintFImplementation fills the placeholders
                    // in parameter order.
                    PrintFImplementation print = new PrintFImplementation(stMessage);
                    if (parameters.Count > 0)
                    {
                        return print.Printf(parameters.ToArray());
                    }
                    return stMessage;
                }
                StringBuilder sbMessage = new StringBuilder();
                foreach (object oParameter in parameters)
                {
                    sbMessage.Append(oParameter);
                    sbMessage.Append(" ");
                }
                return sbMessage.ToString();
            }
            catch
            {
                return Strings.ErrorParsingMessage;
            }
        }

        /// <summary>
        /// Each parameter is a 2-byte descriptor followed by its data. The top nibble selects the
        /// kind: 0 is a number whose low 12 bits give type 1..7 (bool, signed 8/16/32, unsigned
        /// 8/16/32), 1 a byte block shown as dashed hex, 2 ASCII text, 3 UTF-16 text, and 4 a text
        /// id looked up as a message. For kinds 1..3 the low 12 bits give the byte length. Unknown
        /// kinds add nothing and consume only the descriptor.
        /// </summary>
        private void FillParameters(byte[] byCoeData, IConverterToIEC Converter, UInt16 uiNumParams, UInt32 uiModule, List<object> liParameters)
        {
            // Reading stops at the count or at the end of the data. A truncated value throws, and
            // CreateDiagMessage catches it.
            for (int iPosition = 16, i = 0; i < uiNumParams && iPosition < byCoeData.Length; i++)
            {
                if (byCoeData.Length < (iPosition + 2))
                {
                    break;
                }
                UInt16 uiPara1 = BitConverter.ToUInt16(byCoeData, iPosition);
                iPosition += 2;
                object oParam = null;
                UInt16 uiTextId;
                int iTemp = (uiPara1 & 0xF000);
                switch (iTemp)
                {
                    case 0x0:
                        switch ((uiPara1 & 0xFFF))
                        {
                            case 0x0001:
                                oParam = BitConverter.ToBoolean(byCoeData, iPosition);
                                iPosition++;
                                break;
                            case 0x0002:
                                oParam = (sbyte)byCoeData[iPosition];
                                iPosition++;
                                break;
                            case 0x0003:
                                oParam = BitConverter.ToInt16(byCoeData, iPosition);
                                iPosition += 2;
                                break;
                            case 0x0004:
                                oParam = BitConverter.ToInt32(byCoeData, iPosition);
                                iPosition += 4;
                                break;
                            case 0x0005:
                                oParam = (byte)byCoeData[iPosition];
                                iPosition++;
                                break;
                            case 0x0006:
                                oParam = BitConverter.ToUInt16(byCoeData, iPosition);
                                iPosition += 2;
                                break;
                            case 0x0007:
                                oParam = BitConverter.ToUInt32(byCoeData, iPosition);
                                iPosition += 4;
                                break;
                        }
                        break;
                    case 0x1000:
                        // Example: bytes 01 02 with length 2 give the text 01-02.
                        oParam = BitConverter.ToString(byCoeData, iPosition, (uiPara1 & 0xFFF));
                        iPosition += (uiPara1 & 0xFFF);
                        break;
                    case 0x2000:
                        oParam = Encoding.ASCII.GetString(byCoeData, iPosition, (uiPara1 & 0xFFF));
                        iPosition += (uiPara1 & 0xFFF);
                        break;
                    case 0x3000:
                        oParam = Encoding.Unicode.GetString(byCoeData, iPosition, (uiPara1 & 0xFFF));
                        iPosition += (uiPara1 & 0xFFF);
                        break;
                    case 0x4000:
                        uiTextId = BitConverter.ToUInt16(byCoeData, iPosition);
                        oParam = FindMessageText(uiTextId, uiModule, Converter);
                        iPosition += 2;
                        break;
                }
                if (oParam != null)
                {
                    liParameters.Add(oParam);
                }
            }
        }

        /// <summary>
        /// Finds the text for a text id in one message list. With several language texts it takes
        /// one matching the UI culture or its parent, then 0x409, then the first; with a single
        /// text it takes that one. If the id appears more than once, the last occurrence wins.
        /// Returns empty when the id is not found.
        /// </summary>
        internal string FindMessageText(LList<EtherCATInfo.DiagnosticsTypeDiagMessage> messages, uint uiTextId)
        {
            CultureInfo actCulture = Thread.CurrentThread.CurrentUICulture;
            string stText = string.Empty;
            foreach (EtherCATInfo.DiagnosticsTypeDiagMessage diagMessage in messages)
            {
                uint uiMessageTextId;
                if (GetHexValue(diagMessage.TextId, out uiMessageTextId))
                {
                    if (uiMessageTextId == uiTextId)
                    {
                        if (diagMessage.MessageText.Length > 1)
                        {
                            foreach (EtherCATInfo.NameType text in diagMessage.MessageText)
                            {
                                int iLCID;
                                if (int.TryParse(text.LcId, out iLCID))
                                {
                                    CultureInfo cultInfo = CultureInfo.GetCultureInfo(iLCID);
                                    // The exact UI culture matches, as does a specific culture
                                    // whose parent is the UI culture. Among several matching texts
                                    // the last one wins.
                                    if (actCulture.Equals(cultInfo) || (!cultInfo.IsNeutralCulture && actCulture.Equals(cultInfo.Parent)))
                                    {
                                        stText = text.Value;
                                    }
                                }
                            }
                            if (stText == string.Empty)
                            {
                                foreach (EtherCATInfo.NameType text in diagMessage.MessageText)
                                {
                                    int iLCID;
                                    if (int.TryParse(text.LcId, out iLCID))
                                    {
                                        if (0x409 == iLCID)
                                        {
                                            stText = text.Value;
                                        }
                                    }
                                }
                            }
                            if (stText == string.Empty)
                            {
                                stText = diagMessage.MessageText[0].Value;
                            }
                        }
                        else
                        {
                            stText = diagMessage.MessageText[0].Value;
                        }
                    }
                }
            }
            return stText;
        }

        /// <summary>
        /// Looks up a message text: first in the separate diagnostics file, then in the message
        /// lists of this module, which override the file, then in any list if still empty. It never
        /// returns empty: unknown ids give the unknown-text message, and the id, formatted as a
        /// WORD, is prefixed in parentheses.
        /// </summary>
        internal string FindMessageText(UInt32 uiTextId, UInt32 uiModule, IConverterToIEC Converter)
        {
            CultureInfo actCulture = Thread.CurrentThread.CurrentUICulture;
            string stText = string.Empty;
            if (_DiagnosticsTypeFile?.DiagMessage != null)
            {
                foreach (EtherCATDiag.DiagnosticsTypeDiagMessage diagMessage in _DiagnosticsTypeFile.DiagMessage)
                {
                    UInt32 uiMessageTextId;
                    if (GetHexValue(diagMessage.TextId, out uiMessageTextId))
                    {
                        if (uiMessageTextId == uiTextId)
                        {
                            if (diagMessage.MessageText.Length > 1)
                            {
                                foreach (EtherCATDiag.NameType text in diagMessage.MessageText)
                                {
                                    int iLCID;
                                    if (int.TryParse(text.LcId, out iLCID))
                                    {
                                        CultureInfo cultInfo = CultureInfo.GetCultureInfo(iLCID);
                                        if (actCulture.Equals(cultInfo) || (!cultInfo.IsNeutralCulture && actCulture.Equals(cultInfo.Parent)))
                                        {
                                            stText = text.Value;
                                        }
                                    }
                                }
                                if (stText == string.Empty)
                                {
                                    foreach (EtherCATDiag.NameType text in diagMessage.MessageText)
                                    {
                                        int iLCID;
                                        if (int.TryParse(text.LcId, out iLCID))
                                        {
                                            if (0x409 == iLCID)
                                            {
                                                stText = text.Value;
                                            }
                                        }
                                    }
                                }
                                if (stText == string.Empty)
                                {
                                    stText = diagMessage.MessageText[0].Value;
                                }
                            }
                            else
                            {
                                stText = diagMessage.MessageText[0].Value;
                            }
                        }
                    }
                }
            }
            // Reading DiagMessages triggers ReadDescription; the loops then use the field
            // directly.
            if (DiagMessages != null)
            {
                foreach (KeyValuePair<LList<EtherCATInfo.DiagnosticsTypeDiagMessage>, uint> kvp in _dictDiagMessages)
                {
                    // Module 0 covers the device's own lists, and n the n-th occupied slot's
                    // lists.
                    if (kvp.Value == uiModule)
                    {
                        string stModuleText = FindMessageText(kvp.Key, uiTextId);
                        if (!string.IsNullOrEmpty(stModuleText))
                        {
                            stText = stModuleText;
                        }
                    }
                }
                if (string.IsNullOrEmpty(stText))
                {
                    foreach (KeyValuePair<LList<EtherCATInfo.DiagnosticsTypeDiagMessage>, uint> kvp in _dictDiagMessages)
                    {
                        stText = FindMessageText(kvp.Key, uiTextId);
                        if (!string.IsNullOrEmpty(stText))
                        {
                            break;
                        }
                    }
                }
            }
            if (stText == string.Empty)
            {
                stText = Strings.ErrorUnknownTextID;
            }
            // The converter formats the id, for example giving the WORD form of text id 5 ahead of
            // the text.
            stText = "(" + Converter.GetInteger(uiTextId, TypeClass.WORD) + ") " + stText;
            return stText;
        }

        /// <summary>
        /// Reads the description only while no FMMU list is stored; an entry without FMMUs
        /// therefore triggers a read check on each call.
        /// </summary>
        internal EtherCATInfo.DeviceTypeFmmu[] FMMU
        {
            get
            {
                if (_fmmu == null)
                {
                    ReadDescription();
                }
                return _fmmu;
            }
        }

        /// <summary>
        /// Builds and caches the Rx and then the Tx PDOs of the first matching device entry. A
        /// non-empty cached list is returned as is.
        /// </summary>
        internal LList<PDOITEM> CreatePdoListFromXML()
        {
            if (_pdoarray != null && _pdoarray.Count > 0)
            {
                return _pdoarray;
            }
            ReadDescription();
            _pdoarray = new LList<PDOITEM>();
            if (_ethercatdevice?.Descriptions?.Devices != null)
            {
                foreach (EtherCATInfo.EtherCATInfoDescriptionsDevice device in _ethercatdevice.Descriptions.Devices)
                {
                    if (DeviceFound(device))
                    {
                        ReadPdoType(device, device.RxPdo, _pdoarray, PDOTYPE.RX);
                        ReadPdoType(device, device.TxPdo, _pdoarray, PDOTYPE.TX);
                        break;
                    }
                }
            }
            return _pdoarray;
        }

        /// <summary>
        /// Turns each ESI PDO into a PDOITEM with flags, sync manager, sync unit, slot
        /// dependencies, entries and excludes, expanding oversampled PDOs into copies. PDOs whose
        /// index doesn't parse are skipped.
        /// </summary>
        internal void ReadPdoType(EtherCATInfo.EtherCATInfoDescriptionsDevice device, EtherCATInfo.PdoType[] pdoTypes, LList<PDOITEM> pdoArray, PDOTYPE type)
        {
            if (pdoTypes == null)
            {
                return;
            }
            foreach (EtherCATInfo.PdoType pdoType in pdoTypes)
            {
                PDOITEM pdoItem = new PDOITEM();
                if (!GetHexValue(pdoType.Index.Value, out pdoItem.uiIndex))
                {
                    continue;
                }
                if (pdoType.Name.Length != 0)
                {
                    pdoItem.sName = pdoType.Name[0].Value;
                }
                // Boolean attributes count only when the XML states them and they are true.
                pdoItem.bFixed = pdoType.FixedSpecified && pdoType.Fixed;
                pdoItem.bMandatory = pdoType.MandatorySpecified && pdoType.Mandatory;
                pdoItem.bVirtual = pdoType.VirtualSpecified && pdoType.Virtual;
                if (pdoType.SmSpecified)
                {
                    pdoItem.iSm = pdoType.Sm;
                }
                if (pdoType.SuSpecified)
                {
                    pdoItem.iSyncUnit = pdoType.Su;
                }
                pdoItem.Type = type;
                pdoItem.bDependOnSlot = pdoType.Index.DependOnSlotSpecified && pdoType.Index.DependOnSlot;
                pdoItem.bDependOnSlotGroup = pdoType.Index.DependOnSlotGroupSpecified && pdoType.Index.DependOnSlotGroup;
                // Whether OverwrittenByModule was stated is recorded separately from its value.
                pdoItem.bOverwrittenByModuleDefined = pdoType.OverwrittenByModuleSpecified;
                pdoItem.bOverwrittenByModule = pdoType.OverwrittenByModule;
                ReadPdoEntries(device, pdoType, pdoItem);
                ReadPdoExcludes(pdoType, pdoItem);
                AddPdoInArray(pdoArray, pdoType, pdoItem);
            }
        }

        /// <summary>
        /// PDOs with OSMax are expanded into OSMax copies. Example: OSMax 3, index 0x1A00,
        /// OSIndexInc 0x10 and entry 0x6000 give PDOs 0x1A00..0x1A02 with entries 0x6000, 0x6010
        /// and 0x6020. Copies after the first get iSm -1, and names get the copy number appended.
        /// </summary>
        private static void AddPdoInArray(LList<PDOITEM> pdoArray, EtherCATInfo.PdoType pdoType, PDOITEM pdoItem)
        {
            if (!pdoType.OSMaxSpecified || pdoType.OSMax <= 0)
            {
                pdoArray.Add(pdoItem);
                return;
            }
            for (int iModule = 0; iModule < pdoType.OSMax; iModule++)
            {
                PDOITEM newItem = new PDOITEM();
                newItem.Clone(pdoItem);
                newItem.uiIndex += (uint)iModule;
                newItem.sName = pdoItem.Name + " " + iModule.ToString();
                if (iModule > 0)
                {
                    newItem.iSm = -1;
                }
                foreach (PDOITEMENTRY entry in newItem.Entry)
                {
                    entry.uiIndex += (uint)(iModule * pdoType.OSIndexInc);
                    entry.sName = entry.sName + " " + iModule.ToString();
                }
                pdoArray.Add(newItem);
            }
        }

        /// <summary>
        /// Collects the indices of PDOs that exclude this one; values that don't parse are skipped.
        /// </summary>
        internal void ReadPdoExcludes(EtherCATInfo.PdoType pdoType, PDOITEM pdoItem)
        {
            if (pdoType?.Exclude == null)
            {
                return;
            }
            foreach (EtherCATInfo.PdoTypeExclude exclude in pdoType.Exclude)
            {
                uint uiExclude;
                if (GetHexValue(exclude.Value, out uiExclude))
                {
                    pdoItem.Exclude.Add(uiExclude);
                }
            }
        }

        /// <summary>
        /// Entries whose index doesn't parse are skipped, and the subindex defaults to 0. The entry
        /// count is recorded after all entries are read.
        /// </summary>
        internal void ReadPdoEntries(EtherCATInfo.EtherCATInfoDescriptionsDevice device, EtherCATInfo.PdoType pdoType, PDOITEM pdoItem)
        {
            if (pdoType?.Entry == null)
            {
                return;
            }
            foreach (EtherCATInfo.PdoTypeEntry pdoEntry in pdoType.Entry)
            {
                PDOITEMENTRY entry = new PDOITEMENTRY();
                if (!GetHexValue(pdoEntry.Index.Value, out entry.uiIndex))
                {
                    continue;
                }
                if (pdoEntry.Name != null && pdoEntry.Name.Length != 0)
                {
                    entry.sName = pdoEntry.Name[0].Value;
                }
                uint uiSubIndex;
                if (GetHexValue(pdoEntry.SubIndex, out uiSubIndex))
                {
                    entry.usSubIndex = (ushort)uiSubIndex;
                }
                entry.uiSize = (uint)pdoEntry.BitLen;
                ReadPdoValue(device, pdoEntry, entry);
                entry.bDependOnSlot = pdoEntry.Index.DependOnSlotSpecified && pdoEntry.Index.DependOnSlot;
                entry.bDependOnSlotGroup = pdoEntry.Index.DependOnSlotGroupSpecified && pdoEntry.Index.DependOnSlotGroup;
                pdoItem.Entry.Add(entry);
            }
            pdoItem.iPdoEntryCount = pdoItem.Entry.Count;
        }

        /// <summary>
        /// DT-prefixed data types are resolved through the device's dictionaries; other types are
        /// copied as they are.
        /// </summary>
        private void ReadPdoValue(EtherCATInfo.EtherCATInfoDescriptionsDevice device, EtherCATInfo.PdoTypeEntry entry, PDOITEMENTRY pdoentry)
        {
            if (entry.DataType?.Value == null)
            {
                return;
            }
            if (entry.DataType.Value.ToUpperInvariant().StartsWith("DT"))
            {
                pdoentry.sDataType = FindDataType(device, entry.DataType.Value);
            }
            else
            {
                pdoentry.sDataType = entry.DataType.Value;
            }
        }

        /// <summary>
        /// Looks a DT type name up in the inline dictionaries of the device's profiles and returns
        /// its BaseType, or empty when it is not found.
        /// </summary>
        internal string FindDataType(EtherCATInfo.EtherCATInfoDescriptionsDevice device, string stDataType)
        {
            if (device?.Profile == null)
            {
                return string.Empty;
            }
            foreach (EtherCATInfo.DeviceTypeProfile profile in device.Profile)
            {
                EtherCATInfo.DictionaryType dictionary = profile.Item as EtherCATInfo.DictionaryType;
                if (dictionary?.DataTypes == null)
                {
                    continue;
                }
                foreach (EtherCATInfo.DataTypeType dataType in dictionary.DataTypes)
                {
                    if (dataType.Name == stDataType && dataType.BaseType != null)
                    {
                        return dataType.BaseType;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Result order: ESI PDOs first, each replaced by the configured PDO with the same index
        /// when one exists, otherwise a copy with iSm -1; then the configured PDOs whose indices
        /// are not in the ESI. Matching takes the first PDO with the index.
        /// </summary>
        internal ArrayList MergePdoList(LList<PDOITEM> pdoArrayFromEsi, ArrayList pdoItemsFromConfig)
        {
            ArrayList mergedList = new ArrayList();
            foreach (PDOITEM esiItem in pdoArrayFromEsi)
            {
                PDOITEM configItem = FindItemInList(esiItem.uiIndex, pdoItemsFromConfig);
                if (configItem != null)
                {
                    mergedList.Add(configItem);
                }
                else
                {
                    PDOITEM newItem = esiItem.Clone();
                    newItem.iSm = -1;
                    mergedList.Add(newItem);
                }
            }
            foreach (PDOITEM configItem in pdoItemsFromConfig)
            {
                if (FindItemInList(configItem.uiIndex, mergedList) == null)
                {
                    mergedList.Add(configItem);
                }
            }
            return mergedList;
        }

        /// <summary>
        /// Returns the first PDO with the given index, or null.
        /// </summary>
        internal PDOITEM FindItemInList(uint uiIndex, ArrayList pdoItems)
        {
            foreach (PDOITEM pdoItem in pdoItems)
            {
                if (pdoItem.uiIndex == uiIndex)
                {
                    return pdoItem;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Connector module type values compared in CreateObjectDirectoryFromXML and
        /// GetProductCode.
        /// </summary>
        private const int MODULETYPE_SLOT_HOST = 67;

        private const int MODULETYPE_SLAVE_EXTENDED = 151;

        /// <summary>
        /// Parent helper of a slot module; only CheckCoupler reads it.
        /// </summary>
        private readonly XMLFileHelper _coupler;

        /// <summary>
        /// The last inline diagnostics block read. CreateObjectDirectoryFromXML copies a module
        /// helper's block into this helper's message map.
        /// </summary>
        private EtherCATInfo.DiagnosticsType _DiagnosticsType;

        /// <summary>
        /// Messages of the separate diagnostics file; FindMessageText searches them first.
        /// </summary>
        private EtherCATDiag.DiagnosticsType _DiagnosticsTypeFile;

        /// <summary>
        /// The open EDS stream between OpenEdsFile and CloseEdsFile.
        /// </summary>
        private Stream _stream;

        private CanEdsFile _edsFile;

        /// <summary>
        /// Set after a failed EDS open; OpenEdsFile then stops trying.
        /// </summary>
        private bool _bEDSFileMissing;

        /// <summary>
        /// True once at least one safety mapping entry matched a parameter.
        /// </summary>
        private bool _bHasSafetyParamMapping;

        /// <summary>
        /// Safety parameters of the matching safety module, kept apart from SdoArray.
        /// </summary>
        private LDictionary<UInt32, LList<SDOITEM>> _safetyParams;

        private UInt32 _uiSafetyParamLength;

        /// <summary>
        /// These block reopening after an OpenFileStream failure; see OpenXMLFile.
        /// </summary>
        private bool _bXMLFileMissing;

        private bool _bXMLDictFileMissing;

        private bool _bXMLDiagFileMissing;

        /// <summary>
        /// The configured product code and revision from the connector. Both being 0 means they
        /// have not been read yet.
        /// </summary>
        private uint uiProductcode;

        private uint uiRevision;

        /// <summary>
        /// Static parse caches shared by all helpers, keyed by CheckCoupler's file identity.
        /// Entries are never removed.
        /// </summary>
        private static readonly LDictionary<string, EtherCATInfo.EtherCATInfo> _dictDevices = new LDictionary<string, EtherCATInfo.EtherCATInfo>();

        private static readonly LDictionary<string, EtherCATInfo.EtherCATInfo> _dictModules = new LDictionary<string, EtherCATInfo.EtherCATInfo>();

        /// <summary>
        /// The parsed description. A non-null value also stops ReadDescription from running again.
        /// </summary>
        private EtherCATInfo.EtherCATInfo _ethercatdevice;
        /// <summary>
        /// Module chosen by module ident in ReadDescription.
        /// </summary>
        private EtherCATInfo.EtherCATInfoDescriptionsModule _ethercatmodule;

        private bool _bHasCanOpen;

        private bool _bHasDistributedClock;

        private bool _bHasAssignToPdi;

        private bool _bHasSercos;

        private bool _bHasEoE;

        private bool _bHasDiagHistory;

        private bool _bNeedsEoEIPAddress;

        private bool _bHasFileOverEtherCAT;

        private bool _bHasSdoInfo;

        private bool _bHasVoE;

        private bool _bHasAoE;

        private bool _bIsSafetyMDP;

        private byte[] _byConfigData;

        private bool _bIdentificationReg134;

        private EtherCATInfo.DeviceTypeFmmu[] _fmmu;

        /// <summary>
        /// Starts at 1 and is overwritten by the SoE ChannelCount.
        /// </summary>
        private int _iNbrSoEChannels = 1;

        /// <summary>
        /// Kept unless the EEPROM element gives a ByteSize.
        /// </summary>
        private UInt32 _uiEEpromSize = 2048;

        /// <summary>
        /// Replaced by the entry's Physics, even when that is null, once a device entry is read.
        /// </summary>
        private string _stPhysics = "YY";

        private readonly LList<EtherCATInfo.ProfileTypeChannelInfo> _liProfileNos = new LList<EtherCATInfo.ProfileTypeChannelInfo>();

        private readonly List<DistributedClockItem> _listDistributedClockSettings = new List<DistributedClockItem>();

        private readonly List<ModulePdoGroup> _liModulePdoGroup = new List<ModulePdoGroup>();

        private readonly SlotsData _slotsData = new SlotsData();

        private readonly List<SlotData> _liSlotData = new List<SlotData>();

        private readonly List<SlotGroupData> _liSlotGroupData = new List<SlotGroupData>();

        private string _stIdentificationAdo = string.Empty;

        /// <summary>
        /// Message lists with their slot position: 0 for the device and its module, n for the n-th
        /// occupied slot.
        /// </summary>
        private readonly LDictionary<LList<EtherCATInfo.DiagnosticsTypeDiagMessage>, uint> _dictDiagMessages = new LDictionary<LList<EtherCATInfo.DiagnosticsTypeDiagMessage>, uint>();

        /// <summary>
        /// SDO items (SDOITEM) loaded from or saved to a connector, in line order.
        /// </summary>
        private readonly ArrayList _sdoList = new ArrayList();

        /// <summary>
        /// Sercos IDN items, kept the same way as _sdoList.
        /// </summary>
        private readonly ArrayList _idnList = new ArrayList();

        /// <summary>
        /// Cached PDO list of CreatePdoListFromXML.
        /// </summary>
        private LList<PDOITEM> _pdoarray;
    }
}
