namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>The state of a module in the device's module difference block (PROFINET ModuleState).</summary>
    internal enum DAP_Module_State : ushort
    {
        NoModule = 0,
        WrongModule = 1,
        ProperModule = 2,
        Substitute = 3
    }
}
