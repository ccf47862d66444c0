using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.XPath;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using System.Xml;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    /// <summary>
    /// Contains Helper Functions for Logical IO
    /// </summary>
    public static class IOHelpers
    {
        public static readonly string FORMATTER_TAGNAME_BINARY = "base64Binary";
        public static readonly string FORMATTER_TAGNAME_UINT = "unsignedInt";
        public static readonly string FORMATTER_TAGNAME_INT = "int";
        public static readonly string FORMATTER_TAGNAME_BOOL = "boolean";
        public static readonly string FORMATTER_TAGNAME_STRING = "string";

        public static readonly string TAGNAME_FPARAMCODE = "FParamCode";
        public static readonly string TAGNAME_FPAR_SDDFILE = "SddFileFParams";
        public static readonly string TAGNAME_FPAR_SDDCRC = "FParSddCrc";
        public static readonly string TAGNAME_MODULEID = "LogicalDeviceModuleID";
        public static readonly string TAGNAME_FPAR_FLAG = "FParamsFlag";
        public static readonly string TAGNAME_MAPPINGCODE = "MappingCode";
        public static readonly string TAGNAME_MAPP_SDDFILE = "SddFileMapping";
        public static readonly string TAGNAME_MAPP_SDDCRC = "MappingSddCrc";
        public static readonly string TAGNAME_MAPP_FBLIST = "MappingFBList";
        public static readonly string TAGNAME_IPARAMCODE = "IParamCode";
        public static readonly string TAGNAME_IPAR_SDDFILE = "SddFileIParams";
        public static readonly string TAGNAME_IPAR_SDDCRC = "IParSddCrc";

        //these tags are added for the uuid to name version plugin
        public static readonly string TAGNAME_MAPP_NAME = "MappingName";
        public static readonly string TAGNAME_FPAR_NAME = "FParamsName";
        public static readonly string TAGNAME_IPAR_NAME = "IParamsName";
        public static readonly string TAGNAME_MAPP_VERSION = "MappingVersion";
        public static readonly string TAGNAME_FPAR_VERSION = "FParamsVersion";
        public static readonly string TAGNAME_IPAR_VERSION = "IParamsVersion";
        public static readonly string TAGNAME_MAPP_CONTCRC = "MappingContCrc";
        public static readonly string TAGNAME_FPAR_CONTCRC = "FParamsContCrc";
        public static readonly string TAGNAME_IPAR_CONTCRC = "IParamsContCrc";

        public static readonly string TAGNAME_UNSAFE_DEVICE = "NotASafetyDevice";

        /// <summary>
        /// Replaces '<(PELTELOR.ElreVia.Safety/PELTELOR.ElreVia.LogicalIO)(devicetype/io)..>' tags in data to specific 'PELTELOR.ElreVia.Safety' values
        /// </summary>
        /// <param name="stData">The data to change tags in</param>
        /// <param name="stToReplace">from which pre-defined PELTELOR.Elrevia tag to replace {logicalio, safety}</param>
        /// <param name="stReplaceBy">to which chosen Safety tag to replace{in all other cases}</param>
        /// <returns>changed data</returns>
        public static string ReplaceXmlTagsInString(string stData, string stToReplace, string stReplaceBy)
        {
            // Only exact opening and closing tags without attributes are swapped; a tag written
            // with attributes or as an empty element "<tag />" is left unchanged.
            string stNewData = stData.Replace("<" + stToReplace + ">", "<" + stReplaceBy + ">");
            stNewData = stNewData.Replace("</" + stToReplace + ">", "</" + stReplaceBy + ">");

            return stNewData;
        }

        /// <summary>
        /// Retrieves a Safety CustomItem from a DeviceObject
        /// </summary>
        /// <param name="devObj">DeviceObject to retrieve from</param>
        /// <param name="itemType">item type to be sereialized</param>
        /// <param name="stCustomTag">Tagname to switch to before retrieval !!</param> 
        /// <param name="stFormatterTag">real Tagname to retrieve via formatter !!!</param> 
        /// <returns>the Logical IO Item, or null if not found / not valid</returns>
        public static object GetCustomItemFromDeviceObject(IDeviceObject devObj, Type itemType, string stCustomTag, string stFormatterTag)
        {
            // Returns null when the custom item list does not support lookup by tag, when no item
            // carries the tag, or when deserialization fails.
            if (devObj.CustomItems is ICustomItemList2)
            {
                // With several items under the same tag, only the first is read.
                int[] itemIndexes = (devObj.CustomItems as ICustomItemList2).FindCustomItems(stCustomTag);

                if (itemIndexes.Length > 0)
                {
                    try
                    {
                        XmlSerializer xmlSerParam = new System.Xml.Serialization.XmlSerializer(itemType);
                        // Stored items carry the custom tag; it is swapped back to the
                        // serializer's root tag so XmlSerializer recognises the document.
                        string stParamFormatted = IOHelpers.ReplaceXmlTagsInString(devObj.CustomItems[itemIndexes[0]].Data, stCustomTag, stFormatterTag);
                        System.IO.StringReader sr = new System.IO.StringReader(stParamFormatted);
                        return xmlSerParam.Deserialize(sr);
                    }
                    catch (Exception ex)
                    {
                        // Parse errors are reported to the user rather than thrown, so callers
                        // must handle a null result.
                        APEnvironment.Engine.MessageService.Error(ex.Message);
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes a Safety CustomItem to a DeviceObject
        /// implicitely overwrites previous Items in matching or changed format
        /// </summary>
        /// <param name="devObj">DeviceObject to add to</param>
        /// <param name="item">item To Serialize</param>
        /// <param name="itemType">type of item To serialize</param>
        /// <param name="stCustomTag">Tagname to switch to before Serialization !!</param>
        /// <param name="stFormatterTag">Tagname from Serialization to switch back !!!</param>
        /// <returns>just created customItem</returns>
        public static ICustomItem AttachCustomItemToDeviceObject(IDeviceObject devObj, object item, Type itemType, string stCustomTag, string stFormatterTag)
        {
            // Serialization happens outside the try, so an item the serializer cannot handle
            // throws to the caller instead of being reported.
            XmlSerializer xmlSerParam = new System.Xml.Serialization.XmlSerializer(itemType);
            StringWriter sw = new StringWriter();
            xmlSerParam.Serialize(sw, item);

            try  
            {
                ICustomItemList2 customItems = devObj.CustomItems as ICustomItemList2;
                if (customItems != null)
                {
                    // The serializer's root tag becomes the custom tag, for example
                    // "<base64Binary>" becomes "<FParamCode>" when those two tags are passed.
                    string stParamAsCustomItem = IOHelpers.ReplaceXmlTagsInString(sw.ToString(), stFormatterTag, stCustomTag);

                    // remove all but the first item with custom tag
                    while ((customItems.FindCustomItems(stCustomTag)).Length > 1)
                    {                       
                        // Index [1] is re-read on every pass because each removal shifts the
                        // indexes of later items.
                        customItems.RemoveAt((customItems.FindCustomItems(stCustomTag))[1]);
                    }
                    int[] oldItemIdx = customItems.FindCustomItems(stCustomTag);
                    // After the loop at most one item with the tag remains, so oldItemIdx holds
                    // zero or one index.
                    if (0 != oldItemIdx.Length) //"0" contently equals the same as "customItems.FindCustomItems (...).Length > 0"
                    {
                        int idx = oldItemIdx[0];
                        string stOldItemData = customItems[idx].Data;

                        // overwrite old content in safety item with new DCS format
                        {
                            XmlSerializer xmlSer = new System.Xml.Serialization.XmlSerializer(typeof(byte[]));
                            StringWriter swTempFmtTagBinary = new StringWriter();
                            xmlSer.Serialize(swTempFmtTagBinary, new byte[0]);
                            string stOldItemDSXDefinedCompiled = swTempFmtTagBinary.ToString();
                            // An empty byte array serializes to the self-closing "<base64Binary
                            // />"; putting the stored data in its place gives the old item the
                            // same XML declaration and prefix as fresh serializer output, so the
                            // two strings can be compared directly.
                            string stOldItemDSXDefinedCompiledButWithOldContent = stOldItemDSXDefinedCompiled.Replace("<" + IOHelpers.FORMATTER_TAGNAME_BINARY + " />", stOldItemData);
                            // above is a trick to convert the byte arary fmting tag to a string keeping the former content

                            if (String.Equals(stOldItemDSXDefinedCompiledButWithOldContent, stParamAsCustomItem))
                            {
                                //the old item was already in correct format, return it
                                return customItems[idx];
                            }
                            else
                            {
                                //replace the old item                            
                                customItems.RemoveAt(idx);
                                // The new item is added at the old index so the position among the
                                // device's custom items stays the same.
                                customItems.Add(stParamAsCustomItem, idx);
                                return customItems[idx];
                            }
                        }
                    }
                    else
                    {
                        // just append the item to the customitems
                        return customItems.Add(stParamAsCustomItem, -1);
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
            // Null is also returned when the custom item list does not support tag lookup.
            return null;
        }

        /// <summary>
        /// Explicitely removes ALL Safety CustomItems from the parameter code of a given deviceobject
        /// </summary>
        /// <param name="devObj">device object to change</param>
        public static void RemoveAllSafetyCustomItemsFromDevice(IDeviceObject devObj)
        {
            // Indexes are gathered first and removed afterwards, so that removing one item does
            // not shift the indexes still being looked up.
            List<int> itemIndexesToRemove = new List<int>();

            // force deletion of all existing safety stuff
            string[] shortIdentSafetyCustomItems = {   TAGNAME_FPARAMCODE,
                                                        TAGNAME_FPAR_SDDFILE,
                                                        TAGNAME_FPAR_SDDCRC,
                                                        TAGNAME_MODULEID,
                                                        TAGNAME_FPAR_FLAG,
                                                        TAGNAME_MAPPINGCODE,
                                                        TAGNAME_MAPP_SDDFILE,
                                                        TAGNAME_MAPP_SDDCRC,
                                                        TAGNAME_MAPP_FBLIST,
                                                        TAGNAME_IPARAMCODE,
                                                        TAGNAME_IPAR_SDDFILE,
                                                        TAGNAME_IPAR_SDDCRC,
                                                        TAGNAME_MAPP_NAME,  
                                                        TAGNAME_FPAR_NAME,  
                                                        TAGNAME_IPAR_NAME,  
                                                        TAGNAME_MAPP_VERSION, 
                                                        TAGNAME_FPAR_VERSION,
                                                        TAGNAME_IPAR_VERSION,
                                                        TAGNAME_MAPP_CONTCRC,
                                                        TAGNAME_FPAR_CONTCRC,
                                                        TAGNAME_IPAR_CONTCRC
                                                    };

            foreach (string stCustomItem in shortIdentSafetyCustomItems)
            {
                // Throws a NullReferenceException if the custom item list does not support tag
                // lookup.
                int[] idx = (devObj.CustomItems as ICustomItemList2).FindCustomItems(stCustomItem);
                bool bIndexesValid = (null != idx) && (0 != idx.Length);
                if (bIndexesValid)
                    itemIndexesToRemove.AddRange(idx);
            }

            // sort ascending + remove descending = remove starting from last item
            itemIndexesToRemove.Sort();
            // Removal runs from the highest index down, so lower indexes stay valid; for example
            // [2, 5, 7] is removed as 7, 5, 2.
            for (int nIdx = itemIndexesToRemove.Count; nIdx > 0; --nIdx)
                (devObj.CustomItems as ICustomItemList).RemoveAt(itemIndexesToRemove[nIdx - 1]);
        }

        /// <summary>
        /// Reads parameter information from sdd file and stores it to the dele.List
        /// </summary>
        /// <param name="devObj">device object</param>
        /// <param name="pInfoProt">parameter infor structure to fill</param>
        /// <param name="listPInfoDev">parameter info list to fill</param>
        public static void ReadParameterInfoFromDeviceObject(IDeviceObject devObj, out ParameterInfo pInfoProt, out List<ParameterInfo> listPInfoDev)
        {
            // Both outputs stay null when the description file has no matching section, so callers
            // must check each one.
            pInfoProt = null;
            listPInfoDev = null;
            IDeviceRepository devRepository = APEnvironment.DeviceRepository;

            // read information about sdd from repository
            XmlNode nodeSdd = devRepository.GetXmlDeviceNode(devObj.DeviceIdentification);
            if (null == nodeSdd)
            {
                throw new SafetyException(StringsSafety.DevNotFoundInRepo);
            }

            XPathNavigator navSdd = nodeSdd.CreateNavigator();

            // The return values of these moves are not checked; when a node is missing the
            // navigator stays where it is and the section checks below fail.
            navSdd.MoveToChild(SddStrings.NODE_DEVICEINFO, navSdd.NamespaceURI);
            navSdd.MoveToChild(SddStrings.NODE_CUSTOM, navSdd.NamespaceURI);
            navSdd.MoveToChild(SddStrings.NODE_SAFETY_CONFIG, String.Empty); 
            // Keeps the position on the safety config node so the device parameter search can
            // start again from there after the protocol parameters have moved the navigator.
            XPathNavigator navSafety = navSdd.Clone();

            // protocol param
            if (navSdd.MoveToChild(SddStrings.NODE_PROT_PARAMS, String.Empty) &&
                navSdd.MoveToChild(SddStrings.NODE_SAFETY_CONFIG_PARAM, String.Empty))
            {
                pInfoProt = new ParameterInfo();
                pInfoProt.nParameterId = int.Parse(SddHelpers.GetMandatoryAttribute(navSdd, SddStrings.ATTR_PARAMID));
                navSdd.MoveToChild(SddStrings.NODE_COMPONENT, String.Empty);
                pInfoProt.stComponentPath = SddHelpers.GetMandatoryAttribute(navSdd, SddStrings.ATTR_PATH);
                navSdd.MoveToChild(SddStrings.NODE_PARAM_SECTION, String.Empty);
                pInfoProt.nBitOffset = int.Parse(SddHelpers.GetMandatoryAttribute(navSdd, SddStrings.ATTR_BIT_OFFS));
                pInfoProt.nBitLength = int.Parse(SddHelpers.GetMandatoryAttribute(navSdd, SddStrings.ATTR_BIT_LEN));

                // go back
                navSdd = navSafety;
            }

            // device param
            if (navSdd.MoveToChild(SddStrings.NODE_DEV_PARAMS, String.Empty) &&
                navSdd.MoveToChild(SddStrings.NODE_SAFETY_CONFIG_PARAM, String.Empty))
            {
                listPInfoDev = new List<ParameterInfo>();

                // Each device parameter's bit offset is relative to the end of the previous one;
                // the running offset starts at 0.
                int nPreviousOffset = ProcessDevParameterInfo(navSdd, listPInfoDev, 0);
                while (navSdd.MoveToNext(SddStrings.NODE_SAFETY_CONFIG_PARAM, String.Empty))
                {
                    // MoveToNext works from the parameter node because ProcessDevParameterInfo
                    // brings the navigator back up to it.
                    nPreviousOffset = ProcessDevParameterInfo(navSdd, listPInfoDev, nPreviousOffset);
                }
            }
        }

        /// <summary>
        /// extrauct one parameter info
        /// </summary>
        /// <param name="nav"></param>
        /// <param name="listPInfoDev"></param>
        /// <param name="nPreviousOffset"></param>
        /// <returns></returns>
        private static int ProcessDevParameterInfo(XPathNavigator nav, List<ParameterInfo> listPInfoDev, int nPreviousOffset)
        {
            ParameterInfo pInfoDev = new ParameterInfo();
            pInfoDev.nParameterId = int.Parse(SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_PARAMID));
            nav.MoveToChild(SddStrings.NODE_COMPONENT, String.Empty);
            pInfoDev.stComponentPath = SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_PATH);
            nav.MoveToChild(SddStrings.NODE_PARAM_SECTION, String.Empty);
            // The offset becomes absolute by adding the previous end; for example offset 2 after a
            // parameter ending at bit 16 gives 18.
            pInfoDev.nBitOffset = int.Parse(SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_BIT_OFFS)) + nPreviousOffset;
            pInfoDev.nBitLength = int.Parse(SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_BIT_LEN));
            listPInfoDev.Add(pInfoDev);

            // go up to SafetyConf
            // sdd structure for SafetyCnf node:
            // l  SafetyConfig
            //   l  DeviceParams
            //     l  SafetyConfigParam
            //       l  SafetyConfig-ParamSection
            //       l  SafetyConfig-PrametrizedComponentReference

            nav.MoveToParent();
            // Two steps up lead from the section node, through the component, back to the
            // parameter node, so the caller's MoveToNext finds the next sibling parameter.
            nav.MoveToParent();

            // This end bit becomes the base offset for the next parameter; for example 18 + 8
            // gives 26.
            return pInfoDev.nBitOffset + pInfoDev.nBitLength;
        }

        /// <summary>
        /// Return Path to file referenced by Ipar-Safety-Custom item
        /// </summary>
        /// <param name="devObj">device object to read from</param>
        /// <returns>iparam sdd file path</returns>
        public static string GetIParamSddFilePathFromDeviceObject(IDeviceObject devObj)
        {
            string stFilePath = string.Empty;

            IRepositoryFileReferenceCollection files = devObj.DeviceInfo.AdditionalFiles;
            IRepositoryFileReference file = files[IOConstants.stSDD_FILE_IPAR_REF];

            if (file != null)
            {
                // read data from sdd file
                Stream stream = file.OpenFileStream();
                // The whole file is read only to open the stream; just the path is used, and it is
                // returned only when the stream is a FileStream.
                byte[] abData = new byte[stream.Length];
                stream.Read(abData, 0, abData.Length);

                if (stream is FileStream)
                {
                    stFilePath = (stream as FileStream).Name;
                }

                stream.Close();
            }

            // Empty when there is no referenced file or the stream is not file-backed.
            return stFilePath;
        }

        /// <summary>
        /// Check if logical io object is included in communication SLD
        /// </summary>
        /// <param name="nProjectHandle">logical io project handle</param>
        /// <param name="devObjGuid">device</param>
        /// <param name="stObjectName">object name</param>
        /// <param name="stObjectVersion">object version</param>
        /// <param name="uContentCrc">object content crc</param>
        /// <returns>true if logical io object is included in communication SLD</returns>
        public static bool IsLogicalObjectPartOfPin(int nProjectHandle, Guid devObjGuid, string stObjectName, string stObjectVersion, uint uContentCrc)
        {
            // devObj may be null if the object does not exist; whether FindParentSafetyAppObject
            // accepts null is not shown here.
            IDeviceObject devObj = GetDeviceObjectReference(devObjGuid, nProjectHandle, false);
            SafetyApplicationObject safetyAppObj =  ObjectsCommon.FindParentSafetyAppObject(devObj);

            if (safetyAppObj != null)
            {
                return safetyAppObj.IsObjectPartOfPin(stObjectName, stObjectVersion, uContentCrc);
            }

            return false;
        }

        /// <summary>
        /// Return LogicalDeviceID
        /// </summary>
        /// <param name="devObj">device object to read from</param>
        /// <returns>LogicalDeviceID</returns>
        public static int GetModuleIdFromDeviceObject(IDeviceObject devObj)
        {
            if (null == devObj)
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);

            }
            // The LogicalDeviceID is read from the first connector, so at least one connector is
            // required.
            if (0 >= devObj.Connectors.Count)
            {
                throw new SafetyException(StringsSafety.ErrorNoConnectors);
            }
            
            // retrieve HostParamSet of the first connector, which contains the LogicalDeviceID 
            IConnector conn = devObj.Connectors[0];
            IParameterSet hostParams = conn.HostParameterSet;
            if (null == hostParams)
            {
                throw new SafetyException(StringsSafety.ErrorHostParamSetNull);
            }
            IParameter param = hostParams.GetParameter(IOConstants.LOGICALDEVICEIDENT);
            if (null == param)
            {
                throw new SafetyException(String.Format(StringsSafety.ErrorNoParamForID0, IOConstants.LOGICALDEVICEIDENT));
            }
            
            //extract ID from IEC array
            int nLogicalDeviceID = int.Parse(FetchFirstValueFromIecArray(param.Value));
            
            return nLogicalDeviceID;
        }
              

        /// <summary>
        /// Fetches the first value of an IEC array
        /// </summary>
        /// <param name="stArray">the array, eg. [10,12,5]</param>
        /// <returns>10</returns>
        private static string FetchFirstValueFromIecArray(string stArray)
        {
            // For "[10]", with no comma, the end falls back to the closing bracket and gives "10";
            // for "[10,12,5]" it gives "10".
            int indexBegin = stArray.IndexOf("[");
            int indexEnd   = stArray.IndexOf(",");
            if (-1 == indexEnd)
            {
                indexEnd = stArray.IndexOf("]");
            }
            
            string ret = stArray.Substring(indexBegin+1, indexEnd-indexBegin-1);
            
            return ret;
        }

        /// <summary>
        /// Gets an object reference to a device object (read or modifiable access)
        /// </summary>
        /// <param name="devObjGuid">guid of the object</param>
        /// <param name="nProjectHandle">the project handle of the object</param>
        /// <param name="bToModify">flag to switch between read/write access</param>
        /// <returns>device object reference</returns>
        public static IDeviceObject GetDeviceObjectReference(Guid devObjGuid, int nProjectHandle, bool bToModify = false)
        {
            IDeviceObject devObject;

            // A missing object gives null rather than an exception; an object of the wrong type
            // throws below.
            if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, devObjGuid))
            {
                return null;
            }

            if (bToModify)
            {
                devObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, devObjGuid).Object as IDeviceObject;
            }
            else
            {
                devObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, devObjGuid).Object as IDeviceObject;
            }

            if (null == devObject)
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }

            return devObject;
        }

        /// <summary>
        /// Check if it's possible to retrieve writable device object from connector editor
        /// </summary>
        /// <param name="connEditor">connector editor to be tested</param>
        /// <returns>true if its possible to retrieve modifiable device object</returns>
        public static bool IsDeviceObjectModifiableCopyAvailable(IConnectorEditor connEditor)
        {
            IDeviceObject devObject = null;
            if (connEditor != null && connEditor.ConnectorEditorFrame != null)
            {
                devObject = connEditor.ConnectorEditorFrame.GetAssociatedDeviceObject(true);
            }

            bool bRes = devObject != null;

            return bRes;
        }

        /// <summary>
        /// Read compact sdd file and fill section definitions list (consume protocol type)
        /// </summary>
        /// <param name="abFile">sdd file stream</param>
        /// <param name="nProtocolType">protocol type output param</param>
        /// <returns>section definitions which are defined in sdd structure for config and res data</returns>
        public static List<BlobSection> ReadProtocolBlobDataFromSddFile(byte[] abFile, out int nProtocolType)
        {
            List<BlobSection> secrtionDef = new List<BlobSection>();
            MemoryStream memStream = new MemoryStream(abFile);

            // read compact sdd file
            XPathDocument doc = new XPathDocument(memStream);
            XPathNavigator nav = doc.CreateNavigator();
            nav.MoveToChild(SddStrings.NODE_DEVICE_FACET, string.Empty);

            // check protocol type
            // 0: PROFIsafe with Mapping V1.X
            // 1: PROFIsafe with Mapping V2.X
            nav.MoveToChild(SddStrings.NODE_PROT_INFO, string.Empty);
            nav.MoveToChild(SddStrings.NODE_PROT_TYPE, string.Empty);
            // Protocol type 0 means mapping V1.X and 1 means mapping V2.X; int.Parse throws if the
            // node is missing or not numeric.
            nProtocolType = int.Parse(nav.Value);

            // stack parameter info
            if (nav.MoveToNext(SddStrings.NODE_STACK_PARAMS_INFO, string.Empty))
            {
                // section info dependend
                if (!nav.MoveToChild(SddStrings.NODE_BLOB_SECTION, string.Empty))
                {
                    throw new SafetyException(String.Format(StringsSafety.ErrorParamNodeNotFound0, SddStrings.NODE_BLOB_SECTION));
                }

                // read all data of stack params info
                do
                {
                    BlobSection blobSection = new BlobSection(SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_BIT_OFFS),
                                                             SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_BIT_LEN));

                    // found blob section which contains config
                    if (SddStrings.NODE_CONFIG_SECTION == SddHelpers.GetMandatoryAttribute(nav, SddStrings.ATTR_TYPE))
                    {
                        blobSection.IsConfig = true;
                    }

                    // add definition for blob section
                    secrtionDef.Add(blobSection);
                }
                while (nav.MoveToNext(SddStrings.NODE_BLOB_SECTION, string.Empty));
            }

            return secrtionDef;
        }

        /// <summary>
        /// Build IEC array to write to protocol parameter set
        /// </summary>
        /// <param name="abBytes">bytes which should be inserted to IEC array</param>
        /// <param name="stOriginalArray">original IEC array from recommendations</param>
        /// <param name="nOffset">bit offset in whole protocol blob (start of section)</param>
        /// <param name="nBitLength">bit length of whole config section</param>
        /// <returns>new protocol parameter value as IEC array string</returns>
        public static string BuildParamIECArray(byte[] abBytes, string stOriginalArray, int nOffset, int nBitLength)
        {
            // The section start must lie inside abBytes; for example a bit offset of 64 needs more
            // than 8 bytes.
            if ((nOffset / 8) >= abBytes.Length)
            {
                throw new ArgumentOutOfRangeException("nOffset");
            }

            if (!stOriginalArray.StartsWith("[") || !stOriginalArray.EndsWith("]"))
            {
                throw new ArgumentOutOfRangeException(StringsSafety.ErrorNotAnIECArray);
            }

            // convert bit offset to byte offset
            int m_nByteOffset = (nOffset / 8);

            // convert bit length to byte length
            int m_nByteLenConfigSec = (nBitLength / 8);

            // remove brackets
            string stValues = stOriginalArray.Substring(1, stOriginalArray.Length - 2);

            // get array with byte values from original iec array
            string[] stArray = stValues.Split(',');
            // Bytes are copied from the section start into the array from position 0 onward;
            // copying stops at the end of abBytes or of the original array, so the element count
            // never changes.
            for (int i = 0; i < stArray.Length; i++)
            {
                // handle offset
                if ((i + m_nByteOffset) > (abBytes.Length - 1))
                {
                    break;
                }

                // write data to IEC array
                stArray[i] = abBytes[i + m_nByteOffset].ToString();
            }

            // build IEC array
            StringBuilder strNewProtParam = new StringBuilder("[");
            for (int i = 0; i < stArray.Length; i++)
            {
                strNewProtParam.Append(stArray[i]);
                if (i != stArray.Length - 1)
                {
                    strNewProtParam.Append(",");
                }
            }

            strNewProtParam.Append("]");

            return strNewProtParam.ToString();
        }

        /// <summary>
        /// Check name on open/close editor
        /// </summary>
        /// <param name="connEditor">device editor</param>
        /// <param name="stObjectName">name of objects</param>
        /// <returns></returns>
        public static bool CheckObjNameOnOpenAndCloseEditor(IConnectorEditor connEditor, string stObjectName)
        {
            string stMessage;
            string stViewName = string.Empty;

            if (connEditor != null && connEditor.ConnectorEditorFrame != null)
            {
                stViewName = connEditor.ConnectorEditorFrame.Caption;
            }

            if (stViewName != null)
            {
                if (!AbstractSafetyCodeObject.CheckObjNameOnOpenAndCloseEditor(stObjectName, stViewName, out stMessage))
                {
                    APEnvironment.Engine.MessageService.Error(stMessage);
                    return false;
                }
            }
            else
            {
                APEnvironment.Engine.MessageService.Error(StringsSafety.InternalErrorOccured);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Read file
        /// </summary>
        /// <param name="stFilePath">file path</param>
        /// <returns>byte array</returns>
        public static byte[] ReadFile(string stFilePath)
        {
            // FileShare.None makes the open fail while another process has the file open.
            AuthFileStream fs = LongPathFile.Open(stFilePath, FileMode.Open, FileAccess.Read, FileShare.None, 1024, FileOptions.None);

            byte[] buffer = new byte[fs.Length];
            fs.Read(buffer, 0, (int)fs.Length);
            fs.Close();

            return buffer;
        }

        /// <summary>
        /// Save file
        /// </summary>
        /// <param name="stFilePath">save file path</param>
        /// <param name="buffer">byte array which should be saved</param>
        public static void WriteFile(string stFilePath, byte[] buffer)
        {
            AuthFileStream fs = new AuthFileStream(stFilePath, FileMode.Create);
            fs.Write(buffer, 0, buffer.Length);
            fs.Close();
        }

        /// <summary>
        /// Check if crc file fits to sdd file
        /// </summary>
        /// <param name="abSddFile"></param>
        /// <param name="stSddFilePath"></param>
        /// <returns>SDD file crc</returns>
        public static uint CheckCrcFileValidation(byte[] abSddFile, string stSddFilePath)
        {
            // The checksum file is expected beside the description file, with the same name and
            // ".crc" appended.
            string stCrcFilePath = stSddFilePath + ".crc";
            byte[] abCrcFile = ReadFile(stCrcFilePath);

            if (abSddFile != null && abCrcFile != null)
            {
                return SddHelpers.CheckSddFileAgainstCrcFile(abSddFile, abCrcFile);
            }
            else
            {
                throw new SafetyException(StringsSafety.LIOCrcFileValidationFailed);
            }
        }

        /// <summary>
        /// Get online application from device object
        /// </summary>
        /// <param name="devGuid">Guid of device object</param>
        /// <param name="nProjectHandle">ploicy project handle</param>
        /// <returns>online application from device object</returns>
        public static IOnlineApplication GetOnlineApplication(Guid devGuid, int nProjectHandle)
        {
            IDeviceObject devObj = GetDeviceObjectReference(devGuid, nProjectHandle, false);
            SafetyApplicationObject safetyAppObj = ObjectsCommon.FindParentSafetyAppObject(devObj);
            // Throws a NullReferenceException if the device has no parent safety application.
            return APEnvironment.OnlineMgr.GetApplication(safetyAppObj.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Determines the current UI culture name in UI representational form
        /// (format: "lang country" exactly 5 lowercase characters; e.g. "en-us")
        /// </summary>
        /// <returns>culture in UI representational form (e.g. "en-us")</returns>
        public static string GetCurrentCulture()
        {
            System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;
            string stTmp = string.Empty;
            // A neutral culture has no country part, so "en" becomes "en-en" to match the
            // "lang-country" key format.
            if (ci.IsNeutralCulture)
                // SDDs are always in representational culture (e.g. "en-us")
                // there is no "en" SDD, so we take "en-en" in this case.
                stTmp = ci.Name + "-" + ci.Name;
            else
                stTmp = ci.Name;
            stTmp = stTmp.ToLower();
            return stTmp;
        }

        /// <summary>
        /// Add key to list of keys which have to be found in SDD file.
        /// Only add it if it's not already added and it's not null
        /// </summary>
        /// <param name="stKey">key to be added</param>
        /// <param name="listRequiredKeys">list of keys which should be found in sdd file</param>
        public static void AddToRequiredKeys(string stKey, List<string> listRequiredKeys)
        {
            // Null, empty and duplicate keys are ignored, so the list stays free of duplicates.
            if (!string.IsNullOrEmpty(stKey) && !listRequiredKeys.Contains(stKey))
            {
                listRequiredKeys.Add(stKey);
            }
        }

        /// <summary>
        /// Checking if each required key is available in SDD file
        /// </summary>
        /// <param name="dictLanguage">dictionary of defined languages in sdd file</param>
        /// <param name="listRequiredKeys">list of required keys</param>
        /// <returns>true if each key in list of required keys is available in found key list</returns>
        public static bool AllKeysInLanguageDictionary(Dictionary<string, string> dictLanguage, List<string> listRequiredKeys)
        {
            // check all neccesary keys are in SDD
            foreach (string stKey in listRequiredKeys)
            {
                // An empty key list counts as complete and returns true.
                if (!dictLanguage.ContainsKey(stKey))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Return string corresponding to key from SDD
        /// </summary>
        /// <param name="stKey">key for which string is looking for</param>
        /// <param name="stCurrentLanguage">current language</param>
        /// <param name="dictLanguages">dictionary of required keys</param>
        /// <returns>languege string</returns>
        public static string GetLanguageString(string stKey, string stCurrentLanguage, Dictionary<string, Dictionary<string, string>> dictLanguages)
        {
            // use plugin name support, fall back string (as stored in this class) if key/text not found
            if (stCurrentLanguage == null || dictLanguages == null || string.IsNullOrEmpty(stKey))
            {
                // The key itself is the fallback text when no language data is given.
                return stKey;
            }

            Debug.Assert(
                dictLanguages != null &&
                dictLanguages.ContainsKey(stCurrentLanguage) &&
                dictLanguages[stCurrentLanguage].ContainsKey(stKey)
                );

            // Throws KeyNotFoundException in release builds if the language or the key is missing;
            // callers are expected to check with AllKeysInLanguageDictionary first.
            return dictLanguages[stCurrentLanguage][stKey];
        }
    }
}
