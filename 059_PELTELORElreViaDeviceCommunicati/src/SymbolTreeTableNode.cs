/*
 * Wraps one rights object as a row in the symbol tree, showing its name with either the supplied
 * image or the default object image. The parent is fixed at construction, and only column 0 has a
 * value.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

using System;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	class SymbolTreeTableNode : AbstractObjectTreeTableNode
	{
		internal SymbolTreeTableNode(IDeviceRightsObject obj, ITreeTableNode parentNode, Image image)
			: base(image)
		{
			if (obj == null)
			{
				throw new ArgumentNullException("obj");
			}
			// Never null after construction, so the name lookup in GetValue needs no check.
			Object = obj;
			Parent = parentNode;
			_customImage = image;
		}
		internal SymbolTreeTableNode(IDeviceRightsObject obj, ITreeTableNode parentNode)
			: this(obj, parentNode, null)
		{
		}

		protected override Image Image
		{
			get
			{
				if (_customImage != null)
				{
					return _customImage;
				}
				return IMAGE_OBJECT;
			}
		}

		internal IDeviceRightsObject Object { get; }

		public override ITreeTableNode Parent { get; }

		public override object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				return new IconLabelTreeTableViewCellData(Image, Object.Name);
			}
			// The symbol tree defines only one column, so any other index throws.
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

	}
}
