// Written from its callers (STCodeGenerator, ObsoleteObjectFactory): no part held it. The textual form of
// VisuBlobElemIdInitialization: the same declaration and initial values, as ST text.
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class VisuBlobElemIdInitialization_Textual : VisuBlobElemIdInitialization_Base
	{
		internal VisuBlobElemIdInitialization_Textual(string varName) : base(varName)
		{
		}

		public string GetVariableDeclaration()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_BLOBINITCONST) + "}");
			if (CompilerVersions.GE_V35_3_40)
				sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_BLOBINITCONST_ONLINECHANGESUPPORT) + "}");
			sb.AppendLine("{" + string.Format("attribute '{0}'", CompileAttributes.ATTRIBUTE_INIT_ON_ONLCHANGE) + "}");
			// An empty list still declares ARRAY[0..0] with one zero element.
			sb.AppendFormat("{0} : ARRAY[0..{1}] OF INT := [", _stVarName, System.Math.Max(0, _ElemIds.Count - 1));
			sb.Append(_ElemIds.Count == 0 ? "0" : string.Join(",", _ElemIds));
			sb.AppendLine("];");
			return sb.ToString();
		}
	}
}
