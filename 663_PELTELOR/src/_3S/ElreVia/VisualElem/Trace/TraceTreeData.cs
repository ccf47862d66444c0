/*
 * Holds one trace tree cell's text, color and visibility. Only the color constructor turns
 * ShowColor on; the text-only one leaves ShowColor off, color black and Visible true. Visible is
 * the only value that can change after construction.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace
{
	using System.Drawing;

	public class TraceTreeData
	{
		private bool _bColor;
		private Color _color=Color.Black;

		private string _stText=string.Empty;
		private bool _bVisible=true;

		public TraceTreeData(Color color, string stText, bool bVisible)
		{
			_bColor=true;
			_color=color;
			_stText=stText;
			_bVisible=bVisible;
		}

		public TraceTreeData(string stText)
		{
			_stText=stText;
		}

		public bool ShowColor
		{
			get
			{
				return _bColor;
			}
		}

		public Color GetColor()
		{
			return _color;
		}

		public string Text
		{
			get
			{
				return _stText;
			}
		}

		public bool Visible
		{
			get
			{
				return _bVisible;
			}

			set
			{
				_bVisible=value;
			}
		}
	} // End of class
}
