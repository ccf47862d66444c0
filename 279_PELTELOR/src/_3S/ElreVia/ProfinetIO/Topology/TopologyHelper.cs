namespace _3S.ElreVia.ProfinetIO.Topology
{
    using System.Xml.Serialization;

    using _3S.ElreVia.Core.Control;
    using _3S.ElreVia.Core.Object;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.LibraryManagement;
    using _3S.ElreVia.ProfinetIO.ImportDevice;
    using _3S.ElreVia.ProfinetIO.Online;
    using _3S.ElreVia.ProfinetIO.OnlineServices;
}
