namespace Lanrovel.PlcDesigner.Utilities.Plugin
{
    internal class LanrovelUtilitiesDeviceTypeNumbers : Contracts.ILanrovelUtilitiesDeviceTypeNumbers
    {
        #region INTERFACE DEFINITIONS
        /// <summary>
        /// Device type number of a Soft PLC
        /// </summary>
        public int SoftPlcLogic
        {
            get
            {
                return 0x1000;
            }
        }

        /// <summary>
        /// Device type number of a Soft PLC with soft motion
        /// </summary>
        public int SoftPlcMotion
        {
            get
            {
                return 0x1006;
            }
        }

        /// <summary>
        /// Device type number of a simulation PLC
        /// </summary>
        public int SoftPlcSimulation
        {
            get
            {
                return 0x1001;
            }
        }

        /// <summary>
        /// Device type number of a soft motion node
        /// </summary>
        public int SoftMotionNode
        {
            get
            {
                return 0x403;
            }
        }

        /// <summary>
        /// Device type number of a soft motion axis group
        /// </summary>
        public int SoftMotionAxisGroup
        {
            get
            {
                return 0x8161;
            }
        }

        /// <summary>
        /// Device type number of a soft motion virtual drive msc
        /// </summary>
        public int SoftMotionVirtualDrivesMsc
        {
            get
            {
                return 0x8158;
            }
        }

        /// <summary>
        /// Device type number of a backplane IO-Container
        /// </summary>
        public int BackPlaneBusIoContainer
        {
            get
            {
                return 0x80E8;
            }
        }

        /// <summary>
        /// Device type number of all objects inside a backplane bus architecture
        /// </summary>
        public int BackPlaneIoModuleTypeId
        {
            // This value is the same as BackPlaneBusConnectorParentToIoContainer; a search by
            // either name finds the same objects.
            get
            {
                return 0x80E9;
            }
        }

        /// <summary>
        /// Device type number of a backplane bus connector parent to io container
        /// </summary>
        public int BackPlaneBusConnectorParentToIoContainer
        {
            get
            {
                return 0x80E9;
            }
        }

        /// <summary>
        /// Device type number of backplane bus connector io module
        /// </summary>
        public int BackPlaneBusConnectorIoModule
        {
            get
            {
                return 0x80F3;
            }
        }

        /// <summary>
        /// Device type number of EtherCAT master
        /// </summary>
        public int EtherCatMaster
        {
            // Used as both a connector module type and a device type. GetEtherCatConnector and
            // GetFieldBusMaster compare it against the ModuleType of connectors.
            get
            {
                return 0x40;
            }
        }

        /// <summary>
        /// Device type number of EtherCAT slave
        /// </summary>
        public int EtherCatSlave
        {
            // GetSlaveConnectorFromSlaveDevice and the EtherCAT node address count compare against
            // this value, so changing it changes which connectors and devices are treated as
            // slaves.
            get
            {
                return 0x41;
            }
        }

        /// <summary>
        /// Device type number of the device of a plugged EtherCAT module
        /// </summary>
        public int EtherCatDevice
        {
            get
            {
                return 0x42;
            }
        }

        /// <summary>
        /// Device type number of a EtherCAT connector module for plugging
        /// </summary>
        public int EtherCatModuleSlave
        {
            get
            {
                return 0x43;
            }
        }

        /// <summary>
        /// Device type number of a PCI card connector for plugging
        /// </summary>
        public int EtherCatDeviceModule
        {
            get
            {
                return 0x44;
            }
        }

        /// <summary>
        /// Device type number of a profi bus master
        /// </summary>
        public int ProfiBusMaster
        {
            get
            {
                return 0x20;
            }
        }

        /// <summary>
        /// Device type number of a Can master
        /// </summary>
        public int CanMaster
        {
            get
            {
                return 0xF;
            }
        }

        /// <summary>
        /// Device type number of a Can open manager
        /// </summary>
        public int CanOpenManager
        {
            get
            {
                return 0x10;
            }
        }

        /// <summary>
        /// Device type number of a Can local master
        /// </summary>
        public int CanLocalDevice
        {
            get
            {
                return 0x11;
            }
        }

        /// <summary>
        /// Device type number of a Can slave
        /// </summary>
        public int CanSlave
        {
            // GetSlaveConnectorFromSlaveDevice compares this value against the connector
            // ModuleType.
            get
            {
                return 0x12;
            }
        }

        /// <summary>
        /// Device type number of a Can device
        /// </summary>
        public int CanDeviceModule
        {
            get
            {
                return 0x13;
            }
        }

        /// <summary>
        /// Device type number of a PCI module
        /// </summary>
        public int Pci
        {
            get
            {
                return 0x100;
            }
        }

        /// <summary>
        /// Device type number of a PROFINET device
        /// </summary>
        public int ProfinetDevice
        {
            get
            {
                return 0x53;
            }
        }

        #endregion INTERFACE DEFINITIONS
    }
}
