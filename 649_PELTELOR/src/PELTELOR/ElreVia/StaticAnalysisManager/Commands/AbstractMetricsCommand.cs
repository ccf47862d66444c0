/*
 * Computes code metrics for the primary project and returns them with a global scope for resolving
 * the results. A library is compiled with an empty application guid, while an application gets a
 * forced rebuild, a cleared download context and a code generation run. All static analysis
 * participators then add their results to one dictionary, keyed by signature and then by guid. The
 * shared Common.SAM flags are changed only for the duration of the build and are restored in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;


namespace PELTELOR.ElreVia.StaticAnalysisManager.Commands
{
	public abstract class AbstractMetricsCommand
	{
		/// <summary>
		/// Visible only when licensed, outside context menus, and while a primary project is open.
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			if (!Common.bLicensed) return false;
			return false == bContextMenu && APEnvironment.Engine.Projects.PrimaryProject != null;
		}
        
		/// <summary>
		/// Any library project enables the command; otherwise an active application must be
		/// selected, meaning a non-empty guid.
		/// </summary>
		public bool Enabled
		{
			get
			{
				if (!Common.bLicensed) return false;
				IProject prj = APEnvironment.Engine.Projects.PrimaryProject;
				if (null == prj) return false;
                if (Common.IsLibrary(prj))
                {
                    return true;
                }
				return Guid.Empty != Common.ActiveApplicationGuid;
			}
		}

		/// <summary>
		/// There are three failure cases. If unlicensed or no primary project is open, it returns
		/// false with both outputs null. If no compile context exists for the active application,
		/// it returns false with a filled dictionary but a null scope.
		/// </summary>
		protected bool CalculateMetrics(out Dictionary<ISignature, Dictionary<Guid, IMetricResult>> htMetricsResult, out IScope scope)
		{
			htMetricsResult = null;
			scope = null;
			if (!Common.bLicensed) return false;
			Common.SAM.Initialise();
			// The saved value is written back in the finally block, together with clearing
			// ExecutingMetricsCommand, so an early return or an exception during the build leaves
			// both flags as they were.
			bool bSavedPerformStaticAnalysis = Common.SAM.PerformStaticAnalysis;
			try
			{
				Common.SAM.PerformStaticAnalysis = false;
				Common.SAM.ExecutingMetricsCommand = true;
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (null == primaryProject)
				{
					return false;
				}

				// A non-library project with no active application skips the build, and the
				// participators report whatever results already exist.
				if (Common.IsLibrary(primaryProject))
				{
					Common.LMM.Compile(Guid.Empty);
				}
				else if (Common.ActiveApplicationGuid != Guid.Empty)
				{
					Common.LMM.ForceRebuildAll(Common.ActiveApplicationGuid);
					Common.LMM.ClearDownloadContext(Common.ActiveApplicationGuid);
					IStandardCommand generateCodeCommand = APEnvironment.CreateGenerateCodeCommand();
					if (null != generateCodeCommand)
					{
						generateCodeCommand.ExecuteBatch(new string[0]);
					}
				}
				htMetricsResult = new Dictionary<ISignature, Dictionary<Guid, IMetricResult>>();
				// Participators all write into the same dictionary, so entries from one can sit
				// under the same signature key as another's.
				foreach (IStaticAnalysisParticipator participator in APEnvironment.StaticAnalysisParticipators)
				{
					participator.AddMetricsResults(htMetricsResult);
				}
				// The context is looked up with the active application guid even when the library
				// branch compiled with an empty guid.
				ICompileContext comcon = Common.LMM.GetCompileContext(Common.ActiveApplicationGuid);
				if (null == comcon)
				{
					return false;
				}
				scope = comcon.CreateGlobalIScope();
			}
			finally
			{
				Common.SAM.PerformStaticAnalysis = bSavedPerformStaticAnalysis;
				Common.SAM.ExecutingMetricsCommand = false;
			}
			return true;
		}
       
		public void AddedToUI()
		{
		}
        
		public void RemovedFromUI()
		{
		}
        
		public Guid Category
		{
			get
			{
				return GUID_STATICANALYSISCOMMANDCATEGORY;
			}
		}

		/// <summary>
		/// Same guid as the TypeGuid attribute on StaticAnalysisCommandCategory.
		/// </summary>
		static readonly Guid GUID_STATICANALYSISCOMMANDCATEGORY = new Guid("{B8586CD8-C056-4b29-98BD-7CCC6AD80521}");
    }
}
