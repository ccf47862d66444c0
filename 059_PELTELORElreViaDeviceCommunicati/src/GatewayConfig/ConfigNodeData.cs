using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    /// <summary>
    /// Simple data object that represents a cell
    /// </summary>
    public class ConfigNodeData
    {
        /// <summary>
        /// This is a snapshot of a node's fields, built anew for every GetValue call, so setting
        /// Setting or ConfigString here changes only this copy.
        /// </summary>
        ConfigNodeType              _type;
        GatewayConfigNodeEditorType _editor = GatewayConfigNodeEditorType.EditorPlainText;
        Icon                        _icon;
        string                      _stID = string.Empty;
        string                      _stSetting = string.Empty;
        string                      _stConfigString = string.Empty;
        bool                        _bIsDummy;
        GatewayConfigInterfaceType  _interface = GatewayConfigInterfaceType.UDP;


        /// <summary>
        /// The caller passes the interface type first; the dummy flag is derived from type rather
        /// than passed in.
        /// </summary>
        internal ConfigNodeData(GatewayConfigInterfaceType interfaceType, ConfigNodeType type,
                                GatewayConfigNodeEditorType editor, Icon icon, 
                                string stConfigString, string stID, string stSetting)
        {
            _type           = type;
            _editor         = editor;
            _icon           = icon;
            _stConfigString = stConfigString;
            _stID           = stID;
            _stSetting      = stSetting;
            _interface      = interfaceType;

            // Only the two dummy types count as placeholders; the renderer draws these in gray.
            if (type == ConfigNodeType.MainNetDummy || type == ConfigNodeType.SettingDummy)
                _bIsDummy = true;
        }

        /// <summary>
        /// Returns the interface type.
        /// </summary>
        public GatewayConfigInterfaceType InterfaceType
        {
            get { return _interface; }
        }

        /// <summary>
        /// Returns whether this is a dummy node.
        /// </summary>
        public bool IsDummy
        {
            get { return _bIsDummy; }
        }

        /// <summary>
        /// Returns the node type.
        /// </summary>
        public ConfigNodeType ConfigType
        {
            get { return _type; }
        }

        /// <summary>
        /// Returns the node editor type.
        /// </summary>
        internal GatewayConfigNodeEditorType ConfigEditor
        {
            get { return _editor; }
        }

        /// <summary>
        /// Returns the associated icon.
        /// </summary>
        public Icon NetworkIcon
        {
            get { return _icon; }
        }

        /// <summary>
        /// Returns the ID.
        /// </summary>
        public string ID
        {
            get { return _stID; }
        }

        /// <summary>
        /// Gets or sets the associated setting.
        /// </summary>
        public string Setting
        {
            get { return _stSetting; }
            // The editor writes the entered text here, and ConfigNode.SetValue then reads it back
            // from this object.
            set { _stSetting = value; }
        }

        /// <summary>
        /// Gets or sets the config string
        /// </summary>
        public string ConfigString
        {
            get { return (_stConfigString); }
            set { _stConfigString = value; }
        }



    }
}
