/*
 * Root-level grouping node that shows a fixed name in column 0, with a supplied image or the
 * folder icon. Other columns throw ArgumentOutOfRangeException, and Parent is always null.
 * Children are added through AddChildNode.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using System.Drawing;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
	class FolderTreeTableNode : AbstractObjectTreeTableNode
	{
		private readonly string _stName;
		
		/// <summary>
		/// This form passes a null image, so IMAGE_FOLDER is shown.
		/// </summary>
		internal FolderTreeTableNode( string stName)
            : this(stName, null)
		{

		}

        internal FolderTreeTableNode(string stName, Image image)
            : base(image)
        {
            if (stName == null)
                throw new ArgumentNullException("stName");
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
			if ( nColumnIndex == 0 )
                return new IconLabelTreeTableViewCellData(Image, _stName);
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public override ITreeTableNode Parent{get { return null;}}
		
	}
}
