using System;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.GUI.Services;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	/// <summary>
	/// Base for the device-rights object tree. Children are kept in a list, there is a single label
	/// column, and nodes are read-only by default.
	/// </summary>
	abstract class AbstractObjectTreeTableNode : ITreeTableNode
	{
		/// <summary>
		/// Icons are loaded once per type and converted to bitmaps for use as cell images.
		/// </summary>
		protected static readonly Image IMAGE_FOLDER = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(SymbolConfigEditor), "PELTELOR.ElreVia.SymbolConfigEditor.Resources.FolderSmall.ico").Handle);
		protected static readonly Image IMAGE_OBJECT = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(SymbolConfigEditor), "PELTELOR.ElreVia.SymbolConfigEditor.Resources.DeviceRightsObjectSmall.ico").Handle);
		protected Image _customImage;
		/// <summary>
		/// Subclasses return _customImage when it is set, otherwise their default icon.
		/// </summary>
		protected abstract Image Image { get; }

		public abstract ITreeTableNode Parent { get; }

		/// Gets the number of child nodes this node has. Is allowed to return zero
		/// even if HasChildren returns true, in which case the node is displayed as a leaf node
		/// anyway.
		public virtual int ChildCount
		{
			get { return _childNodes.Count; }
		}
		/// Tells whether this node has any children. If this returns false, the view will
		/// display the node differently.
		public virtual bool HasChildren { get { return _childNodes.Count > 0; } }
		/// Gets a child node by index
		public virtual ITreeTableNode GetChild(int nIndex) { return _childNodes[nIndex]; }
		public abstract object GetValue(int nColumnIndex);
		protected LList<ITreeTableNode> _childNodes = new LList<ITreeTableNode>();
		public virtual int GetIndex(ITreeTableNode node) { return _childNodes.IndexOf(node); }

		protected AbstractObjectTreeTableNode(Image image)
		{
			_customImage = image;
		}
		/// <summary>
		/// SetValue throws unless a subclass overrides it, matching IsEditable returning false.
		/// </summary>
		public virtual bool IsEditable(int nColumnIndex) { return false; }
		public virtual void SetValue(int nColumnIndex, object value) { throw new InvalidOperationException("This node is read-only."); }

		public virtual void SwapChildren(int nIndex1, int nIndex2)
		{
			ITreeTableNode temp = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = temp;
		}
		/// <summary>
		/// Rejects null, so children added through this method are never null.
		/// </summary>
		internal void AddChildNode(ITreeTableNode childNode)
		{
			if ( childNode == null )
				throw new ArgumentNullException("childNode");
			_childNodes.Add(childNode);
		}
	}
}
