/*
 * Concrete nodes of the gateway router tree: routers with a fixed Subnets container, driver
 * category folders, com-port, UDP and shared-memory driver nodes, and subnet nodes wrapping a
 * driver reference. GetValue turns the wrapped object into cell data, usually an icon and label,
 * and switches to the error icon when CheckError returns true. Router, driver and subnet nodes
 * subscribe to PropertyChanged and forward changes to the model as row changes. Nodes that offer
 * details or a context menu pass themselves back to the details page or router page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.Controls.Controls;
namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    internal class SubnetNode : AbstractTreeNode, IDetailsProvider, IRouterPageContextMenuProvider
    {
        private IBlockDriverReference _driverRef;

        /// <summary>
        /// The PropertyChanged subscription moves from the old reference to the new one, so only
        /// the current reference triggers refreshes. A changed event follows if the node has a
        /// parent; none is raised from the constructor, where the parent is still unset.
        /// </summary>
        internal IBlockDriverReference DriverRef
        {
            set
            {
                if (_driverRef != null)
                {
                    _driverRef.PropertyChanged -= OnUserObjectChanged;
                }
                _driverRef = value;
                if (_driverRef != null)
                {
                    _driverRef.PropertyChanged += OnUserObjectChanged;
                }

                if (this.Parent != null)
                {
                    TreeTableModelEventArgs args = new TreeTableModelEventArgs(this.Parent, this.Parent.GetIndex(this), this);
                    _model.RaiseChanged(args);
                }
            }
            get
            {
                return _driverRef;
            }
        }
        public SubnetNode(IBlockDriverReference driverRef)
        {
            this.DriverRef = driverRef;
        }

        /// <summary>
        /// Every property change is forwarded, whatever its name. Parent and _model are read
        /// directly, so the node must already be attached when the reference raises an event.
        /// </summary>
        private void OnUserObjectChanged(object sender, PropertyChangedEventArgs e)
        {
            TreeTableModelEventArgs args = new TreeTableModelEventArgs(this.Parent, this.Parent.GetIndex(this), this);
            _model.RaiseChanged(args);
        }

        #region ITreeTableNode Members

        public override object GetValue(int nColumnIndex)
        {
            Image image = Icons.Empty;
            string message;


            if (DriverRef.Driver == null)
            {
                image = Icons.Error;
            }
            else
            {
                string error = string.Empty;
                if (DriverRef.Driver.CheckError(out error))
                {
                    image = Icons.Error;
                }
                else
                {
                    image = Icons.GetDriverIcon(DriverRef.Driver);
                }
            }
            message = DriverRef.Name;
            if (string.IsNullOrEmpty(message))
            {
                message = "<none>";
            }

            return new IconLabelTreeTableViewCellData(image, message);
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        #endregion

        #region IDetailsProvider Members

        public void ShowDetails(NodeDetailsPage view)
        {
            view.ShowBlockDriver(DriverRef.Driver);
        }

        #endregion

        #region IRouterPageContextMenuProvider Members

        /// <summary>
        /// Because this is statically typed as SubnetNode, overload resolution on RouterPage picks
        /// the overload that best matches this node kind. ContainerNode and RouterNode work the
        /// same way.
        /// </summary>
        public TD.SandBar.MenuBarItem CreateContextMenu(RouterPage menuContext)
        {

            return menuContext.CreateContextMenu(this);
        }
        #endregion
    }

    internal class DriverCategoryNode : AbstractDataTreeNode<GatewayConfigInterfaceType>
    {
        /// <summary>
        /// The base constructor has already stored parent, so assigning through UserObject raises a
        /// changed event here whenever a parent is given.
        /// </summary>
        internal DriverCategoryNode(GatewayConfigInterfaceType category, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this.UserObject = category;
        }
        #region ITreeTableNode Members

        public override object GetValue(int nColumnIndex)
        {
            // Column 0 gets the folder icon and the category label; other columns get a plain
            // empty string, not cell data.
            if (nColumnIndex == 0)
            {
                string label = GetLabel();
                return new IconLabelTreeTableViewCellData(Icons.Folder, label);
            }
            else
            {
                return string.Empty;
            }
        }

        private string GetLabel()
        {
            switch (this.UserObject)
            {
                case GatewayConfigInterfaceType.SERIAL_PORT:
                    return "Com-Ports";
                case GatewayConfigInterfaceType.UDP:
                    return "Udp";
                case GatewayConfigInterfaceType.SHARED_MEMORY:
                    return "Shared Memory";
                // Any category other than the three handled ones gets an empty label.
                default:
                    return string.Empty;
            }
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        #endregion
    }

    internal class ContainerNode : AbstractDataTreeNode<string>, IRouterPageContextMenuProvider
    {
        /// <summary>
        /// This uses the constructor without model or parent, so both arrive only when the node is
        /// added to an attached node.
        /// </summary>
        public ContainerNode(string name)
            : base(name)
        {
        }

        #region ITreeTableNode Members

        /// <summary>
        /// Every column gets the folder icon; only column 0 carries the name.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            string message = string.Empty;
            if (nColumnIndex == 0)
            {
                message = this.UserObject;
            }

            return new IconLabelTreeTableViewCellData(Icons.Folder, message);
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        #endregion

        #region IRouterPageContextMenuProvider Members

        public TD.SandBar.MenuBarItem CreateContextMenu(RouterPage menuContext)
        {
            return menuContext.CreateContextMenu(this);
        }

        #endregion
    }
    internal class RouterNode : AbstractDataTreeNode<CmpRouterInstance>, IDetailsProvider, IRouterPageContextMenuProvider
    {

        /// <summary>
        /// This is the Subnets container, created by the constructor as this node's first child and
        /// exposed under the name SubnetNode.
        /// </summary>
        private ContainerNode _subnetNode;
        private SubnetNode _mainNetNode;

        internal ContainerNode SubnetNode
        {
            get
            {
                return _subnetNode;
            }
        }
        /// <summary>
        /// The value is only stored: setting it adds no child and raises no event.
        /// </summary>
        internal SubnetNode MainNetNode
        {
            set { _mainNetNode = value; }
            get { return _mainNetNode; }
        }

        /// <summary>
        /// AddChild copies this node's model into the container and raises through it, so
        /// treeTableModel must not be null. The UserObject assignment also raises a changed event
        /// when a parent is given.
        /// </summary>
        public RouterNode(CmpRouterInstance router, ITreeTableModel treeTableModel, ITreeTableNode parent)
            : base(treeTableModel, parent)
        {
            this.UserObject = router;
            router.PropertyChanged += OnUserObjectChanged;

            _subnetNode = new ContainerNode("Subnets");
            this.AddChild(_subnetNode);
        }

        /// <summary>
        /// Only a change to Name is forwarded; other router properties raise no row change from
        /// this node.
        /// </summary>
        private void OnUserObjectChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                TreeTableModelEventArgs args = new TreeTableModelEventArgs(this.Parent, this.Parent.GetIndex(this), this);
                _model.RaiseChanged(args);
            }
        }
        #region ITreeTableNode Members

        /// <summary>
        /// For example, a router with a null Name whose CheckError returns true shows the error
        /// icon with "&lt;unnamed&gt;". An empty name stays empty, since only null is replaced.
        /// Other columns get the icon with empty text.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            CmpRouterInstance router = this.UserObject;
            string sValue = string.Empty;
            if (nColumnIndex == 0)
            {
                sValue = "<unnamed>";
                if (router.Name != null)
                {
                    sValue = router.Name;
                }
            }
            else
            {
                sValue = string.Empty;
            }
            System.Drawing.Image image = Icons.Router;
            string error = string.Empty;
            if (router.CheckError(out error))
            {
                image = Icons.Error;
            }

            return new IconLabelTreeTableViewCellData(image, sValue);
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        #endregion


        #region IDetailsProvider Members

        public void ShowDetails(NodeDetailsPage view)
        {
            view.ShowRouterDetails(this.UserObject);
        }
        #endregion


        #region IRouterPageContextMenuProvider Members

        public TD.SandBar.MenuBarItem CreateContextMenu(RouterPage menuContext)
        {

            return menuContext.CreateContextMenu(this);
        }
        #endregion
    }

    /// <summary>
    /// The constraint lets the node read Name and call CheckError on the driver and subscribe to
    /// its PropertyChanged.
    /// </summary>
    internal abstract class BlockDriverNode<T> : AbstractDataTreeNode<T>, IBlockDriverNode, IDetailsProvider
        where T : ICmpBlkDrv, INotifyPropertyChanged
    {
        public abstract void ShowDetails(NodeDetailsPage view);

        /// <summary>
        /// The node starts without model or parent, so it must be attached before the driver raises
        /// a Name change.
        /// </summary>
        public BlockDriverNode(T driver)
            : base(driver)
        {
            driver.PropertyChanged += OnUserObjectChanged;
        }
        private void OnUserObjectChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                TreeTableModelEventArgs args = new TreeTableModelEventArgs(this.Parent, this.Parent.GetIndex(this), this);
                _model.RaiseChanged(args);
            }
        }
        #region ITreeTableNode Members

        /// <summary>
        /// Column 0 shows the driver's name, or "&lt;unknown&gt;" when it is null, with the driver
        /// icon replaced by the error icon when CheckError returns true. Other columns get an empty
        /// string.
        /// </summary>
        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                string message = this.UserObject.Name;
                if (message == null)
                {
                    message = "<unknown>";
                }
                Image image = Icons.GetDriverIcon(this.UserObject);
                string error = string.Empty;
                if (this.UserObject.CheckError(out error))
                {
                    image = Icons.Error;
                }

                return new IconLabelTreeTableViewCellData(image, message);
            }
            else
            {
                return string.Empty;
            }
        }

        public override void SetValue(int nColumnIndex, object value)
        {
        }

        #endregion

        #region IBlockDriverNode Members

        public string Name
        {
            get
            {
                return this.UserObject.Name;
            }
        }

        /// <summary>
        /// This exposes the wrapped driver under the interface type, so callers need not know the
        /// node's type argument.
        /// </summary>
        public ICmpBlkDrv Driver
        {
            get
            {
                return this.UserObject;
            }
        }
        #endregion
    }

    internal class ComPortNode : BlockDriverNode<ComPortDrv>
    {
        public ComPortNode(ComPortDrv comPort)
            : base(comPort)
        {
        }

        #region IDetailsProvider Members

        /// <summary>
        /// Each driver subclass sends its details to the page method for its own driver type.
        /// </summary>
        public override void ShowDetails(NodeDetailsPage view)
        {
            view.ShowComPort(this.UserObject);
        }
        #endregion
    }

    internal class UdpNode : BlockDriverNode<UdpDrv>
    {
        public UdpNode(UdpDrv udpDriver)
            : base(udpDriver)
        {
        }


        #region IDetailsProvider Members

        public override void ShowDetails(NodeDetailsPage view)
        {
            view.ShowUdp(this.UserObject);
        }
        #endregion
    }
    internal class ShmNode : BlockDriverNode<ShmDrv>
    {
        public ShmNode(ShmDrv shmDriver)
            : base(shmDriver)
        {
        }

        #region IDetailsProvider Members

        public override void ShowDetails(NodeDetailsPage view)
        {
            view.ShowShm(this.UserObject);
        }
        #endregion
    }
}
