// Stand-in for the IDE platform's contracts that the device-communication plug-in (part 059) names and that no
// part declares (the host is not rebuilt): the licence manager's container, licence and ticket contracts that the
// plug-in's device licence provider answers, the host's logging service, the extended network scan service (no
// device is rebuilt, so a scan finds nothing) and the platform controls its pages use. Called members only.
using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LicenseManagement
{
   /// <summary>Where the licences that a licence provider lists are kept.</summary>
   public enum LicenseTarget
   {
      Device,
      Runtime,
      // The licence manager's (575) targets: this workstation's dongles, a licence server, a Windows runtime.
      Workstation = 5500,
      hostOnly = 5501,
      Win = 5502
   }

   /// <summary>The kind of container the licence manager asks a provider for.</summary>
   public enum LicenseContainer
   {
      None,
      HardContainer,
      SoftContainer,
      // The licence manager's (575) names: a dongle is a hard container; the boot project, local and remote containers.
      Dongle = HardContainer,
      BootProject = 5500,
      Local = 5501,
      Remote = 5502
   }

   /// <summary>The kind of a licence container.</summary>
   public enum ContainerType
   {
      HardDongle,
      SoftLicenseContainer,
      // The licence manager's (575) names of the same two kinds, and its runtime server, remote, local and boot application containers.
      Dongle = HardDongle,
      SoftContainer = SoftLicenseContainer,
      RuntimeServer = 5500,
      Remote = 5501,
      Local = 5502,
      BootApplication = 5503
   }

   /// <summary>The state of one licence in a container.</summary>
   public enum LicenseState
   {
      None,
      Available,
      AvailableNotExport,
      // The licence manager's (575) states of dongle and licence server licences.
      Valid = 5500,
      Invalid = 5501,
      Demo = 5502,
      Active = 5503,
      Free = 5504,
      NotProcessable = 5505
   }

   /// <summary>What the licence manager hands a provider: the target and, for a device, its online device.</summary>
   [ReleasedInterface]
   public interface ILicenseContext
   {
      LicenseTarget Target { get; }

      LicenseContainer Container { get; }

      PELTELOR.ElreVia.Core.Online.IOnlineDevice OnlineDevice { get; }
   }

   /// <summary>A licence container (dongle or soft container) a provider lists.</summary>
   [ReleasedInterface]
   public interface ILicenseContainer
   {
      long Handle { get; }

      string SerialNumber { get; }

      string DisplayName { get; }

      bool CanBlink { get; }

      bool CanUpdateLicenses { get; }

      bool CanReturnLicense { get; }

      bool CanRestoreLicense { get; }

      bool CanBorrowLicense { get; }

      void Blink();

      bool Activate(string stUrl, string stTicketId, IEnumerable<uint> firmCodes, IEnumerable<int> licenseIds);

      /// <summary>Writes the container's context (the licence request) for the firm codes to the file.</summary>
      void CreateContextFile(IEnumerable<uint> firmCodes, string stFileName);

      bool InstallUpdateFile(string stFilename);

      bool ReturnLicense(string stTicketId, uint nFirmCode, string stUrl, IEnumerable<int> licenseIds);

      void RestoreLicense(string stDeviceSerial, string stTicketId);

      /// <summary>Keeps a copy of the licence update file of the ticket, to restore it on the device later.</summary>
      void CreateLicenseBackup(string stLicensePath, string stTicketId, PELTELOR.ElreVia.Core.Online.IOnlineDevice device);
   }

   [ReleasedInterface]
   public interface ILicenseContainer4 : ILicenseContainer3
   {
      bool IsReachable { get; }

      ContainerType ContainerType { get; }

      bool IsBroken { get; }
   }

   /// <summary>Names one licence container of a device.</summary>
   [ReleasedInterface]
   public interface ILicenseContainerIdentifier
   {
      long Handle { get; }

      string SerialNumber { get; }
   }

   /// <summary>One licence of a container.</summary>
   [ReleasedInterface]
   public interface ILicenseInfo
   {
      string Name { get; }

      string Description { get; }

      string Company { get; }

      uint FirmCode { get; }

      uint ProductCode { get; }

      uint FeatureMap { get; }

      uint UnitCounter { get; }

      uint UsagePeriod { get; }

      DateTime ActivationTime { get; }

      DateTime ExpirationTime { get; }

      string ActivationUrl { get; }

      string ActivationMail { get; }

      LicenseState State { get; }

      bool IsAPLicense { get; }

      /// <summary>The licence quantity; false where the licence has none.</summary>
      bool GetQuantity(out uint nQuantity, out string stAddition);
   }

   [ReleasedInterface]
   public interface ILicenseInfo2 : ILicenseInfo
   {
      DateTime MaintenanceStart { get; }

      DateTime MaintenanceEnd { get; }
   }

   /// <summary>A plug-in that lists the licence containers and licences of one kind of target.</summary>
   [ReleasedInterface]
   public interface ILicenseProvider
   {
      bool AcceptsTarget(ILicenseContext context);

      IEnumerable<ILicenseContainer> GetAllContainer(ILicenseContext context);

      IEnumerable<ILicenseInfo> GetAllLicenses(ILicenseContext context, ILicenseContainer container);
   }

   /// <summary>One part of a mixed ticket that a container activates.</summary>
   [ReleasedInterface]
   public interface ILicenseActivationContext
   {
      string TicketId { get; }

      string Url { get; }

      uint FirmCode { get; }

      IEnumerable<int> LicenseIds { get; set; }
   }

   /// <summary>Activates licences on a device's container from a ticket.</summary>
   [ReleasedInterface]
   public interface ILicenseActivationPerformer2
   {
   }

   /// <summary>A ticket kept in the licence store.</summary>
   [ReleasedInterface]
   public interface ISingleLicenseStoreTicket
   {
      string TicketId { get; }
   }

   /// <summary>Keeps the runtime licence tickets of a project.</summary>
   [ReleasedInterface]
   public interface IRTSTicketStorageService
   {
   }

   /// <summary>The host's licence repository.</summary>
   [ReleasedInterface]
   public interface ILicenseRepository
   {
      bool AddTicket(string stTicketId);

      bool RemoveTicket(string stTicketId);
   }

   [ReleasedInterface]
   public interface ILicenseRepositoryService
   {
      /// <summary>Lets the user pick a ticket and its licences in the licence repository; null where the user cancels.</summary>
      ILicenseRepositoryResult Invoke();
   }
}

