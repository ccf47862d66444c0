namespace PELTELOR.ElreVia.ProfinetIO.Parameters
{
    // The host parameters of a device connector that the converter creates and the configuration reads, each with
    // its parameter ID and the type the converter gives it (Types.cs). The IDs lie below the ones of ParamIDFactory
    // (port name length 0x210, DAP info 0x400, ...) and the submodule IDs (from 0x10000 on).

    /// <summary>The device's settings struct: communication settings and identification (SlaveData).</summary>
    internal static class SlaveParameters
    {
        internal const int Id = 1;
        internal static readonly string Type = Types.TSlaveParameter;
    }

    /// <summary>The module struct of a device or module connector: ident number, slot, its virtual submodules.</summary>
    internal static class ModuleParameters
    {
        internal const int Id = 8;
        internal static readonly string Type = Types.TModuleParameter;
    }

    /// <summary>The device's general status diagnosis.</summary>
    internal static class SlaveDiagParameter
    {
        internal const int Id = 6;
        internal static readonly string Type = Types.TSlaveDiag;
    }

    /// <summary>The acknowledge of the general status diagnosis (a BOOL).</summary>
    internal static class SlaveDiagAckParameter
    {
        internal const int Id = 7;
    }
}
