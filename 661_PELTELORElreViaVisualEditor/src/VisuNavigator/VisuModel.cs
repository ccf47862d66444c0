/*
 * Presents a project's visualizations as a single-column, read-only tree table that is rebuilt on
 * demand. On construction and on each Refill, the root nodes are replaced with the roots produced
 * by a fresh VisuNodeTreeBuilder, which is configured from the navigator. The tree is then sorted
 * so that the project root comes before namespace roots, and other nodes are ordered by their
 * text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Collections;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{
    internal class VisuModel : AbstractTreeTableModel
    {
        private readonly IVisuNavigator _navigator;

        internal VisuModel(IVisuNavigator navigator)
        {
            if (navigator == null)
            {
                throw new ArgumentNullException("navigator");
            }

            // The one column uses VisuNodeRenderer to draw the VisuNodeData (text and icon) that
            // each node returns from GetValue.
            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, new VisuNodeRenderer(), TextBoxTreeTableViewEditor.TextBox, false);

            _navigator = navigator;
            // Refill runs only after _navigator is assigned, because the builder config is created
            // from it.
            Refill();
        }

        internal void Refill()
        {
            // Clearing first keeps repeated refills from stacking copies of the roots.
            UnderlyingModel.ClearRootNodes();

            VisuNodeTreeBuilder visuTreeBuilder = new VisuNodeTreeBuilder(new VisuNavigatorTreeBuilderConfig(_navigator));
            foreach (var node in visuTreeBuilder.RootNodes)
            {
                UnderlyingModel.AddRootNode(node);
            }

            Sort();
        }

        void Sort()
        {
            // The comparer is applied from Sentinel, the invisible parent of the root nodes, so
            // the roots themselves get ordered.
            Sort(Sentinel, true, new SortByNameComparer());
        }

        /// <summary>
        /// Yields only the direct children of Sentinel, which are the root nodes; deeper
        /// descendants are not included.
        /// </summary>
        public IEnumerable<IVisuNavigatorNode> AllNavigatorNodes
        {
            get
            {
                for (int i = 0; i < Sentinel.ChildCount; i++)
                {
                    yield return (VisuNodeBase)Sentinel.GetChild(i);
                }
            }
        }

        /// <summary>
        /// The non-generic Compare overload lets the same ordering be passed where only IComparer
        /// is accepted.
        /// </summary>
        class SortByNameComparer : IComparer, IComparer<VisuNodeBase>
        {
            public int Compare(VisuNodeBase x, VisuNodeBase y)
            {
                if (x == null && y == null)
                    return 0;
                else if (x == null)
                    return -1;
                else if (y == null)
                    return 1;
                else
                {
                    // Type takes precedence over name: a project node named "Zeta" still sorts
                    // before a namespace node named "Alpha". string.Compare with two arguments
                    // compares using the current culture.
                    if (x is VisuNodeProject && y is VisuNodeNamespace)
                        return -1;
                    else if (x is VisuNodeNamespace && y is VisuNodeProject)
                        return 1;
                    else
                        return string.Compare(x.Text, y.Text);
                }
            }

            #region IComparer Members

            public int Compare(object x, object y)
            {
                // In release builds the asserts are skipped, so a non-node argument fails at the
                // cast below with InvalidCastException.
                Debug.Assert(x == null || x is VisuNodeBase, "x == null || x is VisuNodeBase");
                Debug.Assert(y == null || y is VisuNodeBase, "y == null || y is VisuNodeBase");

                return Compare((VisuNodeBase)x, (VisuNodeBase)y);
            }

            #endregion
        }
    }
}
