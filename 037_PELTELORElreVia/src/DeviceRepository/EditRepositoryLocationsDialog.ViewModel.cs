/*
 * Presents the device repository sources as rows of a flat tree-table with three columns: an
 * enabled check box, the location and the name. RepositoryModel fills itself once from the global
 * source list. Each edit (add, remove, reorder, modify) is applied first to that global list and
 * then to its own root nodes, so row order matches source order. RepositoryNode wraps one source
 * and writes check-box edits straight back to it, setting the model's WasChanged flag.
 * RepositoryTreeTableViewRenderer shows internal sources in italics.
 */
using System;
using System.Diagnostics;
using System.Drawing;


using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// One row per source with no children. Only the enabled column is writable, and only for
	/// non-internal sources.
	/// </summary>
	internal class RepositoryNode : ITreeTableNode
	{
		#region Construction

		public RepositoryNode(IRepositorySource2 repository, RepositoryModel model)
		{
			// Refill and Add pass the source cast to IRepositorySource2. A source that doesn't
			// implement it arrives here as null and throws.
			if (repository == null)
			{
				throw new ArgumentNullException("repository");
			}

			_repository = repository;
			Model = model;
		}

		#endregion

		#region Data

		public IRepositorySource Repository
		{
			get { return _repository; }
		}

		private RepositoryModel Model { get; }

		private readonly IRepositorySource2 _repository;

		#endregion

		#region ITreeTableNode Members

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public object GetValue(int nColumnIndex)
		{
			switch(nColumnIndex)
			{
				case RepositoryModel.COLIDX_ENABLED:
					return _repository.Enabled;
				case RepositoryModel.COLIDX_LOCATION:
					// A missing location shows as an empty cell. Otherwise the path goes through
					// Common.NormalizePath.
					return _repository.LocationUrl != null
						? Common.NormalizePath(_repository.LocationUrl)
						: string.Empty;
				case RepositoryModel.COLIDX_NAME:
					return _repository.RepositoryName;
				default:
					return string.Empty;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			if(nColumnIndex == RepositoryModel.COLIDX_ENABLED)
			{
				// The comparison must run before the assignment. Afterwards both sides would be
				// equal and a real change would never set WasChanged. Once set, the flag stays
				// true because of the OR.
				Model.WasChanged |= (_repository.Enabled != (bool)value);
				_repository.Enabled = (bool)value;
				// Index -1 is passed together with this node as the changed item, rather than a
				// row position.
				Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
			}
			else
			{
				throw new InvalidOperationException("This node is read-only.");
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		public bool IsEditable(int nColumnIndex)
		{
			// Internal sources keep their check box read-only. The renderer draws it with
			// CheckBoxWithReadOnly.
			return (nColumnIndex == RepositoryModel.COLIDX_ENABLED && !_repository.Internal);
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		#endregion
	}

	internal class RepositoryModel : AbstractTreeTableModel
	{
		#region Construction

		/// <summary>
		/// The column order here must match the COLIDX constants below: check box 0, location 1,
		/// name 2. The location renderer is created with path ellipses and the name renderer
		/// without.
		/// </summary>
		public RepositoryModel()
		{
			UnderlyingModel.AddColumn("",
				System.Windows.Forms.HorizontalAlignment.Center,
				CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly,
				CheckBoxTreeTableViewEditor.CheckBox, true);
			UnderlyingModel.AddColumn(Strings.ColumnLocation,
				System.Windows.Forms.HorizontalAlignment.Left,
				new RepositoryTreeTableViewRenderer(this, true),
				TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.ColumnName,
				System.Windows.Forms.HorizontalAlignment.Left,
				new RepositoryTreeTableViewRenderer(this, false),
				TextBoxTreeTableViewEditor.TextBox, false);

			Refill();
		}

		#endregion

		#region Public interface

		public const int COLIDX_ENABLED = 0;
		public const int COLIDX_LOCATION = 1;
		public const int COLIDX_NAME = 2;

		public bool WasChanged { get; set; }

		/// <summary>
		/// Linear search by name that returns the first row whose name matches exactly, or null.
		/// </summary>
		public RepositoryNode GetRepositoryNode(string stName)
		{
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				RepositoryNode node = UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode;
				Debug.Assert(node != null);
				if (node.Repository.RepositoryName == stName)
				{
					return node;
				}
			}

			return null;
		}

		public RepositoryNode GetRepositoryNode(IRepositorySource repository)
		{
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				RepositoryNode node = UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode;
				Debug.Assert(node != null);
				if (node.Repository == repository)
				{
					return node;
				}
			}

			return null;
		}

		public bool CanMoveUp(IRepositorySource repository)
		{
			return (Find(repository) > 0);
		}

		/// <summary>
		/// Example with three rows: index 2 is the last row, 2 &lt; 3 - 1 fails, so it returns
		/// false. A repository that is not found gives -1 and also false.
		/// </summary>
		public bool CanMoveDown(IRepositorySource repository)
		{
			int nIndex = Find(repository);
			return (nIndex >= 0 && nIndex < UnderlyingModel.Sentinel.ChildCount - 1);
		}

		public void MoveUp(IRepositorySource repository)
		{
			int nIndex = Find(repository);
			if (nIndex > 0)
			{
				(APEnvironment.DeviceRepository.Sources as RepositorySourceList).MoveRepositorySource(repository, nIndex - 1);

				RepositoryNode node = (RepositoryNode)UnderlyingModel.Sentinel.GetChild(nIndex);

				UnderlyingModel.RemoveRootNode(nIndex);
				UnderlyingModel.InsertRootNode(nIndex - 1, node);
			}
		}

		public void MoveDown(IRepositorySource repository)
		{
			int nIndex = Find(repository);
			if (nIndex >= 0 && nIndex < UnderlyingModel.Sentinel.ChildCount - 1)
			{
				(APEnvironment.DeviceRepository.Sources as RepositorySourceList).MoveRepositorySource(repository, nIndex + 1);

				RepositoryNode node = (RepositoryNode)UnderlyingModel.Sentinel.GetChild(nIndex);

				UnderlyingModel.RemoveRootNode(nIndex);
				UnderlyingModel.InsertRootNode(nIndex + 1, node);
			}
		}

		/// <summary>
		/// Creates the folder before registering the source. The new row goes at the position of
		/// successor, so it lands just above the selected row. If successor is null or not listed,
		/// Find gives -1 and the row is appended. Example: with three rows and nothing selected, it
		/// is inserted at index 3.
		/// </summary>
		public RepositoryNode Add(string stLocation, string stName, IRepositorySource successor)
		{
			FileSystemRepository.CreateDirectoryIfNotExisting(stLocation);

			int nIndex = Find(successor);
			if (nIndex < 0)
			{
				nIndex = UnderlyingModel.Sentinel.ChildCount;
			}

			IRepositorySource repository = APEnvironment.DeviceRepository.Sources.AddRepositorySource(stName);
			// If the source list refuses the name and returns null, nothing is inserted and the
			// caller gets null.
			if (repository != null)
			{
				repository.LocationUrl = stLocation;
				RepositoryNode node = new RepositoryNode(repository as IRepositorySource2, this);
				UnderlyingModel.InsertRootNode(nIndex, node);

				return node;
			}

			return null;
		}

		public void Remove(IRepositorySource repository, bool bDestroy)
		{
			(APEnvironment.DeviceRepository.Sources as RepositorySourceList).RemoveRepositorySource(repository, bDestroy);

			int nIndex = Find(repository);
			if (nIndex >= 0)
			{
				UnderlyingModel.RemoveRootNode(nIndex);
			}
		}

		public void Modify(IRepositorySource repository, string stLocation, string stName, bool bMove)
		{
			if (repository == null)
			{
				throw new ArgumentNullException("repository");
			}

			// The device list and the old URI are captured before the name and location are
			// overwritten. After that point both would reflect the new location.
			IDeviceCollection subDevices = APEnvironment.DeviceRepository.GetAllDevices(repository);

			Uri oldUri = new Uri(repository.LocationUrl);

			int nIndex = Find(repository);

			repository.RepositoryName = stName;
			repository.LocationUrl = stLocation;

			if (nIndex >= 0)
			{
				RaiseChanged(new TreeTableModelEventArgs(null, nIndex, UnderlyingModel.Sentinel.GetChild(nIndex)));
			}

			// Each device path is rebuilt under the old location's local path as Type\escaped
			// Id\escaped Version\device.xml and imported into this repository. A failing device is
			// reported and skipped. The device cache is saved once after the loop, not per import.
			if (bMove && subDevices.Count > 0)
			{
				foreach (IDeviceDescription subDevice in subDevices)
				{
					string stNewPath = string.Empty;
					string stOldPath = oldUri.LocalPath;
					string stSubDevicePath = FileSystemRepository.EscapeString(subDevice.DeviceIdentification.Id);
					string stSubDeviceVersion = FileSystemRepository.EscapeString(subDevice.DeviceIdentification.Version);

					stNewPath = LongPath.Combine(LongPath.Combine(stOldPath, subDevice.DeviceIdentification.Type.ToString() + "\\" + stSubDevicePath + "\\" + stSubDeviceVersion + "\\"), "device.xml");

					try
					{
						APEnvironment.DeviceRepository.ImportDeviceNoSaveDeviceCache(stNewPath, repository);
					}
					catch(Exception e)
					{
						APEnvironment.MessageService.Error(e.Message, "Exception");
					}
				}
				APEnvironment.DeviceRepository.SaveDeviceCache();
			}
		}

		#endregion

		#region Helpers

		private int Find(IRepositorySource repository)
		{
			for (int i = 0; i < UnderlyingModel.Sentinel.ChildCount; i++)
			{
				RepositoryNode node = UnderlyingModel.Sentinel.GetChild(i) as RepositoryNode;
				Debug.Assert(node != null);
				if (node.Repository == repository)
				{
					return i;
				}
			}

			return -1;
		}

		private void Refill()
		{
			foreach (IRepositorySource repository in APEnvironment.DeviceRepository.Sources)
			{
				UnderlyingModel.AddRootNode(new RepositoryNode(repository as IRepositorySource2, this));
			}
		}

		#endregion
	}

	/// <summary>
	/// The model argument is only checked for null and is not kept.
	/// </summary>
	internal class RepositoryTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public RepositoryTreeTableViewRenderer(RepositoryModel model, bool bPathEllipses) : base(bPathEllipses)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
		}

		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			if (node.View == null)
			{
				throw new InvalidOperationException("The specified node is not associated with a view.");
			}

			// Asks the view for the model node behind the row, because the font depends on the
			// source's Internal flag.
			RepositoryNode repositoryNode = node.View.GetModelNode(node) as RepositoryNode;
			if (repositoryNode != null && repositoryNode.Repository.Internal)
			{
				return FontStyle.Italic;
			}

			return base.GetFontStyle(node, nColumnIndex);
		}
	}
}
