namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	/// Data tags nest inside a ComplexTag request; a setting is addressed by component plus key, so
	/// both must be sent.
	/// </summary>
	abstract class DataTag
		{
		/// <summary>Identifier of a given setting as data item 
		/// </summary>
		public const ushort TAG_COMPONENT  = (ushort) 0x0010;

		/// <summary>Identifier of a given setting as key string 
		/// </summary>
		public const ushort TAG_KEY        = (ushort) 0x0011;

		/// <summary>Value of a given setting as key integer 
		/// </summary>
		public const ushort TAG_INT_VALUE  = (ushort) 0x0012;

		/// <summary>Value of a given setting as string 
		/// </summary>
		public const ushort TAG_STRING_VALUE  = (ushort) 0x0013;
		}
}
