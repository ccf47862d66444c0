/*
 * Shows a PROFINET slave device as a tree table of its submodules, their read-write I/O channels
 * and the InputPS, OutputPS and OutputCS status entries, and lets the user toggle those status
 * entries from a checkbox column. Register wires the tree events, creates an IOxSController and
 * fetches the icon factory. The controller then calls Lock, DisplayData and Unlock whenever it
 * reloads. DisplayData rebuilds every model node from a SlaveConfig, and RestoreNodes re-expands
 * and re-selects new nodes whose NodeID matches a node from the previous build. Expansion state is
 * stored on the model nodes themselves, and the expand and collapse handlers keep it current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Objects;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.EditorPlugin.Editor;

namespace PELTELOR.ElreVia.ProfinetIO.IOxS
{
	/// <summary>
	/// Editor page that hosts the tree; it implements the editor page interfaces so the page host
	/// can hide, lock and switch it between online and offline.
	/// </summary>
	[AssociatedOnlineHelpTopic( "core_ProfinetIO_Configuration_Editor.chm::/_pnio_edt_device_ioxs.htm" )]
	[AssociatedOnlineHelpTopic( "core_ProfinetIO_Configuration_Editor.chm::/PNIO_IOxS.htm" )]
	public class IOxSControl : UserControl, IEditorPage, IVisibleEditor, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance
	{
		/// <summary>
		/// Owning connector editor, set by Register; GetConnector and the controller's Reload read
		/// it, and GetConnector returns null while it is unset.
		/// </summary>
		internal PNIOSlaveConnectorEditor editor;
		private IOxSController controller;
		private IHasDynamicIcons icons;
		private DefaultTreeTableModel viewModel;
		/// <summary>
		/// Model node of the first selected row, kept by the SelectionChanged handler; after a
		/// rebuild RestoreNodes looks up its NodeID among the new nodes to select the matching row
		/// again.
		/// </summary>
		private IOxSNodeBase selectedNode;
		private bool hidden;
		private SlaveConfig slave;
		/// <summary>
		/// Model nodes of the last build, read by RestoreNodes; it holds the device root, the
		/// internal submodule nodes without their children, and the full subtrees of submodule
		/// devices and modules, so only these can have their expansion restored.
		/// </summary>
		private List<IOxSNodeBase> nodes;
		private System.ComponentModel.IContainer components;
		private TreeTableView treeModel;
		private System.Windows.Forms.CheckBox showIOCheckBox;
		/// <summary>
		/// Mirrors the checkbox; when false, CreateSubmoduleNode returns submodule nodes with no
		/// children.
		/// </summary>
		private bool showIOChannels = true;

		public IOxSControl()
		{
			InitializeComponent();
		}

		public string PageName
		{
			get
			{
				return Strings.IOxS_PageName;
			}
		}

		public System.Drawing.Icon Icon
		{
			get
			{
				return null;
			}
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}

		public string PageIdentifier
		{
			get
			{
				return "IOxSControl";
			}
		}

		#region Online
		public bool HasOnlineMode
		{
			get
			{
				return false;
			}
		}

		public IList<Control> OnlineModeExcludeList
		{
			get
			{
				// The tree is the only control returned; IsOnline below sets its ReadOnly flag,
				// which TreeTableViewCheckBoxRenderer reads to draw disabled checkboxes.
				Control[] controls = new Control[] { treeModel };

				return new List<Control>( controls );
			}
		}

		public bool IsOnline
		{
			set
			{
				treeModel.ReadOnly = value;
			}

		}
		#endregion
		#region Registration
		/// <summary>
		/// Init runs first so the tree already has its model and handlers before the controller is
		/// created and can start reloading.
		/// </summary>
		internal void Register(PNIOSlaveConnectorEditor editor)
		{
			this.editor = editor;
			Init();
			this.controller = new IOxSController( this );

			icons = APEnvironment.CreateDeviceEditorFactoryAsIHasDynamicIcons();
		}

		private void Init()
		{
			viewModel = new DefaultTreeTableModel();
			// Five columns with model indexes 0 Submodule, 1 Slot, 2 Subslot, 3 Variable and 4
			// Address; node GetValue and IsEditable and the checkbox renderer address them by
			// these indexes, so adding or reordering columns shifts them.
			viewModel.AddColumn( Strings.IOxS_Column_Submodule, HorizontalAlignment.Left, new TreeTableViewCheckBoxRenderer(), new CheckboxEditor() , true );
			viewModel.AddColumn( "Slot", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox , false );
			viewModel.AddColumn( "Subslot", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox , false );
			viewModel.AddColumn( Strings.IOxS_Column_Variable, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, new IOEditor() , true );
			viewModel.AddColumn( Strings.IOxS_Column_Address, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer( false ), new IOEditor(), true );

			treeModel.ShowRootLines = false;
			this.treeModel.Model = viewModel;

			this.treeModel.SelectionChanged += new EventHandler( treeModel_SelectionChanged );
			this.treeModel.AfterExpand += new TreeTableViewEventHandler( treeModel_AfterExpand );
			this.treeModel.AfterCollapse += new TreeTableViewEventHandler( treeModel_AfterCollapse );
		}

		/// <summary>
		/// Copies the collapse onto the model node so the next DisplayData treats it as not
		/// expanded; the cast assumes every row's model node is an IOxSNodeBase.
		/// </summary>
		private void treeModel_AfterCollapse( object sender, TreeTableViewEventArgs e )
		{
			IOxSNodeBase modelNode = this.treeModel.GetModelNode( e.Node ) as IOxSNodeBase;
			modelNode.Expanded = false;
		}

		/// <summary>
		/// Records the expansion on the model node; RestoreNodes reads this flag from the old nodes
		/// after a rebuild.
		/// </summary>
		private void treeModel_AfterExpand( object sender, TreeTableViewEventArgs e )
		{
			IOxSNodeBase modelNode = this.treeModel.GetModelNode( e.Node ) as IOxSNodeBase;
			modelNode.Expanded = true;
		}

		private void treeModel_SelectionChanged( object sender, EventArgs e )
		{
			// MultiSelect is on, but only the first selected row is remembered.
			if( this.treeModel.SelectedNodes.Count > 0 )
			{
				TreeTableViewNode viewNode = this.treeModel.SelectedNodes[ 0 ];
				this.selectedNode = this.treeModel.GetModelNode( viewNode ) as IOxSNodeBase;
			}
			else
			{
				this.selectedNode = null;
			}
		}

		/// <summary>
		/// Detaches the controller from project change events; the editor argument is not used.
		/// </summary>
		internal void Unregister(PNIOSlaveConnectorEditor editor)
		{
			controller.Dispose();
		}

		#endregion

		#region IEditorPage
		public bool IsHidden
		{
			get
			{
				return this.hidden;
			}
			// Showing the page lets the controller run a reload that was left pending by a project
			// change while the page was hidden; before Register there is no controller, so only
			// the flag is stored.
			set
			{
				this.hidden = value;
				if( this.controller != null )
				{
					this.controller.Visible = !this.hidden;
				}
			}
		}
		#endregion

		internal void Reload()
		{
			controller.Reload();
		}

		/// <summary>
		/// The controller brackets every reload and IOxS update with Lock and Unlock, so the tree
		/// cannot be edited while its nodes are being replaced.
		/// </summary>
		public void Lock()
		{
			this.treeModel.Enabled = false;
		}

		public void Unlock()
		{
			this.treeModel.Enabled = true;
		}

		/// <summary>
		/// When showIOChannels is true, the submodule node gets its children in this order:
		/// read-write input channels, InputPS, read-write output channels, then OutputPS and
		/// OutputCS.
		/// </summary>
		private SubmoduleNode CreateSubmoduleNode( PNIODevice pnDevice, Submodule submodule )
		{
			SubmoduleNode submoduleNode = new SubmoduleNode( this.controller, pnDevice, submodule );

			// These counts include channels of any access right, so a submodule whose inputs are
			// all read-only still gets an InputPS entry even though no input channel rows are
			// shown.
			bool inputs = submodule.inputInfos.Count > 0;
			bool outputs = submodule.outputInfos.Count > 0;
			if( this.showIOChannels )
			{
				foreach( ParamChannelInfo channelInfo in submodule.inputInfos )
				{
					if( channelInfo.accessRight == AccessRight.ReadWrite )
					{
						IONode channelNode = CreateIONode( controller, ChannelType.Input, submoduleNode, channelInfo );
						submoduleNode.AddChild( channelNode );
					}
				}

				// InputPS is added when there are inputs, or when there are neither inputs nor
				// outputs; for example, inputs=false and outputs=false give true, while
				// inputs=false and outputs=true give false, so an output-only submodule gets no
				// InputPS.
				if( inputs || !(inputs | outputs) )
				{
					IOxSNode ioxsNode = new IOxSNode( this.controller, submoduleNode, submodule.inputPS, IOxSNode.IOxSType.InputPS );
					submoduleNode.AddChild( ioxsNode );
				}

				foreach( ParamChannelInfo channelInfo in submodule.outputInfos )
				{
					if( channelInfo.accessRight == AccessRight.ReadWrite )
					{
						IONode channelNode = CreateIONode( controller, ChannelType.Output, submoduleNode, channelInfo );
						submoduleNode.AddChild( channelNode );
					}
				}
				// OutputPS and OutputCS are added only for submodules that have outputs.
				if( outputs )
				{
					IOxSNode ioxsNode = new IOxSNode( this.controller, submoduleNode, submodule.outputPS, IOxSNode.IOxSType.OutputPS );
					submoduleNode.AddChild( ioxsNode );
					IOxSNode ioxsNode2 = new IOxSNode( this.controller, submoduleNode, submodule.outputCS, IOxSNode.IOxSType.OutputCS );
					submoduleNode.AddChild( ioxsNode2 );
				}
			}

			return submoduleNode;
		}

		/// <summary>
		/// Recursively builds a channel node with all its sub-channels, each taking the parent's
		/// channel type; sub-channels are added whatever their access right.
		/// </summary>
		private IONode CreateIONode( IOxSController controller, ChannelType channelType, SubmoduleNode submoduleNode, ChannelInfo channelInfo )
		{
			IONode node = new IONode( controller, submoduleNode, channelInfo );
			node.ChannelType = channelType;

			foreach( ChannelInfo childChannnel in channelInfo.subChannels )
			{
				IONode childNode = CreateIONode( controller, channelType, submoduleNode, childChannnel );
				node.AddChild( childNode );
			}

			return node;
		}

		/// <summary>
		/// Asks the editor frame for this editor's connector; the controller calls this with false
		/// to read the device object.
		/// </summary>
		public IConnector GetConnector( bool writable )
		{
			IConnector connector = null;
			if( this.editor != null )
			{
				connector = this.editor.ConnectorEditorFrame.GetConnector( this.editor.ConnectorId, writable );
			}
			return connector;
		}

		/// <summary>
		/// Rebuilds the whole tree from slave between BeginUpdate and EndUpdate, then carries the
		/// previous expansion and selection over.
		/// </summary>
		internal void DisplayData( SlaveConfig slave )
		{
			//set back to display status before reload
			List<IOxSNodeBase> oldNodes = this.nodes;

			this.slave = slave;
			nodes = new List<IOxSNodeBase>();
			treeModel.BeginUpdate();
			viewModel.ClearRootNodes();

			// Each icon comes from the object manager stub for that device's guid in the primary
			// project.
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub( IOxSController.PrimaryProjectHandle, slave.guid );
			Icon icon = this.icons.GetSmallIcon( stub );

			PNDeviceNode slaveNode = new PNDeviceNode( this.controller, slave );
			slaveNode.Icon = icon;
			nodes.Add( slaveNode );
			// Internal submodules sit directly under the device root; only their SubmoduleNode
			// goes into nodes, not its channel children.
			foreach( Submodule submodule in slave.internalSubmodules )
			{
				SubmoduleNode submoduleNode = CreateSubmoduleNode( slave, submodule );
				nodes.Add( submoduleNode );
				slaveNode.AddChild( submoduleNode );
			}

			// Each submodule device gets its own device node wrapping one SubmoduleNode, and its
			// whole subtree goes into nodes.
			foreach( SubmoduleConfig submoduleDevice in slave.submoduleDevices )
			{
				IMetaObjectStub submoduleStub = APEnvironment.ObjectMgr.GetMetaObjectStub( IOxSController.PrimaryProjectHandle, submoduleDevice.guid );
				Icon submoduleIcon = this.icons.GetSmallIcon( submoduleStub );

				PNDeviceNode submoduleDeviceNode = new PNDeviceNode( this.controller, submoduleDevice );
				submoduleDeviceNode.Icon = submoduleIcon;

				SubmoduleNode submoduleNode = CreateSubmoduleNode( submoduleDevice, submoduleDevice.submodule );
				submoduleDeviceNode.AddChild( submoduleNode );

				slaveNode.AddChild( submoduleDeviceNode );
				nodes.AddRange( List( submoduleDeviceNode ) );
			}

			// A module's complete subtree is collected only after all its internal submodules and
			// submodule devices are attached, so List sees every one of them.
			foreach( ModuleConfig config in slave.moduleDevices )
			{
				IMetaObjectStub moduleStub = APEnvironment.ObjectMgr.GetMetaObjectStub( IOxSController.PrimaryProjectHandle, config.guid );
				Icon moduleIcon = this.icons.GetSmallIcon( moduleStub );

				PNDeviceNode moduleNode = new PNDeviceNode( this.controller, config );
				moduleNode.Icon = moduleIcon;

				foreach( Submodule submodule in config.internalSubmodules )
				{
					SubmoduleNode submoduleNode = CreateSubmoduleNode( config, submodule );
					moduleNode.AddChild( submoduleNode );
				}

				foreach( SubmoduleConfig submoduleDevice in config.submoduleDevices )
				{
					IMetaObjectStub submoduleStub = APEnvironment.ObjectMgr.GetMetaObjectStub( IOxSController.PrimaryProjectHandle, submoduleDevice.guid );
					Icon submoduleIcon = this.icons.GetSmallIcon( submoduleStub );

					PNDeviceNode designationSubmoduleNode = new PNDeviceNode( this.controller, submoduleDevice );
					designationSubmoduleNode.Icon = submoduleIcon;

					SubmoduleNode submoduleNode = CreateSubmoduleNode( submoduleDevice, submoduleDevice.submodule );
					designationSubmoduleNode.AddChild( submoduleNode );

					moduleNode.AddChild( designationSubmoduleNode );
				}

				nodes.AddRange( List( moduleNode ) );

				slaveNode.AddChild( moduleNode );
			}

			// RestoreNodes looks up view nodes for the new model nodes, so the root is attached
			// before it runs.
			viewModel.AddRootNode( slaveNode );

			//restore status
			try
			{
				// Any exception here, including one from a duplicate NodeID in RestoreNodes'
				// dictionary, is swallowed so that EndUpdate still runs.
				RestoreNodes( nodes, oldNodes );
			}
			catch( Exception )
			{
				//Dont worry and dont work with destroyed handles
			}

			treeModel.EndUpdate();
		}

		/// <summary>
		/// With no previous build, every collected node except IONode entries is expanded;
		/// otherwise expansion and selection are carried over by matching NodeIDs.
		/// </summary>
		private void RestoreNodes( List<IOxSNodeBase> nodes, List<IOxSNodeBase> oldNodes )
		{
			if( oldNodes == null )
			{
				foreach( IOxSNodeBase node in nodes )
				{
					if( !( node is IONode ) )
					{
						TreeTableViewNode vNode = treeModel.GetViewNode( node );
						if( vNode != null )
						{
							vNode.Expand();
						}
					}
				}

			}
			else
			{
				// Keys are the IDs of the newly built nodes and values are the new nodes; Add
				// throws on a repeated ID, and DisplayData's catch absorbs that.
				Dictionary<NodeID, IOxSNodeBase> oldId2nodeDict = new Dictionary<NodeID, IOxSNodeBase>( NodeID.Comparer );

				foreach( IOxSNodeBase node in nodes )
				{
					oldId2nodeDict.Add( node.ID, node );
				}

				List<IOxSNodeBase> oldExpandedNodes = new List<IOxSNodeBase>();

				// An old node counts only if it was expanded and a new node has an equal ID; for
				// example, a module removed since the last build has no entry and is skipped.
				foreach( IOxSNodeBase node in oldNodes )
				{
					if( node.Expanded )
					{
						IOxSNodeBase foundNode = null;
						if( oldId2nodeDict.TryGetValue( node.ID, out foundNode ) )
						{
							oldExpandedNodes.Add( foundNode );
						}
					}
				}

				foreach( IOxSNodeBase node in oldExpandedNodes )
				{
					TreeTableViewNode vNode = treeModel.GetViewNode( node );
					if( vNode != null )
					{
						vNode.Expand();
					}
				}

				// selectedNode still refers to an old node, so its ID is matched to the new node,
				// and that row is scrolled into view, focused and selected.
				if( this.selectedNode != null )
				{
					IOxSNodeBase foundNode = null;
					if( oldId2nodeDict.TryGetValue( this.selectedNode.ID, out foundNode ) )
					{
						TreeTableViewNode vNode = treeModel.GetViewNode( foundNode );
						if( !vNode.Visible )
						{
							vNode.EnsureVisible( 0 );
						}
						if( !vNode.Focused )
						{
							vNode.Focus( 0, true );
						}
						vNode.Selected = true;
					}
				}
			}
		}

		/// <summary>
		/// Recursively copies each view node's expanded state onto its model node and onto every
		/// descendant.
		/// </summary>
		private void StoreExpanded( IOxSNodeBase modelNode )
		{
			TreeTableViewNode vNode = treeModel.GetViewNode( modelNode );
			modelNode.Expanded = vNode.Expanded;

			foreach( IOxSNodeBase childNode in modelNode.Children )
			{
				StoreExpanded( childNode );
			}
		}

		/// <summary>
		/// Flattens a subtree in pre-order: the node first, then each child's subtree in turn.
		/// </summary>
		private List<IOxSNodeBase> List( IOxSNodeBase modelNode )
		{
			List<IOxSNodeBase> list = new List<IOxSNodeBase>();

			list.Add( modelNode );

			foreach( IOxSNodeBase childNode in modelNode.Children )
			{
				list.AddRange( List( childNode ) );
			}

			return list;
		}

		/// <summary>
		/// Rebuilds from the last loaded slave without reloading it from the configuration, so only
		/// the channel and status rows appear or disappear.
		/// </summary>
		private void showIOCheckBox_CheckedChanged( object sender, EventArgs e )
		{
			showIOChannels = this.showIOCheckBox.Checked;
			DisplayData( this.slave );
		}

		/// <summary>
		/// Disposes only the designer components; the controller is disposed through Unregister.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout; the ShowRootLines value set here is turned off again by Init.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( IOxSControl ) );
			this.treeModel = new TreeTableView();
			this.showIOCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();

			this.treeModel.AllowColumnReorder = false;
			resources.ApplyResources( this.treeModel, "treeModel" );
			this.treeModel.AutoRestoreSelection = false;
			this.treeModel.BackColor = System.Drawing.SystemColors.Window;
			this.treeModel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.treeModel.DoNotShrinkColumnsAutomatically = true;
			this.treeModel.ForceFocusOnClick = true;
			this.treeModel.GridLines = true;
			this.treeModel.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this.treeModel.HideSelection = false;
			this.treeModel.ImmediateEdit = true;
			this.treeModel.Indent = 20;
			this.treeModel.KeepColumnWidthsAdjusted = true;
			this.treeModel.Model = null;
			this.treeModel.MultiSelect = true;
			this.treeModel.Name = "treeModel";
			this.treeModel.NoSearchStrings = false;
			this.treeModel.OnlyWhenFocused = false;
			this.treeModel.OpenEditOnDblClk = false;
			this.treeModel.ReadOnly = false;
			this.treeModel.Scrollable = true;
			this.treeModel.ShowLines = true;
			this.treeModel.ShowPlusMinus = true;
			this.treeModel.ShowRootLines = true;
			this.treeModel.ToggleOnDblClk = false;

			resources.ApplyResources( this.showIOCheckBox, "showIOCheckBox" );
			this.showIOCheckBox.Checked = true;
			this.showIOCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.showIOCheckBox.Name = "showIOCheckBox";
			this.showIOCheckBox.UseVisualStyleBackColor = true;
			this.showIOCheckBox.CheckedChanged += new System.EventHandler( this.showIOCheckBox_CheckedChanged );

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add( this.showIOCheckBox );
			this.Controls.Add( this.treeModel );
			this.Name = "IOxSControl";
			resources.ApplyResources( this, "$this" );
			this.ResumeLayout( false );
			this.PerformLayout();
		}
	}

	/// <summary>
	/// Renders column 0: for IOxSNode rows it draws a checkbox glyph that shows Active, followed by
	/// the label, and all other rows use the base icon-and-label drawing.
	/// </summary>
	internal class TreeTableViewCheckBoxRenderer : IconLabelTreeTableViewRenderer
	{
		public TreeTableViewCheckBoxRenderer()
			: base( false )
		{

		}

		public override void DrawCell( TreeTableViewNode node, int nModelColumnIndex, Graphics g )
		{
			if( node != null && node.View != null && g != null && nModelColumnIndex == 0 )
			{
				ITreeTableNode modelNode = node.View.GetModelNode( node );
				if( modelNode is IOxSNode )
				{
					DrawCell2( node, nModelColumnIndex, g );
					return;
				}
			}
			base.DrawCell( node, nModelColumnIndex, g );
		}
		/// <summary>
		/// The checkbox is drawn disabled when the view is read-only or the node reports the column
		/// as not editable. For example, a cell at Left 10, Top 0, Height 20 with a 13x13 glyph
		/// puts the box at (12, 3), and the text starts at X 29 with its width reduced by 19.
		/// </summary>
		public void DrawCell2( TreeTableViewNode node, int nModelColumnIndex, Graphics g )
		{
			// get the full bounds of the cell
			Rectangle r = node.GetBounds( nModelColumnIndex, CellBoundsPortion.Cell );

			TreeTableView tableView = node.View;
			if( tableView != null )
			{
				ITreeTableNode modelNode = tableView.GetModelNode( node );
				if( modelNode is IOxSNode )
				{
					IOxSNode channel = modelNode as IOxSNode;
					bool isReadOnly = tableView.ReadOnly;
					if( !isReadOnly )
					{
						isReadOnly = !modelNode.IsEditable( nModelColumnIndex );
					}

					String text = channel.Label;
					CheckBoxState checkBoxState = CheckBoxState.UncheckedNormal;
					if( channel.Active )
					{
						if( isReadOnly )
						{
							checkBoxState = CheckBoxState.CheckedDisabled;
						}
						else
						{
							checkBoxState = CheckBoxState.CheckedNormal;
						}
					}
					else
					{
						if( isReadOnly )
						{
							checkBoxState = CheckBoxState.UncheckedDisabled;
						}
						else
						{
							checkBoxState = CheckBoxState.UncheckedNormal;
						}
					}

					Size size = CheckBoxRenderer.GetGlyphSize( g, checkBoxState );
					Point checkBoxLocation = new Point( r.Left + 2, r.Top + ( r.Height - size.Height ) / 2 );
					CheckBoxRenderer.DrawCheckBox( g, checkBoxLocation, checkBoxState );
					r.X += size.Width + 6;
					r.Width -= size.Width + 6;

					if( text != null && r.Width > 0 )
					{
						// replace any carriage return line feeds with spaces
						text = text.Replace( "\r\n", "  " );
						// The pair was replaced first, so a Windows line break becomes two spaces
						// rather than four.
						text = text.Replace( "\r", "  " );
						text = text.Replace( "\n", "  " );
						StringFormat sf = this.GetStringFormat( tableView, nModelColumnIndex );
						using( Brush backBrush = this.GetBackColorBrush( node, nModelColumnIndex ) )
						{
							g.FillRectangle( backBrush, r );
						}
						// Read-only rows use the read-only foreground brush; each brush and font
						// is created for a single draw and then disposed.
						using( Brush foreBrush = isReadOnly ? this.GetReadOnlyForeColorBrush( node, nModelColumnIndex ) : this.GetForeColorBrush( node, nModelColumnIndex ) )
						{
							using( Font font = new Font( tableView.Font, this.GetFontStyle( node, nModelColumnIndex ) ) )
							{
								g.DrawString( text, font, foreBrush, r, sf );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For column 0 the entire cell, glyph included, is the editable area; other columns keep
		/// the base area.
		/// </summary>
		public override Rectangle GetEditableArea( TreeTableViewNode node, int nColumnIndex, Graphics g )
		{
			Rectangle editableArea;
			if( nColumnIndex == 0 )
			{
				editableArea = node.GetBounds( nColumnIndex, CellBoundsPortion.Cell );
				return editableArea;
			}

			return base.GetEditableArea( node, nColumnIndex, g );
		}
	}
}
