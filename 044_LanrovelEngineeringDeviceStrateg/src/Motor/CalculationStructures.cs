/*
 * Declares two flat records made only of fixed-width integer fields, one in the r16.1 region and
 * one in the I500 region. Both structs use sequential layout with Pack = 1, so each field sits
 * directly after the previous one with no alignment padding. A field's byte offset is therefore
 * the sum of the sizes of every field declared before it. The structs share many field names but
 * not positions, so matching names do not mean matching offsets. Neither struct has methods or
 * reference-typed fields, so its whole behaviour is its memory layout.
 */
namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Motor
{
    using System.Runtime.InteropServices;

    #region private r16.1

    /// <summary>
    /// Pack = 1 removes alignment padding. u8DriveModeSelection takes offset 0 and the three shorts
    /// take 1, 3 and 5. s32CurrentHandMode then starts at offset 7 rather than the 8 that natural
    /// alignment would give. Every field is a primitive, so the struct is blittable and this layout
    /// holds wherever it is mapped. Reordering, inserting, removing or retyping any field moves the
    /// offset of every field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    internal struct CalculationStructure
    {
        internal byte u8DriveModeSelection;
        internal short s16CurrentUfTestmode;
        internal short s16FrequencyUfTestmode;
        internal short s16AngleUfTestmode;
        /// <summary>
        /// First four-byte field, at odd offset 7. Code that reads it from a raw buffer cannot
        /// assume four-byte alignment.
        /// </summary>
        internal int s32CurrentHandMode;
        internal short s16FrequencyHandMode;
        internal int s32RampTimeCurrHandMode;
        internal int s32RampTimeFreqHandMode;
        internal int s32MaxTimeHandMode;
        internal uint u32CurrCtrlGainHandMode;
        internal uint u32CurrCtrlResetTimeHandMode;
        /// <summary>
        /// Running sum: 7 + 4 + 2 + 4 + 4 + 4 + 4 + 4 = 33, so u8AuswahlRegelung sits at offset 33
        /// and u8MainsVoltage at 34.
        /// </summary>
        internal byte u8AuswahlRegelung;
        internal byte u8MainsVoltage;
        /// <summary>
        /// s32Imax is at offset 35 here but at offset 8 in CalculationStructureI500, so a value
        /// cannot be carried between the two structs by copying bytes at the same position.
        /// </summary>
        internal int s32Imax;
        internal uint u32VpStromregler;
        internal uint u32TnStromregler;
        internal uint u32Hauptinduktivitaet;
        internal uint u32Rotorwiderstand;
        internal uint u32Staenderwiderstand;
        internal uint u32Streuinduktivitaet;
        internal ushort u16Motornennfrequenz;
        internal ushort u16Motornenndrehzahl;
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
        internal ushort u16MotorMaximalstrom;
        internal ushort u16DrzFilterzeitkonst;
        internal ushort u16DCBrakeCurrentStd;
        internal byte u8VF_Characteristic;
        internal ushort u16Bezugsfrequenz;
        internal ushort u16Bezugsspannung;
        internal uint u32IminCurrent;
        internal uint u32IminCtrlVp;
        internal uint u32IminCtrlTn;
        internal ushort u16minVoltage;
        internal byte u8LoadSel;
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
        /// sbyte, so this value is signed with a range of -128 to 127, unlike the unsigned byte
        /// fields around it.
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
        internal ushort u16PolePosIdMinMovCurrAmp;
        internal ushort u16PolePosIdMinMovRampTime;
        internal ushort u16PolePosIdMinMovGain;
        internal ushort u16PolePosIdMinMovResetTime;
        internal byte u8PolePosIdMinMovFaultTol;
        internal uint u32PolePosIdMinMovCurrent;
        internal byte u8PolePosIdWOMoveStartup;
        internal uint u32InertiaMotor;
        internal uint u32InertiaLoad;
        internal byte u8Coupling;
        internal byte u8ProgressDeviceCommand;
        internal ushort u16TFCoil;
        internal ushort u16TFLamination;
        internal byte u8InfluenceCoil;
        internal byte u8MotorTempSensorType;
        internal byte u8RespSensorFail;
        internal ushort u16MotorTempWarnLevel;
        internal ushort u16MotorTempFailLevel;
        internal uint u32SpeedLimitation;
        internal uint u32AccSpeed;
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
        /// <summary>
        /// A four-byte int placed straight after a single byte. With Pack = 1 no filler is
        /// inserted, so this field also starts at an unaligned offset.
        /// </summary>
        internal int s32PositionSetValue;
        internal uint u32QspDecLinRampe;
        internal uint u32EncoderInk;
        internal uint u32MotorRev;
        internal ushort u16AxisRatedCurrent;
        internal ushort u16AxisMaximumCurrent;
        internal ushort u16ResPos;
        internal ushort u16ResVel;
        /// <summary>
        /// Declared as ushort, so it takes two bytes in the layout. Field widths here follow the
        /// declared type, not the prefix of the name.
        /// </summary>
        internal ushort u8ModellVersion;
        internal short s16ResErrPhase;
        internal ushort u16ResErrFac0;
        internal ushort u16ResErrFac1;
        internal ushort u16SearchTime;
        internal ushort u16TimeOutTime;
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
        internal byte u8SelStromregler;
        internal byte u8InjOnOff;
        internal ushort u16DynamicPosEval;
        internal byte u8_8kHzOnOff;
        internal byte u8_InterpolatorOnOff;
        internal uint u32_CT_Motor_SN;
        internal short s16Interpolation;
        internal uint u32EncStrichzahl;
        internal byte u8EncSpannung;
        internal byte u8EncTyp;
        internal byte u8DetectedTypeCode;
        internal byte u8TypeCode;
        internal ushort u16NumberOfRev;
        internal byte u8HiperfaceResponseComError;
        internal uint u32HipPosRawData;
        internal ushort u16DetectedNumberOfRev;
        internal ushort u16DetectedIncRev;
        internal byte u8SupportedType;
        internal byte u8KindOfEncoder;
        internal uint u32PeriodLength;
        internal byte u8ResPolePairs;
        internal byte u8FdbErrorRsp;
        internal byte u8FdbErrorSensivity;
        internal byte u8EnDatResponseComError;
        internal uint u32EnDatPosRawData;
        internal byte u8ResponseComError;
        internal byte u8Spannungsreserve;
        internal byte u8CableCheckEnable;
        /// <summary>
        /// Signed single byte, range -128 to 127.
        /// </summary>
        internal sbyte s8GeraeteID;
        internal ushort u16HF_Amplitude;
        internal ushort u16HF_Gain;
        internal ushort u16HF_ResetTime;
        internal short s16HF_StaticCompAngel;
        internal short s16HF_DynCompAngel1;
        internal short s16HF_DynCompAngel2;
        internal ushort u16HF_FilterTimeConst;
        internal ushort u16Bereichswechsel;
        internal ushort u16GainGWM;
        internal ushort u16FilterTimeGWM;
        internal ushort u16DecoupleTimeGWM;
        /// <summary>
        /// Each Old field has the same type and width as the earlier field with the same name minus
        /// the suffix. Together they form one contiguous block of 1 + 1 + 2 + 1 + 4 + 1 + 4 + 4 =
        /// 18 bytes.
        /// </summary>
        internal byte u8EncTypOld;
        internal byte u8TypeCodeOld;
        internal ushort u16NumberOfRevOld;
        internal byte u8ResponseComErrorOld;
        internal uint u32EncStrichzahlOld;
        internal byte u8ResPolePairsOld;
        internal uint u32EncoderInkOld;
        internal uint u32MotorRevOld;
        internal ushort u16LssSatAct;
        internal uint u32SpeedErrThres;
        internal ushort u16SpeedErrTime;
        internal byte u8SpeedErrResp;
        internal uint u32PosErrThres;
        internal ushort u16PosErrTime;
        internal byte u8PosErrResp;
        internal ushort u16CurrentAcceleration;
        internal ushort u16CurrentStandStill;
        internal byte u8MethodLowSpeedRange;
        internal ushort u16AmplitudePRBS;
        internal ushort u16PeriodePRBS;
        internal byte u8PosAdaptAct;
        /// <summary>
        /// Ten consecutive ushort fields numbered 00 to 09 form one 20-byte run. Changing the count
        /// shifts every field that follows.
        /// </summary>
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
        /// <summary>
        /// The Out, Sel and In groups each hold eight uint fields of 32 bytes. Declared back to
        /// back, they form a single 96-byte run in the order Out 00–07, Sel 00–07, In 00–07.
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
        /// These six fields are grouped by kind, not by index: both frequencies, then both widths,
        /// then both single-byte depths. The two 00 values are therefore not adjacent in memory.
        /// </summary>
        internal ushort u16Kerbfrequenz00;
        internal ushort u16Kerbfrequenz01;
        internal ushort u16Kerbbreite00;
        internal ushort u16Kerbbreite01;
        internal byte u8Kerbtiefe00;
        internal byte u8Kerbtiefe01;
        /// <summary>
        /// Eleven short fields numbered 00 to 10 form a 22-byte run. The matching eleven
        /// u32VF_Curve_Volt fields follow as one 44-byte run. Entries with the same index pair up
        /// only by name, since the whole Freq block precedes the whole Volt block.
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
        /// <summary>
        /// Unsigned here but declared int in CalculationStructureI500. The width is the same, yet
        /// the same four bytes read differently: the bit pattern 0xFFFFFFFF is 4294967295 here and
        /// -1 there.
        /// </summary>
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
        /// Three table-like runs of ushort fields: TabLss has 17 entries (00 to 16, 34 bytes),
        /// TabLh has 17 (34 bytes) and TabMzuI has 8 (16 bytes). Each entry is a separate scalar
        /// field, so every element sits inline in the struct.
        /// </summary>
        internal ushort au16TabLss00;
        internal ushort au16TabLss01;
        internal ushort au16TabLss02;
        internal ushort au16TabLss03;
        internal ushort au16TabLss04;
        internal ushort au16TabLss05;
        internal ushort au16TabLss06;
        internal ushort au16TabLss07;
        internal ushort au16TabLss08;
        internal ushort au16TabLss09;
        internal ushort au16TabLss10;
        internal ushort au16TabLss11;
        internal ushort au16TabLss12;
        internal ushort au16TabLss13;
        internal ushort au16TabLss14;
        internal ushort au16TabLss15;
        internal ushort au16TabLss16;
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
        /// <summary>
        /// Seventeen ushort fields numbered 00 to 16 make a 34-byte run. CalculationStructureI500
        /// declares the same count and type, though at a different offset.
        /// </summary>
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
        /// Twenty single-byte fields in order 00 to 19 form a 20-byte run. CharSet applies only to
        /// char and string fields, so these bytes are stored as raw values with no text conversion.
        /// </summary>
        internal byte pu8Seriennummer00;
        internal byte pu8Seriennummer01;
        internal byte pu8Seriennummer02;
        internal byte pu8Seriennummer03;
        internal byte pu8Seriennummer04;
        internal byte pu8Seriennummer05;
        internal byte pu8Seriennummer06;
        internal byte pu8Seriennummer07;
        internal byte pu8Seriennummer08;
        internal byte pu8Seriennummer09;
        internal byte pu8Seriennummer10;
        internal byte pu8Seriennummer11;
        internal byte pu8Seriennummer12;
        internal byte pu8Seriennummer13;
        internal byte pu8Seriennummer14;
        internal byte pu8Seriennummer15;
        internal byte pu8Seriennummer16;
        internal byte pu8Seriennummer17;
        internal byte pu8Seriennummer18;
        internal byte pu8Seriennummer19;
        /// <summary>
        /// A second run of 20 bytes immediately follows the first. Together the two runs make the
        /// final 40 contiguous bytes of the struct.
        /// </summary>
        internal byte pu8SeriennummerOld00;
        internal byte pu8SeriennummerOld01;
        internal byte pu8SeriennummerOld02;
        internal byte pu8SeriennummerOld03;
        internal byte pu8SeriennummerOld04;
        internal byte pu8SeriennummerOld05;
        internal byte pu8SeriennummerOld06;
        internal byte pu8SeriennummerOld07;
        internal byte pu8SeriennummerOld08;
        internal byte pu8SeriennummerOld09;
        internal byte pu8SeriennummerOld10;
        internal byte pu8SeriennummerOld11;
        internal byte pu8SeriennummerOld12;
        internal byte pu8SeriennummerOld13;
        internal byte pu8SeriennummerOld14;
        internal byte pu8SeriennummerOld15;
        internal byte pu8SeriennummerOld16;
        internal byte pu8SeriennummerOld17;
        internal byte pu8SeriennummerOld18;
        internal byte pu8SeriennummerOld19;
    }

    #endregion

    #region private I500

    /// <summary>
    /// Follows the same Pack = 1 sequential rule with a different field set and order. The first
    /// seven bytes match CalculationStructure: one byte, then three shorts at 1, 3 and 5. Here,
    /// though, u8AuswahlRegelung takes offset 7 and s32Imax offset 8. From offset 7 on, the
    /// positions of fields with matching names differ between the two structs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    internal struct CalculationStructureI500
    {
        internal byte u8DriveModeSelection;
        internal short s16CurrentUfTestmode;
        internal short s16FrequencyUfTestmode;
        internal short s16AngleUfTestmode;
        internal byte u8AuswahlRegelung;
        internal int s32Imax;
        /// <summary>
        /// Running sum: s32Imax ends at 12, so u16MotorType is at 12, u32VpStromregler at 14,
        /// u32TnStromregler at 18 and u8AuswahlStromregler at 22.
        /// </summary>
        internal ushort u16MotorType;
        internal uint u32VpStromregler;
        internal uint u32TnStromregler;

        internal byte u8AuswahlStromregler;

        /// <summary>
        /// Four consecutive uint fields occupy offsets 23 to 38, in the order D gain, D reset, Q
        /// gain, Q reset. They start at an odd offset because a single byte precedes them.
        /// </summary>
        internal uint u32VpStromreglerD;
        internal uint u32TnStromreglerD;
        internal uint u32VpStromreglerQ;
        internal uint u32TnStromreglerQ;
        internal uint u32Hauptinduktivitaet;
        internal uint u32Rotorwiderstand;
        internal uint u32Staenderwiderstand;
        internal uint u32Streuinduktivitaet;
        internal ushort u16Motornennfrequenz;
        internal ushort u16Motornenndrehzahl;
        internal byte u8ZpMotor;
        internal ushort u16Motornennleistung;
        internal ushort u16Motornennspannung;
        internal ushort u16MotornennCosphi;
        internal ushort u16Magnetisierungsstrom;
        internal ushort u16NennschlupfFrequenz;
        internal uint u32EmkKonstante;
        internal uint u32_Ld;
        internal uint u32_Lq;
        internal ushort u16DrzFilterzeitkonst;
        internal ushort u16DCBrakeCurrentPerc;
        internal byte u8VF_Characteristic;
        internal ushort u16Bezugsfrequenz;
        internal ushort u16Bezugsspannung;
        /// <summary>
        /// The Mid pair is declared spanning-voltage first, then frequency, which is the reverse of
        /// the Bezugsfrequenz, Bezugsspannung order just above. Swapping either pair would exchange
        /// their offsets.
        /// </summary>
        internal ushort u16BezugsspannungMid;
        internal ushort u16BezugsfrequenzMid;

        internal uint u32ImaxCtrlVp;
        internal uint u32ImaxCtrlTn;
        internal ushort u16VFCTorqueLimGainAdaption;
        internal short s16SlipCompensationV;
        internal ushort u16SlipCompensationT;
        internal short s16OscillationDampingV;
        internal ushort u16OscillationDampingT;
        internal ushort u16OscillationDampingLimit;
        internal short s16OverridePointFieldWeak;
        /// <summary>
        /// A single byte between two shorts; with Pack = 1 no filler byte surrounds it.
        /// </summary>
        internal byte u8minVoltageFixed;
        internal short s16VfcEcoUmax;
        internal short s16VfcEcoCosPhiAct;
        internal ushort u16VpSlipCtrl;
        internal ushort u16TnSlipCtrl;
        internal ushort u16LimitSlipCtrl;

        internal uint u32SlvcVp;
        internal uint u32SlvcTn;
        internal uint u32SlvcFeedforwardQ;
        internal uint u32SlvcFeedforwardD;
        internal ushort u16Fieldweak;
        internal ushort u16TF_DCmeasure;
        internal ushort u16TF_MVmeasure;
        internal uint u32VPFieldweak;
        internal uint u32TNFieldweak;
        internal uint u32TNPSMFieldweak;
        internal uint u32VPField;
        internal ushort u16TNField;

        /// <summary>
        /// A byte followed directly by a ushort; no padding is inserted between them.
        /// </summary>
        internal byte u8MotPhaseFailMinCur;
        internal ushort u16MotPhaseFailVoltage;
        internal ushort u16FlyingRestartTi;
        internal short s16FlyingRestartStartFreq;
        internal ushort u16FlyingRestartCurrent;
        internal byte u8FlyingRestartActivate;

        internal uint u32InennMot;
        internal uint u32MnennMot;
        internal uint u32VpDrehzahlregler;
        internal ushort u16TnDrehzahlregler;
        internal ushort u16TdDrehzahlregler;

        internal byte u8PolePosIdWOMoveStartup;
        internal ushort u16PolePosIdWOMoveAdjFac;
        internal uint u32InertiaMotor;
        internal uint u32InertiaLoad;
        internal byte u8Coupling;
        internal byte u8ProgressDeviceCommand;

        internal byte u8I2xtLowSpeedComp;

        internal uint u32SpeedLimitation;
        /// <summary>
        /// A signed short, range -32768 to 32767. The two uint fields after it are unsigned
        /// four-byte values, so each field's sign follows its declared type.
        /// </summary>
        internal short targetVelocityRPM;
        internal uint velocityMinAmount;
        internal uint velocityMaxAmount;
        internal uint u32AccSpeed;
        internal ushort u16AccTime;
        internal uint u32DecSpeed;
        internal ushort u16DecTime;
        internal ushort u16MLimMax;
        internal ushort u16MLimPositive;
        internal ushort u16MLimNegative;

        internal ushort u16MaxSpeedLevel;

        internal ushort u16UltimateCurrent;
        internal ushort u16LanrovelStatusword;
        internal ushort u16IdentStatusword;
        internal ushort u16LanrovelStatusword2;

        internal uint u32QspDecLinRampe;
        internal uint u32EncoderInk;
        internal ushort u16AxisRatedCurrent;
        internal ushort u16AxisMaximumCurrent;

        internal ushort u16I2xtActValue;

        internal ushort u16I2xtThresholdError;

        internal ushort u16AtSpeedWindowPercentage;

        internal byte u8Spannungsreserve;

        internal ushort u16Bereichswechsel;
        internal ushort u16GainGWM;
        internal ushort u16ResetTimeGWM;
        internal ushort u16DecoupleTimeGWM;
        internal ushort u16MotornennCosphiMinPercent;

        internal ushort u16CurrentAcceleration;
        internal ushort u16CurrentStandStill;
        internal byte u8MethodLowSpeedRange;

        /// <summary>
        /// Eleven shorts (22 bytes) are followed by eleven ints (44 bytes). Unlike
        /// CalculationStructure, the voltage entries here are signed, so a value above 2147483647
        /// cannot be held.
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
        internal int s32VF_Curve_Volt00;
        internal int s32VF_Curve_Volt01;
        internal int s32VF_Curve_Volt02;
        internal int s32VF_Curve_Volt03;
        internal int s32VF_Curve_Volt04;
        internal int s32VF_Curve_Volt05;
        internal int s32VF_Curve_Volt06;
        internal int s32VF_Curve_Volt07;
        internal int s32VF_Curve_Volt08;
        internal int s32VF_Curve_Volt09;
        internal int s32VF_Curve_Volt10;
        /// <summary>
        /// Seventeen ushort fields, 34 bytes, numbered 00 to 16 in memory order.
        /// </summary>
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
        /// Last field of the struct. Adding a field after it changes only the total size. Inserting
        /// one anywhere above shifts every later offset, including this one.
        /// </summary>
        internal byte u8MotorMountingDir;
    }

    #endregion
}
