namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Implicit information of the target system about the location how to access a variable.
	/// </summary>
	internal partial class ImplicitAddressInfo : Core.LanguageModel.IAbsoluteAddressInfo
	{
		internal ImplicitAddressInfo( int nArea, int nOffset, byte byBitOffset, int nSize )
		{
			// These -1 values are overwritten at once below, so the fields always hold the
			// constructor arguments.
			_nArea = -1;
			_nOffset = -1;
			_nSize = -1;

			_nArea = nArea;
			_nOffset = nOffset;
			// Unlike AbsoluteAddressInfo, the bit offset comes from the caller, so bit-level
			// addresses can be expressed.
			_byBitOffset = byBitOffset;
			_nSize = nSize;
		}

		#region IAbsoluteAddressInfo Members

		public int Area
		{
			get { return _nArea; }
		}

		public int Offset
		{
			get { return _nOffset; }
		}

		public byte BitOffset
		{
			get { return _byBitOffset; }
		}

		public int Size
		{
			get { return _nSize; }
		}

		#endregion

		private int _nArea;
		private int _nOffset;
		private byte _byBitOffset;
		private int _nSize;
	}
}
