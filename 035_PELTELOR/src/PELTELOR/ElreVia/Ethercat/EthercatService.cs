// The EtherCAT editor's shared service (declared by no part, written from its callers), injected into
// APEnvironment as a shared single instance: the online calls of the editor pages (CoE SDO read and write,
// memory read, operating mode, alias address, FoE and EEPROM transfer) sent to a slave through the online
// device of the PLC that runs its master, as ETC services (ETCServices).
using System;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>Reports how far a transfer has come, in percent.</summary>
    public delegate void EtherCATProgressCallback(uint uiPercentage);

    [TypeGuid("{5C0E3B1A-7D52-4E8B-9A35-E1A0C4F03950}")]
    public class EthercatService
    {
        /// <summary>
        /// Upper bound, 30 seconds, on how long Execute waits for the answer to any one service.
        /// </summary>
        private const int TIMEOUT_MS = 30000;

        public bool CoE_SdoRead(IDeviceObject device, ushort usIndex, byte bySubIndex, out byte[] abyData, out uint uiErrorCode)
        {
            // A null online device makes Execute look one up by walking up from the slave's
            // object.
            return CoESdoRead(null, device, usIndex, bySubIndex, out abyData, out uiErrorCode);
        }

        public bool CoESdoRead(IOnlineDevice onlineDevice, IDeviceObject device, ushort usIndex, byte bySubIndex, out byte[] abyData, out uint uiErrorCode)
        {
            var request = new ETCCoERequestResponse { bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOREAD, uiIndex = usIndex, bySubIndex = bySubIndex };
            // The answer is read back from the same request object, so success needs both a
            // delivered answer and a command changed to the read response.
            bool bOk = Execute(onlineDevice, device.MetaObject, GetSlaveAddress(device), ETCOnlineServiceType.CoE, request, out string _)
                && request.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOREADRESPONSE;
            abyData = bOk ? request.byData : null;
            // Zero on success; otherwise the SDO abort code, or uint.MaxValue when no abort answer
            // with four data bytes came.
            uiErrorCode = bOk ? 0u : AbortCode(request);
            return bOk;
        }

        public bool CoESdoWrite(IOnlineDevice onlineDevice, IDeviceObject device, ushort usIndex, byte bySubIndex, byte[] abyData, out uint uiErrorCode)
        {
            // The packet size is capped at 255: a 300-byte write gives complete size 300 and
            // packet size 255.
            var request = new ETCCoERequestResponse
            {
                bySDOCommand = ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITE, uiIndex = usIndex, bySubIndex = bySubIndex,
                uiCompleteDataSize = (ushort)abyData.Length, byPacketSize = (byte)Math.Min(abyData.Length, byte.MaxValue), byData = abyData
            };
            bool bOk = Execute(onlineDevice, device.MetaObject, GetSlaveAddress(device), ETCOnlineServiceType.CoE, request, out string _)
                && request.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOWRITERESPONSE;
            uiErrorCode = bOk ? 0u : AbortCode(request);
            return bOk;
        }

        /// <summary>Reads usLength bytes of the register memory of the slave at usAddress.</summary>
        public bool ReadMemory(IOnlineDevice onlineDevice, Guid masterGuid, ushort usAddress, bool bPhysicalAddress, bool bBroadcast, ushort usOffset, ushort usLength, out ushort usBytesRead, out byte[] abyData)
        {
            // A guid not found in the primary project gives a null object; Execute can then work
            // only if an online device was passed in.
            IMetaObject master = FindMetaObject(masterGuid);
            return ReadMemory(onlineDevice, master, usAddress, usOffset, usLength, out usBytesRead, out abyData);
        }

        public bool ReadMemory(IOnlineDevice onlineDevice, IDeviceObject slave, bool bPhysicalAddress, bool bBroadcast, ushort usOffset, ushort usLength, out ushort usBytesRead, out byte[] abyData)
        {
            // Uses the slave's configured physical address from its connectors.
            return ReadMemory(onlineDevice, slave.MetaObject, GetSlaveAddress(slave), usOffset, usLength, out usBytesRead, out abyData);
        }

        public void SetOpMode(IOnlineDevice onlineDevice, IDeviceObject slave, EtcOpModes opMode)
        {
            // Unlike the other calls, a failure here throws, carrying Execute's message.
            if (!Execute(onlineDevice, slave.MetaObject, GetSlaveAddress(slave), ETCOnlineServiceType.Mailbox, new ETCopModeCommand(opMode), out string stError))
            {
                throw new InvalidOperationException(stError);
            }
        }

        public bool SendAliasAddressService(IOnlineDevice onlineDevice, Guid masterGuid, Guid slaveGuid, ushort usSlaveAddress, bool bAutoIncrementAddress, ushort usAliasAddress)
        {
            // The slave's object is preferred for finding the online device, and the master's is
            // used when the slave guid is unknown. The address is the one passed in, not the
            // configured one.
            return Execute(onlineDevice, FindMetaObject(slaveGuid) ?? FindMetaObject(masterGuid), usSlaveAddress, ETCOnlineServiceType.Mailbox,
                new ETCAliasAddressCommand(usAliasAddress, bAutoIncrementAddress), out string _);
        }

        public bool FoEDownload(IOnlineDevice onlineDevice, IDeviceObject slave, uint uiPassword, string stFoeFileName, byte[] abyData, out string stError, EtherCATProgressCallback progress)
        {
            // The download variants set the data and its length; the upload variants leave byData
            // unset and take it from the request once the answer is in.
            var request = new ETCUpDownload { uiPassword = uiPassword, stFoeFileName = stFoeFileName, byData = abyData, uiCompleteDataSize = (uint)abyData.Length };
            return Transfer(onlineDevice, slave, request, out stError, progress);
        }

        public bool FoEUpload(IOnlineDevice onlineDevice, IDeviceObject slave, uint uiPassword, string stFoeFileName, out byte[] abyData, out string stError, EtherCATProgressCallback progress)
        {
            var request = new ETCUpDownload { uiPassword = uiPassword, stFoeFileName = stFoeFileName };
            bool bOk = Transfer(onlineDevice, slave, request, out stError, progress);
            abyData = bOk ? request.byData : null;
            return bOk;
        }

        public bool EEpromDownload(IOnlineDevice onlineDevice, IDeviceObject slave, byte[] abyData, out string stError, EtherCATProgressCallback progress)
        {
            var request = new ETCUpDownload { byData = abyData, uiCompleteDataSize = (uint)abyData.Length };
            return Transfer(onlineDevice, slave, request, out stError, progress);
        }

        public bool EEpromUpload(IOnlineDevice onlineDevice, IDeviceObject slave, uint uiSize, out byte[] abyData, out string stError, EtherCATProgressCallback progress)
        {
            // An EEPROM upload only states how many bytes it expects.
            var request = new ETCUpDownload { uiCompleteDataSize = uiSize };
            bool bOk = Transfer(onlineDevice, slave, request, out stError, progress);
            abyData = bOk ? request.byData : null;
            return bOk;
        }

        private bool ReadMemory(IOnlineDevice onlineDevice, IMetaObject slave, ushort usAddress, ushort usOffset, ushort usLength, out ushort usBytesRead, out byte[] abyData)
        {
            // A read-only mailbox request. The offset travels as its two bytes in BitConverter's
            // machine byte order, and uiPacketSize asks for usLength bytes.
            var request = new ETCMailboxRequestResponse { xReadOnlyMailbox = true, uiPacketSize = usLength, abyData = BitConverter.GetBytes(usOffset) };
            bool bOk = Execute(onlineDevice, slave, usAddress, ETCOnlineServiceType.Mailbox, request, out string _);
            abyData = bOk ? request.abyData : null;
            // After the answer, uiPacketSize and abyData hold the bytes actually returned.
            usBytesRead = bOk ? request.uiPacketSize : (ushort)0;
            return bOk;
        }

        private bool Transfer(IOnlineDevice onlineDevice, IDeviceObject slave, ETCUpDownload request, out string stError, EtherCATProgressCallback progress)
        {
            // Success needs a delivered answer that is not an ErrorResponse; only then does
            // progress get its final 100 percent.
            bool bOk = Execute(onlineDevice, slave.MetaObject, GetSlaveAddress(slave), ETCOnlineServiceType.Mailbox, request, out stError)
                && request.byResponse != ETCUpDownload.Response.ErrorResponse;
            if (bOk)
            {
                progress?.Invoke(100);
            }
            else if (string.IsNullOrEmpty(stError))
            {
                // Execute leaves stError empty when the answer came but was an ErrorResponse, so
                // the request's own error text explains the failure.
                stError = request.stErrorText;
            }
            return bOk;
        }

        /// <summary>
        /// Sends one ETC service to the slave through the online device of its PLC and waits for the answer. Gives
        /// false, with the reason in stError, when no online device can be had or no answer comes in time.
        /// </summary>
        private static bool Execute(IOnlineDevice onlineDevice, IMetaObject slave, ushort usSlaveAddress, ETCOnlineServiceType serviceType, object request, out string stError)
        {
            stError = string.Empty;
            // A passed-in online device wins over the lookup; with no meta object the slave guid
            // is empty and only the address identifies the slave.
            var services = new ETCServices { SlaveAddress = usSlaveAddress, SlaveGuid = slave != null ? slave.ObjectGuid : Guid.Empty, OnlineDevice = onlineDevice ?? FindOnlineDevice(slave) };
            if (services.OnlineDevice == null)
            {
                stError = "No online device: log in to the PLC that runs the EtherCAT master first.";
                return false;
            }
            // Not disposed: an answer that comes after the wait ended still sets it.
            var done = new ManualResetEvent(false);
            try
            {
                // The completion callback only signals the event, so the calling thread blocks in
                // WaitOne for up to TIMEOUT_MS.
                if (!services.SendETCService(serviceType, request, ETCServices.WriteRequest, ETCServices.ReadAnswer, ar => done.Set()))
                {
                    stError = "The service could not be sent.";
                    return false;
                }
                if (!done.WaitOne(TIMEOUT_MS))
                {
                    stError = "The device did not answer in time.";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                stError = ex.Message;
                return false;
            }
            finally
            {
                // Runs on every path once an online device was found, including send failure,
                // timeout and exceptions; the earlier return for a missing online device never
                // reaches it.
                services.CloseService();
            }
        }

        /// <summary>The online device of the first object above the slave that has one (the PLC running the master).</summary>
        private static IOnlineDevice FindOnlineDevice(IMetaObject meta)
        {
            // Walks from the slave upward, for example slave, then master, then PLC, and stops at
            // the first object that has an online device. It also stops when an object has no
            // parent guid or its parent no longer exists in its project.
            while (meta != null)
            {
                IOnlineDevice device = APEnvironment.OnlineMgr.GetOnlineDevice(meta.ObjectGuid);
                if (device != null)
                {
                    return device;
                }
                meta = meta.ParentObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(meta.ProjectHandle, meta.ParentObjectGuid)
                    ? APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid) : null;
            }
            return null;
        }

        private static IMetaObject FindMetaObject(Guid objectGuid)
        {
            // Looks only in the primary project.
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            return APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid) ? APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid) : null;
        }

        /// <summary>The configured physical address of the slave (its first connector's address parameter).</summary>
        private static ushort GetSlaveAddress(IDeviceObject device)
        {
            // Connectors are tried in order, and the first address value that parses as a ushort
            // wins. A missing value, a non-numeric value or an out-of-range value such as 70000
            // moves on, and 0 comes back when none parses.
            foreach (IConnector connector in device.Connectors)
            {
                IParameter address = connector.HostParameterSet.GetParameter(ETCConstants.ETC_PHYSADRPARAADR);
                if (address != null && ushort.TryParse(address.Value, out ushort usAddress))
                {
                    return usAddress;
                }
            }
            return 0;
        }

        private static uint AbortCode(ETCCoERequestResponse answer)
        {
            // The abort code is the first four answer bytes in BitConverter order. uint.MaxValue
            // stands for any other failure, such as a timeout or an answer with a different
            // command.
            return answer.bySDOCommand == ETCCoERequestResponse.ETCCoESDOCommands.SDOERROR && answer.byData != null && answer.byData.Length >= 4
                ? BitConverter.ToUInt32(answer.byData, 0) : uint.MaxValue;
        }
    }
}
