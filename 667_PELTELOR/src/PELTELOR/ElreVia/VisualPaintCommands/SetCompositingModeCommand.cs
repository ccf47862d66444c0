/*
 * Sets the compositing mode for later drawing on the Graphics: a stored word of 1 selects
 * SourceCopy, and any other value selects SourceOver.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	public class SetCompositingModeCommand : CommandBase
	{
		private CompositingMode _mode;
		
		public SetCompositingModeCommand(ReadHelper rh)
		{
			if (rh.ReadWord() == 1) {
				_mode = CompositingMode.SourceCopy;
			} else {
				_mode = CompositingMode.SourceOver;
			}
		}
		
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			g.CompositingMode = _mode;
		}
	}
}
