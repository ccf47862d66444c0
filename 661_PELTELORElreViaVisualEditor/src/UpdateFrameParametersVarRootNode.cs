/*
 * Groups the variables of one visualization interface under a labelled node, for either the recent
 * interface or the previous one. At construction, every visible type node enumerated from the
 * given visualization node becomes a variable child that carries the same recent-or-previous flag.
 * The flag also chooses the label and the icon.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class UpdateFrameParametersVarRootNode : UpdateFrameParametersNodeBase
    {
        private bool _bNewInterface;
        private IVisualizationNode2 _visNode;

        #region Construction
        public UpdateFrameParametersVarRootNode(UpdateFrameParametersModel model, UpdateFrameParametersVisuInstNode parent, IVisualizationNode2 visNode, bool bNewInterface)
                : base(model, parent)
        {
            if (visNode == null)
            {
                throw new ArgumentNullException("visNode2");
            }

            _visNode = visNode;
            _bNewInterface = bNewInterface;
            FillChildren();
        }

        #endregion

        #region Offer private infos to others
        internal IVisualizationNode2 VisualizationNode
        {
            get { return _visNode; }
        }
        internal bool NewInterfaceNode
        {
            get { return _bNewInterface; }
        }


        internal override string NodeName
        {
            get
            {
                // Both labels are the localized text wrapped in parentheses, and the flag picks
                // which one is shown.
                string sRecentVars = "(" + Strings.RecentVars + ")";
                string sPrevVars = "(" + Strings.PreviousVars + ")";
                if (_bNewInterface)
                {
                    return sRecentVars;
                }
                return sPrevVars;
            }
        }

        #endregion

        internal override Image NodeImage
        {
            get
            {
                if (!_bNewInterface)
                {
                    return UpdateFrameImages.ParametersOld;
                }
                return UpdateFrameImages.ParametersNew;
            }
        }
        private void FillChildren()
        {
            IVisualizationNode2 visNode = _visNode;
            foreach (ITypeNode node in visNode)
            {
                // Type nodes hidden from view get no child here.
                if (UpdateFrameUtils.IsNodeVisible(node))
                {
                    AddChild(new UpdateFrameParametersVariableNode(Model, this, node, _bNewInterface, false));
                }
            }
        }
    }
}
