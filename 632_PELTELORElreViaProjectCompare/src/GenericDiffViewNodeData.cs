/*
 * An immutable pairing of one diff node with the colours and font style used to draw it;
 * GenericDiffViewNodeRenderer reads it from a tree-table cell value when painting or measuring
 * that cell.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class GenericDiffViewNodeData
    {
        internal readonly IDiffGenericNode Node;
        internal readonly Color ForeColor;
        internal readonly Color BackColor;
        internal readonly FontStyle FontStyle;

        internal GenericDiffViewNodeData(IDiffGenericNode node, Color foreColor, Color backColor,
            FontStyle fontStyle)
        {
            Node = node;
            ForeColor = foreColor;
            BackColor = backColor;
            FontStyle = fontStyle;
        }
    }
}
