/*
 * Set-next-statement tags; Application 17 is shared with the other application tag enums.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum AppSetNextStatementTags : uint
    {
        Info = 129,
        Application = 17,
        Position = 18, 
        RegisterInfo = 19,
    }
}
