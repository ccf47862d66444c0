/*
 * Runs static analysis for the primary project. ExecuteBatch saves PerformStaticAnalysis, loads
 * the full language model and brings the message view forward. It then either compiles a library
 * or, for an application, backs up its compile contexts, rebuilds and generates code. The finally
 * block restores the flag and hands control to CompileContextBackup, which puts the saved contexts
 * back only if code generation ran and both saved contexts still report being up to date.
 */
using System;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StaticAnalysisManager.Commands
{
	[TypeGuid("{AE97B6F4-DC9A-480E-AAC8-6061E684F3C0}")]
	[AssociatedOnlineHelpTopic("ELREVIA_Static_Analysis.chm::/_san_cmd_run_static_analysis.htm")]
	public class RunStaticAnalysisForProjectCommand: AbstractRunStaticAnalysisCommand, IStandardCommand
	{
		/// <summary>
		/// Visible for ".project" files, and for any project when the professional version is below
		/// the library command's minimum, since that command then hides itself.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
        {
			return IsVisible(bContextMenu, ".project") || Common.StaticAnalysisProfessionalVersion < RunStaticAnalysisForLibraryCommand.MIN_SAN_VERSION;
        }

		/// <summary>
		/// Uses the version-aware library check, unlike AbstractMetricsCommand.Enabled.
		/// </summary>
		public bool Enabled	
		{
			get
			{
				if (!Common.bLicensed) return false;
				IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
				if (null == prj) return false;
                if (Common.IsLibraryConsideringStaticAnalysisProfessionalVersion(prj))
                {
                    return true;
                }
				return Guid.Empty != Common.ActiveApplicationGuid;
			}
		}

        private static readonly string[] BATCH_COMMAND = new string[] { "staticanalysis", "run" };
        
		/// <summary>
		/// Executes a run static analysis without arguments
		/// </summary>
        public void ExecuteBatch(string[] arguments)
        {
			// An unlicensed call returns before argument validation, so even a null array does not
			// throw.
			if (!Common.bLicensed) return;
            
            if(null == arguments)
                throw new ArgumentNullException("arguments");

            if (arguments.Length > 0)
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);

			bool bSavedPerformStaticAnalysis = Common.SAM.PerformStaticAnalysis;

			Common.SAM.Initialise();
			// Created before the try block so the finally block can call Restore. Restore does
			// nothing unless Backup ran and RestoreEnabled was set.
			CompileContextBackup compileContextBackup = new CompileContextBackup();
			try
            {
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (null == primaryProject)
				{
					return;
				}
				
				CommandHelper.ActivateMessageView();
				CommandHelper.CompleteLanguageModel();

				// PerformStaticAnalysis is set to true only in the branches that build. A
				// non-library project with no active application builds nothing but still restores
				// the flag.
				if (Common.IsLibrary(primaryProject))
				{
                    Common.SAM.PerformStaticAnalysis = true;
					Common.LMM.Compile(Common.ActiveApplicationGuid);
				}
				else if(Common.ActiveApplicationGuid != Guid.Empty)
                {
                    Common.SAM.PerformStaticAnalysis = true;
					// The backup must be taken before ForceRebuildAll replaces the contexts.
					compileContextBackup.Backup();
					Common.LMM.ForceRebuildAll(Common.ActiveApplicationGuid);
					Common.LMM.ClearDownloadContext(Common.ActiveApplicationGuid);
					IStandardCommand generateCodeCommand = APEnvironment.CreateGenerateCodeCommand();
					if (null != generateCodeCommand)
					{
						generateCodeCommand.ExecuteBatch(new string[0]);
						// Set only when code generation was invoked, so with no generate command
						// the rebuilt contexts stay in place.
						compileContextBackup.RestoreEnabled = true;
					}
                }
            }
			finally
			{
                Common.SAM.PerformStaticAnalysis = bSavedPerformStaticAnalysis;
				compileContextBackup.Restore();
            }

            // Skipped when no primary project exists, because the return inside the try block
            // leaves the method right after the finally block runs.
            StaticAnalysisMessageCategory.SelectCategory();
        }
		
		public string[] BatchCommand
		{
			get
			{
				return BATCH_COMMAND;
			}
		}

		/// <summary>
		/// Holds the active application's compile context and reference context as they were before
		/// the rebuild.
		/// </summary>
		private sealed class CompileContextBackup
		{
			private _ICompileContext _comcon;
			private _ICompileContext _comconRef;

			internal void Backup()
			{
				_comcon = APEnvironment.LanguageModelManagerConsolidated[Common.ActiveApplicationGuid];
				_comconRef = APEnvironment.LanguageModelManagerConsolidated.GetReferenceContext(Common.ActiveApplicationGuid);
			}

			/// <summary>
			/// Both contexts are written back only when both were captured, restoring is enabled,
			/// and both still report being up to date. Failing any one check keeps the rebuilt
			/// contexts. The active application guid is read again at restore time.
			/// </summary>
			internal void Restore()
			{
				if (null == _comcon)
				{
					return;
				}
				if(null == _comconRef)
				{
					return;
				}
				if(false == RestoreEnabled)
				{
					return;
				}
				if(false == _comcon.IsUpToDate() || false == _comconRef.IsUpToDate())
				{
					return;
				}
				APEnvironment.LanguageModelManagerConsolidated[Common.ActiveApplicationGuid] = _comcon;
				APEnvironment.LanguageModelManagerConsolidated.SetReferenceContext(Common.ActiveApplicationGuid, _comconRef, true);
			}

			internal bool RestoreEnabled { get; set; }
		}
	}
}
