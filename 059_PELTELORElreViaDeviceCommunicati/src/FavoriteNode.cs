/*
 * Wraps one FavoriteData as a root row of the favorites tree table, with one child row for each
 * key/description pair. FavoritesModel creates the children with AddChild and subscribes to
 * FavoriteModified. An edit arrives either through SetValue (identifier) or through a child's
 * ChildModified (description). The node writes the edit back into the shared FavoriteData and then
 * reports it through FavoriteModified, so the model can refresh the row and the dialog can mark
 * itself changed.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal class FavoriteNode : ITreeTableNode
	{
		/// <summary>
		/// Raised with (this, child) after a description edit and with (null, this) after an
		/// identifier edit; the null parent tells the model that the edited node is itself a root.
		/// </summary>
		internal Action<ITreeTableNode, ITreeTableNode> FavoriteModified;

		private readonly FavoriteData _data;
		private readonly List<ITreeTableNode> _children = new List<ITreeTableNode>();
		/// <summary>
		/// Stable key the dialog uses to restore expansion after reordering, because view nodes and
		/// model nodes are distinct objects.
		/// </summary>
		private Guid _uniqueID = Guid.NewGuid();
		#region Constructor
		internal FavoriteNode(FavoriteData data)
		{
			// A null data or a blank identifier is rejected, so every root row has a visible name.
			if (data == null || string.IsNullOrWhiteSpace(data.Identifier))
			{
			throw new ArgumentException("Invalid data for creating a favorite node!", "data");
			}
			_data = data;
		}
		
		#endregion

		#region COM133457
		public Guid UniqueID
		{
			get { return _uniqueID; }
		}
		#endregion

		#region Properties
		internal FavoriteData Data
		{
			get {	return _data; }
		}

		#endregion

		#region Methods
			
		/// <summary>
		/// Subscribing here routes every child edit through OnChildModified, which keeps the
		/// FavoriteData in step with the table.
		/// </summary>
		public void AddChild(FavoriteChildNode node)
		{
			_children.Add(node);
			node.ChildModified += OnChildModified;
		}


		/// <summary>
		/// Only Dummy-mode favorites accept description edits. The entry is found by matching its
		/// key and is then replaced with a new tuple, because tuple items are read-only. If no
		/// entry has the key, nothing changes and no event is raised.
		/// </summary>
		private void OnChildModified(FavoriteChildNode child)
		{
			if (DeviceTrackingMode.Dummy != _data.AddDeviceMode)
			{
				return;
			}
			int nChildIndex = -1;
			for (int i = 0; i < _data.Descriptions.Count; ++i)
			{
				if (_data.Descriptions[i].Item1 == child.Key)
				{
					nChildIndex = i;
					break;
				}
			}
			if (nChildIndex >= 0)
			{
				_data.Descriptions[nChildIndex] = new System.Tuple<string, string>(child.Key, child.Value);

				if (FavoriteModified != null)
				{
					FavoriteModified(this, child);
				}
			}
		}

		#endregion

		#region ITreeTableNode Members
		
		public int ChildCount
		{
			get { return _children.Count; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			if (nIndex > -1 && nIndex < _children.Count)
			{
				return _children[nIndex];
			}
			else
			{
				return null;
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			if (_children.Contains(node))
			{
				return _children.IndexOf(node);
			}
			else
			{
				return -1;
			}
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case FavoritesModel.COLUMN_IDENTIFIER:
					return _data.Identifier;
				// The description column shows the localized tracking mode, not data text; any
				// mode other than the three checked, such as Dummy or DNS, gives an empty cell.
				case FavoritesModel.COLUMN_DESCRIPTION:

					
					if (_data.AddDeviceMode == DeviceTrackingMode.IPAddressTcp)
					{
						return Strings.Mode_AddDevice_IP_TCP;
					}
					else if (_data.AddDeviceMode == DeviceTrackingMode.SystemAddress)
					{
						return Strings.Mode_AddDevice_NodeAddress;
					}
					else if (_data.AddDeviceMode == DeviceTrackingMode.Name)
					{
						return Strings.Mode_AddDevice_Name;
					}
					return string.Empty;
				default:
					return null;
			}
		}

		public bool HasChildren
		{
			get 
			{
				return _children.Count > 0;
			}
		}

		/// <summary>
		/// Only the identifier cell of a Dummy-mode favorite can be edited in place.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return _data.AddDeviceMode == DeviceTrackingMode.Dummy && nColumnIndex == FavoritesModel.COLUMN_IDENTIFIER;
		}

		/// <summary>
		/// Always null, because favorites sit directly under the model's sentinel; the dialog's
		/// move buttons rely on this to recognise root rows.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return null; }
		}

		/// <summary>
		/// Non-string values and unchanged identifiers return early, so these raise no change
		/// event.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			string sValue = value as string;
			if (sValue == null)
			{
				return;
			}
			switch (nColumnIndex)
			{
				case FavoritesModel.COLUMN_IDENTIFIER:
					if (_data.Identifier == sValue)
					{
						return;
					}
					_data.Identifier = sValue;
					if (FavoriteModified != null)
					{
						FavoriteModified(null, this);
					}
					break;
			}
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// no effect, handled directly in SimpleComFavoritesDialog
		}

		#endregion ITreeTableNode Members
	}
}
