using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using _ITreeTableNode = PELTELOR.ElreVia.Controls.Controls.ITreeTableNode;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>Child node for online favorite</summary>
	class FavoriteChildNode : _ITreeTableNode
	{
		#region	Factory
		/// <summary>Initializes a new instance of the <see cref="FavoriteChildNode"/> class.</summary>
		/// <param name="parent">Parent-node the child will belong to</param>
		/// <param name="stKey">Key of this child node</param>
		/// <param name="stValue">Value of this child node</param>
		/// <exception cref="System.ArgumentException"><paramref name="parent"/> is null</exception>
		internal FavoriteChildNode(_ITreeTableNode parent, string stKey, string stValue)
		{
			// The parent is the only link to the favorite data that decides editability, so a null
			// parent is rejected up front.
			this._parent = parent ?? throw new ArgumentException("Cannot add node as parent is null!", "parent");
			this._stKey = stKey;
			this._stValue = stValue;
		}
		#endregion
		#region ITreeTableNode
		/// <summary>
		/// The ID is a fresh Guid per instance, so it differs between sessions even for the same
		/// favorite.
		/// </summary>
		public Guid UniqueID => this._uniqueID;

		/// <summary>Gets the key of this child node</summary>
		internal string Key => this._stKey;

		/// <summary>Gets the value of this child node</summary>
		internal string Value => this._stValue;

		/// <summary>Gets 0 as it is a child node</summary>
		public int ChildCount => 0;

		/// <summary>Gets null as it is a child node</summary>
		public _ITreeTableNode GetChild(int nIndex)
		{
			//A child has no children
			return null;
		}

		/// <summary>Returns -1</summary>
		public int GetIndex(_ITreeTableNode node)
		{
			//A child has no children
			return -1;
		}

		/// <summary>Returns key or value of this child node or null</summary>
		/// <param name="nColumnIndex">0 - key, 1 - value, all others - null</param>
		public object GetValue(int nColumnIndex)
		{
			// Column 0 is the fixed key and column 1 the editable value; every other column shows
			// nothing.
			switch (nColumnIndex)
			{
				case 0:
					return this._stKey;
				case 1:
					return this._stValue;
				default:
					return null;
			}
		}

		/// <summary>Gets always false as this is a child node</summary>
		public bool HasChildren => false;

		/// <summary>Returns 'true' for the value and only if the according parent node represents a TargetData entry</summary>
		/// <remarks>Only value is editable as everything else is fixed.</remarks>
		public bool IsEditable(int nColumnIndex)
		{
			bool blTargetData = false;
			bool blDriverAllowsEdit = true;
			FavoriteNode pFavoriteNode = this._parent as FavoriteNode;
			if(pFavoriteNode != null)
			{
				//only if favorite node entering engine/target specific data the value shall be editable
				if(pFavoriteNode.Data.AddDeviceMode == DeviceTrackingMode.Gateway)
				{
					blTargetData = true;
					// An unknown gateway yields null here, so the driver check is skipped and the
					// value stays editable.
					IGateway pGateway = APEnvironment.OnlineMgr.GetGateway(pFavoriteNode.Data.Gateway);
					if (pGateway?.DriverGuid == DeviceCommunicationHelper.SHM_DRIVER_GUID)
					{ 
						blDriverAllowsEdit = false;
					}
				}
			}

			// Editable only when the parent is a FavoriteNode whose favorite was added by the
			// engine and whose gateway is not on the shared-memory driver; any other parent type
			// keeps the row read-only.
			return blTargetData && blDriverAllowsEdit && nColumnIndex == 1;
		}

		/// <summary>Gets the parent node of this child node</summary>
		public _ITreeTableNode Parent => this._parent;

		/// <summary>Sets the value to the node</summary>
		public void SetValue(int nColumnIndex, object value)
		{
			//can be null according to interface!
			string stValue = value as string;
			// A non-string or null value is ignored, so the stored value is never null through
			// this path.
			if(stValue == null)
			{
				return;
			}

			//just value is changable
			if(nColumnIndex != 1)
			{
				return;
			}

			//don't check for readonly as the node owner will prevent modifying this node if readonly

			if(this._stValue == stValue)
			{
				return;
			}

			this._stValue = stValue;

			// Raised after the new value is stored, so handlers read the updated Value; without
			// subscribers nothing is notified.
			this.ChildModified?.Invoke(this);
		}

		/// <summary>Swaps two children that belong to same parent</summary>
		/// <remarks>Empty method as 'child' is a child.</remarks>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			//just for interface; no real function
		}
		#endregion
		#region Fields
		/// <summary>Owner; argument in constructor; shall not be null</summary>
		private readonly _ITreeTableNode _parent;
		/// <summary>The child owner's unique ID</summary>
		private readonly Guid _uniqueID = System.Guid.NewGuid();
		/// <summary>Key for child entry; should be fixed; argument in constructor</summary>
		private readonly string _stKey;
		/// <summary>Value for child entry after construction</summary>
		private string _stValue;
		#endregion
		/// <summary>
		/// Set by the owner to persist or propagate edits made through SetValue.
		/// </summary>
		internal Action<FavoriteChildNode> ChildModified;
	}//class FavoriteChildNode
}//namespace
