using System.Text;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Model;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin
{
    /// <summary>
    /// This class is having methods to confirm the cam file modification to PLC
    /// </summary>
    internal class LanrovelMonitoringService
    {
        #region private constants

        /// <summary>
        /// Service command for confirming the cam files.
        /// </summary>
        private const ushort CommandSrvConfirmCamFiles = 27;

        /// <summary>
        /// Service command that confirms one named cam file. It is used by the overload that takes
        /// a file name, while command 27 sends only the boot project flag.
        /// </summary>
        private const ushort CommandSrvConfirmCamFilesWithFilename = 29;

        /// <summary>
        /// Tag code (in client message) containing Cam file name or Master Position variable value.
        /// </summary>
        private const ushort TagCamFileName = 21;

        /// <summary>
        /// Tag code (in client message) containing information required for Cam file changes confirmation.
        /// </summary>
        private const ushort TagBootProject = 12;
        #endregion

        /// <summary>
        ///  This method used send service for confirming for new cams into controller
        /// </summary>
        /// <param name="onlineDevice">IOnlineDevice</param>
        /// <param name="camFileName">string. camFileName</param>
        /// <returns>true if service execution succeeded, otherwise false</returns>
        public static bool ConfirmNewCamFiles(IOnlineDevice onlineDevice, string camFileName)
        {
            // A missing or disconnected device reports failure without trying to send anything.
            if (onlineDevice == null || !onlineDevice.IsConnected)
            {
                return false;
            }

            // Only devices that support IOnlineDevice10 expose a device GUID, so the
            // lost-communication check is skipped for all other devices.
            IOnlineDevice10 od = onlineDevice as IOnlineDevice10;
            if (od != null)
            {
                if (APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(od.DeviceObjectGuid))
                {
                    return false;
                }
            }

            ITaggedServiceWriter rw = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, CommandSrvConfirmCamFilesWithFilename);
            IDataNodeWriter fileNameDataNodeWriter = rw.AddDataTag(TagCamFileName, ContentAlignment.Align40);

            // The name is written as a uint length prefix followed by UTF-8 bytes. The prefix
            // counts UTF-16 characters, not bytes, so the two lengths differ for non-ASCII names.
            // For example, "ab.cam" gives a length of 6.
            fileNameDataNodeWriter.Write((uint)camFileName.Length);
            fileNameDataNodeWriter.Write(camFileName, Encoding.UTF8);
            // Pads the tag up to the alignment requested when it was added. A null camFileName
            // throws at the Length access above.
            fileNameDataNodeWriter.AlignWithFillByte(0);
            return !APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, rw));
        }

        /// <summary>
        ///  This method used send service for confirming for new cams into controller
        /// </summary>
        /// <param name="onlineDevice">IOnlineDevice</param>
        /// <param name="bootProject">bool. bootProject</param>
        /// <returns>true if service execution succeeded, otherwise false</returns>
        public static bool ConfirmNewCamFiles(IOnlineDevice onlineDevice, bool bootProject)
        {
            if (onlineDevice == null || !onlineDevice.IsConnected)
            {
                return false;
            }

            IOnlineDevice10 od = onlineDevice as IOnlineDevice10;
            if (od != null)
            {
                if (APEnvironment.LanrovelEssential.LanrovelMonitoringService.MonitoringCommunicationLost.IsCommunicationLost(od.DeviceObjectGuid))
                {
                    return false;
                }
            }

            ITaggedServiceWriter rw = onlineDevice.CreateService(APEnvironment.LanrovelEssential.LanrovelMonitoringService.CommandGroupLanrovelMonitor, CommandSrvConfirmCamFiles);
            IDataNodeWriter bootProjectDataNode = rw.AddDataTag(TagBootProject, ContentAlignment.Align40);
            // The flag is sent as an integer, 1 for boot project and 0 otherwise.
            bootProjectDataNode.Write(bootProject ? 1 : 0);
            return !APEnvironment.LanrovelEssential.LanrovelMonitoringService.IsServiceFailed(APEnvironment.LanrovelEssential.LanrovelMonitoringService.ExecuteWriter(onlineDevice, rw));
        }
    }
}
