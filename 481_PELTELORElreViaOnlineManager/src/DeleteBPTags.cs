/*
 * Breakpoint-deletion tags; BPData 26 skips the 19 to 25 range.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum DeleteBPTags : uint
    {
        BPInfo = 129,
        Application = 17,
        BPPosition = 18,
        BPData = 26
    }
}
