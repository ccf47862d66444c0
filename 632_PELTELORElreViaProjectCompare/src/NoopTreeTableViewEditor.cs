/*
 * Tree-table editor under which no cell can be edited: BeginEdit yields no control, OneClickEdit
 * refuses, AcceptEdit returns nothing, and one shared Singleton serves every view.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectCompare
{
    internal class NoopTreeTableViewEditor : ITreeTableViewEditor
    {
        internal static readonly NoopTreeTableViewEditor Singleton = new NoopTreeTableViewEditor();
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return null;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
