/*
 * Internal copy of the F-parameter record that FParameterCRC reads. The constructor fixes each
 * parameter's name, type code and bit field. InitData then pulls visibility, defaults and ranges
 * from an IFParameterRecordData. Optional parameters are copied only when the source implements
 * the richer interfaces and marks them as specified. The static helpers test BlockID's default to
 * tell whether WD_Time_2 and iPar_CRC belong in the record.
 */
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	[ConditionalActivateMessages("AP.Safety")]
	internal class FParameterRecordDataInternal
	{
		public ushort ParamDescCRC { get; set; }

		public AbstractEnumParameter<FCheckiParValue> CheckiPar { get; private set; }

		public AbstractEnumParameter<FSILValue> Sil { get; private set; }

		public AbstractEnumParameter<FCRCLengthValue> CrcLength { get; private set; }

		public RangeParameter<ushort> BlockID { get; private set; }

		public RangeParameter<ushort> SourceAdd { get; private set; }

		public RangeParameter<ushort> DestAdd { get; private set; }

		public RangeParameter<ushort> WdTime { get; private set; }

		public RangeParameter<ushort> ParCRC { get; private set; }

		public RangeParameter<ushort> ParVersion { get; private set; }

		public bool iParCRCSpecified { get; set; }

		public RangeParameter<uint> iParCRC { get; private set; }

		public bool CrcSeedSpecified { get; set; }

		public AbstractEnumParameter<FCrcSeedValue> CRCSeed { get; set; }

		public bool PassivationSpecified { get; set; }

		public AbstractEnumParameter<FPassivationValue> Passivation { get; set; }

		public bool WdTime2Specified { get; set; }

		public RangeParameter<ushort> WdTime2 { get; private set; }

		internal bool WdTime2Supported { get; set; }

		/// <summary>
		/// Type codes follow AbstractFParameter.BitLength: 0 is a field inside a byte, 2 a 16-bit
		/// word and 3 a 32-bit word. BlockID and ParVersion are given bit fields, which the
		/// BitField setter allows only for type 0.
		/// </summary>
		internal FParameterRecordDataInternal()
		{
			this.CheckiPar = new FCheckiPar();
			this.Sil = new FSil();
			this.CrcLength = new FCRCLength();
			this.CRCSeed = new FCRCSeed();
			this.Passivation = new FPassivation();
			this.BlockID = new RangeParameter<ushort>("F_Block_ID", 0);
			this.BlockID.BitField = new BitField(3, 5);
			this.SourceAdd = new RangeParameter<ushort>("F_Source_Add", 2);
			this.DestAdd = new RangeParameter<ushort>("F_Dest_Add", 2);
			this.WdTime = new RangeParameter<ushort>("F_WD_Time", 2);
			this.ParCRC = new RangeParameter<ushort>("F_Par_CRC", 2);
			this.ParVersion = new RangeParameter<ushort>("F_Par_Version", 0);
			this.ParVersion.BitField = new BitField(6, 7);
			this.iParCRC = new RangeParameter<uint>("F_iPar_CRC", 3);
			this.WdTime2 = new RangeParameter<ushort>("F_WD_Time_2", 2);
		}

		/// <summary>
		/// Call after construction. It overwrites values and ranges but keeps the names, types and
		/// bit fields set by the constructor.
		/// </summary>
		internal void InitData(IFParameterRecordData recordData)
		{
			this.ParamDescCRC = recordData.ParamDescCRC;
			this.CheckiPar.InitData(recordData.CheckiPar);
			this.Sil.InitData(recordData.Sil);
			this.CrcLength.InitData(recordData.CrcLength);
			bool initWdTime = false;
			IFParameterRecordData2 recordData2 = recordData as IFParameterRecordData2;
			if (recordData2 != null)
			{
				if (recordData2.CrcSeedSpecified)
				{
					this.CRCSeed.InitData(recordData2.CrcSeed);
					this.CrcSeedSpecified = recordData2.CrcSeedSpecified;
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
				if (recordData2.PassivationSpecified)
				{
					this.Passivation.InitData(recordData2.Passivation);
					this.PassivationSpecified = recordData2.PassivationSpecified;
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
				// WD_Time_2 is considered only when an IFParameterRecordData2 source has specified
				// both CRC seed and passivation.
				initWdTime = (recordData2.CrcSeedSpecified && recordData2.PassivationSpecified);
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			if (initWdTime)
			{
				IFParameterRecordData3 recordData3 = recordData as IFParameterRecordData3;
				if (recordData3 != null)
				{
					if (recordData3.WdTime2Specified)
					{
						this.WdTime2.InitData(recordData3.WdTime2);
						this.WdTime2Specified = recordData3.WdTime2Specified;
					}
					else
					{
						TestHelper.DoNothingButRespectCodingRules();
					}
				}
				// The test reads the source's BlockID, because this object's BlockID is copied
				// only further down. If BlockID asks for WD_Time_2 but the source supplied none,
				// InitWdTime2 fills in defaults. Nothing in this method clears WdTime2Supported
				// once it is set.
				if (!this.WdTime2Supported && WDTime2InBlockId(recordData))
				{
					this.WdTime2Supported = true;
					if (!this.WdTime2Specified)
					{
						this.InitWdTime2();
					}
				}
				else
				{
					TestHelper.DoNothingButRespectCodingRules();
				}
			}
			else
			{
				TestHelper.DoNothingButRespectCodingRules();
			}
			this.BlockID.InitData(recordData.BlockID);
			this.SourceAdd.InitData(recordData.SourceAdd);
			this.DestAdd.InitData(recordData.DestAdd);
			this.WdTime.InitData(recordData.WdTime);
			this.ParCRC.InitData(recordData.ParCRC);
			this.ParVersion.InitData(recordData.ParVersion);
			this.iParCRCSpecified = recordData.iParCRCSpecified;
			this.iParCRC.InitData(recordData.iParCRC);
		}

		/// <summary>
		/// WD_Time_2 becomes visible and changeable, with range 1 to 65535 and default 1000.
		/// WdTime2Specified stays false, so CreateFParameterDescCRC skips it while CreateCRC1 with
		/// checkV26 still hashes the 1000.
		/// </summary>
		private void InitWdTime2()
		{
			this.WdTime2.Min = 1;
			this.WdTime2.Max = 65535;
			this.WdTime2.DefaultValue = 1000;
			this.WdTime2.Visible = true;
			this.WdTime2.Changeable = true;
		}

		/// <summary>
		/// BlockID bit value 1 marks iPar_CRC and bit value 2 marks WD_Time_2; both also need
		/// BlockID to be visible. For example, default 3 enables both and default 2 only WD_Time_2.
		/// </summary>
		internal static bool IParCRCInBlockId(FParameterRecordDataInternal fparData)
		{
			return (fparData.BlockID.DefaultValue & 1) == 1 && fparData.BlockID.Visible;
		}

		/// <summary>
		/// Same test on the interface form, used by InitData before the internal BlockID has been
		/// filled.
		/// </summary>
		internal static bool WDTime2InBlockId(IFParameterRecordData fparData)
		{
			return (fparData.BlockID.DefaultValue & 2) == 2 && fparData.BlockID.Visible;
		}

		internal static bool WDTime2InBlockId(FParameterRecordDataInternal fparData)
		{
			return (fparData.BlockID.DefaultValue & 2) == 2 && fparData.BlockID.Visible;
		}
	}
}
