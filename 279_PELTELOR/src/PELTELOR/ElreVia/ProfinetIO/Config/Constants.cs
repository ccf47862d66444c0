namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>Numbers of the configuration that the EL6631 profile builds its submodule blocks with.</summary>
    internal static class Constants
    {
        /// <summary>The subslot of an IO device's interface submodule; its ports follow it (0x8001, ...).</summary>
        internal const ushort IOD_INTERFACE_SUBSLOT = 0x8000;
    }
}
