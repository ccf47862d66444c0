using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	internal class MetricsHelper
	{
		private Graphics	_gMeasure;
		private int			_iStandardHeight;
		private int			_iVariableOperandHeight;
		private int			_iOtherOperandHeight;
		private int			_iNetworkLabelWidth;
	
		public MetricsHelper(Graphics gMeasure, GfxCellAttributes attrs)
		{
			_gMeasure = gMeasure;
			// The six-digit sample fixes both the standard row height and the minimum label width:
			// a 40x13 sample gives height 16 and width 44.
			Size sizeWide = GetSize("000000", attrs);
			// This is intentional. We want to be able to move boxes down a little
			// extra to avoid overlap with requests for input variable names.
			_iStandardHeight = sizeWide.Height + 3;
			// The minimum width of the network label is determined by the width
			// of a sample text.
			_iNetworkLabelWidth = sizeWide.Width + 4;
		}
		
		public Size GetSize(string stText, GfxCellAttributes attrs)
		{
			NWLTextCell cell = new NWLTextCell();
			cell.Text = stText;
			cell.Attributes = attrs;
			// The result depends on the current Graphics object, so sizes change if Graphics is
			// replaced afterwards.
			Size sz = cell.GetPreferredSize(_gMeasure);
			return sz;
		}
		
		public Size GetSize(AbstractNWLTextCell textLabel)
		{
			Size sz = textLabel.GetPreferredSize(_gMeasure);
			return sz;
		}

		public int StandardHeight
		{
			get
			{
				return _iStandardHeight;
			}
		}

		public int NetworkLabelWidth
		{
			get
			{
				return _iNetworkLabelWidth;
			}
		}

		/// <summary>
		/// Not set by the constructor; it stays 0 until a caller assigns it.
		/// </summary>
		public int VariableOperandHeight
		{
			get
			{
				return _iVariableOperandHeight;
			}
			set
			{
				_iVariableOperandHeight = value;
			}
		}

		public int OtherOperandHeight
		{
			get
			{
				return _iOtherOperandHeight;
			}
			set
			{
				_iOtherOperandHeight = value;
			}
		}

		public Graphics Graphics
		{
			get
			{
				return _gMeasure;
			}
			set
			{
				_gMeasure = value;
			}
		}

		public static bool IsNumber(string value)
		{
            // char.IsDigit accepts any Unicode decimal digit, and an empty string returns true; a
            // null string throws.
            return value.All(char.IsDigit);
		}
	}
}
