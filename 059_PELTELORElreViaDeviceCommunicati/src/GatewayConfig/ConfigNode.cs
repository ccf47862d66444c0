using System;
using System.Collections;
using System.Net;
using System.Text;
using System.Drawing;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.DeviceCommunicationEditor.Resources;


namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// A general node is a collection of children nodes and models some kind of ordering
    /// by arranging its children nodes in an array. 
    /// </summary>
    public class ConfigNode : ITreeTableNode
    {

        // the node collection:
        ConfigNodeCollection            _children   = new ConfigNodeCollection();

        // the parent of this node.
        private ITreeTableNode          _parent;

        // the data for this node
        private ConfigNodeType          _type;
        /// <summary>
        /// Editing defaults to plain text until a setting's default configuration replaces it.
        /// </summary>
        private GatewayConfigNodeEditorType _editor = GatewayConfigNodeEditorType.EditorPlainText;
        private GatewayConfigInterfaceType      _interface;
        private Icon                    _icon;
        private string                  _stID = string.Empty;
        private string                  _stSetting = string.Empty;
        private string                  _stConfigString = string.Empty;
        private string                  _stDocumentation = string.Empty;

        private bool                    _bChanged;
        private bool                    _bNew;
        private bool                    _bIsReadOnly;
        /// <summary>
        /// A global setting is written back to the driver so that other interfaces using the same
        /// driver see the value.
        /// </summary>
        private bool                    _bGlobal;      // if true, update values for all other interfaces

        /// <summary>
        /// Each instance gets its own Guid; RemoveNode matches children by this value.
        /// </summary>
        private Guid                    _uniqueID           = Guid.NewGuid();  // identifies this node instance
        private Guid                    _associatedDriverID = Guid.Empty;

        /// <summary>
        /// Safeguard against adding device to device
        /// </summary>
        public bool CanAddChildNode(ConfigNode node)
        {
            // Setting nodes are leaves and never take children.
            if (_type == ConfigNodeType.Setting)
                return false;

            if (_type == ConfigNodeType.MainNet)
            {
                // An interface node may hold settings and setting dummies, but no other interface
                // node.
                if (node.ConfigType == ConfigNodeType.MainNetDummy || node.ConfigType == ConfigNodeType.MainNet)
                    return false;
            }

            // Any other node type, including a dummy, accepts any child.
            return true;
        }


        /// <summary>
        /// Constructs a new general theNode using the specified data.
        /// </summary>
        internal ConfigNode(ConfigNodeType type, GatewayConfigNodeEditorType editor, 
                            Icon icon, string stID, string stSetting)
        {
            _type       = type;
            _editor     = editor;
            _icon       = icon;
            _stID       = stID;
            _stSetting  = stSetting;
            _interface  = GatewayConfigInterfaceType.NONE;
        }

        /// <summary>
        /// Constructs a new general theNode using the specified data.
        /// </summary>
        internal ConfigNode(Guid UniqueParentID, GatewayConfigInterfaceType interfaceType, ConfigNodeType type, 
                            GatewayConfigNodeEditorType editor, Icon icon, string stConfigString, 
                            string stID, string stSetting)
        {
            _type               = type;
            _editor             = editor;
            _icon               = icon;
            _stConfigString     = stConfigString;
            _stID               = stID;
            _stSetting          = stSetting;
            _interface          = interfaceType;
            _associatedDriverID = UniqueParentID;
        }

        public GatewayConfigInterfaceType InterfaceType
        {
            get { return (_interface); }
        }

        public ConfigNodeType ConfigType
        {
            get { return (_type); }
            set { _type = value; }
        }

        internal GatewayConfigNodeEditorType ConfigEditorType
        {
            get { return _editor; }
            set { _editor = value; }
        }

        internal bool IsChanged
        {
            get { return _bChanged; }
            set { _bChanged = value; }
        }

        internal bool IsNew
        {
            get { return (_bNew); }
            set { _bNew = value; }
        }

        internal bool IsReadOnly
        {
            get { return (_bIsReadOnly); }
            set { _bIsReadOnly = value; }
        }

        internal bool IsGlobal
        {
            get { return (_bGlobal); }
            set { _bGlobal = value; }
        }

        internal Guid UniqueInstanceObjectGuid
        {
            get { return (_uniqueID); }
        }

        internal string ConfigString
        {
            get { return (_stConfigString); }
            set { _stConfigString = value; }
        }

        internal Guid AssociatedDriverGuid
        {
            get { return (_associatedDriverID); }
            set { _associatedDriverID = value; }
        }

        /// <summary>
        /// Inserts a node at the specified position.
        /// </summary>
        internal void InsertChild(ConfigNode node, int nIndex)
        {
            if (CanAddChildNode(node) == false)
                throw new ArgumentException("Cannot add this node");

            // The parent is set before the insert, so a bad index leaves the node pointing at this
            // parent without being in the list.
            node.Parent = this;
            _children.Insert(nIndex, node);
        }
 
        /// <summary>
        /// Adds a child theNode in the general theNode collection.
        /// </summary>
        public int AddChild(ConfigNode node)
        {
            if (CanAddChildNode(node) == false)
                throw new ArgumentException("Cannot add this node");

            node.Parent = this;
            return _children.Add(node);
        }
        
        /// <summary>
        /// Removes the associated theNode from the collection. If the theNode is not in 
        /// the collection, an exception is thrown.
        /// </summary>
        public virtual void RemoveChild(ConfigNode node)
        {
            // When the node is not in the list the collection leaves it unchanged, but Parent is
            // still cleared.
            _children.Remove(node);
            node.Parent = null;
        }

        /// <summary>
        /// Removes all of the immediate child nodes. If any of the child nodes have children
        /// of their own, those grand-children will also be removed. In theory, the entire
        /// subtree of the immediate children will be destroyed.
        /// </summary>
        public virtual void ClearChildren()
        {
            // set all of the parent nodes to null
            foreach (ConfigNode node in _children) 
                node.Parent = null;

            // do it.
            _children.Clear();
        }

        /// <summary>
        /// Returns a collection containing the immediate child nodes.
        /// </summary>
        public ConfigNode[] Children
        {
            get
            {
                // Returns a copy, so changing the array does not change the tree.
                ConfigNode[] theChildren = new ConfigNode[_children.Count];
                int i = 0;
                foreach (ConfigNode node in _children)
                    theChildren[i++] = node;
                return theChildren;
            }
        }

        /// <summary>
        /// Returns <b>true</b> if this theNode has children.
        /// </summary>
        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        /// <summary>
        /// Returns the number of immediate child nodes.
        /// </summary>
        public int ChildCount
        {
            get { return _children.Count; }
        }

        
        #region ITreeTableNode Members

        /// <summary>
        /// Returns the data packaged up into an object that can be
        /// used by the tree editor.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            // The column index is ignored; both columns get the same data object, and the renderer
            // chooses the field to show.
            return new ConfigNodeData(_interface, _type, _editor, _icon, _stConfigString, _stID, _stSetting);
        }

        /// <summary>
        /// Sets the data for the channel.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            // Only the setting column of a Setting node takes a value; the dummy branches below
            // turn a placeholder into a real node.
            if (_type == ConfigNodeType.Setting && nColumnIndex == Helper.COLUMN_SETTING)
            {
                ConfigNodeData      cellObject  = value as ConfigNodeData;
                // If no default configuration matches, no validation runs and any text is
                // accepted.
                GatewayDefaultConfigSetting defaultcon  = Helper.FindConfigBySettingName(cellObject.InterfaceType, cellObject.ID);

                // do a sanity check
                if (defaultcon != null)
                {
                    // check if the number is really a number
                    if (cellObject.ConfigEditor == GatewayConfigNodeEditorType.EditorNumericalUpDown)
                    {
                        try
                        {
                            // Without an explicit range, the limits come from DefaultValues: entry
                            // 0 is the minimum, and entry 1, or entry 2 when there are three
                            // entries (min, default, max), is the maximum. For example,
                            // {"1","5","10"} gives a range of 1 to 10.
                            int nMin = -1;
                            int nMax = Int32.MaxValue;
                            int nCur = 0;
                            int nDefValPos = 1;

                            // The explicit range is used only when the maximum is greater than the
                            // minimum, so equal or unset limits fall back to DefaultValues.
                            if(defaultcon.ExplicitMaximum > defaultcon.ExplicitMinimum)
                            {
                                nMin = defaultcon.ExplicitMinimum;
                                nMax = defaultcon.ExplicitMaximum;
                            }
                            else
                            {
                                if(defaultcon.DefaultValues != null && defaultcon.DefaultValues.Count == 3)
                                    nDefValPos = 2;
                                 
                                // A failed parse sets the limit to 0, and a missing list throws
                                // into the empty catch, which accepts the value unchecked.
                                Int32.TryParse(defaultcon.DefaultValues[0],      out nMin);
                                Int32.TryParse(defaultcon.DefaultValues[nDefValPos], out nMax);
                            }

                            // Bounds are enforced only when they form a real range; otherwise any
                            // text is stored.
                            if(nMax > nMin)
                            {                                
                                // Non-numeric text fails the same way as an out-of-range number,
                                // and the old value is kept.
                                if(Int32.TryParse(cellObject.Setting, out nCur) == false || nCur < nMin || nCur > nMax)
                                {
                                    string stError = string.Format(Strings.Error_ValueOutOfBounds, cellObject.Setting, nMin.ToString(), nMax.ToString());
                                    ((IMessageServiceWithKeys)APEnvironment.MessageService).Error(stError, "Error_ValueOutOfBounds");
                                    return;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    else if(cellObject.ConfigEditor == GatewayConfigNodeEditorType.EditorPlainText)
                    {
                        // Empty text is refused only for plain-text settings, and only when a
                        // default configuration exists.
                        if(string.IsNullOrEmpty(cellObject.Setting))
                        {
                            ((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Res.ErrorPleaseEnterAValue, "Error_EmptyString");
                            return;
                        }

                        // check for ASCII only
                        byte[]  bytes       = ASCIIEncoding.ASCII.GetBytes(cellObject.Setting);
                        // Encoding non-ASCII characters replaces them, so the round trip differs
                        // from the input exactly when such characters are present.
                        if(ASCIIEncoding.ASCII.GetString(bytes) != cellObject.Setting)
                        {
                            ((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Res.PleaseUseAsciiOnly, "Error_NonAsciiCharactersFound");
                            return;
                        }
                    }
                    else
                    {
                        IPAddress   parsedAddress;
                        // Other editor types, such as checkboxes, are not checked and fall through
                        // to storage.
                        if (cellObject.ConfigEditor == GatewayConfigNodeEditorType.EditorIpAddress && IPAddress.TryParse(cellObject.Setting, out parsedAddress) == false)
                        {
                            ((IMessageServiceWithKeys)APEnvironment.MessageService).Error(Res.ErrorPleaseEnterAValue, "Error_InvalidIpString");
                            return;
                        }
                    }


                }

                // Reached only after validation passes; every early return above keeps the
                // previous value.
                _stSetting = cellObject.Setting;

                // Check for global setting (between multiple cards using the same driver)
                if (!string.IsNullOrEmpty(_stSetting) && defaultcon != null && defaultcon.IsGlobalSetting && Parent != null)
                {
                    // The driver is found through the parent interface's type and Guid, so a node
                    // that has no parent skips the global update.
                    IGatewayConfigInterface driver = Helper.GatewayController.FindConfigInterface(((ConfigNode)Parent).InterfaceType, ((ConfigNode)Parent).AssociatedDriverGuid);
                    if (driver != null)
                    {
                        // Store global data inside the driver
                        driver.UpdateGlobalValue(defaultcon.ConfigString, _stSetting);
                    }
                }


                // Marked as changed even when the stored text is the same as before.
                _bChanged = true;
            }
            else if (_type == ConfigNodeType.MainNetDummy && nColumnIndex == Helper.COLUMN_INTERFACE)
            {
                ConfigNodeData obj = value as ConfigNodeData;
                if (obj != null)
                {
                    // An interface dummy becomes a real interface node; the text that was typed
                    // becomes its ID and selects its interface type.
                    _type       = ConfigNodeType.MainNet;
                    _stID       = obj.Setting;
                    _icon       = Strings.IconNetworkAdapter;
                    // Throws if the name matches no interface, because the result is dereferenced
                    // without a check.
                    _interface  = Helper.FindInterfaceBySettingName(obj.Setting).InterfaceType;
                    _stDocumentation = Helper.GetInterfaceDocumentation(_interface);

                    _bNew = true;
                }
            }
            else if (_type == ConfigNodeType.SettingDummy && nColumnIndex == Helper.COLUMN_INTERFACE)
            {
                // A setting dummy becomes a real Setting node; its value is filled from the first
                // source found, in order: the driver's online values, the driver's global value,
                // the driver Name, then the defaults.
                ConfigNodeData obj = value as ConfigNodeData;
                if (obj != null)
                {
                    _type = ConfigNodeType.Setting;
                    _stID = obj.Setting;
                    _icon = Strings.IconEmpty;
                    _interface = obj.InterfaceType;

                    _bNew       = true;

                    GatewayDefaultConfigSetting config  = Helper.FindConfigBySettingName(_interface, obj.Setting);
                    IGatewayConfigInterface     driver  = null;

                    if (config != null)
                    {
                        // The ID shown is the readable name taken from the configuration,
                        // replacing the typed key.
                        _stID       = config.HumanReadableName;
                        _editor     = config.ConfigNodeEditor;
                        _stConfigString = config.ConfigString;
                        _stDocumentation = config.Documentation;
                        _bGlobal    = config.IsGlobalSetting;

                        if (Parent != null)
                        {
                            // Look for global config values or online settings using the parent configuration

                            if (((ConfigNode)Parent).InterfaceType == GatewayConfigInterfaceType.ROUTER)
                                driver = Helper.GatewayController.OnlineRouter; // Specially stored
                            else
                                driver = Helper.GatewayController.FindConfigInterface(((ConfigNode)Parent).InterfaceType, ((ConfigNode)Parent).AssociatedDriverGuid);

                            if (driver != null)
                            {
                                // First check for already fetched config values (e.g. IP-Address for UDP/TCP) 
                                if (driver.InterfaceSettingsOnline != null)
                                {
                                    foreach (GatewayOnlineConfigSetting onlineConfig in driver.InterfaceSettingsOnline)
                                    {
                                        if (onlineConfig.ConfigString == config.ConfigString)
                                        {
                                            _stSetting  = onlineConfig.Value;
                                            // Online values win over all others, and an early
                                            // return skips the default handling below.
                                            return;
                                        }
                                    }
                                }

                                if (_bGlobal)
                                {
                                    // Either check current possible values of global settings
                                    string globalSetting = driver.GetGlobalValue(config.ConfigString);
                                    // A null result means the driver has no entry, so the code
                                    // goes on to the defaults; an empty string is a stored but
                                    // blank entry.
                                    if (globalSetting != null)
                                    {
                                        // Check for non existing entry and autofill with default
                                        if (globalSetting == string.Empty && config.ConfigNodeEditor == GatewayConfigNodeEditorType.EditorPlainText && config.DefaultValues != null && config.DefaultValues.Count == 1)
                                            globalSetting = config.DefaultValues[0];

                                        _stSetting = globalSetting;
                                        return;
                                    }
                                }
                            }
                        }


                        // Check special props because of inherit nature
                        if (config.ConfigString == "Name" && driver != null && !string.IsNullOrEmpty(((ICmpBlkDrv)driver).Name))
                        {
                            _stSetting = ((ICmpBlkDrv)driver).Name;
                            return;
                        }
                            
                        // Check default value
                        if (config.DefaultValues != null && config.DefaultValues.Count > 0)
                        {
                            // A three-entry list is (min, default, max), so numeric and checkbox
                            // settings take the middle entry; otherwise entry 0 is used.
                            if (config.DefaultValues.Count == 3 && (_editor == GatewayConfigNodeEditorType.EditorNumericalUpDown || _editor == GatewayConfigNodeEditorType.EditorCheckbox))
                                _stSetting = config.DefaultValues[1];
                            else
                                _stSetting = config.DefaultValues[0];

                            // A newly defaulted global value is pushed to the driver so that
                            // sibling interfaces share it.
                            if (!string.IsNullOrEmpty(_stSetting) && _bGlobal && driver != null)
                                driver.UpdateGlobalValue(config.ConfigString, _stSetting);
                        }
                        else
                            _stSetting = string.Empty;                        
                    }
                    else
                    {
                        // An unknown setting name keeps the converted Setting type but shows an
                        // error text as its ID.
                        _stID   = Strings.Error_InvalidConfigSetting;
                    }
                }
            }
            else
            {
                // Any other column or node type is read-only, and writing to it throws.
                throw new InvalidOperationException(Strings.ColumnIsReadOnly);
            }

        }

        /// <summary>
        /// Returns the index in the collection in which the specified
        /// theNode resides. -1 if not found.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            for (int i = 0; i < this.ChildCount; i++)
            {
                // Compares by reference, unlike the Guid match in RemoveNode.
                if (node == this.GetChild(i))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Swaps two child nodes.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Indices are not checked, so an invalid index throws, and no change event is raised.
            ConfigNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        /// <summary>
        /// Returns a particular child theNode; will throw an exception
        /// if the index is bad.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        /// <summary>
        /// Indicates whether a particular column is editable.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            // The read-only flag overrides the type rules below.
            if (_bIsReadOnly)
                return false;

            if (nColumnIndex == Helper.COLUMN_INTERFACE && (_type == ConfigNodeType.MainNetDummy || _type == ConfigNodeType.SettingDummy))
                return (true);
            else if(nColumnIndex == Helper.COLUMN_SETTING && _type == ConfigNodeType.Setting)
                return (true);
            else
                return (false);
        }

        #endregion

        #region ITreeTableNode Members

        /// <summary>
        /// Returns the parent theNode of this theNode, or null if it has none.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Returns gets or sets the associated documentation.
        /// </summary>
        public string Documentation
        {
            get { return _stDocumentation; }
            set { _stDocumentation = value; }
        }
        #endregion
    }

    /// <summary>
    /// A general node collection containing nodes. This overrides the collection
    /// base to provide the opportunity for internal validation.
    /// </summary>
    public class ConfigNodeCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Indexer.
        /// </summary>
        public ConfigNode this[int nIndex]
        {
            // Items are stored untyped, so this cast relies on only ConfigNodes being added
            // through the typed methods.
            get { return (ConfigNode)List[nIndex]; }
            set { List[nIndex] = value; }
        }

        /// <summary>
        /// Adds a new element to the collection.
        /// </summary>
        public int Add(ConfigNode value) { return List.Add(value); }

        /// <summary>
        /// Indicates whether this collection contains the specified element.
        /// </summary>
        public bool Contains(ConfigNode value) { return List.Contains(value); }

        /// <summary>
        /// Returns the index of the specified
        /// element, or -1 if the element is not found.
        /// </summary>
        public int IndexOf(ConfigNode value) { return List.IndexOf(value); }

        /// <summary>
        /// Inserts an element at the specified position in the
        /// collection.
        /// </summary>
        public void Insert(int nIndex, ConfigNode value) { List.Insert(nIndex, value); }

        /// <summary>
        /// Removes the specified element from the collection. If the element
        /// is not in the collection, an exception is thrown. Use Contains
        /// to check for the existance value in the collection.
        /// </summary>
        public void Remove(ConfigNode value) { List.Remove(value); }
    }

}
