/*
 * Holds the element names of one fail-safe ParameterList as string constants, plus byte type codes
 * for those elements. Both classes are internal and hold only constants.
 */
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;
using Res = PELTELOR.ElreVia.SafetyGSDMLConverter.SK1.FParName;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    using System;

    #region Constant definitions
	/// <summary>
	/// Constant names of one fail-safe ParameterList element (slave to PLC) 
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal static class FParName
	{
		/// <summary>
		/// Each value is the same text as its constant's name.
		/// </summary>
		public const string F_Check_iPar              = "F_Check_iPar";
		public const string F_SIL                     = "F_SIL";
		public const string F_CRC_Length              = "F_CRC_Length";
		public const string F_CRC_Seed                = "F_CRC_Seed";
		public const string F_Passivation             = "F_Passivation";
		public const string F_Block_ID                = "F_Block_ID";
		public const string F_Source_Add              = "F_Source_Add";
		public const string F_Dest_Add                = "F_Dest_Add";
		public const string F_WD_Time                 = "F_WD_Time";
		public const string F_WD_Time_2               = "F_WD_Time_2";
		public const string F_Par_CRC                 = "F_Par_CRC";
		public const string F_Par_Version             = "F_Par_Version";
		public const string F_iPar_CRC                = "F_iPar_CRC";
    }

	/// <summary>
	/// Type constants of one fail-safe ParameterList element (slave to PLC) 
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal static class FParType
	{
		/// <summary>
		/// Bit and BitArea are both 0. SDDBuilder casts BitArea to uint as byte offset 0 of the
		/// F_Parameter blob, and adds 1 for the second bit-area byte.
		/// </summary>
		public const byte Bit    = (byte)0;
		public const byte BitArea = (byte)0;
		/// <summary>
		/// SDDBuilder passes Unsigned16 (2) as the byte offset of F_Source_Add, which equals its
		/// F_SOURCE_ADD_OFFSET.
		/// </summary>
		public const byte Unsigned16 = (byte)2;
		public const byte Unsigned32 = (byte)3;
    }
    #endregion Constant definitions
}
