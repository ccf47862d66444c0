/*
 * Ends an edit session opened by OpenEditControlCommand once a result code arrives. A Success or
 * Close result removes the renderer's text box, but only when its Tag shows that
 * OpenEditControlCommand created it. A Failed or unknown result leaves the box open for another
 * try. Every result clears the committing flag that the Return handler set.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{9EAAE381-44B8-475E-B589-686FC595F968}")]
	[StorageVersion("3.3.0.0")]
	public class EditBoxResponseCommand : CommandBase
	{
		private enum EditBoxResponses
		{
			Success = 0,
			Failed,
			Close,
		}
		
		private readonly int _iResult;
		
		public EditBoxResponseCommand()
		{
			
		}
		
		public EditBoxResponseCommand(ReadHelper rh)
		{
			// Compared against EditBoxResponses: 0 is Success, 1 is Failed and 2 is Close.
			_iResult = rh.ReadShort();
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			if (_iResult == (int) EditBoxResponses.Success || _iResult == (int) EditBoxResponses.Close) {
				if (rend is IOnlineEditorRenderer) {
					IOnlineEditorRenderer REND = (IOnlineEditorRenderer)rend;
					if (REND.InputControl != null && REND.InputControl.Tag != null && REND.InputControl.Tag is OpenEditControlCommand) {
						((OpenEditControlCommand)REND.InputControl.Tag).FinishInput();			
					}
				}
			}
			
			IRendererExtension3 rendererExtension3 = rend as IRendererExtension3;
			if (rendererExtension3 != null) {
				// Runs for every result code, including Failed.
				rendererExtension3.CommittingEnteredValue = false;
			}
		}
		
		public override string ToString()
		{
			return String.Format("EditBoxResponseCommand:\n\tResult: {0}", _iResult);
		}
	}
}
