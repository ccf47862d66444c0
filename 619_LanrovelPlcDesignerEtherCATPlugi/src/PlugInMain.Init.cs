/*
 * Hooks the plug-in's handlers to the host's object, project, device, compile, online and LES
 * events. The _bInitialized flag makes this run only once. Handlers on the versioned manager
 * interfaces are attached only where the manager implements that interface. The LES adapter part
 * is skipped when no adapter is present.
 */
using System;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.EasyExportImport;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin
{
    // The other half of the plug-in: Init attaches the handlers that the first half holds.
    internal partial class PlugInMain
    {
        void Init()
        {
            if (_bInitialized)
            {
                return;
            }
            // The flag is set before anything is attached, so a repeated call cannot subscribe
            // each handler twice.
            _bInitialized = true;

            APEnvironment.ObjectMgr.ObjectAdding += ObjectMgr_ObjectAdding;
            APEnvironment.ObjectMgr.ObjectModified += ObjectMgr_ObjectModified;
            APEnvironment.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;
            APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += Projects_AfterPrimaryProjectSwitched;
            APEnvironment.DeviceMgr.DeviceUpdated += DeviceMgr_DeviceUpdated;

            // The language model manager's events stand on its numbered interfaces.
            if (APEnvironment.LanguageModelMgr is ILanguageModelManager21 lmm21)
            {
                lmm21.BeforeCompile += LanguageModelMgr_BeforeCompile;
            }
            // These checks are independent, so a manager that implements several of the interfaces
            // gets every matching handler.
            if (APEnvironment.LanguageModelMgr is ILanguageModelManager30 lmm30)
            {
                lmm30.AfterCompile += LanguageModelMgr_AfterCompile;
                lmm30.AfterGenerateCode += PlugInMain_AfterGenerateCode;
                lmm30.AddLateLanguageModel += LanguageModelMgr_AddLateLanguageModel;
            }
            if (APEnvironment.LanguageModelMgr is ILanguageModelManager25 lmm25)
            {
                lmm25.BeforeClearAll += LanguageModelMgr_BeforeClearAll;
            }

            // The download handler sits on the base interface and is always attached; the offline
            // boot handler needs IOnlineManager9.
            APEnvironment.OnlineMgr.AfterApplicationDownload += PlugInMain_AfterApplicationDownload2;
            if (APEnvironment.OnlineMgr is IOnlineManager9 onlineMgr9)
            {
                onlineMgr9.AfterOfflineBootApplication += AfterOfflineBootApplication;
            }

            // This attaches to the project that is primary at the time Init runs.
            AttachTransactionCompleted(APEnvironment.Engine.Projects.PrimaryProject);

            var lesAdapter = APEnvironment.LanrovelLesAdapter;
            // Without the adapter, no LPK generation hook and no easy export/import service are
            // registered.
            if (lesAdapter != null)
            {
                lesAdapter.LpkGenerator.BeforeLpkGeneration += LpkGenerator_BeforeLpkGeneration;
                lesAdapter.RegisterEasyExportImportFunction(new EasyExportImportService());
            }
        }
    }
}
