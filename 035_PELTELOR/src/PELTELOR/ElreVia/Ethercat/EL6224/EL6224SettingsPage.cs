/*
 * Edits host parameter 1003 of the connector chosen by ConnectorId through check boxes and a cycle
 * time field. Reload reads the connector from the frame, picks which check box panel to show,
 * fills the controls and names the page; Save writes the controls back when committing. Cycle
 * times are stored as integers in thousandths of the shown value, so 2500 in the parameter appears
 * as 2.5. A ParameterChanged event from the frame only sets _bReload, and the next Paint runs the
 * reload.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Ethercat.EL6224
{
  [Core.OnlineHelp.AssociatedOnlineHelpTopic("EtherCAT_IOLink_Terminal_EL6224.chm::/EL6224_settings.htm")]

  public partial class EL6224SettingsPage : UserControl, DeviceEditor.IEditorPage, DeviceEditor.IEditorPageAppearance
  {
    DeviceEditor.IConnectorEditorFrame _ParentFrame = null;
    bool _bReload = false;
    /// <summary>
    /// True for the whole of Reload, so SetProjectChange can tell control changes made by loading
    /// from user input.
    /// </summary>
    bool _bReloadActive;
    bool _bIsCombinedDeviceIdent;

    string _stPageName = Strings.EL6224SettingsPageName;

    public EL6224SettingsPage()
    {
      InitializeComponent();
    }

    #region IEditorPage Members

    public string PageIdentifier
    {
      get { return "EL6224SettingsPage"; }
    }

    public Icon Icon
    {
      get
      {
        return null;
      }
    }

    public string PageName
    {
      get { return _stPageName; }
    }

    public Control Control
    {
      get { return this; }
    }

    public DeviceEditor.IConnectorEditorFrame ConnectorEditorFrame
    {
      set
      {
        // On null, only the handler on the current frame is detached and the field keeps its old
        // frame.
        if (value == null && _ParentFrame != null)
        {
          _ParentFrame.ParameterChanged -= new DeviceObject.ParameterChangedEventHandler(_ehParameterChanged);
          return;
        }

        _ParentFrame = value;
        if (_ParentFrame != null)
        {
          _ParentFrame.ParameterChanged += new DeviceObject.ParameterChangedEventHandler(_ehParameterChanged);
        }
      }
      get { return _ParentFrame; }
    }

    public int ConnectorId { get; set; }
    #endregion
    internal EL6224ConnectorEditor Editor { get; set; }

    public void Reload()
    {
      try
      {
        _bReloadActive = true;
        // Limits and step are reset on every Reload before any value is loaded, so a raised
        // minimum from an earlier load does not carry over.
        this._numCycleTime.Minimum = 0m;
        this._numCycleTime.Maximum = 537.6M;
        this._numCycleTime.Increment = 0.1M;

        DeviceObject.IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, false);

        Core.Objects.IMetaObject metaObj = (con as DeviceObject.IIoProvider)?.Parent?.GetMetaObject();
        Core.Device.IDeviceIdentification ident = (metaObj?.Object as DeviceObject.IDeviceObject5)?.DeviceIdentificationNoSimulation;
        _bIsCombinedDeviceIdent = false;
        // Null-propagation makes a missing identification count as false; an Id starting with
        // "24_" shows the single combined identification box and raises the minimum cycle time to
        // 1.0.
        if (ident?.Id.StartsWith("24_") == true)
        {
          _bIsCombinedDeviceIdent = true;
          this._numCycleTime.Minimum = 1.0M;
        }
        this._panelIdentification.Visible = _bIsCombinedDeviceIdent;
        this._panelVendor.Visible = !_bIsCombinedDeviceIdent;

        DoCheckBoxes(con);
        DoGroupBox(con);
      }
      catch (Exception ex)
      {
        Trace.TraceError(ex.Message);
      }
      finally
      {
        // Runs even when loading throws, so change handlers are not left suppressed.
        _bReloadActive = false;
      }
    }
    private void DoCheckBoxes(DeviceObject.IConnector con)
    {
      if (!con.HostParameterSet.Contains(1003L))
      {
        return;
      }
      DeviceObject.IParameter par = con.HostParameterSet.GetParameter(1003L);
      string stValue = par.SubElements["VendorID"]?.Value;
      // TryParse leaves 0 on a missing or unparsable value, and 0 leaves the box as it is.
      int.TryParse(stValue, out int iValue);
      if (iValue != 0)
      {
        if (_bIsCombinedDeviceIdent)
        {
          this.ckbDeviceIdent.Checked = true;
        }
        else
        { this._ckbCheckVendor.Checked = true; }
      }

      stValue = par.SubElements["DeviceID"]?.Value;
      int.TryParse(stValue, out iValue);
      if (iValue != 0)
      {
        if (_bIsCombinedDeviceIdent)
        {
          this.ckbDeviceIdent.Checked = true;
        }
        else
        { this._ckbDeviceID.Checked = true; }
      }

      stValue = par.SubElements["CycleTime"]?.Value;
      if (!string.IsNullOrEmpty(stValue))
      {
        int.TryParse(stValue, out iValue);
        // Example: a stored "2500" becomes 2.5; Math.Max keeps the result at or above the minimum
        // set in Reload.
        this._numCycleTime.Value = Math.Max(this._numCycleTime.Minimum, (decimal)iValue / 1000m);
      }

      stValue = par.SubElements["CycleTime"]?.DefaultValue;
      if (!string.IsNullOrEmpty(stValue))
      {
        int.TryParse(stValue, out iValue);
        // The default value can only raise the minimum, never lower it; a default of "2000" gives
        // 2.0.
        this._numCycleTime.Minimum = Math.Max(this._numCycleTime.Minimum, (decimal)iValue / 1000m);
      }
    }

    void DoGroupBox(DeviceObject.IConnector con)
    {
      Core.Objects.IMetaObject metaObj = con.GetDeviceObject().MetaObject;
      // Without a meta object or an existing parent, the page keeps its current name.
      if (metaObj == null || !APEnvironment.ObjectMgr.ExistsObject(metaObj.ProjectHandle, metaObj.ParentObjectGuid))
      {
        return;
      }

      DeviceObject.IDeviceObject parentObj = APEnvironment.ObjectMgr.GetObjectToRead(metaObj.ProjectHandle, metaObj.ParentObjectGuid)?.Object as DeviceObject.IDeviceObject;
      if (parentObj == null)
      {
        return;
      }

      DeviceObject.IDeviceDescription deviceDesc = APEnvironment.DeviceRepository.GetDevice(parentObj.DeviceIdentification);
      if (deviceDesc != null)
      {
        // PageName returns this field, so the new name shows wherever the page name is read after
        // this Reload.
        _stPageName = string.Format(Strings.xx6224SettingsPageNameFormat, deviceDesc.DeviceInfo.OrderNumber);
        _groupboxSettings.Text = _stPageName;
      }
    }

    public void Save(bool bCommit)
    {
      if (!bCommit)
      {
        return;
      }

      // A missing connector or parameter ends Save without writing anything.
      DeviceObject.IParameter par = ConnectorEditorFrame.GetConnector(ConnectorId, true)?.HostParameterSet.GetParameter(1003L);
      if (par == null)
      {
        return;
      }
      if (par.SubElements.Contains("VendorID"))
      {
        DeviceObject.IDataElement el = par.SubElements["VendorID"];
        if (this._ckbCheckVendor.Checked || ckbDeviceIdent.Checked)
        {
          // A checked box writes the element's default, an unchecked one "0", which is what
          // DoCheckBoxes reads back as checked or unchecked; the combined box counts for both IDs.
          el.Value = el.DefaultValue;
        }
        else
        {
          el.Value = "0";
        }
      }
      if (par.SubElements.Contains("DeviceID"))
      {
        DeviceObject.IDataElement el = par.SubElements["DeviceID"];
        if (this._ckbDeviceID.Checked || ckbDeviceIdent.Checked)
        {
          el.Value = el.DefaultValue;
        }
        else
        {
          el.Value = "0";
        }
      }
      if (par.SubElements.Contains("CycleTime"))
      {
        // The cast truncates: 2.5 is saved as "2500".
        par.SubElements["CycleTime"].Value = ((int)(_numCycleTime.Value * 1000m)).ToString();
      }
    }

    private void _numCycleTime_ValueChanged(object sender, EventArgs e)
    {
      // Round-trips the value through EL6224Helper's byte conversion and writes the result back;
      // the Value setter raises ValueChanged again only if the value changes, so the repeated call
      // ends.
      byte uiValue = EL6224Helper.ConvertCycleTimeToByte(_numCycleTime.Value);
      this._numCycleTime.Value = EL6224Helper.ConvertByteToCycleTime(uiValue);

      // The step grows with the value, for example 40.0 gives a step of 1.6 and 150.0 a step of
      // 6.4.
      if (this._numCycleTime.Value >= 134.4M)
      {
        this._numCycleTime.Increment = 6.4M;
      }
      else if (this._numCycleTime.Value >= 32.0M)
      {
        this._numCycleTime.Increment = 1.6M;
      }
      else if (this._numCycleTime.Value >= 6.4M)
      {
        this._numCycleTime.Increment = 0.4M;
      }
      else
      {
        this._numCycleTime.Increment = 0.1M;
      }

      SetProjectChange();
    }

    private void _ckbCheckVendor_CheckedChanged(object sender, EventArgs e)
    {
      SetProjectChange();
    }

    private void checkBox2_CheckedChanged(object sender, EventArgs e)
    {
      SetProjectChange();
    }

    private void SetProjectChange()
    {
      if (_bReloadActive) { return; }

      DeviceObject.IConnector con = ConnectorEditorFrame.GetConnector(ConnectorId, true);
    }

    void _ehParameterChanged(object sender, DeviceObject.ParameterChangedEventArgs e)
    {
      // Only sets a flag; the reload runs on the next Paint.
      _bReload = true;
    }

    private void EL6224SettingsPage_Paint(object sender, PaintEventArgs e)
    {
      if (_bReload)
      {
        // Cleared before Reload, so a parameter change raised during Reload schedules another
        // reload.
        _bReload = false;
        this.Reload();
      }
    }

    private void ckbDeviceIdent_CheckedChanged(object sender, EventArgs e)
    {
      SetProjectChange();
    }
  }
}
