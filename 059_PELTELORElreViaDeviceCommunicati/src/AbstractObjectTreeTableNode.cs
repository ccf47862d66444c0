/*
 * Base for the nodes of the objects tree. It keeps a child list that the tree-table interface
 * reads by index, a shared pair of default icons, and an optional per-node image passed to the
 * constructor. Subclasses decide the displayed image, the cell values and the parent. Children are
 * appended through AddChildNode or directly to the protected list. Every node is read-only unless
 * a subclass overrides IsEditable and SetValue.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceCommunicationEditor.Resources;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region Class AbstractObjectTreeTableNode
	internal abstract class AbstractObjectTreeTableNode : ITreeTableNode
	{
		#region Public Static Data
		/// <summary>
		/// Default icons are loaded once per type from the engine's resource manager and shared by
		/// every folder and object node that has no custom image.
		/// </summary>
		protected static readonly Image IMAGE_FOLDER = Bitmap.FromHicon(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.FolderSmall.ico").Handle);
		protected static readonly Image IMAGE_OBJECT = Bitmap.FromHicon(((IEngine)APEnvironment.Engine).ResourceManager.GetIcon(typeof(UserNode), "PELTELOR.ElreVia.DeviceCommunicationEditor.Resources.DeviceRightsObjectSmall.ico").Handle);
		#endregion

		#region Protected Methods

		/// <summary>
		/// Image given at construction; when it is null, subclasses fall back to one of the shared
		/// default icons.
		/// </summary>
		protected Image _customImage = null;

		protected abstract Image Image
		{
			get;
		}
		#endregion

		#region Private Data

		protected LList<ITreeTableNode> _childNodes = new LList<ITreeTableNode>();
		#endregion

		#region Constructor
		internal AbstractObjectTreeTableNode(Image image)
		{
			_customImage = image;
		}
		#endregion

		#region Public Methods
		#region ITreeTableNode Implementation
		public virtual int ChildCount
		{
			get
			{
				return _childNodes.Count;
			}
		}

		public virtual bool HasChildren
		{
			get
			{
				return _childNodes.Count > 0;
			}
		}

		public virtual ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}

		public virtual int GetIndex(ITreeTableNode node)
		{
			return _childNodes.IndexOf(node);
		}

		public abstract object GetValue(int nColumnIndex);

		public virtual bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Editing is refused by default, which matches IsEditable returning false for every
		/// column.
		/// </summary>
		public virtual void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public abstract ITreeTableNode Parent
		{
			get;
		}

		/// <summary>
		/// Swaps the two entries in place; this method does no bounds check of its own, so that is
		/// left to the list indexer.
		/// </summary>
		public virtual void SwapChildren(int nIndex1, int nIndex2)
		{

			ITreeTableNode temp = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = temp;
		}
		#endregion
		#endregion

		#region Internal Methods
		/// <summary>
		/// Rejects null so that every entry later handed out by GetChild is a real node.
		/// </summary>
		internal void AddChildNode(ITreeTableNode childNode)
		{
			if(childNode == null)
			{
				throw new ArgumentNullException("childNode");
			}
			_childNodes.Add(childNode);
		}
		#endregion
	}
	#endregion
}
