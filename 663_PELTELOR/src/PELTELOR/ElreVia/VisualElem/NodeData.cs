/*
 * Carries the result of the input configuration dialog from BeginEdit to AcceptEdit: the chosen
 * actions, whether the dialog ended with OK, and the cloned editor data.
 */
namespace PELTELOR.ElreVia.VisualElem
{
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisualElem;

	using System.Collections.Generic; //CO-44263

	internal class NodeData
	{
		public NodeData(IInputAction[] sel, bool bWasOk, InputEditorData inputData) //CO-44130
		{
			SelectedActions = sel;
			WasOk = bWasOk;
			InputData = inputData;
		}

		internal InputEditorData InputData { get; set; } //CO-44130

		public IInputAction[] SelectedActions { get; set; }

		public bool WasOk { get; set; }
	}
}
