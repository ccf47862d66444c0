using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using device = PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceScan;


namespace PELTELOR.ElreVia.DeviceScan
{
    /// <summary>
    /// One table row wrapping a ScannedDevice. Children are owned here and are added only by the
    /// child's constructor.
    /// </summary>
    class DeviceScanNode : ITreeTableNode
    {
        //in diesen Nodebeschrieb ist nun die eigentlichen (Geräte-)daten gespeichert
        private readonly ScannedDevice _node;
        private readonly DeviceScanModel _model;
        private readonly DeviceScanNode _parent;

        /// <summary>
        /// Column index of DeviceName Column
        /// </summary>
        private const int COLUMN_STATIONNAME = 0;
        /// <summary>
        /// Column index of the Type Column
        /// </summary>
        private const int COLUMN_DEVICETYPE = 1;


        /// <summary>
        /// gets the data for this node
        /// </summary>
        public ScannedDevice ItemData
        {
            get
            {
                return _node;
            }
        }

        /// <summary>
        /// Built once on first request and reused after that, so its list reflects the descriptions
        /// present at that first call.
        /// </summary>
        private MultipleDeviceTreeTableViewEditor _DevicesEditor = null;
        /// <summary>
        /// returns the editor for the type column
        /// </summary>
        /// <returns>the editor for the type column</returns>
        public ITreeTableViewEditor GetDevicesEditor()
        {
            // Null when the device has no descriptions.
            if (this._node.DevDescCount > 0)
            {
                if (_DevicesEditor == null)
                {
                    LDictionary<device.IDeviceDescription, String> items = new LDictionary<device.IDeviceDescription, string>();
                    //add to combo box items

                    foreach (device.IDeviceDescription devDescrip in _node.MultiDevDesc.DeviceDescriptions)
                    {
                        // Same "Name (Version)" text as the type column shows in GetValue.
                        String devicename = devDescrip.DeviceInfo.Name + " (" + devDescrip.DeviceIdentification.Version + ")";
                        // A description that is listed more than once is added only the first
                        // time.
                        if (!items.ContainsKey(devDescrip))
                        {
                            items.Add(devDescrip, devicename);
                        }
                    }

                    _DevicesEditor = new MultipleDeviceTreeTableViewEditor(items);
                }
                return _DevicesEditor;
            }
            return null;
        }



        private readonly LList<ITreeTableNode> _children = new LList<ITreeTableNode>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceScanNode"/> class.
        /// </summary>
        /// <param name="parent"></param>
        public DeviceScanNode(ScannedDevice item, DeviceScanModel model, DeviceScanNode parent)
        {
            // Registers with the parent before the fields are set. DeviceScanModel.AddChild
            // depends on this to find the child index.
            if (parent != null)
            {
                parent._children.Add(this);
            }
            _node = item;
            _model = model;
            _parent = parent;
        }
        /// <summary>
        /// returns the value at the specified column
        /// </summary>
        /// <param name="nColumnIndex">index to specify column</param>
        /// <returns>value at column</returns>
        public object GetValue(int nColumnIndex)
        {
            //we have got data columns, see parent class for columns
            switch (nColumnIndex)
            {
                case COLUMN_STATIONNAME:
                    // A null name shows as an empty cell.
                    if (!string.IsNullOrEmpty(_node.DeviceName))
                    {
                        return _node.DeviceName;
                    }
                    else
                    {
                        return string.Empty;
                    }
                case COLUMN_DEVICETYPE:
                    // With several descriptions the currently selected one is shown. Otherwise the
                    // stored DeviceType text is shown.
                    if (_node.DevDescCount > 1)
                    {
                        return _node.devsdesc.DeviceInfo.Name + " (" + _node.devsdesc.DeviceIdentification.Version + ")";
                    }
                    return _node.DeviceType;
                default:
                    // Extra columns show the first parameter bound to the column that has a
                    // non-null value, or empty if there is none.
                    if (_node.AdditionalParams != null)
                    {
                        foreach (DeviceScanAdditionalParameters param in _node.AdditionalParams)
                        {
                            if (param.nColumnIndex == nColumnIndex)
                            {
                                if (param.stValue != null)
                                {
                                    return param.stValue;
                                }
                            }
                        }
                    }

                    return string.Empty;

            }
        }

        /// <summary>
        /// returns true if has children
        /// </summary>
        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }
        /// <summary>
        /// returns the number of children
        /// </summary>
        public int ChildCount
        {
            get { return _children.Count; }
        }

