namespace _3S.ElreVia.ProfinetIO.Topology
{
    using _3S.ElreVia.ProfinetIO.OnlineServices;
}
