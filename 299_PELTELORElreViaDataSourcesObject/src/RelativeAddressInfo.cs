/*
 * Describes an address relative to an enclosing one through a byte offset, a bit offset and a byte
 * size, all fixed at construction.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	public class RelativeAddressInfo : ICompoAddressInfo
	{
		private int		_iOffset;
		private byte	_byBitOffset;
		private int		_iSize;

		public RelativeAddressInfo()
		{
			;
		}

		public RelativeAddressInfo(int iOffset, byte byBitOffset, int iSize)
		{
			_iOffset = iOffset;
			_byBitOffset = byBitOffset;
			_iSize = iSize;
		}

		#region IRelativeAddressInfo Members

		/// <summary>
		/// the byte offset
		/// </summary>
		public int Offset
		{
			get { return _iOffset; }
		}

		/// <summary>
		/// the bit offset
		/// </summary>
		public int BitOffset
		{
			// The stored byte is widened to int for the interface.
			get { return _byBitOffset; }
		}

		/// <summary>
		/// the size in byte
		/// </summary>
		public int Size
		{
			get
			{
				return _iSize;
			}
		}
		#endregion

		#region ICompoAddressInfo Member

		/// <summary>
		/// No base address is kept, so reading Base always throws NotSupportedException; callers
		/// can rely only on the relative fields.
		/// </summary>
		public IAddressInfo Base
		{
			get
			{
				throw new NotSupportedException();
			}
		}
		#endregion

	}
}
