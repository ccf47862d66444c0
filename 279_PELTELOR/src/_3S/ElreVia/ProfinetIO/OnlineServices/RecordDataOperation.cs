/*
 * Six operation kinds with implicit values 0 to 5, so reordering the members changes their
 * numbers.
 */
namespace _3S.ElreVia.ProfinetIO.OnlineServices
{
    using _3S.ElreVia.ProfinetIO.Online;
    using _3S.ElreVia.ProfinetIO.PNStructures;

    internal enum RecordDataOperation
    {
        Connect,
        Release,
        Read,
        Write,
        Control,
        Read_Implicit
    }
}
