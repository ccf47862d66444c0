using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.ComponentDirectory.Plugin
{
	// The other half of the plug-in: Init attaches the handlers that the first half holds.
	internal partial class PlugIn
	{
		/// <summary>
		/// Attaches the handlers once; without the utilities plug-in, which they all read, none is.
		/// </summary>
		private void Init()
		{
			if (this.isInitialized)
				return;
			this.isInitialized = true;

			if (!Helper.AreAllReferencedPlugInsAvailable())
				return;

			APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += Projects_AfterPrimaryProjectSwitched;
			APEnvironment.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;
			APEnvironment.ObjectMgr.ProjectClosed += ObjectMgr_ProjectClosed;
			APEnvironment.ObjectMgr.ObjectRemoving += ObjectMgr_ObjectRemoving;
			ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceManager>().DeviceUpdated += DeviceManager_DeviceUpdated;

			// The language model manager's compile event stands on its numbered interface.
			if (APEnvironment.LanguageModelMgr is ILanguageModelManager21 languageModelMgr)
				languageModelMgr.BeforeCompile += LanguageModelMgr_BeforeCompile;

			// A project that is already primary gets its handler as a switched one would.
			Projects_AfterPrimaryProjectSwitched(null, APEnvironment.Engine.Projects.PrimaryProject);
		}
	}
}
