namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;

    /// <summary>
    /// Subcommands of the Monitoring2 command group.
    /// </summary>
    internal enum Monitoring2Commands : ushort
    {
        Read = 1,
        Write = 2,
        Force = 3,
    };

    /// <summary>
    /// Monitoring2 tags. Outer and inner scopes overlap, so the ReadExpList* values from 1 to 5 are
    /// valid only inside a read expression container.
    /// </summary>
    internal enum Monitoring2Tags : uint
    {
        // Read Service v2: used starting with V3.5 SP14
        AppHeader       = 0x1,
        ReadExpList     = 0x2,
        WFExpList       = 0x3, // Write & Force

        // Tags in the reply of the Read service.
        // Same tags as in the v1 implementation
        ReadValueList   = 0x40, // 0x40
        ReadError       = 0x41, // 0x41

        // Read Service v1: used in V3.5 SP13
        ReadExpList2    = 0x80 + ReadExpList,
        ReadExpInfo     = 0x80 + ReadExpList2,

        ReadExpListVarId        = 0x1,
        ReadExpListDataSize     = 0x2,
        ReadExpListTypeClass    = 0x3,
        ReadExpListByteCodeSize = 0x4,
        ReadExpListByteCode     = 0x5,
    };
}
