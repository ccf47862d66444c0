/*
 * Supplies the base class for rows of the information model browser, implementing ITreeTableNode
 * on top of a child list, an owning table model and a parent. Every node is read-only: IsEditable
 * is false and SetValue throws. Subclasses provide the column value, the icon and the text drawing
 * that the renderer calls for each cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;

namespace ELREVIA.OpcUaInformationModelRepository
{
    internal abstract class AbstractInformationModelNode : ITreeTableNode
    {
        protected List<ITreeTableNode> _childNodes = new List<ITreeTableNode>();
        protected InformationModelTableModel _model;
        protected ITreeTableNode _parent;

        /// <summary>
        /// The table model is required because subclasses raise their insert and remove events
        /// through it; the parent is not checked, so a node can be created with a null parent.
        /// </summary>
        protected AbstractInformationModelNode(InformationModelTableModel model, ITreeTableNode parent, IOpcUaInformationModelIdentification informationModel)
        {
            if (null == model)
            {
                throw new ArgumentNullException("model");
            }

            _model = model;
            _parent = parent;
            InformationModel = informationModel;
        }

        internal IOpcUaInformationModelIdentification InformationModel { get; private set; }

        public int ChildCount => _childNodes.Count;

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 when the node is not a child.
            return _childNodes.IndexOf(node);
        }

        public bool HasChildren => 0 < ChildCount;

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent => _parent;

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        public abstract object GetValue(int nColumnIndex);

        /// <summary>
        /// Swaps the two entries in place and raises no event on the table model.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            ITreeTableNode tmp = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = tmp;
        }

        /// <summary>
        /// By default a node is relevant only for an identification equal to its own; a null
        /// argument is never relevant.
        /// </summary>
        internal virtual bool IsRelevant(IOpcUaInformationModelIdentification ident)
        {
            return (null != ident) && ident.Equals(InformationModel);
        }

        /// <summary>
        /// Returns the icon of the node. If this method returns null,
        /// nothing is drawn.
        /// </summary>
        internal abstract Icon Icon { get; }

        /// <summary>
        /// Draws the node text. It has to respect the passed bounds.
        /// </summary>
        internal abstract void DrawNodeText(Graphics g, TreeTableView view, Rectangle bounds, StringFormat stringFormat);
    }
}
