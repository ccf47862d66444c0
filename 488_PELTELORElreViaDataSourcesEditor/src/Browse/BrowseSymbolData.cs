/*
 * Copies a browse tree node's name, icon, color and checkbox state into one value.
 * ColoredBrowseRenderer reads this value to measure and draw the name column, and its text form is
 * the name.
 */
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DataSourcesEditor.Browse
{
    internal class BrowseSymbolData
    {
        #region DATA

        internal Icon Icon { get; private set; }
        internal string Name { get; private set; }
        internal Color Color { get; private set; }
        internal bool CheckBoxPresent { get; private set; }
        internal bool CheckBoxEnabled { get; private set; }
        internal CheckState Checkstate { get; private set; }
        internal bool Bold { get; private set; }

        #endregion


        internal BrowseSymbolData(AbstractBrowseTreeTableNode node)
        {
            Name = node.Name;
            CheckBoxPresent = node.CheckBoxPresent;
            CheckBoxEnabled = node.CheckBoxEnabled;
            Checkstate = node.CheckState;
            Icon = node.Icon;
            Color = node.Color;
            // Only variable nodes are bold, which makes the renderer draw the part after the last
            // backslash in a bold font.
            Bold = node is BrowseVariableTreeTableNode;
        }

        public override string ToString()
        {
            return Name;
        }

    }
}
