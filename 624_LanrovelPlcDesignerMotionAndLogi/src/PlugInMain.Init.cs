using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Contracts;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Multicore;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin
{
    // The other half of the plug-in: Init attaches the handlers that the first half holds.
    internal partial class PlugInMain
    {
        private readonly ILanrovelMultiCore _multiCore = new InterfaceImplementationMultiCore();

        public ILanrovelMultiCore MultiCore => _multiCore;

        void Init()
        {
            if (_isInitialized)
            {
                return;
            }
            _isInitialized = true;

            APEnvironment.ObjectMgr.ObjectAdded += ObjectMgr_ObjectAdded;
            APEnvironment.ObjectMgr.ObjectRemoving += ObjectMgr_ObjectRemoving;
            APEnvironment.ObjectMgr.ObjectRenamed += ObjectMgr_ObjectRenamed;
            APEnvironment.ObjectMgr.ProjectLoadFinished += ObjectMgr_ProjectLoadFinished;
            if (APEnvironment.ObjectMgr is ISVInterceptionProvider3 interceptionProvider)
            {
                interceptionProvider.SVNodesPastingInterception += PlugInMain_SVNodesPastingInterception;
            }
            APEnvironment.DeviceMgr.DevicePlugging += deviceManager_DevicePlugging;
            APEnvironment.DeviceMgr.DeviceUpdated += deviceManager_DeviceUpdated;

            // The language model manager's events stand on its numbered interfaces.
            if (APEnvironment.LanguageModelMgr is ILanguageModelManager21 lmm21)
            {
                lmm21.BeforeCompile += LanguageModelMgr_BeforeCompile;
            }
            if (APEnvironment.LanguageModelMgr is ILanguageModelManager31 lmm31)
            {
                lmm31.FilterMessageOutput += LanguageModelMgr_FilterMessages;
            }

            APEnvironment.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
            if (APEnvironment.Engine.CommandManager is ICommandManager3 commandManager)
            {
                commandManager.CommandExecuted += OnCommandExecuted;
            }
            if (APEnvironment.LanrovelEssential != null)
            {
                APEnvironment.LanrovelEssential.OnCustomSpecificDownloadData += LanrovelEssential_OnCustomSpecificDownloadData;
            }

            Projects_PrimaryProjectSwitched(null, APEnvironment.Engine.Projects.PrimaryProject);
        }
    }
}
