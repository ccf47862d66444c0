/*
 * A named top-level grouping node with no parent. In column 0 only, it shows its name beside the
 * custom image given at construction, or beside the shared folder icon when that image is null.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.DeviceCommunicationEditor.Resources;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	internal class FolderTreeTableNode:AbstractObjectTreeTableNode
	{
		string _stName;

		internal FolderTreeTableNode(string stName)
			: this(stName, null)
		{
		}

		/// <summary>
		/// Constructor for FolderTreeTableNode 
		/// </summary>
		/// <param name="stName">Name of the node.</param>
		/// <param name="image">The custom folder image. May be null (default image is used).</param>
		internal FolderTreeTableNode(string stName, Image image)
			: base(image)
		{
			// The name is required because it is the only text the node shows.
			if (stName == null)
			{
				throw new ArgumentNullException("stName");
			}
			_stName = stName;
		}

		protected override Image Image
		{
			get
			{
				if (_customImage != null)
					return _customImage;
				return IMAGE_FOLDER;
			}
		}

		public override object GetValue(int nColumnIndex)
		{
			if(nColumnIndex == 0)
			{
				return new IconLabelTreeTableViewCellData(Image, _stName);
			}
			// Only column 0 is supported, so any other index throws instead of returning an empty
			// value.
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public override ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}
	}
}
