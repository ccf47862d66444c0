/*
 * Declares two callback signatures that take a ProfinetOnlineService: a reader callback that
 * returns bool and a writer callback that returns nothing.
 */
namespace _3S.ElreVia.ProfinetIO.OnlineServices
{
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.ProfinetIO.OnlineServices;

    public delegate bool PNIOReaderCallback(IServiceTagReader reader, ProfinetOnlineService etcservice);
    public delegate void PNIOWriterCallback(IDataNodeWriter writer, ProfinetOnlineService etcservice);
}
