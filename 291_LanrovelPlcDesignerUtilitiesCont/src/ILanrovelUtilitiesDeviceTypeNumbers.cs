/*
 * Read-only numeric type identifiers for soft PLC, soft motion, backplane bus, EtherCAT, PROFIBUS,
 * CAN, PCI and PROFINET devices and connectors, reached through
 * ILanrovelUtilities.DeviceTypeNumbers. Callers pass these numbers as the moduleType or deviceType
 * arguments of FindConnector and FindDevices, so each number must match the type the device tree
 * reports.
 */
namespace Lanrovel.PlcDesigner.Utilities.Contracts
{
  public interface ILanrovelUtilitiesDeviceTypeNumbers
  {
    int SoftPlcLogic { get; }

    int SoftPlcMotion { get; }

    int SoftPlcSimulation { get; }

    int SoftMotionNode { get; }

    int SoftMotionAxisGroup { get; }

    int SoftMotionVirtualDrivesMsc { get; }

    int BackPlaneBusIoContainer { get; }

    int BackPlaneIoModuleTypeId { get; }

    int BackPlaneBusConnectorParentToIoContainer { get; }

    int BackPlaneBusConnectorIoModule { get; }

    int EtherCatMaster { get; }

    int EtherCatSlave { get; }

    int EtherCatDevice { get; }

    int EtherCatModuleSlave { get; }

    int EtherCatDeviceModule { get; }

    int ProfiBusMaster { get; }

    int CanMaster { get; }

    int CanOpenManager { get; }

    int CanSlave { get; }

    int CanDeviceModule { get; }

    int CanLocalDevice { get; }

    int Pci { get; }

    int ProfinetDevice { get; }
  }
}
