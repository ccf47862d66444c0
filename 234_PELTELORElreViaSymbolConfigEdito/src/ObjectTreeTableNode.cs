/*
 * Tree node that wraps an IDeviceRightsObject. The constructor builds the whole subtree at once by
 * creating a node for every child object, and each child node points back to this one as its
 * parent. Column 0 shows the object's name with the supplied image or the default object icon.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.GUI.Services;
using System.Drawing;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	class ObjectTreeTableNode : AbstractObjectTreeTableNode
	{
		private readonly IDeviceRightsObject _object;
		private readonly ITreeTableNode _parentNode;

        internal ObjectTreeTableNode(IDeviceRightsObject obj, ITreeTableNode parentNode, Image image)
			: base(image)
		{
			if ( obj == null )
				throw new ArgumentNullException("obj");
			if ( parentNode == null )
				throw new ArgumentNullException("parentNode");
			_object = obj;
			_parentNode = parentNode;
            _customImage = image;

			// Children are built with the two-argument constructor, so they get no custom image
			// and fall back to IMAGE_OBJECT even when this node has one.
			foreach ( IDeviceRightsObject child in _object.ChildObjects )
			{
				ITreeTableNode node =  new ObjectTreeTableNode(child, this);
				_childNodes.Add(node);
			}
		}

        internal ObjectTreeTableNode(IDeviceRightsObject obj, ITreeTableNode parentNode)
            : this(obj, parentNode, null)
        {

        }

        protected override Image Image
        {
            get
            {
                if (_customImage != null)
                    return _customImage;
                return IMAGE_OBJECT;
            }
        }

		internal IDeviceRightsObject Object{get { return _object; }}

		public override object GetValue(int nColumnIndex)
		{
			if ( nColumnIndex == 0 )
				return new IconLabelTreeTableViewCellData(Image, _object.Name);
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public override ITreeTableNode Parent { get { return _parentNode; } }
	}
}
