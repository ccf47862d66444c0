/*
 * Restores each device's LES settings for a project from an auxiliary file stored with it, filling
 * the caller's table keyed by device object GUID. The first two bytes give the format version.
 * Main versions above 1 are read as XML: timestamp elements update the adapter's global change
 * timestamps, and each device element becomes a field or controller device. Older files are
 * decoded from a packed binary layout. Errors go to the message service rather than being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Storage
{
    internal abstract class LesDeviceConfigurationStorage
    {
        private static readonly string FileName = "LesDeviceConfig.lescfg";
        private static readonly byte FileFormatMainVersion = 0x02;
        private static readonly byte FileFormatSubVersion = 0x00;
        /// <summary>
        /// Highest main version that still uses the binary layout; any higher main version is
        /// parsed as XML.
        /// </summary>
        private static readonly byte FileFormatMainVersionWithoutXML = 0x01;

        /// <summary>
        /// Element names of the two global timestamps in the XML format; each is stored on the
        /// adapter singleton, not in the device table.
        /// </summary>
        private const string XML_ELEMENT_GLOBAL_TIME_STAMP_PARAMETER_CONFIG_FILE = "GlobalTimeStamp";
        private const string XML_ELEMENT_GLOBAL_TIME_STAMP_FIRMWARE_CONFIG_FILE = "FirmwareConfigFileTimeStamp";

        public static void LoadLesDeviceConfiguration(IProject newProject, Dictionary<Guid, LesDevice> deviceObjectLesDeviceRefTable)
        {
            int projectHandle = newProject.Handle;

            // Cleared first, so a project without the file ends with an empty table and no entries
            // from a previously loaded project remain.
            deviceObjectLesDeviceRefTable.Clear();
            try
            {
                if (SystemInstances.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, FileName))
                {
                    // The auxiliary entry is copied into memory and rewound, so the version bytes
                    // are read from the start of the data.
                    MemoryStream lesCfgStream = new MemoryStream();
                    SystemInstances.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, FileName, lesCfgStream);
                    lesCfgStream.Flush();
                    lesCfgStream.Position = 0;

                    byte lesCfgMainVersion = (byte)lesCfgStream.ReadByte();
                    byte lesCfgSubVersion = (byte)lesCfgStream.ReadByte();

                    // New XML based file format
                    if (lesCfgMainVersion > FileFormatMainVersionWithoutXML)
                    {
                        // The reader starts at position 2, just after the version bytes, and
                        // parses the rest as an element fragment; with a null resolver, external
                        // resources are not fetched.
                        XmlTextReader reader = new XmlTextReader(lesCfgStream, XmlNodeType.Element, null);
                        reader.XmlResolver = null;
                        while (reader.Read())
                        {
                            XmlNodeType nType = reader.NodeType;
                            switch (nType)
                            {
                                case XmlNodeType.Element:
                                    switch (reader.Name)
                                    {
                                        case XML_ELEMENT_GLOBAL_TIME_STAMP_PARAMETER_CONFIG_FILE:
                                            // A missing or non-numeric value stores 0, because
                                            // TryParse sets its out value to 0 on failure; for
                                            // example, "1700" stores 1700 and "abc" stores 0.
                                            string timeStampString = reader.ReadString();
                                            long longNumber = 0;
                                            if (timeStampString != null)
                                            {
                                                long.TryParse(timeStampString, out longNumber);
                                            }

                                            LES_Adapter.Instance.ParameterConfigurationFileChangeTimeStamp = longNumber;

                                            break;

                                        case XML_ELEMENT_GLOBAL_TIME_STAMP_FIRMWARE_CONFIG_FILE:
                                            timeStampString = reader.ReadString();
                                            longNumber = 0;
                                            if (timeStampString != null)
                                            {
                                                long.TryParse(timeStampString, out longNumber);
                                            }

                                            LES_Adapter.Instance.FirmwareConfigurationFileChangeTimeStamp = longNumber;

                                            break;

                                        // The device reads its own subtree from the shared reader.
                                        // A parse error or a duplicate GUID (Add throws) is
                                        // reported and skips only this device, so the rest still
                                        // load.
                                        case "LesDevice":
                                        {
                                            try
                                            {
                                                LesFieldDevice lesDev = new LesFieldDevice();
                                                lesDev.ReadFromConfigAuxillaryFile(reader);
                                                deviceObjectLesDeviceRefTable.Add(lesDev.DeviceObjectGuid,
                                                    (LesDevice)lesDev);
                                            }
                                            catch (Exception ex)
                                            {
                                                SystemInstances.Engine.MessageService.Error(ex.Message);
                                            }

                                            break;
                                        }
                                        // Same handling as field devices, but the entry is built
                                        // as a controller device and stored under the base device
                                        // type.
                                        case "LesControllerDevice":
                                        {
                                            try
                                            {
                                                LesControllerDevice lesControllerDev = new LesControllerDevice();
                                                lesControllerDev.ReadFromConfigAuxillaryFile(reader);
                                                deviceObjectLesDeviceRefTable.Add(lesControllerDev.DeviceObjectGuid,
                                                    (LesDevice)lesControllerDev);
                                            }
                                            catch (Exception ex)
                                            {
                                                SystemInstances.Engine.MessageService.Error(ex.Message);
                                            }

                                            break;
                                        }
                                    }

                                    break;

                                case XmlNodeType.EndElement:
                                    break;
                            }
                        }

                        reader.Close();
                    }

                    // Old binary based file format
                    else
                    {
                        // Binary layout: 2 version bytes, an 8-byte timestamp that is read but not
                        // used, a 4-byte device count, then one record per device.
                        lesCfgStream.Position = 0;

                        byte[] buf = lesCfgStream.ToArray();
                        lesCfgStream.Close();
                        lesCfgStream.Dispose();

                        // Starts at 2 to skip the version bytes already read from the stream.
                        int pos = 2;

                        int bufferLength = buf.Length;

                        // skip config time stamp
                        long lesDevConfigTimeStamp = BitConverter.ToInt64(buf, pos);
                        pos += 8;

                        // num of lesDevices
                        int numOfLesDeviceElements = BitConverter.ToInt32(buf, pos);
                        pos += 4;
                        // Each record holds a 16-byte GUID and an 8-byte subfunction bitmask,
                        // followed, if the version has it, by a 4-byte hide state. The resulting
                        // field device is given Int64.MaxValue as its timestamp.
                        for (int i = 0; i < numOfLesDeviceElements; i++)
                        {
                            byte[] guidBytes = new byte[16];
                            for (int j = 0; j < 16; j++)
                            {
                                guidBytes[j] = buf[pos++];
                            }

                            Guid deviceObjGuid = new Guid(guidBytes);

                            long bitmaskSubFunctions = BitConverter.ToInt64(buf, pos);
                            pos += 8;

                            LesFieldDevice.HideStartUpParListState hideStartUpParListState =
                                LesFieldDevice.HideStartUpParListState.none;
                            // This branch only sees main version 0 or 1, so version 1.x always has
                            // the hide-state field and 0.x has it only from sub version 2. For
                            // example, a 0.1 record is 24 bytes, while 0.2 and 1.0 records are 28
                            // bytes.
                            if ((lesCfgSubVersion > 1) || (lesCfgMainVersion > 0))
                            {
                                hideStartUpParListState = (LesFieldDevice.HideStartUpParListState)
                                    BitConverter.ToInt32(buf, pos);
                                pos += 4;
                            }

                            // default Timestamp
                            deviceObjectLesDeviceRefTable.Add(deviceObjGuid,
                                new LesFieldDevice(
                                    deviceObjGuid, bitmaskSubFunctions,
                                    Int64.MaxValue,
                                    hideStartUpParListState));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as reading past the end of a truncated buffer, ends loading
                // here. Devices added before the failure stay in the table.
                SystemInstances.Engine.MessageService.Error(e.Message);
            }
        }
    }
}
