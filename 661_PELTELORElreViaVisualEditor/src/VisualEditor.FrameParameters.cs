using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The checks before the frame parameter update (in no fragment; written from ShowUpdateFrameParametersDialog): a
	/// frame whose visualization configures its interface hierarchically is not parameterized by the flat dialog, and
	/// the dialog opens only when the interface has variables to initialize.
	/// </summary>
	public partial class VisualEditor
	{
		private static bool ContainsHierarchicalProperties(IVisualObject visu)
		{
			IVisualObject9 visu9 = visu as IVisualObject9;
			if (visu9 == null || visu9.FrameInterfaceConfiguration == null)
				return false;
			foreach (IHierarchicalPropertiesNodeBase entry in visu9.FrameInterfaceConfiguration.StandardEntries)
				return true;
			return false;
		}

		private static bool ContainsVariablesToParameterize(IVisualInterfaceVariable[] variables)
		{
			return variables != null && variables.Length > 0;
		}
	}

	/// <summary>The property view's column whose edit position the source position takes: the value column.</summary>
	internal static class CodeEditPosition
	{
		internal const int Current = 1;
	}

	/// <summary>The column in which an editor of the property view begins (the background editor's image editor): the value column.</summary>
	internal static class PropertyViewEditorStyle
	{
		internal const int Default = CodeEditPosition.Current;
	}
}
