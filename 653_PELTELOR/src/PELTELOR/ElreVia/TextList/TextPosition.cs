using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// A text together with its row and column position
	/// </summary>
	public class TextPosition
	{
		private long _lPositionId;
		private string _stText = string.Empty;
		
		public TextPosition()
		{
			
		}
		
		public TextPosition(long lPositionId)
		{
			_lPositionId = lPositionId;
		}

		/// <summary>
		/// The searched text
		/// </summary>
		public string Text
		{
			get { return _stText; }
			set { _stText = value; }
		}
		/// <summary>
		/// Position Id consists of row and column position.
		/// Higher 16 Bit are Row and lower 16 Bit Column
		/// </summary>
		public long PositionId
		{
			get { return _lPositionId; }
			set { _lPositionId = value; }
		}
		
		/// <summary>
		/// Row Mask to get Row of Position
		/// </summary>
		public static long ROWMASK = 0xFFFF0000;
		/// <summary>
		/// Column Mask to get Column of Position
		/// </summary>
		public static long COLUMNMASK = 0x0000FFFF;

		public int Row
		{
			// Row is bits 16 to 31, e.g. PositionId 0x00030005 gives Row 3 and Column 5. The cast
			// to int happens before the shift, so a row of 0x8000 or more reads as negative.
			get { return (int)(_lPositionId & ROWMASK) >> 16; }
			// Only the low 16 bits of the value are kept, so a row of 0x10002 is stored as 2.
			set { _lPositionId = ((_lPositionId & ~ROWMASK)|((value & (ROWMASK >>16)) << 16)); }
		}
		public int Column
		{
			get { return (int)(_lPositionId & COLUMNMASK); }
			// Column values above 0xFFFF are truncated to their low 16 bits.
			set { _lPositionId = ((_lPositionId & ~COLUMNMASK)|(value & COLUMNMASK)); }
		}

	}

}
