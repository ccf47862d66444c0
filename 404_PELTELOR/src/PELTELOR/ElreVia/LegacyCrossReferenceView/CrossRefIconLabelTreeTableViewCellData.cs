using System;
using System.Drawing;

using PELTELOR.ElreVia.CrossReferenceView;

namespace PELTELOR.ElreVia.LegacyCrossReferenceView
{
	/// <summary>
	/// Cell data for a CrossRef cell that displays an icon along with a label.
	/// </summary>
	internal class CrossRefIconLabelTreeTableViewCellData : IComparable
	{
		#region Constructors

		/// <summary>
		/// Creates a new icon/label cell data.
		/// </summary>
		/// <param name="crNode">The node for the icon.</param>
		/// <param name="stLabel">The label.</param>
		public CrossRefIconLabelTreeTableViewCellData(CrossRefNode crNode, string stLabel)
		{
			_crNode = crNode;
			_stLabel = stLabel;
		}

		#endregion

		/// <summary>
		/// Gets the image to the displayed along with the label.
		/// </summary>
		public Image Image
		{
			get
			{
				// Activation is read from the node each time the cell is drawn, so toggling
				// Activated changes the icon without creating new cell data.
				if (_crNode.Activated)
				{
					return IMAGE_ACTIVATED;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the label to display along with the icon.
		/// </summary>
		public string Label
		{
			get
			{
				return _stLabel;
			}
		}

		#region IComparable Members

		/// <summary>
		/// Compares the attached labels of both objects considering culture-sensitive.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			// Labels are strings, so this is a culture-sensitive string comparison. obj must be of
			// this same type, otherwise the cast throws.
			object o1 = this._stLabel;
			object o2 = ((CrossRefIconLabelTreeTableViewCellData) obj)._stLabel;
			if (o1 is IComparable && o2 is IComparable)
				return ((IComparable) o1).CompareTo(o2);
			else
				return o1.ToString().CompareTo(o2.ToString());
		}

		#endregion

		#region Private member variables

		/// <summary>
		/// Loaded once when the type is first used, and shared by all cells.
		/// </summary>
		private static readonly Image IMAGE_ACTIVATED = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(CrossRefNode), "PELTELOR.ElreVia.CrossReferenceView.Resources.CurrentCrossRefSmall.ico").Handle);

		private CrossRefNode _crNode;
		private string _stLabel;

		#endregion
	}
}
