/*
 * Opens one modeless manual control window for the single selected LES device and keeps it
 * attached to an LES connection while the application on that device is logged in. ExecuteBatch
 * makes sure the device is opened with its modules and records the device and its online device.
 * If the active application is already logged in there, it connects at once; it then creates the
 * window and subscribes to online, project and selection events. The login and logout handlers add
 * and remove this command as a client of the LES connection, and closing the project closes the
 * window. The window's Closed handler drops the connection, unsubscribes and clears the window, so
 * the command can open it again.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ManualDeviceControl.Main.Gui.Frame;
using Lanrovel.Model.Device;
using Lanrovel.PlcDesigner.EngineeringSystemProvider.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using System.Windows.Controls;
using _3S.ElreVia.NavigatorControl;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands {

  [TypeGuid("{669A9662-1B23-435e-B8F7-33604DDD171A}")]
  public class ViewEtherCATMessageWindowCommand : IStandardCommand {
    #region IStandardCommand Members

    /// <summary>
    /// Connection returned by LES_Adapter.AddConnection; null when none is held, which makes the
    /// logout handler do nothing.
    /// </summary>
    Lanrovel.Engineering.Communication.Contracts.Model.IConnection lesConnection = null;
    /// <summary>
    /// Device the window works on; it is overwritten on every ExecuteBatch, even while the window
    /// is already open, and SetLesDeviceOnline reads it.
    /// </summary>
    Lanrovel.PlcDesigner.LESAdapter.Contracts.ILesDevice lesDevice = null;
    /// <summary>
    /// The one open window, or null; while it is set, ExecuteBatch creates no other.
    /// </summary>
    Lanrovel.Engineering.ManualDeviceControl.Main.Gui.Frame.FrameWindow manualControlDialog = null;
    IOnlineDevice onlineDevice = null;

    public string[] BatchCommand {
      get { return CommandData; }
    }

    public Guid Category {
      get { return ViewCommandCategory; }
    }

    public string Description {
      get { return Resources.CommandManualControlDesc; }
    }

    public bool Enabled {
      get {
        var selectedSVNodes = CurrentProject?.SelectedSVNodes;
        if (selectedSVNodes == null || selectedSVNodes.Length != 1)
          return false;
        var lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(selectedSVNodes[0].GetMetaObjectStub().ObjectGuid);
        var bRet = lesDevice != null && lesDevice.DevDescCustomItems.HasManualControl;

        // Losing the condition, for example by selecting a second node, closes an open window; its
        // Closed event then runs the teardown in OnManualControlDialogClosed.
        if (!bRet)
          (manualControlDialog as Window)?.Close();
        return bRet;
      }
    }

    public System.Drawing.Icon LargeIcon {
      get { return SmallIcon; }
    }

    public string Name {
      get { return Resources.CommandManualControl; }
    }

    public System.Drawing.Icon SmallIcon {
      get { return Resources.manual_operation_16x16; }
    }

    public string ToolTipText {
      get { return Description; }
    }

    #endregion IStandardCommand Members

    private IProject CurrentProject { get { return SystemInstances.Engine.Projects.PrimaryProject; } }

    private IObjectManager ObjectManager { get { return SystemInstances.ObjectMgr; } }

    private IOnlineManager8 OnlineManager { get { return SystemInstances.OnlineMgr as IOnlineManager8; } }

    public void AddedToUI() {
    }

    public string[] CreateBatchArguments() {
      return new string[0];
    }

    readonly object dialogLockObject = new object();

    public void ExecuteBatch(string[] arguments) {
      var lesDevice = GetSelectedLesDevice();
      if (lesDevice == null)
        return;

      // A device without a loaded Device is reopened together with its modules; if that still
      // yields no Device, no window is shown.
      if ((lesDevice as LesDevice).Device == null) {
        lesDevice = LES_Adapter.Instance.OpenDeviceWithDeviceModules(lesDevice.DeviceObjectGuid);
        if ((lesDevice as LesDevice).Device == null)
          return;
      }

      // Pairs with the lock in OnManualControlDialogClosed so that creating and tearing down the
      // window do not interleave.
      lock (dialogLockObject) {

        this.lesDevice = lesDevice;

        if (manualControlDialog != null)
          return;

        var deviceObject = ObjectManager.GetObjectToRead(CurrentProject.Handle, lesDevice.DeviceObjectGuid)?.Object as IDeviceObject;
        if (deviceObject == null)
          return;

        var connector = APEnvironment.LanrovelLesAdapter.GetConnectorWithLesParameterList(deviceObject);

        // The online device comes from the host of the connector that carries the LES parameter
        // list, not from the device object itself.
        onlineDevice = OnlineManager.GetOnlineDevice((connector as IConnector5).GetHost().MetaObject.ObjectGuid);

        var activeApp = OnlineManager.GetApplication(CurrentProject.ActiveApplication) as IOnlineApplication14;
        if (activeApp != null) {
          // Connects now only if the active application is logged in on this same online device;
          // otherwise OnAfterApplicationLogin connects later.
          if (activeApp.IsLoggedIn && (onlineDevice == activeApp.OnlineDevice))
            SetLesDeviceOnline();
        }

        manualControlDialog = new FrameWindow();

        WindowInteropHelper wih = new WindowInteropHelper(manualControlDialog);
        // The first open WinForms form becomes the owner of the WPF window, and keyboard interop
        // lets the modeless window receive key input from the WinForms message loop.
        wih.Owner = System.Windows.Forms.Application.OpenForms[0].Handle;
        ElementHost.EnableModelessKeyboardInterop(manualControlDialog);

        // OnManualControlDialogClosed removes these subscriptions only while onlineDevice is
        // non-null.
        OnlineManager.AfterApplicationLogin += OnAfterApplicationLogin;
        OnlineManager.BeforeApplicationLogout += OnBeforeApplicationLogout;
        ObjectManager.ProjectClosed += OnProjectClosed;
        ObjectManager.ObjectRemoving += OnObjectRemoving;
        ObjectManager.ObjectModified += OnObjectModified;
        CurrentProject.SelectionChanged += OnSelectionChanged;
        manualControlDialog.Closed += OnManualControlDialogClosed;

        manualControlDialog.Show();
      }
    }

    public bool IsVisible(bool bContextMenu) {
      // Always shown in menus; in a context menu only when the active view is a navigator control.
      return ((!bContextMenu || (SystemInstances.Engine.Frame.ActiveView is INavigatorControl)));
    }

    public void RemovedFromUI() {
    }

    private ILesDevice GetSelectedLesDevice() {
      var selectedSVNodes = CurrentProject.SelectedSVNodes;
      if (selectedSVNodes.Length == 1)
        return APEnvironment.LanrovelLesAdapter.GetLesDevice(selectedSVNodes[0].GetMetaObjectStub().ObjectGuid);
      return null;
    }

    private void OnAfterApplicationLogin(object sender, OnlineEventArgs e) {
      // Only logins of the project's active application count, and only when that application's
      // device matches the recorded online device.
      if (e.GuidObject != CurrentProject.ActiveApplication)
        return;

      var appObject = ObjectManager.GetObjectToRead(CurrentProject.Handle, e.GuidObject).Object as IApplicationObject;
      var deviceGuid = ((IOnlineApplicationObject)appObject)?.DeviceGuid;

      var devOh = (onlineDevice as IOnlineDevice10).DeviceObjectGuid;
      if (deviceGuid == devOh)
        SetLesDeviceOnline();
    }

    private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e) {
      if (e.ObjectGuid != CurrentProject.ActiveApplication)
        return;

      var appObject = ObjectManager.GetObjectToRead(CurrentProject.Handle, e.ObjectGuid).Object as IApplicationObject;

      // There is nothing to release unless a connection is held and the application being logged
      // out runs on the recorded online device.
      if (lesConnection == null
            || appObject?.DeviceGuid
              != (onlineDevice as IOnlineDevice10).DeviceObjectGuid)
        return;

      (lesConnection as Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter.Connection).RemoveClient((this));

      lesConnection = null;
    }

    private void OnManualControlDialogClosed(object sender, EventArgs e) {
      lock (dialogLockObject) {
        (lesConnection as Connection)?.RemoveClient(this);

        lesConnection = null;

        if (onlineDevice != null) {
          OnlineManager.AfterApplicationLogin -= OnAfterApplicationLogin;
          OnlineManager.BeforeApplicationLogout -= OnBeforeApplicationLogout;
          ObjectManager.ProjectClosed -= OnProjectClosed;
          ObjectManager.ObjectRemoving -= OnObjectRemoving;
          ObjectManager.ObjectModified -= OnObjectModified;
          CurrentProject.SelectionChanged -= OnSelectionChanged;

          onlineDevice = null;
        }

        manualControlDialog.Closed -= OnManualControlDialogClosed;
        manualControlDialog = null;
      }
    }

    private void OnObjectModified(object sender, ObjectModifiedEventArgs e) {
    }

    private void OnObjectRemoving(object sender, ObjectCancelEventArgs e) {
    }

    private void OnProjectClosed(object sender, ProjectClosedEventArgs e) {
      // Only the closing of the primary project closes the window.
      if (CurrentProject?.Handle == e.ProjectHandle)
        manualControlDialog?.Close();
    }

    private void OnSelectionChanged(IProject project) {
    }

    private void SetLesDeviceOnline() {
      // No connection is made without the device as read from LES. AddConnection registers this
      // command as a client, which the logout and close handlers later remove.
      var device = lesDevice?.GetDeviceFromLes();
      if (device == null)
        return;

      var deviceObject = ObjectManager.GetObjectToRead(CurrentProject.Handle, lesDevice.DeviceObjectGuid).Object as IDeviceObject;
      var conn = APEnvironment.LanrovelLesAdapter.GetConnectorWithLesParameterList(deviceObject);

      lesConnection = LES_Adapter.Instance.AddConnection(this, conn, device);
    }

    private static readonly string[] CommandData = { "view", "Manual drive control" };
    private static readonly Guid ViewCommandCategory = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
  }
}
