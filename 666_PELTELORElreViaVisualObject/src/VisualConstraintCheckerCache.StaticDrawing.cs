using System;
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.FontSettings;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The rest of the cache: the fonts the visualizations use (read by the target visualization's font download)
	/// and the global list of the static element drawing commands that each visualization's paint code reads.
	/// </summary>
	public partial class VisualConstraintCheckerCache
	{
		internal const string StaticElementDrawingCommandsGVLName = "__StaticElementDrawingCommandsGVL";

		readonly List<ISingleFontAndRangeInfo> _usedFontAndRangesInfos = new List<ISingleFontAndRangeInfo>();

		/// <summary>The fonts and character ranges the checked visualizations use.</summary>
		public ICollection<ISingleFontAndRangeInfo> UsedFontAndRangesInfos
		{
			get { return _usedFontAndRangesInfos; }
		}

		/// <summary>
		/// Adds the global list __StaticElementDrawingCommandsGVL with, per used visualization, the buffer
		/// g_arr&lt;name&gt; and its command count g_udi&lt;name&gt;CommandCount, named as the paint code of
		/// the visualization (CodeGenerationVisu, GeneratePaintBackgroundCode) reads them: the object name in lower
		/// case, with the escaped project id for visualizations of other projects.
		/// The encoding of the static elements into drawing commands is given by no file: the buffers stay empty
		/// (count 0), so the runtime draws no static commands and the elements paint themselves.
		/// </summary>
		internal void GetStaticElementDrawingCommandsGVL(LanguageModelHelper lmHelp, string stMessageGuidPragma, bool bInternalMode, List<VisuRegistrationObject> usedVisus)
		{
			if (lmHelp == null || usedVisus == null)
				return;
			var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			var sb = new StringBuilder();
			sb.AppendLine(stMessageGuidPragma);
			sb.AppendLine("VAR_GLOBAL");
			int nPrimaryProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (VisuRegistrationObject vro in usedVisus)
			{
				var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(vro.ProjectHandle, vro.ObjectGuid);
				if (mos == null)
					continue;
				string stSuffix = vro.ProjectHandle == nPrimaryProject ? string.Empty
					: VisuUtilities.LanguageModelUtils.EscapeProjectId(APEnvironment.Engine.Projects.GetProjectByHandle(vro.ProjectHandle).Id);
				string stName = mos.Name.ToLowerInvariant() + stSuffix;
				if (!names.Add(stName))
					continue;
				sb.AppendFormat("\tg_arr{0} : ARRAY [0..0] OF BYTE;\r\n", stName);
				sb.AppendFormat("\tg_udi{0}CommandCount : UDINT := 0;\r\n", stName);
			}
			sb.AppendLine("END_VAR");

			Guid gdList = GuidHelper.CreateNameBasedGuid(Guids.PluginGuid, _gdApplication, StaticElementDrawingCommandsGVLName, GuidHelper.UUIDVersion.Version5);
			ILMGlobVarlist gvl = lmHelp.Builder.CreateGlobVarlist(StaticElementDrawingCommandsGVLName, gdList);
			gvl.Interface = lmHelp.Builder.ParseInterfaceSnippet(sb.ToString(), true);
			lmHelp.LanguageModel.AddGlobalVariableList(gvl);
		}
	}
}
