/*
 * Runs static analysis for a library project. It generates a hidden application, rebuilds it, and
 * runs code generation for it with PerformStaticAnalysis switched on. Afterwards, the transient
 * object is removed from the primary project and the static analysis message category is selected.
 * The command is visible only for ".library" projects when the professional version is at least
 * MIN_SAN_VERSION.
 */
using System;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.StaticAnalysisManager.Commands
{
	[TypeGuid("{92E3B5D4-F999-4135-A1A8-A823423A370E}")]
    [AssociatedOnlineHelpTopic("ELREVIA_Static_Analysis.chm::/_san_cmd_run_static_analysis.htm")]
	public sealed class RunStaticAnalysisForLibraryCommand: AbstractRunStaticAnalysisCommand, IStandardCommand
    {
        /// <summary>
        /// RunStaticAnalysisForProjectCommand shows itself below this version, so exactly one of
        /// the two commands covers libraries.
        /// </summary>
        internal static readonly Version MIN_SAN_VERSION = new Version(4, 3, 0, 0);

        public bool Enabled	
		{
            get
            {
                return true;
            }
		}
        
        private static readonly string[] BATCH_COMMAND = new string[] { "staticanalysis", "runforlibrary" };
		
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

        public bool IsVisible(bool bContextMenu)
        {
			return IsVisible(bContextMenu, ".library") && MIN_SAN_VERSION <= Common.StaticAnalysisProfessionalVersion;
        }

        public void ExecuteBatch(string[] arguments)
        {
			CheckApplicationGenerator generator = new CheckApplicationGenerator();
			Guid transientAppGuid_NotUsed;
			// The returned guid is the application that gets built. The out guid is the transient
			// object deleted in the finally block.
			Guid guidApplication = generator.GenerateHiddenAndTransientApplication(out transientAppGuid_NotUsed);

			// Declared before the try block so the finally block can always restore a value. It is
			// read before Initialise runs.
			bool bSavedPerformStaticAnalysis = false;
			try
            {
				bSavedPerformStaticAnalysis = Common.SAM.PerformStaticAnalysis;
				Common.SAM.Initialise();
				Common.SAM.PerformStaticAnalysis = true;
				CommandHelper.ActivateMessageView();
				CommandHelper.CompleteLanguageModel();

				APEnvironment.LanguageModelMgr.ForceRebuildAll(guidApplication);
				APEnvironment.LanguageModelMgr.ClearDownloadContext(guidApplication);
				ICommand generateCodeCommand = APEnvironment.CreateGenerateCodeCommand();
				if (null != generateCodeCommand)
				{
					// Code generation is aimed explicitly at the generated application, not the
					// active one.
					generateCodeCommand.ExecuteBatch(new [] { "--applicationGuid=" + guidApplication.ToString() });
				}
			}
			finally
			{
				Common.SAM.PerformStaticAnalysis = bSavedPerformStaticAnalysis;
				// The transient object is kept when the generator's debug flag is set, or when no
				// transient object was created (an empty guid).
				if (Guid.Empty != transientAppGuid_NotUsed && false == CheckApplicationGenerator.s_bDebug)
				{
					int nPrimaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
					APEnvironment.ObjectMgr.RemoveObject(nPrimaryProjectHandle, transientAppGuid_NotUsed);
				}
			}

			// Reached only if no exception escaped the try block.
			StaticAnalysisMessageCategory.SelectCategory();
        }
    }
}
