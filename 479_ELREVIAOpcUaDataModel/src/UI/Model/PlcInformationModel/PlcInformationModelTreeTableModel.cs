/*
 * Tree table model for PLC types. It defines four columns (name, IEC type, UA type, optional) with
 * their renderers and editors, keeps the full list of root type nodes, and shows only the roots
 * that match the current text filter. Fill rebuilds the full list from the PLC model and
 * recomputes error states, while Refresh, SetFilter and FilterColumns clear the visible roots and
 * apply the filter again. The filter text and relevant columns are also pushed into the shared
 * label and link label renderers so matches are highlighted. Lookups by UA type node id and
 * instance id search only the visible roots.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.OpcUaDataModel.Application;
using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
using ELREVIA.OpcUaDataModel.Domain.PlcInformationModel;
using ELREVIA.OpcUaDataModel.UI.Presenter;
using Opc.Ua;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
    class PlcInformationModelTreeTableModel : SortableTreeTableModel
    {
        /// <summary>
        /// These indices must match the order of the AddColumn calls in the constructor.
        /// </summary>
        internal const int COLIDX_NAME = 0;
        internal const int COLIDX_IECTYPE = 1;
        internal const int COLIDX_UATYPE = 2;
        internal const int COLIDX_OPTIONAL_ENABLED = 3;
        internal const int COLIDX_MAX = COLIDX_OPTIONAL_ENABLED;

        private readonly OpcUADataModelPresenter _presenter;

        /// <summary>
        /// The full set of roots, independent of the filter; the visible roots live in
        /// UnderlyingModel.
        /// </summary>
        private readonly LList<PlcInformationModelTypeNode> _lstRootNodes;

        private string _stFilter;
        private EPlcInformationModelFilter _eFilterToApply;
        private readonly PlcInformationModelLabelRenderer _renderer1;
        private readonly PlcInformationModelLinkLabelRenderer _renderer2;

        internal static void AssignTableModel(TreeTableView ttv, OpcUADataModelPresenter presenter)
        {
            var model = new PlcInformationModelTreeTableModel(presenter);
            ttv.Model = model;
            model.SetTreeTableView(ttv);
        }

        internal PlcInformationModelTreeTableModel(OpcUADataModelPresenter presenter)
        {
            this._presenter = presenter;
            // Without a presenter, the filter columns keep the enum's default value.
            if (null != presenter)
            {
                this._eFilterToApply = OptionsHelper.GetFilterColumns(EPlcInformationModelFilter.All);
            }
            // Both renderers are shared single instances, so the values set here also reach every
            // other model that uses them.
            _renderer1 = (PlcInformationModelLabelRenderer)PlcInformationModelLabelRenderer.RendererInstance;
            _renderer1.RelevantColumns = this._eFilterToApply;
            _renderer2 = (PlcInformationModelLinkLabelRenderer)PlcInformationModelLinkLabelRenderer.RendererInstance;
            _renderer2.RelevantColumns = this._eFilterToApply;
            // The order of these four calls fixes the column indices 0 to 3 used by the COLIDX
            // constants.
            base.UnderlyingModel.AddColumn(Strings.TreeTablePlcTypes_NameCol,
                HorizontalAlignment.Left,
                PlcInformationModelLabelRenderer.RendererInstance,
                TextBoxTreeTableViewEditor.TextBox,
                true);
            base.UnderlyingModel.AddColumn(Strings.TreeTablePlcTypes_IecTypeCol,
                HorizontalAlignment.Left,
                new ComboBoxTreeTableViewRenderer(),
                new ComboBoxTreeTableViewEditor(),
                true);
            base.UnderlyingModel.AddColumn(Strings.TreeTablePlcTypes_UATypeCol,
                HorizontalAlignment.Left,
                PlcInformationModelLinkLabelRenderer.RendererInstance,
                PlcInformationModelLinkLabelRenderer.EditorInstance,
                true);
            base.UnderlyingModel.AddColumn(Strings.TreeTablePlcTypes_OptionalCol,
                HorizontalAlignment.Center,
                CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly,
                CheckBoxTreeTableViewEditor.CheckBox,
                true);
            _lstRootNodes = new LList<PlcInformationModelTypeNode>();
            _stFilter = string.Empty;
        }

        /// <summary>
        /// Clears only the full list, not the visible roots; Refresh clears those first. The reset
        /// runs before the check so that the marks the check sets are not wiped.
        /// </summary>
        internal void Fill(Domain.PlcInformationModel.PlcInformationModel plcModel, InformationModel infoModel)
        {
            _lstRootNodes.Clear();
            foreach(var node in PlcInformationModelViewService.Instance.TopLevelTypes(plcModel))
            {
                _lstRootNodes.Add(CreateTypeRootNode(plcModel, infoModel, node));
            }
            this.ResetErrorStatesInAllNodes(plcModel);
            this.CheckInvalidReferencesInAllNodes(plcModel);
        }

        internal delegate void GenericTreeTraversingAction(Domain.PlcInformationModel.PlcInformationModel plcModel, PlcInformationModelTypeNode typeNode, PlcInformationModelTypeMemberNode typeMemberNode);

        /// <summary>
        /// Visits only the direct member children of each root and passes the parent type along, so
        /// the action runs once per member. Reading ChildCount builds the children, and a root
        /// without member children is never visited.
        /// </summary>
        private void TraverseTree(Domain.PlcInformationModel.PlcInformationModel plcModel, GenericTreeTraversingAction action)
        {
            foreach (var typeNode in _lstRootNodes)
            {
                var cCount = typeNode.ChildCount;
                for (int ii = 0; ii < cCount; ++ii)
                {
                    var typeMemberNode = typeNode.GetChild(ii) as PlcInformationModelTypeMemberNode;
                    if (null != typeMemberNode)
                    {
                        action(plcModel, typeNode, typeMemberNode);
                    }
                }
            }
        }

        private void ResetErrorStatesInAllNodes(Domain.PlcInformationModel.PlcInformationModel plcModel)
        {
            this.TraverseTree(plcModel,
                (currentModel, typeNode, typeMemberNode) =>
                {
                    typeNode.ErrorState = EErrorState.None;
                    typeMemberNode.ErrorState = EErrorState.None;
                });
        }

        private void CheckInvalidReferencesInAllNodes(Domain.PlcInformationModel.PlcInformationModel plcModel)
        {
            this.TraverseTree(plcModel,
                (currentModel, typeNode, typeMemberNode) =>
                {
                    int iNodeId = typeMemberNode.TypeMemberNode.PlcModelTypeId;
                    // A negative id means no PLC type reference. A non-negative id missing from
                    // the PLC model, for example 5, marks both the member and its parent type as
                    // InvalidTypeReference.
                    if (0 <= iNodeId && null == plcModel.TypeNodeForId(iNodeId))
                    {
                        typeNode.ErrorState = EErrorState.InvalidTypeReference;
                        typeMemberNode.ErrorState = EErrorState.InvalidTypeReference;
                    }
                });
        }

        internal void Refresh(Domain.PlcInformationModel.PlcInformationModel plcModel, InformationModel infoModel)
        {
            base.UnderlyingModel.ClearRootNodes();
            this.Fill(plcModel, infoModel);
            // Fill only rebuilds the full list; nothing is visible until ApplyFilter adds the
            // matching roots.
            this.ApplyFilter();
        }

        /// <summary>
        /// Appends roots without clearing, so callers must clear UnderlyingModel first or rows
        /// would appear twice.
        /// </summary>
        private void ApplyFilter()
        {
            foreach (var node in this._lstRootNodes)
            {
                if (node.MatchesFilter(this._stFilter, this._eFilterToApply))
                {
                    base.UnderlyingModel.AddRootNode(node);
                }
            }
        }

        /// <summary>
        /// The renderers get the same text so their highlighting follows the rows that remain
        /// visible.
        /// </summary>
        internal void SetFilter(string stFilter)
        {
            this._stFilter = stFilter;
            this._renderer1.Filter = stFilter;
            this._renderer2.Filter = stFilter;
            base.UnderlyingModel.ClearRootNodes();
            this.ApplyFilter();
        }

        internal EPlcInformationModelFilter FilterColumns
        {
            get
            {
                return this._eFilterToApply;
            }
            set
            {
                this._eFilterToApply = value;
                this._renderer1.RelevantColumns = value;
                this._renderer2.RelevantColumns = value;
                base.UnderlyingModel.ClearRootNodes();
                ApplyFilter();
            }
        }


        private PlcInformationModelTypeNode CreateTypeRootNode(Domain.PlcInformationModel.PlcInformationModel plcModel, InformationModel infoModel, PlcModelTypeNode node)
        {
            AddressSpaceNode uaType = PlcInformationModelService.Instance.TypeOfInstance(infoModel, node);
            PlcInformationModelTypeNode tableNode = new PlcInformationModelTypeNode(this._presenter)
            {
                Name = node.Name,
                UaType = PlcInformationModelViewService.Instance.OpcUaTypeTextForNode(infoModel, uaType, null),
                Model = this,
                PlcModel = plcModel,
                UAModel = infoModel,
                TypeNode = node,
            };
            return tableNode;
        }

        internal void Clear()
        {
            base.UnderlyingModel.ClearRootNodes();
        }

        /// <summary>
        /// Searches only the visible roots, so a root hidden by the filter yields null; the index
        /// refers to the position under the Sentinel.
        /// </summary>
        internal PlcInformationModelTypeNode FindNode(ExpandedNodeId nodeId, int iInstanceId)
        {
            int i = this.GetIndex(nodeId, iInstanceId);
            if (0 <= i)
            {
                return base.UnderlyingModel.Sentinel.GetChild(i) as PlcInformationModelTypeNode;
            }
            else
            {
                return null;
            }
        }

        internal PlcInformationModelTypeMemberNode FindNode(ExpandedNodeId nodeId, int iInstanceId, int iTypeMemberNodeId)
        {
            var typeNode = FindNode(nodeId, iInstanceId);
            if (null == typeNode)
            {
                return null;
            }
            return typeNode.FindNode(iTypeMemberNodeId);
        }

        internal int GetIndex(PlcInformationModelTypeNode node)
        {
            return GetIndex(node.TypeNode.TypeNodeId, node.TypeNode.Id);
        }

        /// <summary>
        /// Linear search that stops at the first root representing the ids and returns -1 when none
        /// does.
        /// </summary>
        private int GetIndex(ExpandedNodeId nodeId, int iInstanceId)
        {
            var cCount = base.UnderlyingModel.Sentinel.ChildCount;
            bool bDone = false;
            int ii = 0;
            int iRetVal = -1;
            while (!bDone && ii < cCount)
            {
                PlcInformationModelTypeNode node = base.UnderlyingModel.Sentinel.GetChild(ii) as PlcInformationModelTypeNode;
                if (null != node)
                {
                    bDone = node.Represents(nodeId, iInstanceId);
                }
                if (bDone)
                {
                    iRetVal = ii;
                }
                else
                {
                    ++ii;
                }
            }
            return iRetVal;
        }

        /// <summary>
        /// Sorting by a column uses this comparer with the requested direction.
        /// </summary>
        protected override IComparer CreateComparer(int nColumn, bool bAscending)
        {
            return new PlcInformationModelComparer(nColumn, bAscending);
        }
   }
}
