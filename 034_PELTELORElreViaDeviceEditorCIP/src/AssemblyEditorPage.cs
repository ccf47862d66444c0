/*
 * Editor page that shows a device's connections in a list, with input and output assembly editors
 * and a fill-bytes checkbox. Reload reads the connections and the checkbox state from the
 * connector and fills the controls. Edits reach SetProjectChange, which flags pending changes, and
 * Save writes them back on commit. While a reload runs, _bReloadActive suppresses that flagging. A
 * parameter change in the frame only sets _bReload, and the reload waits until the page is shown
 * again.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
  [AssociatedOnlineHelpTopicAttribute("core_EthernetIP_Configuration_Editor.chm::/_enic_edt_target_assemblies.htm")]
  [AssociatedOnlineHelpTopicAttribute("core_EthernetIP_Configuration_Editor.chm::/ethernetip_target_assemblies.htm")]
  public partial class AssemblyEditorPage : EditorPageBase, DeviceEditor.IEditorPageAppearance3, PELTELOR.ElreVia.DeviceEditor.IVisibleEditor, ICommands
  {
    /// <summary>
    /// Created in the constructor after InitializeComponent, because it subscribes to events of the
    /// child controls.
    /// </summary>
    AssemblyController _controller;
    bool _bReload;
    /// <summary>
    /// True only inside Reload. SetProjectChange and the checkbox handler check it, so changes made
    /// by the code are not recorded as user edits.
    /// </summary>
    bool _bReloadActive;
    PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFrame _ParentFrame;
    /// <summary>
    /// Set by SetProjectChange and cleared by Save when it commits.
    /// </summary>
    bool _configChanged;
    /// <summary>
    /// Compared by reference in RefillAssemblyControls, so choosing the same connection again does
    /// not reload the editors.
    /// </summary>
    EthernetIpConnection _currentlyViewedConnection;
    bool _bIsOnline;
    bool _bIsHidden;
    /// <summary>
    /// Passed to the list control on Reload and written back on Save. Reload replaces it only for
    /// EtherNet/IP devices.
    /// </summary>
    ArrayList _connections = new ArrayList();

    public AssemblyEditorPage()
    {
      InitializeComponent();
      _controller = new AssemblyController(this, this._connectionListControl, this._inputAssemblyControl, this._outputAssemblyControl);
    }

    /// <summary>
    /// Routes the command to whichever assembly editor holds focus, checking the input editor
    /// first. It returns false otherwise and does not use the base class's focus walk.
    /// </summary>
    public override bool CanExecuteStandardCommand(Guid commandGuid)
    {
      if (_inputAssemblyControl.ContainsFocus)
      {
        return _inputAssemblyControl.CanExecuteStandardCommand(commandGuid);
      }
      else if (_outputAssemblyControl.ContainsFocus)
      {
        return _outputAssemblyControl.CanExecuteStandardCommand(commandGuid);
      }
      return false;

    }

    public override void ExecuteStandardCommand(Guid commandGuid)
    {
      if (_inputAssemblyControl.ContainsFocus)
      {
        _inputAssemblyControl.ExecuteStandardCommand(commandGuid);
      }
      else if(_outputAssemblyControl.ContainsFocus)
      {
        _outputAssemblyControl.ExecuteStandardCommand(commandGuid);
      }
    }

    #region ICommands Members

    /// <summary>
    /// True only when the focused assembly editor has at least one selected item.
    /// </summary>
    public bool CanDelete
    {
      get
      {
        if ((_outputAssemblyControl.SelectedItemCount > 0 && _outputAssemblyControl.ContainsFocus) ||
          (_inputAssemblyControl.SelectedItemCount > 0 && _inputAssemblyControl.ContainsFocus))
          return true;
        return false;
      }
    }

    public bool CanSelectAll
    {
      get
      {
        if (_inputAssemblyControl.ContainsFocus || _outputAssemblyControl.ContainsFocus)
          return true;
        return false;
      }
    }

    #endregion
       
    public override string PageName
    {
      get {
		   return Strings.AssemblyPageName;
      }
    }

    public CIPTargetEditorBase Editor { get; set; }

    public DeviceEditor.IConnectorEditorFrame ConnectorEditorFrame
    {
      get { return _ParentFrame; }
      set
      {
        // Assigning null while a frame is set removes the parameter-change handler. Any other
        // value is stored and, if it is non-null, subscribed.
        if (value == null && _ParentFrame != null)      
          _ParentFrame.ParameterChanged -= new PELTELOR.ElreVia.DeviceObject.ParameterChangedEventHandler(_ehParameterChanged);       
        else {
          _ParentFrame = value;
          if (_ParentFrame != null)
            _ParentFrame.ParameterChanged += new PELTELOR.ElreVia.DeviceObject.ParameterChangedEventHandler(_ehParameterChanged);
        }
      }      
    }

    public int ConnectorId { get; set; }

    public bool TrySelect(long nPosition, int nLength)
    {
      return false;
    }

    /// <summary>
    /// Resets the reload flag in finally, so an exception during loading does not leave change
    /// tracking suppressed.
    /// </summary>
    public void Reload()
    {
      _bReloadActive = true;
      try
      {
        PELTELOR.ElreVia.DeviceObject.IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
        PELTELOR.ElreVia.DeviceObject.ITypeList typelist = ((PELTELOR.ElreVia.DeviceObject.IDeviceObject14)connector.GetDeviceObject()).TypeDefinitions;
        // The three controls are enabled only when the connector has the config version parameter
        // and its type list contains that type key.
        if (EnipConfigVersionManager.HasConfigVersionParam(connector) && typelist.Types.ContainsKey("localTypes:CIPParamN"))
        {
          _inputAssemblyControl.Enabled = true;
          _outputAssemblyControl.Enabled = true;
          _connectionListControl.Enabled = true;
        }
        else
        {
          _inputAssemblyControl.Enabled = false;
          _outputAssemblyControl.Enabled = false;
          _connectionListControl.Enabled = false;
        }
        if (Editor.Device.DeviceType == CipEditorType.ETHERNETIP)
          _connections = ((EthernetIPDevice)Editor.Device).ReadAllConnectionsFromConfig(connector);
        if (connector.HostParameterSet.Contains(546))
          this.fillbytes.Checked = ((PELTELOR.ElreVia.DeviceObject.IDataElement)connector.HostParameterSet.GetParameter(546)).Value.ToLowerInvariant().Equals("true");
        _connectionListControl.Reload(_connections);        
        Refill();
        AdjustColumnWidths();
      }
      finally
      {
        _bReloadActive = false;
      }
    }

    /// <summary>
    /// Does nothing unless the save is a commit and changes are pending. It writes the padding-bit
    /// setting first, then the connections, then builds the mapping from the same list.
    /// </summary>
    public void Save(bool bCommit)
    {
      if(bCommit && _configChanged)
      {
        _configChanged = false;
        PELTELOR.ElreVia.DeviceObject.IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true); //will return null if connection could not be made
        if(connector == null)
          return;

        if(Editor.Device.DeviceType == CipEditorType.ETHERNETIP)
        {
          EthernetIPDevice enip = (EthernetIPDevice)Editor.Device;
          if(enip != null)
          {
            enip.SetIoChannelGenerationForPaddingBits(connector, this.fillbytes.Checked);
            enip.SaveAllConnectionsToConfig(connector, _connections);
            enip.CreateConnectionMapping(connector, _connections);
          }
        }
      }
    }

    private void Refill()
    {
      RefillAssemblyControls();     
    }


    public void RefillAssemblyControls()
    {
      try
      {
        EthernetIpConnection selCon = _connectionListControl.GetSelectedConnection();
        if (_currentlyViewedConnection == selCon)
          return;
        _currentlyViewedConnection = selCon;

        if (selCon != null)
        {
          _inputAssemblyControl.Reload(selCon.ProducingAssembly, true, Editor.Device.EDSFile);
          // For listen-only and input-only connections the output editor is loaded empty. The
          // second argument is true for the input editor and false for the output editor.
          if (selCon.ApplicationType == ApplicationType.LISTENONLY ||
            selCon.ApplicationType == ApplicationType.INPUTONLY)
            _outputAssemblyControl.Reload(null, false, Editor.Device.EDSFile);
          else
            _outputAssemblyControl.Reload(selCon.ConsumingAssembly, false, Editor.Device.EDSFile);
        }
        else{
          // With no selection, both editors are cleared.
          _inputAssemblyControl.Reload(null, true, Editor.Device.EDSFile);
          _outputAssemblyControl.Reload(null, false, Editor.Device.EDSFile);
        }
      }
      catch { }
    }

    void AdjustColumnWidths()
    {
    }

    #region IEditorPageAppearance2 Members

    /// <summary>
    /// Builds a new list on each call.
    /// </summary>
    public IList<Control> OnlineModeExcludeList
    {
      get { return new List<Control>() {_connectionListControl, _outputAssemblyControl, _inputAssemblyControl }; }
    }

    /// <summary>
    /// Switching online makes the list and both editors read-only; switching back makes them
    /// editable.
    /// </summary>
    public bool IsOnline
    {
      get { return _bIsOnline; }
      set
      {
        _bIsOnline = value;
        _connectionListControl.Readonly = value;
        _outputAssemblyControl.SetReadonly(value);
        _inputAssemblyControl.SetReadonly(value);
      }
    }

    #endregion

    #region IEditorPageAppearance3 Members

    public bool HasOnlineMode
    {
      get { return false; }
    }

    #endregion

    #region IEditorPage Members

    public string PageIdentifier
    {
      get { return "AssemblyEditorPage"; }
    }

    #endregion

    #region IVisibleEditor Members

    /// <summary>
    /// Showing the page after a parameter change triggers one reload. _bReload is cleared first, so
    /// later shows do not reload again.
    /// </summary>
    public bool IsHidden
    {
      get { return _bIsHidden;  }
      set
      {
        _bIsHidden = value;
        if (!_bIsHidden && _bReload)
        {
          _bReload = false;
          this.Reload();
        }
      }
    }
    #endregion

    #region Change Handlers
    /// <summary>
    /// Called by the controller and the checkbox handler. Calls during a reload are ignored.
    /// </summary>
    public void SetProjectChange(object sender, EventArgs e)
    {
      if (!_bReloadActive)
      {
        _configChanged = true;
        PELTELOR.ElreVia.DeviceObject.IConnector conn = ConnectorEditorFrame.GetConnector(ConnectorId, true);
      }
    }

    /// <summary>
    /// Only defers the reload; the page reloads the next time IsHidden becomes false.
    /// </summary>
    private void _ehParameterChanged(object sender, PELTELOR.ElreVia.DeviceObject.ParameterChangedEventArgs e)
    {
      _bReload = true;
    }
    #endregion

    /// <summary>
    /// Uses the same focus routing as CanSelectAll, with the input editor checked first.
    /// </summary>
    public void SelectAll()
    {
      if (_inputAssemblyControl.ContainsFocus)
        _inputAssemblyControl.SelectAll();
      else if (_outputAssemblyControl.ContainsFocus)
        _outputAssemblyControl.SelectAll();      
    }

    /// <summary>
    /// Uses the same focus routing as CanDelete, with the input editor checked first.
    /// </summary>
    public void DeleteSelectedItems()
    {
      if (_inputAssemblyControl.ContainsFocus)
        _inputAssemblyControl.RemoveSelectedItems();
      else if (_outputAssemblyControl.ContainsFocus)
        _outputAssemblyControl.RemoveSelectedItems();      
    }

    private void fillbytes_CheckedChanged(object sender, EventArgs e)
    {
      if (!_bReloadActive)
        SetProjectChange(sender, e);
    }
  }
}