namespace PELTELOR.ElreVia.Core.Logging
{
   /// <summary>The host's logging service.</summary>
   [ReleasedInterface]
   public interface ILogging
   {
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>What an extended network scan looks for.</summary>
   public class ExtendedNetworkScanParams
   {
   }

   /// <summary>A host that answered an extended network scan.</summary>
   public class ExtendedNetworkScanResult
   {
      public ExtendedNetworkScanResult(IPAddress ipAddress, ushort usPort, string stDisplayName)
      {
         IpAddress = ipAddress;
         Port = usPort;
         DisplayName = stDisplayName;
      }

      public IPAddress IpAddress { get; }

      public ushort Port { get; }

      /// <summary>The host name the device answered with; empty where it gave none.</summary>
      public string DisplayName { get; }
   }

   /// <summary>Scans the local networks for devices beyond the gateways' own scan.</summary>
   [ReleasedInterface]
   public interface IExtendedNetworkScanService
   {
      /// <summary>Starts the scan: each host that answers is handed to the result callback, then the finish callback runs.</summary>
      void ExtendedScan(ExtendedNetworkScanParams scanParams, Action<ExtendedNetworkScanResult> resultCallback, Action finishedCallback);
   }

   /// <summary>
   /// The host's extended network scan. No device is rebuilt here, so nothing answers: the scan finishes at once
   /// without a result.
   /// </summary>
   [TypeGuid("{3C1D9F62-7E41-4B57-A8A3-2F0C6B1E9D54}")]
   public class ExtendedNetworkScanService : IExtendedNetworkScanService
   {
      public void ExtendedScan(ExtendedNetworkScanParams scanParams, Action<ExtendedNetworkScanResult> resultCallback, Action finishedCallback)
      {
         finishedCallback?.Invoke();
      }
   }
}

namespace PELTELOR.ElreVia.Controls
{
   /// <summary>A control that gives the context of its menus.</summary>
   public interface IMenuContext
   {
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>A column header of the platform's table controls.</summary>
   public class TableColumnHeader : ColumnHeader
   {
      public TableColumnHeader()
      {
      }

