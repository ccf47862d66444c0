using System;
using System.Collections;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
	/// <summary>
	/// TableModel for the rights.
    /// Every group stand for a node.
    /// There are 4 columns: Name of the group and Operable, Visible and Invisible.
	/// </summary>
	public class AccessRightsModel : DefaultTreeTableModel
	{
		#region Constructors
		/// <summary>
		/// Super contructor.
		/// 4 columns are added.
		/// </summary>
		public AccessRightsModel() 
		{
			//column headers for the model must exactly match those in AccessRightsDialog
			AddColumn(Strings.UserGroup, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
			// This column order fixes COLIDX_OPERABLE = 1, COLIDX_VISIBLE = 2 and COLIDX_INVISIBLE
			// = 3, with the group name at 0. AccessRightsDialog also reads columns 2 and 3 by
			// number.
			AddColumn(Strings.Operable, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
			AddColumn(Strings.OnlyVisible, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox,true);
			AddColumn(Strings.Invisible, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox,true);
		}
		#endregion
		#region Model Construction
		/// <summary>
		/// creates a new model for a list of groupnames and AccessRightTypes. 
		/// Every group needs a Accessright. The best use for groupsAndRights is the complete InfoList.
		/// </summary>
		/// <param name="groupsAndRights">a list of a IVisuAccessRightInfo.
		/// Every IVisuAccessRightInfo object stands for one group.</param>
		/// <param name="bLayerModel">true if the hierarchical model was selected</param>
		public void Initialize(ArrayList groupsAndRights, bool bLayerModel)
		{
			//save the information of the initialized model.
			_bUseLayerModel = bLayerModel;
			// Kept by reference. Node i stands for list entry i, and UpdateGroupsAndRights relies
			// on that pairing.
			_groupsAndRights = groupsAndRights;

			_nodes = new AccessRightsNode[groupsAndRights.Count];
			
			//Every group will be a node
			int count = 0;
			// Each entry is cast to IVisuAccessRightInfo, so any other entry type throws
			// InvalidCastException.
			foreach (IVisuAccessRightInfo groupNameAndRight in groupsAndRights)
			{
				AccessRightsNode node = new AccessRightsNode(groupNameAndRight, this);
				AddRootNode(node);
				_nodes[count] = node;
				count ++;
			}
		}
		#endregion
		#region Behaviour

		/// <summary>
		/// This method will initiate to update the specified node's cell data. This is done
		/// by calling RaiseChanged() which will result in the underlying tree table to deal with 
		/// updating node cells.
		/// </summary>
		/// <param name="node">The node, whose cell data should be updated.</param>
		public void UpdateNode(AccessRightsNode node)
		{
			// The node must be a root node of this model, since its index is taken among the
			// sentinel's children.
			RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(node), node));
		}
		/// <summary>
		/// Checks if the model uses the hierarchical rights mode.
		/// </summary>
		/// <returns>true if hierarchical rights mode is enabled, else false.</returns>
		public bool UseLayerModel()
		{
			return _bUseLayerModel;
		}

		/// <summary>
		/// Gets all groups rights objects.
		/// </summary>
		/// <returns>an Array of nodes.</returns>
		public AccessRightsNode[] GetAllNodes()
		{
			return _nodes;
		}

		/// <summary>
        /// Set index of one node to let the grid view show which node was selected
		/// </summary>
		/// <param name="index"> This is the shown index of the node.</param>
		public void SetChangedNodeIndex(int index)
		{
			_iIndex = index;
		}

		/// <summary>
		/// Gets the changed node index.
		/// </summary>
		/// <returns>The index of the last edited node, -1 if none.</returns>
		public int GetChangedNodeIndex()
		{
			return _iIndex;
		}
		
		/// <summary>
		/// Updates the GroupsAndRights object, so that the IVisualGroupRightsProvider can use it
		/// to assign the new rights to all nodes.
		/// </summary>
		public void UpdateGroupsAndRights()
		{
			IVisuAccessRightInfo currenRightinfo = APEnvironment.CreateVisuAccessRightInfo();
			for(int i = 0; i<_nodes.Length; i++)
			{
				AccessRightsNode node = (AccessRightsNode)_nodes[i];
				currenRightinfo = (IVisuAccessRightInfo)_groupsAndRights[i];
				// The checks run in the order operable, visible, invisible, so when several boxes
				// are set the last one wins: invisible beats visible, which beats operable. With
				// no box set, the right stays unchanged.
				if((bool)((ITreeTableNode)node).GetValue(COLIDX_OPERABLE))
				{
					currenRightinfo.AccessRight = VisuAccessRightType.Operable;
				}
				if((bool)((ITreeTableNode)node).GetValue(COLIDX_VISIBLE))
				{
					currenRightinfo.AccessRight = VisuAccessRightType.OnlyVisible;
				}
				if((bool)((ITreeTableNode)node).GetValue(COLIDX_INVISIBLE))
				{
					currenRightinfo.AccessRight = VisuAccessRightType.Invisible;
				}
				// The value is written back into the list shared with AccessRightsDialog.
				_groupsAndRights[i] = currenRightinfo;
			}
			// Raised once after every group is written, so a handler checking the hierarchy sees
			// the complete list.
			if(RightsChanged != null)
			{
 			   RightsChanged();
			}
		}

		#endregion

		#region Fields
		/// <summary>
		/// column index for visualElement is operable
		/// </summary>
		public const int COLIDX_OPERABLE = 1;

		/// <summary>
		/// column index for visualElement is visible
		/// </summary>
		public const int COLIDX_VISIBLE = 2;

		/// <summary>
		/// column index for visualElement is invisible
		/// </summary>
		public const int COLIDX_INVISIBLE = 3;


		/// <summary>
		/// true if layer model used.
		/// </summary>
		private bool _bUseLayerModel;

		/// <summary>
		/// Array of all _nodes.
		/// </summary>
		private AccessRightsNode[] _nodes;
		
		/// <summary>
		/// List of all groups and their rights.
		/// </summary>
		private ArrayList _groupsAndRights;
        	
        /// <summary>
        /// is called if a Tableview-Node-Accessright changed
        /// </summary>
        public event GroupAndRightsEventHandler RightsChanged;

		/// <summary>
		/// contains the index of last edited node 
		/// </summary>
		private int _iIndex = -1;

		#endregion
	}
}