        /// <summary>
        /// sets the value at the specified column
        /// </summary>
        /// <param name="nColumnIndex">index to specify column</param>
        /// <param name="value">new value</param>
        public void SetValue(int nColumnIndex, object value)
        {
            Boolean bValueSet = false;

            // Station name
            if (nColumnIndex == COLUMN_STATIONNAME)
            {
                // Names are always stored through BuildIecIdentifier and copied to the origin
                // device when there is one.
                this._node.DeviceName = ScannedDevice.BuildIecIdentifier((string)value);
                if (this._node.OriginDevices != null)
                    this._node.OriginDevices.DeviceName = this._node.DeviceName;
                bValueSet = true;
            }
            // Device type
            if (nColumnIndex == COLUMN_DEVICETYPE && _node.DevDescCount > 1)
            {
                int nIndex = (int)value;
                // Out-of-range values, including -1 from a cancelled dialog, return with no change
                // event and no exception.
                if (nIndex >= 0 && nIndex < _node.DevDescCount)
                {
                    // The default name comes from the selection before the change.
                    // DefaultInstanceName is preferred when it is available and non-empty.
                    string DefaultName = _node.devsdesc.DeviceInfo.Name;
                    if (_node.devsdesc.DeviceInfo is device.IDeviceInfo2)
                    {
                        string infoname = (_node.devsdesc.DeviceInfo as device.IDeviceInfo2).DefaultInstanceName;
                        if (!string.IsNullOrEmpty(infoname))
                        {
                            DefaultName = infoname;
                        }
                    }
                    String DefaultCellName = ScannedDevice.BuildIecIdentifier(DefaultName);
                    // The old default is worked out before the index changes. If the current name
                    // still equals it, the user never renamed the device, and it is replaced by
                    // the new description's default. A name the user chose is kept.
                    _node.MultiDevDesc.SelectedIndex = nIndex;
                    if (_node.DeviceName == DefaultCellName)
                    {
                        DefaultName = _node.devsdesc.DeviceInfo.Name;
                        if (_node.devsdesc.DeviceInfo is device.IDeviceInfo2)
                        {
                            string infoname = (_node.devsdesc.DeviceInfo as device.IDeviceInfo2).DefaultInstanceName;
                            if (!string.IsNullOrEmpty(infoname))
                            {
                                DefaultName = infoname;
                            }
                        }
                        _node.DeviceName = ScannedDevice.BuildIecIdentifier(DefaultName);
                    }
                    // Keeps the origin device's id, type, name and selection in step with this
                    // row.
                    if (this._node.OriginDevices != null)
                    {
                        this._node.OriginDevices.DeviceID = _node.devIdent.Id;
                        this._node.OriginDevices.DeviceType = _node.devsdesc.DeviceInfo.Name;
                        this._node.OriginDevices.DeviceName = this._node.DeviceName;
                        this._node.OriginDevices.MultiDevDesc.SelectedIndex = nIndex;
                    }
                    bValueSet = true;
                }
                else
                    return;
            }
            // value must not be null here. Only a changed value marks the entry as edited, which
            // the renderer shows in italic, but an unchanged value still counts as set.
            if (_node.AdditionalParams != null)
            {
                foreach (DeviceScanAdditionalParameters param in _node.AdditionalParams)
                {
                    if (param.nColumnIndex == nColumnIndex)
                    {
                        if (param.stValue != value.ToString())
                        {
                            DeviceScanAdditionalInfo info;
                            if(!_node.AdditionalInfo.ContainsKey(param))
                            {
                                info = new DeviceScanAdditionalInfo();
                            }
                            else
                            {
                                // The existing entry is reused so its other flags, such as
                                // bValueEqualToConfig, stay as they are.
                                info = _node.AdditionalInfo[param];
                            }
                            info.bEdited = true;
                            _node.AdditionalInfo[param] = info;
                        }
                        param.stValue = value.ToString();
                        bValueSet = true;
                    }
                }
            }

            // value changed
            if (bValueSet)
            {
                _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
            }
            else
            {
                // Any cell not handled above, such as the type column with one description or
                // none, is read-only and throws.
                throw new InvalidOperationException("This cell is read-only.");
            }
        }

        /// <summary>
        /// gets the index of the specified node
        /// </summary>
        /// <param name="node">node to get index of</param>
        /// <returns>index of node</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // -1 when the node is not a direct child.
            return this._children.IndexOf(node);
        }

        /// <summary>
        /// swaps two nodes
        /// </summary>
        /// <param name="nIndex1">first node</param>
        /// <param name="nIndex2">second node</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }

        /// <summary>
        /// gets the child at the specified index
        /// </summary>
        /// <param name="nIndex">index of child</param>
        /// <returns>the child</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // Indices at or beyond the child count return null.
            if (nIndex < this._children.Count)
            { 
                return this._children[nIndex];
            }
            return null;
        }

        /// <summary>
        /// Returns true if the corresponding cell is editable
        /// </summary>
        /// <param name="nColumnIndex">column index</param>
        /// <returns>editable</returns>
        public Boolean IsEditable(int nColumnIndex)
        {
            //device name is editable
            if (nColumnIndex == COLUMN_STATIONNAME)
            {
                // The name is locked for a device with an error, or for one that differs from a
                // configured device, meaning guidConfig is not empty.
                if (_node.bDeviceError || (!_node.bDeviceIsEqual && _node.guidConfig != System.Guid.Empty))
                {
                    return false;
                }
                return true;
            }
            //type is editable if several device descriptions are available
            else if (nColumnIndex == COLUMN_DEVICETYPE)
            {
                if (_node.DevDescCount > 1)
                {
                    return true;
                }
                return false;
            }
            else if (_node.AdditionalParams != null)
            {
                foreach (DeviceScanAdditionalParameters param in _node.AdditionalParams)
                {
                    // An extra column is editable when any parameter bound to it allows editing.
                    if (param.nColumnIndex == nColumnIndex && param.bEditable)
                    {
                        return true;
                    }
                }

            }
            return false;

        }

        /// <summary>
        /// returns the parent of this node
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }
    }
}