      public TableColumnHeader(System.ComponentModel.IContainer container)
      {
         container?.Add(this);
      }

      public ITreeTableViewEditor Editor { get; set; }

      public ITreeTableViewRenderer Renderer { get; set; }

      public System.Collections.IComparer Sorter { get; set; }

      public bool NoEdit { get; set; }

      public object Value { get; set; }
   }

   /// <summary>A split container that keeps its splitter distance when the display scaling changes.</summary>
   public class SplitContainerDpiAware : SplitContainer
   {
   }

   /// <summary>A combo box that completes what is typed from its items.</summary>
   public class AutoCompleteComboBox : ComboBox
   {
      /// <summary>Offers the text in the drop-down list, once.</summary>
      public void AddToPickList(string stText)
      {
         if (!Items.Contains(stText))
            Items.Add(stText);
      }

      public AutoCompleteComboBox()
      {
         AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
         AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      }

      /// <summary>Raised where the user takes the text with Enter.</summary>
      public event EventHandler AcceptEdit;

      /// <summary>Raised where the user drops the text with Escape.</summary>
      public event EventHandler CancelEdit;

      protected override void OnKeyDown(KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Enter)
            AcceptEdit?.Invoke(this, EventArgs.Empty);
         else if (e.KeyCode == Keys.Escape)
            CancelEdit?.Invoke(this, EventArgs.Empty);
         base.OnKeyDown(e);
      }
   }

   /// <summary>An edit control for an IPv4 address.</summary>
   public partial class IPAddressControl : UserControl
   {
      private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill };

      public IPAddressControl()
      {
         Controls.Add(_textBox);
         Height = _textBox.Height;
      }

      /// <summary>The four bytes of the address; an entry that is no IPv4 address reads as 0.0.0.0.</summary>
      public byte[] AddressBytes
      {
         get
         {
            return IPAddress.TryParse(_textBox.Text, out IPAddress address) && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
               ? address.GetAddressBytes() : new byte[4];
         }
         set { _textBox.Text = new IPAddress(value ?? new byte[4]).ToString(); }
      }

      public bool ReadOnly
      {
         get { return _textBox.ReadOnly; }
         set { _textBox.ReadOnly = value; }
      }
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>The logger views' handlers for exception entries of an application's logger.</summary>
   public class ExceptionLogEntryCommonEventHandlers
   {
      /// <summary>The application whose logger entries the view shows.</summary>
      public Guid PLCGuid { get; set; }

      /// <summary>
      /// Opens the source position of the exception entry that was double-clicked. The position comes from the
      /// application's compile context, which this host does not build, so no position is found and nothing opens.
      /// </summary>
      public void OnOpenSourcePositionForException(object sender, EventArgs e)
      {
      }

      /// <summary>The context menu of an exception entry; this host offers no source positions, so there is none.</summary>
      public void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
      {
      }
   }
}

namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>A login that the user was asked for and that failed; where the user cancelled, it is not shown again.</summary>
   public class InteractiveLoginFailedException : OnlineManagerException
   {
      public InteractiveLoginFailedException(string stMessage, bool bShouldBeHandledSilently) : base(stMessage)
      {
         ShouldBeHandledSilently = bShouldBeHandledSilently;
      }

