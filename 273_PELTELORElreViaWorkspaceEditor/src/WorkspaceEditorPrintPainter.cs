/*
 * Prints the workspace options page by page by delegating to each option editor that can print.
 * The painter collects those editors once, in storage order. It then walks through them across
 * successive PrintPage calls, using _iCurrentEditor to remember where the previous page stopped.
 */
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.WorkspaceEditor
{
	internal class WorkspaceEditorPrintPainter : IPrintPainter
	{
		private List<IOptionEditor> _optionEditorsToPrint = null;
		private int _iCurrentEditor = 0;

		public WorkspaceEditorPrintPainter()
		{
			_iCurrentEditor = 0;
			IOptionEditor[] optionEditors = APEnvironment.OptionStorage.GetEditors(0);
			_optionEditorsToPrint = new List<IOptionEditor>();
			foreach(IOptionEditor optionEditor in optionEditors)
			{
				if (optionEditor is IPrintableOptionEditor)
				{
					_optionEditorsToPrint.Add(optionEditor);
				}
			}
		}

		/// <summary>
		/// Starts at the editor where the last call stopped. An editor returning true means it
		/// needs another page, so true is returned at once and the same editor resumes next time.
		/// False moves on to the next editor. The method returns false when every editor is
		/// finished, or after any exception, which also resets the position to 0.
		/// </summary>
		public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
		{
			nConsumedHeight = 0;
			try
			{
				for(int i = _iCurrentEditor; i < _optionEditorsToPrint.Count; i++)
				{
					if((_optionEditorsToPrint[i] as IPrintableOptionEditor).PrintPage(g, pageRect, ref nConsumedHeight))
					{
						return true;
					}
					else
					{
						_iCurrentEditor++;
					}
				}
			}
			catch
			{
				_iCurrentEditor = 0;
				return false;
			}

			return false;
		}
	}
}
