/*
 * Holds the address data of a property for IPropertyAddressInfo: one area with separate get and
 * set offsets, plus the area and offset of the owning instance and a size. The six-argument
 * constructor fixes all values; the parameterless one leaves them at zero, and nothing in this
 * class changes them afterwards.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	public class PropertyAddressInfo : IPropertyAddressInfo
	{
		private int _iAreaProperty;
		private int _iOffsetGet;
		private int _iOffsetSet;
		private int _iAreaInstance;
		private int _iOffsetInstance;
		private int _iSize;


		public PropertyAddressInfo()
		{
		}

		public PropertyAddressInfo(
			int iAreaProperty, int iOffsetGet, int iOffsetSet
			,int iAreaInstance, int iOffsetInstance
			,int iSize)
		{
			_iAreaProperty = iAreaProperty;
			_iOffsetGet = iOffsetGet;
			_iOffsetSet = iOffsetSet;
			_iAreaInstance = iAreaInstance;
			_iOffsetInstance =iOffsetInstance;
			_iSize =iSize;
		}

		#region IPropertyAddressInfo

		public int AreaProperty
		{
			get { return _iAreaProperty; }
		}

		public int OffsetGet
		{
			get { return _iOffsetGet; }
		}

		public int OffsetSet
		{
			get { return _iOffsetSet; }
		}

		/// <summary>
		/// area of the instance
		/// </summary>
		public int AreaInstance
		{
			get { return _iAreaInstance; }
		}

		/// <summary>
		/// offset of the instance; in the area given by iAreaInstance
		/// </summary>
		public int OffsetInstance
		{
			get { return _iOffsetInstance; }
		}

		public int Size
		{
			get { return _iSize; }
		}
		#endregion
	}
}