      public bool ShouldBeHandledSilently { get; set; }
   }

   /// <summary>The device reports that its user cancelled the operation.</summary>
   public class OperationCanceledByUserNotificationFromPlc : OnlineManagerException
   {
      public OperationCanceledByUserNotificationFromPlc(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>Which parts of a device's identification differ from the device object's.</summary>
   [Flags]
   public enum TargetMismatchTypes
   {
      Type = 0x1,
      Id = 0x2,
      Version = 0x4
   }

   /// <summary>The device found is not the one the device object describes.</summary>
   public class TargetMismatchException : OnlineManagerException
   {
      /// <summary>What differs, as the online manager (481) reports it; the same bits as TargetMismatchTypes.</summary>
      [Flags]
      public enum MismatchReason
      {
         TypeMismatch = TargetMismatchTypes.Type,
         IdMismatch = TargetMismatchTypes.Id,
         VersionMismatch = TargetMismatchTypes.Version
      }

      public TargetMismatchException(string stMessage) : base(stMessage)
      {
      }
   }

   public class TargetMismatchException2 : TargetMismatchException
   {
      public TargetMismatchException2(string stMessage, TargetMismatchTypes reason, Device.IDeviceIdentification deviceIdSettings, Device.IDeviceIdentification deviceId) : base(stMessage)
      {
         GetMismatchReason = reason;
         DeviceIdSettings = deviceIdSettings;
         DeviceId = deviceId;
      }

      /// <summary>The mismatch as the online manager (481) raises it, with the name and vendor the device gave.</summary>
      public TargetMismatchException2(string stMessage, Device.IDeviceIdentification deviceIdSettings, Device.IDeviceIdentification deviceId, string stDeviceName, string stVendorName, MismatchReason reason)
         : this(stMessage, (TargetMismatchTypes)reason, deviceIdSettings, deviceId)
      {
         DeviceName = stDeviceName;
         VendorName = stVendorName;
      }

      public TargetMismatchTypes GetMismatchReason { get; }

      /// <summary>The name of the device found; null where the device gave none.</summary>
      public string DeviceName { get; }

      public string VendorName { get; }

      /// <summary>The identification of the device object.</summary>
      public Device.IDeviceIdentification DeviceIdSettings { get; }

      /// <summary>The identification of the device found.</summary>
      public Device.IDeviceIdentification DeviceId { get; }
   }

   /// <summary>The online configuration of a device cannot be used.</summary>
   public class InvalidOnlineConfigException : OnlineManagerException
   {
      public InvalidOnlineConfigException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>The device is not ready yet for internal reasons; the operation may be tried again later.</summary>
   public class DeviceNotReadyYetException : OnlineManagerException
   {
      public DeviceNotReadyYetException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>The device refused the user's credentials.</summary>
   public class AuthenticationFailedException : OnlineManagerException
   {
      public AuthenticationFailedException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>A service request does not fit into the communication buffer.</summary>
   public class EndOfBufferException : OnlineManagerException
   {
      public EndOfBufferException(string stMessage) : base(stMessage)
      {
      }
   }

   /// <summary>The flags of a device user group.</summary>
   [Flags]
   public enum GroupFlags
   {
      AssignPermissions = 0x1
   }

   /// <summary>An online manager that connects a device in several steps with credentials kept for them.</summary>
   [ReleasedInterface]
   public interface ICompoundDeviceConnectHandler
   {
      void BeginCompoundDeviceConnect();

      void SetVolatileCredentials(IDeviceAddress address, Credentials credentials);

      void EndCompoundDeviceConnect();
   }

   /// <summary>The settings editor of a gateway driver: its control, showing and taking the driver's parameters.</summary>
   [ReleasedInterface]
   public interface IGatewayConfigEditor
   {
      Control Control { get; }

      IGatewayParams Params { get; set; }
   }

   /// <summary>Creates the settings editor of a gateway driver; the online manager hands it out per driver.</summary>
   [ReleasedInterface]
   public interface IGatewayConfigEditorFactory
   {
      /// <summary>The driver whose settings the editor edits.</summary>
      Guid DriverGuid { get; }

      IGatewayConfigEditor CreateEditor();
   }

   /// <summary>An online device that warns where a device tracked by its name changes its address.</summary>
   [ReleasedInterface]
   public interface ICanHandleAddressChangeWarningForNameTracking
   {
   }
}

namespace PELTELOR.ElreVia.LicenseManagement
{
   /// <summary>A licence activation that the device refused, with its status codes.</summary>
   public class ActivationFailedException : Exception
   {
      public ActivationFailedException(string stMessage) : base(stMessage)
      {
      }

      public ActivationFailedException(uint nStatus, uint nApplyStatus, string stStatusDescription)
         : base(stStatusDescription + " (" + nStatus + ", " + nApplyStatus + ")")
      {
         Status = nStatus;
         ApplyStatus = nApplyStatus;
      }

      public uint Status { get; }

      public uint ApplyStatus { get; }
   }
}

namespace PELTELOR.ElreVia.Core.TargetSettings
{
   [ReleasedInterface]
   public interface ITargetSettings2 : ITargetSettings
   {
      /// <summary>Whether the device description sets the setting of the path.</summary>
      bool HasSetting(string stPath);
   }
}

namespace PELTELOR.ElreVia.Controls.Collections
{
   /// <summary>Tree-table view nodes, as a view hands them out; a view's root nodes take nodes added by hand.</summary>
   public class TreeTableViewNodeCollection : System.Collections.ObjectModel.ReadOnlyCollection<PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode>
   {
      private readonly PELTELOR.ElreVia.Controls.Controls.TreeTableView _view;

      public TreeTableViewNodeCollection(IList<PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode> nodes) : base(nodes)
      {
      }

      internal TreeTableViewNodeCollection(PELTELOR.ElreVia.Controls.Controls.TreeTableView view, IList<PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode> nodes) : base(nodes)
      {
         _view = view;
      }

      /// <summary>Adds the node after the others.</summary>
      public void Add(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node) => Owner.AddNode(node ?? throw new ArgumentNullException(nameof(node)));

      public void Remove(PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node) => Owner.RemoveNodes(new[] { node });

      public void Clear() => Owner.RemoveNodes(this);

      private PELTELOR.ElreVia.Controls.Controls.TreeTableView Owner => _view ?? throw new NotSupportedException("These nodes are not a view's root nodes.");
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>Edits a cell by choosing one of the icon combo box entries.</summary>
   public partial class IconComboBoxTreeTableViewEditor : ITreeTableViewEditor
   {
      private IconComboBoxItem[] _items;

      public IconComboBoxTreeTableViewEditor(IEnumerable<IconComboBoxItem> items)
      {
         _items = System.Linq.Enumerable.ToArray(items ?? throw new ArgumentNullException(nameof(items)));
      }

      public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
      {
         return BeginEdit(node.CellValues[nColumnIndex], System.Drawing.Rectangle.Empty, System.Drawing.SystemColors.Window, System.Drawing.SystemColors.WindowText, null, nColumnIndex, cImmediate, ref bEditComplete);
      }

      /// <summary>The index of the entry the cell value selects; -1 for none.</summary>
      public virtual int GetIndexToSelect(object value) => Array.FindIndex(_items, item => object.Equals(item.Tag, value));

      public object AcceptEdit(TreeTableViewNode node, Control control) => (((ComboBox)control).SelectedItem as IconComboBoxItem)?.Tag;

      public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public partial class TreeTableViewNode
   {
      /// <summary>Focuses the cell of the column; with EditOn the node is selected too (no editor is opened here).</summary>
      public void Focus(int nColumnIndex, bool EditOn)
      {
         Focus(nColumnIndex);
         if (EditOn)
            Selected = true;
      }

      /// <summary>Takes the view node out of the view (until the model's structure changes again).</summary>
      public void Remove()
      {
         _view.RemoveViewNode(this);
      }

      internal bool RemoveChild(TreeTableViewNode node)
      {
         if (_children.Remove(node))
            return true;
         foreach (TreeTableViewNode child in _children)
            if (child.RemoveChild(node))
               return true;
         return false;
      }
   }

   public partial class TreeTableView
   {
      private readonly Dictionary<int, ITreeTableViewRenderer> _columnRenderers = new Dictionary<int, ITreeTableViewRenderer>();
      private int[] _columnWeights = new int[0];
      private readonly Dictionary<int, SortOrder> _columnSortOrders = new Dictionary<int, SortOrder>();

      public event TreeTableViewEditEventHandler AfterEditCancelled;

      /// <summary>Raised once the view is created.</summary>
      public event EventHandler Load;

      protected override void OnCreateControl()
      {
         base.OnCreateControl();
         Load?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>Shares the width between the columns by the weights given (one per column).</summary>
      public void DistributeColumnWidths(int[] weights)
      {
         _columnWeights = (int[])weights.Clone();
      }

      /// <summary>The renderer of the column: the one set for it, else the model's.</summary>
      public ITreeTableViewRenderer GetColumnRenderer(int nColumnIndex)
      {
         if (_columnRenderers.TryGetValue(nColumnIndex, out ITreeTableViewRenderer renderer))
            return renderer;
         return _model != null && nColumnIndex < _model.ColumnCount ? _model.GetRenderer(nColumnIndex) : null;
      }

      public void SetColumnRenderer(int nColumnIndex, ITreeTableViewRenderer renderer)
      {
         _columnRenderers[nColumnIndex] = renderer;
         Invalidate();
      }

      /// <summary>Shows the sort order in the column's header.</summary>
      public void SetColumnHeaderSortOrderIcon(int nColumnIndex, SortOrder sortOrder)
      {
         _columnSortOrders[nColumnIndex] = sortOrder;
         Invalidate();
      }

      internal void RemoveViewNode(TreeTableViewNode node)
      {
         if (!_nodes.Remove(node))
            foreach (TreeTableViewNode root in _nodes)
               if (root.RemoveChild(node))
                  break;
         if (_focusedNode == node)
            SetFocusedNode(null, -1);
      }
   }
}

namespace PELTELOR.ElreVia.Core
{
   public static class ProgressCallbackTasks
   {
      /// <summary>Starts the next task of a lengthy operation whose number of steps is not known.</summary>
      public static void NextTask(this IProgressCallback callback, string stTask) => callback.NextTask(stTask, 0, string.Empty);
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The language model manager's members that the device editor calls on ILanguageModelManager2, held by the fuller interfaces.</summary>
   public static class LanguageModelManager2Members
   {
      extension(ILanguageModelManager2 manager)
      {
         public ICompileContext GetCompileContext(Guid guidApplication) => ((ILanguageModelManager21)manager).GetCompileContext(guidApplication);

         public Guid GetApplicationGuidByName(string stApplicationName) => ((ILanguageModelManager22)manager).GetApplicationGuidByName(stApplicationName);

         public void PutLanguageModel(ILanguageModelProvider provider, bool bUpdate) => ((ILanguageModelManager21)manager).PutLanguageModel(provider, bUpdate);

         public void RemoveLanguageModelOfObject(int nProjectHandle, Guid guidObject) => ((ILanguageModelManager21)manager).RemoveLanguageModelOfObject(nProjectHandle, guidObject);

         public void ClearDownloadContext(Guid guidApplication) => ((ILanguageModelManager21)manager).ClearDownloadContext(guidApplication);
      }
   }
}
