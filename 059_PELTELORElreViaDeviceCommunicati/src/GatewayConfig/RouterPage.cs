/*
 * Shows the gateway's router instances as a tree and edits them through right-click menus. Each
 * router node can hold a main-net node and a container of subnet nodes. Menu actions call the
 * GatewayController first and change the tree only when the controller returns a driver, an
 * instance or success. Selecting a node shows its details in the embedded NodeDetailsPage.
 * Initialize must run before any menu action, and ShowRouter fills the tree and binds the
 * router-wide settings.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TD.SandBar;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig;

public class RouterPage : UserControl, IMenuContext
{
	private GatewayController _controller;

	/// <summary>
	/// Replaced by a fresh model on each ShowRouter call; routers are added and removed as root
	/// nodes under its Sentinel.
	/// </summary>
	private DefaultTreeTableModel _model = new DefaultTreeTableModel();

	/// <summary>
	/// Holds no permanent items; OnTreeViewMouseUp adds a context menu to it only while that menu
	/// is being shown.
	/// </summary>
	private MenuBar _menuBar;

	private bool _bIsInitialized;

	/// <summary>
	/// True while a context menu is being shown, so a further right mouse-up in that time opens no
	/// second menu.
	/// </summary>
	private bool _bInContextMenu;

	private IContainer components;

	private TreeTableView routerTreeTableView;

	private CheckBox enableParallelRoutingCheckBox;

	private TextBox maxRoutersTextBox;

	private Label label1;

	private NodeDetailsPage detailsPage;

	private BindingSource cmpRouterBindingSource;

	private ErrorProvider errorProvider;

	public bool IsInitialized => _bIsInitialized;

	public RouterPage()
	{
		InitializeComponent();
		_menuBar = new MenuBar();
		_menuBar.Renderer = new WhidbeyRenderer();
		routerTreeTableView.MouseUp += OnTreeViewMouseUp;
	}

	private void OnTreeViewMouseUp(object sender, MouseEventArgs e)
	{
		if ((object)sender == routerTreeTableView)
		{
			ITreeTableNode selectedNode = GetSelectedNode();
			if (!_bInContextMenu && e.Button == MouseButtons.Right)
			{
				// selectedNode is null when nothing is selected, which yields the menu whose only
				// entry creates a router.
				MenuBarItem menuBarItem = CreateContextMenu(selectedNode);
				try
				{
					_bInContextMenu = true;
					Point location = e.Location;
					// Places the menu two pixels to the right of the cursor.
					location.X += 2;
					location.Y = location.Y;
					// The item is attached to the menu bar only for the call to Show, and the
					// finally block detaches it even if Show throws.
					_menuBar.Items.Add(menuBarItem);
					menuBarItem.Show(sender as Control, location);
				}
				finally
				{
					_menuBar.Items.Remove(menuBarItem);
					_bInContextMenu = false;
				}
			}
		}
	}

	/// <summary>
	/// Nodes implementing IRouterPageContextMenuProvider build their own menu, given this page; any
	/// other node, or none, gets a menu whose only entry creates a router.
	/// </summary>
	internal MenuBarItem CreateContextMenu(ITreeTableNode selectedNode)
	{
		if (selectedNode is IRouterPageContextMenuProvider iRouterPageContextMenuProvider)
		{
			return iRouterPageContextMenuProvider.CreateContextMenu(this);
		}
		MenuBarItem menuBarItem = new MenuBarItem();
		MenuButtonItem menuButtonItem = new MenuButtonItem(Res.MenuNewRouter, delegate
		{
			CreateRouter();
		});
		menuButtonItem.Icon = MenuIcons.NewRouter;
		menuBarItem.Items.Add(menuButtonItem);
		return menuBarItem;
	}

	internal MenuBarItem CreateContextMenu(RouterNode routerNode)
	{
		MenuBarItem menuBarItem = new MenuBarItem();
		MenuButtonItem menuButtonItem = new MenuButtonItem(Res.MenuNewRouter, delegate
		{
			CreateRouter();
		});
		menuButtonItem.Icon = MenuIcons.NewRouter;
		MenuButtonItem menuButtonItem2 = new MenuButtonItem(Res.MenuDelete, delegate
		{
			DeleteRouter(routerNode);
		});
		menuButtonItem2.Icon = MenuIcons.Delete;
		MenuButtonItem menuButtonItem3 = new MenuButtonItem(Res.MenuSetMainNet, delegate
		{
			ChangeMainnet(routerNode);
		});
		menuBarItem.Items.Add(menuButtonItem);
		menuBarItem.Items.Add(menuButtonItem2);
		menuBarItem.Items.Add(menuButtonItem3);
		return menuBarItem;
	}

	/// <summary>
	/// A subnet node directly under a router is that router's main net, as ChangeMainnet and
	/// ShowRouter insert it, so it offers changing or removing the main net. Any other subnet sits
	/// in the router's subnet container and can only be removed.
	/// </summary>
	internal MenuBarItem CreateContextMenu(SubnetNode subnetNode)
	{
		MenuBarItem menuBarItem = new MenuBarItem();
		if (subnetNode.Parent is RouterNode)
		{
			RouterNode routerNode = subnetNode.Parent as RouterNode;
			MenuButtonItem menuButtonItem = new MenuButtonItem(Res.MenuSetMainNet, delegate
			{
				ChangeMainnet(routerNode);
			});
			MenuButtonItem menuButtonItem2 = new MenuButtonItem(Res.MenuRemove, delegate
			{
				RemoveMainnet(routerNode);
			});
			menuButtonItem2.Icon = MenuIcons.Remove;
			menuBarItem.Items.Add(menuButtonItem);
			menuBarItem.Items.Add(menuButtonItem2);
		}
		else
		{
			MenuButtonItem menuButtonItem3 = new MenuButtonItem(Res.MenuRemove, delegate
			{
				RemoveSubnet(subnetNode);
			});
			menuButtonItem3.Icon = MenuIcons.Remove;
			menuBarItem.Items.Add(menuButtonItem3);
		}
		return menuBarItem;
	}

	internal MenuBarItem CreateContextMenu(ContainerNode subnetNode)
	{
		MenuBarItem menuBarItem = new MenuBarItem();
		RouterNode routerNode = subnetNode.Parent as RouterNode;
		MenuButtonItem menuButtonItem = new MenuButtonItem(Res.MenuAdd, delegate
		{
			AddSubnet(routerNode);
		});
		menuButtonItem.Icon = MenuIcons.Add;
		menuBarItem.Items.Add(menuButtonItem);
		return menuBarItem;
	}

	private void RemoveSubnet(SubnetNode subnetNode)
	{
		// A subnet's parent is the router's subnet container, so the router is two levels up; the
		// tree node is removed first, then the controller drops the driver reference.
		if (subnetNode.Parent.Parent is RouterNode routerNode)
		{
			routerNode.SubnetNode.RemoveChild(subnetNode);
			_controller.RemoveSubnet(routerNode.UserObject, subnetNode.DriverRef);
		}
	}

	private void AddSubnet(RouterNode routerNode)
	{
		// A null reference from the controller leaves the tree unchanged; otherwise the new subnet
		// is appended and selected.
		IBlockDriverReference iBlockDriverReference = _controller.AssignSubnetDriver(routerNode.UserObject);
		if (iBlockDriverReference != null)
		{
			SubnetNode subnetNode = new SubnetNode(iBlockDriverReference);
			routerNode.SubnetNode.AddChild(subnetNode);
			SelectNode(subnetNode);
		}
	}

	/// <summary>
	/// A newly selected node gets its details through the SelectionChanged handler. If the node was
	/// already selected, as when ChangeMainnet gives the existing main-net node a new driver, the
	/// selection does not change, so details are redisplayed directly. Either way the node is
	/// scrolled into view.
	/// </summary>
	private void SelectNode(ITreeTableNode node)
	{
		TreeTableViewNode viewNode = routerTreeTableView.GetViewNode(node);
		if (viewNode != null)
		{
			if (!viewNode.Selected)
			{
				viewNode.Selected = true;
			}
			else
			{
				DisplayNodeDetails(node);
			}
			viewNode.EnsureVisible(0);
		}
	}

	private void ChangeMainnet(RouterNode routerNode)
	{
		IBlockDriverReference iBlockDriverReference = _controller.ChangeMainNetDriver(routerNode.UserObject);
		if (iBlockDriverReference != null)
		{
			// The first main net is inserted at index 0 so it sits above the subnet container;
			// later changes only replace the driver reference on the existing node.
			if (routerNode.MainNetNode == null)
			{
				routerNode.MainNetNode = new SubnetNode(iBlockDriverReference);
				routerNode.InsertChild(0, routerNode.MainNetNode);
			}
			else
			{
				routerNode.MainNetNode.DriverRef = iBlockDriverReference;
			}
			SelectNode(routerNode.MainNetNode);
		}
	}

	private void RemoveMainnet(RouterNode routerNode)
	{
		if (routerNode.MainNetNode != null)
		{
			// The controller drops the reference before the node leaves the tree, and clearing
			// MainNetNode makes a later ChangeMainnet insert a new node; selection then moves to
			// the router.
			_controller.RemoveMainNetDriverRef(routerNode.UserObject);
			routerNode.RemoveChild(routerNode.MainNetNode);
			routerNode.MainNetNode = null;
			SelectNode(routerNode);
		}
	}

	private void DeleteRouter(RouterNode routerNode)
	{
		if (routerNode != null)
		{
			CmpRouterInstance userObject = routerNode.UserObject;
			// The tree node is removed only when the controller reports the instance deleted.
			if (_controller.DeleteRouterInstance(userObject))
			{
				_model.RemoveRootNode(routerNode);
			}
		}
	}

	private void CreateRouter()
	{
		CmpRouterInstance cmpRouterInstance = _controller.CreateRouterInstance();
		if (cmpRouterInstance != null)
		{
			RouterNode routerNode = new RouterNode(cmpRouterInstance, _model, _model.Sentinel);
			_model.AddRootNode(routerNode);
			SelectNode(routerNode);
		}
	}

	public void Initialize(GatewayController controller)
	{
		_controller = controller;
		// Gives the controller a reference back to this page and passes it on to the details page;
		// the menu actions all go through _controller.
		_controller.RouterPage = this;
		detailsPage.Initialize(controller);
	}

	private void RouterPage_Load(object sender, EventArgs e)
	{
	}

	private void routerTreeTableView_SelectionChanged(object sender, EventArgs e)
	{
		ITreeTableNode selectedNode = GetSelectedNode();
		DisplayNodeDetails(selectedNode);
	}

	/// <summary>
	/// Nodes that implement IDetailsProvider fill the details page themselves; anything else,
	/// including null, shows the unknown-node view.
	/// </summary>
	private void DisplayNodeDetails(ITreeTableNode node)
	{
		if (node is IDetailsProvider detailsProvider)
		{
			detailsProvider.ShowDetails(detailsPage);
		}
		else
		{
			detailsPage.ShowUnknownNode();
		}
	}

	/// <summary>
	/// Returns the model node of the first selected view node, or null when nothing is selected.
	/// </summary>
	private ITreeTableNode GetSelectedNode()
	{
		SelectedTreeTableViewNodeCollection selectedNodes = routerTreeTableView.SelectedNodes;
		if (selectedNodes.Count > 0)
		{
			TreeTableViewNode selected = selectedNodes[0];
			return routerTreeTableView.GetModelNode(selected);
		}
		return null;
	}

	internal void ShowRouter(CmpRouter cmpRouter, List<CmpRouterInstance> routers)
	{
		// Binding cmpRouter drives the parallel-routing check box and the max-routers text box,
		// and the error provider reads errors through the same binding source.
		cmpRouterBindingSource.DataSource = cmpRouter;
		errorProvider.DataSource = cmpRouterBindingSource;
		// Each call builds a new single-column model, so a previous tree is discarded rather than
		// merged.
		_model = new DefaultTreeTableModel();
		_model.AddColumn("Router", HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
		foreach (CmpRouterInstance router in routers)
		{
			RouterNode routerNode = new RouterNode(router, _model, _model.Sentinel);
			// The main net goes in at index 0 before the subnet nodes are added, keeping it first
			// among the router's children.
			if (router.MainNet != null)
			{
				routerNode.MainNetNode = new SubnetNode(router.MainNet);
				routerNode.InsertChild(0, routerNode.MainNetNode);
			}
			_model.AddRootNode(routerNode);
			foreach (IBlockDriverReference subnetInterface in router.SubnetInterfaces)
			{
				routerNode.SubnetNode.AddChild(new SubnetNode(subnetInterface));
			}
		}
		maxRoutersTextBox.Text = cmpRouter.MaxRouters.ToString();
		routerTreeTableView.Model = _model;
		routerTreeTableView.ExpandAll();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// The max-routers text box writes back to CmpRouter on every property change, not only when
	/// focus leaves it.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RouterPage));
		this.routerTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
		this.enableParallelRoutingCheckBox = new System.Windows.Forms.CheckBox();
		this.cmpRouterBindingSource = new System.Windows.Forms.BindingSource(this.components);
		this.maxRoutersTextBox = new System.Windows.Forms.TextBox();
		this.label1 = new System.Windows.Forms.Label();
		this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
		this.detailsPage = new NodeDetailsPage();
		((System.ComponentModel.ISupportInitialize)this.cmpRouterBindingSource).BeginInit();
		((System.ComponentModel.ISupportInitialize)this.errorProvider).BeginInit();
		base.SuspendLayout();
		this.routerTreeTableView.AllowColumnReorder = false;
		resources.ApplyResources(this.routerTreeTableView, "routerTreeTableView");
		this.routerTreeTableView.AutoRestoreSelection = false;
		this.routerTreeTableView.BackColor = System.Drawing.SystemColors.Window;
		this.routerTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
		this.routerTreeTableView.DoNotShrinkColumnsAutomatically = false;
		this.routerTreeTableView.ForceFocusOnClick = false;
		this.routerTreeTableView.GridLines = false;
		this.routerTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		this.routerTreeTableView.ImmediateEdit = false;
		this.routerTreeTableView.Indent = 20;
		this.routerTreeTableView.KeepColumnWidthsAdjusted = true;
		this.routerTreeTableView.Model = null;
		this.routerTreeTableView.MultiSelect = false;
		this.routerTreeTableView.Name = "routerTreeTableView";
		this.routerTreeTableView.NoSearchStrings = false;
		this.routerTreeTableView.OnlyWhenFocused = false;
		this.routerTreeTableView.OpenEditOnDblClk = false;
		this.routerTreeTableView.ReadOnly = false;
		this.routerTreeTableView.Scrollable = true;
		this.routerTreeTableView.ShowLines = true;
		this.routerTreeTableView.ShowPlusMinus = true;
		this.routerTreeTableView.ShowRootLines = true;
		this.routerTreeTableView.ToggleOnDblClk = false;
		this.routerTreeTableView.SelectionChanged += new System.EventHandler(routerTreeTableView_SelectionChanged);
		resources.ApplyResources(this.enableParallelRoutingCheckBox, "enableParallelRoutingCheckBox");
		this.enableParallelRoutingCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.cmpRouterBindingSource, "EnableParallelRouting", true));
		this.enableParallelRoutingCheckBox.Name = "enableParallelRoutingCheckBox";
		this.enableParallelRoutingCheckBox.UseVisualStyleBackColor = true;
		this.cmpRouterBindingSource.DataSource = typeof(PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.CmpRouter);
		this.maxRoutersTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.cmpRouterBindingSource, "MaxRouters", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
		resources.ApplyResources(this.maxRoutersTextBox, "maxRoutersTextBox");
		this.maxRoutersTextBox.Name = "maxRoutersTextBox";
		resources.ApplyResources(this.label1, "label1");
		this.label1.Name = "label1";
		this.errorProvider.ContainerControl = this;
		resources.ApplyResources(this.detailsPage, "detailsPage");
		this.detailsPage.Name = "detailsPage";
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		resources.ApplyResources(this, "$this");
		base.Controls.Add(this.detailsPage);
		base.Controls.Add(this.label1);
		base.Controls.Add(this.maxRoutersTextBox);
		base.Controls.Add(this.enableParallelRoutingCheckBox);
		base.Controls.Add(this.routerTreeTableView);
		base.Name = "RouterPage";
		base.Load += new System.EventHandler(RouterPage_Load);
		((System.ComponentModel.ISupportInitialize)this.cmpRouterBindingSource).EndInit();
		((System.ComponentModel.ISupportInitialize)this.errorProvider).EndInit();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
