/*
 * Static helpers for the CIP device editor. They resolve device objects through
 * APEnvironment.ObjectMgr, classify them into CipDeviceType and walk up to the root device. They
 * also convert between bracketed string forms and arrays. Slot devices and explicit connectors are
 * unwrapped by GetDeviceObject(IMetaObject), and most of the other lookups go through it. Both
 * GetCipDeviceType overloads swallow every exception and fall back to CipDeviceType.NONE. Nothing
 * is cached: every call queries the object manager or editor manager again.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineManager;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Command;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.EngineWin;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public static class CIPHelper
    {
        /// <summary>
        /// Returns the CIP device type from the given meta stub.
        /// </summary>
        public static CipDeviceType GetCipDeviceType(IMetaObjectStub metastub)
        {
            // Stays NONE for a null stub, a non-device object, a slot whose object is missing, or
            // any exception caught below.
            CipDeviceType cipType = CipDeviceType.NONE;
            try
            {
                if (metastub != null && typeof(IDeviceObject).IsAssignableFrom(metastub.ObjectType))
                {
                    IObjectProperty[] properties = null;
                    // For a slot object, the stub's own properties are not used; the object is
                    // loaded and the properties of the device returned by GetDeviceObject are read
                    // instead.
                    if (typeof(ISlotDeviceObject).IsAssignableFrom(metastub.ObjectType) == true)
                    {
                        // The existence check keeps a guid with no object from being loaded;
                        // properties then stay null and the result is NONE.
                        if (APEnvironment.ObjectMgr.ExistsObject(metastub.ProjectHandle, metastub.ObjectGuid))
                        {
                            IDeviceObject device = GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(metastub.ProjectHandle, metastub.ObjectGuid));
                            if (device != null)
                            {
                                properties = device.MetaObject.Properties;
                            }
                        }
                    }
                    else
                    {
                        properties = metastub.Properties;
                    }
                    if (properties != null)
                    {
                        cipType = GetDeviceType(properties);
                    }
                }
            }
            catch
            {
            }

            return cipType;
        }

        /// <summary>
        /// Returns the CIP device type from the given meta object.
        /// </summary>
        public static CipDeviceType GetCipDeviceType(IMetaObject metaObject)
        {
            CipDeviceType cipType = CipDeviceType.NONE;
            try
            {
                // The null-conditional makes a null metaObject fail the type test and return NONE
                // without throwing.
                if (metaObject?.Object is IDeviceObject)
                {
                    IObjectProperty[] properties = null;
                    if (metaObject.Object is ISlotDeviceObject)
                    {
                        IDeviceObject device = GetDeviceObject(metaObject);
                        if (device != null)
                        {
                            properties = device.MetaObject.Properties;
                        }
                    }
                    else
                    {
                        properties = metaObject.Properties;
                    }
                    if (properties != null)
                    {
                        cipType = GetDeviceType(properties);
                    }
                }
            }
            catch
            {
            }
            return cipType;
        }

        /// <summary>
        /// Maps only the six CIP family codes, e.g. 101 gives ETHERNETIPTARGET. CANBUS_TYPE,
        /// ETHERNET_TYPE, ETHERNET_PARENT_TYPE and any other number give NONE.
        /// </summary>
        private static CipDeviceType IntToDeviceType(int type)
        {
            CipDeviceType cip = CipDeviceType.NONE;
            switch (type)
            {
                case CIPConstants.ETHERNETIPSCANNER_TYPE:
                    cip = CipDeviceType.ETHERNETIPSCANNER;
                    break;
                case CIPConstants.ETHERNETIPTARGET_TYPE:
                    cip = CipDeviceType.ETHERNETIPTARGET;
                    break;
                case CIPConstants.ETHERNETIPMODUL_TYPE:
                    cip = CipDeviceType.ETHERNETIPMODULE;
                    break;
                case CIPConstants.ETHERNETIPADAPTER_TYPE:
                    cip = CipDeviceType.ETHERNETIPADAPTER;
                    break;
                case CIPConstants.DEVICENETSCANNER_TYPE:
                    cip = CipDeviceType.DEVICENETSCANNER;
                    break;
                case CIPConstants.DEVICENETTARGET_TYPE:
                    cip = CipDeviceType.DEVICENETTARGET;
                    break;
            }
            return cip;
        }

        /// <summary>
        /// Returns the CIP device type from the given object properties.
        /// </summary>
        private static CipDeviceType GetDeviceType(IObjectProperty[] properties)
        {
            try
            {
                // The first qualifying property decides the result. IDeviceProperty entries
                // without an identification are skipped. The first IDeviceProperty with one, or
                // the first IExplicitConProperty, returns at once, even when its code maps to
                // NONE.
                foreach (var prop in properties)
                {
                    if (prop is IDeviceProperty deviceProp)
                    {
                        if (deviceProp.DeviceIdentification == null)
                        {
                            continue;
                        }

                        return IntToDeviceType(deviceProp.DeviceIdentification.Type);
                    }
                    else if (prop is IExplicitConProperty explicitProp)
                    {
                        return IntToDeviceType(explicitProp.ModuleType);
                    }
                }
            }
            catch
            {
            }
            return CipDeviceType.NONE;
        }

        /// <summary>
        /// This method returns the CIP-configurator-device of the given guid and project
        /// </summary>
        public static IDeviceObject GetCurrentDeviceObject(int projectHandle, Guid guid)
        {
            // Prefers the device held by an open editor for this guid, so the caller gets that
            // editor's object rather than a fresh read from the object manager.
            IDeviceObject deviceObject = null;
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
            if (metaObject.Object is IDeviceObject)
            {
                foreach (IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
                {
                    // Only the first editor with a matching guid is checked. If it is not an
                    // IDeviceEditorFrame, deviceObject stays null and the stored object is used
                    // below.
                    if (editor.ObjectGuid == guid)
                    {
                        deviceObject = (editor as IDeviceEditorFrame)?.GetDeviceObject(false);
                        break;
                    }
                }

                if (deviceObject == null)
                {
                    deviceObject = GetDeviceObject(metaObject);
                }
            }
            return deviceObject;
        }

        /// <summary>
        /// This method returns the CIP-configurator-device of the given guid and project
        /// </summary>
        public static IDeviceObject GetDeviceObject(int nProjectHandle, Guid guidDevice)
        {
            // The stub's type is checked before the full object is loaded, so non-device guids
            // return null without a read.
            IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidDevice);
            if (!typeof(IDeviceObject).IsAssignableFrom(metaStub.ObjectType))
            {
                return null;
            }
            IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidDevice);
            if (!(metaObject?.Object is IDeviceObject))
            {
                return null;
            }
            return GetDeviceObject(metaObject);
        }

        /// <summary>
        /// This method returns the CIP-configurator-device in the given meta data
        /// </summary>
        public static IDeviceObject GetDeviceObject(IMetaObject meta)
        {
            // Returns null for a null meta, a null Object, or an Object that is none of the three
            // handled interfaces.
            IDeviceObject device = null;
            if (meta != null && meta.Object != null)
            {
                // Explicit connectors yield the device their connector reports; the checks below
                // still run afterwards and replace that result if the object is also a slot or
                // device.
                if (meta.Object is IExplicitConnector)
                {
                    IExplicitConnector explicitDev = meta.Object as IExplicitConnector;
                    if (explicitDev != null)
                    {
                        device = (explicitDev as IConnector).GetDeviceObject();
                    }
                }

                // The slot test comes before the plain IDeviceObject test, so a slot object yields
                // what its own GetDeviceObject returns.
                if (meta.Object is ISlotDeviceObject)
                {
                    device = (meta.Object as ISlotDeviceObject).GetDeviceObject();
                }
                else if (meta.Object is IDeviceObject)
                {
                    device = meta.Object as IDeviceObject;
                }
            }

            return device;
        }

        /// <summary>
        /// Compute bus task cycletime for the specified CIP device.
        /// </summary>
        internal static uint GetBusTaskCycleTimeInMs(IDeviceObject2 device)
        {
            // Adds 500 before integer division by 1000, which rounds to the nearest whole unit:
            // 1499 gives 1, 1500 gives 2, and an unavailable cycle time (0) gives 0.
            return (uint)((CIPHelper.GetBusTaskCycleTime(device) + 500) / 1000);
        }

        /// <summary>
        /// Compute bus task cycletime for the specified CIP device.
        /// </summary>
        internal static long GetBusTaskCycleTime(IDeviceObject2 device)
        {
            // Calls the device's generic extension function with an empty <Input/> root and parses
            // the output root's text as an Int32. XmlConvert.ToInt32 throws on non-numeric text,
            // and that is not caught here.
            if (device is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)device).IsFunctionAvailable("GetBusTaskCycleTime"))
            {
                XmlDocument input = new XmlDocument();
                input.AppendChild(input.CreateElement("Input"));

                XmlDocument output = ((IGenericInterfaceExtensionProvider)device).CallFunction("GetBusTaskCycleTime", input);
                long busTaskCycleTime = XmlConvert.ToInt32(output.DocumentElement.InnerText);
                // -1 and a device without the function both come back as 0.
                return (busTaskCycleTime == -1) ? 0 : busTaskCycleTime;
            }
            return 0;
        }

        public static byte[] ConvertStringToByteArray(string stValue)
        {
            stValue = stValue.Replace(" ", "").Replace("[", "").Replace("]", "").Replace(",", ".");
            string[] values = stValue.Split('.');

            // Length is the piece count, fixed before parsing; an empty input gives one piece and
            // a one-byte array.
            byte[] byAddress = new byte[values.Length];
            try
            {
                IConverterFromIEC conv = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                int index = 0;
                foreach (string value in values)
                {
                    conv.GetInteger(value, out object number, out TypeClass type);
                    // Convert.ToByte throws for values outside 0..255. The catch then ends the
                    // loop and the remaining bytes stay 0, so a partial result is returned without
                    // any signal.
                    byAddress[index] = Convert.ToByte(number);
                    ++index;
                }
            }
            catch
            {
            }
            return byAddress;
        }

        public static string ConvertByteArrayToString(byte[] byAddress)
        {
            // Builds "[a,b,...]" with commas and no spaces; each byte is rendered in decimal by
            // the IEC converter, and an empty array gives "[]".
            System.Text.StringBuilder stbAddress = new System.Text.StringBuilder("[");
            IConverterToIEC conv = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

            for (int i = 0; i < byAddress.Length; ++i)
            {
                stbAddress.Append(conv.GetInteger(byAddress[i], TypeClass.Byte));
                if (i < byAddress.Length - 1)
                {
                    stbAddress.Append(",");
                }
            }

            stbAddress.Append("]");
            return stbAddress.ToString();
        }

        /// <summary>
        /// Converts the given string to a bool array.
        /// </summary>
        public static bool[] ConvertStringToBoolArray(string stValue)
        {
            // Returns null when stValue is null, because Replace throws and the catch leaves
            // boolAddress unset.
            bool[] boolAddress = null;
            int i = 0;
            try
            {
                stValue = stValue.Replace("[", "").Replace("]", "").Replace(" ", "");
                string[] values = stValue.Split(',');
                // An empty string splits into one empty piece, which fails to parse and yields a
                // single false.
                boolAddress = new bool[values.Length];

                foreach (string value in values)
                {
                    // bool.TryParse ignores case, so "True" and "false" both parse. At the first
                    // unparsable piece the loop stops and the remaining entries keep their default
                    // false.
                    if (!bool.TryParse(value, out boolAddress[i]))
                    {
                        break;
                    }
                    ++i;
                }
            }
            catch
            {
            }
            return boolAddress;
        }

        /// <summary>
        /// Splits a line in its fields.
        /// </summary>
        public static string[] SplitLine(string stLine)
        {
            // Splits on commas outside double quotes and keeps the quotes in the field text. For
            // example, a,"b,c",d gives a, "b,c" and d.
            List<string> fields = new List<string>();
            StringBuilder sbField = new StringBuilder();
            bool IsInQuote = false;

            for (int i = 0; i < stLine.Length; i++)
            {
                char c = stLine[i];
                // Inside quotes, a quote right after a backslash does not close the quote.
                // stLine[i-1] is read only while IsInQuote, which needs an earlier quote, so i is
                // at least 1 there.
                if (c == '"' && !(IsInQuote && stLine[i-1] == '\\'))
                {
                    IsInQuote = !IsInQuote;
                }
                if (c == ',' && !IsInQuote) //a comma outside of a quoted text is a field delimiter
                {
                    fields.Add(sbField.ToString());
                    sbField.Clear(); //clear buffer for next field
                }
                else
                {
                    sbField.Append(c);
                }
            }
            // The last field is always added, so an empty line gives one empty field and a
            // trailing comma gives an empty last field.
            fields.Add(sbField.ToString());

            return fields.ToArray();
        }

        /// <summary>
        /// Returns, if the parameter to search already has been set in the list.
        /// </summary>
        public static bool IsParameterInList(List<CIPParameter> parameterconfiglist, CIPParameter param)
        {
            foreach (CIPParameter p in parameterconfiglist)
            {
                // Both LinkPath and ParameterName must match; the same name under another path
                // counts as a different parameter.
                if (param.LinkPath.Equals(p.LinkPath) && p.ParameterName == param.ParameterName)
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetIecType(CipDataType dataType, int bitSize, bool withNamespace = true)
        {
            // BOOL with bitSize 1 becomes BIT, and any other size becomes BITS. STRING and WSTRING
            // become BYTE. Worked through, BOOL with bitSize 8 gives STANDARD_TYPES followed by
            // the string of BITS.
            if (dataType == CipDataType.BOOL)
            {
                dataType = (bitSize == 1)
                ? CipDataType.BIT
                : CipDataType.BITS;
            } 
            else if (dataType == CipDataType.STRING || 
                     dataType == CipDataType.WSTRING)
            {
                dataType = CipDataType.BYTE;
            }

            return (withNamespace)
                    ? CIPConstants.STANDARD_TYPES + dataType.ToDataTypeString()
                    : dataType.ToDataTypeString();
        }

        public static IMetaObjectStub GetPLCMetaObjStub(Guid guiddevice)
        {
            // Project handle 0 is used when there is no primary project; only the primary project
            // is searched.
            int nProject = 0;

            if (guiddevice == Guid.Empty)
            {
                return null;
            }

            if (((IEngine)APEnvironment.Engine).Projects.PrimaryProject != null)
            {
                nProject = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;
            }

            IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guiddevice);

            // Climbs ParentObjectGuid links until a stub has no parent and returns that top stub.
            // The result is null if the guid is empty or a lookup returns null.
            while (metaStub != null && metaStub.ParentObjectGuid != Guid.Empty)
            {
                metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaStub.ProjectHandle, metaStub.ParentObjectGuid);
            }

            return metaStub;
        }


        public static IDeviceObject GetPLCDevice(Guid guiddevice)
        {
            IDeviceObject PLC = null;
            IMetaObjectStub plcStub = GetPLCMetaObjStub(guiddevice);

            if (plcStub != null)
            {
                IMetaObject metadata = null;
                {
                    metadata = APEnvironment.ObjectMgr.GetObjectToRead(plcStub.ProjectHandle, plcStub.ObjectGuid);
                }

                // The root must itself be a device object; otherwise null is returned even though
                // a root stub was found.
                if (metadata != null && metadata.Object != null && metadata.Object is IDeviceObject)
                {
                    PLC = GetDeviceObject(metadata);
                }
            }
            return PLC;
        }

        public static Guid GetIoApplicationGuid(IDeviceObject PLC)
        {
            // Guid.Empty is returned for a null PLC, a device that is not IDeviceObject2, or
            // driver info that is not IDriverInfo2.
            Guid appGuid = Guid.Empty;
            IDeviceObject2 deviceObject2 = PLC as IDeviceObject2;
            if (deviceObject2 != null && deviceObject2.DriverInfo != null && deviceObject2.DriverInfo is IDriverInfo2)
            {
                appGuid = (deviceObject2.DriverInfo as IDriverInfo2).IoApplication;
            }

            return appGuid;
        }

        public static List<Guid> GetDevicesByApplication(IDeviceManagerBuffer deviceManager, Guid appGuid)
        {
            List<Guid> devices = new List<Guid>();
            foreach (Guid device in deviceManager.DeviceGuids)
            {
                // Each device is matched by the IO application of its root device. With Guid.Empty
                // as appGuid, this also collects devices whose root has no IO application, because
                // those yield Guid.Empty too.
                if (GetIoApplicationGuid(GetPLCDevice(device)).Equals(appGuid))
                {
                    devices.Add(device);
                }
            }
            return devices;
        }

        public static bool ProjectLoadFinished
        {
            get
            {
                // Returns false at the first project whose load is unfinished; with no open
                // projects the result is true.
                foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
                {
                    if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(proj.Handle, out _))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
