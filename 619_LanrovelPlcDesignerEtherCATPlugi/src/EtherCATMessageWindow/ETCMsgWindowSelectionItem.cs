/*
 * Pairs an online device stub with a network master stub and a log component id, and shows the
 * pair as "device.master" text through ToString.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATMessageWindow
{
    public class ETCMsgWindowSelectionItem
    {
        private IMetaObjectStub mosNetworkMaster;
        private IMetaObjectStub mosOnlineDevice;
        private string text;
        private uint logCmpId;

        public ETCMsgWindowSelectionItem(IMetaObjectStub mosOnlineDevice, IMetaObjectStub mosNetworkMaster, uint logCmpId)
        {
            this.mosNetworkMaster = mosNetworkMaster;
            this.mosOnlineDevice = mosOnlineDevice;
            this.logCmpId = logCmpId;
            // Both stubs must be non-null here, because their names are read at construction; for
            // example, device "PLC" and master "Master" give "PLC.Master".
            this.text = string.Format("{0}.{1}", mosOnlineDevice.Name, mosNetworkMaster.Name);
        }
        public IMetaObjectStub NetworkMaster
        {
            get
            {
                return mosNetworkMaster;
            }
        }

        public IMetaObjectStub OnlineDevice
        {
            get
            {
                return mosOnlineDevice;
            }
        }

        public uint LogCmpId
        {
            get
            {
                return logCmpId;
            }
        }

        /// <summary>
        /// Changes only the shown text; the stubs and the id keep their original values.
        /// </summary>
        public void NewDisplayText(string deviceName, string masterName)
        {
            text = string.Format("{0}.{1}", deviceName, masterName);
        }
        public override string ToString()
        {
            return text;
        }
    }
}
