/*
 * Holds an absolute address made of an area, a byte offset, a bit offset and a byte size, exposed
 * through IAbsoluteAddressInfo. The offset can only change through the internal AddOffset, while
 * the bit offset and size also have public setters.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	public class AbsoluteAddressInfo : IAbsoluteAddressInfo
	{
		private int _iArea;
		private int _iOffset;
		private byte _byBitOffset;
		private int _iSize;

		public AbsoluteAddressInfo()
		{
			;
		}

		public AbsoluteAddressInfo(int iArea, int iOffset, byte byBitOffset, int iSize)
		{
			_iArea = iArea;
			_iOffset = iOffset;
			_byBitOffset = byBitOffset;
			_iSize = iSize;
		}

		#region IAbsoluteAddressInfo members

		public int Area
		{
			get { return _iArea; }
		}

		/// <summary>
		/// the offset in bytes
		/// </summary>
		public int Offset
		{
			get { return _iOffset; }
		}

		/// <summary>
		/// Shifts the stored offset by a relative amount. For example, offset 10 plus 4 gives 14,
		/// and a negative argument moves it back.
		/// </summary>
		internal void AddOffset(int iOffset)
		{
			_iOffset += iOffset;
		}

		public byte BitOffset
		{
			get
			{
				return _byBitOffset;
			}
			set
			{
				_byBitOffset = value;
			}
		}

		/// <summary>
		/// the size in bytes
		/// </summary>
		public int Size
		{
			get
			{
				return _iSize;
			}
			set
			{
				_iSize = value;
			}
		}

		/// <summary>
		/// Unlike the public Size setter, this ignores negative sizes and keeps the previous value;
		/// zero is accepted.
		/// </summary>
		internal void SetSize(int iSize)
		{
			if (iSize >= 0)
			{
				_iSize = iSize;
			}
		}
		#endregion
	}
}
