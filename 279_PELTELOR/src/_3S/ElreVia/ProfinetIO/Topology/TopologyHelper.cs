namespace _3S.ElreVia.ProfinetIO.Topology
{
    using System.Xml.Serialization;

    using PELTELOR.ElreVia.Core.Control;
    using PELTELOR.ElreVia.Core.Object;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.LibraryManagement;
    using _3S.ElreVia.ProfinetIO.ImportDevice;
    using _3S.ElreVia.ProfinetIO.Online;
    using _3S.ElreVia.ProfinetIO.OnlineServices;
}
