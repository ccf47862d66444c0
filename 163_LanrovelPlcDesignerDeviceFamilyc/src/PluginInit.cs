using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.DeviceFamilyc4xx_c5xx.Plugin
{
    partial class Plugin
    {
        /// <summary>
        /// Registers the c500 add-in and the C5x0 strategies, then, where the utilities, LES adapter
        /// and Essential plug-ins are there, attaches the checks of this plug-in to the host's events.
        /// </summary>
        private void Init()
        {
            if (_isInitialized)
            {
                return;
            }
            _isInitialized = true;

            RegisterAddIn();
            RegisterDeviceSpecificStratagies();

            // Every check below uses the optional plug-ins; without them none is attached.
            if (!Helper.AreAllReferencedPlugInsAvailable())
            {
                return;
            }

            APEnvironment.ObjectMgr.ObjectAdding += ObjectMgr_ObjectAdding;
            ((ILanguageModelManager9)APEnvironment.LanguageModelMgr).BeforeCompile += LanguageModelMgr_BeforeCompile;
            ((ILanguageModelManager9)APEnvironment.LanguageModelMgr).AfterCompile += LanguageModelMgr_AfterCompile;
            ((IOnlineManager2)APEnvironment.OnlineMgr).BeforeApplicationDownload += PlugInMain_BeforeApplicationDownload;
            ((IOnlineManager2)APEnvironment.OnlineMgr).BeforeApplicationLogin += OnlineMgr_BeforeApplicationLogin;
            APEnvironment.LanrovelEssential.DownUploadManager.OnBeforeDownloadCheckCancel += DownUploadManager_OnBeforeDownloadCheckCancel;
        }
    }
}
