/*
 * Stores an area, offset and size given at construction and reports them through the address-info
 * interface, with Area widening the stored ushort to int.
 */
namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
	/// <summary>
	/// Implements the addresses accessible vis ELREVIA symbols. 
	/// </summary>
	internal partial class AbsoluteAddressInfo:Core.LanguageModel.IAbsoluteAddressInfo
	{
		public AbsoluteAddressInfo( ushort area, int offset, int size )
		{
			_area = area;	
			Offset = offset;
			Size = size;
		}

		private readonly ushort _area;

		public int Offset { get; }

		public int Size { get; }

		#region IAbsoluteAddressInfo Members

		public int Area
		{
			get { return _area; }
		}

		#endregion

		#region IAddressInfo Members

		public byte BitOffset
		{
			// Every instance reports 0xff here, since the constructor takes no bit offset.
			get { return (byte) 0xff; }
		}

		#endregion
	}
}
