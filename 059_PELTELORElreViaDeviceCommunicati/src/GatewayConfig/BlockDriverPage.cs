/*
 * Shows the gateway's block drivers in a tree and shows the selected node's editor in a
 * NodeDetailsPage beside it. The tree has one fixed category root each for serial ports, UDP and
 * shared memory. Initialize hands in a GatewayController and registers this page as its
 * DriverPage; DisplayDrivers replaces the tree model with one built from three driver lists. A
 * right click on a selected node builds a context menu whose New or Delete command asks the
 * controller to create or remove a driver, and updates the tree only when that succeeds. Icons and
 * MenuIcons load their images once per type, in their static constructors.
 */
#region using

using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Utilities;

using TD.SandBar;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.OnlineUI;


#endregion


namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public partial class BlockDriverPage : UserControl
	{
		#region fields

		/// <summary>
		/// The tree's current model. DisplayDrivers replaces it with a new instance, and the delete
		/// handlers remove nodes through its category properties, so they act on whichever model is
		/// shown at the time.
		/// </summary>
		private DriverTreeTableModel _model = new DriverTreeTableModel();
		/// <summary>
		/// Set by Initialize. Every create and delete handler calls it, so those menu commands need
		/// Initialize to have run first.
		/// </summary>
		private GatewayController _controller;
        /// <summary>
        /// True while a context menu opened from a mouse-up is showing, so a further right-button
        /// release in that time does not open a second menu.
        /// </summary>
        private bool _bInContextMenu;
        /// <summary>
        /// A menu bar that is never added to the page's controls. It hosts each context menu only
        /// while that menu is shown, and its WhidbeyRenderer gives the popup its look.
        /// </summary>
        private MenuBar _menuBar;

		#endregion

		#region constructor

		public BlockDriverPage()
		{
			InitializeComponent();
			_menuBar = new MenuBar();
			_menuBar.Renderer = new WhidbeyRenderer();
			this.driverTreeTableView.MouseUp += OnTreeViewMouseUp;
		}

		/// <summary>
		/// Opens the context menu for the node that is selected when the right button is released.
		/// With no selection, no menu is built.
		/// </summary>
		private void OnTreeViewMouseUp(object sender, MouseEventArgs e)
		{
			if (sender == this.driverTreeTableView)
			{
				ITreeTableNode selectedNode = GetSelectedNode();
				if (!_bInContextMenu && e.Button == MouseButtons.Right && selectedNode != null)
				{
					MenuBarItem contextMenu = CreateContextMenu(selectedNode);
					try
					{
						_bInContextMenu = true;
						Point ptLoc = e.Location;
						// Places the menu two pixels right of the pointer, in the tree view's
						// client coordinates taken from the event.
						ptLoc.X = ptLoc.X + 2;
						ptLoc.Y = ptLoc.Y;
						// The finally block removes the item from the bar and clears the flag
						// whether Show returns normally or throws, so old menus do not build up on
						// the bar.
						_menuBar.Items.Add(contextMenu);
						contextMenu.Show(sender as Control, ptLoc);
					}
					finally
					{
						_menuBar.Items.Remove(contextMenu);
						_bInContextMenu = false;
					}
				}
			}
		}

		/// <summary>
		/// Chooses commands by the node's runtime type. A category node gets a New command for its
		/// interface type, and a driver node gets Delete. Any other node yields a menu with no
		/// items. Each delegate captures the node, so the command acts on the node that was
		/// selected when the menu was built.
		/// </summary>
		private MenuBarItem CreateContextMenu(ITreeTableNode selectedNode)
		{
			MenuBarItem contextMenu = new MenuBarItem();

			if (selectedNode is DriverCategoryNode)
			{
				DriverCategoryNode driverNode = selectedNode as DriverCategoryNode;

				// Category nodes are told apart by the interface type stored as their UserObject.
				// The three roots made by DriverTreeTableModel carry SERIAL_PORT, UDP and
				// SHARED_MEMORY.
				if (driverNode.UserObject == GatewayConfigInterfaceType.SERIAL_PORT)
				{
					MenuButtonItem button = new MenuButtonItem(Res.MenuNew, delegate { CreateComPort(driverNode); });
					button.Icon = MenuIcons.NewComPort;
					contextMenu.Items.Add(button);
				}
				else if (driverNode.UserObject == GatewayConfigInterfaceType.UDP)
				{
					MenuButtonItem button = new MenuButtonItem(Res.MenuNew, delegate { CreateUdpDriver(driverNode); });
                    button.Icon = MenuIcons.NewUdpDriver;
					contextMenu.Items.Add(button);
				}
                else if (driverNode.UserObject == GatewayConfigInterfaceType.SHARED_MEMORY)
                {
                    MenuButtonItem button = new MenuButtonItem(Res.MenuNew, delegate { CreateShmDriver(driverNode); });
                    button.Icon = MenuIcons.NewSharedMemory;
                    contextMenu.Items.Add(button);
                }
            }
			else if (selectedNode is ComPortNode)
			{
				MenuButtonItem button = new MenuButtonItem(Res.MenuDelete, delegate { DeleteComPort(selectedNode as ComPortNode); });
				button.Icon = MenuIcons.Delete;
				contextMenu.Items.Add(button);
			}
            else if (selectedNode is UdpNode)
            {
                UdpNode udpNode = selectedNode as UdpNode;
                MenuButtonItem button = new MenuButtonItem(Res.MenuDelete, delegate { DeleteUdpDriver(selectedNode as UdpNode); });
                button.Icon = MenuIcons.Delete;
                // Delete is added but disabled for DefaultDrivers.EtherXDriver. NodeDetailsPage
                // also treats that driver specially and shows a message instead of an editor.
                button.Enabled = (udpNode.Driver != DefaultDrivers.EtherXDriver);
                contextMenu.Items.Add(button);
            }
            else if (selectedNode is ShmNode)
            {
                MenuButtonItem button = new MenuButtonItem(Res.MenuDelete, delegate { DeleteShmDriver(selectedNode as ShmNode); });
                button.Icon = MenuIcons.Delete;
                contextMenu.Items.Add(button);
            }

            return contextMenu;
		}

        private void DeleteShmDriver(ShmNode shmNode)
        {
            // The node is removed only when the controller returns true. On false the tree stays
            // as it was.
            if (_controller.DeleteShmDriver(shmNode.UserObject))
            {
                _model.ShmCategoryNode.RemoveChild(shmNode);
            }
        }

        private void CreateShmDriver(DriverCategoryNode driverNode)
        {
            ShmDrv driver = _controller.CreateShmDriver();
            // The controller returns null when no driver was created, and then the tree is
            // unchanged. Otherwise the new node is appended under the clicked category, selected
            // and scrolled into view.
            if (driver != null)
            {
                ShmNode node = new ShmNode(driver);
                driverNode.AddChild(node);
                SelectNode(node);
            }
        }

        private void DeleteUdpDriver(UdpNode udpNode)
        {
            // Same rule as for shared memory: remove the UDP node only after the controller
            // confirms the deletion.
            if (_controller.DeleteUdpDriver(udpNode.UserObject))
            {
                _model.UdpCategoryNode.RemoveChild(udpNode);
            }
        }

        private void CreateUdpDriver(DriverCategoryNode driverNode)
        {
            // Same pattern as CreateShmDriver: a null result from the controller leaves the tree
            // unchanged.
            UdpDrv driver = _controller.CreateUdpDriver();
            if (driver != null)
            {
                UdpNode node = new UdpNode(driver);
                driverNode.AddChild(node);
                SelectNode(node);
            }
        }

        private void DeleteComPort(ComPortNode comPortNode)
		{
			// The serial port node leaves the tree only after the controller reports success.
			if (_controller.DeleteComPort(comPortNode.UserObject))
			{
				_model.ComPortCategoryNode.RemoveChild(comPortNode);
			}
		}

		private void CreateComPort(DriverCategoryNode driverNode)
		{
			// A null port from the controller means nothing was created, and nothing is added.
			ComPortDrv com = _controller.CreateComPort();
			if (com != null)
			{
				ComPortNode node = new ComPortNode(com);
				driverNode.AddChild(node);
				SelectNode(node);
			}
		}
		#endregion

		#region methods

        /// <summary>
        /// Must be called before the page is used. It stores the controller, makes this page the
        /// controller's DriverPage, and sets up the details page's views with the same controller.
        /// </summary>
        public void Initialize(GatewayController controller)
        {
            _controller = controller;
            _controller.DriverPage = this;
			detailsPage.Initialize(controller);
        }

		private void RouterPage_Load(object sender, EventArgs e)
		{
		}

		private void driverTreeTableView_SelectionChanged(object sender, EventArgs e)
		{
			// A node that implements IDetailsProvider fills the details page itself. Any other
			// node, or no selection, shows the empty page through ShowUnknownNode.
			IDetailsProvider details = GetSelectedNode() as IDetailsProvider;
			if (details != null)
				details.ShowDetails(this.detailsPage);
			else
				this.detailsPage.ShowUnknownNode();
		}

		/// <summary>
		/// Maps the first selected view node back to its model node; the designer sets MultiSelect
		/// to false. Returns null when nothing is selected.
		/// </summary>
		private ITreeTableNode GetSelectedNode()
		{
			SelectedTreeTableViewNodeCollection selectedNodes
				= this.driverTreeTableView.SelectedNodes;

			if (selectedNodes.Count > 0)
			{
				TreeTableViewNode viewNode = selectedNodes[0] as TreeTableViewNode;
				return this.driverTreeTableView.GetModelNode(viewNode);
			}
			return null;
		}

		private void SelectNode(ITreeTableNode node)
		{
			// When the view has no view node for the model node, nothing happens. Otherwise the
			// node is selected and scrolled into view.
			TreeTableViewNode viewNode = this.driverTreeTableView.GetViewNode(node);
			if (viewNode != null)
			{
				viewNode.Selected = true;
				viewNode.EnsureVisible(0);
			}
		}

		internal void DisplayDrivers(List<ComPortDrv> comPorts, List<UdpDrv> udpDrivers, List<ShmDrv> shmDrivers)
		{
			// Builds a fresh model instead of clearing the old one. The three category roots are
			// recreated, and every driver node comes from the given lists. ExpandAll then opens
			// every category.
			_model = new DriverTreeTableModel();
			_model.DisplayDrivers(comPorts, udpDrivers, shmDrivers);
			this.driverTreeTableView.Model = _model;
			this.driverTreeTableView.ExpandAll();
		}
		#endregion
	}

	/// <summary>
	/// A tree model with one "Driver" column and three category roots created in its constructor.
	/// Driver nodes are added under those roots by DisplayDrivers and by the page's create
	/// handlers.
	/// </summary>
	internal class DriverTreeTableModel : DefaultTreeTableModel
	{
		private DriverCategoryNode _comPortCategoryNode;
		internal DriverCategoryNode ComPortCategoryNode { get { return _comPortCategoryNode; } }
		private DriverCategoryNode _udpCategoryNode;
        internal DriverCategoryNode UdpCategoryNode { get { return _udpCategoryNode; } }
        private DriverCategoryNode _shmCategoryNode;
        internal DriverCategoryNode ShmCategoryNode { get { return _shmCategoryNode; } }

		internal DriverTreeTableModel()
		{
			AddColumn("Driver", HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString,
				 IconTextBoxTreeTableViewEditor.TextBox, false);

			_comPortCategoryNode = new DriverCategoryNode(GatewayConfigInterfaceType.SERIAL_PORT, this, null);
			_udpCategoryNode = new DriverCategoryNode(GatewayConfigInterfaceType.UDP, this, null);
            _shmCategoryNode = new DriverCategoryNode(GatewayConfigInterfaceType.SHARED_MEMORY, this, null);

			// The order of the roots sets the display order: serial ports, then UDP, then shared
			// memory.
			AddRootNode(_comPortCategoryNode);
            AddRootNode(_udpCategoryNode);
            AddRootNode(_shmCategoryNode);
		}

		/// <summary>
		/// Appends one child per list entry, in list order, without clearing existing children. The
		/// page calls this only on a newly made model. A null list throws NullReferenceException in
		/// its foreach.
		/// </summary>
		internal void DisplayDrivers(List<ComPortDrv> comPorts, List<UdpDrv> udpDrivers, List<ShmDrv> shmDrivers)
		{
			foreach (ComPortDrv comPort in comPorts)
			{
				_comPortCategoryNode.AddChild(new ComPortNode(comPort));
			}

            foreach (UdpDrv udpDriver in udpDrivers)
            {
                _udpCategoryNode.AddChild(new UdpNode(udpDriver));
            }

            foreach (ShmDrv shmDriver in shmDrivers)
            {
                _shmCategoryNode.AddChild(new ShmNode(shmDriver));
            }
        }
	}

	/// <summary>
	/// Caches tree images in static fields. The static constructor fills them once, before the
	/// first member of the class is used.
	/// </summary>
	internal class Icons
	{
		#region fields

		/// <summary>
		/// A bitmap 1 pixel wide and 16 pixels high, returned by GetDriverIcon for driver types it
		/// does not recognize.
		/// </summary>
		private static Image s_Empty;
		private static Image s_Error;
		private static Image s_folder;
		private static Image s_router;
        private static Image s_udpDriver;
        private static Image s_shmDriver;
        private static Image s_comPort;

		#endregion

		#region properties

		public static Image Empty
		{
			get
			{
				return s_Empty;
			}
		}

		public static Image Error
		{
			get
			{
				return s_Error;
			}
		}

		public static Image Folder
		{
			get
			{
				return s_folder;
			}
		}

		public static Image Router
		{
			get
			{
				return s_router;
			}
		}

		#endregion

		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "img", Justification="The image is disposed later.")]
		static Icons()
		{
			s_Empty = new Bitmap(1, 16);
			Inintialize();
		}

		private static void Inintialize()
		{		
			s_folder = ConvertToImage(GetImageFromCommonIcon(CommonIconNames.FOLDER_SMALL));
			// Takes the standard error glyph from a new WinForms ErrorProvider.
			s_Error = ConvertToImage(new ErrorProvider().Icon);
            // The UDP image is converted from an .ico resource; the router, shared memory and
            // serial port images are loaded from .bmp resources.
            s_udpDriver = ConvertToImage(LoadIcon("NetworkAdapter"));
            s_router = LoadImage("Router");
            s_shmDriver = LoadImage("SharedMemory");
            s_comPort = LoadImage("ComPort");
        }

		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "icon", Justification = "Icon object is disposed later.")]
		public static Icon LoadIcon(string stIconName)
		{
			// The resource name is a fixed namespace prefix plus the name and extension. For
			// example, "NetworkAdapter" becomes
			// "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.NetworkAdapter.ico".
			string stRes = "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources." + stIconName + ".ico";
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Icons), stRes);
        }		

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "icon", Justification = "Icon object is disposed later.")]
        public static Bitmap LoadImage(string stIconName)
        {
            string stRes = "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources." + stIconName + ".bmp";
            return APEnvironment.Engine.ResourceManager.GetBitmap(typeof(Icons), stRes);
        }


        /// <summary>
        /// Returns null when there is no common icons provider or when the lookup throws.
        /// ConvertToImage turns that null into a blank image.
        /// </summary>
        public static Icon GetImageFromCommonIcon(string stName)
		{
			try
			{
				ICommonIconsProvider prov = APEnvironment.FirstCommonIconsProviderOrNull;
				if (prov != null)
				{
					return prov.GetIcon(stName);
				}
			}
			catch
			{
				return null;
			}

			return null;
		}

		/// <summary>
		/// Creates a bitmap from the icon's handle. For a null icon it returns a new 16×16 bitmap
		/// whose top-left pixel color is made transparent.
		/// </summary>
		internal static Image ConvertToImage(Icon icon)
		{
			if (icon != null)
			{
                return Bitmap.FromHicon(icon.Handle);
            }
			else
			{
				Bitmap b = new Bitmap(16, 16);
				b.MakeTransparent(b.GetPixel(0, 0));
				return b;
			}
		}

        /// <summary>
        /// Picks an image by the driver's runtime type, checked in the order UDP, shared memory,
        /// serial port. Any other type, including null, gets Empty.
        /// </summary>
        internal static Image GetDriverIcon(ICmpBlkDrv driver)
        {
            if (driver is UdpDrv)
            {
                return s_udpDriver;
            }
            else if (driver is ShmDrv)
            {
                return s_shmDriver;
            }
            else if (driver is ComPortDrv)
            {
                return s_comPort;
            }
            return Empty;
        }
    }

    /// <summary>
    /// Caches the menu icons in static fields, loaded once by the static constructor. The New icons
    /// also have setters, so they can be replaced after loading.
    /// </summary>
    public static class MenuIcons
	{
        static Icon s_delete;
        static Icon s_remove;
        static Icon s_add;
        static Icon s_newRouter;
        static Icon s_newComPort;
        static Icon s_newUdpDriver;
        static Icon s_newSharedMemory;


        public static Icon Delete
        {
            get
            {
                return s_delete;
            }
        }

        public static Icon Remove
        {
            get
            {
                return s_remove;
            }
        }

        public static Icon Add
        {
            get
            {
                return s_add;
            }
        }

        public static Icon NewRouter
        {
            get
            {
                return s_newRouter;
            }
            set
            {
                s_newRouter = value;
            }
        }

        public static Icon NewComPort
        {
            get
            {
                return s_newComPort;
            }
            set
            {
                s_newComPort = value;
            }
        }

        public static Icon NewUdpDriver
        {
            get
            {
                return s_newUdpDriver;
            }
            set
            {
                s_newUdpDriver = value;
            }
        }

        public static Icon NewSharedMemory
        {
            get
            {
                return s_newSharedMemory;
            }
            set
            {
                s_newSharedMemory = value;
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "icon", Justification = "Icon object is disposed later.")]
		static MenuIcons()
		{
            // If any load throws, the exception is swallowed. Icons not yet assigned stay null,
            // and no exception escapes the type initializer.
            try
			{
                s_delete = LoadIcon("DeleteMenuItem");
                s_remove = LoadIcon("RemoveMenuItem");
                s_add = LoadIcon("AddMenuItem");
                s_newUdpDriver = LoadIcon("NetworkAdapter");
                // Bitmap resources are turned into icons through a GDI icon handle, after
                // LoadImage has made their corner color transparent.
                s_newRouter = Icon.FromHandle(LoadImage("Router").GetHicon());
                s_newComPort = Icon.FromHandle(LoadImage("ComPort").GetHicon());
                s_newSharedMemory = Icon.FromHandle(LoadImage("SharedMemory").GetHicon());
            }
			catch (Exception)
			{
			}
		}

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "icon", Justification = "Icon object is disposed later.")]
        private static Icon LoadIcon(string stIconName)
        {
            string stRes = "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources." + stIconName + ".ico";
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(MenuIcons), stRes);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "icon", Justification = "Icon object is disposed later.")]
        public static Bitmap LoadImage(string stIconName)
        {
            string stRes = "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources." + stIconName + ".bmp";
            Bitmap bmp = APEnvironment.Engine.ResourceManager.GetBitmap(typeof(MenuIcons), stRes);
            // Uses the color of the top-left pixel as the transparent color, so each bitmap's
            // background must be in that corner.
            bmp.MakeTransparent(bmp.GetPixel(0, 0));
            return bmp;
        }
    }

}
