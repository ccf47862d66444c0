namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	/// <summary>
	/// IDs used in HandledException exceptions thrown by the GSDMLConverter component class.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	public enum ErrorID : uint
	{
		/// <summary>
		/// Undifferent error
		/// </summary>
		Undefined = 0,
		/// <summary>
		/// An invalid parameter was used.
		/// </summary>
		InvalidParameter = 1,
		/// <summary>
		/// An invalid value was assigned to an object's property.
		/// </summary>
		InvalidProperty = 2,
		/// <summary>
		/// A file cannot be created.
		/// </summary>
		FileCreateError = 11,
		/// <summary>
		/// A file cannot be deleted.
		/// </summary>
		FileDeleteError = 12,
		/// <summary>
		/// An error occured while serializing a XML file.
		/// </summary>
		XMLError = 13,
		/// <summary>
		/// Invalid F_Parameter_Descriptor_CRC
		/// </summary>
		FParameterDescCRCError = 21,
		/// <summary>
		/// Invalid IO_StructureDescriptor_CRC
		/// </summary>
		FIOStructureDescCRCError = 22,
        /// <summary>
        /// Invalid IO_StructureDescriptor_Version
        /// </summary>
        FIOStructureDescVersionError = 23,
		/// <summary>
		/// Invalid CRC of the fail-safe ParameterList
		/// </summary>
		FParameterCRCError = 24,
		/// <summary>
		/// Invalid IO_StructureDescriptor_CRC value range
		/// </summary>
		FIOStructureDescCRCValueRange = 25,
		/// <summary>
		/// Non-supported invalid channel for data version specified
		/// </summary>
		GSDDataVersionInvalidChannelError = 26,
		/// <summary>
		/// Invalid iParCRC in F-Parameter element
		/// </summary>
		FBlockIdIParCRCError = 27,
		/// <summary>
		/// Invalid WdTime2 in F-Parameter element
		/// </summary>
		FBlockIdWdTime2Error = 28,
		/// <summary>
		/// An internal programming error occured.
		/// </summary>
		InternalError = 255
	}
}
