/*
 * Exposes the adapter's services through the ILesBase contract by forwarding each property to the
 * shared LES_Adapter.Instance object. The class holds no state of its own.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Projects;
using _3S.ElreVia.ObjectManager;
using PELTELOR.ElreVia.UndoManager;

using Lanrovel.Services.Device;
using Lanrovel.Services.Parameter;
using Lanrovel.SystemFacade.Parameter;
using Lanrovel.Services.Packages;
using Lanrovel.Services.HelpManager;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin
{
	/// <summary>
	/// Internal, so code in other assemblies reaches these services only through the ILesBase
	/// interface.
	/// </summary>
	internal class InterfaceImplLesBase : ILesBase
	{
		public IParameterManager ParameterManager
		{
			get
			{
				// Nothing is cached. Every get reads Instance again, so a replaced manager on the
				// shared adapter shows up on the next access.
				return LESAdapter.LES_Adapter.Instance.ParameterManager;
			}
		}

		public IIndexParameterManager IndexParameterManager
		{
			get
			{
				return LESAdapter.LES_Adapter.Instance.IndexParameterManager;
			}
		}

		public IParameterCommunication ParameterCommunication
		{
			get
			{
				return LESAdapter.LES_Adapter.Instance.ParameterCommunication;
			}
		}

		public ILxdDescriptionManager LxdDescriptionManager
		{
			get
			{
				return LESAdapter.LES_Adapter.Instance.LxdDescriptionManager;
			}
		}

		public IDescriptionManager DescriptionManager
		{
			get
			{
				return LESAdapter.LES_Adapter.Instance.DescriptionManager;
			}
		}

		public IPackageManager PackageManager
		{
			get
			{
				return LESAdapter.LES_Adapter.Instance.PackageManager;
			}
		}

		public IApplicationManager ApplicationManager
		{
			get
			{
				return LESAdapter.LES_Adapter.Instance.ApplicationManager;
			}
		}

		public IHelpChmFiles HelpChmFiles
		{
			get
			{
				// Forwards the same way as the other getters, with no check for a null Instance or
				// value.
				return LESAdapter.LES_Adapter.Instance.HelpChmFiles;
			}

		}
	}
}
