/*
 * A paint command whose Execute does nothing and whose ToString reports it as an unknown command.
 */
using System.Drawing;
using PELTELOR.ElreVia.VisualEditor;


namespace PELTELOR.ElreVia.VisualPaintCommands
{
	public class DummyPaintCommand : IVisualPaintCommand
	{
		#region IVisualPaintCommand Members
		public void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			
		}
		#endregion

		public override string ToString()
		{
			return "Unknown Command";
		}
	}
}
