/*
 * Provides a flat, three-column table model for the download dialog, with one read-only root row
 * per DeviceDownloadItem under the sentinel. AddNode subscribes the model to each item's
 * DownloadStateChanged. When an item's state changes, the model finds that item's row and raises
 * Changed so the view redraws its status. Check marks live on the nodes, and GetCheckedItems and
 * the dialog read them back. Dispose removes the subscriptions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	internal class DevicesDownloadTreeModel : AbstractTreeTableModel, IDisposable
	{
		public DevicesDownloadTreeModel()
		{
			// The column order matches the indexes that DevicesDownloadNode.GetValue serves (0
			// device, 1 status, 2 URLs) and that the dialog resizes.
			UnderlyingModel.AddColumn(Strings.Device, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.Status, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.DownloadUrls, HorizontalAlignment.Left, UrlsMultiLineTextTreeTableViewRenderer.UrlsMultilineString, MultiLineTextBoxTreeTableViewEditor.TextBox, false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaches from every item so that they stop calling back into this model.
				for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
				{
					DevicesDownloadNode node = UnderlyingModel.Sentinel.GetChild(i) as DevicesDownloadNode;
					if (node != null)
						node.Device.DownloadStateChanged -= OnDownloadStateChanged;
				}
			}
		}

		internal void AddNode(DeviceDownloadItem item)
		{
			DevicesDownloadNode node = new DevicesDownloadNode(this, item);
			UnderlyingModel.AddRootNode(node);
			node.Device.DownloadStateChanged += OnDownloadStateChanged;
		}

		private void OnDownloadStateChanged(object sender, EventArgs e)
		{
			// Linear search for the row whose item raised the event, because the change notice
			// needs the row index under the sentinel.
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				DevicesDownloadNode node = UnderlyingModel.Sentinel.GetChild(i) as DevicesDownloadNode;
				if (node.Device == sender)
				{
					RaiseChanged(new TreeTableModelEventArgs(Sentinel, i, node));
					return;
				}
			}
		}

		internal void SetCheck(ITreeTableNode node, bool bCheck)
		{
			if (node == null) return;
			if (node is DevicesDownloadNode)
			{
				DevicesDownloadNode devNode = (DevicesDownloadNode)node;
				devNode.Checked = bCheck;

				// Raising Changed for the node's index makes the view redraw the checkbox icon.
				RaiseChanged(new TreeTableModelEventArgs(Sentinel, Sentinel.GetIndex(devNode), devNode));
			}
		}

		internal bool IsChecked(ITreeTableNode node)
		{
			return ((node != null) && (node is DevicesDownloadNode) && ((DevicesDownloadNode)node).Checked);
		}

		internal LList<DevicesDownloadNode> GetCheckedItems()
		{
			LList<DevicesDownloadNode> checkedItems = new LList<DevicesDownloadNode>();
			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				// The cast expects every root to be a DevicesDownloadNode; results come out in row
				// order.
				DevicesDownloadNode item = (DevicesDownloadNode)Sentinel.GetChild(i);
				if (item.Checked)
					checkedItems.Add(item);
			}

			return checkedItems;
		}

		internal LList<DevicesDownloadNode> GetAllItems()
		{
			LList<DevicesDownloadNode> items = new LList<DevicesDownloadNode>();
			for (int i = 0; i < Sentinel.ChildCount; i++)
			{
				DevicesDownloadNode item = (DevicesDownloadNode)Sentinel.GetChild(i);
				items.Add(item);
			}

			return items;
		}

	}

	public class DevicesDownloadNode : ITreeTableNode
	{
		private readonly DeviceDownloadItem _device;

		public DevicesDownloadNode(ITreeTableModel model, DeviceDownloadItem device)
		{
			_device = device;
			// New rows start checked, so the dialog opens with all devices selected.
			_bChecked = true;
		}

		public DeviceDownloadItem Device
		{
			get { return _device; }
		}

		bool _bChecked;
		public bool Checked
		{
			get { return _bChecked; }
			set { _bChecked = value; }
		}

		/// <summary>
		/// The icons from the Strings resources are turned into bitmaps once and shared by all
		/// nodes.
		/// </summary>
		private static readonly Image IMAGE_CHECKED = Bitmap.FromHicon(Strings.Checked.Handle);
		private static readonly Image IMAGE_UNCHECKED = Bitmap.FromHicon(Strings.Unchecked.Handle);

		#region ITreeTableNode Members

		/// <summary>
		/// Leaf node: it has no children, no parent and no editable cells, so the child accessors
		/// throw and SetValue refuses.
		/// </summary>
		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			// Column 0 shows the check icon and the device's "name, version (vendor)" text.
			if (nColumnIndex == 0)
				return new IconLabelTreeTableViewCellData(_bChecked ? IMAGE_CHECKED : IMAGE_UNCHECKED, _device.ToString());

			if (nColumnIndex == 1)
			{
				switch (_device.DownloadState)
				{
					case DevicesDownloadState.Pending:
						return Strings.DeviceDownloadStatePending;
					case DevicesDownloadState.Downloading:
						return Strings.DeviceDownloadStateDownloading;
					case DevicesDownloadState.DownloadFinished:
						return Strings.DeviceDownloadStateDownloadFinished;
					case DevicesDownloadState.DownloadError:
						return Strings.DeviceDownloadStateDownloadError;
					case DevicesDownloadState.Installing:
						return Strings.DeviceDownloadStateInstalling;
					case DevicesDownloadState.InstallationFinished:
						return Strings.DeviceDownloadStateInstallationFinished;
					case DevicesDownloadState.InstallationError:
						return Strings.DeviceDownloadStateInstallationError;
					case DevicesDownloadState.Canceled:
						return Strings.DeviceDownloadStateCanceled;
					case DevicesDownloadState.FileNotFound:
						return Strings.DeviceDownloadStateFileNotFound;
					// Any state not listed shows an empty status cell.
					default:
						return string.Empty;
				}
			}

			if (nColumnIndex == 2)
			{
				string url = string.Empty;
				// Entries are joined with CRLF, and null URLs add nothing: for URLs A and null,
				// the result is "A" followed by one CRLF.
				for (int i = 0; i < _device.DownloadInfo.Length; i++)
				{
					if (_device.DownloadInfo[i].DownloadUrl != null)
						url += _device.DownloadInfo[i].DownloadUrl;
					if (i < _device.DownloadInfo.Length - 1)
						url += "\r\n";
				}
				return url;
			}

			// Only columns 0 to 2 exist.
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}

		#endregion
	}
}
