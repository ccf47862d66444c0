/*
 * Builds catalog entries for one EtherCATInfo description file by reading it twice: once through
 * XmlSerializer into the typed EtherCATInfo model, and once into an XmlDocument whose Device
 * elements are walked one by one. Each device's raw nodes fill an ETCDevice in a fixed order:
 * timeouts, EEPROM, profile and type data, then sync managers, FMMUs, mailbox, ESC registers,
 * slots and finally PDOs. The slot pass must come before the PDO pass, because the safety flag it
 * sets decides whether module-overwritten PDOs are dropped. Module sets from the embedded Modules
 * section and from InfoReference files are matched to slots by ident or class and registered as
 * visible or hidden entries through AddDeviceDesc. HideType rules act on the shared _alHideTypes
 * and _devdescbuilders collections, and referenced info files are processed last through
 * ReadInfoReferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Ethercat.EtherCATInfoClass;
using PELTELOR.ElreVia.Ethercat.EtherCATModuleClass;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EthercatDeviceDescriptionConverter : IAdditionalEtherCATDevDescConverter, IDeviceDescriptionConverter, IDeviceDescriptionConverter4, IDeviceDescriptionConverter3, IDeviceDescriptionConverter2, IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// Parses one EtherCATInfo description file and registers one entry per device with
        /// AddDeviceDesc. The entries cover the device itself, its default and class modules, and
        /// its safety logical devices. If the file is an EtherCATModule file and a source stream is
        /// given, the work is handed to ReadModuleFile's caller path instead. Any exception below
        /// is traced and swallowed, so a broken file yields no entries rather than an error to the
        /// caller.
        /// </summary>
        private void CollectEthercatDevices(Stream fsSource, string fsName)
        {
            // The typed model and the raw XmlDocument are both kept. Devices are read from the raw
            // nodes, while ethercatInfo supplies the typed Device and Modules objects matched to
            // them by position.
            EtherCATInfo ethercatInfo = null;
            // Built lazily from the embedded Descriptions/Modules section the first time a slot
            // needs it, then reused for every later slot and device of this file. It stays null
            // for files without that section.
            EtherCATModule ethercatModule = null;

            // These settings apply to the typed read only. The XmlDocument pass below uses an
            // XmlTextReader with default settings, so comments survive there.
            var xmlReaderSettings = new System.Xml.XmlReaderSettings();
            xmlReaderSettings.IgnoreComments = true;
            xmlReaderSettings.IgnoreWhitespace = true;

            // The first read only tries the typed deserialization. When CanDeserialize rejects the
            // root, ethercatInfo stays null and the raw-XML pass still runs, just without typed
            // device data.
            using (AuthFileStream file = AuthFile.OpenRead(fsName))
            {
                XmlReader xreader = XmlReader.Create(file, xmlReaderSettings);
                if (xreader != null)
                {
                    XmlSerializer xmlSerializerEthercatInfo = new XmlSerializer(typeof(EtherCATInfo));
                    if (xmlSerializerEthercatInfo.CanDeserialize(xreader))
                    {
                        // This typed read sits outside the try block below, so an exception while
                        // opening or deserializing the file propagates to the caller instead of
                        // being traced.
                        ethercatInfo = xmlSerializerEthercatInfo.Deserialize(xreader) as EtherCATInfo;
                    }
                }
            }

            // The file is opened a second time because the XmlReader above has already consumed
            // the stream.
            try
            {
                // The IEC converter is fetched once per file. It later turns IEC literals such as
                // "16#10" into numbers for PDO indexes, entry indexes and safety module idents.
                IConverterFromIEC fromIECConv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                // Declared outside the using block so the root node stays usable after the file is
                // closed. The loaded XmlDocument no longer needs the stream.
                XmlNode xmlNodeEtherCATInfo = null;

                using (var file = AuthFile.OpenRead(fsName))
                {
                    // Unlike the typed read, this reader keeps comment nodes in the document. That
                    // is why the device loop and the profile loops below have to cope with
                    // XmlComment children.
                    var xmlTextReader = new XmlTextReader(file);
                    // With XmlResolver set to null, external entities and DTD references in the
                    // description are not fetched while loading.
                    xmlTextReader.XmlResolver = null;
                    var xmldoc = new XmlDocument();
                    // Load parses the whole file into memory. Malformed XML throws here and ends
                    // in the outer catch, so the file contributes no entries and only a trace
                    // message.
                    xmldoc.Load(xmlTextReader);

                    // Indexing the document by name returns only a root element with that exact
                    // name, so this tells module files apart from info files.
                    XmlNode ethercatModuleNode = xmldoc["EtherCATModule"];
                    if (ethercatModuleNode != null)
                    {
                        // fsSource is rewound before reuse because it may already have been read
                        // by the caller. Without a source stream, a module file falls through and
                        // is then rejected as not being an EtherCATInfo file.
                        if (fsSource != null)
                        {
                            fsSource.Position = 0;
                            // The module file is handled entirely by ReadEthercatModuleFile with
                            // the caller's stream, and no device entries are built from it here.
                            ReadEthercatModuleFile(fsSource, fsName);
                            // Returning here also skips ReadInfoReferences at the end of the
                            // method. The using block still closes the file opened above.
                            return;
                        }
                    }
                    // Reached for every root other than EtherCATModule, and for module files when
                    // no source stream was given.
                    xmlNodeEtherCATInfo = xmldoc["EtherCATInfo"];
                    if (xmlNodeEtherCATInfo == null)
                    {
                        // Dictionary and diagnosis files get their own message so the user is told
                        // to load the matching info file instead.
                        if (xmldoc["EtherCATDict"] != null || xmldoc["EtherCATDiag"] != null)
                        {
                            // Both branches end the method after one message. Nothing from this
                            // file is registered, and ReadInfoReferences is not called.
                            ShowError(Strings.ErrorDictFile);
                        }
                        else
                        {
                            ShowError(Strings.NotEtherCATXML);
                        }
                        // The reader is closed before returning, and the surrounding using block
                        // disposes the file stream itself.
                        xmlTextReader.Close();
                        return;
                    }
                    xmlTextReader.Close();
                }

                // InfoReference entries are relative file names of module files that sit next to
                // this file. Every device of the file shares this same list instance.
                List<string> infoRefs = new List<string>();

                // Only direct children of EtherCATInfo named InfoReference are collected, in
                // document order and with untrimmed text. Comment children carry the name
                // "#comment" and are passed over.
                foreach (XmlNode xn in xmlNodeEtherCATInfo.ChildNodes)
                {
                    if (xn.Name == "InfoReference")
                    {
                        infoRefs.Add(xn.InnerText);
                    }
                }

                // A file without Descriptions, or without Descriptions/Devices, produces no device
                // entries but still reaches ReadInfoReferences at the end.
                XmlNode xmlNodeDescriptions = xmlNodeEtherCATInfo["Descriptions"];
                XmlNode xmlNodeDevices = null;
                if (xmlNodeDescriptions != null)
                {
                    xmlNodeDevices = xmlNodeDescriptions["Devices"];
                }

                // Looked up once per file. Every device takes its vendor Id and name from this
                // node, and the embedded module wrapper below copies its markup.
                XmlNode xmlNodeVendor = xmlNodeEtherCATInfo["Vendor"];
                // nDeviceCounter counts only element children of Devices, skipping comments. It
                // must stay in step with ethercatInfo.Descriptions.Devices, which is what ties raw
                // node N to typed device N-1. For example, the third Device element maps to
                // Devices[2].
                int nDeviceCounter = 0;
                if (xmlNodeDevices != null)
                {
                    // Every child of Devices that is not a comment is treated as a device,
                    // whatever its element name.
                    foreach (XmlNode xmlNodeDevice in xmlNodeDevices)
                    {
                        // Comments must be skipped here and not counted. Otherwise the positional
                        // link to the typed Devices array would shift by one.
                        if (xmlNodeDevice is XmlComment)
                        {
                            continue;
                        }

                        // Each device gets a fresh ETCDevice. Fields whose XML parts are absent
                        // keep the defaults ETCDevice sets itself.
                        ETCDevice etcDevice = new ETCDevice();
                        // The counter is increased before any early exit below so the position
                        // mapping holds for later devices.
                        ++nDeviceCounter;
                        etcDevice.liInfoReferences = infoRefs;
                        // Product-code checking starts enabled. It is switched off later by
                        // Invisible set to true, or by a Type element without a ProductCode
                        // attribute.
                        etcDevice.bCheckProductCode = true;
                        etcDevice.bInvisible = false;
                        // A relative fsName is resolved against the process's current directory.
                        // The same path is recomputed for each device of the file.
                        string fullName = Path.GetFullPath(fsName);
                        etcDevice.sFileName = fullName;

                        if (xmlNodeDevice["Name"] != null)
                        {
                            // The indexer returns the first child element named Name. With several
                            // language variants, only the first one is used here and for sName
                            // below.
                            etcDevice.sfullName = xmlNodeDevice["Name"].InnerText;
                        }
                        else
                        {
                            // A device without a Name stops the whole file, not just this device,
                            // because the method returns. Devices added earlier stay registered.
                            ShowError(string.Format(Strings.ErrorXmlNameMissing, fsName));
                            return;
                        }

                        // Every device of the file shares this one typed model. It is null when
                        // CanDeserialize rejected the root, and the module and safety code below
                        // reads Descriptions.Modules from it.
                        etcDevice.ethercatInfo = ethercatInfo;
                        if (ethercatInfo != null)
                        {
                            try
                            {
                                // This bounds check guards against a typed model holding fewer
                                // devices than the raw XML, for example when a device fails to
                                // deserialize.
                                if ((ethercatInfo.Descriptions.Devices.Length > nDeviceCounter - 1))
                                {
                                    etcDevice.descriptionDevice = ethercatInfo.Descriptions.Devices[nDeviceCounter - 1];
                                    // The type check uses the typed device, so it applies only
                                    // when the typed model loaded. The text is lower-cased first,
                                    // so any letter case of the same type is skipped.
                                    if (etcDevice.descriptionDevice != null &&
                                        etcDevice.descriptionDevice.Type != null &&
                                        etcDevice.descriptionDevice.Type.Value != null &&
                                        etcDevice.descriptionDevice.Type.Value.ToLowerInvariant() == "el6900")
                                    {
                                        // Devices of this type are skipped entirely here, which is
                                        // also why the counter was already increased above.
                                        continue;
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // A null Descriptions or Devices in the typed model throws inside
                                // this try and is only traced. The device is then parsed from raw
                                // XML with descriptionDevice left unset.
                                Trace.TraceError(exc.Message);
                            }
                        }

                        // Fetched early but used only in the profile block below. Info supplies
                        // the state-machine and mailbox timeouts.
                        XmlNode xmlNodeProfile = xmlNodeDevice["Profile"];
                        XmlNode xmlNodeInfo = xmlNodeDevice["Info"];
                        if (xmlNodeInfo != null)
                        {
                            XmlNode xmlNodeStateMachine = xmlNodeInfo["StateMachine"];
                            if (xmlNodeStateMachine != null)
                            {
                                // Timeouts are looked up only along the path
                                // Info/StateMachine/Timeout. Elements with these names anywhere
                                // else are ignored.
                                XmlNode xmlNodeTimeout = xmlNodeStateMachine["Timeout"];
                                if (xmlNodeTimeout != null)
                                {
                                    // Timeouts that fail to parse leave the field unchanged, so
                                    // the ETCDevice default stays in place. This also applies to
                                    // values written in hex form.
                                    XmlNode xmlPreOpTimeout = xmlNodeTimeout["PreopTimeout"];
                                    if (xmlPreOpTimeout != null)
                                    {
                                        // uint.TryParse parses decimal text and stores 0 in its
                                        // out argument on failure. For example, a value written as
                                        // "#x10" leaves 0 in the field.
                                        uint.TryParse(xmlPreOpTimeout.InnerText, out etcDevice.uiPreOpTimeout);
                                    }
                                    XmlNode xmlSafeOpTimeout = xmlNodeTimeout["SafeopOpTimeout"];
                                    if (xmlSafeOpTimeout != null)
                                    {
                                        // The element name SafeopOpTimeout is matched exactly as
                                        // written, and the value goes to uiSafeOpTimeout.
                                        uint.TryParse(xmlSafeOpTimeout.InnerText, out etcDevice.uiSafeOpTimeout);
                                    }
                                    XmlNode xmlBackInit = xmlNodeTimeout["BackToInitTimeout"];
                                    if (xmlBackInit != null)
                                    {
                                        uint.TryParse(xmlBackInit.InnerText, out etcDevice.uiBackToInitTimeout);
                                    }
                                    XmlNode xmlBackSafeOp = xmlNodeTimeout["BackToSafeopTimeout"];
                                    if (xmlBackSafeOp != null)
                                    {
                                        uint.TryParse(xmlBackSafeOp.InnerText, out etcDevice.uiBackToSafeopTimeout);
                                    }
                                }
                            }

                            XmlNode xmlNodeInfoMailbox = xmlNodeInfo["Mailbox"];
                            if (xmlNodeInfoMailbox != null)
                            {
                                XmlNode xmlNodeMailboxTimeout = xmlNodeInfoMailbox["Timeout"];
                                if (xmlNodeMailboxTimeout != null)
                                {
                                    XmlNode xmlResponseTimeout = xmlNodeMailboxTimeout["ResponseTimeout"];
                                    if (xmlResponseTimeout != null)
                                    {
                                        // This mailbox response timeout comes from
                                        // Info/Mailbox/Timeout, not from the device-level Mailbox
                                        // element parsed further down.
                                        uint.TryParse(xmlResponseTimeout.InnerText, out etcDevice.uiMailboxTimeout);
                                    }
                                }
                            }
                        }

                        XmlNode xmlEeprom = xmlNodeDevice["Eeprom"];
                        if (xmlEeprom != null)
                        {
                            // n receives the byte count from GetBytes but is not used afterwards.
                            int n = 0;
                            XmlNode xml = xmlEeprom["BootStrap"];
                            if (xml != null)
                            {
                                // BootStrap and ConfigData texts are both handed to GetBytes, and
                                // the returned arrays are stored as they come.
                                etcDevice.uiEepromBootstrap = GetBytes(xml.InnerText, out n);
                            }
                            xml = xmlEeprom["ByteSize"];
                            if (xml != null)
                            {
                                // ByteSize is parsed as plain decimal. TryParse writes 0 into
                                // uiEepromByteSize when it fails, for example on hex notation.
                                UInt32.TryParse(xml.InnerText, out etcDevice.uiEepromByteSize);
                            }
                            xml = xmlEeprom["ConfigData"];
                            if (xml != null)
                            {
                                etcDevice.uiEepromConfigData = GetBytes(xml.InnerText, out n);
                            }
                            // AssignToPdi is an attribute of Eeprom, not a child element, so it is
                            // read from Attributes.
                            XmlAttribute xmla = xmlEeprom.Attributes["AssignToPdi"];
                            if (xmla != null)
                            {
                                etcDevice.bAssignToPDI = GetBoolValue(xmla.Value);
                            }
                        }

                        // Declared outside the profile block so it is still null for devices
                        // without a profile. Both the RxPDO and TxPDO entry loops read it to
                        // resolve DT data type names.
                        XmlNodeList xmlNodeListTypes = null;

                        // Profile numbers from the profile and from each ChannelInfo accumulate in
                        // liProfileNumber in document order. The profile's own ProfileNo comes
                        // first.
                        if (xmlNodeProfile != null)
                        {
                            // ProfileNo is parsed as decimal. Because TryParse is the if
                            // condition, an unparsable value adds nothing rather than a 0.
                            var xmlNodeProfileNo = xmlNodeProfile["ProfileNo"];
                            if (xmlNodeProfileNo != null)
                            {
                                int addinfo;
                                if (int.TryParse(xmlNodeProfileNo.InnerText, out addinfo))
                                {
                                    etcDevice.liProfileNumber.Add(addinfo);
                                }
                            }

                            // Only the profile's own AddInfo is collected. AddInfo inside
                            // ChannelInfo elements is not read.
                            var xmlAddInfo = xmlNodeProfile["AddInfo"];
                            if (xmlAddInfo != null)
                            {
                                int addinfo;
                                if (int.TryParse(xmlAddInfo.InnerText, out addinfo))
                                {
                                    etcDevice.liAddInfo.Add(addinfo);
                                }
                            }

                            // All child nodes of Profile are visited, including ProfileNo and
                            // AddInfo themselves. Only ChannelInfo children contribute further
                            // profile numbers.
                            foreach (var childNode in xmlNodeProfile)
                            {
                                var childElement = childNode as XmlNode;
                                // If the profile contains a comment node its Name is "#comment",
                                // so it simply fails this test and no cast issue arises.
                                if (childElement.Name == "ChannelInfo")
                                {
                                    // The variable is reused for each ChannelInfo. For example, a
                                    // profile number 1 followed by ChannelInfo entries with 2 and
                                    // 3 leaves liProfileNumber as [1, 2, 3].
                                    xmlNodeProfileNo = childElement["ProfileNo"];
                                    if (xmlNodeProfileNo != null)
                                    {
                                        int addinfo;
                                        if (int.TryParse(xmlNodeProfileNo.InnerText, out addinfo))
                                        {
                                            etcDevice.liProfileNumber.Add(addinfo);
                                        }
                                    }
                                }
                            }

                            // iNbrChannels can be overwritten later by the CoE DS402Channels
                            // attribute or the SoE ChannelCount. The last one present wins.
                            XmlNode xmlNodeChannelCount = xmlNodeProfile["ChannelCount"];
                            if (xmlNodeChannelCount != null)
                            {
                                int iChannels;
                                // ChannelCount is decimal. A failed parse leaves iNbrChannels
                                // untouched, because the assignment sits inside the TryParse
                                // check.
                                if (int.TryParse(xmlNodeChannelCount.InnerText, out iChannels))
                                {
                                    etcDevice.iNbrChannels = iChannels;
                                }
                            }

                            XmlNode xmlNodeDictionary = xmlNodeProfile["DictionaryFile"];
                            if (xmlNodeDictionary != null)
                            {
                                // Only the trimmed file name is stored. The dictionary file itself
                                // is not opened here.
                                etcDevice.stDictionaryFile = xmlNodeDictionary.InnerText.Trim();
                            }


                            XmlNode xmlNodeDiag = xmlNodeProfile["DiagFile"];
                            if (xmlNodeDiag != null)
                            {
                                // The diagnosis file is handled the same way: the trimmed name is
                                // stored and the file is not read here.
                                etcDevice.stDiagFile = xmlNodeDiag.InnerText.Trim();
                            }


                            // xmlNodeListTypes is used later to resolve entry data types named
                            // DT... to their BaseType. It stays null when the profile has no
                            // dictionary, and then such names pass through unchanged.
                            XmlNode xmlNodeDict = xmlNodeProfile["Dictionary"];
                            if (xmlNodeDict != null)
                            {
                                XmlNode xn = xmlNodeDict["DataTypes"];
                                if (xn != null)
                                {
                                    // The relative XPath selects only DataType elements that are
                                    // direct children of Dictionary/DataTypes.
                                    xmlNodeListTypes = xn.SelectNodes("DataType");
                                }
                            }
                        }

                        if (xmlNodeDevice.Attributes["Physics"] != null)
                        {
                            // Physics is stored unchanged. At the end of the device loop it
                            // decides whether the device is registered at all.
                            etcDevice.sdevicePhys = xmlNodeDevice.Attributes["Physics"].Value;
                        }

                        // A device marked invisible also turns off the product-code check. An
                        // explicit false only clears bInvisible and leaves bCheckProductCode as it
                        // was.
                        if (xmlNodeDevice.Attributes["Invisible"] != null)
                        {
                            if (GetBoolValue(xmlNodeDevice.Attributes["Invisible"].Value))
                            {
                                // Invisible devices are still parsed fully and can still be
                                // registered. Only these two flags differ.
                                etcDevice.bCheckProductCode = false;
                                etcDevice.bInvisible = true;
                            }
                            else
                            {
                                etcDevice.bInvisible = false;
                            }
                        }

                        //Id und Name
                        if ((xmlNodeVendor["Id"] != null) && (xmlNodeVendor["Name"] != null))
                        {
                            // The vendor Id is normalised to hex text with leading zeros removed
                            // so IDs compare equal regardless of padding. For example, "00000002"
                            // becomes "2". An Id of all zeros becomes an empty string.
                            etcDevice.sID = @GetStringValueHex(xmlNodeVendor["Id"].InnerText).TrimStart(new char[] { '0' });
                            // The vendor name is set together with the Id. When the vendor lacks
                            // either element, both sID and sVendorName keep their ETCDevice
                            // defaults.
                            etcDevice.sVendorName = xmlNodeVendor["Name"].InnerText;
                        }

                        XmlNode xmlNodeName = xmlNodeDevice["Name"];
                        if (xmlNodeName != null)
                        {
                            // sName comes from the same first Name element as sfullName above, so
                            // both hold the same text.
                            etcDevice.sName = xmlNodeName.InnerText;
                        }

                        XmlNode xmlNodeType = xmlNodeDevice["Type"];
                        if (xmlNodeType != null)
                        {
                            // The Type text becomes the instance name. With no Type element at
                            // all, sInstanceName, sProductCode and the revision fields keep their
                            // defaults, and bCheckProductCode stays as set above.
                            etcDevice.sInstanceName = xmlNodeType.InnerText;

                            // An empty Type falls back to the Name so the instance name is never
                            // empty when a Type element exists.
                            if (etcDevice.sInstanceName == String.Empty)
                            {
                                etcDevice.sInstanceName = etcDevice.sName;
                            }

                            XmlAttribute xmlAttrib = xmlNodeType.Attributes["ProductCode"];
                            if (null != xmlAttrib)
                            {
                                // ProductCode goes through GetStringValueHex without padding.
                                // HideType product codes further down are converted the same way,
                                // so the two compare as equal strings.
                                etcDevice.sProductCode = GetStringValueHex(xmlAttrib.Value);
                            }
                            else
                            {
                                // generate
                                etcDevice.bCheckProductCode = false;
                                // The code is derived from sName by genProductID. Checking is off
                                // because the file gave no code to compare against.
                                string val = genProductID(etcDevice.sName);
                                etcDevice.sProductCode = val;
                            }

                            xmlAttrib = xmlNodeType.Attributes["RevisionNo"];
                            if (null != xmlAttrib)
                            {
                                // RevisionNo is padded to eight hex digits so it compares equal to
                                // HideType revisions, which are padded the same way. For example,
                                // "10" becomes "00000010".
                                etcDevice.sProductRevisionNo = GetStringValueHex(xmlAttrib.Value).PadLeft(8, '0');
                            }

                            xmlAttrib = xmlNodeType.Attributes["ProductRevision"];
                            if (null != xmlAttrib)
                            {
                                // ProductRevision is stored separately from sProductRevisionNo and
                                // is not padded.
                                etcDevice.sProductRevision = GetStringValueHex(xmlAttrib.Value);
                            }

                            xmlAttrib = xmlNodeType.Attributes["SerialNo"];
                            if (null != xmlAttrib)
                            {
                                etcDevice.sSerialNo = GetStringValueHex(xmlAttrib.Value);
                            }
                            etcDevice.sSerialNo = "0";

                            xmlAttrib = xmlNodeType.Attributes["CheckProductCode"];
                            if (null != xmlAttrib)
                            {
                                // Any CheckProductCode value other than "EQ" (case-insensitive)
                                // disables the product check.
                                etcDevice.bNoProductCheck = xmlAttrib.Value.ToLowerInvariant() != "eq";
                            }

                            xmlAttrib = xmlNodeType.Attributes["CheckRevisionNo"];
                            if (null != xmlAttrib)
                            {
                                string rev = xmlAttrib.Value;
                                // Unknown CheckRevisionNo values leave RevisionCheck at its
                                // default.
                                switch (rev.ToUpperInvariant())
                                {
                                    // Names are compared after ToUpperInvariant, so "eq_or_g" in
                                    // the file also selects EQ_OR_G.
                                    case "NONE":
                                        etcDevice.RevisionCheck = DeviceTypeTypeCheckRevisionNo.NONE;
                                        break;
                                    case "EQ":
                                        etcDevice.RevisionCheck = DeviceTypeTypeCheckRevisionNo.EQ;
                                        break;
                                    case "EQ_OR_G":
                                        etcDevice.RevisionCheck = DeviceTypeTypeCheckRevisionNo.EQ_OR_G;
                                        break;
                                    case "LW_EQ":
                                        etcDevice.RevisionCheck = DeviceTypeTypeCheckRevisionNo.LW_EQ;
                                        break;
                                    case "LW_EQ_HW_EQ_OR_G":
                                        etcDevice.RevisionCheck = DeviceTypeTypeCheckRevisionNo.LW_EQ_HW_EQ_OR_G;
                                        break;
                                    case "HW_EQ":
                                        etcDevice.RevisionCheck = DeviceTypeTypeCheckRevisionNo.HW_EQ;
                                        break;
                                    case "HW_EQ_LW_EQ_OR_G":
                                        etcDevice.RevisionCheck = DeviceTypeTypeCheckRevisionNo.HW_EQ_LW_EQ_OR_G;
                                        break;
                                    case "L24_EQ":
                                        etcDevice.RevisionCheck = DeviceTypeTypeCheckRevisionNo.L24_EQ;
                                        break;
                                    case "L24_EQ_H8_EQ_OR_G":
                                        etcDevice.RevisionCheck = DeviceTypeTypeCheckRevisionNo.L24_EQ_H8_EQ_OR_G;
                                        break;
                                }
                            }

                            xmlAttrib = xmlNodeType.Attributes["UseLrdLwr"];
                            if (null != xmlAttrib)
                            {
                                // UseLrdLwr goes through GetBoolValue like the other boolean
                                // attributes of Type.
                                etcDevice.bUseLrdLwr = GetBoolValue(xmlAttrib.Value);
                            }
                        }

                        //SyncManager
                        XmlNodeList xmlNodeList = xmlNodeDevice.SelectNodes("Sm");
                        // The SM count is the number of Sm elements, including ones later marked
                        // virtual or OpOnly.
                        etcDevice.nNumberofSYNCMs = xmlNodeList.Count;

                        // SelectNodes("Sm") returns only direct Sm children, in document order, so
                        // etcDevice.sm keeps the order of the file.
                        foreach (XmlNode xmlNodeSM in xmlNodeList)
                        {
                            ETCSM tsc = new ETCSM();

                            if (xmlNodeSM.Attributes["MinSize"] != null)
                            {
                                // Sizes keep their original text. Only the XML hex prefix "#x" is
                                // rewritten to the IEC form "16#", so "#x80" becomes "16#80" and
                                // decimal values stay decimal.
                                tsc.sMinSize = xmlNodeSM.Attributes["MinSize"].Value.Replace("#x", "16#");
                            }
                            if (xmlNodeSM.Attributes["MaxSize"] != null)
                            {
                                // MaxSize and DefaultSize get the same "#x" to "16#" rewrite as
                                // MinSize.
                                tsc.sMaxSize = xmlNodeSM.Attributes["MaxSize"].Value.Replace("#x", "16#");
                            }
                            if (xmlNodeSM.Attributes["DefaultSize"] != null)
                            {
                                tsc.sDefaultSize = xmlNodeSM.Attributes["DefaultSize"].Value.Replace("#x", "16#");
                            }
                            if (xmlNodeSM.Attributes["StartAddress"] != null)
                            {
                                // StartAddress and ControlByte go through GetStringValueHex
                                // instead of the "#x" rewrite used for the sizes, so they are
                                // stored in that method's text form.
                                tsc.sStartAddress = @GetStringValueHex(xmlNodeSM.Attributes["StartAddress"].Value);
                            }
                            if (xmlNodeSM.Attributes["ControlByte"] != null)
                            {
                                tsc.sControlByte = @GetStringValueHex(xmlNodeSM.Attributes["ControlByte"].Value);
                            }
                            if (xmlNodeSM.Attributes["Enable"] != null)
                            {
                                // Enable and Virtual are stored as raw attribute text, not turned
                                // into booleans.
                                tsc.sEnable = xmlNodeSM.Attributes["Enable"].Value;
                            }
                            if (xmlNodeSM.Attributes["Virtual"] != null)
                            {
                                tsc.sVirtual = xmlNodeSM.Attributes["Virtual"].Value;
                            }
                            // The trimmed element text names the sync manager type. It is compared
                            // in upper case, so "MBoxIn" and "MBOXIN" both count as mailbox-in.
                            tsc.sType = xmlNodeSM.InnerText.Trim();
                            // Each mailbox-in or mailbox-out sync manager adds one to
                            // uiMlbxEntries. A normal mailbox device therefore reaches 2.
                            if (tsc.sType.ToUpperInvariant() == "MBOXIN" || tsc.sType.ToUpperInvariant() == "MBOXOUT")
                            {
                                etcDevice.uiMlbxEntries += 1;
                            }
                            if (xmlNodeSM.Attributes["OpOnly"] != null)
                            {
                                // OpOnly is the only sync manager attribute converted to a bool
                                // here.
                                tsc.bOpOnly = GetBoolValue(xmlNodeSM.Attributes["OpOnly"].Value);
                            }

                            // Each parsed Sm element is appended, so nNumberofSYNCMs and the
                            // length of etcDevice.sm stay equal.
                            etcDevice.sm.Add(tsc);
                        }

                        //FMMU
                        xmlNodeList = xmlNodeDevice.SelectNodes("Fmmu");
                        // As with sync managers, every direct Fmmu child is counted, including
                        // OpOnly ones.
                        etcDevice.nNumberofFMMUs = xmlNodeList.Count;
                        foreach (XmlNode xmlNodeFMMU in xmlNodeList)
                        {
                            ETCFMMU fmmuLocal = new ETCFMMU();

                            if (xmlNodeFMMU.Attributes["OpOnly"] != null)
                            {
                                fmmuLocal.bOpOnly = GetBoolValue(xmlNodeFMMU.Attributes["OpOnly"].Value);
                            }
                            // The type text is stored untrimmed, so whitespace around the element
                            // text stays in sType.
                            fmmuLocal.sType = xmlNodeFMMU.InnerText;
                            // An FMMU of type MBoxState marks the device as supporting
                            // mailbox-state polling. The comparison ignores case but not
                            // surrounding whitespace, unlike the Sm type, which is trimmed.
                            if (xmlNodeFMMU.InnerText.ToUpperInvariant() == "MBOXSTATE")
                            {
                                etcDevice.bhasMailboxState = true;
                            }
                            if (xmlNodeFMMU.Attributes["Sm"] != null)
                            {
                                // Sm and Su references are kept as raw text. No check is made that
                                // they name an existing sync manager or sync unit.
                                fmmuLocal.sSm = xmlNodeFMMU.Attributes["Sm"].Value;
                            }
                            if (xmlNodeFMMU.Attributes["Su"] != null)
                            {
                                fmmuLocal.sSu = xmlNodeFMMU.Attributes["Su"].Value;
                            }

                            etcDevice.fmmu.Add(fmmuLocal);
                        }

                        // su
                        xmlNodeList = xmlNodeDevice.SelectNodes("Su");
                        if (xmlNodeList != null)
                        {
                            // If there are several Su elements, the last one carrying SeparateSu
                            // decides the flag.
                            foreach (XmlNode xmlNodeSU in xmlNodeList)
                            {
                                if (xmlNodeSU.Attributes["SeparateSu"] != null)
                                {
                                    string val = xmlNodeSU.Attributes["SeparateSu"].Value;
                                    // Each SeparateSu attribute replaces the flag, so a later Su
                                    // element can clear what an earlier one set.
                                    etcDevice.xSeparateSu = GetBoolValue(val);
                                }
                            }
                        }

                        // Only the first direct Dc child is examined.
                        XmlNode xmlNodeDc = xmlNodeDevice.SelectSingleNode("Dc");
                        if (xmlNodeDc != null)
                        {
                            // An attribute that is missing or empty leaves bTimeLoopControlOnly
                            // unchanged.
                            string timeLoopControlOnly = xmlNodeDc.Attributes?["TimeLoopControlOnly"]?.InnerText;
                            if (!String.IsNullOrEmpty(timeLoopControlOnly))
                            {
                                etcDevice.bTimeLoopControlOnly = GetBoolValue(timeLoopControlOnly);
                            }
                        }

                        // The device's own image has priority. Only when it has none is the image
                        // of its GroupType's group used.
                        var xmlImageData = xmlNodeDevice.SelectSingleNode("ImageData16x14");
                        if (xmlImageData == null)
                        {
                            var xmlNodeGroupType = xmlNodeDevice.SelectSingleNode("GroupType");
                            if (xmlNodeGroupType != null)
                            {
                                string groupType = xmlNodeGroupType.InnerText;
                                // xmlNodeDescriptions is non-null here, because the device itself
                                // was found under Descriptions/Devices.
                                var xmlGroups = xmlNodeDescriptions.SelectSingleNode("Groups");
                                if (xmlGroups != null)
                                {
                                    // Every group with the matching Type is checked, so if types
                                    // repeat, the last matching group's image is used.
                                    foreach (XmlNode group in xmlGroups)
                                    {
                                        xmlNodeGroupType = group.SelectSingleNode("Type");
                                        if (xmlNodeGroupType != null && xmlNodeGroupType.InnerText == groupType)
                                        {
                                            // Each match replaces xmlImageData. If the last group
                                            // with this Type has no image, the result is null
                                            // again even when an earlier match had one.
                                            xmlImageData = group.SelectSingleNode("ImageData16x14");
                                        }
                                    }
                                }
                            }
                        }
                        if (xmlImageData != null)
                        {
                            var byteArray = GetImageData(xmlImageData);
                            // The bytes from GetImageData and the instance name go to CreateIcon,
                            // and its result becomes the device's IconFile.
                            etcDevice.IconFile = CreateIcon(byteArray, etcDevice.sInstanceName);
                        }

                        // Only the first direct Mailbox child is parsed. A device without one gets
                        // no MLBX entry and keeps every protocol flag at its default.
                        XmlNode xmlNodeMailbox = xmlNodeDevice.SelectSingleNode("Mailbox");
                        if (xmlNodeMailbox != null)
                        {
                            // EoE
                            MLBX mailbox = new MLBX();

                            // EDS-File um sicherzustellen, dass keine Fehler bei der Konvertierung wegen einer NULL-Referenz entstehen.
                            mailbox.stEDSFile = String.Empty;


                            if (xmlNodeMailbox["EoE"] != null)
                            {
                                // EoE is recorded only as a presence flag. Its child content is
                                // not read.
                                etcDevice.bHasEoE = true;
                            }
                            // CoE
                            XmlNode xml = xmlNodeMailbox["CoE"];
                            if (xml != null)
                            {
                                // CoE sets both the device flag and the mailbox flag, and its
                                // attributes fill the MLBX object.
                                etcDevice.bHasCoE = true;
                                mailbox.bIsCoE = true;
                                if (xml.Attributes["SdoInfo"] != null)
                                {
                                    // SdoInfo, PdoAssign, PdoConfig and CompleteAccess are kept as
                                    // raw attribute strings, not converted to booleans.
                                    mailbox.sSdoInfo = xml.Attributes["SdoInfo"].Value;
                                }

                                XmlAttribute xmlAttribute = xml.Attributes["DS402Channels"];
                                if (xmlAttribute != null)
                                {
                                    mailbox.sDS402Channels = xmlAttribute.Value;
                                    int chan = 0;
                                    // A DS402Channels value that fails to parse sets the channel
                                    // count to 0, overwriting any ChannelCount read from the
                                    // profile.
                                    int.TryParse(mailbox.sDS402Channels, out chan);
                                    etcDevice.iNbrChannels = chan;
                                }
                                if (xml.Attributes["PdoAssign"] != null)
                                {
                                    mailbox.sPdoAssign = xml.Attributes["PdoAssign"].Value;
                                }
                                if (xml.Attributes["PdoConfig"] != null)
                                {
                                    mailbox.sPdoConfig = xml.Attributes["PdoConfig"].Value;
                                }
                                if (xml.Attributes["EdsFile"] != null)
                                {
                                    // EdsFile replaces the empty default set above only when the
                                    // attribute exists.
                                    mailbox.stEDSFile = xml.Attributes["EdsFile"].Value;
                                }

                                if (xml.Attributes["CompleteAccess"] != null)
                                {
                                    mailbox.sCompleteAccess = xml.Attributes["CompleteAccess"].Value;
                                }

                                XmlNodeList xmlInitList = xml.SelectNodes("InitCmd");
                                // The array is sized by the number of InitCmd nodes and filled in
                                // order. cnt is the write position.
                                mailbox.CoeInitcomand = new XMLCOEINITCMDS[xmlInitList.Count];
                                int cnt = 0;
                                foreach (XmlNode el in xmlInitList)
                                {
                                    if (el != null)
                                    {
                                        // Each command gets its own XMLCOEINITCMDS object before
                                        // its fields are filled.
                                        mailbox.CoeInitcomand[cnt] = new XMLCOEINITCMDS();
                                        if (el.Attributes["CompleteAccess"] != null)
                                        {
                                            // For an attribute node, InnerText is the attribute
                                            // value.
                                            string stComAccess = el.Attributes["CompleteAccess"].InnerText;
                                            // CompleteAccess is first tried as "true"/"false".
                                            // Other forms such as "1" fall back to GetBoolValue.
                                            if (!Boolean.TryParse(stComAccess, out mailbox.CoeInitcomand[cnt].bCompleteAccess))
                                            {
                                                mailbox.CoeInitcomand[cnt].bCompleteAccess = GetBoolValue(stComAccess);
                                            }
                                        }
                                        if (el["Transition"].InnerText != null)
                                        {
                                            // Transition is copied as written, without splitting
                                            // or validating it.
                                            mailbox.CoeInitcomand[cnt].sTransition = el["Transition"].InnerText;
                                        }
                                        if (el["Index"].InnerText != null)
                                        {
                                            // Index and SubIndex are stored in IEC text form from
                                            // HexParseString. Data is kept exactly as in the file.
                                            mailbox.CoeInitcomand[cnt].sIndex = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(el["Index"].InnerText);
                                        };
                                        if (el["SubIndex"].InnerText != null)
                                        {
                                            mailbox.CoeInitcomand[cnt].sSubIndex = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(el["SubIndex"].InnerText);
                                        }
                                        if (el["Data"].InnerText != null)
                                        {
                                            // Data is kept as the raw element text.
                                            mailbox.CoeInitcomand[cnt].sData = el["Data"].InnerText;
                                        }
                                        if (el["Comment"]?.InnerText != null)
                                        {
                                            mailbox.CoeInitcomand[cnt].sComment = el["Comment"].InnerText;
                                        }
                                        // cnt advances once per stored command, so the array
                                        // position equals the command's position among the InitCmd
                                        // elements.
                                        cnt++;
                                    }
                                }
                            }
                            // FoE
                            if (xmlNodeMailbox.SelectSingleNode("FoE") != null)
                            {
                                // FoE, AoE and VoE are presence flags only, found with
                                // SelectSingleNode among direct children.
                                etcDevice.bHasFoE = true;
                            }
                            // AoE
                            if (xmlNodeMailbox.SelectSingleNode("AoE") != null)
                            {
                                etcDevice.bHasAoE = true;
                            }
                            // VoE
                            if (xmlNodeMailbox.SelectSingleNode("VoE") != null)
                            {
                                etcDevice.bHasVoE = true;
                            }

                            xml = xmlNodeMailbox["SoE"];
                            if (xml != null)
                            {
                                if (xml.Attributes["ChannelCount"] != null)
                                {
                                    int chan = 0;
                                    // A ChannelCount that does not parse sets the channel count to
                                    // 0. SoE is read after CoE, so this value replaces
                                    // DS402Channels when both exist.
                                    int.TryParse(xml.Attributes["ChannelCount"].InnerText, out chan);
                                    etcDevice.iNbrChannels = chan;
                                }
                                etcDevice.bHasSoE = true;
                                // SoE sets both flags like CoE does, and a device can carry both.
                                mailbox.bIsSoE = true;

                                // SoE devices always get PdoConfig "1", overwriting any value
                                // taken from a CoE element.
                                mailbox.sPdoConfig = "1";

                                XmlNodeList xmlInitList = xml.SelectNodes("InitCmd");
                                // Sized by the number of SoE InitCmd elements, the same way as the
                                // CoE array above.
                                mailbox.SoeInitcomand = new SOEINITCMDS[xmlInitList.Count];
                                int cnt = 0;
                                foreach (XmlNode el in xmlInitList)
                                {
                                    if (el != null)
                                    {
                                        mailbox.SoeInitcomand[cnt] = new SOEINITCMDS();

                                        if (el.Attributes["Chn"] != null)
                                        {
                                            // Chn is decimal, and TryParse writes 0 into iChn when
                                            // it fails.
                                            int.TryParse(el.Attributes["Chn"].InnerText, out mailbox.SoeInitcomand[cnt].iChn);
                                        }

                                        if (el["Transition"].InnerText != null)
                                        {
                                            mailbox.SoeInitcomand[cnt].sTransition = (el["Transition"].InnerText);
                                        }
                                        if (el["IDN"].InnerText != null)
                                        {
                                            // IDN goes through HexParseString like the CoE Index,
                                            // while Data below is copied unchanged.
                                            mailbox.SoeInitcomand[cnt].sIDN = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(el["IDN"].InnerText);
                                        }
                                        if (el["Data"].InnerText != null)
                                        {
                                            mailbox.SoeInitcomand[cnt].sData = el["Data"].InnerText;
                                        }
                                        if (el["Comment"]?.InnerText != null)
                                        {
                                            mailbox.SoeInitcomand[cnt].sComment = el["Comment"].InnerText;
                                        }
                                        cnt++;
                                    }
                                }
                            }
                            // One MLBX is added per Mailbox element, even when it has no CoE or
                            // SoE part.
                            etcDevice.mlbx.Add(mailbox);
                        }

                        // ESC
                        XmlNode xmlNodeESC = xmlNodeDevice.SelectSingleNode("ESC");
                        if (xmlNodeESC != null)
                        {
                            // One WATCHDOG is built from the first direct ESC child. Registers
                            // that are absent keep the WATCHDOG defaults.
                            WATCHDOG wd = new WATCHDOG();
                            if (xmlNodeESC["Reg0400"] != null)
                            {
                                if (xmlNodeESC["Reg0400"].InnerText != null)
                                {
                                    // Register values are stored as IEC hex literals with a "16#"
                                    // prefix.
                                    wd.stReg0400 = "16#" + @GetStringValueHex(xmlNodeESC["Reg0400"].InnerText);
                                }
                            }

                            if (xmlNodeESC["Reg0410"] != null)
                            {
                                if (xmlNodeESC["Reg0410"].InnerText != null)
                                {
                                    // Reg0410 and Reg0420 get the same "16#" prefix plus
                                    // GetStringValueHex text as Reg0400.
                                    wd.stReg0410 = "16#" + @GetStringValueHex(xmlNodeESC["Reg0410"].InnerText);
                                }
                            }

                            if (xmlNodeESC["Reg0420"] != null)
                            {
                                if (xmlNodeESC["Reg0420"].InnerText != null)
                                {
                                    wd.stReg0420 = "16#" + @GetStringValueHex(xmlNodeESC["Reg0420"].InnerText);
                                }
                            }
                            // The watchdog is added even when none of the three registers is
                            // present.
                            etcDevice.watchdog.Add(wd);
                        }

                        XmlNode xmlSlotsNode = xmlNodeDevice.SelectSingleNode("Slots");
                        if (xmlSlotsNode != null)
                        {
                            // modulesL maps a source file name to its parsed module set. The keys
                            // are the InfoReference names and this file's own path, and each key
                            // is added at most once.
                            SortedList<string, EtherCATModule> modulesL = new SortedList<string, EtherCATModule>();
                            // An empty DownloadModuleIdentList attribute is treated like a missing
                            // one and leaves the flag at its default.
                            if (xmlSlotsNode.Attributes["DownloadModuleIdentList"] != null)
                            {
                                string val = xmlSlotsNode.Attributes["DownloadModuleIdentList"].Value;
                                if (!String.IsNullOrEmpty(val))
                                {
                                    etcDevice.bDownloadModuleIdentList = GetBoolValue(val);
                                }
                            }
                            if (xmlSlotsNode.Attributes["DownloadModuleListTransition"] != null)
                            {
                                string val = xmlSlotsNode.Attributes["DownloadModuleListTransition"].Value;
                                if (!String.IsNullOrEmpty(val))
                                {
                                    // Only "ip", in any letter case, switches the transition flag
                                    // on. Any other value leaves it at its default.
                                    if (val.ToLowerInvariant() == "ip")
                                    {
                                        etcDevice.bDownloadModuleListTransitionInIp = true;
                                    }
                                }
                            }

                            if (xmlSlotsNode.Attributes["MaxSlotCount"] != null)
                            {
                                string val = xmlSlotsNode.Attributes["MaxSlotCount"].Value;
                                if (!String.IsNullOrEmpty(val))
                                {
                                    // MaxSlotCount is decimal. TryParse writes 0 into
                                    // uiMaxSlotCount when the text does not parse.
                                    UInt32.TryParse(val, out etcDevice.uiMaxSlotCount);
                                }
                            }

                            // extra info refs
                            if (etcDevice.liInfoReferences != null && etcDevice.liInfoReferences.Count > 0)
                            {

                                // Referenced names are resolved against the directory of this info
                                // file, not the current directory.
                                string strFilePath = Path.GetDirectoryName(fsName);

                                // Referenced module files are read once per device that has slots,
                                // and only if they exist next to this file.
                                foreach (string stRef in etcDevice.liInfoReferences)
                                {
                                    string modFileName = Path.Combine(strFilePath, stRef);
                                    if (AuthFile.Exists(modFileName))
                                    {
                                        // The referenced file is opened for reading and closed
                                        // right after ReadModuleFile, so no handle is held during
                                        // slot parsing.
                                        AuthFileStream fs = AuthFile.Open(modFileName, FileMode.Open, FileAccess.Read);
                                        if (fs != null)
                                        {
                                            var splittedModule = ReadModuleFile(fs, modFileName);
                                            // Keys here are the reference names as written in the
                                            // file, while the embedded set is stored under fsName,
                                            // so both can sit in modulesL together. A null result
                                            // is not stored.
                                            if (splittedModule != null && !modulesL.ContainsKey(stRef))
                                            {
                                                modulesL.Add(stRef, splittedModule);
                                            }
                                            fs.Close();
                                        }
                                    }
                                }
                            }

                            // Slot children are handled in document order, so liSlotInfo already
                            // holds all earlier slots when each slot's modules are matched.
                            foreach (XmlNode nd in xmlSlotsNode)
                            {
                                // Children of Slots other than ModulePdoGroup and Slot, including
                                // comments, match neither test and are skipped.
                                if (nd.Name == "ModulePdoGroup")
                                {
                                    ETCModulePdoGroup etcMpg = new ETCModulePdoGroup();
                                    if (nd.Attributes["Alignment"] != null)
                                    {
                                        // Alignment is kept as text, while RxPdo and TxPdo pass
                                        // through ConvertToIEC.
                                        etcMpg.stAlignment = nd.Attributes["Alignment"].InnerText;
                                    }
                                    if (nd.Attributes["RxPdo"] != null)
                                    {
                                        etcMpg.stRxPdo = ConvertToIEC(nd.Attributes["RxPdo"].InnerText);
                                    }
                                    if (nd.Attributes["TxPdo"] != null)
                                    {
                                        etcMpg.stTxPdo = ConvertToIEC(nd.Attributes["TxPdo"].InnerText);
                                    }
                                    // Module PDO groups are appended in document order, separately
                                    // from the slots.
                                    etcDevice.liModulePdoGroup.Add(etcMpg);
                                }

                                if (nd.Name == "Slot")
                                {
                                    ETCSlot etcSlot = new ETCSlot();
                                    if (nd.Attributes["MinInstances"] != null)
                                    {
                                        // Instance limits go through GetHexValue, so they accept
                                        // hex notation as well as plain numbers.
                                        XMLFileHelper.GetHexValue(nd.Attributes["MinInstances"].InnerText, out etcSlot.uiMinInstances);
                                    }
                                    if (nd.Attributes["MaxInstances"] != null)
                                    {
                                        XMLFileHelper.GetHexValue(nd.Attributes["MaxInstances"].InnerText, out etcSlot.uiMaxInstances);
                                    }
                                    // TreeView is compared lower-cased, so "Slot" and "SLOT" also
                                    // set bUseSlots.
                                    if (nd.Attributes["TreeView"] != null && nd.Attributes["TreeView"].InnerText.ToLowerInvariant() == "slot")
                                    {
                                        etcSlot.bUseSlots = true;
                                    }
                                    if (nd.Attributes["Default"] != null)
                                    {
                                        uint slotIdent;
                                        XMLFileHelper.GetHexValue(nd.Attributes["Default"].InnerText, out slotIdent);
                                        // A Default ident of 0 counts as "no default", so it
                                        // cannot mark module ident 0 as the default.
                                        if (slotIdent != 0)
                                        {
                                            etcSlot.bHasDefault = true;
                                            etcSlot.uiDefaultModuleIndent = slotIdent;
                                        }
                                    }

                                    foreach (XmlNode childNode in nd)
                                    {
                                        // A Slot can list names, module idents, module classes and
                                        // an image as children. Each child is tested against every
                                        // name, so only the branch whose name matches acts.
                                        if (childNode.Name == "Name")
                                        {
                                            // Slot names use the NameType of the module classes,
                                            // the same type module descriptions use.
                                            EtherCATModuleClass.NameType name = new EtherCATModuleClass.NameType();
                                            name.Value = childNode.InnerText;
                                            if (childNode.Attributes["LcId"] != null)
                                            {
                                                name.LcId = childNode.Attributes["LcId"].InnerText;
                                            }
                                            else
                                            {
                                                // A name without LcId gets the fixed LcId value
                                                // shown here.
                                                name.LcId = "1031";
                                            }
                                            etcSlot.liNames.Add(name);
                                        }
                                        if (childNode.Name == "ModuleIdent")
                                        {
                                            // A ModuleIdent with a non-zero Default attribute
                                            // makes its own ident the slot default. This overrides
                                            // any Default attribute on the Slot.
                                            if (childNode.Attributes["Default"] != null)
                                            {
                                                uint slotIdent;
                                                XMLFileHelper.GetHexValue(childNode.Attributes["Default"].InnerText, out slotIdent);
                                                if (slotIdent != 0)
                                                {
                                                    etcSlot.bHasDefault = true;
                                                    uint defIdent;
                                                    // The element's own ident, not the Default attribute
                                                    // value, becomes the slot default. For example, a
                                                    // ModuleIdent with Default="1" and text "#x20" sets
                                                    // the value GetHexValue reads from "#x20".
                                                    XMLFileHelper.GetHexValue(childNode.InnerText, out defIdent);
                                                    etcSlot.uiDefaultModuleIndent = defIdent;
                                                }
                                            }
                                            uint val;
                                            // Only idents that GetHexValue reports as parsed are
                                            // listed.
                                            if (XMLFileHelper.GetHexValue(childNode.InnerText, out val))
                                            {
                                                // Duplicate idents within one slot are kept only
                                                // once.
                                                if (!etcSlot.liModuleIdent.Contains(val))
                                                {
                                                    etcSlot.liModuleIdent.Add(val);
                                                }
                                            }
                                        }
                                        if (childNode.Name == "ModuleClass")
                                        {
                                            ETCModuleClass mc = new ETCModuleClass();
                                            foreach (XmlNode cld in childNode)
                                            {
                                                if (cld.Name == "VendorId")
                                                {
                                                    // VendorId and Class are kept as raw text. Class is
                                                    // what modules are matched against below.
                                                    mc.stVendordID = cld.InnerText;
                                                }
                                                if (cld.Name == "Class")
                                                {
                                                    mc.stClass = cld.InnerText;
                                                }
                                                if (cld.Name == "Name")
                                                {
                                                    EtherCATModuleClass.NameType name = new EtherCATModuleClass.NameType();
                                                    name.Value = cld.InnerText;
                                                    if (cld.Attributes["LcId"] != null)
                                                    {
                                                        name.LcId = cld.Attributes["LcId"].InnerText;
                                                    }
                                                    else
                                                    {
                                                        name.LcId = "1031";
                                                    }
                                                    mc.liNames.Add(name);
                                                }
                                                if (cld.Name == "ImageData16x14")
                                                {
                                                    // The image node itself is stored. It is turned into
                                                    // an icon only when a module of this class matches.
                                                    mc.xnImage = cld;
                                                }
                                            }
                                            // One ETCModuleClass is added per ModuleClass child,
                                            // even when it has no Class text.
                                            etcSlot.liClasses.Add(mc);
                                        }
                                        if (childNode.Name == "ImageData16x14")
                                        {
                                            // The slot image node is a fallback icon for modules
                                            // matched to this slot by default or by ident.
                                            etcSlot.xnImage = childNode;
                                        }
                                    }
                                    // The slot joins liSlotInfo before the module matching below,
                                    // because that matching walks liSlotInfo to find defaults and
                                    // idents.
                                    etcDevice.liSlotInfo.Add(etcSlot);


                                    // The Modules section embedded in the info file is wrapped
                                    // into a separate EtherCATModule document so ReadModuleFile
                                    // can parse it. This happens once per file and is reused for
                                    // later slots.
                                    if (xmlNodeDescriptions["Modules"] != null)
                                    {
                                        try
                                        {
                                            // streamM stays null once ethercatModule exists, so
                                            // the Close at the end of this block runs only in the
                                            // pass that built the wrapper.
                                            MemoryStream streamM = null;
                                            if (ethercatModule == null)
                                            {
                                                streamM = new MemoryStream();
                                                // The wrapper is written with UTF-8 encoding into
                                                // memory only. Nothing goes to disk.
                                                XmlTextWriter xmlWriter = new XmlTextWriter(streamM, Encoding.UTF8);
                                                xmlWriter.Formatting = System.Xml.Formatting.Indented;
                                                // WriteStartDocument(false) writes the XML
                                                // declaration with standalone="no".
                                                xmlWriter.WriteStartDocument(false);
                                                xmlWriter.WriteStartElement("EtherCATModule");
                                                if (xmlNodeVendor != null)
                                                {
                                                    // Vendor and Modules are copied as raw XML, so the
                                                    // inner markup is written unchanged into the
                                                    // wrapper.
                                                    xmlWriter.WriteRaw(xmlNodeVendor.OuterXml);
                                                }
                                                xmlWriter.WriteStartElement("Modules");
                                                // Only the inner markup of Modules is copied, and
                                                // the writer wraps it in a new Modules element.
                                                xmlWriter.WriteRaw(xmlNodeDescriptions["Modules"].InnerXml);
                                                xmlWriter.WriteEndElement();
                                                xmlWriter.WriteEndElement();
                                                xmlWriter.WriteEndDocument();
                                                // Flush pushes the writer's buffered output into
                                                // streamM before its Position is used as the length.
                                                xmlWriter.Flush();

                                                // The stream is rebuilt over the written bytes only.
                                                // GetBuffer can be longer than the data, and
                                                // Position marks where writing ended.
                                                var mstream = new MemoryStream(streamM.GetBuffer(), 0, (int)streamM.Position);
                                                // No file name is passed, because this document
                                                // exists only in memory.
                                                ethercatModule = ReadModuleFile(mstream, null);
                                            }

                                            if (ethercatModule != null)
                                            {
                                                // Modules are matched against every slot known so
                                                // far, not just the current one. A later slot can
                                                // therefore match a module again, but the Contains
                                                // checks keep it from being listed twice in the same
                                                // slot.
                                                foreach (EtherCATModuleClass.ModuleType module in ethercatModule.Modules)
                                                {
                                                    bool ok = false;
                                                    // A new ETCModule is built for every module each
                                                    // time this block runs. The block runs once per Slot
                                                    // element, so the same module can reach
                                                    // AddDeviceDesc once per Slot element of the device.
                                                    var etcModule = new ETCModule();
                                                    etcModule.Vendor = ethercatModule.Vendor;
                                                    etcModule.Module = module;
                                                    // SetIdentification ties the module entry to the
                                                    // current device before it is matched or registered.
                                                    etcModule.SetIdentification(etcDevice);
                                                    UInt32 modIdent;
                                                    // The ident text is parsed with GetHexValue, so it
                                                    // compares numerically with slot idents parsed the
                                                    // same way.
                                                    XMLFileHelper.GetHexValue(module.Type.ModuleIdent, out modIdent);
                                                    foreach (ETCSlot slot in etcDevice.liSlotInfo)
                                                    {
                                                        // A module counts as a slot's default only when the
                                                        // slot has a default.
                                                        if (modIdent == slot.uiDefaultModuleIndent && slot.bHasDefault)
                                                        {
                                                            ok = true;
                                                            // The slot keeps a direct reference to this entry as
                                                            // its default module.
                                                            slot.defaultModule = etcModule;
                                                            // Slot and class images are used only when the
                                                            // module has no icon yet. A module's own
                                                            // ImageData16x14 overwrites them further down.
                                                            if (slot.xnImage != null && String.IsNullOrEmpty(etcModule.IconFile))
                                                            {
                                                                etcModule.IconFile = CreateIcon(slot.xnImage, module.Type.Value);
                                                            }
                                                        }
                                                        foreach (var slotIdt in slot.liModuleIdent)
                                                        {
                                                            // An ident match adds the entry to the slot's own
                                                            // module list, guarded by Contains.
                                                            if (slotIdt == modIdent)
                                                            {
                                                                if (!slot.liModules.Contains(etcModule))
                                                                {
                                                                    ok = true;
                                                                    slot.liModules.Add(etcModule);
                                                                    if (slot.xnImage != null && String.IsNullOrEmpty(etcModule.IconFile))
                                                                    {
                                                                        etcModule.IconFile = CreateIcon(slot.xnImage, module.Type.Value);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        foreach (var slotClasses in slot.liClasses)
                                                        {
                                                            if (!String.IsNullOrEmpty(slotClasses.stClass) && module != null)
                                                            {
                                                                if (module.Type?.ModuleClass != null)
                                                                {
                                                                    // Class names compare case-insensitively here. The
                                                                    // hidden-module class branch further down compares
                                                                    // with == and is case-sensitive.
                                                                    if (String.Compare(slotClasses.stClass, module.Type.ModuleClass, StringComparison.InvariantCultureIgnoreCase) == 0)
                                                                    {
                                                                        ok = true;
                                                                        if (slotClasses.xnImage != null && String.IsNullOrEmpty(etcModule.IconFile))
                                                                        {

                                                                            etcModule.IconFile = CreateIcon(slotClasses.xnImage, module.Type.Value);
                                                                        }
                                                                        // After the first matching class in this slot, the
                                                                        // class loop stops. The other slots are still
                                                                        // checked.
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }

                                                    }
                                                    // Only modules that matched a slot in some way are
                                                    // registered. Non-matching modules of the file are
                                                    // ignored for this device.
                                                    if (ok)
                                                    {
                                                        // The module's own image data replaces any slot or
                                                        // class icon set above. An Image16x14 name in Item
                                                        // is ignored here.
                                                        if (module.Item != null && module.ItemElementName == EtherCATModuleClass.ItemChoiceType1.ImageData16x14)
                                                        {
                                                            var imgData = module.Item as Byte[];
                                                            if (module != null)
                                                            {
                                                                if (module.Type?.Value != null && imgData != null)
                                                                {
                                                                    etcModule.IconFile = CreateIcon(imgData, module.Type.Value);
                                                                }
                                                            }
                                                        }
                                                        // Embedded modules get the info file's full path as
                                                        // their file name. Hidden entries below get the
                                                        // modulesL key instead.
                                                        etcModule.sFileName = Path.GetFullPath(fsName);
                                                        // A module is flagged as safety and takes its Crc32
                                                        // from the typed Modules entry with the same
                                                        // ModuleIdent text. This comparison is on the exact
                                                        // string, not the parsed number.
                                                        if (module.SafetyParaMapping != null && etcDevice.ethercatInfo.Descriptions.Modules != null)
                                                        {
                                                            foreach (EtherCATInfoDescriptionsModule mod in etcDevice.ethercatInfo.Descriptions.Modules)
                                                            {
                                                                if (mod.Type.ModuleIdent == module.Type.ModuleIdent)
                                                                {
                                                                    etcModule.Crc32 = mod.Crc32;
                                                                    // This can be set for several typed entries with the
                                                                    // same ident string, and the last one's Crc32
                                                                    // remains.
                                                                    etcModule.bIsSafetyModule = true;
                                                                }
                                                            }
                                                        }

                                                        // These entries do not set bHide, so they stay
                                                        // visible, unlike the default and class entries
                                                        // registered below.
                                                        AddDeviceDesc(etcModule);
                                                    }
                                                }
                                            }

                                            // The embedded module set is stored under this file's
                                            // path so the default and class loops below see it
                                            // next to referenced files.
                                            if (ethercatModule != null && !modulesL.ContainsKey(fsName))
                                            {
                                                // Stored under fsName, while referenced sets use
                                                // their reference names. The ContainsKey check means
                                                // the embedded set is stored only once per device
                                                // even though this block runs per slot.
                                                modulesL.Add(fsName, ethercatModule);
                                            }
                                            if (streamM != null)
                                            {
                                                streamM.Close();
                                            }
                                        }
                                        catch (Exception exc)
                                        {
                                            // An exception here is traced and ends module handling
                                            // for this slot only. Parsing continues with the
                                            // hidden-module step.
                                            Trace.TraceError(exc.Message);
                                        }
                                    }

                                    // moduleIdents is kept per slot. It ensures each ident creates
                                    // at most one hidden module entry even when several files
                                    // contain it.
                                    Hashtable moduleIdents = new Hashtable();

                                    // Slots without classes only register their default module.
                                    // Slots with classes register every module of those classes.
                                    if (etcSlot.liClasses.Count == 0)
                                    {
                                        if (etcSlot.bHasDefault)
                                        {
                                            // modulesL is enumerated in sorted key order. When
                                            // several files contain the same ident, the file whose
                                            // key sorts first supplies the hidden default, and
                                            // moduleIdents blocks the rest.
                                            foreach (var splitModule in modulesL)
                                            {
                                                foreach (var module in splitModule.Value.Modules)
                                                {
                                                    UInt32 moduleIdent;
                                                    // The ident is parsed numerically before it is
                                                    // compared with the slot's default ident.
                                                    XMLFileHelper.GetHexValue(module.Type.ModuleIdent, out moduleIdent);
                                                    if (!moduleIdents.Contains(moduleIdent))
                                                    {
                                                        if (moduleIdent == etcSlot.uiDefaultModuleIndent)
                                                        {
                                                            // Hashtable keys are boxed UInt32 values and compare
                                                            // by value, so the same ident from a second file is
                                                            // recognised.
                                                            moduleIdents.Add(moduleIdent, module);

                                                            var modDef = new ETCModule();
                                                            modDef.Vendor = splitModule.Value.Vendor;
                                                            modDef.Module = module;
                                                            modDef.SetIdentification(etcDevice);
                                                            // The file name is the modulesL key: a reference
                                                            // name relative to this file's directory, or the
                                                            // info-file path for the embedded set.
                                                            modDef.sFileName = splitModule.Key;
                                                            // These entries are hidden. They exist so a default
                                                            // or class module can be resolved from the loaded
                                                            // descriptions without being offered in the catalog.
                                                            modDef.bHide = true;
                                                            if (module.Item != null && module.ItemElementName == EtherCATModuleClass.ItemChoiceType1.ImageData16x14)
                                                            {
                                                                var imgData = module.Item as Byte[];
                                                                if (module != null)
                                                                {
                                                                    if (module.Type?.Value != null && imgData != null)
                                                                    {
                                                                        modDef.IconFile = CreateIcon(imgData, module.Type.Value);
                                                                    }
                                                                }
                                                            }

                                                            // Safety data again comes from the typed Modules
                                                            // entry with the identical ModuleIdent string.
                                                            if (module.SafetyParaMapping != null && etcDevice.ethercatInfo.Descriptions.Modules != null)
                                                            {
                                                                foreach (EtherCATInfoDescriptionsModule mod in etcDevice.ethercatInfo.Descriptions.Modules)
                                                                {
                                                                    if (mod.Type.ModuleIdent == module.Type.ModuleIdent)
                                                                    {
                                                                        modDef.Crc32 = mod.Crc32;
                                                                        modDef.bIsSafetyModule = true;
                                                                    }
                                                                }
                                                            }

                                                            // Every slot whose default ident equals this module
                                                            // takes it as its default. Unlike the class branch,
                                                            // bHasDefault is not checked here.
                                                            foreach (ETCSlot s in etcDevice.liSlotInfo)
                                                            {
                                                                if (moduleIdent == s.uiDefaultModuleIndent)
                                                                {
                                                                    s.defaultModule = modDef;
                                                                }
                                                            }

                                                            // Registered hidden. The slots whose default matched
                                                            // keep a direct reference through defaultModule.
                                                            AddDeviceDesc(modDef);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Every module whose ModuleClass equals one of the slot's
                                        // classes is registered hidden. Slots with classes do not
                                        // register their default separately in this step.
                                        foreach (ETCModuleClass modCls in etcSlot.liClasses)
                                        {
                                            foreach (var splitModule in modulesL)
                                            {
                                                foreach (var module in splitModule.Value.Modules)
                                                {
                                                    // This comparison is exact and case-sensitive,
                                                    // unlike the class match used for visible module
                                                    // entries above.
                                                    if (module.Type.ModuleClass == modCls.stClass)
                                                    {
                                                        UInt32 moduleIdent;
                                                        XMLFileHelper.GetHexValue(module.Type.ModuleIdent, out moduleIdent);
                                                        if (!moduleIdents.Contains(moduleIdent))
                                                        {
                                                            // The first file in sorted key order that holds this
                                                            // ident wins, across all classes of the slot.
                                                            moduleIdents.Add(moduleIdent, module);


                                                            var modDef = new ETCModule();
                                                            modDef.Vendor = splitModule.Value.Vendor;
                                                            modDef.Module = module;
                                                            modDef.SetIdentification(etcDevice);
                                                            modDef.sFileName = splitModule.Key;
                                                            // Class modules are hidden too, so they can be
                                                            // resolved without being offered in the catalog.
                                                            modDef.bHide = true;
                                                            if (module.Item != null && module.ItemElementName == EtherCATModuleClass.ItemChoiceType1.ImageData16x14)
                                                            {
                                                                var imgData = module.Item as Byte[];
                                                                if (module != null)
                                                                {
                                                                    if (module.Type?.Value != null && imgData != null)
                                                                    {
                                                                        modDef.IconFile = CreateIcon(imgData, module.Type.Value);
                                                                    }
                                                                }
                                                            }

                                                            if (module.SafetyParaMapping != null && etcDevice.ethercatInfo.Descriptions.Modules != null)
                                                            {
                                                                foreach (EtherCATInfoDescriptionsModule mod in etcDevice.ethercatInfo.Descriptions.Modules)
                                                                {
                                                                    if (mod.Type.ModuleIdent == module.Type.ModuleIdent)
                                                                    {
                                                                        modDef.Crc32 = mod.Crc32;
                                                                        modDef.bIsSafetyModule = true;
                                                                    }
                                                                }
                                                            }

                                                            foreach (ETCSlot s in etcDevice.liSlotInfo)
                                                            {
                                                                if (moduleIdent == s.uiDefaultModuleIndent)
                                                                {
                                                                    // Here a slot takes the module as its default only
                                                                    // when it declares a default.
                                                                    if (s.bHasDefault)
                                                                    {
                                                                        s.defaultModule = modDef;
                                                                    }
                                                                }
                                                            }
                                                            // One hidden entry per distinct ident per slot.
                                                            // Another slot of the same device starts with a new
                                                            // moduleIdents table and can register the same ident
                                                            // again.
                                                            AddDeviceDesc(modDef);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }


                            // Safety detection runs after all slots are parsed. Any module with
                            // SafetyParaMapping that matches a slot by class or by ident marks the
                            // whole device as safety.
                            if (etcDevice.liSlotInfo.Count > 0)
                            {
                                // Devices without a Slots element never reach this pass, so this
                                // method sets bIsSafety only for slotted devices.
                                foreach (ETCSlot s in etcDevice.liSlotInfo)
                                {
                                    foreach (var modCls in s.liClasses)
                                    {
                                        foreach (var splitModule in modulesL)
                                        {
                                            foreach (var module in splitModule.Value.Modules)
                                            {
                                                if (module != null)
                                                {
                                                    // The same module can be added to liSafetyModuleIds
                                                    // more than once, once per matching slot, class or
                                                    // file.
                                                    if (module.Type?.ModuleClass != null && module.Type.ModuleClass == modCls.stClass && module.SafetyParaMapping != null)
                                                    {
                                                        etcDevice.liSafetyModuleIds.Add(module);
                                                        etcDevice.bIsSafety = true;
                                                        // Every entry of every SafetyParaMapping is checked,
                                                        // and bSupportsSafeCRC stays true once set.
                                                        foreach (var para in module.SafetyParaMapping)
                                                        {
                                                            if (para != null)
                                                            {
                                                                if (para.Entry != null)
                                                                {
                                                                    foreach (var entry in para.Entry)
                                                                    {
                                                                        UInt32 moduleIndex;
                                                                        XMLFileHelper.GetHexValue(entry.Index.Value, out moduleIndex);
                                                                        // The flag is set only when a safety parameter entry
                                                                        // has this exact index value.
                                                                        if (moduleIndex == 0x10E0)
                                                                        {
                                                                            etcDevice.bSupportsSafeCRC = true;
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
                                    // The ident pass compares the parsed ModuleIdent with each of
                                    // the slot's idents. Like the class pass, it needs
                                    // SafetyParaMapping.
                                    foreach (var s2 in s.liModuleIdent)
                                    {
                                        foreach (var splitModule in modulesL)
                                        {
                                            foreach (var module in splitModule.Value.Modules)
                                            {
                                                if (module.SafetyParaMapping != null)
                                                {
                                                    UInt32 identModule;
                                                    XMLFileHelper.GetHexValue(module.Type.ModuleIdent, out identModule);
                                                    if (s2 == identModule)
                                                    {
                                                        etcDevice.liSafetyModuleIds.Add(module);
                                                        etcDevice.bIsSafety = true;
                                                        foreach (var para in module.SafetyParaMapping)
                                                        {
                                                            // Unlike the class pass, a null mapping item is
                                                            // tolerated through the null-conditional access.
                                                            if (para?.Entry != null)
                                                            {
                                                                foreach (var entry in para.Entry)
                                                                {
                                                                    UInt32 moduleIndex;
                                                                    XMLFileHelper.GetHexValue(entry.Index.Value, out moduleIndex);
                                                                    if (moduleIndex == 0x10E0)
                                                                    {
                                                                        etcDevice.bSupportsSafeCRC = true;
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
                            }
                        }


                        //RxPDO
                        xmlNodeList = xmlNodeDevice.SelectNodes("RxPdo");
                        // The RxPDO count starts at the element count and is reduced for each PDO
                        // that a module replaces.
                        etcDevice.nNumberofRxPDOs = xmlNodeList.Count;

                        // PDOs are handled in document order. Each one is either skipped, added
                        // once, or expanded into several copies.
                        foreach (XmlNode xmlNodeRxPDO in xmlNodeList)
                        {
                            // nPdoLoop stays 0 unless OSMax parses. A value of 0 means the PDO is
                            // added as it is.
                            int nPdoLoop = 0;
                            int nPdoInc = 0;

                            RXTXPDO rxtxpdo = new RXTXPDO();
                            rxtxpdo.Type = PDOTYPE.RX;
                            // isRx becomes true only when the PDO has an Sm attribute. It controls
                            // both the bit-size totals and the entry defaults.
                            bool isRx = false;

                            // Safety PDO type attributes are read before the early skip below. As
                            // a result even skipped PDOs pass through ParseSafetyPdoType.
                            ParseSafetyPdoType(xmlNodeRxPDO, rxtxpdo);

                            if (xmlNodeRxPDO.Attributes["OverwrittenByModule"] != null)
                            {
                                bool bOverwr;
                                // GetBoolValue is tried first and Boolean.TryParse second, so
                                // either form can mark the PDO as overwritten.
                                if (GetBoolValue(xmlNodeRxPDO.Attributes["OverwrittenByModule"].Value))
                                {
                                    bOverwr = true;
                                }
                                else
                                {
                                    // Boolean.TryParse accepts only "true" or "false" in any case,
                                    // and leaves bOverwr false for anything else.
                                    Boolean.TryParse(xmlNodeRxPDO.Attributes["OverwrittenByModule"].Value, out bOverwr);
                                }
                                // The flag is stored even when the PDO is skipped next, but the
                                // skipped object is then discarded.
                                rxtxpdo.bOverwrittenByModule = bOverwr;
                                // On a slotted non-safety device, a PDO overwritten by module is
                                // left out, since the module supplies it. Safety devices keep it.
                                // This depends on bIsSafety, which is set in the slot pass above.
                                if (bOverwr && etcDevice.liSlotInfo.Count > 0 && !etcDevice.bIsSafety)
                                {
                                    etcDevice.nNumberofRxPDOs = etcDevice.nNumberofRxPDOs - 1;
                                    continue;
                                }
                            }

                            if (xmlNodeRxPDO.Attributes["Fixed"] != null)
                            {
                                // The value is lower-cased before GetBoolValue. Mandatory and
                                // Virtual below follow the same pattern.
                                string val = xmlNodeRxPDO.Attributes["Fixed"].Value.ToLowerInvariant();
                                rxtxpdo.bFixed = GetBoolValue(val);
                            }

                            if (xmlNodeRxPDO.Attributes["Mandatory"] != null)
                            {
                                string val = xmlNodeRxPDO.Attributes["Mandatory"].Value.ToLowerInvariant();
                                rxtxpdo.bMandatory = GetBoolValue(val);
                            }

                            if (xmlNodeRxPDO.Attributes["Virtual"] != null)
                            {
                                string val = xmlNodeRxPDO.Attributes["Virtual"].Value.ToLowerInvariant();
                                rxtxpdo.bVirtual = GetBoolValue(val);
                            }

                            if (xmlNodeRxPDO.Attributes["Sm"] != null)
                            {
                                try
                                {
                                    // A bad Sm value is reported but parsing goes on with iSm
                                    // unchanged.
                                    rxtxpdo.iSm = Convert.ToInt16(xmlNodeRxPDO.Attributes["Sm"].Value);
                                }
                                catch (Exception ex)
                                {
                                    // ex.ToString passes the full exception text, including the
                                    // stack trace, to ShowError.
                                    ShowError(ex.ToString());
                                }
                                // Only PDOs assigned to a sync manager add to the default output
                                // bit size. Their entries also get the SM number as their default.
                                isRx = true;

                                XmlNodeList xmlListORxPdo = xmlNodeRxPDO.SelectNodes("Entry");

                                // The totals are taken once per PDO element. PDOs skipped as
                                // overwritten add nothing, and OSMax copies made below add nothing
                                // more.
                                int i = 0;
                                foreach (XmlNode en in xmlListORxPdo)
                                {
                                    if ((en != null) && (en["BitLen"] != null) && (en["BitLen"].InnerText != null))
                                    {
                                        try
                                        {
                                            // Every entry bit length is summed into one device
                                            // total across all assigned RxPDOs. For example, two
                                            // PDOs with entries 8 and 16 bits give 24.
                                            etcDevice.uidefaultOutputBitsize += Convert.ToUInt16(en["BitLen"].InnerText);
                                        }
                                        catch (Exception ex)
                                        {
                                            // Convert.ToUInt16 parses decimal only, so a BitLen
                                            // such as "#x10" throws, is reported, and adds nothing
                                            // to the total.
                                            ShowError(ex.ToString());
                                        }
                                    }
                                    if ((en["Name"] != null) && (en["Name"].InnerText != null))
                                    {
                                        // Each entry overwrites the description, so the last entry
                                        // of the last assigned PDO wins.
                                        etcDevice.sdefaultOutputDesc = en["Name"].InnerText;
                                    }
                                    i++;
                                }
                            }

                            if (xmlNodeRxPDO.Attributes["Su"] != null)
                            {
                                try
                                {
                                    // Su is parsed the same way as Sm. A bad value is reported,
                                    // and iSu stays unchanged.
                                    rxtxpdo.iSu = Convert.ToInt16(xmlNodeRxPDO.Attributes["Su"].Value);
                                }
                                catch (Exception ex)
                                {
                                    ShowError(ex.ToString());
                                }
                            }
                            else
                            {
                                // Without an Su attribute, the sync unit follows the sync manager
                                // number. This must come after Sm is read.
                                rxtxpdo.iSu = rxtxpdo.iSm;
                            }

                            if ((xmlNodeRxPDO["Index"] != null) && (xmlNodeRxPDO["Index"].InnerText != null))
                            {
                                XmlNode xmlNode = xmlNodeRxPDO["Index"];
                                // HexParseString gives IEC text, and ConvertToUInt16 turns it into
                                // the numeric PDO index. The copy loop below adds q to this
                                // number.
                                string str = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(xmlNode.InnerText);
                                UInt16 val;
                                ConvertHelper.ConvertToUInt16(fromIECConv, str, out val);
                                rxtxpdo.uiIndex = val;
                                if (xmlNode.Attributes["DependOnSlot"] != null)
                                {
                                    // bool.TryParse accepts only "true" or "false", so a value of
                                    // "1" leaves bDependOnSlot false.
                                    bool.TryParse(xmlNode.Attributes["DependOnSlot"].Value, out rxtxpdo.bDependOnSlot);
                                }

                                if (xmlNode.Attributes["DependOnSlotGroup"] != null)
                                {
                                    bool.TryParse(xmlNode.Attributes["DependOnSlotGroup"].Value, out rxtxpdo.bDependOnSlotGroup);
                                }
                            }
                            if ((xmlNodeRxPDO["Name"] != null) && (xmlNodeRxPDO["Name"].InnerText != null))
                            {
                                rxtxpdo.sName = xmlNodeRxPDO["Name"].InnerText;
                            }

                            if ((xmlNodeRxPDO.Attributes["OSMax"] != null) && (xmlNodeRxPDO.Attributes["OSMax"].InnerText != null))
                            {
                                // OSMax is decimal. A failed parse leaves nPdoLoop at 0, and the
                                // PDO is not expanded.
                                int.TryParse(xmlNodeRxPDO.Attributes["OSMax"].InnerText, out nPdoLoop);
                            }
                            if ((xmlNodeRxPDO.Attributes["OSIndexInc"] != null) && (xmlNodeRxPDO.Attributes["OSIndexInc"].InnerText != null))
                            {
                                // OSIndexInc defaults to 0, in which case every copy keeps the
                                // same entry indexes.
                                int.TryParse(xmlNodeRxPDO.Attributes["OSIndexInc"].InnerText, out nPdoInc);
                            }
                            XmlNodeList xmlNodeListChild = xmlNodeRxPDO.SelectNodes("Exclude");
                            // iExcludeCount is the element count, even if some Exclude texts are
                            // not stored.
                            rxtxpdo.iExcludeCount = xmlNodeListChild.Count;
                            rxtxpdo.Exclude = new string[xmlNodeListChild.Count];
                            // cELs advances only for stored entries, so array slots stay null if
                            // an Exclude has no text.
                            int cELs = 0;
                            foreach (XmlNode pDElRxPDO in xmlNodeListChild)
                            {
                                if (pDElRxPDO.InnerText != null)
                                {
                                    // Excluded PDO indexes are stored as IEC text from
                                    // HexParseString.
                                    rxtxpdo.Exclude[cELs] = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(pDElRxPDO.InnerText);
                                    cELs++;
                                }
                            }

                            XmlNodeList xmlListPDSubElements = xmlNodeRxPDO.SelectNodes("Entry");
                            int cSubEls = 0;
                            rxtxpdo.iPdoEntryCount = xmlListPDSubElements.Count;
                            // iPdoEntryCount and the array length both equal the number of Entry
                            // elements.
                            rxtxpdo.Entry = new XMLPDOENTRY[rxtxpdo.iPdoEntryCount];
                            foreach (XmlNode PDSubETc in xmlListPDSubElements)
                            {
                                if (PDSubETc != null)
                                {
                                    rxtxpdo.Entry[cSubEls] = new XMLPDOENTRY();
                                    if ((PDSubETc["Index"] != null) && (PDSubETc["Index"].InnerText != null))
                                    {
                                        XmlNode xn = PDSubETc["Index"];
                                        // The entry index is kept as IEC text, and the 16#0
                                        // padding test below depends on that form.
                                        rxtxpdo.Entry[cSubEls].sIndex = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(xn.InnerText);

                                        if (xn.Attributes["DependOnSlot"] != null)
                                        {
                                            bool.TryParse(xn.Attributes["DependOnSlot"].Value, out rxtxpdo.Entry[cSubEls].bDependOnSlot);
                                        }

                                        if (xn.Attributes["DependOnSlotGroup"] != null)
                                        {
                                            bool.TryParse(xn.Attributes["DependOnSlotGroup"].Value, out rxtxpdo.Entry[cSubEls].bDependOnSlotGroup);
                                        }
                                    }
                                    if ((PDSubETc["BitLen"] != null) && (PDSubETc["BitLen"].InnerText != null))
                                    {
                                        // Entry BitLen is stored as HexParseString text. The
                                        // device totals above parsed the same text as decimal.
                                        rxtxpdo.Entry[cSubEls].sSize = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(PDSubETc["BitLen"].InnerText);
                                    }

                                    // Entries with index 0 are padding and get no name. Both the
                                    // IEC form "16#0" and plain "0" count as zero.
                                    if (rxtxpdo.Entry[cSubEls].sIndex != "16#0" && rxtxpdo.Entry[cSubEls].sIndex != "0")
                                    {
                                        if ((PDSubETc["Name"] != null) && (PDSubETc["Name"].InnerText != null))
                                        {
                                            rxtxpdo.Entry[cSubEls].sName = PDSubETc["Name"].InnerText;
                                        }
                                    }

                                    if ((PDSubETc["DataType"] != null) && (PDSubETc["DataType"].InnerText != null))
                                    {
                                        string strType = PDSubETc["DataType"].InnerText;
                                        // Only names starting with "DT" are looked up in the
                                        // dictionary. The first matching DataType with a BaseType
                                        // replaces the name, and otherwise the name stays as
                                        // given.
                                        if (strType.ToUpperInvariant().StartsWith("DT") && xmlNodeListTypes != null)
                                        {
                                            foreach (XmlNode id in xmlNodeListTypes)
                                            {
                                                // The prefix test ignores case, but this lookup
                                                // compares names exactly, so a DT name with
                                                // different casing is not resolved.
                                                if (id["Name"].InnerText == strType)
                                                {
                                                    XmlNode xn = id["BaseType"];
                                                    if (xn != null && xn.InnerText != null)
                                                    {
                                                        strType = xn.InnerText;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        if (!String.IsNullOrEmpty(strType))
                                        {
                                            // ConvertTypes receives the resolved or original type
                                            // name. An empty name leaves sDataType unset.
                                            rxtxpdo.Entry[cSubEls].sDataType = InOutType.ConvertTypes(strType);
                                        }
                                    }
                                    if ((PDSubETc["SubIndex"] != null) && (PDSubETc["SubIndex"].InnerText != null))
                                    {
                                        rxtxpdo.Entry[cSubEls].sSubIndex = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(PDSubETc["SubIndex"].InnerText);
                                    }
                                    if ((PDSubETc["Comment"] != null) && (PDSubETc["Comment"].InnerText != null))
                                    {
                                        rxtxpdo.Entry[cSubEls].sComment = PDSubETc["Comment"].InnerText;
                                    }
                                    if (isRx)
                                    {
                                        // The entry default is the sync manager number as text,
                                        // set only for PDOs with an Sm attribute.
                                        rxtxpdo.Entry[cSubEls].sDefault = Convert.ToString(rxtxpdo.iSm);
                                    }
                                    // sSU is set for every entry, with the sync unit number as
                                    // text.
                                    rxtxpdo.Entry[cSubEls].sSU = Convert.ToString(rxtxpdo.iSu);
                                    cSubEls++;
                                }
                            }
                            // OSMax expands one PDO into nPdoLoop copies. Copy q gets PDO index +
                            // q and entry indices + q * OSIndexInc, and " q" is added to the
                            // names. For example, with OSMax 3 and OSIndexInc 16, an entry index
                            // 16#6000 becomes 16#6000, 16#6010 and 16#6020.
                            if (nPdoLoop > 0)
                            {
                                // The converter uses hexadecimal display, so the entry indexes
                                // rewritten below come out as hex IEC literals.
                                IConverterToIEC converterToIEC = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);

                                for (int q = 0; q < nPdoLoop; q++)
                                {
                                    RXTXPDO rxpdoCopy = new RXTXPDO();
                                    rxpdoCopy.Clone(rxtxpdo);
                                    rxpdoCopy.uiIndex += (uint)q;
                                    // Numbering starts at 0, so even the first copy's name gets
                                    // the suffix " 0".
                                    rxpdoCopy.sName += " " + q;
                                    // Only the first copy stays assigned to the sync manager. The
                                    // others get iSm -1 and an empty entry default, so they start
                                    // unassigned.
                                    if (q > 0)
                                    {
                                        rxpdoCopy.iSm = -1;
                                    }
                                    foreach (XMLPDOENTRY xMLPdoENTRY in rxpdoCopy.Entry)
                                    {
                                        UInt16 val;
                                        // The entry index text is parsed back into a number before
                                        // the offset is added.
                                        ConvertHelper.ConvertToUInt16(fromIECConv, xMLPdoENTRY.sIndex, out val);
                                        // The sum is cast to UInt16, so an index beyond 16#FFFF
                                        // wraps around.
                                        val += (UInt16)(q * nPdoInc);
                                        // GetInteger writes the shifted index back as IEC text in
                                        // the converter's hexadecimal form.
                                        xMLPdoENTRY.sIndex = converterToIEC.GetInteger(val, TypeClass.TC_UINT);
                                        xMLPdoENTRY.sName += " " + q;
                                        if (q > 0)
                                        {
                                            xMLPdoENTRY.sDefault = string.Empty;
                                        }
                                    }
                                    // Only the copies are added, not the original. nNumberofRxPDOs
                                    // still counts PDO elements, not copies.
                                    etcDevice.rxpdo.Add(rxpdoCopy);
                                }
                            }
                            else
                            {
                                etcDevice.rxpdo.Add(rxtxpdo);
                            }
                        }
                        //TxPDO
                        xmlNodeList = xmlNodeDevice.SelectNodes("TxPdo");
                        // TxPDOs follow the same rules as RxPDOs, except that the PDO Index has no
                        // DependOnSlot flags here.
                        etcDevice.nNumberofTxPDOs = xmlNodeList.Count;
                        // The same steps as the RxPDO loop, with isTx and the input bit total in
                        // place of isRx and the output total.
                        foreach (XmlNode xmlNodeTxPDO in xmlNodeList)
                        {
                            int nPdoLoop = 0;
                            int nPdoInc = 0;

                            RXTXPDO rxtxpdo = new RXTXPDO();
                            bool isTx = false;
                            rxtxpdo.Type = PDOTYPE.TX;

                            ParseSafetyPdoType(xmlNodeTxPDO, rxtxpdo);

                            if (xmlNodeTxPDO.Attributes["OverwrittenByModule"] != null)
                            {
                                bool bOverwr;
                                if (GetBoolValue(xmlNodeTxPDO.Attributes["OverwrittenByModule"].Value))
                                {
                                    bOverwr = true;
                                }
                                else
                                {
                                    Boolean.TryParse(xmlNodeTxPDO.Attributes["OverwrittenByModule"].Value, out bOverwr);
                                }
                                rxtxpdo.bOverwrittenByModule = bOverwr;
                                // The same skip rule as for RxPDOs, this time lowering
                                // nNumberofTxPDOs.
                                if (bOverwr && etcDevice.liSlotInfo.Count > 0 && !etcDevice.bIsSafety)
                                {
                                    etcDevice.nNumberofTxPDOs = etcDevice.nNumberofTxPDOs - 1;
                                    continue;
                                }
                            }

                            if (xmlNodeTxPDO.Attributes["Fixed"] != null)
                            {
                                string val = xmlNodeTxPDO.Attributes["Fixed"].Value.ToLowerInvariant();
                                rxtxpdo.bFixed = GetBoolValue(val);
                            }

                            if (xmlNodeTxPDO.Attributes["Mandatory"] != null)
                            {
                                string val = xmlNodeTxPDO.Attributes["Mandatory"].Value.ToLowerInvariant();
                                rxtxpdo.bMandatory = GetBoolValue(val);
                            }

                            if (xmlNodeTxPDO.Attributes["Virtual"] != null)
                            {
                                string val = xmlNodeTxPDO.Attributes["Virtual"].Value.ToLowerInvariant();
                                rxtxpdo.bVirtual = GetBoolValue(val);
                            }

                            if (xmlNodeTxPDO.Attributes["Sm"] != null)
                            {
                                try
                                {
                                    rxtxpdo.iSm = Convert.ToInt16(xmlNodeTxPDO.Attributes["Sm"].Value);
                                }
                                catch (Exception ex)
                                {
                                    ShowError(ex.ToString());
                                }

                                // As with RxPDOs, only Sm-assigned TxPDOs feed the input totals
                                // and the entry defaults.
                                isTx = true;
                                XmlNodeList xmlListTPDOs = xmlNodeTxPDO.SelectNodes("Entry");
                                foreach (XmlNode en in xmlListTPDOs)
                                {
                                    if (en != null)
                                    {
                                        if ((en["BitLen"] != null) && (en["BitLen"].InnerText != null))
                                        {
                                            try
                                            {
                                                // The same summing as for outputs, into the device
                                                // input bit total.
                                                etcDevice.uidefaultInputBitsize += Convert.ToUInt16(en["BitLen"].InnerText);
                                            }
                                            catch (Exception ex)
                                            {
                                                // Parsing is decimal here as well: a hex BitLen
                                                // throws, is reported, and adds nothing.
                                                ShowError(ex.ToString());
                                            }
                                        }
                                        if ((en["Name"] != null) && (en["Name"].InnerText != null))
                                        {
                                            // Each entry name overwrites sdefaultInputputDesc, so
                                            // the last one read wins.
                                            etcDevice.sdefaultInputputDesc = en["Name"].InnerText;
                                        }
                                    }
                                }
                            }

                            if (xmlNodeTxPDO.Attributes["Su"] != null)
                            {
                                try
                                {
                                    rxtxpdo.iSu = Convert.ToInt16(xmlNodeTxPDO.Attributes["Su"].Value);
                                }
                                catch (Exception ex)
                                {
                                    ShowError(ex.ToString());
                                }
                            }
                            else
                            {
                                // Without an Su attribute the sync unit follows iSm, as for
                                // RxPDOs.
                                rxtxpdo.iSu = rxtxpdo.iSm;
                            }

                            if ((xmlNodeTxPDO["Index"] != null) && (xmlNodeTxPDO["Index"].InnerText != null))
                            {
                                string str = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(xmlNodeTxPDO["Index"].InnerText);
                                UInt16 val = 0;
                                ConvertHelper.ConvertToUInt16(fromIECConv, str, out val);
                                rxtxpdo.uiIndex = val;
                            }
                            if ((xmlNodeTxPDO["Name"] != null) && (xmlNodeTxPDO["Name"].InnerText != null))
                            {
                                rxtxpdo.sName = xmlNodeTxPDO["Name"].InnerText;
                            }

                            if ((xmlNodeTxPDO.Attributes["OSMax"] != null) && (xmlNodeTxPDO.Attributes["OSMax"].InnerText != null))
                            {
                                int.TryParse(xmlNodeTxPDO.Attributes["OSMax"].InnerText, out nPdoLoop);
                            }

                            if ((xmlNodeTxPDO.Attributes["OSIndexInc"] != null) && (xmlNodeTxPDO.Attributes["OSIndexInc"].InnerText != null))
                            {
                                int.TryParse(xmlNodeTxPDO.Attributes["OSIndexInc"].InnerText, out nPdoInc);
                            }

                            XmlNodeList xmlNodeListChild = xmlNodeTxPDO.SelectNodes("Exclude");
                            rxtxpdo.iExcludeCount = xmlNodeListChild.Count;
                            rxtxpdo.Exclude = new string[xmlNodeListChild.Count];

                            int identifier = 0;
                            foreach (XmlNode txPd in xmlNodeListChild)
                            {
                                if (txPd.InnerText != null)
                                {
                                    // Stored in IEC text form. identifier advances only for stored
                                    // entries.
                                    rxtxpdo.Exclude[identifier] = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(txPd.InnerText);
                                    identifier += 1;
                                }
                            }

                            XmlNodeList xmlListPDSubETs = xmlNodeTxPDO.SelectNodes("Entry");
                            int cSubEls = 0;
                            rxtxpdo.iPdoEntryCount = xmlListPDSubETs.Count;
                            rxtxpdo.Entry = new XMLPDOENTRY[rxtxpdo.iPdoEntryCount];

                            foreach (XmlNode PDSubET in xmlListPDSubETs)
                            {
                                if (PDSubET != null)
                                {
                                    rxtxpdo.Entry[cSubEls] = new XMLPDOENTRY();

                                    // TxPDO entries do not read the DependOnSlot and
                                    // DependOnSlotGroup attributes that RxPDO entries read.
                                    if ((PDSubET["Index"] != null) && (PDSubET["Index"].InnerText != null))
                                    {
                                        rxtxpdo.Entry[cSubEls].sIndex = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(PDSubET["Index"].InnerText);
                                    }
                                    if ((PDSubET["BitLen"] != null) && (PDSubET["BitLen"].InnerText != null))
                                    {
                                        rxtxpdo.Entry[cSubEls].sSize = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(PDSubET["BitLen"].InnerText);
                                    }

                                    // Padding entries with index 0 get no name, as for RxPDOs.
                                    if (rxtxpdo.Entry[cSubEls].sIndex != "16#0" && rxtxpdo.Entry[cSubEls].sIndex != "0")
                                    {
                                        if ((PDSubET["Name"] != null) && (PDSubET["Name"].InnerText != null))
                                        {
                                            rxtxpdo.Entry[cSubEls].sName = PDSubET["Name"].InnerText;
                                        }
                                    }

                                    if ((PDSubET["DataType"] != null) && (PDSubET["DataType"].InnerText != null))
                                    {
                                        string strType = PDSubET["DataType"].InnerText;
                                        if (strType.ToUpperInvariant().StartsWith("DT") && xmlNodeListTypes != null)
                                        {
                                            foreach (XmlNode id in xmlNodeListTypes)
                                            {
                                                // The name lookup is exact and case-sensitive, as in
                                                // the RxPDO loop.
                                                if (id["Name"].InnerText == strType)
                                                {
                                                    XmlNode xn = id["BaseType"];
                                                    if (xn != null && xn.InnerText != null)
                                                    {
                                                        strType = xn.InnerText;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        if (!String.IsNullOrEmpty(strType))
                                        {
                                            rxtxpdo.Entry[cSubEls].sDataType = InOutType.ConvertTypes(strType);
                                        }
                                    }
                                    if ((PDSubET["SubIndex"] != null) && (PDSubET["SubIndex"].InnerText != null))
                                    {
                                        rxtxpdo.Entry[cSubEls].sSubIndex = EthercatDeviceDescriptionConverter.XmlStrToIecStrConv.HexParseString(PDSubET["SubIndex"].InnerText);
                                    }
                                    if ((PDSubET["Comment"] != null) && (PDSubET["Comment"].InnerText != null))
                                    {
                                        rxtxpdo.Entry[cSubEls].sComment = PDSubET["Comment"].InnerText;
                                    }
                                    if (isTx)
                                    {
                                        rxtxpdo.Entry[cSubEls].sDefault = Convert.ToString(rxtxpdo.iSm);
                                    }
                                    rxtxpdo.Entry[cSubEls].sSU = Convert.ToString(rxtxpdo.iSu);
                                    cSubEls += 1;
                                }
                            }

                            // OSMax expansion follows the RxPDO rules: index plus q, entry index
                            // plus q times OSIndexInc, and every copy after the first unassigned.
                            if (nPdoLoop > 0)
                            {
                                IConverterToIEC converterToIEC = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
                                for (int q = 0; q < nPdoLoop; q++)
                                {
                                    RXTXPDO txpdoCopy = new RXTXPDO();
                                    txpdoCopy.Clone(rxtxpdo);
                                    txpdoCopy.uiIndex += (uint)q;
                                    txpdoCopy.sName += " " + q;
                                    if (q > 0)
                                    {
                                        txpdoCopy.iSm = -1;
                                    }
                                    foreach (XMLPDOENTRY xMLPdoENTRY in txpdoCopy.Entry)
                                    {
                                        UInt16 val;
                                        ConvertHelper.ConvertToUInt16(fromIECConv, xMLPdoENTRY.sIndex, out val);
                                        val += (UInt16)(q * nPdoInc);
                                        xMLPdoENTRY.sIndex = converterToIEC.GetInteger(val, TypeClass.TC_UINT);
                                        xMLPdoENTRY.sName += " " + q;
                                        if (q > 0)
                                        {
                                            xMLPdoENTRY.sDefault = string.Empty;
                                        }
                                    }
                                    // Copies replace the original PDO, and nNumberofTxPDOs still
                                    // counts elements.
                                    etcDevice.txpdo.Add(txpdoCopy);
                                }
                            }
                            else
                            {
                                etcDevice.txpdo.Add(rxtxpdo);
                            }
                        }

                        if (!string.IsNullOrEmpty(etcDevice.sdevicePhys))
                        {

                            // Only devices whose Physics text starts with one of these letters are
                            // registered. Any other device is parsed but never added.
                            if (etcDevice.sdevicePhys.StartsWith("Y") || etcDevice.sdevicePhys.StartsWith("K") || etcDevice.sdevicePhys.StartsWith("H"))
                            {
                                // HideType rules are read only for devices that pass the Physics
                                // test.
                                XmlNodeList xmlNodeHideTypes = xmlNodeDevice.SelectNodes("HideType");
                                foreach (XmlNode xmlHideType in xmlNodeHideTypes)
                                {
                                    // HideType marks older revisions as hidden. Devices already
                                    // registered are hidden right away, and the pair is kept in
                                    // _alHideTypes for devices read later.
                                    var xmlAtrribPc = xmlHideType.Attributes["ProductCode"];
                                    XmlAttribute xmlAttribRevNo = xmlHideType.Attributes["RevisionNo"];
                                    if (null != xmlAttribRevNo)
                                    {
                                        // The revision is padded to eight hex digits so it matches
                                        // sProductRevisionNo. A missing ProductCode means this
                                        // device's own code.
                                        string rev = GetStringValueHex(xmlAttribRevNo.Value).PadLeft(8, '0');
                                        string productCode = etcDevice.sProductCode;
                                        if (null != xmlAtrribPc)
                                        {
                                            productCode = GetStringValueHex(xmlAtrribPc.Value);
                                        }

                                        KeyValuePair<string, string> r = new KeyValuePair<string, string>(productCode, rev);
                                        // A pair is appended even if the same pair is already in
                                        // _alHideTypes.
                                        _alHideTypes.Add(r);
                                        // A match needs both strings to be exactly equal, so it
                                        // depends on product codes and revisions being normalised
                                        // the same way on both sides.
                                        for (int i = 0; i < _devdescbuilders.Count; i++)
                                        {
                                            ETCDevice otc = _devdescbuilders[i] as ETCDevice;
                                            if (null != otc)
                                            {
                                                if (otc.sProductCode == productCode && otc.sProductRevisionNo == rev)
                                                {
                                                    // Only the bHide flag of matching earlier entries
                                                    // changes. They stay registered.
                                                    otc.bHide = true;
                                                }
                                            }
                                        }
                                    }
                                }

                                // The device is registered before its additional and logical
                                // devices so they are added after it.
                                AddDeviceDesc(etcDevice);

                                // CreateAdditionalDevice runs after the device is registered, and
                                // for every registered device.
                                CreateAdditionalDevice(etcDevice);

                                // bIsSafety is set only by the slot pass, so only slotted devices
                                // reach this step.
                                if (etcDevice.bIsSafety)
                                {
                                    // Logical safety devices come from two sources: the typed
                                    // Modules of this file and the modules in referenced files.
                                    // Each needs a matching ident plus both SafetyParaMapping and
                                    // Crc32.
                                    if (etcDevice.descriptionDevice.Slots?.Slot != null)
                                    {
                                        // The typed path needs the typed Modules section of this
                                        // file.
                                        if (etcDevice.ethercatInfo.Descriptions.Modules != null)
                                        {
                                            // liSafetyModuleIds can hold the same module several
                                            // times, so a matching typed module can produce one
                                            // logical device per occurrence.
                                            foreach (EtherCATModuleClass.ModuleType pdoModule in etcDevice.liSafetyModuleIds)
                                            {
                                                // Idents are parsed as numbers after turning "#x"
                                                // into "16#", so different spellings of the same
                                                // ident still match. For example, "#x1A" and
                                                // "#x001a" both give 26.
                                                string ssss = pdoModule.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                                                UInt32 pdoModuleIdent = 0;
                                                // The ident text, after the prefix rewrite, is
                                                // converted into a number by the IEC converter.
                                                ConvertHelper.ConvertToUInt32(fromIECConv, ssss, out pdoModuleIdent);
                                                foreach (EtherCATInfoDescriptionsModule descMod in etcDevice.ethercatInfo.Descriptions.Modules)
                                                {
                                                    if (descMod.Type != null)
                                                    {
                                                        string th = descMod.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                                                        UInt32 descIdent = 0;
                                                        ConvertHelper.ConvertToUInt32(fromIECConv, th, out descIdent);
                                                        if (pdoModuleIdent == descIdent)
                                                        {
                                                            if (descMod.SafetyParaMapping != null && descMod.Crc32 != null)
                                                            {
                                                                ETCLogicalDevice etcLdev = new ETCLogicalDevice(etcDevice, descMod);
                                                                AddDeviceDesc(etcLdev);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Referenced files are opened again here, separately from
                                        // the slot pass, so a safety device reads each one a
                                        // second time.
                                        if (etcDevice.liInfoReferences != null && etcDevice.liInfoReferences.Count > 0)
                                        {
                                            foreach (string stRef in etcDevice.liInfoReferences)
                                            {
                                                // The directory of fsName is recomputed for each
                                                // reference.
                                                string modFileName = Path.Combine(Path.GetDirectoryName(fsName), stRef);
                                                if (AuthFile.Exists(modFileName))
                                                {
                                                    AuthFileStream fs = AuthFile.Open(modFileName, FileMode.Open, FileAccess.Read);
                                                    if (fs != null)
                                                    {
                                                        // A null result from ReadModuleFile only skips the
                                                        // matching, and the stream is still closed below.
                                                        var secondaryModule = ReadModuleFile(fs, modFileName);
                                                        foreach (EtherCATModuleClass.ModuleType pdoModule in etcDevice.liSafetyModuleIds)
                                                        {
                                                            string ssss = pdoModule.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                                                            UInt32 pdoModuleIdent = 0;
                                                            ConvertHelper.ConvertToUInt32(fromIECConv, ssss, out pdoModuleIdent);

                                                            if (secondaryModule != null)
                                                            {
                                                                foreach (var module in secondaryModule.Modules)
                                                                {
                                                                    if (module.Type != null)
                                                                    {
                                                                        // Module idents from the referenced file are
                                                                        // compared numerically after the same prefix
                                                                        // rewrite.
                                                                        string th = module.Type.ModuleIdent.ToUpperInvariant().Replace("#X", "16#");
                                                                        UInt32 descIdent = 0;
                                                                        ConvertHelper.ConvertToUInt32(fromIECConv, th, out descIdent);
                                                                        if (pdoModuleIdent == descIdent)
                                                                        {
                                                                            // A module needs both SafetyParaMapping and Crc32,
                                                                            // plus at least one mapping with entries.
                                                                            if (module.SafetyParaMapping != null && module.Crc32 != null)
                                                                            {
                                                                                // A module qualifies only if at least one parameter
                                                                                // mapping has entries.
                                                                                bool hasIndex = false;
                                                                                foreach (var para in module.SafetyParaMapping)
                                                                                {
                                                                                    if (para.Entry != null)
                                                                                    {
                                                                                        hasIndex = true;
                                                                                        break;
                                                                                    }
                                                                                }

                                                                                if (hasIndex)
                                                                                {
                                                                                    // Each logical device gets a copy of the device that
                                                                                    // points at the referenced file, so the original
                                                                                    // device keeps its own file name.
                                                                                    ETCDevice serial = new ETCDevice(etcDevice);
                                                                                    serial.sFileName = modFileName;

                                                                                    ETCLogicalDevice etcLdev = new ETCLogicalDevice(serial, module);
                                                                                    AddDeviceDesc(etcLdev);

                                                                                    // Safety data is copied onto every module entry
                                                                                    // registered so far with the same ident string,
                                                                                    // including ones from other devices. The name and
                                                                                    // revision are filled in only if they are still
                                                                                    // empty.
                                                                                    foreach (var _descriptionloader in _devdescbuilders)
                                                                                    {
                                                                                        ETCModule etm = _descriptionloader as ETCModule;
                                                                                        if (null != etm)
                                                                                        {
                                                                                            // This comparison uses the exact ident strings,
                                                                                            // unlike the numeric comparison that found the
                                                                                            // module.
                                                                                            if ((null != etm.Module.SafetyParaMapping) && etm.Module.Type.ModuleIdent == module.Type.ModuleIdent)
                                                                                            {
                                                                                                etm.bIsSafetyModule = true;
                                                                                                etm.Crc32 = module.Crc32;
                                                                                                if (string.IsNullOrEmpty(etm.stDeviceName))
                                                                                                {
                                                                                                    etm.stDeviceName = etcDevice.sInstanceName;
                                                                                                }

                                                                                                if (string.IsNullOrEmpty(etm.stRevision))
                                                                                                {
                                                                                                    etm.stRevision = etcDevice.sProductRevisionNo;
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
                                                        }

                                                        // The referenced file is closed after all safety
                                                        // modules have been compared against it.
                                                        fs.Close();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (xmlNodeEtherCATInfo == null)
                    {
                        return;
                    }
                }

                // Referenced files are read after all devices of this file. Early returns above
                // skip this step.
                ReadInfoReferences(infoRefs, fsName);
            }
            catch (Exception exc)
            {
                // Only the exception message is traced. A failure anywhere in the try ends the
                // whole file: entries already registered stay, and ReadInfoReferences is skipped.
                Trace.TraceError(exc.Message);
            }
        }
    }
}
