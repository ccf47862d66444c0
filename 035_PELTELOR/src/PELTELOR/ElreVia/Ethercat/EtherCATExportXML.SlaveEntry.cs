/*
 * Builds one slave record per call and appends it to the shared slave list. Running input and
 * output bit offsets carry over from call to call, so each slave's mapped bits start where the
 * previous slave's ended, and the order of calls sets where each slave's bits start. Vendor,
 * product and revision come from child-connector host parameters through ReadUInt, which accepts
 * decimal or 16#-prefixed hexadecimal text.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
    public partial class EtherCATExportXML
    {
        /// <summary>
        /// Adds one slave of the master's line to the slave list in line order (written from its caller,
        /// GetAllSlaveSettings): its position, physical address, identity (vendor, product, revision) and port,
        /// and its mapped inputs and outputs placed after those of the slaves before it.
        /// </summary>
        internal void GetSlaveSettings(IDeviceObject device, int nIndex, int iPosition, int iPortNumber, int iPhysicalAddress)
        {
            var slave = new EthercatSlaveData
            {
                nIndex = nIndex,
                objectGuid = device.MetaObject.ObjectGuid,
                stName = device.MetaObject.Name,
                iAutoIncAddr = -iPosition,
                iPhysAddr = iPhysicalAddress,
                bUseLrdLrw = _bMasterUseLRW
            };
            // A negative port number means no port is recorded.
            if (iPortNumber >= 0)
            {
                slave.liPorts.Add(iPortNumber);
            }

            // Work on copies of the shared offsets so this slave's sizes can be taken as
            // differences afterwards.
            int iInputBitSize = _iInputOffset;
            int iOutputBitSize = _iOutputOffset;
            foreach (IConnector connector in device.Connectors)
            {
                if (connector.ConnectorRole != ConnectorRole.Child)
                {
                    continue;
                }
                // A later child connector overrides an earlier one, while a missing or empty
                // parameter keeps the value read so far.
                slave.uiVendorID = ReadUInt(connector, ETCConstants.ETC_VENDORIDSLAVE, slave.uiVendorID);
                slave.uiProductCode = ReadUInt(connector, ETCConstants.ETC_PRODUCTCODESLAVE, slave.uiProductCode);
                slave.uiRevisionNo = ReadUInt(connector, ETCConstants.ETC_REVNUMBEROFSLAVE, slave.uiRevisionNo);
                CollectIoChannels(connector, slave, _bMasterUseLRW, ref iInputBitSize, ref iOutputBitSize);
            }
            // For example, an input offset of 16 before and 48 after gives 32 bits, and the next
            // slave starts at 48.
            slave.iInputBitSize = iInputBitSize - _iInputOffset;
            slave.iOutputBitSize = iOutputBitSize - _iOutputOffset;
            _iInputOffset = iInputBitSize;
            _iOutputOffset = iOutputBitSize;
            _arrSlaveData.Add(slave);
        }

        private static uint ReadUInt(IConnector connector, long lParameterId, uint uiDefault)
        {
            IParameter parameter = connector.HostParameterSet.Contains(lParameterId) ? connector.HostParameterSet.GetParameter(lParameterId) : null;
            if (parameter == null || string.IsNullOrEmpty(parameter.Value))
            {
                return uiDefault;
            }
            // Underscores are dropped as digit separators, so "16#00_1F" parses as hex 1F, which
            // is 31.
            string stValue = parameter.Value.Replace("16#", string.Empty).Replace("_", string.Empty);
            return parameter.Value.StartsWith("16#", StringComparison.Ordinal)
                ? Convert.ToUInt32(stValue, 16)
                : uint.TryParse(stValue, out uint uiValue) ? uiValue : uiDefault;
        }
    }
}
