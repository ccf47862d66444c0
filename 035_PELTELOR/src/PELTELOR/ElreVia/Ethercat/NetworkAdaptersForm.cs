/*
 * Dialog that lists network adapters in a tree table and lets the user pick one. A caller fills it
 * through AddAdapter, shows it, and then reads GetSelectedAdapter. Each adapter becomes a
 * childless root node in NetworkAdapterModel, and NetworkAdapterNode maps column indexes to the
 * adapter's MAC address, name and description. The OK button and a double-click both close the
 * form with DialogResult.OK, while the abort button disposes the form.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Ethercat
{
	public class NetworkAdaptersForm : System.Windows.Forms.Form
    {
        #region Controls

        private System.Windows.Forms.Button _btAbort;
        private System.Windows.Forms.Button _btOk;
        private TreeTableView _adapterTree;
        #endregion

        private readonly NetworkAdapterModel m_model;
        
        #region Constructor

		public NetworkAdaptersForm()
		{
			InitializeComponent();
			// The model is created after InitializeComponent, which sets the tree's Model to null,
			// so this assignment is what connects the view to the adapter list.
			m_model = new NetworkAdapterModel();
			_adapterTree.Model = m_model;
		}

		#endregion

        #region Methods

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkAdaptersForm));
			this._btAbort = new System.Windows.Forms.Button();
			this._btOk = new System.Windows.Forms.Button();
			this._adapterTree = new TreeTableView();
			this.SuspendLayout();
			resources.ApplyResources(this._btAbort, "_btAbort");
			this._btAbort.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this._btAbort.Name = "_btAbort";
			this._btAbort.Click += new System.EventHandler(this.Abort_Click);
			resources.ApplyResources(this._btOk, "_btOk");
			this._btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btOk.Name = "_btOk";
			this._btOk.Click += new System.EventHandler(this.OkButton_Click);
			this._adapterTree.AllowColumnReorder = false;
			resources.ApplyResources(this._adapterTree, "_adapterTree");
			this._adapterTree.AutoRestoreSelection = false;
			this._adapterTree.BackColor = System.Drawing.SystemColors.Window;
			this._adapterTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._adapterTree.DoNotShrinkColumnsAutomatically = false;
			this._adapterTree.ForceFocusOnClick = false;
			this._adapterTree.GridLines = false;
			this._adapterTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._adapterTree.ImmediateEdit = false;
			this._adapterTree.Indent = 20;
			this._adapterTree.KeepColumnWidthsAdjusted = false;
			this._adapterTree.Model = null;
			this._adapterTree.MultiSelect = true;
			this._adapterTree.Name = "_adapterTree";
			this._adapterTree.NoSearchStrings = false;
			this._adapterTree.OnlyWhenFocused = false;
			this._adapterTree.OpenEditOnDblClk = false;
			this._adapterTree.ReadOnly = false;
			this._adapterTree.Scrollable = true;
			this._adapterTree.ShowLines = true;
			this._adapterTree.ShowPlusMinus = true;
			this._adapterTree.ShowRootLines = true;
			this._adapterTree.ToggleOnDblClk = false;
			this._adapterTree.DoubleClick += new System.EventHandler(this.AdapterTree_DoubleClick);
			this.AcceptButton = this._btOk;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._btAbort;
			this.ControlBox = false;
			this.Controls.Add(this._adapterTree);
			this.Controls.Add(this._btOk);
			this.Controls.Add(this._btAbort);
			this.Name = "NetworkAdaptersForm";
			this.ResumeLayout(false);
		}

		public void AddAdapter(NetworkAdapter adapter)
		{
			m_model.AddAdapter(adapter);
			// Column widths are refitted after every added row so that the longest text in each
			// column stays visible.
			for (int i=0; i<_adapterTree.Columns.Count; i++)
			{
				_adapterTree.AdjustColumnWidth(i,true);
			}
		}

		public NetworkAdapter GetSelectedAdapter()
		{
			// MultiSelect is enabled, but only the first selected node is used; with no selection
			// the method falls through to null.
			if (0<_adapterTree.SelectedNodes.Count)
			{
				try
				{
					TreeTableViewNode node = _adapterTree.SelectedNodes[0];
					// A model node of another type makes the cast throw; the exception is traced
					// and null is returned.
					NetworkAdapterNode adapterNode = (NetworkAdapterNode)_adapterTree.GetModelNode(node);
					if (null!=adapterNode)
					{
						return adapterNode.Adapter;
					}
				}
				catch (Exception e)
				{
					Trace.TraceError(e.Message);
				}
			}
			return null;
		}
        #endregion
        
        #region Event handling

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.OK;
			this.Close();
		}

		
		private void Abort_Click(object sender, System.EventArgs e)
		{
			this.Dispose();
		}

		private void AdapterTree_DoubleClick(object sender, System.EventArgs e)
		{
			this.DialogResult=DialogResult.OK;
			this.Close();
		}
		
		#endregion
	}

	/// <summary>
	/// The following class helps to add/remove adapters to the network list.
	/// </summary>
	internal class NetworkAdapterModel : AbstractTreeTableModel
	{
		public NetworkAdapterModel()
		{
			UnderlyingModel.AddColumn(Strings.ColumnMacAddress, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.ColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.ColumnDescription, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		public void AddAdapter(NetworkAdapter adapter)
		{
			NetworkAdapterNode node = new NetworkAdapterNode(adapter);
			UnderlyingModel.AddRootNode(node);
		}
	}

	/// <summary>
	/// Model Node for the NetworkAdapter. Only needed for the layout
	/// management of the tree table view.
	/// </summary>
	internal class NetworkAdapterNode : ITreeTableNode
	{
		private readonly NetworkAdapter _adapter;
		
		public NetworkAdapterNode(NetworkAdapter adapter)
		{
			_adapter = adapter;
		}

		public NetworkAdapter Adapter
		{
			get
			{
				return _adapter;
			}
		}

		#region ITreeTableNode Members

		public int ChildCount
		{
			get 
			{
				// Adapters are flat rows, so every node reports no children, no parent and no
				// editable cells.
				return 0;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// no children
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return 0;
		}

		public object GetValue(int nColumnIndex)
		{
			// Column indexes follow the order of the AddColumn calls in the NetworkAdapterModel
			// constructor: 0 is the MAC address, 1 the name and 2 the description; any other index
			// yields null.
			switch (nColumnIndex)
			{
				case 0:
					return _adapter.stMacAddress;
				case 1:
					return _adapter.stName;
				case 2:
					return _adapter.stDescription;
				default:
					return null;
			}
		}

		public bool HasChildren
		{
			get 
			{
				return false;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get 
			{
				return null;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// ignore
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// ignore
		}

		#endregion
	}
}
