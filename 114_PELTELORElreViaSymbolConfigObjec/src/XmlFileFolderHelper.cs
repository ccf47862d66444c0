using System;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    internal sealed class XmlFileFolderHelper
    {
        /// <summary>
        /// Protocol constants for the settings request and its reply, grouped in abstract classes
        /// that serve only as name scopes.
        /// </summary>
        private abstract class CommandGroup
        {
            internal const ushort SETTINGS = 6;
            internal const ushort SETTINGSREPLAY = 134;
        }

        private abstract class SettingsCommand
        {
            internal const ushort SRV_GET_STRING_VALUE = 3;
        }

        private abstract class ComplexTag
        {
            internal const ushort TAG_GET_STRING_VALUE = 129;
            internal const ushort TAG_GET_STRING_RESPONSE = 1;
        }

        private abstract class DataTag
        {
            internal const ushort TAG_COMPONENT = 16; // string
            internal const ushort TAG_KEY = 17; // string
        }

        private abstract class ErrorCode
        {
            internal const ushort ERR_OK = 0;
        }

        private static readonly Version RTS_VERSION_3580 = new Version("3.5.8.0");

        private Guid _gdDevice;
        
        private IOnlineDevice3 _onlineDevice;

        internal XmlFileFolderHelper(Guid gdDevice, IOnlineDevice3 onlineDevice)
        {
            _gdDevice = gdDevice;
            _onlineDevice = onlineDevice;
        }

        internal static Version GetRtsVersionFromDevdesc(Guid guidDeviceObject)
        {
            Version result = new Version("0.0.0.0");
            try
            {
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                if (project != null)
                {
                    int projectHandle = project.Handle;
                    if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, guidDeviceObject))
                    {
                        PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidDeviceObject).Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject;
                        if (deviceObj != null)
                        {
                            ITargetSettings item = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObj.DeviceIdentification);
                            // The version string comes from the target settings matching the
                            // device's identification and is parsed into a Version.
                            result = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(item));
                        }
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        private static bool SupportsPlcLogicFolderStructure(Guid guidDeviceObject)
        {
            return GetRtsVersionFromDevdesc(guidDeviceObject) >= RTS_VERSION_3580;
        }

        private bool IsPlcLogicFolderStructureActive()
        {
            Boolean result = false;

            // The settings query is sent only if directory infos for $PlcLogic$ come back
            // non-null.
            IDirInfo[] directoryInfos = GetDirectoryInfos(_onlineDevice.CreateDirFunctionService(), "$PlcLogic$");
            if (directoryInfos != null)
            {
                result = (this.ReadConfigString("SysFile", "PlcLogicPrefix") == "1");
            }

            return result;
        }

        private static IDirInfo[] GetDirectoryInfos(IDirectoryFunctionService dfs, string stRtsPath)
        {
            DateTime start = System.DateTime.Now;
            // Waits at most 10 seconds, polling the handle every 10 ms while DoEvents keeps the UI
            // responsive. Waiting also stops early if the clock goes backwards.
            TimeSpan maxTimeSpan = new TimeSpan(0, 0, 10);

            IAsyncResult iAsyncResult = dfs.BeginGetDirectoryInfos(null, null, stRtsPath, true);
            while (!iAsyncResult.AsyncWaitHandle.WaitOne(10, false))
            {
                System.Windows.Forms.Application.DoEvents();
                DateTime currentTime = System.DateTime.Now;
                if (currentTime < start || currentTime - start > maxTimeSpan) // cover system clock changes
                    break;
            }

            IDirInfo[] arrDirInfos = dfs.EndGetDirectoryInfo(iAsyncResult);

            return arrDirInfos;
        }

        private string ReadConfigString(string stComponent, string stItem)
        {
            // create service
            ITaggedServiceWriter writer = _onlineDevice.CreateService(CommandGroup.SETTINGS, SettingsCommand.SRV_GET_STRING_VALUE);

            // add main tag identifying "get config string" service
            IComplexNodeWriter complexWriter = writer.AddComplexTag(ComplexTag.TAG_GET_STRING_VALUE);

            // add string component query parameter tag
            IDataNodeWriter dataWriter = complexWriter.AddDataTag(DataTag.TAG_COMPONENT, ContentAlignment.Align42); // needed by CmpExtAppStorage
            // Component and key are written as ASCII, each followed by zero fill bytes up to the
            // tag's alignment.
            dataWriter.Write(stComponent, Encoding.ASCII);
            dataWriter.AlignWithFillByte(0);

            // add string component key parameter tag
            dataWriter = complexWriter.AddDataTag(DataTag.TAG_KEY, ContentAlignment.Align42); // needed by CmpExtAppStorage
            dataWriter.Write(stItem, Encoding.ASCII);
            dataWriter.AlignWithFillByte(0);

            // execute service 
            IServiceReader iReader = _onlineDevice.ExecuteService(writer);

            // check for correct header: (SETTINGSREPLAY, SRV_GET_STRING_VALUE)
            if ((CommandGroup.SETTINGSREPLAY == iReader.Header.CommandGroup) && (SettingsCommand.SRV_GET_STRING_VALUE == iReader.Header.Command))
            {
                // iterate over tags
                foreach (IServiceTagReader ioReply in iReader)
                {
                    // parse for complex replay tag
                    if (ComplexTag.TAG_GET_STRING_RESPONSE == ioReply.TagId)
                    {
                        // check for return code
                        ushort result = ioReply.ReadUShort();

                        // successful evaluation
                        if (result == ErrorCode.ERR_OK)
                        {
                            // Reply layout: a ushort result code, followed by the ASCII value
                            // string when the code equals ERR_OK.
                            return ioReply.ReadString(Encoding.ASCII);
                        }
                    }
                }
            }
            // An unexpected header, a missing response tag or a non-zero result code gives an
            // empty string, which IsPlcLogicFolderStructureActive treats as not active.
            return string.Empty;
        }

        internal string GetFolderName(string stAppName)
        {
            string stFolderName = string.Empty;

            // use new folder structure
            if (SupportsPlcLogicFolderStructure(_gdDevice) && IsPlcLogicFolderStructureActive())
            {
                // Example: for application "App" the result is "$PlcLogic$/App/".
                stFolderName = "$PlcLogic$/" + stAppName + "/";
            }

            return stFolderName;
        }
    }
}
