/*
 * Three int modes 0 to 2; default(EByteProgMode) is ModeAddr.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    internal enum EByteProgMode : int
    {
        ModeAddr = 0,
        ModeWrite = 1,
        ModeRead = 2,
    }
}
