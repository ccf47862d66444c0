namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The view's save of the frame interface's node states (in no fragment; written from the save's call): the
	/// compound editor that shows the frame interface's hierarchical properties keeps their expanded nodes.
	/// </summary>
	public partial class VisualEditor
	{
		private void SaveFrameInterfaceNodeStates()
		{
			if (_compoundEditor != null)
				_compoundEditor.SaveFrameInterfaceNodeStates();
		}
	}
}
