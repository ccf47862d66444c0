/*
 * A root row of the adapter tree for one remote EtherNet/IP device, with its product name in
 * column 0 and its IP address in column 1. The address is kept as a string, and only
 * AdapterTreeModel.Save reads it. GetValue turns it into an IP value for the cell editor. SetValue
 * takes the edited byte array back into string form and then notifies the owning model, which
 * finds the row among the root nodes because Parent is null.
 */
using System;
using System.Net;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.NonDeviceReferenceManager;
using PELTELOR.ElreVia.Core.MultiLanguage;
using PELTELOR.ElreVia.Core.Log;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Scanner
{
	public class NOAdapterNode : ITreeTableNode
    {
        #region private fields

        private readonly AdapterTreeModel _model;
        private readonly EthernetIPDevice _device;

        #endregion

        #region public const

        /// <summary>
        /// Column indexes; they must match the order of the AddColumn calls in
        /// AdapterTreeModel.Initialize.
        /// </summary>
        public const int COLIDX_NAME = 0;
        public const int COLIDX_IPADDRESS = 1;

        #endregion
		#region properties

        public string Name { get; private set; }
        public string IPAddress { get; set; }
        public EthernetIPDevice Device {get { return _device; }}

        #endregion

        #region ctors

        public NOAdapterNode(AdapterTreeModel model, EthernetIPDevice device)
        {
            _device = device;
            this.Name = device.GetProductname();
            // Converting the device's IP string to bytes and back gives the stored string the same
            // format that SetValue writes later.
            this.IPAddress = CIPHelper.ConvertByteArrayToString(CIPHelper.ConvertStringToByteArray(device.GetIP())); 
            this._model = model;
        }

        #endregion

        #region members

        protected List<ITreeTableNode> _children = new List<ITreeTableNode>();
        /// <summary>
        /// Child counter, kept equal to _children.Count only because AddChild updates both.
        /// </summary>
        protected int _childCount;

        public void AddChild(ITreeTableNode node)
        {
            this._children.Add(node);
            ++this._childCount;
        }

        #endregion

        #region ITreeNode
        public int ChildCount
        {
            get { return _childCount; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return this._children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 for any node, so a child's position is never found through this node.
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == COLIDX_NAME)
                return this.Name;

            if (nColumnIndex == COLIDX_IPADDRESS)
                return EtherNetIPHelper.CreateIP(CIPHelper.ConvertStringToByteArray(this.IPAddress));

            // Columns other than name and IP show an empty string.
            return String.Empty;
        }

        public bool HasChildren
        {
            get { return (_childCount > 0); }
        }

        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == COLIDX_IPADDRESS)
                return true;

            return false;
        }

        public ITreeTableNode Parent
        {
            // Null parent makes AdapterTreeModel.RaiseChanged look the row up among the root
            // nodes.
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (nColumnIndex == COLIDX_IPADDRESS)
                this.IPAddress = CIPHelper.ConvertByteArrayToString((byte [])value);

            // The change is raised for every column, including ones whose value was ignored.
            _model.RaiseChanged(this);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            
        }

        #endregion
	}
}
