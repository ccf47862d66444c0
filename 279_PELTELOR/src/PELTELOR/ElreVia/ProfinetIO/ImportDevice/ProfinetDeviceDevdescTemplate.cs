/*
 * Builds one merged device description for a single device access point of an imported GSDML file.
 * Import hands the input stream to the wrapped _converter. GetDeviceDescription then reads that
 * converter's XML output and a built-in template, both as DeviceDescription objects. It grafts the
 * converted strings, modules, types, files, device info, interface and host parameters onto the
 * template and fills the module identification values from the GSDML data. It serializes the
 * result into the caller's stream. ShowError collects errors in the Messages list, which the
 * import interfaces expose.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using ChunkedMemoryStream = PELTELOR.Core.ChunkedMemoryStream;


namespace PELTELOR.ElreVia.ProfinetIO.ImportDevice
{
    [TypeGuid("{476A1A44-3641-4A80-99B0-6B3DBEE76658}")]
    internal class ProfinetDeviceDevdescTemplate : IDeviceDescriptionConverter2, IDeviceDescriptionConverter, IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// Delegates to the wrapped converter, which holds the parsed GSDML data.
        /// </summary>
        public int DeviceDescriptionCount
        {
            get { return _converter.DeviceDescriptionCount; }
        }

        public void CleanUp()
        {
        }

        public IBuilderDevice2 Device { get; private set; }
        public IBuilder3 Builder { get; private set; }

        internal Import.TypeFactory TypeFactory { get; private set; }
        internal Import.ValueFactory ValueFactory { get; private set; }
        internal Import.StringRefFactory TextFactory { get; private set; }
        internal Import.GraphicItemFactory GraphicsFactory { get; private set; }

        /// <summary>
        /// Writes the merged description as indented UTF-8 XML into stream and always returns null.
        /// nIndex selects both the converter's output document and the entry in
        /// DeviceAccessPointList, so both describe the same access point.
        /// </summary>
        public String GetDeviceDescription(int nIndex, System.IO.Stream stream)
        {
            ChunkedMemoryStream templateString = new ChunkedMemoryStream();
            _converter.GetDeviceDescription(nIndex, templateString);
            // The converter leaves the position at the end of what it wrote; rewinding is needed
            // so the deserializer reads the document from its start.
            templateString.Position = 0;

            XmlSerializer serializer = new XmlSerializer(typeof(DeviceDescription));
            XmlReader xmlReader = XmlReader.Create(templateString);
            DeviceDescription deviceAdditions = (DeviceDescription)serializer.Deserialize(xmlReader);


            // The template document is the base that gets written out; the converted document only
            // supplies the parts copied into it below.
            System.IO.StringReader stringReader = new System.IO.StringReader(Template.ProfinetDevice_Template_devdesc);

            XmlSerializer serializerMain = new XmlSerializer(typeof(DeviceDescription));
            XmlReader xmlReaderMain = XmlReader.Create(stringReader);
            DeviceDescription deviceMain = (DeviceDescription)serializerMain.Deserialize(xmlReaderMain);


            // Only the first string table of the converted document is appended, while its modules
            // replace the template's modules outright.
            deviceMain.Strings.Add(deviceAdditions.Strings[0]);
            deviceMain.Modules = deviceAdditions.Modules;


            //Merge types
            int countIn = deviceMain.Types.Items.Length;
            int countCp = deviceAdditions.Types.Items.Length;
            // Items and ItemsElementName are parallel arrays, so both are grown to the same length
            // with the same offsets. Example: 3 template types and 5 converted types give countSum
            // 7, and converted entries 1 to 4 land at positions 3 to 6.
            int countSum = countIn + countCp - 1; //Leave out the system-def "common:NativeDeviceDescription"

            object[] newItems = deviceMain.Types.Items;
            System.Array.Resize(ref newItems, countSum);

            for (int i = 0; i < countCp - 1; i++) //Leave out the system-def "common:NativeDeviceDescription"
            {
                newItems[countIn + i] = deviceAdditions.Types.Items[i + 1]; //Leave out the system-def "common:NativeDeviceDescription"
            }
            deviceMain.Types.Items = newItems;


            // A mismatch in length or order here would pair a type with the wrong element name
            // when serialized.
            ItemsChoiceType[] newItemsElements = deviceMain.Types.ItemsElementName;
            System.Array.Resize(ref newItemsElements, countSum);

            for (int i = 0; i < countCp - 1; i++) //Leave out the system-def "common:NativeDeviceDescription"
            {
                newItemsElements[countIn + i] = deviceAdditions.Types.ItemsElementName[i + 1]; //Leave out the system-def "common:NativeDeviceDescription"
            }
            deviceMain.Types.ItemsElementName = newItemsElements;

            deviceMain.Files = deviceAdditions.Files;

            // Id and version come from the DevdescID and DevdescVersion fields, not from the GSDML
            // data, so they must be set before this call.
            deviceMain.Device.DeviceIdentification.Id = DevdescID;
            deviceMain.Device.DeviceIdentification.Version = DevdescVersion;
            deviceMain.Device.DeviceInfo = deviceAdditions.Device.DeviceInfo;
            

            // Connector 1 of each document is the one whose interface and host parameters are
            // merged. Connector 0 of the template is touched only for the diagnostics type below.
            DeviceDescriptionDeviceConnector connector = deviceMain.Device.Connector[1];
            DeviceDescriptionDeviceConnector connectorAdd = deviceAdditions.Device.Connector[1];

            connector.Interface = connectorAdd.Interface;


            // Vendor and device IDs are stored as hex text in the GSDML identity and are parsed to
            // 16-bit numbers.
            UInt16 nVendorID = ProfinetIO.Import.Primitives.ReadUInt16Hex(_converter.gsd.ProfileBody.DeviceIdentity.VendorID);
            UInt16 nDeviceID = ProfinetIO.Import.Primitives.ReadUInt16Hex(_converter.gsd.ProfileBody.DeviceIdentity.DeviceID);
            
            
            // The product family stays empty when DeviceFunction or its Family is absent.
            String product_family = "";
            if (_converter.gsd.ProfileBody.DeviceFunction != null && _converter.gsd.ProfileBody.DeviceFunction.Family != null)
            {
                product_family = _converter.gsd.ProfileBody.DeviceFunction.Family.ProductFamily;
            }

            
            DeviceAccessPointItemT dapItem = _converter.gsd.ProfileBody.ApplicationProcess.DeviceAccessPointList[nIndex];

            string order_id = String.Empty;
            if (dapItem.ModuleInfo.OrderNumber != null)
                order_id = dapItem.ModuleInfo.OrderNumber.Value;


            // The first host parameter of the connector holds the module identification, and its
            // default value's elements are filled by position. Elements 0 and 1 get the quoted
            // family, 2 and 3 get IEC hex literals (vendor 0x2A gives "16#002A"), and 4 gets the
            // quoted order number.
            ParameterType moduleIdParam = connector.HostParameterSet[0] as ParameterType;
            ValueType moduleIdVT = moduleIdParam.Default[0];
            moduleIdVT.Element[0].Text[0] = "'" + product_family + "'";
            moduleIdVT.Element[1].Text[0] = "'" + product_family + "'";
            moduleIdVT.Element[2].Text[0] = $"16#{nVendorID:X4}";
            moduleIdVT.Element[3].Text[0] = $"16#{nDeviceID:X4}";
            moduleIdVT.Element[4].Text[0] = "'" + order_id + "'";



            string hw_release = String.Empty;
            if (dapItem.ModuleInfo.HardwareRelease != null)
                hw_release = dapItem.ModuleInfo.HardwareRelease.Value;

            string sw_release = String.Empty;
            if (dapItem.ModuleInfo.SoftwareRelease != null)
                sw_release = dapItem.ModuleInfo.SoftwareRelease.Value;


            // TryParse sets 0 on failure, so a release such as "A1" is written as "0".
            UInt16 nHWRelease = 0;
            UInt16.TryParse(hw_release, out nHWRelease);
            moduleIdVT.Element[5].Text[0] = nHWRelease.ToString();

            // The software release is expected as a letter followed by major.minor.bugfix.
            // Example: "V2.1.3" sets element 6 to "86", the character code of 'V', and elements 7
            // to 9 to 2, 1 and 3. With another prefix letter, elements 6 to 9 keep their template
            // defaults. With a part above 255 or not exactly three parts, only element 6 is
            // written.
            if (sw_release.Length > 2)
            {
                char cSWPrefix = sw_release[0];

                switch (cSWPrefix)
                {
                    case 'P':
                    case 'R':
                    case 'T':
                    case 'U':
                    case 'V':
                        {
                            moduleIdVT.Element[6].Text[0] = ((byte)cSWPrefix).ToString();

                            string[] splitted = sw_release.Substring(1).Split('.');
                            if (splitted.Length == 3)
                            {
                                byte nMajor = 0, nMinor = 0, nBugs = 0;

                                if (byte.TryParse(splitted[0], out nMajor) &&
                                    byte.TryParse(splitted[1], out nMinor) &&
                                    byte.TryParse(splitted[2], out nBugs))
                                {
                                    moduleIdVT.Element[7].Text[0] = nMajor.ToString();
                                    moduleIdVT.Element[8].Text[0] = nMinor.ToString();
                                    moduleIdVT.Element[9].Text[0] = nBugs.ToString();
                                }
                            }

                            break;
                        }
                }
            }

            // Element 10, the local object UUID index, is written only when the template value
            // provides that many elements.
            if (moduleIdVT.Element.Count >= 11)
                moduleIdVT.Element[10].Text[0] = dapItem.ObjectUUID_LocalIndex.ToString();


            //Count the port submodules of the DAP
            UInt32 nInterface = 0;

            // The DAP configuration is scanned to count port submodules; more than one port
            // switches on the diagnostics type and the media redundancy defaults.
            List<GsdSubmodule> submodules = RecordDataEditor.RecordDataFactory.GetDAPConfig(_converter.gsd, dapItem, false);
            foreach (GsdSubmodule module in submodules)
            {
                if (module.portSubmoduleItem != null)
                    nInterface++;
            }
                

            //For devices with multiple ports add the diagnostic parameters
            if (nInterface > 1)
            {
                //Add the parameter list for diagnostics
                DeviceDescriptionDeviceConnector connectorDiag = deviceMain.Device.Connector[0];
                var moduleDriverControlParam = connectorDiag.HostParameterSet[0] as ParameterType;
                // Connector 0's first host parameter gets the diagnostics type when the device has
                // several ports.
                moduleDriverControlParam.Type = "local:DriverDiagT5";
            }

            //Interface Submodules need MediaRedundancy enabled per default
            if (nInterface > 1)
            {
                // nSubSlot advances for every submodule in the list, not only interface
                // submodules, so it follows the submodule's position in the DAP configuration.
                // Example: an interface submodule third in the list uses nSubSlot 3.
                int nSubSlot = 1;

                //Get the scan parameter for the Interface-Submodule
                foreach (GsdSubmodule module in submodules)
                {
                    if (module.interfaceSubmoduleItem != null)
                    {
                        ParameterType paramMedia = null;

                        int nParamID_Scan_MediaRedundancyPort_0 = ParamIDFactory.CreateSubmoduleConfigID(nSubSlot) + 49; //Should match the module
                        // This search runs before the converted host parameters are appended
                        // further down, so it finds only parameters of the template connector.
                        paramMedia = FindParameterByID(connector.HostParameterSet, nParamID_Scan_MediaRedundancyPort_0);

                        //Set MRP to enabled
                        if (paramMedia != null)
                        {
                            //MediaRedundancySpecified to true
                            ValueTypeElement vp_MediaRedundancySpecified = paramMedia.Default[0].Element.Find(e => e.Name == "MediaRedundancySpecified");
                            // Each element is optional; a missing one is skipped without error and
                            // the others are still set.
                            if (vp_MediaRedundancySpecified != null)
                                vp_MediaRedundancySpecified.Text[0] = "TRUE";

                            //MediaRedundancy to manager/1
                            ValueTypeElement vp_MediaRedundancy = paramMedia.Default[0].Element.Find(e => e.Name == "MediaRedundancy");
                            if (vp_MediaRedundancy != null)
                            {
                                // Sets the supported role to 1 and MRP instances to 1 inside the
                                // MediaRedundancy structure.
                                ValueTypeElement vp_SupportedRole = vp_MediaRedundancy.Element.Find(e => e.Name == "SupportedRole");
                                if (vp_SupportedRole != null)
                                    vp_SupportedRole.Text[0] = "1";

                                ValueTypeElement vp_MaxMRPInstances = vp_MediaRedundancy.Element.Find(e => e.Name == "MaxMRP_Instances");
                                if (vp_MaxMRPInstances != null)
                                    vp_MaxMRPInstances.Text[0] = "1";
                            }
                        }
                    }
                    nSubSlot++;
                }
            }


            //Add all parameters from the other JTFs
            connector.HostParameterSet.AddRange(connectorAdd.HostParameterSet);


            // The writer is flushed but not closed, so the caller's stream stays open after the
            // call.
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            {
                XmlSerializer serializerMerged = new XmlSerializer(typeof(DeviceDescription));
                serializerMerged.Serialize(writer, deviceMain);
                writer.Flush();
            }
            return null;
        }

        /// <summary>
        /// Depth-first search that returns the first ParameterType with the given ID in list order.
        /// It descends into ParameterSectionType items and returns null when nothing matches.
        /// Entries that are not ParameterType yield a null ID and never match.
        /// </summary>
        ParameterType FindParameterByID(List<Object> hostParameterSet, int paramID)
        {
            foreach (Object param_o in hostParameterSet)
            {
                ParameterType param = param_o as ParameterType;
                if (param?.ParameterId == paramID)
                {
                    return param;
                }
                else
                {
                    ParameterSectionType list = param_o as ParameterSectionType;
                    if (list != null)
                    {
                        param = FindParameterByID(list.Items.ToList(), paramID);
                        if (param != null)
                            return param;
                    }
                }
            }
            return null;
        }


        public static readonly string PREFIX_LOCAL = "local";
        public static readonly string NATIVE_DESCRIPTION = "NativeDeviceDescription";
        public static readonly string PREFIX_COMMON = "Common";

        /// <summary>
        /// Created with this object; it parses the input in Import and supplies the XML,
        /// DeviceDescriptionCount and gsd data that GetDeviceDescription reads.
        /// </summary>
        internal Import.ProfinetDeviceDevdescImport _converter = new Import.ProfinetDeviceDevdescImport();
        /// <summary>
        /// Written from outside this class and copied into the device identification of every
        /// merged description.
        /// </summary>
        internal string DevdescID;
        internal string DevdescVersion;

        #region IDeviceDescriptionConverter implementation

        /// <summary>
        /// Same as the three-argument overload with no notification handler.
        /// </summary>
        public bool Import(System.IO.Stream stream, string stStreamName)
        {
            return Import(stream, stStreamName, null);
        }

        public bool Import(System.IO.Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            return _converter.Import(stream, stStreamName, handler);
        }

        private readonly List<ConverterMessage> _messages = new List<ConverterMessage>();

        public List<ConverterMessage> Messages
        {
            get { return _messages; }
        }

        /// <summary>
        /// Records the text as an Error message with an empty third argument in Messages.
        /// </summary>
        internal void ShowError(string stError)
        {
            if (_messages != null)
                _messages.Add(new ConverterMessage(DeviceDescriptionMessageSeverity.Error, stError, string.Empty));
            else
                APEnvironment.MessageService.Error(stError, "GSDML.ImportError");
        }

        #endregion
    }
}
