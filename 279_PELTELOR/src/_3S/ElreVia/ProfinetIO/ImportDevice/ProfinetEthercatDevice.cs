namespace _3S.ElreVia.ProfinetIO.ImportDevice
{
	using System.Xml.Serialization;
	using System.Resources;
	using System.CodeDom.Compiler;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core.Control;
	using PELTELOR.ElreVia.Core;
	
	using PELTELOR.ElreVia.DeviceObject;
	
	using PELTELOR.ElreVia.Core.Online;

    using PELTELOR.ElreVia.LibraryManagement;

    using PELTELOR.ElreVia.EtherCATModularDevice;
	using PELTELOR.ElreVia.BasicEtherCATController;
    using PELTELOR.ElreVia.BasicEtherCATController.Controls;
	using PELTELOR.ElreVia.TargetSettingsInterfaces.TCE;

    using _3S.ElreVia.ProfinetIO.OnlineServices;
    using _3S.ElreVia.ProfinetIO.Scan;
    using _3S.ElreVia.ProfinetIO.Tci.Prim;
    using _3S.ElreVia.ProfinetIO.Tci.Pid;
}
