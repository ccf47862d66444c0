/*
 * Snapshot of a symbol configuration node's display properties, taken once in the constructor and
 * never changed afterwards. ColoredSymbolConfigRenderer reads it to paint and measure a cell.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	class SymbolConfigSymbolData
	{
		internal SymbolConfigSymbolData(AbstractSymbolConfigTreeTableNode node)
		{
			System.Diagnostics.Debug.Assert(node.Name != null);
			Name = node.Name;
			CheckBoxPresent = node.CheckBoxPresent;
			CheckBoxEnabled = node.CheckBoxEnabled;
			Checkstate = node.CheckState;
			CheckstateAsWildCard = node.CheckStateAsWildCard;
            Icon = node.Icon;
			Color = node.Color;
			// Bold marks variable nodes and nodes coloured Invalid or Outdated. The renderer
			// splits the name and draws part of it bold only when this is set.
			Bold = (node is SymbolConfigVariableTreeTableNode) || (Color == NodeColor.Invalid) || (Color == NodeColor.Outdated);
		}

		internal Icon Icon { get; private set; }
		internal string Name { get; private set; }
		internal System.Drawing.Color Color { get; private set; }
		internal bool CheckBoxPresent { get; private set; }
		internal bool CheckBoxEnabled { get; private set; }
		internal CheckState Checkstate { get; private set; }
		internal bool CheckstateAsWildCard { get; private set; }
		internal bool Bold { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
