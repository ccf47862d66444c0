/*
 * Paint command for closing a tooltip that carries no data: the ReadHelper constructor reads
 * nothing from the stream, and both Execute and ExecuteInvalidate leave the graphics and renderer
 * untouched.
 */
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{0A2BCCA8-1916-43DB-9326-C789E69A2CC6}")]
	[StorageVersion("3.3.0.0")]
	public class CloseTooltipCommand : CommandBase, IVisualInvalidateCommand
	{
		public CloseTooltipCommand()
		{
			
		}
		
		public CloseTooltipCommand(ReadHelper rh)
		{
			
		}
		
		public override string ToString()
		{
			return "CloseTooltipCommand";
		}
		
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
		}
		
		public void ExecuteInvalidate(IVisualEditorRenderer rend)
		{
		}
	}
}
