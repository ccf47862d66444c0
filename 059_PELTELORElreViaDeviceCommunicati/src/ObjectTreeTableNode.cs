/*
 * A node that wraps one device-rights object. When it is built, it recursively creates a child
 * node for each of that object's child objects, so building a top-level node builds its whole
 * subtree at once. It keeps its parent and exposes the wrapped object so the rights model can read
 * and write permissions on it. Column 0 shows the object's name with its image.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	#region Class ObjectTreeTableNode
	internal class ObjectTreeTableNode:AbstractObjectTreeTableNode
	{
		#region Private Methods
		private IDeviceRightsObject _object;
		private ITreeTableNode _parentNode;
		#endregion

		#region Constructor
		internal ObjectTreeTableNode(IDeviceRightsObject obj, ITreeTableNode parentNode, Image image) : base(image)
		{
			if(obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			// A parent is required because Parent hands it back to the tree unchanged.
			if(parentNode == null)
			{
				throw new ArgumentNullException("parentNode");
			}

			_object = obj;
			_parentNode = parentNode;
			_customImage = image; 

			// Children are built with the two-argument constructor, so only the node built
			// directly gets the custom image; descendants show the default object icon.
			foreach(IDeviceRightsObject childObj in _object.ChildObjects)
			{
				ITreeTableNode node = new ObjectTreeTableNode(childObj, this);
				_childNodes.Add(node);
			}
		}

		internal ObjectTreeTableNode(IDeviceRightsObject obj, ITreeTableNode parentNode) : this(obj, parentNode, null)
		{
		}
		#endregion

		#region Protected Methods
		protected override Image Image
		{
			get
			{
				if (null != _customImage)
					return _customImage;
				return IMAGE_OBJECT;
			}
		}
		#endregion

		#region Internal Methods
		internal IDeviceRightsObject Object
		{
			get
			{
				return _object;
			}
		}
		#endregion

		#region Public Methods
		#region ITreeTableNode Implementation
		public override object GetValue(int nColumnIndex)
		{
			if(nColumnIndex == 0)
			{
				return new IconLabelTreeTableViewCellData(Image, _object.Name);
			}
			// Any column other than 0 throws, as this node only offers a name cell.
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public override ITreeTableNode Parent
		{
			get
			{
				return _parentNode;
			}
		}
		#endregion

		#endregion
	}
	#endregion
}
