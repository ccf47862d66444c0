namespace PELTELOR.ElreVia.PropertyView.Controls {
	using System;
	using System.Drawing;

	/// <summary>
	/// A class used to contain the icon and label information of a cell used by
	/// <see cref="IconLabelTreeTableViewRenderer"/> to render.
	/// </summary>
	public class IconLabelTreeTableViewCellData : IComparable
	{
		public IconLabelTreeTableViewCellData(Image image, object label)
		{
			_image = image;
			_label = label;
		}
		
		#region Public Properties (2x)
		public Image Image {
			get {
				return _image;
			}
		}
		
		public object Label {
			get {
				return _label;
			}
		}
		#endregion // Public Properties (2x)
		
		#region IComparable Members (1x)

		/// <summary>
		/// Compare two object to find out the rank.
		/// </summary>
		/// <param name="obj">the object to be ranked.</param>
		/// <returns>a int number; if obj before the item returns -1;if the same, it
		/// returns 0; if after, it return 1.</returns>
		public int CompareTo(object obj)
		{
			object labelObj = this._label;
			// Casting requires obj to be the same cell type. Any other type throws
			// InvalidCastException.
			object objLabel = ((IconLabelTreeTableViewCellData) obj)._label;
			// Comparable labels compare directly, and their CompareTo may throw for mixed label
			// types. Otherwise the ToString texts are compared, which throws if either label is
			// null.
			if (labelObj is IComparable && objLabel is IComparable) {
				return ((IComparable)labelObj).CompareTo(objLabel);
			}
			return labelObj.ToString().CompareTo(objLabel.ToString());
		}
		#endregion // IComparable Members (1x)

		#region Data Fields (2x)
		private readonly Image _image;
		private readonly object _label;
		#endregion // Data Fields (2x)
	} // public class IconLabelTreeTableViewCellData : IComparable
} // namespace PELTELOR.ElreVia.PropertyView.Controls
