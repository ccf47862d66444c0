using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TaskConfig;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Properties;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Text;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore
{
    /// <summary>
    /// Handles data transfer to and from the device
    /// </summary>
    internal class MultiCoreDataTransfer
    {
        /// <summary>
        /// 50 name bytes plus one trailing zero byte per entry.
        /// </summary>
        private const int SyncTaskNameLength = 51;
        /// <summary>
        /// Tag identifying the multicore settings block in the download data.
        /// </summary>
        private const int TagMulticoreSettings = 0x10280040;


        /// <summary>
        /// Writes the multicore settings of the application to the PLC.
        /// </summary>
        /// <param name="nodeWriter">Complex Node to write.</param>
        /// <param name="appGuid">Guid of the application.</param>
        internal static void WriteMulticoreSettingsToPlc(IComplexNodeWriter nodeWriter, Guid appGuid)
        {
            byte[] multicoreSettings = GetMulticoreSettingsToWrite(appGuid);

            // Write the multicore settings
            IDataNodeWriter dataNodeWriter = nodeWriter.AddDataTag(TagMulticoreSettings, ContentAlignment.Align40);
            dataNodeWriter.Write(multicoreSettings);

            // Align end to multiple of 4
            dataNodeWriter.AlignWithFillByte((byte)(4 - (multicoreSettings.Length & 3) & 3));
        }

        internal static byte[] GetMulticoreSettingsToWrite(Guid applicationGuid)
        {
            List<char[]> synctasks = new List<char[]>();
            HashSet<string> seenTaskNames = new HashSet<string>(StringComparer.Ordinal);

            IApplicationObject appO = (IApplicationObject)APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, applicationGuid).Object;
            if (appO == null)
            {
                return Array.Empty<byte>();
            }

            PELTELOR.ElreVia.DeviceObject.IConnector5 etherCatConnector = APEnvironment.LanrovelUtilities.DeviceObjects.GetEtherCatConnector(applicationGuid);
            if (etherCatConnector == null)
            {
                return Array.Empty<byte>();
            }
            // Empty output is returned when there is no application, no EtherCAT connector, or a
            // bus cycle task without the motion property; the controller then gets an empty block.
            ITaskObject2 busCycleTask = APEnvironment.LanrovelUtilities.Tasks.GetBusCycleTask((PELTELOR.ElreVia.DeviceObject.IConnector9)etherCatConnector);
            // Get bus cycle task and check if it is a motion task
            if (busCycleTask == null || !MultiCoreTaskUtilities.HasMotionProperty(busCycleTask))
            {
                return Array.Empty<byte>();
            }

            // At the beginning of the list is the bus cycle task
            if (MultiCoreTaskUtilities.IsSyncTask(busCycleTask))
            {
                // The bus cycle task goes first; the set keeps it from being written again when it
                // appears in the sync task list.
                if (seenTaskNames.Add(busCycleTask.Name))
                {
                    synctasks.Add(CreateFixedLengthCharArray(busCycleTask.Name));
                }
            }
            else
            {
                return Array.Empty<byte>(); // Should no reached here
            }

            foreach (ITaskObject syncTask in MultiCoreTaskUtilities.GetMultiCoreTasks(appO, true))
            {
                // Names already written are skipped, so each task name appears only once in the
                // block.
                if (seenTaskNames.Add(syncTask.Name))
                {
                    synctasks.Add(CreateFixedLengthCharArray(syncTask.Name));
                }
            }
            return byteArrayBuilder(synctasks);
        }

        private static char[] CreateFixedLengthCharArray(string name)
        {
            char[] chars = (name ?? string.Empty).ToCharArray();
            // Truncates longer names or pads shorter ones with NUL to exactly 51 characters.
            Array.Resize(ref chars, SyncTaskNameLength);
            return chars;
        }


        /// <summary>
        /// Converts the list of sync task names to a byte array with header.
        /// </summary>
        /// <param name="syncTaskList">List of fixed-length sync task names.</param>
        /// <returns>Converted byte array.</returns>
        internal static byte[] byteArrayBuilder(List<char[]> syncTaskList)
        {
            uint headerVersion1 = 1;
            uint syncTaskListElementCount = (uint)(syncTaskList?.Count ?? 0);

            // Could be dynamic length if necessary. Currently, too many constraints on other algorithms to make this dynamic.
            int syncTaskNameLength = SyncTaskNameLength;
            // Header is version and count as two 32-bit values. For example 2 tasks give 8 + 2 *
            // 51 = 110 bytes.
            int totalSize = 8 + (int)syncTaskListElementCount * syncTaskNameLength;

            byte[] buffer = new byte[totalSize];
            int offset = 0;

            void WriteUInt32LE(uint value)
            {
                buffer[offset++] = (byte)(value);
                buffer[offset++] = (byte)(value >> 8);
                buffer[offset++] = (byte)(value >> 16);
                buffer[offset++] = (byte)(value >> 24);
            }

            if (syncTaskListElementCount == 0u)
            {
                // An empty list produces no header at all, not a header with count zero.
                return Array.Empty<byte>();
            }

            WriteUInt32LE(headerVersion1); // Header version
            WriteUInt32LE(syncTaskListElementCount); // Element count

            // ASCII encoding; non-ASCII code points become '?' when encoded.
            Encoding asciiEncoding = Encoding.ASCII;

            foreach (char[] chArray in syncTaskList)
            {
                // Encode up to exactly 50 ASCII bytes, then left an extra 51st byte at 0 (leave buffer unchanged).
                char[] name = chArray ?? Array.Empty<char>();

                // Encode the fixed number of bytes.
                byte[] encoded = asciiEncoding.GetBytes(name);

                // Copy
                int copyBytes = Math.Min(50, encoded.Length);
                // At most 50 bytes are copied, so the 51st byte of every entry stays zero from the
                // array allocation and terminates the name.
                Array.Copy(encoded, 0, buffer, offset, copyBytes);
                // Each entry occupies a fixed 51-byte slot however short the name is.
                offset += syncTaskNameLength;
            }

            return buffer;
        }
    }
}
