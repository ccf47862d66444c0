/*
 * Shows a given list of devices in a table, lets the user tick the ones to fetch, and downloads
 * them through DevicesDownloadManager while a progress bar runs. The constructor fills a
 * DevicesDownloadTreeModel with one row per DeviceDownloadItem. The download button stays enabled
 * only while some checked item is not yet installed. During a download,
 * DevicesDownloadProgressCallback passes NextTask and TaskProgress back into the form and reads
 * Canceled, which _state drives, to learn whether cancel was pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	[AssociatedOnlineHelpTopic("ELREVIA.chm::/_fenvavel_dlg_options_download_dev_descr.htm")]
	public class DeviceDownloadDialog : Form
	{
		/// <summary>
		/// The model rows wrap these same instances, so state changes made during a download are
		/// also seen through UnavailableDevices.
		/// </summary>
		private DeviceDownloadItem[] _unavailableDevices;
		private DevicesDownloadTreeModel _model;
		private DevicesDownloadProgressCallback _progressCallback;
		private IRepositorySource _source;

		private IContainer components;
		private Button _closeButton;
		private Button _downloadButton;
		private ProgressBar _progressBar;
		private TreeTableView _devicesView;
		private Button _cancelButton;
		/// <summary>
		/// Starts as CANCEL, so Canceled is true outside a download; it is DOWNLOAD only while a
		/// download runs and the user has not cancelled.
		/// </summary>
		private DialogState _state = DialogState.CANCEL;

		private enum DialogState
		{
			DOWNLOAD,
			CANCEL
		}

		public DeviceDownloadDialog(DeviceDownloadItem[] unavailableDevices, IRepositorySource source)
		{
			InitializeComponent();
			_unavailableDevices = unavailableDevices;
			_source = source;
			_model = new DevicesDownloadTreeModel();
			_devicesView.Model = _model;

			// The download button starts enabled only if some item has a download entry with a
			// non-null URL; a null or empty DownloadInfo counts as not downloadable.
			bool isDownloadable = false;
			foreach (DeviceDownloadItem item in _unavailableDevices)
			{
				_model.AddNode(item);
				if (item.DownloadInfo != null && item.DownloadInfo.Length > 0)
				{
					foreach (IDevicesDownloadInfo info in item.DownloadInfo)
					{
						if (info.DownloadUrl != null)
							isDownloadable = true;
					}
				}
			}
			_downloadButton.Enabled = isDownloadable;
			_cancelButton.Visible = false;
			_progressBar.Visible = false;
		}

		public DeviceDownloadItem[] UnavailableDevices
		{
			get { return _unavailableDevices; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			try
			{
				// Example: widths 100, 200, 100 become 110, 400, 110, a total of 620; in an
				// 800-wide view 620 < 795, so column 1 is stretched to 795 - 110 - 110 = 575.
				_devicesView.Columns[0].Width += 10;
				_devicesView.Columns[1].Width *= 2;
				_devicesView.Columns[2].Width += 10;
				int totalColumnsWidth = 0;
				for (int i = 0; i < _devicesView.Columns.Count; i++)
					totalColumnsWidth += _devicesView.Columns[i].Width;

				if (totalColumnsWidth < (_devicesView.Width - 5))
					_devicesView.Columns[1].Width = (_devicesView.Width - 5) - _devicesView.Columns[0].Width - _devicesView.Columns[2].Width;
				else
				{
					// The columns already fill the view. The form takes the total plus 45 if that
					// is wider than the form and under 1500; otherwise it is set to 1500.
					totalColumnsWidth += 45;
					if ((totalColumnsWidth > this.Width) && (totalColumnsWidth < 1500))
						this.Width = totalColumnsWidth;
					else
						this.Width = 1500;
				}
				// Any exception in this block is ignored, which leaves whatever sizing was already
				// applied.
				CenterToParent();
			}
			catch
			{ }
			
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			// Removes the model's subscriptions to each item's DownloadStateChanged.
			if (_model != null)
				_model.Dispose();
		}

		private int _nCurrentItemsTask;
		private int _nCurrentTasks;
		private int _nTotalTasks;

		/// <summary>
		/// Resets the item count and moves to the next 100-unit slice of the bar; _nCurrentTasks
		/// starts at -1, so the first task is slice 0.
		/// </summary>
		public void NextTask(string stTask, int nItemsTotal, string stItemsUnit)
		{
			_nCurrentItemsTask = 0;
			_nCurrentTasks++;
		}

		public void TaskProgress(string stItem, int nItemsCompletedIncrement)
		{
			_nCurrentItemsTask += nItemsCompletedIncrement;
			// Example: in the third task (_nCurrentTasks = 2) with 40 items done, the value is 240
			// out of _nTotalTasks * 100.
			_progressBar.Value = (_nCurrentTasks * 100) + _nCurrentItemsTask;
			Application.DoEvents();
			
		}

		private void OnDevicesViewMouseDown(object sender, MouseEventArgs e)
		{
			TreeTableViewNode tvNode = _devicesView.GetNodeAt(e.X, e.Y);
			if (tvNode != null && e.Button == MouseButtons.Left)
			{
				// Only the leftmost 20 pixels of the first column's icon-and-label area act as the
				// checkbox.
				Rectangle rc = tvNode.GetBounds(0, CellBoundsPortion.IconAndLabel);
				Rectangle cbRect = new Rectangle(rc.X, rc.Y, 20, rc.Height);
				if (cbRect.Contains(e.X, e.Y))
				{
					try
					{
						_devicesView.BeginUpdate();
						ITreeTableNode node = _devicesView.GetModelNode(tvNode);
						bool check = !_model.IsChecked(node);
						_model.SetCheck(node, check);
						// If the clicked row is selected, every selected row gets the clicked
						// row's new value, so a multi-selection toggles together.
						if (tvNode.Selected)
						{
							foreach (TreeTableViewNode otherNode in _devicesView.SelectedNodes)
							{
								ITreeTableNode ttOtherNode = _devicesView.GetModelNode(otherNode);
								_model.SetCheck(ttOtherNode, check);
							}
						}

						DeviceDownloadItem[] toCheck = _model.GetCheckedItems().Select(x => x.Device).ToArray().Where(deviceToDownload => (deviceToDownload.DownloadState != DevicesDownloadState.InstallationFinished)).ToArray();
						_downloadButton.Enabled = toCheck.Length != 0;
						_progressBar.Visible = false;
						_cancelButton.Visible = false;
					}
					finally
					{
						_devicesView.EndUpdate();
					}
				}
			}
		}

		public bool Canceled
		{
			get { return DialogState.CANCEL == _state; }
		}

		private void OnStartDownloadButtonClick(object sender, EventArgs e)
		{
			_progressBar.Visible = true;
			_cancelButton.Visible = true;
			_downloadButton.Enabled = false;
			_closeButton.Enabled = false;
			_state = DialogState.DOWNLOAD;

			// Devices already InstallationFinished are skipped; checkedItems is kept so the button
			// can be re-evaluated afterwards.
			DeviceDownloadItem[] checkedItems = _model.GetCheckedItems().Select(x => x.Device).ToArray();
			DeviceDownloadItem[] toDownload = checkedItems.Where(deviceToDownload => (deviceToDownload.DownloadState != DevicesDownloadState.InstallationFinished)).ToArray();

			try
			{
				if (_progressCallback == null || _progressCallback.Finished)
					_progressCallback = new DevicesDownloadProgressCallback(this);

				_nTotalTasks = toDownload.Length;
				_nCurrentTasks = -1;
				_progressBar.Minimum = 0;
				_progressBar.Maximum = _nTotalTasks * 100;
				// The callback pumps messages during this call, which lets a cancel click reach
				// OnCancelButtonClick and then show up as Aborting.
				DevicesDownloadManager.Instance.Download(_source, toDownload, _progressCallback);
			}
			finally
			{
				// Runs on success, cancel or exception: it restores the bar to 0–100, re-enables
				// Close and recomputes the download button from the new states.
				_progressBar.Minimum = 0;
				_progressBar.Maximum = 100;
				_progressBar.Value = 0;
				_progressBar.Visible = false;
				_cancelButton.Visible = false;
				_closeButton.Enabled = true;

				toDownload = checkedItems.Where(deviceToDownload => (deviceToDownload.DownloadState != DevicesDownloadState.InstallationFinished)).ToArray();
				_downloadButton.Enabled = toDownload.Length != 0;
				_state = DialogState.CANCEL;
				DeviceRepositoryDialog.RefillNavigator();
			}
		}

		private void OnCancelButtonClick(object sender, EventArgs e)
		{
			// Close stays disabled until the finally block in OnStartDownloadButtonClick enables
			// it again.
			_downloadButton.Enabled = false;
			_closeButton.Enabled = false;
			_progressBar.Visible = false;
			_cancelButton.Visible = false;
			_state = DialogState.CANCEL;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceDownloadDialog));
			_closeButton = new Button();
			_downloadButton = new Button();
			_progressBar = new ProgressBar();
			_devicesView = new TreeTableView();
			_cancelButton = new Button();
			this.SuspendLayout();
			// 
			// _closeButton
			// 
			resources.ApplyResources(_closeButton, "_closeButton");
			_closeButton.DialogResult = DialogResult.Cancel;
			_closeButton.Name = "_closeButton";
			// 
			// _downloadButton
			// 
			resources.ApplyResources(_downloadButton, "_downloadButton");
			_downloadButton.Name = "_downloadButton";
			_downloadButton.Click += new EventHandler(OnStartDownloadButtonClick);
			// 
			// _progressBar
			// 
			resources.ApplyResources(_progressBar, "_progressBar");
			_progressBar.Name = "_progressBar";
			// 
			// _devicesView
			// 
			resources.ApplyResources(_devicesView, "_devicesView");
			_devicesView.BackColor = SystemColors.Window;
			_devicesView.BorderStyle = BorderStyle.Fixed3D;
			_devicesView.DoNotShrinkColumnsAutomatically = true;
			_devicesView.ForceFocusOnClick = false;
			_devicesView.GridLines = false;
			_devicesView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			_devicesView.HideSelection = false;
			_devicesView.ImmediateEdit = false;
			_devicesView.Indent = 20;
			_devicesView.KeepColumnWidthsAdjusted = true;
			_devicesView.Model = null;
			_devicesView.MultiSelect = true;
			_devicesView.Name = "_devicesView";
			_devicesView.NoSearchStrings = false;
			_devicesView.OpenEditOnDblClk = false;
			_devicesView.ReadOnly = false;
			_devicesView.Scrollable = true;
			_devicesView.ShowLines = true;
			_devicesView.ShowPlusMinus = true;
			_devicesView.ShowRootLines = false;
			_devicesView.ToggleOnDblClk = false;
			_devicesView.MouseDown += new MouseEventHandler(OnDevicesViewMouseDown);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;
			_cancelButton.Click += new EventHandler(OnCancelButtonClick);
			// 
			// DeviceDownloadDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = _closeButton;
			this.Controls.Add(_cancelButton);
			this.Controls.Add(_progressBar);
			this.Controls.Add(_devicesView);
			this.Controls.Add(_closeButton);
			this.Controls.Add(_downloadButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DeviceDownloadDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
		}

	}

	public class DeviceDownloadItem
	{
		public IDeviceInfo DeviceInfo { get; private set; }
		public IDeviceIdentification DeviceIdentification { get; private set; }

		private DevicesDownloadState _downloadState;

		public DeviceDownloadItem()
		{ }

		public DeviceDownloadItem(IDeviceIdentification devId, IDeviceInfo devInfo)
		{
			this.DeviceInfo = devInfo;
			this.DeviceIdentification = devId;
		}

		/// <summary>
		/// Not cached: each read asks DeviceDownloadUrlProvider again.
		/// </summary>
		public IDevicesDownloadInfo[] DownloadInfo
		{
			get { return DeviceDownloadUrlProvider.GetDownloadUrls(this.DeviceIdentification, this.DeviceInfo); }
		}

		public DevicesDownloadState DownloadState
		{
			get { return _downloadState; }
			set 
			{
				// Fires only on a real change, so that the model refreshes the row once.
				if (value != _downloadState)
				{
					_downloadState = value;
					OnDownloadStateChanged(EventArgs.Empty);
				}
			}
		}

		public event EventHandler DownloadStateChanged;

		protected virtual void OnDownloadStateChanged(EventArgs e)
		{
			if (DownloadStateChanged != null)
				DownloadStateChanged(this, e);
		}

		/// <summary>
		/// Two items are equal when name, version and vendor match, ignoring case.
		/// </summary>
		public override bool Equals(object obj)
		{
			DeviceDownloadItem other = obj as DeviceDownloadItem;
			if (other == null)
				return false;

			if (string.Equals(DeviceInfo.Name, other.DeviceInfo.Name, StringComparison.OrdinalIgnoreCase) &&
				string.Equals(this.DeviceIdentification.Version, other.DeviceIdentification.Version, StringComparison.OrdinalIgnoreCase) &&
				string.Equals(this.DeviceInfo.Vendor, other.DeviceInfo.Vendor, StringComparison.OrdinalIgnoreCase))
				return true;

			return false;
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public override string ToString()
		{
			return string.Format("{0}, {1} ({2})", DeviceInfo.Name, DeviceIdentification.Version, DeviceInfo.Vendor);
		}
	}

}
