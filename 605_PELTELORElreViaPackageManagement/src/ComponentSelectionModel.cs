/*
 * Presents the package's selectable components as a one-column tree with checked or unchecked
 * icons, backed by an installation context that holds the real selection. The model's constructor
 * makes a ComponentNode for each selectable top-level component, and each node builds its own
 * selectable children recursively, so the tree shape is fixed at construction. Nodes keep no
 * selection state: each GetValue asks the model, which asks the context. SelectComponent writes to
 * the context, raises a change event for every node and then raises SelectionChanged, so views
 * repaint each icon against the new state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	internal class ComponentSelectionModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Source of all selection state; nodes read it through IsComponentSelected and never cache
		/// it.
		/// </summary>
		private IPackageInstallationContext _context;
		
		internal ComponentSelectionModel(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			
			_context = context;
			
			// Single column whose cells are drawn as icon plus label, matching the
			// IconLabelTreeTableViewCellData that ComponentNode.GetValue returns.
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			foreach (IComponent component in context.Package.Components)
			{
				// A component with Selectable not true is left out together with its whole
				// subtree, because children are only built inside ComponentNode.
				if (component.Selectable == true)
				{
					UnderlyingModel.AddRootNode(new ComponentNode(component, this, null));
				}
			}
		}
		
		internal bool IsComponentSelected(IComponent component)
		{
			if (component == null)
				throw new ArgumentNullException("component");

			return _context.IsComponentSelected(component.Id);
		}
		
		internal void SelectComponent(IComponent component, bool bSelect)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			
			// A failing selection is reported through the message service rather than thrown, so
			// the refresh and the event below still run and the view shows whatever state the
			// context kept.
			try
			{
				_context.SelectComponent(component.Id, bSelect);
			}
			catch (Exception x)
			{
				APEnvironment.MessageService.Error(x.Message, "PackageManagerUIGeneralErrorDuringSelectingComponent");
			}
			
			// Every node is refreshed, not just the clicked one, because each icon is computed
			// from the context and the model does not track which ones the change affected.
			UpdateAllNodes(UnderlyingModel.Sentinel);
			
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		internal event EventHandler SelectionChanged;
		
		/// <summary>
		/// Depth-first walk: for each child it raises a change addressed by parent and index, then
		/// recurses into that child, so starting at the sentinel reaches every node once.
		/// </summary>
		private void UpdateAllNodes(ITreeTableNode node)
		{
			for (int i = 0; i < node.ChildCount; i++)
			{
				RaiseChanged(new TreeTableModelEventArgs(node, i, node.GetChild(i)));
				this.UpdateAllNodes(node.GetChild(i));
			}
		}
	}

	/// <summary>
	/// Read-only tree node for one component; its children array is built once in the constructor
	/// and afterwards only reordered by SwapChildren.
	/// </summary>
	internal class ComponentNode : ITreeTableNode
	{
		internal ComponentNode(IComponent component, ComponentSelectionModel model, ComponentNode parentNode)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			
			if (model == null)
				throw new ArgumentNullException("model");
			
			_component = component;
			_model = model;
			_parentNode = parentNode;
			// Children are built recursively with this node as their parent, so Parent links run
			// back to a root, where the parent is null.
			List<ComponentNode> nodeList = new List<ComponentNode>();
			if (component.ChildComponents != null)
			{
				foreach (IComponent childComponent in component.ChildComponents)
				{
					if (childComponent.Selectable == true)
					{
						ComponentNode childNode = new ComponentNode(childComponent, model, this);
						nodeList.Add(childNode);
					}
				}
			}
			// Kept as an array so GetChild, GetIndex and SwapChildren all work by position.
			_childNodes = nodeList.ToArray();
		}

		internal IComponent Component
		{
			get { return _component; }
		}
		
		public int ChildCount
		{
			get { return _childNodes.Length; }
		}
		
		public ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}
		
		public int GetIndex(ITreeTableNode node)
		{
			return Array.IndexOf(_childNodes, node);
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				Image image;
				// Queried on every call, so the icon follows the context after SelectComponent
				// without the node being told.
				if (_model.IsComponentSelected(_component) == true)
					image = IMAGE_CHECKED;
				else
					image = IMAGE_UNCHECKED;
				
				return new IconLabelTreeTableViewCellData(image, _component.Name.LocalizedString);
			}
			else
				throw new ArgumentOutOfRangeException("nColumnIndex");
		}
		
		public bool HasChildren
		{
			get { return _childNodes.Length > 0; }
		}
		
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		
		public ITreeTableNode Parent
		{
			get { return _parentNode; }
		}
		
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}
		
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			ComponentNode temp = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = temp;
		}		

		/// <summary>
		/// Built once per type from the icon handles and shared by all nodes.
		/// </summary>
		private static Image IMAGE_CHECKED = Bitmap.FromHicon(Resources.Ico_Checked.Handle);
		private static Image IMAGE_UNCHECKED = Bitmap.FromHicon(Resources.Ico_Unchecked.Handle);

		private ComponentNode[] _childNodes;
		private IComponent _component;
		private ComponentSelectionModel _model;
		private ComponentNode _parentNode;
	}
}
