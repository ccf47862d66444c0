// ReSharper disable InconsistentNaming
namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Motor
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// This structure is used for calculations purpose
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct CalculationStructureI900
    {
        /// <summary>
        /// Because of LayoutKind.Sequential, the fields keep this declaration order in memory.
        /// Under the default packing, each field starts on a multiple of its own size. This byte is
        /// at offset 0, so the short after it gets one padding byte and starts at 2. Every later
        /// offset depends on all the fields above it, so inserting, removing, reordering or
        /// retyping any field moves everything below. A default instance has every field zero.
        /// </summary>
        internal byte u8DriveModeSelection;
        internal short s16CurrentUfTestmode;
        internal short s16FrequencyUfTestmode;
        internal short s16AngleUfTestmode;
        internal short s16AmplFrequency;
        /// <summary>
        /// As a worked example, the four shorts above fill offsets 2 to 9. This int cannot start at
        /// 10, so it is pushed to 12, which leaves two padding bytes. The short after it lands at
        /// 16, and the next int again needs padding to reach 20.
        /// </summary>
        internal int s32CurrentHandMode;
        internal short s16FrequencyHandMode;
        internal int s32RampTimeCurrHandMode;
        internal int s32RampTimeFreqHandMode;
        internal int s32MaxTimeHandMode;
        internal uint u32CurrCtrlGainHandMode;
        internal uint u32CurrCtrlResetTimeHandMode;
        /// <summary>
        /// This byte lands at offset 40, after the run of 4-byte fields. The int below therefore
        /// skips three padding bytes and starts at 44. The same byte-then-wider pattern recurs
        /// throughout the struct, and each case adds hidden bytes to the total size.
        /// </summary>
        internal byte u8AuswahlRegelung;
        internal int s32Imax;
        internal uint u32VpStromregler;
        internal uint u32TnStromregler;
        internal uint u32Hauptinduktivitaet;
        internal uint u32Rotorwiderstand;
        internal uint u32Eisenwiderstand;
        /// <summary>
        /// These two bytes sit together at offsets 68 and 69, so they share one two-byte gap before
        /// the uint at 72. Adjacent fields of equal size never need padding between them.
        /// </summary>
        internal byte u8KompRotorverluste;
        internal byte u8RrTracking;
        internal uint u32Staenderwiderstand;
        internal uint u32Streuinduktivitaet;
        internal ushort u16Motornennfrequenz;
        internal ushort u16Motornenndrehzahl;
        /// <summary>
        /// This byte at offset 84 is followed by a ushort, which moves to 86 after one padding
        /// byte.
        /// </summary>
        internal byte u8ZpMotor;
        internal ushort u16Motornennleistung;
        internal ushort u16Motornennspannung;
        internal ushort u16MotornennCosphi;
        internal ushort u16Isolationsklasse;
        internal ushort u16Magnetisierungsstrom;
        internal short s16PollageRes;
        internal short s16PollageEnc;
        internal uint u32EmkKonstante;
        internal short s16TempKoeffMagnete;
        internal uint u32Ld;
        internal uint u32Lq;
        internal ushort u16MotorMaximalstrom;
        internal ushort u16DrzFilterzeitkonst;
        internal ushort u16DCBrakeCurrentStd;
        /// <summary>
        /// This byte at offset 122 pushes the next ushort to 124.
        /// </summary>
        internal byte u8VF_Characteristic;
        internal ushort u16Bezugsfrequenz;
        internal ushort u16Bezugsspannung;
        internal uint u32IminCurrent;
        internal uint u32IminDynCurrent;
        internal uint u32IminCtrlVp;
        internal uint u32IminCtrlTn;
        internal ushort u16minVoltage;
        internal byte u8LoadSel;
        /// <summary>
        /// After the ushort at 144 and the byte at 146, this uint is aligned to 148.
        /// </summary>
        internal uint u32LoadAdj;
        internal uint u32ImaxCtrlVp;
        internal uint u32ImaxCtrlTn;
        internal short s16SlipCompensationV;
        internal ushort u16SlipCompensationT;
        internal short s16OscillationDampingV;
        internal ushort u16OscillationDampingT;
        internal ushort u16OscillationDampingLimit;
        internal byte u8OscillationDampingFrequ;
        internal short s16OverridePointFieldWeak;
        internal short s16VfcEcoUmax;
        internal ushort u16SlipCompVpEncoder;
        internal ushort u16SlipCompTnEncoder;
        internal ushort u16SlipCompTnFreqLim;
        /// <summary>
        /// The three ushorts at 176, 178 and 180 end at 182, so this uint is placed at 184. Offsets
        /// past this point follow the same rule and are easier to confirm with Marshal.OffsetOf
        /// than to count by hand.
        /// </summary>
        internal uint u32SlvcVp;
        internal uint u32SlvcTn;
        internal uint u32SlvcFeedforwardQ;
        internal uint u32SlvcFeedforwardD;
        internal ushort u16Fieldweak;
        internal ushort u16TF_DCmeasure;
        internal ushort u16TF_MVmeasure;
        internal uint u32VPFieldweak;
        internal uint u32TNFieldweak;
        internal uint u32VPField;
        internal ushort u16TNField;
        internal byte u8MotPhaseResp;
        internal byte u8MotPhaseFailMinCur;
        internal byte u8MotPhaseRespMpabvt;
        internal ushort u16MotPhaseFailVoltage;
        internal ushort u16FlyingRestartDelayTime;
        internal ushort u16FlyingRestartMinDev;
        internal ushort u16FlyingRestartTi;
        internal short s16FlyingRestartStartFreq;
        internal ushort u16FlyingRestartCurrent;
        internal byte u8FlyingRestartActivate;
        internal uint u32InennMot;
        internal uint u32MnennMot;
        internal uint u32VpDrehzahlregler;
        internal ushort u16TnDrehzahlregler;
        internal ushort u16TdDrehzahlregler;
        internal ushort u16AdaptDrehzahlregler;
        internal ushort u16AdaptWinkelregler;
        internal ushort u16DrzSollwFilter;
        internal ushort u16StrSollwFilter;
        internal byte u8StrFeedFw;
        internal ushort u16Ruckbegrenzung;
        internal short s16DrzAusgSetzWert;
        internal byte u8TimeUnits;
        /// <summary>
        /// This field and s8GeraeteID are the only sbyte fields in the struct. Each holds -128 to
        /// 127, so a raw byte value of 0x80 or above stored here reads back as negative.
        /// </summary>
        internal sbyte s8TimeIndex;
        internal uint u32Winkelregler;
        internal uint u32BegrAusgWinkelregler;
        internal byte u8PolePosIdErrorRsp;
        internal ushort u16PolePosId360CurrAmp;
        internal ushort u16PolePosId360RampTime;
        internal byte u8PolePosId360TravelDir;
        internal byte u8PolePosId360FaultTol;
        internal uint u32PolePosId360Current;
        internal byte u8PolePosId360IxtWaitLevel;
        internal ushort u16PolePosIdMinMovCurrAmp;
        internal ushort u16PolePosIdMinMovRampTime;
        internal ushort u16PolePosIdMinMovGain;
        internal ushort u16PolePosIdMinMovResetTime;
        internal byte u8PolePosIdMinMovFaultTol;
        internal uint u32PolePosIdMinMovCurrent;
        internal byte u8PolePosIdWOMoveStartup;
        internal ushort u16PolePosIdWOMoveAdjust;
        internal uint u32InertiaMotor;
        internal uint u32InertiaLoad1;
        internal uint u32InertiaLoad2;
        internal byte u8Coupling;
        internal ushort u16EigenFreq;
        internal byte u8ProgressDeviceCommand;
        internal ushort u16TFCoil;
        internal ushort u16TFLamination;
        internal byte u8InfluenceCoil;
        internal byte u8MotorTempSensorType;
        internal byte u8RespSensorFail;
        internal ushort u16MotorTempWarnLevel;
        internal ushort u16MotorTempFailLevel;
        internal uint u32SpeedLimitation;
        internal uint u32SLSSpeedLimitation;
        internal uint u32AccSpeed;
        /// <summary>
        /// u16AccTime is followed by a uint, so two padding bytes come after it. u16DecTime is
        /// followed by further ushorts and needs none.
        /// </summary>
        internal ushort u16AccTime;
        internal uint u32DecSpeed;
        internal ushort u16DecTime;
        internal ushort u16MLimMax;
        internal ushort u16MLimPositive;
        internal ushort u16MLimNegative;
        internal byte u8RespMaxSpeedFail;
        internal ushort u16MaxSpeedLevel;
        internal byte u8RespUltCurFail;
        internal ushort u16UltimateCurrent;
        internal ushort u16LanrovelControlword;
        internal ushort u16LanrovelStatusword;
        internal ushort u16IdentStatusword;
        internal ushort u16LanrovelStatusword2;
        internal byte u8PositionSetMode;
        internal int s32PositionSetValue;
        internal uint u32QspDecLinRampe;
        internal uint u32EncoderInk1;
        internal uint u32MotorRev1;
        internal uint u32EncoderInk2;
        internal uint u32MotorRev2;
        internal ushort u16AxisRatedCurrent;
        internal ushort u16AxisMaximumCurrent;
        internal ushort u16ResPos;
        internal ushort u16ResVel;
        internal ushort u8ModellVersionSlotA;
        internal ushort u8ModellVersionSlotB;
        internal byte u8FunctionOfX109;
        internal ushort u16I2xtConstantCoil;
        internal ushort u16I2xtConstantLamination;
        internal byte u8I2xtInfluenceCoil;
        internal ushort u16I2xtStartValue;
        internal ushort u16I2xtSpeed1;
        internal ushort u16I2xtCurrent1;
        internal ushort u16I2xtSpeed2;
        internal ushort u16I2xtCurrent2;
        internal ushort u16I2xtSpeed3;
        internal ushort u16I2xtCurrent3;
        internal ushort u16I2xtSpeed4;
        internal ushort u16I2xtCurrent4;
        internal ushort u16I2xtThresholdWarn;
        internal ushort u16I2xtActValue;
        internal byte u8I2xtErrorReact;
        internal ushort u16I2xtThresholdError;
        internal byte u8Fchop;
        internal byte u8Fchop_i1000;
        internal byte u8SelStromregler;
        internal byte u8InjOnOff;
        internal ushort u16DynamicPosEval;
        internal byte u8_8kHzOnOff;
        internal byte u8_InterpolatorOnOff;
        internal byte u8_UseVoltageMeasurement;
        internal byte u8_ChooseCurrentAxis;
        internal byte u8_ChooseVoltageAxis;
        internal byte u8_ChooseTestsequence;
        internal byte u8_InverseExcitation;
        /// <summary>
        /// This ulong is the only 8-byte field in the struct. Under the default packing of 8 it
        /// starts on a multiple of 8, so up to seven padding bytes can precede it, depending on
        /// where the fields above end. It also gives the whole struct an alignment of 8, so the
        /// total size is rounded up to a multiple of 8.
        /// </summary>
        internal ulong u64_DrzError;
        /// <summary>
        /// This byte sits directly after the ulong, at an offset that is a multiple of 8. The
        /// ushort that follows therefore needs one padding byte.
        /// </summary>
        internal byte u8KeberModeOnOff;
        internal ushort u16KeberFrequency;
        internal ushort u16KeberPhaseU;
        internal ushort u16KeberPhaseV;
        internal ushort u16DrzFilterzeitkonstFsw;
        internal uint u32Kompatibilitaet;

        /// <summary>
        /// The blank line above only groups the fields for reading and adds nothing to the layout.
        /// This short follows the uint directly, with no gap.
        /// </summary>
        internal short s16Interpolation;
        internal short s16TorqueOffset;
        /// <summary>
        /// From here to u8SSIPolarityFlagStart1_2 every field name ends in 1. The run from
        /// u8EncTyp2 onward repeats the same names with 2, using the same types in the same order,
        /// apart from one extra field described at u8EncoderMovementOld2.
        /// </summary>
        internal byte u8EncTyp1;
        internal byte u8EncTypOld1;
        internal byte u8DetectedTypeCode1;
        internal byte u8TypeCode1;
        internal byte u8TypeCodeOld1;
        internal ushort u16NumberOfRev1;
        internal ushort u16NumberOfRevOld1;
        internal byte u8ResponseComError1;
        internal byte u8ResponseComErrorOld1;
        internal uint u32HipPosRawData1;
        internal ushort u16DetectedNumberOfRev1;
        internal ushort u16DetectedIncRev1;
        internal byte u8SupportedType1;
        internal byte u8KindOfEncoder1;
        internal uint u32PeriodLength1;
        internal uint u32EncStrichzahl1;
        internal uint u32EncStrichzahlOld1;
        internal byte u8EncSpannung1;
        internal uint u32LinEncPeriodLength1;
        internal uint u32LinEncTraversingDistance1;
        internal uint u32LinDigEncValueLSb1;
        internal byte u8EncoderMovement1;
        internal byte u8ResPolePairs1;
        internal byte u8ResPolePairsOld1;
        internal short s16ResErrPhase1;
        internal ushort u16ResErrFacCos1;
        internal ushort u16ResErrFacSin1;
        internal int s32ResErrOffCos1;
        internal int s32ResErrOffSin1;
        internal ushort u16SearchTime1;
        internal ushort u16TimeOutTime1;
        internal short s16DeadTimeComp1;
        internal byte u8ActivateOnlineComp1;
        internal byte u8FdbErrorRsp1;
        internal byte u8FdbErrorSensivity1;
        internal byte u8EnDatFdbErrorRsp1;
        internal ushort u16SSIBitRate1;
        internal byte u8SSITelegramWidth1;
        internal byte u8SSIPosDataCoding1;
        internal byte u8SSIData1Coding1;
        internal byte u8SSIData2Coding1;
        internal byte u8SSIData3Coding1;
        internal byte u8SSIBitPerRev1;
        internal byte u8SSIPosDataStart1;
        internal byte u8SSIData1Start1;
        internal byte u8SSIData2Start1;
        internal byte u8SSIData3Start1;
        internal byte u8SSIPosDataLength1;
        internal byte u8SSIData1Length1;
        internal byte u8SSIData2Length1;
        internal byte u8SSIData3Length1;
        internal byte u8SSITelegramWidth1Old;
        internal byte u8SSIBitPerRev1Old;
        internal byte u8SSIPosDataCoding1Old;
        internal byte u8SSIPosDataStart1Old;
        internal byte u8SSIPosDataLength1Old;
        internal byte u8SSIisLinear1;
        internal byte u8SSIisLinearOld1;
        internal ushort u16MonoflopTime1;
        internal byte u8MedianFiltertiefe1;
        internal byte u8MedianFiltertiefeOld1;
        internal byte u8SSIStatusFlagStart1_1;
        internal byte u8SSIStatusFlagStart1_2;
        internal byte u8SSIPolarityFlagStart1_1;
        internal byte u8SSIPolarityFlagStart1_2;
        /// <summary>
        /// The second run starts here and mirrors the first field by field, as far as
        /// u8EncoderMovement2.
        /// </summary>
        internal byte u8EncTyp2;
        internal byte u8EncTypOld2;
        internal byte u8DetectedTypeCode2;
        internal byte u8TypeCode2;
        internal byte u8TypeCodeOld2;
        internal ushort u16NumberOfRev2;
        internal ushort u16NumberOfRevOld2;
        internal byte u8ResponseComError2;
        internal byte u8ResponseComErrorOld2;
        internal uint u32HipPosRawData2;
        internal ushort u16DetectedNumberOfRev2;
        internal ushort u16DetectedIncRev2;
        internal byte u8SupportedType2;
        internal byte u8KindOfEncoder2;
        internal uint u32PeriodLength2;
        internal uint u32EncStrichzahl2;
        internal uint u32EncStrichzahlOld2;
        internal byte u8EncSpannung2;
        internal uint u32LinEncPeriodLength2;
        internal uint u32LinEncTraversingDistance2;
        internal uint u32LinDigEncValueLSb2;
        internal byte u8EncoderMovement2;
        /// <summary>
        /// This byte has no counterpart in the first run. After u8EncoderMovement1 the first run
        /// has two bytes before its short, but the second run has three, so padding and relative
        /// offsets differ from here on. An offset measured within one run cannot be reused for the
        /// other beyond this point.
        /// </summary>
        internal byte u8EncoderMovementOld2;
        internal byte u8ResPolePairs2;
        internal byte u8ResPolePairsOld2;
        internal short s16ResErrPhase2;
        internal ushort u16ResErrFacCos2;
        internal ushort u16ResErrFacSin2;
        internal int s32ResErrOffCos2;
        internal int s32ResErrOffSin2;
        internal ushort u16SearchTime2;
        internal ushort u16TimeOutTime2;
        internal short s16DeadTimeComp2;
        internal byte u8ActivateOnlineComp2;
        internal byte u8FdbErrorRsp2;
        internal byte u8FdbErrorSensivity2;
        internal byte u8EnDatFdbErrorRsp2;
        internal ushort u16SSIBitRate2;
        internal byte u8SSITelegramWidth2;
        internal byte u8SSIPosDataCoding2;
        internal byte u8SSIData1Coding2;
        internal byte u8SSIData2Coding2;
        internal byte u8SSIData3Coding2;
        internal byte u8SSIBitPerRev2;
        internal byte u8SSIPosDataStart2;
        internal byte u8SSIData1Start2;
        internal byte u8SSIData2Start2;
        internal byte u8SSIData3Start2;
        internal byte u8SSIPosDataLength2;
        internal byte u8SSIData1Length2;
        internal byte u8SSIData2Length2;
        internal byte u8SSIData3Length2;
        internal byte u8SSITelegramWidth2Old;
        internal byte u8SSIBitPerRev2Old;
        internal byte u8SSIPosDataCoding2Old;
        internal byte u8SSIPosDataStart2Old;
        internal byte u8SSIPosDataLength2Old;
        internal byte u8SSIisLinear2;
        internal byte u8SSIisLinearOld2;
        internal ushort u16MonoflopTime2;
        internal byte u8MedianFiltertiefe2;
        internal byte u8MedianFiltertiefeOld2;
        internal byte u8SSIStatusFlagStart2_1;
        internal byte u8SSIStatusFlagStart2_2;
        internal byte u8SSIPolarityFlagStart2_1;
        internal byte u8SSIPolarityFlagStart2_2;

        /// <summary>
        /// Another group begins here. With no blank-line boundary in the layout, this byte follows
        /// u8SSIPolarityFlagStart2_2 with no gap.
        /// </summary>
        internal byte u8Spannungsreserve;
        internal byte u8ModeOfOperation;
        internal byte u8CableCheckEnable;
        internal byte u8PpiMonitActivate;
        internal byte u8PpiMonitCommand;
        internal short s16PpiMonitSetValue;
        internal byte u8PpiModeSelect;
        /// <summary>
        /// The six fields from u16MolCurrentSetpoint1 to u32MolStoppingTime1 are repeated with
        /// suffix 2, in the same types and order. Their five 2-byte fields take 10 bytes, so the
        /// uint ending each group may need two padding bytes. The first group starts on an even
        /// offset and is 14 or 16 bytes long, depending on whether that offset is a multiple of 4.
        /// </summary>
        internal ushort u16MolCurrentSetpoint1;
        internal short s16MolFrequency1;
        internal ushort u16MolCurrentRampTime1;
        internal ushort u16MolFrequencyRampTime1;
        internal short s16MolStartingAngle1;
        internal uint u32MolStoppingTime1;
        /// <summary>
        /// This second group follows a uint, so it always starts on a multiple of 4. Its uint
        /// therefore sits at start+12, after two padding bytes, and the group is exactly 16 bytes
        /// long.
        /// </summary>
        internal ushort u16MolCurrentSetpoint2;
        internal short s16MolFrequency2;
        internal ushort u16MolCurrentRampTime2;
        internal ushort u16MolFrequencyRampTime2;
        internal short s16MolStartingAngle2;
        internal uint u32MolStoppingTime2;

        /// <summary>
        /// s8GeraeteID follows a uint, so it lands on a multiple of 4, and the ushort after it
        /// needs one padding byte.
        /// </summary>
        internal sbyte s8GeraeteID;
        internal ushort u16HF_Amplitude;
        internal ushort u16HF_Gain;
        internal ushort u16HF_ResetTime;
        internal short s16HF_StaticCompAngel;
        internal short s16HF_DynCompAngel1;
        internal short s16HF_DynCompAngel2;
        internal ushort u16HF_FilterTimeConst;
        internal ushort u16HF_InjectionRange;
        internal ushort u16Bereichswechsel;

        internal ushort u16GainGWM;
        internal ushort u16FilterTimeGWM;
        internal ushort u16DecoupleTimeGWM;
        /// <summary>
        /// These four uints follow the same 1/2 order as u32EncoderInk1, u32MotorRev1,
        /// u32EncoderInk2 and u32MotorRev2 further up. They are not adjacent to that earlier set,
        /// so each set has to be read or copied on its own.
        /// </summary>
        internal uint u32EncoderInkOld1;
        internal uint u32MotorRevOld1;
        internal uint u32EncoderInkOld2;
        internal uint u32MotorRevOld2;
        internal ushort u16LssSatAct;
        internal ushort u16CrossSaturationFactor;
        internal uint u32SpeedErrThres;
        internal ushort u16SpeedErrTime;
        internal byte u8SpeedErrResp;
        internal uint u32PosErrThres;
        internal ushort u16PosErrTime;
        internal byte u8PosErrResp;
        internal ushort u16CurrentAcceleration;
        internal ushort u16CurrentStandStill;
        internal byte u8MethodLowSpeedRange;
        /// <summary>
        /// These nine shorts form one contiguous 18-byte run with no padding. As separate fields
        /// they are read and written by name, with no index to loop over. Adding a tenth entry
        /// means declaring another field here, which moves every offset below it.
        /// </summary>
        internal short as16SalShift00;
        internal short as16SalShift01;
        internal short as16SalShift02;
        internal short as16SalShift03;
        internal short as16SalShift04;
        internal short as16SalShift05;
        internal short as16SalShift06;
        internal short as16SalShift07;
        internal short as16SalShift08;

        /// <summary>
        /// Four ushorts and a byte end on an odd offset, so one padding byte comes before
        /// s16SpeedOffsetPRBS.
        /// </summary>
        internal ushort u16PeriodePRBS;
        internal ushort u16AmplitudePRBS_M;
        internal ushort u16AmplitudePRBS_N;
        internal ushort u16AmplitudePRBS_P;
        internal byte u8AmplitudePRBS_MFE;
        internal short s16SpeedOffsetPRBS;

        /// <summary>
        /// This byte follows a short and so starts on an even offset. One padding byte comes before
        /// u16PosAdapt00, and the ten ushorts after that form a contiguous 20-byte run.
        /// </summary>
        internal byte u8PosAdaptAct;
        internal ushort u16PosAdapt00;
        internal ushort u16PosAdapt01;
        internal ushort u16PosAdapt02;
        internal ushort u16PosAdapt03;
        internal ushort u16PosAdapt04;
        internal ushort u16PosAdapt05;
        internal ushort u16PosAdapt06;
        internal ushort u16PosAdapt07;
        internal ushort u16PosAdapt08;
        internal ushort u16PosAdapt09;

        internal ushort u16ChopRminValid;
        internal ushort u16ChopResVal;
        internal uint u32ChopResPrated;
        internal uint u32ChopResHeatQuant;
        /// <summary>
        /// u8ChopResRef follows two uints, so it starts on a multiple of 4. One padding byte puts
        /// u16ChopResI2t at +2 and the warn level at +4, and the two trailing bytes sit at +6 and
        /// +7. The run ends exactly on the next multiple of 4, so u32DebugOut00 needs no padding.
        /// </summary>
        internal byte u8ChopResRef;
        internal ushort u16ChopResI2t;
        internal ushort u16ChopResI2tWarnLevel;
        internal byte u8ChopResI2tWarnReakt;
        internal byte u8ChopResI2tErrReakt;

        /// <summary>
        /// These 24 uints fill one contiguous 96-byte block. It holds three groups of eight, in the
        /// order Out, Sel, In, each numbered 00 to 07.
        /// </summary>
        internal uint u32DebugOut00;
        internal uint u32DebugOut01;
        internal uint u32DebugOut02;
        internal uint u32DebugOut03;
        internal uint u32DebugOut04;
        internal uint u32DebugOut05;
        internal uint u32DebugOut06;
        internal uint u32DebugOut07;
        internal uint u32DebugSel00;
        internal uint u32DebugSel01;
        internal uint u32DebugSel02;
        internal uint u32DebugSel03;
        internal uint u32DebugSel04;
        internal uint u32DebugSel05;
        internal uint u32DebugSel06;
        internal uint u32DebugSel07;
        internal uint u32DebugIn00;
        internal uint u32DebugIn01;
        internal uint u32DebugIn02;
        internal uint u32DebugIn03;
        internal uint u32DebugIn04;
        internal uint u32DebugIn05;
        internal uint u32DebugIn06;
        internal uint u32DebugIn07;

        /// <summary>
        /// Values of each kind are stored side by side rather than interleaved by index: the two
        /// frequencies, then the two widths, then the two depths.
        /// </summary>
        internal ushort u16Kerbfrequenz00;
        internal ushort u16Kerbfrequenz01;
        internal ushort u16Kerbbreite00;
        internal ushort u16Kerbbreite01;
        internal byte u8Kerbtiefe00;
        internal byte u8Kerbtiefe01;

        /// <summary>
        /// The eleven frequency shorts take 22 bytes and come before all eleven voltage uints, so
        /// entries with the same suffix are not adjacent. Zero or two padding bytes come before
        /// u32VF_Curve_Volt00, depending on whether the first frequency starts on a multiple of 4.
        /// </summary>
        internal short s16VF_Curve_Freq00;
        internal short s16VF_Curve_Freq01;
        internal short s16VF_Curve_Freq02;
        internal short s16VF_Curve_Freq03;
        internal short s16VF_Curve_Freq04;
        internal short s16VF_Curve_Freq05;
        internal short s16VF_Curve_Freq06;
        internal short s16VF_Curve_Freq07;
        internal short s16VF_Curve_Freq08;
        internal short s16VF_Curve_Freq09;
        internal short s16VF_Curve_Freq10;
        internal uint u32VF_Curve_Volt00;
        internal uint u32VF_Curve_Volt01;
        internal uint u32VF_Curve_Volt02;
        internal uint u32VF_Curve_Volt03;
        internal uint u32VF_Curve_Volt04;
        internal uint u32VF_Curve_Volt05;
        internal uint u32VF_Curve_Volt06;
        internal uint u32VF_Curve_Volt07;
        internal uint u32VF_Curve_Volt08;
        internal uint u32VF_Curve_Volt09;
        internal uint u32VF_Curve_Volt10;

        /// <summary>
        /// The three 17-entry tables here, the eight-entry table after them and the 17 working
        /// voltages below are all ushorts. Together they form 76 contiguous 2-byte fields, 152
        /// bytes with no padding. Each table's entry 00 sits 34 bytes after the previous table's
        /// entry 00.
        /// </summary>
        internal ushort au16TabLss_Ld00;
        internal ushort au16TabLss_Ld01;
        internal ushort au16TabLss_Ld02;
        internal ushort au16TabLss_Ld03;
        internal ushort au16TabLss_Ld04;
        internal ushort au16TabLss_Ld05;
        internal ushort au16TabLss_Ld06;
        internal ushort au16TabLss_Ld07;
        internal ushort au16TabLss_Ld08;
        internal ushort au16TabLss_Ld09;
        internal ushort au16TabLss_Ld10;
        internal ushort au16TabLss_Ld11;
        internal ushort au16TabLss_Ld12;
        internal ushort au16TabLss_Ld13;
        internal ushort au16TabLss_Ld14;
        internal ushort au16TabLss_Ld15;
        internal ushort au16TabLss_Ld16;

        internal ushort au16TabLss_Lq00;
        internal ushort au16TabLss_Lq01;
        internal ushort au16TabLss_Lq02;
        internal ushort au16TabLss_Lq03;
        internal ushort au16TabLss_Lq04;
        internal ushort au16TabLss_Lq05;
        internal ushort au16TabLss_Lq06;
        internal ushort au16TabLss_Lq07;
        internal ushort au16TabLss_Lq08;
        internal ushort au16TabLss_Lq09;
        internal ushort au16TabLss_Lq10;
        internal ushort au16TabLss_Lq11;
        internal ushort au16TabLss_Lq12;
        internal ushort au16TabLss_Lq13;
        internal ushort au16TabLss_Lq14;
        internal ushort au16TabLss_Lq15;
        internal ushort au16TabLss_Lq16;

        internal ushort au16TabLh00;
        internal ushort au16TabLh01;
        internal ushort au16TabLh02;
        internal ushort au16TabLh03;
        internal ushort au16TabLh04;
        internal ushort au16TabLh05;
        internal ushort au16TabLh06;
        internal ushort au16TabLh07;
        internal ushort au16TabLh08;
        internal ushort au16TabLh09;
        internal ushort au16TabLh10;
        internal ushort au16TabLh11;
        internal ushort au16TabLh12;
        internal ushort au16TabLh13;
        internal ushort au16TabLh14;
        internal ushort au16TabLh15;
        internal ushort au16TabLh16;

        internal ushort au16TabMzuI00;
        internal ushort au16TabMzuI01;
        internal ushort au16TabMzuI02;
        internal ushort au16TabMzuI03;
        internal ushort au16TabMzuI04;
        internal ushort au16TabMzuI05;
        internal ushort au16TabMzuI06;
        internal ushort au16TabMzuI07;

        internal ushort u16WrkVoltage00;
        internal ushort u16WrkVoltage01;
        internal ushort u16WrkVoltage02;
        internal ushort u16WrkVoltage03;
        internal ushort u16WrkVoltage04;
        internal ushort u16WrkVoltage05;
        internal ushort u16WrkVoltage06;
        internal ushort u16WrkVoltage07;
        internal ushort u16WrkVoltage08;
        internal ushort u16WrkVoltage09;
        internal ushort u16WrkVoltage10;
        internal ushort u16WrkVoltage11;
        internal ushort u16WrkVoltage12;
        internal ushort u16WrkVoltage13;
        internal ushort u16WrkVoltage14;
        internal ushort u16WrkVoltage15;
        internal ushort u16WrkVoltage16;
        /// <summary>
        /// The 17 ushorts end on an even offset, so this byte is followed by one padding byte
        /// before u16WrkCurrent.
        /// </summary>
        internal byte u8WrkOnOff;
        internal ushort u16WrkCurrent;

        /// <summary>
        /// These four runs of 20 byte fields form one contiguous 80-byte block, in the order: set
        /// 1, set 1 Old, set 2, set 2 Old. Each field in one run lies exactly 20 bytes after its
        /// counterpart in the run before it. They are plain byte fields, so marshaling copies them
        /// without any character conversion.
        /// </summary>
        internal byte pu8Seriennummer100;
        internal byte pu8Seriennummer101;
        internal byte pu8Seriennummer102;
        internal byte pu8Seriennummer103;
        internal byte pu8Seriennummer104;
        internal byte pu8Seriennummer105;
        internal byte pu8Seriennummer106;
        internal byte pu8Seriennummer107;
        internal byte pu8Seriennummer108;
        internal byte pu8Seriennummer109;
        internal byte pu8Seriennummer110;
        internal byte pu8Seriennummer111;
        internal byte pu8Seriennummer112;
        internal byte pu8Seriennummer113;
        internal byte pu8Seriennummer114;
        internal byte pu8Seriennummer115;
        internal byte pu8Seriennummer116;
        internal byte pu8Seriennummer117;
        internal byte pu8Seriennummer118;
        internal byte pu8Seriennummer119;

        internal byte pu8SeriennummerOld100;
        internal byte pu8SeriennummerOld101;
        internal byte pu8SeriennummerOld102;
        internal byte pu8SeriennummerOld103;
        internal byte pu8SeriennummerOld104;
        internal byte pu8SeriennummerOld105;
        internal byte pu8SeriennummerOld106;
        internal byte pu8SeriennummerOld107;
        internal byte pu8SeriennummerOld108;
        internal byte pu8SeriennummerOld109;
        internal byte pu8SeriennummerOld110;
        internal byte pu8SeriennummerOld111;
        internal byte pu8SeriennummerOld112;
        internal byte pu8SeriennummerOld113;
        internal byte pu8SeriennummerOld114;
        internal byte pu8SeriennummerOld115;
        internal byte pu8SeriennummerOld116;
        internal byte pu8SeriennummerOld117;
        internal byte pu8SeriennummerOld118;
        internal byte pu8SeriennummerOld119;

        internal byte pu8Seriennummer200;
        internal byte pu8Seriennummer201;
        internal byte pu8Seriennummer202;
        internal byte pu8Seriennummer203;
        internal byte pu8Seriennummer204;
        internal byte pu8Seriennummer205;
        internal byte pu8Seriennummer206;
        internal byte pu8Seriennummer207;
        internal byte pu8Seriennummer208;
        internal byte pu8Seriennummer209;
        internal byte pu8Seriennummer210;
        internal byte pu8Seriennummer211;
        internal byte pu8Seriennummer212;
        internal byte pu8Seriennummer213;
        internal byte pu8Seriennummer214;
        internal byte pu8Seriennummer215;
        internal byte pu8Seriennummer216;
        internal byte pu8Seriennummer217;
        internal byte pu8Seriennummer218;
        internal byte pu8Seriennummer219;

        internal byte pu8SeriennummerOld200;
        internal byte pu8SeriennummerOld201;
        internal byte pu8SeriennummerOld202;
        internal byte pu8SeriennummerOld203;
        internal byte pu8SeriennummerOld204;
        internal byte pu8SeriennummerOld205;
        internal byte pu8SeriennummerOld206;
        internal byte pu8SeriennummerOld207;
        internal byte pu8SeriennummerOld208;
        internal byte pu8SeriennummerOld209;
        internal byte pu8SeriennummerOld210;
        internal byte pu8SeriennummerOld211;
        internal byte pu8SeriennummerOld212;
        internal byte pu8SeriennummerOld213;
        internal byte pu8SeriennummerOld214;
        internal byte pu8SeriennummerOld215;
        internal byte pu8SeriennummerOld216;
        internal byte pu8SeriennummerOld217;
        internal byte pu8SeriennummerOld218;
        internal byte pu8SeriennummerOld219;

        /// <summary>
        /// Despite their names, both fields take space in the layout. Removing either one changes
        /// the offset of every field below. The uint may follow the ushort with zero or two padding
        /// bytes, depending on where the 80-byte block ended.
        /// </summary>
        internal ushort u16dummy;
        internal uint u32dummy;


        /// <summary>
        /// From here down to u32VirtMechLoadInertia the fields pack with no padding at all.
        /// Starting at a multiple of 4 after u32dummy, the two bytes, three ushorts and two shorts
        /// fill 12 bytes, so s32VlDimensionFactorNum is already 4-aligned. The byte, byte, ushort,
        /// int, ushort, byte, byte that follow bring u32VirtMechLoadInertia to start+32.
        /// </summary>
        internal byte u8MainsFailCtrlChoice;
        internal byte u8MainsFailCtrlThresh;
        internal ushort u16MainsFailCtrlFilterTime;
        internal ushort u16MainsFailCtrlRampMaxTorque;
        internal ushort u16MainsFailCtrlRampTime;
        internal short s16VlSetpointFactorNum;
        internal short s16VlSetpointFactorDenom;
        internal int s32VlDimensionFactorNum;
        internal int s32VlDimensionFactorDenom;
        internal byte u8AxisSettingFunctionOfX109;
        internal byte u8ManualTestModePosStart;
        internal ushort u16ManualTestModePosNrOfRev;
        internal int s32ManualTestModePosSpeed;
        internal ushort u16ManualTestModePosRampTime;
        internal byte u8ManualTestModeSpeedFeedFwd;
        internal byte u8ManualTestModeMoveGuidance;
        /// <summary>
        /// This field opens a run of 30 consecutive 4-byte fields, 120 bytes with no padding, that
        /// ends at u32VirtMechResDampLoad1Load2. In the root and pole entries, each Real field is
        /// immediately followed by its Imag field.
        /// </summary>
        internal uint u32VirtMechLoadInertia;
        internal uint u32VirtMechFriction;
        internal uint u32VirtMechRampUpTime;
        internal uint u32VirtMechFactor;
        internal int s32VirtMechCurrCtrlDelayTime;
        internal int s32VirtMechCurrCtrlT1;
        internal int s32VirtMechCurrCtrlT2;
        internal int s32VirtMechRoot1Real;
        internal int s32VirtMechRoot1Imag;
        internal int s32VirtMechRoot2Real;
        internal int s32VirtMechRoot2Imag;
        internal int s32VirtMechRoot3Real;
        internal int s32VirtMechRoot3Imag;
        internal int s32VirtMechRoot4Real;
        internal int s32VirtMechRoot4Imag;
        internal int s32VirtMechPole1Real;
        internal int s32VirtMechPole1Imag;
        internal int s32VirtMechPole2Real;
        internal int s32VirtMechPole2Imag;
        internal int s32VirtMechPole3Real;
        internal int s32VirtMechPole3Imag;
        internal int s32VirtMechPole4Real;
        internal int s32VirtMechPole4Imag;
        internal uint u32VirtMechResInertiaMotor;
        internal uint u32VirtMechResInertiaLoad1;
        internal uint u32VirtMechResInertiaLoad2;
        internal uint u32VirtMechResCouplMotorLoad1;
        internal uint u32VirtMechResCouplLoad1Load2;
        internal uint u32VirtMechResDampMotorLoad1;
        internal uint u32VirtMechResDampLoad1Load2;

        /// <summary>
        /// The four runs of ten shorts (Ampl, Phase, AmplBkp, PhaseBkp) form one 80-byte block that
        /// starts on a multiple of 4. Each Bkp field lies exactly 40 bytes after the same-named
        /// field without Bkp. For example, s16AmplCtc03 at a+6 pairs with s16AmplCtcBkp03 at a+46.
        /// </summary>
        internal short s16AmplCtc00;
        internal short s16AmplCtc01;
        internal short s16AmplCtc02;
        internal short s16AmplCtc03;
        internal short s16AmplCtc04;
        internal short s16AmplCtc05;
        internal short s16AmplCtc06;
        internal short s16AmplCtc07;
        internal short s16AmplCtc08;
        internal short s16AmplCtc09;
        internal short s16PhaseCtc00;
        internal short s16PhaseCtc01;
        internal short s16PhaseCtc02;
        internal short s16PhaseCtc03;
        internal short s16PhaseCtc04;
        internal short s16PhaseCtc05;
        internal short s16PhaseCtc06;
        internal short s16PhaseCtc07;
        internal short s16PhaseCtc08;
        internal short s16PhaseCtc09;

        internal short s16AmplCtcBkp00;
        internal short s16AmplCtcBkp01;
        internal short s16AmplCtcBkp02;
        internal short s16AmplCtcBkp03;
        internal short s16AmplCtcBkp04;
        internal short s16AmplCtcBkp05;
        internal short s16AmplCtcBkp06;
        internal short s16AmplCtcBkp07;
        internal short s16AmplCtcBkp08;
        internal short s16AmplCtcBkp09;
        internal short s16PhaseCtcBkp00;
        internal short s16PhaseCtcBkp01;
        internal short s16PhaseCtcBkp02;
        internal short s16PhaseCtcBkp03;
        internal short s16PhaseCtcBkp04;
        internal short s16PhaseCtcBkp05;
        internal short s16PhaseCtcBkp06;
        internal short s16PhaseCtcBkp07;
        internal short s16PhaseCtcBkp08;
        internal short s16PhaseCtcBkp09;

        /// <summary>
        /// Starting where the 80-byte short block ends, the three bytes are followed by one padding
        /// byte, which puts u16HTL_SensitivityWireBreakMon at +4.
        /// </summary>
        internal byte u8HTL_TTL_CntMode1;
        internal byte u8HTL_TTL_CntMode2;
        internal byte u8X4DI5DI8Config;
        internal ushort u16HTL_SensitivityWireBreakMon;

        internal byte u8RrTrackingRegion;

        internal byte u8DFIN_EncoderType;
        internal ushort u16DFIN_InitialisationTime;
        internal byte u8DFIN_TrackMonitoring;
        internal byte u8DFIN_EncoderCountDirection;
        internal byte u8DFIN_ResponseEnableSigMiss;

        internal byte u8DFOUT_SignalSource;
        /// <summary>
        /// The four bytes from u8DFIN_TrackMonitoring to u8DFOUT_SignalSource end two bytes short
        /// of a multiple of 4. This uint therefore follows two padding bytes.
        /// </summary>
        internal uint u32DFOUT_NoOfIncrements;
        internal ushort u16DFOUT_ZeroPulseOffset;
        internal ushort u16DFOUT_FrequencyLimitation;
        /// <summary>
        /// This last byte is followed by trailing padding that rounds the total size up to a
        /// multiple of the struct's alignment, which is 8 because of u64_DrzError. Fields appended
        /// after it may fill that padding without changing the size, or may grow the size by a full
        /// 8 bytes.
        /// </summary>
        internal byte u8DFOUT_ResponseFrequencyLimit;
    }
}
