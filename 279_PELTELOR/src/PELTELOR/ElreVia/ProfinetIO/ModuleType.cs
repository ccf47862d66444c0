namespace PELTELOR.ElreVia.ProfinetIO
{
    /// <summary>
    /// The module types of the PROFINET connectors and device identifications (the numbers ConfigManager,
    /// DevicePNIOEditorFactory and the converter use): controller 80, device access point 81 (also the devices'
    /// identification type 0x51), module 82, controller as device 83, submodule 84, IO-Link master 160. A PROFINET 2
    /// head module and module are a device and a module.
    /// </summary>
    internal enum ModuleType
    {
        PnIo = 80,
        DAP = 81,
        Module = 82,
        Device = 83,
        SubModule = 84,
        IOLink = 160,
        PnIo2_HeadModule = DAP,
        PnIo2_Module = Module
    }
}
