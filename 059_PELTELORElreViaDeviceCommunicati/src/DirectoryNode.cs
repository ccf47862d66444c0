/*
 * Shows a host directory as a row whose name cell carries the folder's icon and the last segment
 * of its path. The user can rename it in place: the rename moves the directory on disk, updates
 * the stored path and raises a change on the owning HostFSOModel so the view redraws, while
 * failures go to the message service. The model's comparer orders directories by name through
 * CompareTo.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	public class DirectoryNode : AbstractFSONode
	{
		private HostFSOModel _model;

		public DirectoryNode(string stPath, HostFSOModel model) : base(stPath)
		{
			this._model = model;
		}

		public override object GetValue(Int32 nColumnIndex)
		{
			Object result = String.Empty;

			switch (nColumnIndex)
			{
				case COLIDX_NAME:
					result = new IconLabelTreeTableViewCellData(GetImage(), Path.GetFileName(this.Name));
					break;
				case COLIDX_SIZE:
				case COLIDX_CHANGEDATE:
					result = String.Empty;
					break;
			}
			return result;
		}

		public override bool IsEditable(Int32 nColumnIndex)
		{
			return (nColumnIndex == COLIDX_NAME);
		}

		public override void SetValue(Int32 nColumnIndex, object value)
		{
			if (nColumnIndex == COLIDX_NAME)
			{
				try
				{
					string newName = (string)((IconLabelTreeTableViewCellData)value).Label;
					// The new path keeps the old parent: C:\Data\Old with the label New becomes
					// C:\Data\New.
					string stNewPath = Path.Combine(Path.GetDirectoryName(this.Name), newName);
					Directory.Move(_stName, stNewPath);
					// Updated only after Move succeeds, so a failed rename leaves the node
					// pointing at the existing directory.
					_stName = stNewPath;
					_model.RaiseChanged(CreateEventArgs());
				}
				catch (Exception ex)
				{
					((IMessageServiceWithKeys)APEnvironment.MessageService).Error(ex.Message, "Error_SettingDirectoryValueFailed");
				}
			}
			else
			{
				throw new InvalidOperationException(PELTELOR.ElreVia.DeviceCommunicationEditor.Strings.ColumnIsReadOnly);
			}
		}

		private TreeTableModelEventArgs CreateEventArgs()
		{
			return new TreeTableModelEventArgs(null, -1, this);
		}

		internal Int32 CompareTo(DirectoryNode otherNode, FileInfoColumn sortColumn, bool ignoreCase)
		{
			if (otherNode == null)
				throw new ArgumentNullException("otherNode");

			switch (sortColumn)
			{
				case FileInfoColumn.COLIDX_NAME:
					// Only the last path segment is compared. The size and date columns are blank
					// for directories, so they fall through to 0.
					return String.Compare(System.IO.Path.GetFileName(Name),System.IO.Path.GetFileName(otherNode.Name), ignoreCase);
				case FileInfoColumn.COLIDX_SIZE:
				case FileInfoColumn.COLIDX_CHANGEDATE:
					break;
			}
			return 0;

		}

	}
}
