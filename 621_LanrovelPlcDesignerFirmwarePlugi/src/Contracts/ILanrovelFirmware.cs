// The firmware plug-in's contract (namespace Lanrovel.PlcDesigner.Firmware.Contracts, declared by no part): the
// system interface under which the host hands out the plug-in (Plugin registers itself for it).
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.Firmware.Contracts
{
    public interface ILanrovelFirmware
    {
        IEditorPage GetFirmwareSelectionCtrl(IConnectorEditor editor);

        IEditorPage GetFirmwareParSetSelectionCtrl(IConnectorEditor editor);

        IConnector GetConnectorAndParameter(IConnectorEditor editor, long parId, out IParameter parameter);

        long ParIdModeParSetSelection { get; }
    }
}
