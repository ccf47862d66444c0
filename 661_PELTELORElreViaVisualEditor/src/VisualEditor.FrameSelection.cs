using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The frame selection command (in no fragment; written from its callers: the frame selection command of
	/// LiveVisualCommands and the dialog scheduled after a frame is added): the frame selection dialog for the one
	/// selected frame of an offline editor.
	/// </summary>
	public partial class VisualEditor
	{
		/// <summary>Frame commands are possible offline, with exactly one frame selected.</summary>
		internal bool CheckFrameCommandsEnabledState()
		{
			return SelectedFrame() != null;
		}

		/// <summary>Shows the frame selection dialog for the selected frame; bFromInit when the frame was just added.</summary>
		internal void ExecuteFrameSelection(bool bFromInit)
		{
			IVisualElem6 frame = SelectedFrame();
			if (frame != null)
				ShowFrameSelectionEditor(frame, frame.FrameInformation, bFromInit);
		}

		private IVisualElem6 SelectedFrame()
		{
			if (IsOnline() || CurrentVisualElemList == null)
				return null;
			IVisualElem[] selected = CurrentVisualElemList.SelectedElements;
			if (selected.Length != 1 || !selected[0].IsFrame)
				return null;
			return selected[0] as IVisualElem6;
		}
	}
}
