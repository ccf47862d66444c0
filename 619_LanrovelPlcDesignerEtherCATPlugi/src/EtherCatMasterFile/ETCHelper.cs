/*
 * Finds EtherCAT master configuration files stored beside the primary project and links them to
 * EtherCAT device objects. Slave devices are collected by walking the master's connectors, and
 * their meta-object timestamps are added to the master's timestamp to give one combined value.
 * Master files are listed by extension and project-path prefix, then matched to master connectors
 * by the object GUID parsed from each file name. Further parsers read a net ID and a timestamp
 * from the dot-separated segments that follow the ".Device.ETC." marker in a file name.
 */
using Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatMasterFile
{
    public class ETCHelper
    {
        public const string FILENAME_ETC_MASTER_XML = "EtherCatConfig";
        /// <summary>
        /// Wrapped in dots, this forms the ".Device.ETC." marker that all three file-name parsers
        /// search for.
        /// </summary>
        public const string ETC_MASTER_NAME = "Device.ETC";
        /// <summary>
        /// Used to build the "*.etcconfig" search pattern when listing master files.
        /// </summary>
        public const string ETC_MASTER_FILE_EXTENSION = "etcconfig";
        public const string ETC_MASTER_TARGET_FILENAME = "ecat_master";
        public const string ETC_MASTER_TARGET_FILENAME_BOOTEXTENSION = "_boot";

        #region Device Param IDs

        public const long PARAM_ID_NETID = 0x80000000;
        public const long PARAM_ID_TIMESTAMP = 0x80000001;
        public const long PARAM_ID_ETC_MASTER_CYCLE_TIME = 0x30005000;
        public const long PARAM_ID_ETC_MASTER_TIMEOUT_INIT_TO_PREOP = 0x80000040;
        public const long PARAM_ID_ETC_MASTER_TIMEOUT_PREOP_TO_OP = 0x80000050;
        public const long PARAM_ID_ETC_MASTER_MMCSETTINGS = 0x80000060;

        public const long PARAM_ID_ETC_SLAVE_DC_ENABLED = 0x60010000;
        public const long PARAM_ID_ETC_SLAVE_SYNC0_ENABLED = 0x60015000;
        public const long PARAM_ID_ETC_SLAVE_TIMEOUT_INIT_TO_PREOP = 0x30000040;
        public const long PARAM_ID_ETC_SLAVE_TIMEOUT_PREOP_TO_OP = 0x30000050;

        public const long PARAM_ID_ETC_MASTER_COMPATIBILITY_FLAG_MAPPING = 0x30025800;

        public const long PARAM_ID_MASTER_CONTROL_MODE = 0x80001000;
        public const long PARAM_ID_MASTER_BOOT_MODE = 0x80001001;

        #endregion Device Param IDs
        /// <summary>
        /// Returns all EtherCAT Slaves, which are connected with the given EtherCAT Master.
        /// </summary>
        public static List<IDeviceObject> GetEtherCATSlaveDevice(IDeviceObject devEtcMaster)
        {
            List<IDeviceObject> devices = new List<IDeviceObject>();
            List<IConnector5> etherCATSlaves = new List<IConnector5>();
            // Only connectors whose module type is the EtherCAT master type are searched, and
            // FindConnector appends to the one shared list, so slaves found under several master
            // connectors pile up together.
            foreach (IConnector5 item in devEtcMaster.Connectors)
            {
                if (item.ModuleType == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster)
                {
                    IIoModuleIterator ioModuleIterator = item.CreateModuleIterator();
                    APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(ioModuleIterator, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatSlave, etherCATSlaves);
                }
            }
            foreach (IConnector5 conn in etherCATSlaves)
            {
                devices.Add(conn.GetDeviceObject());
            }
            return devices;
        }

        public static string[] GetAllETCMasterFileNames()
        {
            // A result below 1 (no dot at all, or a dot only at the first character) returns null
            // rather than an empty array, so callers must test for null.
            int intPos = APEnvironment.Engine.Projects.PrimaryProject.Path.LastIndexOf('.');
            if(intPos < 1)
            {
                return null;
            }
            // The prefix keeps the trailing dot, so for "C:\p\Demo.project" it is "C:\p\Demo.".
            // That matches "Demo.x.etcconfig" but not "Demo2.x.etcconfig".
            string projectName = APEnvironment.Engine.Projects.PrimaryProject.Path.Substring(0, intPos + 1);
            ArrayList iFileCollection = new ArrayList();
            foreach (var fileName in System.IO.Directory.GetFiles(new FileInfo(APEnvironment.Engine.Projects.PrimaryProject.Path).DirectoryName, string.Format("*.{0}", ETC_MASTER_FILE_EXTENSION)))
            {
                try
                {
                    if(fileName.IndexOf(projectName)==0)
                    {
                        iFileCollection.Add(fileName);
                    }
                }
                catch
                {
                    // One exception discards every match found so far and returns an empty array
                    // rather than a partial list.
                    return new string[0];
                }
            }
            return (string[])iFileCollection.ToArray(typeof(string));
        }

        public static string[] GetAllETCMasterFileNames(List<IConnector5> conETCs)
        {
            string[] filesOnHDD = ETCHelper.GetAllETCMasterFileNames();
            // An unreadable project path (null) and a folder with no matching files both report
            // the same error.
            if (filesOnHDD == null || filesOnHDD.Length == 0)
            {
                APEnvironment.Engine.MessageService.Error(Resources.NoEtherCATMasterFileExist);
                return new string[0];
            }


            List<string> iFileCollection = new List<string>();
            bool bFileFound = false;
            // The result is all or nothing. Each connector takes the first file whose GUID
            // matches, in connector order, and if any connector has no file, an error is shown and
            // an empty array is returned.
            foreach (IConnector5 conETC in conETCs)
            {
                bFileFound = false;
                foreach (string strFilenNameHdd in filesOnHDD)
                {
                    // Guid.ToString() yields the lowercase, hyphenated form, so the GUID segment
                    // in the file name must be written the same way to compare equal.
                    if (conETC.GetDeviceObject().MetaObject.ObjectGuid.ToString().CompareTo(GetGuidFromFilename(strFilenNameHdd)) == 0)
                    {
                        iFileCollection.Add(strFilenNameHdd);
                        bFileFound = true;
                        break;
                    }
                }
                if (!bFileFound)
                {
                    APEnvironment.Engine.MessageService.Error(string.Format(Resources.EtcMasterFileNotExist, conETC.GetDeviceObject().MetaObject.Name));
                    return new string[0];
                }
            }

            return iFileCollection.ToArray();
        }

        /// <summary>
        /// Calculates the Timestamp of the all EtherCAT Slaves Devices
        /// </summary>
        public static long GetTimeStamp(IDeviceObject devEtcMaster)
        {
            // The combined value is a plain sum, so a change to the master's timestamp or to any
            // slave's timestamp changes the result.
            long timestamp = ((IMetaObject3)devEtcMaster.MetaObject).TimeStamp;
            List<IDeviceObject> subdevices = GetEtherCATSlaveDevice(devEtcMaster);
            foreach (IDeviceObject subdev in subdevices)
            {
                timestamp = timestamp + ((IMetaObject3)subdev.MetaObject).TimeStamp;
            }

            return timestamp;
        }

        /// <summary>
        /// Extracts the EtherCAT Object guid from the masterfile 
        /// </summary>
        public static string GetGuidFromFilename(string filename)
        {
            try
            {
                string strSearchString = string.Format(".{0}.", ETC_MASTER_NAME);

                int pos = filename.IndexOf(strSearchString);
                if (pos < 0)
                {
                    return "";
                }

                // For "Demo.Device.ETC.N.G.T.etcconfig", this skips segment N right after the
                // marker and points at G. The next dot then ends the GUID, so "G" is returned.
                int endpos = filename.IndexOf('.', pos + strSearchString.Length) + 1;
                int guidendpos = filename.IndexOf('.', endpos);
                if (guidendpos < 0 )
                {
                    return "";
                }
                else
                {
                    return filename.Substring(endpos, guidendpos - endpos);
                }
            }
            catch
            {
                // Any parsing failure yields an empty string, which cannot equal a real GUID
                // string in the match loop.
                return "";
            }
        }

        /// <summary>
        /// Extracts the timestamp from the masterfile 
        /// </summary>
        public static long GetTimeStampFromFilename(string filename)
        {
            try
            {
                string strSearchString = string.Format(".{0}.", ETC_MASTER_NAME);

                int pos = filename.IndexOf(strSearchString);
                if (pos < 0)
                {
                    return -1;
                }

                int endpos = filename.IndexOf('.', pos + strSearchString.Length) + 1;
                // A second skip moves past the GUID segment, so for
                // "Demo.Device.ETC.N.G.T.etcconfig" the segment "T" is parsed.
                endpos = filename.IndexOf('.', endpos) + 1;
                int tsendpos = filename.IndexOf('.', endpos);
                if (tsendpos < 0 )
                {
                    return -1;
                }
                else
                {
                    // A non-numeric segment throws inside Int64.Parse and is turned into -1 by the
                    // catch below.
                    return Int64.Parse(filename.Substring(endpos, tsendpos - endpos));
                }
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Extracts the NetID from the file name 
        /// </summary>
        public static int GetNetIdFromFilename(string filename)
        {
            // Only the file name is searched, so a folder containing the marker cannot shift the
            // match. The two other parsers search whatever string they are given.
            filename = new FileInfo(filename).Name;
            try
            {
                string strSearchString = string.Format(".{0}.", ETC_MASTER_NAME);

                int index = filename.IndexOf(strSearchString);
                if (index < 0)
                {
                    return 0;
                }

                int NetIdStart = index + strSearchString.Length;
                int ExtensionIndex = filename.IndexOf('.', NetIdStart);
                // The net ID is the segment right after the marker, e.g.
                // "Demo.Device.ETC.2.G.T.etcconfig" gives 2. If no dot follows, ExtensionIndex is
                // -1 and Substring throws, which returns 0.
                return Convert.ToInt32(filename.Substring(NetIdStart, ExtensionIndex - NetIdStart));
            }
            catch
            {
                return 0;
            }
        }
    }
}
