/*
 * Builds and runs a connector editor whose tab pages each wrap an add-in control supplied by the
 * LES adapter. The constructor makes one page per add-in control description and passes the list
 * to the plugin's tab-pages-added event before freezing it into the page array. Setting
 * ConnectorEditorFrame to a non-null frame finds the main device: the connector's own device, or
 * for a device module the device of its parent LES connector. It then tells the pages and
 * subscribes to device-changed events. Setting the frame to null releases the pages' add-in
 * controls and unsubscribes. When the main device changes, pages go offline and receive freshly
 * created controls; Reload and Save are forwarded to pages that implement ILesEditorPage.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Contracts.SortedLesTabPages;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.DevDescCustomItems;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
  public class LES_AdapterConnectorEditor : IConnectorEditor, IBaseDeviceEditor
  {
    protected IConnectorEditorFrame _edFrame;
    protected int _iConnId;
    protected HideParameterDelegate _paramFilter;
    protected IEditorPage[] _pages;
    /// <summary>
    /// Stays Guid.Empty until a non-null frame is assigned, so device-changed events are only
    /// matched once a frame has been set.
    /// </summary>
    protected Guid guidMainDevice = Guid.Empty;

    public LES_AdapterConnectorEditor()
    {
    }

    public LES_AdapterConnectorEditor(
      LesDevice lesDevice,
      List<IAddInControlDescription> addInControlDescList,
      object contextObject,
      HideParameterDelegate paramFilter)
    {
      this._paramFilter = paramFilter;
      List<IEditorPage> pages = new List<IEditorPage>();
      // Counts every description, so pages get visible indexes 0, 1, 2 in list order.
      int visibleIndex = 0;
      foreach (IAddInControlDescription addInControlDesc in addInControlDescList)
      {
        pages.Add((IEditorPage) new LES_AdapterTabPageControlBase((IConnectorEditor) this, addInControlDesc, visibleIndex, contextObject));
        ++visibleIndex;
      }
      ((PlugInMain) APEnvironment.LanrovelLesAdapter).FireEventOnLesDeviceTabPagesAdded(lesDevice, pages, this);
      this._pages = pages.ToArray();
    }

    public Guid GuidMainDevice => this.guidMainDevice;

    public IConnectorEditorFrame ConnectorEditorFrame
    {
      get => this._edFrame;
      set
      {
        this._edFrame = value;
        if (this._edFrame != null)
        {
          // The connector is looked up by ConnectorId, so ConnectorId has to be set before the
          // frame is assigned.
          IConnector connector1 = this._edFrame.GetConnector(this.ConnectorId, false);
          IConnector connector2 = connector1;
          // For a device module the main device is the parent LES connector's device, so change
          // events raised for that parent reach this editor.
          if (APEnvironment.LanrovelLesAdapter.ReadDevDescCustomItemsLesDevice(connector1).IsDeviceModule)
            connector2 = LES_Adapter.Instance.GetParentLesConnectorFromDeviceModule(connector1);
          this.guidMainDevice = ((IObject) connector2.GetDeviceObject()).MetaObject.ObjectGuid;
          foreach (IEditorPage _page in this._pages)
          {
            if (_page is LES_AdapterTabPageControlBase)
              ((LES_AdapterTabPageControlBase) _page).ConnectorEditorFrameAssigned();
          }
          // Each non-null assignment adds another handler; it is removed only when null is
          // assigned to the frame.
          APEnvironment.LanrovelLesAdapter.OnLesDeviceChanged += new EventHandler<LesDeviceChangedEventArgs>(this.lesAdapter_LesDeviceChanged);
        }
        else
        {
          foreach (IEditorPage _page in this._pages)
          {
            if (_page is LES_AdapterTabPageControlBase)
            {
              LES_AdapterTabPageControlBase adapterTabPageControlBase = (LES_AdapterTabPageControlBase) _page;
              // Each add-in control is handed back to the add-in that created it, and the page's
              // reference is then cleared.
              if (adapterTabPageControlBase.AddInControl != null)
                adapterTabPageControlBase.AddInControl.AddInControlDescription.AddIn.ReleaseAddInControl(adapterTabPageControlBase.AddInControl);
              adapterTabPageControlBase.AddInControl = (IAddInControl) null;
            }
          }
          // A new delegate built from the same instance method compares equal to the subscribed
          // one, so this removes the handler added above.
          APEnvironment.LanrovelLesAdapter.OnLesDeviceChanged -= new EventHandler<LesDeviceChangedEventArgs>(this.lesAdapter_LesDeviceChanged);
        }
      }
    }

    public int ConnectorId
    {
      get => this._iConnId;
      set => this._iConnId = value;
    }

    public HideParameterDelegate GetParameterFilter() => this._paramFilter;

    private void lesAdapter_LesDeviceChanged(object sender, LesDeviceChangedEventArgs e)
    {
      // Events for any other device are ignored.
      if (e.ObjectGuidDevice != this.GuidMainDevice)
        return;
      // Pages go offline first; if the connector or its device no longer exists in the primary
      // project, the method returns below and the pages stay offline.
      foreach (IEditorPage _page in this._pages)
      {
        if (_page is LES_AdapterTabPageControlBase)
          ((LES_AdapterTabPageControlBase) _page).SetOffline(this.GuidMainDevice);
      }
      IConnector connector1 = this.ConnectorEditorFrame.GetConnector(this.ConnectorId, false);
      int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
      if (connector1 != null && connector1.GetDeviceObject() != null && SystemInstances.ObjectMgr.ExistsObject(handle, ((IObject) connector1.GetDeviceObject()).MetaObject.ObjectGuid))
      {
        DevDescCustomItemsLesDevice devDescCustomItems = new DevDescCustomItemsLesDevice(connector1);
        devDescCustomItems.Read();
        IConnector connector2 = (IConnector) null;
        object obj1 = (object) null;
        // A plain device takes the new device from the event, while a device module takes its
        // module object and the parent LES connector.
        if (!devDescCustomItems.IsDeviceModule)
        {
          connector2 = connector1;
          obj1 = e.NewDevice;
        }
        else
        {
          connector2 = LES_Adapter.Instance.GetParentLesConnectorFromDeviceModule(connector1);
          obj1 = LES_Adapter.Instance.GetDeviceModule(connector1, out ILesDevice _);
        }
        // With no device or module object, no new controls are made and the pages remain offline.
        if (obj1 == null)
          return;
        ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(e.ObjectGuidDevice);
        List<IAddInControlDescription> deviceToolControls = LES_Adapter.Instance.CreateDeviceToolControls(lesDevice, obj1);
        int num = 0;
        // The new controls are matched to the adapter pages by position; adapter pages beyond the
        // end of the new control list stay offline.
        foreach (IEditorPage _page in this._pages)
        {
          if (_page is LES_AdapterTabPageControlBase)
          {
            if (num >= deviceToolControls.Count)
              break;
            ((LES_AdapterTabPageControlBase) _page).ReplaceAddInControl(deviceToolControls[num], connector2, obj1);
            ++num;
          }
        }
      }
    }

    public bool HideGenericEditor => true;

    public IEditorPage[] Pages => this._pages;

    /// <summary>
    /// Only pages that implement ILesEditorPage are reloaded; all other pages are left unchanged.
    /// </summary>
    public void Reload()
    {
      foreach (IEditorPage _page in this._pages)
      {
        if (_page is ILesEditorPage)
          ((ILesEditorPage) _page).Reload();
      }
    }

    /// <summary>
    /// The commit flag is passed unchanged to each ILesEditorPage page.
    /// </summary>
    public void Save(bool bCommit)
    {
      foreach (IEditorPage _page in this._pages)
      {
        if (_page is ILesEditorPage)
          ((ILesEditorPage) _page).Save(bCommit);
      }
    }
  }
}
