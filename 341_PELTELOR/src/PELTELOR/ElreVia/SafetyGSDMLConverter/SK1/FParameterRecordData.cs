/*
 * Holds the F-parameters behind the three record-data interfaces: each parameter is a new default
 * object, and the optional ones have Specified flags. Unlike FParameterRecordDataInternal, the
 * range parameters here carry no names, type codes or bit fields, and SupportedParameters starts
 * as an empty list.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	[ConditionalActivateMessages("AP.Safety")]
	internal class FParameterRecordData : IFParameterRecordData3, IFParameterRecordData2, IFParameterRecordData
	{
		public ushort ParamDescCRC { get; set; }

		public IEnumParameter<FCheckiParValue> CheckiPar { get; private set; }

		public IEnumParameter<FSILValue> Sil { get; private set; }

		public IEnumParameter<FCRCLengthValue> CrcLength { get; private set; }

		public IRangeParameter<ushort> BlockID { get; private set; }

		public IRangeParameter<ushort> SourceAdd { get; private set; }

		public IRangeParameter<ushort> DestAdd { get; private set; }

		public IRangeParameter<ushort> WdTime { get; private set; }

		public IRangeParameter<ushort> ParCRC { get; private set; }

		public IRangeParameter<ushort> ParVersion { get; private set; }

		public bool iParCRCSpecified { get; set; }

		public IRangeParameter<uint> iParCRC { get; private set; }

		/// <summary>
		/// FParameterRecordDataInternal.InitData copies passivation and CRC seed only when these
		/// flags are true. Unless both are set, it does not copy WD_Time_2 either.
		/// </summary>
		public bool PassivationSpecified { get; set; }

		public IEnumParameter<FPassivationValue> Passivation { get; set; }

		public bool CrcSeedSpecified { get; set; }

		public IEnumParameter<FCrcSeedValue> CrcSeed { get; set; }

		public IList<string> SupportedParameters { get; set; }

		public bool WdTime2Specified { get; set; }

		public IRangeParameter<ushort> WdTime2 { get; private set; }

		public bool CalcV26FParCRC { get; set; }

		/// <summary>
		/// Every parameter property gets a default object, so callers can set values through the
		/// interfaces without creating them first. Passivation and CrcSeed also have public
		/// setters, so they can be replaced whole.
		/// </summary>
		internal FParameterRecordData()
		{
			this.SupportedParameters = new System.Collections.Generic.List<string>();
			this.CheckiPar = new FCheckiPar();
			this.Sil = new FSil();
			this.CrcSeed = new FCRCSeed();
			this.Passivation = new FPassivation();
			this.CrcLength = new FCRCLength();
			this.BlockID = new RangeParameter<ushort>();
			this.SourceAdd = new RangeParameter<ushort>();
			this.DestAdd = new RangeParameter<ushort>();
			this.WdTime = new RangeParameter<ushort>();
			this.ParCRC = new RangeParameter<ushort>();
			this.ParVersion = new RangeParameter<ushort>();
			this.iParCRC = new RangeParameter<uint>();
			this.WdTime2 = new RangeParameter<ushort>();
		}
	}
}
