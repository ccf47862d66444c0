namespace _3S.ElreVia.ProfinetIO.ImportDevice
{
	using System.Xml.Serialization;
	using System.Resources;
	using System.CodeDom.Compiler;

	using _3S.ElreVia;
	using _3S.ElreVia.Core.Control;
	using _3S.ElreVia.Core;
	
	using _3S.ElreVia.DeviceObject;
	
	using _3S.ElreVia.Core.Online;

    using _3S.ElreVia.LibraryManagement;

    using _3S.ElreVia.EtherCATModularDevice;
	using _3S.ElreVia.BasicEtherCATController;
    using _3S.ElreVia.BasicEtherCATController.Controls;
	using _3S.ElreVia.TargetSettingsInterfaces.TCE;

    using _3S.ElreVia.ProfinetIO.OnlineServices;
    using _3S.ElreVia.ProfinetIO.Scan;
    using _3S.ElreVia.ProfinetIO.Tci.Prim;
    using _3S.ElreVia.ProfinetIO.Tci.Pid;
    using AddDeviceHelper = _3S.ElreVia.ProfinetIO.Topology.AddDeviceHelper;
}
