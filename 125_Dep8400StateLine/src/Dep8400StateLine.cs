/*
 * Rewrites blocks of configuration values through an IDependencyFacade when one of two selector
 * codes changes. Config5 runs for a non-zero value on base code 5: it finds a profile in Cfg,
 * zeroes the CfgCodes ranges and several fixed ranges, then writes that profile's CfgDat and
 * ParDat rows. Both handlers then combine codes 5 and 7: when code 5 holds 1000 and code 7 holds
 * 10, 20, 30 or 40, the matching block of 458, 620, 621, 700, 701, 2994 and 2995 values is
 * written. Config5 reads the current value of code 7 and Config7 reads code 5, so whichever of the
 * two is set last writes the block. Every code read or written is shifted by the triggering code's
 * bucket start (0, 3000, 6000 or 9000).
 */
using System;

using Lanrovel.Contracts.Dependencies;


namespace Dep8400StateLine 
{

	/// <summary>
	/// Holds only static tables and static handlers; the arrays are shared by all callers and are
	/// only read by the code shown.
	/// </summary>
	public class Dep8400StateLine
	{
		#region Constructor

		/// <summary>
		/// Has nothing to set up, since Config5 and Config7 are static and need no instance.
		/// </summary>
		public Dep8400StateLine()
		{

		}
		#endregion

		/// <summary>
		/// Maps a code to the start of its 3000-wide bucket, so one base code can be addressed in
		/// up to four parallel ranges. Example: 6007 is not below 6000 but is below 9000, so 6000
		/// is returned. Every code of 9000 or more maps to 9000, and negative codes map to 0.
		/// </summary>
		private static int GetCodeOffset (int code)
		{
			// The bounds are tested from the lowest up, so the first bound the code falls under
			// decides; each boundary value (3000, 6000, 9000) belongs to the higher bucket.
			if (code < 3000)      {return 0   ;}
			else if (code < 6000) {return 3000;}
			else if (code < 9000) {return 6000;}
			else                  {return 9000;}
		}
		
		/// <summary>
		/// Removes the bucket start from a code. Example: 3005 gives 3005 - 3000 = 5, but 12005
		/// gives 12005 - 9000 = 3005, so codes from 12000 upward never reduce to a small base.
		/// </summary>
		private static int GetBaseCode (int code)
		{
			// Uses GetCodeOffset so the base and the offset always come from the same bucket
			// choice.
			return code - GetCodeOffset(code);
		}

		/// <summary>
		/// Profile rows for selector value 1000. Config5 adds the bucket offset to each row's code
		/// and writes its value in array order after the clearing step. Some values are built by
		/// addition: 65 + 86 = 151 and 65 + 86 + 1 = 152 for 455, 6000 + 36000 + 7 = 42007 for 611
		/// subcode 16, and 300 + 31801 + 5 = 32106 for 706 subcode 2. The numbers stored under 455
		/// reappear as the subcodes of the 2994 rows near the end, so keep both sides in step when
		/// changing either.
		/// </summary>
		private static CfgDat[] CfgDat1000 = new CfgDat[]
		{
		//  ## Motortyp und allgemeine Parameter ##
		
			//MotorTyp: CBA
			new CfgDat( 455, 1,          65+86       , 1)  ,    //C00036[1] = 151   // DMARK1
			new CfgDat( 455, 2,               51   , 1)  ,    //C00036[2] = 51    // Spannung
			new CfgDat( 455, 3,               52   , 1)  ,    //C00036[3] = 52    // Stromart
			new CfgDat( 455, 4,               68   , 1)  ,    //C00036[4] = 68    // Stromlimit
			new CfgDat( 455, 5,               43   , 1)  ,    //C00036[5] = 43    // Drehzahlgrenze
			new CfgDat( 455, 6,               36   , 1)  ,    //C00036[6] = 36    // Nennspannung
			new CfgDat( 455, 7,               44   , 1)  ,    //C00036[7] = 44    // Nenndrehzahl
			new CfgDat( 455, 8,               33   , 1)  ,    //C00036[8] = 33    // Cos Phi
			new CfgDat( 455, 9,               32   , 1)  ,    //C00036[9] = 32    // Leistung
			new CfgDat( 455, 10,              23   , 1)  ,    //C00036[10] = 23   // Frequenz
			new CfgDat( 455, 11,              64   , 1)  ,    //C00036[11] = 64   // Strom
			new CfgDat( 455, 12,              69   , 1)  ,    //C00036[12] = 69   // Motorpolpaarzahl
			new CfgDat( 455, 13,              34   , 1)  ,    //C00036[13] = 34   // Wirkungsgrad
			new CfgDat( 455, 14,              66   , 1)  ,    //C00036[14] = 66   // Motortyp
			new CfgDat( 455, 15,              65   , 1)  ,    //C00036[15] = 65   // Motorregelungsart
			new CfgDat( 455, 16,              54   , 1)  ,    //C00036[16] = 54   // Max.Drehzahl
			new CfgDat( 455, 17,          65+86+1  , 1)  ,    //C00036[17] = 152  // 
			
			new CfgDat( 456, 1,               1    , 1)  ,    //C00037[1] = 1     // 
			
		//  ## Drehzahlregler-Optimierung ##
		   
			//Drehzahloptimierung (Lage)
			new CfgDat( 611, 36,        6000+36000    , 1)  ,    //C00218[36] = 42000   // MCTRL_nLoadFdCtrlON_01v00
			new CfgDat( 611, 37,        6000+36000+1  , 1)  ,    //C00218[37] = 42001   // MCTRL_rFdPreLoad_01v00
			new CfgDat( 611, 33,        6000+36000+2  , 1)  ,    //C00218[33] = 42002   // MCTRL_Jmot_01v00
			new CfgDat( 611, 14,        6000+36000+4  , 1)  ,    //C00218[14] = 42004   // MCTRL_K_Jm_01v00
			new CfgDat( 611, 15,        6000+36000+5  , 1)  ,    //C00218[15] = 42005   // MCTRL_TAcc_01v00
			new CfgDat( 611, 16,        6000+36000+7  , 1)  ,    //C00218[16] = 42007   // MCTRL_TAccPercent_01v00
			new CfgDat( 611, 17,        6000+36000+8  , 1)  ,    //C00218[17] = 42008   // MCTRL_TAEAccX1TAcc100_01v00
			new CfgDat( 611, 18,        6000+36000+9  , 1)  ,    //C00218[18] = 42009   // MCTRL_TAEAccY1Macc100_01v00
			new CfgDat( 611, 19,        6000+36000+10 , 1)  ,    //C00218[19] = 42010   // MCTRL_TAEAccX2TAcc10_01v00
			new CfgDat( 611, 20,        6000+36000+11 , 1)  ,    //C00218[20] = 42011   // MCTRL_TAEAccY2Macc10_01v00
			new CfgDat( 611, 21,        6000+36000+12 , 1)  ,    //C00218[21] = 42012   // MCTRL_TAEAccX3TAcc30_01v00
			new CfgDat( 611, 22,        6000+36000+13 , 1)  ,    //C00218[22] = 42013   // MCTRL_TAEAccY3Macc30_01v00
			new CfgDat( 611, 23,        6000+36000+14 , 1)  ,    //C00218[23] = 42014   // MCTRL_TAEAccX4TAcc50_01v00
			new CfgDat( 611, 24,        6000+36000+15 , 1)  ,    //C00218[24] = 42015   // MCTRL_TAEAccY4Macc50_01v00
			new CfgDat( 611, 27,        32200        , 1)  ,    //C00218[27] = 32200   // CONFIGURABLE_31_01v00
			new CfgDat( 611, 30,        32202        , 1)  ,    //C00218[30] = 32202   // CONFIGURABLE_33_01v00
			new CfgDat( 611, 31,        32201        , 1)  ,    //C00218[31] = 32201   // CONFIGURABLE_32_01v00
			new CfgDat( 611, 34,        32203        , 1)  ,    //C00218[34] = 32203   // CONFIGURABLE_34_01v00
			new CfgDat( 611, 73,        42017        , 1)  ,    //C00218[73] = 42017   // MCTRL_I_MS_INR_01v00  /   Zustimmung
			new CfgDat( 611, 72,        42018        , 1)  ,    //C00218[72] = 42018   // MCTRL_PredictCtrl_01v00
			new CfgDat( 611, 74,        42019        , 1)  ,    //C00218[74] = 42019   // MCTRL_I_PREDICT_01  /   Zustimmung
			new CfgDat( 611, 79,        6000+36000+3  , 1)  ,    //C00218[79] = 42003   // MCTRL_nLoadFdCtrl_01v00
			new CfgDat( 611, 80,        42020        , 1)  ,    //C00218[80] = 42020   // MCTRL_rFixedBoostStart_01v00
			new CfgDat( 611, 86,        42021        , 1)  ,    //C00218[86] = 42021   // MCTRL_nLoadBrakeCtrl_01v00
			new CfgDat( 611, 87,        42022        , 1)  ,    //C00218[87] = 42022   // MCTRL_nLoadBrake_01v00
			new CfgDat( 611, 13,        42023        , 1)  ,    //C00218[13] = 42023   // MCTRL_FrictionCurveCtrl_01v00
			new CfgDat( 611, 66,        42024        , 1)  ,    //C00218[66] = 42024   // MCTRL_TAccTimeScale_01v00
			new CfgDat( 611, 63,        42025        , 1)  ,    //C00218[63] = 42025   // MCTRL_nLoadBrake_FMax_01v00    /   FMax
			new CfgDat( 611, 64,        42026        , 1)  ,    //C00218[64] = 42026   // MCTRL_nLoadBrake_FMin_01v00    /   FMin
			new CfgDat( 611, 65,        42027        , 1)  ,    //C00218[65] = 42027   // MCTRL_nLoadBrakeY2_01v00       /   Vorspannung
			
			new CfgDat( 611, 26,        32023        , 1)  ,    //C00218[26] = 32023   // CONFIGURABLE_30_01v00
			
		//  ## Sollwerteinrichtung ##
			new CfgDat( 706, 1,         300+31801    , 1)  ,    //C00249[1] = 32101   // REFSELB_bTorqueLmt_01   /  Zustimmung
			new CfgDat( 706, 2,         300+31801+5  , 1)  ,    //C00249[2] = 32106   // REFSELB_bFixedSpOn_01   /  Zustimmung
			new CfgDat( 706, 3,         300+31801+9  , 1)  ,    //C00249[3] = 32110   // REFSELB_bFixedSp_01     /  Zustimmung
			new CfgDat( 706, 4,         32022        , 1)  ,    //C00249[4] = 32022   // REFSELB_bTorqueLmt_Offset_01_01v00
			new CfgDat( 706, 5,         32112        , 1)  ,    //C00249[5] = 32112   // REFSELB_bFixedSp_Offset_01_01v00
			new CfgDat( 706, 6,         32113        , 1)  ,    //C00249[6] = 32113   // REFSELB_bFixedSp_Min_01_01v00
			
			new CfgDat( 706, 18,        32006        , 1)  ,    //C00249[18] = 32006  // REFSELB_T_CurrentLoadChange_e

			new CfgDat( 706, 19,        36016        , 1)  ,    //C00367[19] = 36016   // RFG1_SHelp_01v00
			new CfgDat( 706, 10,        36019        , 1)  ,    //C00367[10] = 36019   // RFG1_SpTgt_01v00
			new CfgDat( 706, 11,        36020        , 1)  ,    //C00367[11] = 36020   // RFG1_SpInvertSpSource_01_01v00
			new CfgDat( 706, 12,        36021        , 1)  ,    //C00367[12] = 36021   // RFG1_SpRefSelSource_01_01v00
			new CfgDat( 706, 13,        36022        , 1)  ,    //C00367[13] = 36022   // RFG1_bStop_01
			new CfgDat( 706, 8,         36012        , 1)  ,    //C00367[8] = 36012    // RFG1_SpFix1Source_01_01v00
			new CfgDat( 706, 9,         36017        , 1)  ,    //C00367[9] = 36017    // RFG1_SpMaxSpeed_01_01v00
			
			new CfgDat( 706, 14,        32204        , 1)  ,    //C00249[14] = 32204   // REFSELB_nSetpConfig3_01v00 /  Zustimmung
			new CfgDat( 706, 15,        32205        , 1)  ,    //C00249[15] = 32205   // REFSELB_nSetpConfig4_01v00 /  Zustimmung
			new CfgDat( 706, 16,        36013        , 1)  ,    //C00367[16] = 36013   // RFG1_SpFix2Source_01_01v00

			new CfgDat( 706, 20,        36014        , 1)  ,    //C00367[20] = 36014    // RFG1_SpFix3Source_01_01v00
			
		//  ## Wirkrichtungsumkehr ##
		   
			//Wirkrichtungsumkehr über Rechtslauf-Drehfeld
			new CfgDat( 610, 37,        42000        , 1)  ,    //C00217[37] = 42000   // MCTRL_nLoadFdCtrlON_01v00
			new CfgDat( 610, 38,        42001        , 1)  ,    //C00217[38] = 42001   // MCTRL_rFdPreLoad_01v00
			new CfgDat( 610, 28,        42003        , 1)  ,    //C00217[28] = 42003   // MCTRL_nLoadFdCtrl_01v00
			new CfgDat( 610, 29,        42002        , 1)  ,    //C00217[29] = 42002   // MCTRL_Jmot_01v00
			new CfgDat( 610, 62,        42004        , 1)  ,    //C00217[62] = 42004   // MCTRL_K_Jm_01v00
			new CfgDat( 610, 61,        36025        , 1)  ,    //C00217[61] = 36025   // DIGOUT3_Unit_01_End
			new CfgDat( 610, 80,        42005        , 1)  ,    //C00217[80] = 42005   // MCTRL_TAcc_01v00
			new CfgDat( 610, 34,        36019        , 1)  ,    //C00217[34] = 36019   // DIGIN4_Unit_01_Begin
			new CfgDat( 610, 36,        36005        , 1)  ,    //C00217[36] = 36005   // REFSELB_nSetpSel_01v00
			new CfgDat( 610, 56,        42006        , 1)  ,    //C00217[56] = 42006   // MCTRL_TAccPercent_01v00
			new CfgDat( 610, 12,        42010        , 1)  ,    //C00217[12] = 42010   // MCTRL_TAEAccX2TAcc10_01v00
			new CfgDat( 610, 13,        42011        , 1)  ,    //C00217[13] = 42011   // MCTRL_TAEAccY2Macc10_01v00
			new CfgDat( 610, 57,        42007        , 1)  ,    //C00217[57] = 42007   // MCTRL_TAccPercentFixed_01v00
			new CfgDat( 610, 63,        36018        , 1)  ,    //C00217[63] = 36018   // FIXSETP2_ON_01_End
			new CfgDat( 610, 72,        36020        , 1)  ,    //C00217[72] = 36020   // DIGOUT4_Unit_01_End
			new CfgDat( 610, 19,        32200        , 1)  ,    //C00217[19] = 32200   // CONFIGURABLE_31_01v00       / Drehrichtungsumkehr bei Linkslauf
			new CfgDat( 610, 24,        32201        , 1)  ,    //C00217[24] = 32201   // CONFIGURABLE_32_01v00       / Drehrichtungsumkehr bei Rechtslauf
			new CfgDat( 610, 22,        32202        , 1)  ,    //C00217[22] = 32202   // CONFIGURABLE_33_01v00       / Fahrfreigabe
			new CfgDat( 610, 27,        32203        , 1)  ,    //C00217[27] = 32203   // CONFIGURABLE_34_01v00
			new CfgDat( 610, 30,        32204        , 1)  ,    //C00217[30] = 32204   // CONFIGURABLE_35_01v00
			new CfgDat( 610, 31,        32205        , 1)  ,    //C00217[31] = 32205   // CONFIGURABLE_36_01v00
			new CfgDat( 610, 81,        36004        , 1)  ,    //C00217[81] = 36004   // FIXSETP_nN_01v00
			new CfgDat( 610, 82,        42012        , 1)  ,    //C00217[82] = 42012   // MCTRL_TAEAccX3TAcc30_01v00
			new CfgDat( 610, 14,        42008        , 1)  ,    //C00217[14] = 42008   // MCTRL_TAEAccX1TAcc100_01v00
			new CfgDat( 610, 15,        42009        , 1)  ,    //C00217[15] = 42009   // MCTRL_TAEAccY1Macc100_01v00
			new CfgDat( 610, 16,        42013        , 1)  ,    //C00217[16] = 42013   // MCTRL_TAEAccY3Macc30_01v00
			new CfgDat( 610, 17,        42014        , 1)  ,    //C00217[17] = 42014   // MCTRL_TAEAccX4TAcc50_01v00
			new CfgDat( 610, 33,        32018        , 1)  ,    //C00217[33] = 32018   // MLP_ActMot_0_n_01v00
			new CfgDat( 610, 67,        42015        , 1)  ,    //C00217[67] = 42015   // MCTRL_TAEAccY4Macc50_01v00
			new CfgDat( 610, 41,        32000        , 1)  ,    //C00217[41] = 32000   // ANIN2_Offset_01v00
			new CfgDat( 610, 42,        36032        , 1)  ,    //C00217[42] = 36032   // CONTROL_ON_01_End
			
			new CfgDat( 705, 1,         300+31800    , 1)  ,    //C00245[1] = 32100   // BRAKE_W_01v00
			new CfgDat( 705, 2,         300+31800+1  , 1)  ,    //C00245[2] = 32101   // BRAKE_n_01v00
			new CfgDat( 705, 3,         32007        , 1)  ,    //C00245[3] = 32007   // BRAKE_T_RELEASE_e
			new CfgDat( 705, 4,         32000        , 1)  ,    //C00245[4] = 32000   // BRAKE_MODE_e
			new CfgDat( 705, 15,        32202        , 1)  ,    //C00245[15] = 32202  // BRAKE_Config1_01v00
			new CfgDat( 705, 5,         32004        , 1)  ,    //C00245[5] = 32004   // BRAKE_Sel_e
			new CfgDat( 705, 6,         32006        , 1) ,     //C00245[6] = 32006   // BRAKE_bRelease_01
			
			new CfgDat( 705, 10,        36021        , 1)  ,    //C00363[10] = 36021  // RFGLOAD_bStop_01
			new CfgDat( 705, 11,        36022        , 1)  ,    //C00363[11] = 36022  // RFGLOAD_Mode_e
			new CfgDat( 705, 12,        36027        , 1)  ,    //C00363[12] = 36027  // RFGLOAD_OutFct_e
			new CfgDat( 705, 13,        36028        , 1)  ,    //C00363[13] = 36028  // RFGLOAD_bAccelHold_01
			new CfgDat( 705, 14,        32012        , 1)  ,    //C00245[14] = 32012  // BRAKE_n2_01v00
			new CfgDat( 705, 7,         36013        , 1)  ,    //C00363[7] = 36013   // RFGLOAD_EditMode_e
			new CfgDat( 705, 8,         36011        , 1)  ,    //C00363[8] = 36011   // RFGLOAD_Activate_e           /   Freigabe
			new CfgDat( 705, 9,         36029        , 1)   ,   //C00363[9] = 36029   // RFGLOAD_wN_01_01v00

		//  ## Festwerte ##
			new CfgDat( 2994, 151,      1077215242   , 1)  ,
			new CfgDat( 2994, 51,       1079050288   , 1)  ,
			new CfgDat( 2994, 52,       1080754290   , 1)  ,
			new CfgDat( 2994, 68,       1078788143   , 1)  ,
			new CfgDat( 2994, 43,       1080229960   , 1)  ,
			new CfgDat( 2994, 36,       1078657167   , 1)  ,
			new CfgDat( 2994, 44,       1078067386   , 1)  ,
			new CfgDat( 2994, 33,       1081180209   , 1)  ,
			new CfgDat( 2994, 32,       1081540681   , 1)  ,
			new CfgDat( 2994, 23,       1081999479   , 1)  ,
			new CfgDat( 2994, 64,       1082163345   , 1)  ,
			new CfgDat( 2994, 69,       1081802848   , 1)  ,
			new CfgDat( 2994, 34,       1082556585   , 1)  ,
			new CfgDat( 2994, 66,       1077969253   , 1)  ,
			new CfgDat( 2994, 65,       1077444935   , 1)  ,
			new CfgDat( 2994, 54,       1075478854   , 1)  ,
			new CfgDat( 2994, 152,      1073906055   , 1)  ,
			new CfgDat( 2994, 100,      1074987284   , 1)  ,
			new CfgDat( 2994, 101,      1076691162   , 1)  ,
			new CfgDat( 2994, 102,      1073905774   , 1)  ,

			new CfgDat( 0, 0,           0            , 0)  ,    //-
		}; 

		/// <summary>
		/// Parameter rows for the 1000 profile. Config5 writes them right after the CfgDat rows,
		/// using the same offset rule. They set codes 13, 12 and 11 at subcode 0 to 5.0, 5.0 and
		/// 1500.0.
		/// </summary>
		private static ParDat[] ParDat1000 = new ParDat[]
		{
			//MotorTyp: CBA
			new ParDat(   13, 0,    5.0      ),  //P00040[0] = 5.0  		
			new ParDat(   12, 0,    5.0      ),  //P00039[0] = 5.0  		
			new ParDat(   11, 0,    1500.0   ),  //P00038[0] = 1500  	
			new ParDat(   0, 0,     0.0      ),  //-  
		};

		/// <summary>
		/// Profile rows for selector value 2000. They only write 0 to 455 subcode 1, 458 subcode 1
		/// and 611 subcode 41, all of which the clearing step has already zeroed. Because the
		/// fixed-value blocks need value 1000, a 2000 selection ends with these rows and
		/// ParDat2000.
		/// </summary>
		private static CfgDat[] CfgDat2000 = new CfgDat[]
		{
		//  ## Motortyp und allgemeine Parameter ##
		
			//MotorTyp: AM 132 M 
			new CfgDat( 455, 1,          0       , 1)  ,    //C00036[1] = 0    // DMARK1
			                                         
		//  ## Drehzahlregler-Optimierung ##
		   
			new CfgDat( 458, 1,          0       , 1)  ,    //C00037[1] = 0     
			                                         
			new CfgDat( 611, 41,         0       , 1)  ,	//MCTRL_nLoad_Gain_01v00
			
			new CfgDat( 0, 0,            0       , 0)  ,    //-
		}; 

		/// <summary>
		/// Parameter rows for the 2000 profile. They hold the same code, subcode and value triples
		/// as ParDat1000, so both profiles leave codes 11 to 13 identical.
		/// </summary>
		private static ParDat[] ParDat2000 = new ParDat[]
		{
			//MotorTyp: AM 132 M 
			new ParDat(   13, 0,    5.0      ),   //P00040[0] = 5.0  		
			new ParDat(   12, 0,    5.0      ),   //P00039[0] = 5.0  		
			new ParDat(   11, 0,    1500.0   ),   //P00038[0] = 1500  		
			new ParDat(   0, 0,     0.0      ),   //-  		
		}; 

		/// <summary>
		/// Profile rows for selector value 10. The numbers put into 455 subcode 1 (36) and 458
		/// subcodes 1 to 5 (100, 105, 103, 106, 15) are exactly the subcodes of the 2994 rows at
		/// the end, the same pairing the 1000 profile uses. It also sets several 610 and 611
		/// subcodes to values such as 16000, 20000 and 36018.
		/// </summary>
		private static CfgDat[] CfgDat0010 = new CfgDat[]
		{

			//Debug 
			new CfgDat( 455, 1,         36       , 1)  ,
			new CfgDat( 456, 1,         1       , 1)  ,
			new CfgDat( 458, 1,         100        , 1)  ,
		
			new CfgDat( 458, 2,         105        , 1)  ,
			new CfgDat( 458, 3,         103       , 1)  ,
			new CfgDat( 458, 4,         106        , 1)  ,
			new CfgDat( 458, 5,         15        , 1)  ,
			
			new CfgDat( 610, 19,        36018        , 1)  ,    //C00217[19] = 36018   // FIXSETP2_ON_01_End
			new CfgDat( 610, 36,        16000        , 1)  ,    // 16000: nSetp1
			new CfgDat( 610, 24,        36018        , 1)  ,
			new CfgDat( 610, 30,        20001        , 1)  ,
			new CfgDat( 610, 31,        20000        , 1)  ,    // 20000: Fahrfreigabe
			
			new CfgDat( 611, 16,        16001        , 1)  ,
			new CfgDat( 611, 17,        16002        , 1)  ,
			
			new CfgDat( 2994, 15,      1074823261     , 1)  ,
			new CfgDat( 2994, 36,      1074167863     , 1)  ,
			new CfgDat( 2994, 100,     1074167922     , 1)  ,
			new CfgDat( 2994, 103,     1074298883     , 1)  ,
			new CfgDat( 2994, 105,     1075707935     , 1)  ,
			new CfgDat( 2994, 106,     1074298971     , 1)  ,

			new CfgDat( 0, 0,          0              , 0)  ,    //-
		}; 

		/// <summary>
		/// Parameter rows for the 10 profile, with the same triples as the other two profiles.
		/// </summary>
		private static ParDat[] ParDat0010 = new ParDat[]
		{
			//Debug 
			new ParDat(   13, 0,    5.0     ),   //P00040[0] = 5.0  		
			new ParDat(   12, 0,    5.0     ),   //P00039[0] = 5.0  		
			new ParDat(   11, 0,    1500.0  ),   //P00038[0] = 1500  		
			new ParDat(   0, 0,    0.0     ),   //-  
		}; 

		/// <summary>
		/// Code ranges that Config5 zeroes before applying a profile. Each row is {code, length},
		/// and the loop clears subcodes 1 up to length - 1: {610, 86} clears 1 to 85, and {612, 2}
		/// clears only subcode 1. The {0, 0} row stops the loop, so any row placed after it is
		/// ignored.
		/// </summary>
		private static int[][] CfgCodes = new int[][] 
		{
			new int[]{610, 86}     /*    C00610   1 .. 86      */,
			new int[]{611, 105}    /*    C00611   1 .. 105     */,
			new int[]{612, 2}      /*    C00612[1 .. 2]     */,
			new int[]{620, 37}     /*    C00620   1 .. 37      */,
			new int[]{621, 92}     /*    C00621   1 .. 92      */,
			new int[]{700, 16}     /*    C00700   1 .. 16      */,
			new int[]{701, 27}     /*    C00701   1 .. 27      */,
			new int[]{705, 16}     /*    C00705   1 .. 16      */,
			new int[]{706, 21}     /*    C00706   1 .. 21      */,
			new int[]{0, 0},  //---
		};

		#region Table
		/// <summary>
		/// Profile index searched by Config5. Each entry pairs the selector value that picks it
		/// with its CfgDat and ParDat arrays. The search stops at the first matching entry, so a
		/// duplicate selector value would make later entries unreachable.
		/// </summary>
		private static CfgTab[] Cfg = new CfgTab[]
		{
			new CfgTab(  10.0    ,    CfgDat0010 ,   ParDat0010 ),
			new CfgTab(  1000.0  ,    CfgDat1000 ,   ParDat1000 ),
			new CfgTab(  2000.0  ,    CfgDat2000 ,   ParDat2000 ),
		};
		#endregion

		#region Function

		/// <summary>
		/// Handles a new value on base code 5. If the non-zero value matches a Cfg entry, it zeroes
		/// the CfgCodes ranges and codes 455, 458, 610, 611, 620 and 621, then writes that
		/// profile's rows, all shifted by the trigger's bucket offset. Afterwards, whether or not a
		/// profile matched, it reads code 7 in the same bucket. If code 7 is non-zero, 700 and 701
		/// are zeroed; if the new value is also 1000 and code 7 holds 10, 20, 30 or 40, the
		/// matching fixed block is written. Config7 handles the same pair when code 7 is set last.
		/// </summary>
		public static void Config5(IDependencyFacade dependencyFacade)
        {
            // Bucket start of the triggering code, for example 3000 for 3005. Every code this call
            // reads or writes is shifted by it, so the work stays inside the triggering bucket.
            int offset  =  GetCodeOffset(dependencyFacade.Code); 
			// Base code within the bucket, for example 5 for 3005; only 5 leads to any work.
			int code    =  GetBaseCode( dependencyFacade.Code);
			// New value of the triggering code as a double. It picks the profile and also gates
			// the 1000-only blocks below.
			var value   =  Convert.ToDouble( dependencyFacade.NewValue );
			
			// Together these tests accept only codes 5, 3005, 6005 and 9005; for 12005 the offset
			// is 9000 and the base is 3005, so it fails. A zero value returns without clearing
			// anything, so existing settings stay as they are.
			if ( code == 5 && dependencyFacade.Code == offset + 5 &&  value != 0 )         //cMotorenTest in und nicht 0
			{
				// Linear search over Cfg. The break below ensures at most one profile is applied.
				for (int iConfig = 0; iConfig < Cfg.Length; iConfig++)
				{		
					// The selector must equal an entry's value as Equals decides. A value with no
					// entry, such as 500, skips all clearing and profile writes but still reaches
					// the code 7 step below.
					if (Cfg[iConfig].Value.Equals(value))
					{
						// The chosen entry supplies both arrays that are written after the
						// clearing step.
						var config = Cfg[iConfig];


						//-------------------------------
						// Tabelle löschen
						//-------------------------------
						for(int NumCode = 0 ; NumCode < CfgCodes.GetLength(0) ; NumCode++)
						{
							// Code to clear, before the offset is added.
							int j_code     = CfgCodes[NumCode][0];
							// Range length; subcodes 1 to length - 1 are cleared.
							int j_ln       = CfgCodes[NumCode][1];

							// The {0, 0} row ends the scan; without this check that row would be
							// handled like the others.
							if ( j_code == 0       ) {break;} 
							// A zero length stands for a single value at subcode 0 rather than an
							// indexed range.
							if ( j_ln == 0 ) {

								dependencyFacade.SetValue( offset + j_code , 0 , 0.0 );
							} else {
								// Starts at 1 and stops before j_ln, so subcodes 0 and j_ln are
								// left untouched; for {705, 16} this clears subcodes 1 to 15.
								for (int j = 1 ; j < j_ln ; j++) {
								dependencyFacade.SetValue( offset + j_code , j , 0.0 );
								}
							}
						} // Ende: Code-Schleife

						// 455 and 458 are not in CfgCodes, so they are cleared here: subcodes 1 to
						// 49 of 455 and 1 to 39 of 458 are zeroed before the profile writes its
						// own entries.
						for (int ln = 1 ; ln < 50 ; ln++) {dependencyFacade.SetValue( offset +   455     , ln , 0.0 );}      //C00455
						for (int ln = 1 ; ln < 40 ; ln++) {dependencyFacade.SetValue( offset +   458     , ln , 0.0 );}      //C00458
						// The 610, 611, 620 and 621 loops zero the same subcode ranges as their
						// CfgCodes rows, for example 1 to 85 for 610 and 1 to 104 for 611.
						for (int ln = 1 ; ln < 86 ; ln++) {dependencyFacade.SetValue( offset +   610     , ln , 0.0 );}      //C00610
						for (int ln = 1 ; ln < 105 ; ln++) {dependencyFacade.SetValue( offset +  611     , ln , 0.0 );}      //C00611
						for (int ln = 1 ; ln < 37 ; ln++) {dependencyFacade.SetValue( offset +  620      , ln , 0.0 );}      //C00620
						for (int ln = 1 ; ln < 92 ; ln++) {dependencyFacade.SetValue( offset +  621      , ln , 0.0 );}      //C00621


						//-------------------------------
						// Auslesen der Profile
						//-------------------------------

						//Auslesen des 1. Arrays

						for (int ln = 0; ln < config.Cfg.Length; ln++)
						{
							// Rows are applied only after all clearing, so every profile value
							// survives the zeroing above; writing them before the clear would wipe
							// them.
							CfgDat cfg = config.Cfg[ln];

							// The stored code is shifted by the trigger's offset, so a change on
							// 3005 writes CfgDat1000's 455 rows to code 3455.
							dependencyFacade.SetValue( offset + cfg.Code , cfg.SubCode , Convert.ToDouble(cfg.Value) );
						}


						//Auslesen des 2. Arrays
						for (int ln = 0; ln < config.Par.Length; ln++)
						{
							// Parameter rows come after the configuration rows, so a ParDat row
							// with the same code and subcode as a CfgDat row would overwrite it.
							ParDat cfg = config.Par[ln];

							// Same offset rule as the CfgDat rows: code 13 becomes 3013 for a
							// trigger at 3005.
							dependencyFacade.SetValue( offset + cfg.Code , cfg.SubCode , Convert.ToDouble(cfg.Value) );
						}

						// Stops after the first match so that no second profile can overwrite the
						// first.
						break;
					}
				}

				// Reads the current value of base code 7 in the same bucket. This runs even when
				// no profile matched, so a value such as 500 still reaches the 700/701 clearing.
				double invalue =  Convert.ToDouble( dependencyFacade.GetValue ( offset +  7 , 0 ) );     
			
				// If code 7 is zero, 700, 701 and the fixed blocks are left untouched.
				if ( invalue != 0)
				{
					//-------------------------------
					// Festwert Löschen
					//-------------------------------


					for (int ln = 1 ; ln < 16 ; ln++) {dependencyFacade.SetValue( offset + 700 , ln , 0.0 );}    //C00700
					// Subcodes 1 to 15 of 700 and 1 to 26 of 701 are zeroed for any non-zero code
					// 7, even when the new value is not 1000 and no branch writes them back; for
					// example, value 2000 with code 7 = 20 leaves both codes empty.
					for (int ln = 1 ; ln < 27 ; ln++) {dependencyFacade.SetValue( offset + 701 , ln , 0.0 );}    //C00701



					// Block for code 7 = 10. Every branch also requires the new value to be
					// exactly 1000, so these blocks are only combined with the 1000 profile. At
					// most one branch runs because code 7 holds a single value.
					if ( invalue == 10 && value == 1000 ) //10i
					{
					
						//-------------------------------
						// Auslesen der Tabelle
						//-------------------------------

						for (int ln = 1 ; ln < 40 ; ln++) {dependencyFacade.SetValue( offset + 458 , ln , 0.0 );}       //C00458

						// 458 has just been zeroed, so afterwards only subcodes 1 to 9 hold
						// values. Each number written here is also a 2994 subcode: 100 to 102 come
						// from the 1000 profile, and the rest are written further down in this
						// branch.
						dependencyFacade.SetValue( offset + 458 , 1    , 100.0  );
						dependencyFacade.SetValue( offset + 458 , 2    , 101.0  );
						dependencyFacade.SetValue( offset + 458 , 3    , 102.0  );
						dependencyFacade.SetValue( offset + 458 , 4    , 103.0  );  
						dependencyFacade.SetValue( offset + 458 , 5    , 105.0  ); 
						dependencyFacade.SetValue( offset + 458 , 6    , 104.0  ); 
						dependencyFacade.SetValue( offset + 458 , 7    , 106.0  ); //Wirkrichtungsschalter
						dependencyFacade.SetValue( offset + 458 , 8    , 15.0   );   
						dependencyFacade.SetValue( offset + 458 , 9    , 150.0  );

						// 620 and 621 were zeroed by the 1000 profile step above, so only the
						// subcodes written here are non-zero.
						dependencyFacade.SetValue( offset + 620 , 1    , 1003.0 );	//	620	3	32204..MCTRL_I_MotLim_e..Wechsler für Stromgrenze	0	3	32204		1	S
						dependencyFacade.SetValue( offset + 621 , 1    , 1000.0 );
						dependencyFacade.SetValue( offset + 621 , 2    , 1001.0 );	//	621		"KP Motorstrom"
						// These writes must come after the 700/701 clearing above, or they would
						// be zeroed again.
						dependencyFacade.SetValue( offset + 700 , 7    , 16000.0  );                                       //  Fahrfreigabe
						dependencyFacade.SetValue( offset + 700 , 3    , 20000.0  );
						dependencyFacade.SetValue( offset + 700 , 4    , 20001.0  ); 
						// In this block 701 subcodes 4, 8, 9 and 10 receive 16002, 16003, 16000
						// and 16001.
						dependencyFacade.SetValue( offset + 701 , 4    , 16002.0  ); 
						dependencyFacade.SetValue( offset + 701 , 8    , 16003.0 );  
						dependencyFacade.SetValue( offset + 701 , 9    , 16000.0  ); 
						dependencyFacade.SetValue( offset + 701 , 10   , 16001.0  ); //    RFGLOAD_EditMode_e (echte Beschleunigung / Festwert) 

						//-------------------------------
						// Alle Festwerte schreiben
						//-------------------------------
						
						dependencyFacade.SetValue( offset + 2994 , 150  , 0x00020034);
						dependencyFacade.SetValue( offset + 2994 , 103  , 0x001C001A);
						dependencyFacade.SetValue( offset + 2994 , 104  , 0x0006005D);
						dependencyFacade.SetValue( offset + 2994 , 105  , 0x0010001A); 
						dependencyFacade.SetValue( offset + 2994 , 106  , 0x001C005D); 
						dependencyFacade.SetValue( offset + 2994 , 15   , 0x0002001A);

						// The 2995 block at subcodes 109 and 200 to 205 uses the same constants in
						// the 10, 20 and 30 branches. Literals above 0x7FFFFFFF, such as these,
						// have type uint in C#, while all the 2994 constants fit in int.
						dependencyFacade.SetValue( offset + 2995 , 109  , 0xFC1F5550);
						dependencyFacade.SetValue( offset + 2995 , 200  , 0xFCFF5555);
						dependencyFacade.SetValue( offset + 2995 , 201  , 0x00075555);
						dependencyFacade.SetValue( offset + 2995 , 202  , 0xFFF80050);
						dependencyFacade.SetValue( offset + 2995 , 203  , 0xFFFF0500);
						dependencyFacade.SetValue( offset + 2995 , 204  , 0xFFFF0000);
						dependencyFacade.SetValue( offset + 2995 , 205  , 0xFFFF5550);

					}

					// Block for code 7 = 20. It writes twelve 458 entries instead of nine and also
					// sets 620 subcodes 14, 15 and 18 and 621 subcodes 21 and 22.
					if ( invalue == 20 && value == 1000 ) //20i
					{
					
						//-------------------------------
						// Auslesen der Tabelle
						//-------------------------------
					
						for (int ln = 1 ; ln < 40 ; ln++) {dependencyFacade.SetValue( offset + 458 , ln , 0.0 );} //Leeren des Arrays C00458
					
						// This 458 list pairs with the 2994 writes at the end of this branch (16,
						// 17, 70, 71, 72, 104, 106, 15, 150) plus 100 to 102 from the 1000
						// profile.
						dependencyFacade.SetValue( offset + 458 , 1    , 100.0   );  //Eregnungsfrequenzspannung
						dependencyFacade.SetValue( offset + 458 , 2    , 101.0   );  //Statorspannung
						dependencyFacade.SetValue( offset + 458 , 3    , 102.0   );  //Stromgrenze Quadratische Drehzahlkennlinie
						dependencyFacade.SetValue( offset + 458 , 4    , 17.0    );  
						dependencyFacade.SetValue( offset + 458 , 5    , 16.0    );
						dependencyFacade.SetValue( offset + 458 , 6    , 104.0   ); 
						dependencyFacade.SetValue( offset + 458 , 7    , 106.0   ); 
						dependencyFacade.SetValue( offset + 458 , 8    , 70.0    );    //Spannungshub Punkt 1
						dependencyFacade.SetValue( offset + 458 , 9    , 71.0    ); 
						dependencyFacade.SetValue( offset + 458 , 10   , 15.0    );    //Nenndrehzahl des Motor
						dependencyFacade.SetValue( offset + 458 , 11   , 72.0    );    //Spannungshub Punkt1
						dependencyFacade.SetValue( offset + 458 , 12   , 150.0   );    //Reglerspannung (maschinel)

						// Subcodes 1, 14, 15 and 18 of 620 receive 1003, 1003, 1016 and 1000; all
						// other 620 subcodes stay at the 0 written by the profile step.
						dependencyFacade.SetValue( offset + 620 , 1    , 1003.0 );    //	620	1	32204..MCTRL_I_MotLim_e..Wechsler für Stromgrenze	0	4	32204		1	S
						dependencyFacade.SetValue( offset + 620 , 14   , 1003.0 );    //	620	14	32204..MCTRL_nMs_PATT1_01v00..PATTERN1, Richtung 1	0	2	32204		1	S
						dependencyFacade.SetValue( offset + 620 , 15   , 1016.0 );    //	620	15	34008..MCTRL_nMs_desL_01v00..Maximale Drehzahl	0	-	-		1	S
						dependencyFacade.SetValue( offset + 620 , 18   , 1000.0 );    //	620	18	25001..BRAKECONF_00_SubMxPhase_Time_01v00..Distanz der Mastergeberphasen	0	1000	25001		3	S
						dependencyFacade.SetValue( offset + 621 , 1    , 1000.0 );    //	621	1	23000..PHASE_PS_POLE_SLIP_Ctrl_Gain_01v00..KP Position	0	1000	23000		1	S
						dependencyFacade.SetValue( offset + 621 , 21   , 1000.0 );    //	621	21	9996..FCTSLIMSTAT_MaxAngleVariation_01v00..Entprellzeit	0	1000	9996		1	S
						dependencyFacade.SetValue( offset + 621 , 2    , 1001.0 );    //	621	2	23001..PHASE_PS_POLE_SLIP_Ctrl_TN_01v00..TN Position	0	1001	23001		1	S
						dependencyFacade.SetValue( offset + 621 , 22   , 1001.0 );    //	621	22	9997..FCTSLIMSTAT_StatorFluxAngle_01v00..Flussdetektier, Grundwellenschwing	0	1001	9997		1	S
						// Unlike the 10 block, 700 subcode 7 gets 20010 here, and 701 gets values
						// in the 20000 range instead of 16000 to 16003.
						dependencyFacade.SetValue( offset + 700 , 7    , 20010.0 );    //   700	7	20010..CONFIGURABLE_22_01v00..Fahrfreigabe	0	-	-		3	S
						dependencyFacade.SetValue( offset + 700 , 3    , 20000.0 );    //	700	3	20000..CONFIGURABLE_1_01v00..CON	0	300	20000		3	S
						dependencyFacade.SetValue( offset + 700 , 4    , 20001.0 );    //	700	4	20001..CONFIGURABLE_2_01v00..CON	0	300	20001		3	S
						dependencyFacade.SetValue( offset + 701 , 4    , 20003.0 );    //	701	4	16002..RFGLOAD_rStart_01v00..Einschleifrate	0	16002	-		1	S
						dependencyFacade.SetValue( offset + 701 , 8    , 20004.0 );    //	701	8	20004..CONFIGURABLE_29_01v00..bNext_AccelHold..Suche n	0	20004	20004		1	S
						dependencyFacade.SetValue( offset + 701 , 9    , 20001.0 );    //	701	9	20001..CONFIGURABLE_2_01v00..CON	0	20001	-		1	S
						dependencyFacade.SetValue( offset + 701 , 10   , 20002.0 );    //	701	10	20002..CONFIGURABLE_3_01v00..Fahr	0	20002	20002		1	S
														                            
						//-------------------------------								
						// Alle Festwerte schreiben
						//-------------------------------
						
						dependencyFacade.SetValue( offset + 2994 , 150  , 0x00020034);
						// Subcodes 16, 17 and 70 to 72 are written only in the 20 blocks. 103 and
						// 105 are not written here, matching their absence from the 458 list
						// above.
						dependencyFacade.SetValue( offset + 2994 , 16   , 0x001A0019);
						dependencyFacade.SetValue( offset + 2994 , 17   , 0x00100019);
						dependencyFacade.SetValue( offset + 2994 , 70   , 0x0012005E);
						dependencyFacade.SetValue( offset + 2994 , 71   , 0x0028005E);
						dependencyFacade.SetValue( offset + 2994 , 72   , 0x0002005E);
						dependencyFacade.SetValue( offset + 2994 , 104  , 0x000C005E); 
						dependencyFacade.SetValue( offset + 2994 , 106  , 0x0024005E); 
						dependencyFacade.SetValue( offset + 2994 , 15   , 0x00020019);

						// Same 2995 constants as the 10 branch.
						dependencyFacade.SetValue( offset + 2995 , 109  , 0xFC1F5550);
						dependencyFacade.SetValue( offset + 2995 , 200  , 0xFCFF5555);
						dependencyFacade.SetValue( offset + 2995 , 201  , 0x00075555);
						dependencyFacade.SetValue( offset + 2995 , 202  , 0xFFF80050);
						dependencyFacade.SetValue( offset + 2995 , 203  , 0xFFFF0500);
						dependencyFacade.SetValue( offset + 2995 , 204  , 0xFFFF0000);
						dependencyFacade.SetValue( offset + 2995 , 205  , 0xFFFF5550);
					
					}		//Ende: 20i							

					// Block for code 7 = 30. It sets eleven 458 entries, 700 subcodes 1, 3, 4, 7
					// and 8, and 701 subcodes 3, 4, 8, 9, 10, 21 and 22.
					if ( invalue == 30 && value == 1000 ) //30i
					{
					
						//-------------------------------
						// Auslesen der Tabelle
						//-------------------------------

						for (int ln = 1 ; ln < 40 ; ln++) {dependencyFacade.SetValue( offset + 458 , ln , 0.0 );} //Leeren des Arrays C00458
					
						// 458 entries 8 and 9 are 120 and 123, the two 2994 subcodes this branch
						// adds to those it shares with the 10 block.
						dependencyFacade.SetValue( offset + 458 , 1    , 100.0  );  //Eregnungsfrequenzspannung
						dependencyFacade.SetValue( offset + 458 , 2    , 101.0  );  //Statorspannung
						dependencyFacade.SetValue( offset + 458 , 3    , 102.0  );  //Stromgrenze Quadratische Drehzahlkennlinie
						dependencyFacade.SetValue( offset + 458 , 4    , 103.0  );  
						dependencyFacade.SetValue( offset + 458 , 5    , 105.0  );
						dependencyFacade.SetValue( offset + 458 , 6    , 104.0  ); 
						dependencyFacade.SetValue( offset + 458 , 7    , 106.0  ); 
						dependencyFacade.SetValue( offset + 458 , 8    , 120.0  );   //Grundfrequenz für Grunbdeinstellung 
						dependencyFacade.SetValue( offset + 458 , 9    , 123.0  );   
						dependencyFacade.SetValue( offset + 458 , 10   , 15.0   );   //Nenndrehzahl des Motor
						dependencyFacade.SetValue( offset + 458 , 11   , 150.0  );   //Reglerspannung (maschinel)

						// All of 620 subcodes 1 to 4 are set in this block: 1003, 1000, 1003 and
						// 1016 for subcodes 1, 2, 3 and 4.
						dependencyFacade.SetValue( offset + 620 , 1    , 1003.0 );    //		620		1	32204..MCTRL_I_MotLim_e..Wechsler für Stromgrenze	0	3	32204		1	S
						dependencyFacade.SetValue( offset + 620 , 3    , 1003.0 );    //		620		3	32204..MCTRL_nMs_PATT1_01v00..PATTERN1, Richtung 1	0	2	32204		1	S
						dependencyFacade.SetValue( offset + 620 , 4    , 1016.0 );    //		620		4	34008..MCTRL_nMs_desL_01v00..Maximale Drehzahl	0	-	-		1	S
						dependencyFacade.SetValue( offset + 620 , 2    , 1000.0 );    //		620		2	25001..BRAKECONF_00_SubMxPhase_Time_01v00..Distanz der Mastergeberphasen	0	1000	25001		3	S
						dependencyFacade.SetValue( offset + 621 , 1    , 1000.0 );    //		621		1	23000..PHASE_PS_POLE_SLIP_Ctrl_Gain_01v00..KP Position	0	1000	23000		1	S
						dependencyFacade.SetValue( offset + 621 , 2    , 1001.0 );    //		621		2	23001..PHASE_PS_POLE_SLIP_Ctrl_TN_01v00..TN Position	0	1001	23001		1	S
						// 701 subcodes 21 and 22 later get 16002 and 16003, the same two values
						// that 700 subcodes 1 and 7 receive here.
						dependencyFacade.SetValue( offset + 700 , 7    , 16003.0 );   //	700	7	16103..CONFIGURABLE_26_01v00..Fahrfreigabe	0	300	-		3	S
						dependencyFacade.SetValue( offset + 700 , 1    , 16002.0 );   //		700		1	16103..LIMIT_Common_rFB_01v00..Common rFB N- - N+	-500	300	16002, 16003		1	S
						dependencyFacade.SetValue( offset + 700 , 3    , 20000.0 );   //		700		3	20000..CONFIGURABLE_1_01v00..CON	0	300	20000		3	S
						dependencyFacade.SetValue( offset + 700 , 4    , 20001.0 );   //		700		4	20001..CONFIGURABLE_2_01v00..CON	0	300	20001		3	S
						dependencyFacade.SetValue( offset + 700 , 8    , 16000.0 );   //		700		8	16103..CONFIGURABLE_25_01v00..Fahr	0	300	-		3	S
						dependencyFacade.SetValue( offset + 701 , 3    , 16000.0 );   //		701		3	16103..CONFIGURABLE_25_01v00..Fahr	0	300	-		2	S
						dependencyFacade.SetValue( offset + 701 , 4    , 16016.0 );   //		701		4	16002..RFGLOAD_rStart_01v00..Einschleifrate	0	16002	-		1	S
						dependencyFacade.SetValue( offset + 701 , 8    , 16017.0 );   //		701		8	16103..CONFIGURABLE_34_01v00..RFGLOAD_bNext_Auslauf	0	16103	-		1	S
						dependencyFacade.SetValue( offset + 701 , 9    , 16014.0 );   //		701		9	16002..RFGLOAD_rStart_01v00..Einschleifrate	0	16017	-		3	S
						dependencyFacade.SetValue( offset + 701 , 10   , 16015.0 );   //		701		10	16103..CONFIGURABLE_33_01v00..CON	0	16103	-		3	S
						dependencyFacade.SetValue( offset + 701 , 21   , 16002.0 );   //		701		21	16002..RFGLOAD_rStart_01v00..Einschleifrate	0	16002	-		1	S
						dependencyFacade.SetValue( offset + 701 , 22   , 16003.0 );   //		701		22	16103..LIMIT_Common_rFB_01v00..Common rFB N- - N+	-500	16003	-		1	S
																						
						//-------------------------------								
						// Alle Festwerte schreiben
						//-------------------------------

						dependencyFacade.SetValue( offset + 2994 , 150  , 0x00020034);
						// The constants for subcodes 103 to 106 and 15 differ from those in the 10
						// block.
						dependencyFacade.SetValue( offset + 2994 , 103  , 0x00400015);
						dependencyFacade.SetValue( offset + 2994 , 104  , 0x0006005F);
						dependencyFacade.SetValue( offset + 2994 , 105  , 0x003A0015);
						dependencyFacade.SetValue( offset + 2994 , 106  , 0x0018005F);
						dependencyFacade.SetValue( offset + 2994 , 120  , 0x00100015);
						dependencyFacade.SetValue( offset + 2994 , 123  , 0x00020075);
						dependencyFacade.SetValue( offset + 2994 , 15   , 0x00020015);

						// Same 2995 constants as the 10 and 20 branches.
						dependencyFacade.SetValue( offset + 2995 , 109  , 0xFC1F5550);
						dependencyFacade.SetValue( offset + 2995 , 200  , 0xFCFF5555);
						dependencyFacade.SetValue( offset + 2995 , 201  , 0x00075555);
						dependencyFacade.SetValue( offset + 2995 , 202  , 0xFFF80050);
						dependencyFacade.SetValue( offset + 2995 , 203  , 0xFFFF0500);
						dependencyFacade.SetValue( offset + 2995 , 204  , 0xFFFF0000);
						dependencyFacade.SetValue( offset + 2995 , 205  , 0xFFFF5550);

					}		//Ende: 30i							

					// Block for code 7 = 40. It matches the 30 block for 458 except entries 8 and
					// 9 (126, 127), and it also writes 2995 subcodes 165 to 173.
					if ( invalue == 40 && value == 1000 ) //40i
					{
					
						//-------------------------------
						// Auslesen der Tabelle
						//-------------------------------

						for (int ln = 1 ; ln < 40 ; ln++) {dependencyFacade.SetValue( offset + 458 , ln , 0.0 );} //Leeren des Arrays C00458
					
						dependencyFacade.SetValue( offset + 458 , 1    , 100.0  );   //Eregnungsfrequenzspannung
						dependencyFacade.SetValue( offset + 458 , 2    , 101.0  );   //Statorspannung
						dependencyFacade.SetValue( offset + 458 , 3    , 102.0  );   //Stromgrenze Quadratische Drehzahlkennlinie
						dependencyFacade.SetValue( offset + 458 , 4    , 103.0  );   
						dependencyFacade.SetValue( offset + 458 , 5    , 105.0  );
						dependencyFacade.SetValue( offset + 458 , 6    , 104.0  ); 
						dependencyFacade.SetValue( offset + 458 , 7    , 106.0  ); 
						dependencyFacade.SetValue( offset + 458 , 8    , 126.0  );   //Grundfrequenz für Grundeinstellung
						dependencyFacade.SetValue( offset + 458 , 9    , 127.0  );  
						dependencyFacade.SetValue( offset + 458 , 10   , 15.0   );   //Nenndrehzahl des Motor
						dependencyFacade.SetValue( offset + 458 , 11   , 150.0  );   //Reglerspannung (maschinel)

						// This block sets 620 subcodes 1, 22, 23 and 24, where the 30 block sets 1
						// to 4.
						dependencyFacade.SetValue( offset + 620 , 1    , 1003.0 );    // 620  	1	32204		MCTRL_I_MotLim_e		0		3		32204		1	S	
						dependencyFacade.SetValue( offset + 620 , 23   , 1003.0 );    // 620  	23	32204		MCTRL_nMsLoadLimP_01v00	0		3		32204		1	S	
						dependencyFacade.SetValue( offset + 620 , 24   , 1016.0 );    // 620  	24	34008		MCTRL_nMs_desL_01v00	0		-		-			1	S	
						dependencyFacade.SetValue( offset + 620 , 22   , 1000.0 );    // 620  	22	25001		BRAKECONF_00_SubMxPhase_Time_01v00	0	1000	25001		3	S	
						dependencyFacade.SetValue( offset + 621 , 1    , 1000.0 );    // 621  	1	23000		PHASE_PS_POLE_SLIP_Ctrl_Gain_01v00	0	1000	23000		1	S	
						dependencyFacade.SetValue( offset + 621 , 2    , 1001.0 );    // 621  	2	23001		PHASE_PS_POLE_SLIP_Ctrl_TN_01v00	0	1001	23001		1	S	
						// 700 subcodes 2 and 7 get 16104 and 16105 here, where the 30 block set
						// subcodes 1 and 7 to 16002 and 16003.
						dependencyFacade.SetValue( offset + 700 , 7    , 16105.0 );   // 700  	7	16103		CONFIGURABLE_26_01v00	0	300	-			3	S	
						dependencyFacade.SetValue( offset + 700 , 2    , 16104.0 );   // 700  	2	16103		LIMIT_Common_rFB_01v00	-500	300	16002, 16003			1	S	
						dependencyFacade.SetValue( offset + 700 , 3    , 20000.0 );   // 700  	3	20000		CONFIGURABLE_1_01v00	0	300	20000			3	S	
						dependencyFacade.SetValue( offset + 700 , 4    , 20001.0 );   // 700  	4	20001		CONFIGURABLE_2_01v00	0	300	20001			3	S	
						dependencyFacade.SetValue( offset + 700 , 8    , 16000.0 );   // 700  	8	16103		CONFIGURABLE_25_01v00	0	300	-			3	S	
						dependencyFacade.SetValue( offset + 701 , 3    , 16000.0 );   // 701  	3	16103		CONFIGURABLE_25_01v00	0	300	-	0		-
						// 701 subcodes 4, 8 and 10 take 16072, 16076 and 16074 instead of the
						// 16016, 16017 and 16015 used by the 30 block.
						dependencyFacade.SetValue( offset + 701 , 4    , 16072.0 );   // 701  	4	16002		RFGLOAD_rStart_01v00	0	16002	-	0		-
						dependencyFacade.SetValue( offset + 701 , 8    , 16076.0 );   // 701  	8	16103		CONFIGURABLE_37_01v00	0	16103	-	0		-
						dependencyFacade.SetValue( offset + 701 , 9    , 16014.0 );   // 701  	9	16002		RFGLOAD_rStart_01v00	0	16014	-	0		-
						dependencyFacade.SetValue( offset + 701 , 10   , 16074.0 );   // 701  	10	16103		CONFIGURABLE_36_01v00	0	16103	-	0		-
						dependencyFacade.SetValue( offset + 701 , 21   , 16002.0 );   // 701  	21	16002		RFGLOAD_rStart_01v00	0	16002	-	0		-
						dependencyFacade.SetValue( offset + 701 , 22   , 16003.0 );   // 701  	22	16103		LIMIT_Common_rFB_01v00	-500	16003	-			1	S	
						
						
																						
						//-------------------------------								
						// Alle Festwerte schreiben
						//-------------------------------
						
						dependencyFacade.SetValue( offset + 2994 , 150  , 0x00020034);
						// Subcodes 103 to 106 and 15 get the same constants as in the 30 block.
						// The new subcodes 126 and 127 receive the constants the 30 block puts at
						// 120 and 123.
						dependencyFacade.SetValue( offset + 2994 , 103  , 0x00400015);
						dependencyFacade.SetValue( offset + 2994 , 104  , 0x0006005F);
						dependencyFacade.SetValue( offset + 2994 , 105  , 0x003A0015);
						dependencyFacade.SetValue( offset + 2994 , 106  , 0x0018005F);
						dependencyFacade.SetValue( offset + 2994 , 126  , 0x00100015);
						dependencyFacade.SetValue( offset + 2994 , 127  , 0x00020075);
						dependencyFacade.SetValue( offset + 2994 , 15   , 0x00020015);

						dependencyFacade.SetValue( offset + 2995 , 109  , 0xFC1F5550);
						// 2995 subcodes 165 to 173 are written only in the 40 blocks; 109 and 200
						// to 205 keep the constants shared with the other branches.
						dependencyFacade.SetValue( offset + 2995 , 165  , 0xFFFF5555);
						dependencyFacade.SetValue( offset + 2995 , 166  , 0x00015555);
						dependencyFacade.SetValue( offset + 2995 , 167  , 0x000E5555);
						dependencyFacade.SetValue( offset + 2995 , 168  , 0xFFFF5555);
						dependencyFacade.SetValue( offset + 2995 , 169  , 0xFFFF5555);
						dependencyFacade.SetValue( offset + 2995 , 170  , 0xFFFF0001);
						dependencyFacade.SetValue( offset + 2995 , 171  , 0xFFFF0000);
						dependencyFacade.SetValue( offset + 2995 , 172  , 0xFFFF0054);
						dependencyFacade.SetValue( offset + 2995 , 173  , 0xFFFF0000);
						dependencyFacade.SetValue( offset + 2995 , 200  , 0xFCFF5555);
						dependencyFacade.SetValue( offset + 2995 , 201  , 0x00075555);
						dependencyFacade.SetValue( offset + 2995 , 202  , 0xFFF80050);
						dependencyFacade.SetValue( offset + 2995 , 203  , 0xFFFF0500);
						dependencyFacade.SetValue( offset + 2995 , 204  , 0xFFFF0000);
						dependencyFacade.SetValue( offset + 2995 , 205  , 0xFFFF5550);
					
					}		//Ende: 40i							
				}
			}
		}

        /// <summary>
        /// Handles a new value on base code 7. For any new value, including 0, it first zeroes 700
        /// subcodes 1 to 15, 701 subcodes 1 to 26, 620 subcodes 1 to 36 and 621 subcodes 1 to 91.
        /// Then, if base code 5 in the same bucket currently reads 1000, a new value of 10, 20, 30
        /// or 40 writes the same fixed block Config5 writes for that pair. It leaves 455, 610, 611
        /// and the profile rows alone and zeroes 458 only inside a matching branch.
        /// </summary>
        public static void Config7(IDependencyFacade dependencyFacade)
        {
            // Bucket start of the trigger. Code 5 is read from, and all writes go to, this same
            // bucket; for example, a change on 6007 reads 6005.
            int offset  =  GetCodeOffset(dependencyFacade.Code); 
			// Base code within the bucket; only 7 leads to any work.
			int code    =  GetBaseCode( dependencyFacade.Code);
			// New code 7 value as a double; it selects which of the four blocks to write, and any
			// other value only clears.
			var invalue   =  Convert.ToDouble( dependencyFacade.NewValue );

			// Accepts only 7, 3007, 6007 and 9007. Unlike Config5 there is no zero test, so
			// setting code 7 to 0 still runs the clearing below.
			if ( code == 7 && dependencyFacade.Code == offset +  7 )
			{

				// Runs before the branches so the writes below land on zeroed ranges; a value such
				// as 50 leaves these four codes empty.
				for (int ln = 1 ; ln < 16 ; ln++) {dependencyFacade.SetValue( offset +  700 , ln , 0.0 );}   
				for (int ln = 1 ; ln < 27 ; ln++) {dependencyFacade.SetValue( offset +  701 , ln , 0.0 );}             
				// 620 and 621 are cleared here because this path does not go through the profile
				// step that clears them in Config5.
				for (int ln = 1 ; ln < 37 ; ln++) {dependencyFacade.SetValue( offset +  620 , ln , 0.0 );}      
				for (int ln = 1 ; ln < 92 ; ln++) {dependencyFacade.SetValue( offset +  621 , ln , 0.0 );}                    
			
				// invalue.Equals(10) resolves to the double overload, so 10.0 matches. Code 5 is
				// read fresh for each branch test and must be exactly 1000; a code 5 of 2000, for
				// example, skips all four blocks.
				if (invalue.Equals(10) &&   Convert.ToDouble( dependencyFacade.GetValue ( offset +  5 , 0 ) ) == 1000  ) //10ii
				{
				
                    //-------------------------------
                    // Auslesen der Tabelle
                    //-------------------------------

				
					for (int ln = 1 ; ln < 40 ; ln++) {dependencyFacade.SetValue( offset + 458 , ln , 0.0 );} //Leeren des Arrays C00458
				
					// Same 458 entries as Config5's 10 block; because 458 was zeroed just above,
					// subcodes 10 to 39 read 0 afterwards.
					dependencyFacade.SetValue( offset + 458 , 1    , 100.0  );
					dependencyFacade.SetValue( offset + 458 , 2    , 101.0  );
					dependencyFacade.SetValue( offset + 458 , 3    , 102.0  );
					dependencyFacade.SetValue( offset + 458 , 4    , 103.0  );  
					dependencyFacade.SetValue( offset + 458 , 5    , 105.0  ); 
					dependencyFacade.SetValue( offset + 458 , 6    , 104.0  ); 
					dependencyFacade.SetValue( offset + 458 , 7    , 106.0  ); 
					dependencyFacade.SetValue( offset + 458 , 8    , 15.0   );   
					dependencyFacade.SetValue( offset + 458 , 9    , 150.0  );

					// The 620, 621, 700 and 701 writes match Config5's 10 block exactly and rely
					// on the clearing at the top of this method.
					dependencyFacade.SetValue( offset + 620 , 1    , 1003.0 );	//	620	3	32204..MCTRL_I_MotLim_e..Wechsler für Stromgrenze	0	3	32204		1	S
					dependencyFacade.SetValue( offset + 621 , 1    , 1000.0 );
					dependencyFacade.SetValue( offset + 621 , 2    , 1001.0 );	//	621		"KP Motorstrom"
					dependencyFacade.SetValue( offset + 700 , 7    , 16000.0  );                                       //  Fahrfreigabe
					dependencyFacade.SetValue( offset + 700 , 3    , 20000.0  );
					dependencyFacade.SetValue( offset + 700 , 4    , 20001.0  ); 
					dependencyFacade.SetValue( offset + 701 , 4    , 16002.0  ); 
					dependencyFacade.SetValue( offset + 701 , 8    , 16003.0 );  
					dependencyFacade.SetValue( offset + 701 , 9    , 16000.0  ); 
					dependencyFacade.SetValue( offset + 701 , 10   , 16001.0  ); //    RFGLOAD_EditMode_e (echte Beschleunigung / Festwert) 



                    //-------------------------------
                    // Alle Festwerte schreiben
                    //-------------------------------
					
					dependencyFacade.SetValue( offset + 2994 , 150  , 0x00020034);
					// Same 2994 constants as Config5's 10 block, at the subcodes just listed in
					// 458.
					dependencyFacade.SetValue( offset + 2994 , 103  , 0x001C001A);
					dependencyFacade.SetValue( offset + 2994 , 104  , 0x0006005D);
					dependencyFacade.SetValue( offset + 2994 , 105  , 0x0010001A); 
					dependencyFacade.SetValue( offset + 2994 , 106  , 0x001C005D); 
					dependencyFacade.SetValue( offset + 2994 , 15   , 0x0002001A);

					// Same 2995 constants as the 10 block in Config5.
					dependencyFacade.SetValue( offset + 2995 , 109  , 0xFC1F5550);
					dependencyFacade.SetValue( offset + 2995 , 200  , 0xFCFF5555);
					dependencyFacade.SetValue( offset + 2995 , 201  , 0x00075555);
					dependencyFacade.SetValue( offset + 2995 , 202  , 0xFFF80050);
					dependencyFacade.SetValue( offset + 2995 , 203  , 0xFFFF0500);
					dependencyFacade.SetValue( offset + 2995 , 204  , 0xFFFF0000);
					dependencyFacade.SetValue( offset + 2995 , 205  , 0xFFFF5550);

				}

				// Block for code 7 = 20; it writes the same values as Config5's 20 block,
				// including twelve 458 entries.
				if (invalue.Equals(20)&&   Convert.ToDouble( dependencyFacade.GetValue ( offset +  5 , 0 ) ) == 1000  ) //20ii
				{
					//-------------------------------
					// Auslesen der Tabelle
					//-------------------------------
				
					for (int ln = 1 ; ln < 40 ; ln++) {dependencyFacade.SetValue( offset + 458 , ln , 0.0 );} //Leeren des Arrays C00458

					// These 458 numbers pair with the 2994 subcodes written at the end of this
					// block. 100 to 102 are not written here; in Config5 they come from the 1000
					// profile.
					dependencyFacade.SetValue( offset + 458 , 1    , 100.0   );  //Eregnungsfrequenzspannung
					dependencyFacade.SetValue( offset + 458 , 2    , 101.0   );  //Statorspannung
					dependencyFacade.SetValue( offset + 458 , 3    , 102.0   );  //Stromgrenze Quadratische Drehzahlkennlinie
					dependencyFacade.SetValue( offset + 458 , 4    , 17.0    );  
					dependencyFacade.SetValue( offset + 458 , 5    , 16.0    );
					dependencyFacade.SetValue( offset + 458 , 6    , 104.0   ); 
					dependencyFacade.SetValue( offset + 458 , 7    , 106.0   ); 
					dependencyFacade.SetValue( offset + 458 , 8    , 70.0    );    //Spannungshub Punkt 1
					dependencyFacade.SetValue( offset + 458 , 9    , 71.0    ); 
					dependencyFacade.SetValue( offset + 458 , 10   , 15.0    );    //Nenndrehzahl des Motor
					dependencyFacade.SetValue( offset + 458 , 11   , 72.0    );    //Spannungshub Punkt1
					dependencyFacade.SetValue( offset + 458 , 12   , 150.0   );    //Reglerspannung (maschinel)

					// After this block, 620 subcodes 1, 14, 15 and 18 and 621 subcodes 1, 2, 21
					// and 22 are the only non-zero entries in those two codes.
					dependencyFacade.SetValue( offset + 620 , 1    , 1003.0 );    //	620	1	32204..MCTRL_I_MotLim_e..Wechsler für Stromgrenze	0	4	32204		1	S
					dependencyFacade.SetValue( offset + 620 , 14   , 1003.0 );    //	620	14	32204..MCTRL_nMs_PATT1_01v00..PATTERN1, Richtung 1	0	2	32204		1	S
					dependencyFacade.SetValue( offset + 620 , 15   , 1016.0 );    //	620	15	34008..MCTRL_nMs_desL_01v00..Maximale Drehzahl	0	-	-		1	S
					dependencyFacade.SetValue( offset + 620 , 18   , 1000.0 );    //	620	18	25001..BRAKECONF_00_SubMxPhase_Time_01v00..Distanz der Mastergeberphasen	0	1000	25001		3	S
					dependencyFacade.SetValue( offset + 621 , 1    , 1000.0 );    //	621	1	23000..PHASE_PS_POLE_SLIP_Ctrl_Gain_01v00..KP Position	0	1000	23000		1	S
					dependencyFacade.SetValue( offset + 621 , 21   , 1000.0 );    //	621	21	9996..FCTSLIMSTAT_MaxAngleVariation_01v00..Entprellzeit	0	1000	9996		1	S
					dependencyFacade.SetValue( offset + 621 , 2    , 1001.0 );    //	621	2	23001..PHASE_PS_POLE_SLIP_Ctrl_TN_01v00..TN Position	0	1001	23001		1	S
					dependencyFacade.SetValue( offset + 621 , 22   , 1001.0 );    //	621	22	9997..FCTSLIMSTAT_StatorFluxAngle_01v00..Flussdetektier, Grundwellenschwing	0	1001	9997		1	S
					// 700 subcode 7 gets 20010 here, and 701 subcodes 4, 8, 9 and 10 get 20003,
					// 20004, 20001 and 20002.
					dependencyFacade.SetValue( offset + 700 , 7    , 20010.0 );    //   700	7	20010..CONFIGURABLE_22_01v00..Fahrfreigabe	0	-	-		3	S
					dependencyFacade.SetValue( offset + 700 , 3    , 20000.0 );    //	700	3	20000..CONFIGURABLE_1_01v00..CON	0	300	20000		3	S
					dependencyFacade.SetValue( offset + 700 , 4    , 20001.0 );    //	700	4	20001..CONFIGURABLE_2_01v00..CON	0	300	20001		3	S
					dependencyFacade.SetValue( offset + 701 , 4    , 20003.0 );    //	701	4	16002..RFGLOAD_rStart_01v00..Einschleifrate	0	16002	-		1	S
					dependencyFacade.SetValue( offset + 701 , 8    , 20004.0 );    //	701	8	20004..CONFIGURABLE_29_01v00..bNext_AccelHold..Suche n	0	20004	20004		1	S
					dependencyFacade.SetValue( offset + 701 , 9    , 20001.0 );    //	701	9	20001..CONFIGURABLE_2_01v00..CON	0	20001	-		1	S
					dependencyFacade.SetValue( offset + 701 , 10   , 20002.0 );    //	701	10	20002..CONFIGURABLE_3_01v00..Fahr	0	20002	20002		1	S
					
					//-------------------------------
					// Alle Festwerte schreiben
					//-------------------------------
					
					dependencyFacade.SetValue( offset + 2994 , 150  , 0x00020034);
					// Subcodes 16, 17 and 70 to 72 are written only by the 20 blocks.
					dependencyFacade.SetValue( offset + 2994 , 16   , 0x001A0019);
					dependencyFacade.SetValue( offset + 2994 , 17   , 0x00100019);
					dependencyFacade.SetValue( offset + 2994 , 70   , 0x0012005E);
					dependencyFacade.SetValue( offset + 2994 , 71   , 0x0028005E);
					dependencyFacade.SetValue( offset + 2994 , 72   , 0x0002005E);
					dependencyFacade.SetValue( offset + 2994 , 104  , 0x000C005E); 
					dependencyFacade.SetValue( offset + 2994 , 106  , 0x0024005E); 
					dependencyFacade.SetValue( offset + 2994 , 15   , 0x00020019);

					// The 2995 constants match the 10 and 30 blocks.
					dependencyFacade.SetValue( offset + 2995 , 109  , 0xFC1F5550);
					dependencyFacade.SetValue( offset + 2995 , 200  , 0xFCFF5555);
					dependencyFacade.SetValue( offset + 2995 , 201  , 0x00075555);
					dependencyFacade.SetValue( offset + 2995 , 202  , 0xFFF80050);
					dependencyFacade.SetValue( offset + 2995 , 203  , 0xFFFF0500);
					dependencyFacade.SetValue( offset + 2995 , 204  , 0xFFFF0000);
					dependencyFacade.SetValue( offset + 2995 , 205  , 0xFFFF5550);
					
				}		//Ende: 20i	


				// Block for code 7 = 30, with the same content as Config5's 30 block.
				if (invalue.Equals(30) &&   Convert.ToDouble( dependencyFacade.GetValue ( offset +  5 , 0 ) ) == 1000  ) //30ii
				{

					//-------------------------------
					// Auslesen der Tabelle
					//-------------------------------

					for (int ln = 1 ; ln < 40 ; ln++) {dependencyFacade.SetValue( offset + 458 , ln , 0.0 );} //Leeren des Arrays C00458
				
					// 120 and 123 at 458 entries 8 and 9 pair with the 2994 subcodes 120 and 123
					// written below.
					dependencyFacade.SetValue( offset + 458 , 1    , 100.0  );  //Eregnungsfrequenzspannung
					dependencyFacade.SetValue( offset + 458 , 2    , 101.0  );  //Statorspannung
					dependencyFacade.SetValue( offset + 458 , 3    , 102.0  );  //Stromgrenze Quadratische Drehzahlkennlinie
					dependencyFacade.SetValue( offset + 458 , 4    , 103.0  );  
					dependencyFacade.SetValue( offset + 458 , 5    , 105.0  );
					dependencyFacade.SetValue( offset + 458 , 6    , 104.0  ); 
					dependencyFacade.SetValue( offset + 458 , 7    , 106.0  ); 
					dependencyFacade.SetValue( offset + 458 , 8    , 120.0  );   //Grundfrequenz für Grunbdeinstellung 
					dependencyFacade.SetValue( offset + 458 , 9    , 123.0  );   
					dependencyFacade.SetValue( offset + 458 , 10   , 15.0   );   //Nenndrehzahl des Motor
					dependencyFacade.SetValue( offset + 458 , 11   , 150.0  );   //Reglerspannung (maschinel)

					// All of 620 subcodes 1 to 4 get values here; with the clear at the top of the
					// method, subcodes 5 to 36 read 0.
					dependencyFacade.SetValue( offset + 620 , 1    , 1003.0 );    //		620		1	32204..MCTRL_I_MotLim_e..Wechsler für Stromgrenze	0	3	32204		1	S
					dependencyFacade.SetValue( offset + 620 , 3    , 1003.0 );    //		620		3	32204..MCTRL_nMs_PATT1_01v00..PATTERN1, Richtung 1	0	2	32204		1	S
					dependencyFacade.SetValue( offset + 620 , 4    , 1016.0 );    //		620		4	34008..MCTRL_nMs_desL_01v00..Maximale Drehzahl	0	-	-		1	S
					dependencyFacade.SetValue( offset + 620 , 2    , 1000.0 );    //		620		2	25001..BRAKECONF_00_SubMxPhase_Time_01v00..Distanz der Mastergeberphasen	0	1000	25001		3	S
					dependencyFacade.SetValue( offset + 621 , 1    , 1000.0 );    //		621		1	23000..PHASE_PS_POLE_SLIP_Ctrl_Gain_01v00..KP Position	0	1000	23000		1	S
					dependencyFacade.SetValue( offset + 621 , 2    , 1001.0 );    //		621		2	23001..PHASE_PS_POLE_SLIP_Ctrl_TN_01v00..TN Position	0	1001	23001		1	S
					// 700 subcodes 1, 3, 4, 7 and 8 are set; the rest of 1 to 15 stay zero from
					// the clear above.
					dependencyFacade.SetValue( offset + 700 , 7    , 16003.0 );   //	700	7	16103..CONFIGURABLE_26_01v00..Fahrfreigabe	0	300	-		3	S
					dependencyFacade.SetValue( offset + 700 , 1    , 16002.0 );   //		700		1	16103..LIMIT_Common_rFB_01v00..Common rFB N- - N+	-500	300	16002, 16003		1	S
					dependencyFacade.SetValue( offset + 700 , 3    , 20000.0 );   //		700		3	20000..CONFIGURABLE_1_01v00..CON	0	300	20000		3	S
					dependencyFacade.SetValue( offset + 700 , 4    , 20001.0 );   //		700		4	20001..CONFIGURABLE_2_01v00..CON	0	300	20001		3	S
					dependencyFacade.SetValue( offset + 700 , 8    , 16000.0 );   //		700		8	16103..CONFIGURABLE_25_01v00..Fahr	0	300	-		3	S
					// In this block 701 only receives values between 16000 and 16017.
					dependencyFacade.SetValue( offset + 701 , 3    , 16000.0 );   //		701		3	16103..CONFIGURABLE_25_01v00..Fahr	0	300	-		2	S
					dependencyFacade.SetValue( offset + 701 , 4    , 16016.0 );   //		701		4	16002..RFGLOAD_rStart_01v00..Einschleifrate	0	16002	-		1	S
					dependencyFacade.SetValue( offset + 701 , 8    , 16017.0 );   //		701		8	16103..CONFIGURABLE_34_01v00..RFGLOAD_bNext_Auslauf	0	16103	-		1	S
					dependencyFacade.SetValue( offset + 701 , 9    , 16014.0 );   //		701		9	16002..RFGLOAD_rStart_01v00..Einschleifrate	0	16017	-		3	S
					dependencyFacade.SetValue( offset + 701 , 10   , 16015.0 );   //		701		10	16103..CONFIGURABLE_33_01v00..CON	0	16103	-		3	S
					dependencyFacade.SetValue( offset + 701 , 21   , 16002.0 );   //		701		21	16002..RFGLOAD_rStart_01v00..Einschleifrate	0	16002	-		1	S
					dependencyFacade.SetValue( offset + 701 , 22   , 16003.0 );   //		701		22	16103..LIMIT_Common_rFB_01v00..Common rFB N- - N+	-500	16003	-		1	S
					
					//-------------------------------
					// Alle Festwerte schreiben
					//-------------------------------
					
					dependencyFacade.SetValue( offset + 2994 , 150  , 0x00020034);
					// The constants for 103 to 106 and 15 are shared with the 40 block, not with
					// the 10 block.
					dependencyFacade.SetValue( offset + 2994 , 103  , 0x00400015);
					dependencyFacade.SetValue( offset + 2994 , 104  , 0x0006005F);
					dependencyFacade.SetValue( offset + 2994 , 105  , 0x003A0015);
					dependencyFacade.SetValue( offset + 2994 , 106  , 0x0018005F);
					dependencyFacade.SetValue( offset + 2994 , 120  , 0x00100015);
					dependencyFacade.SetValue( offset + 2994 , 123  , 0x00020075);
					dependencyFacade.SetValue( offset + 2994 , 15   , 0x00020015);

					// Same 2995 constants as the 10 and 20 blocks.
					dependencyFacade.SetValue( offset + 2995 , 109  , 0xFC1F5550);
					dependencyFacade.SetValue( offset + 2995 , 200  , 0xFCFF5555);
					dependencyFacade.SetValue( offset + 2995 , 201  , 0x00075555);
					dependencyFacade.SetValue( offset + 2995 , 202  , 0xFFF80050);
					dependencyFacade.SetValue( offset + 2995 , 203  , 0xFFFF0500);
					dependencyFacade.SetValue( offset + 2995 , 204  , 0xFFFF0000);
					dependencyFacade.SetValue( offset + 2995 , 205  , 0xFFFF5550);

				}		//Ende: 30ii	

				// Block for code 7 = 40, with the same content as Config5's 40 block.
				if (invalue.Equals(40) &&   Convert.ToDouble( dependencyFacade.GetValue ( offset +  5 , 0 ) ) == 1000  ) //40ii
				{

					//-------------------------------
					// Auslesen der Tabelle
					//-------------------------------

					for (int ln = 1 ; ln < 40 ; ln++) {dependencyFacade.SetValue( offset + 458 , ln , 0.0 );} //Leeren des Arrays C00458
				
					// Differs from the 30 block only at 458 entries 8 and 9 (126, 127).
					dependencyFacade.SetValue( offset + 458 , 1    , 100.0  );   //Eregnungsfrequenzspannung
					dependencyFacade.SetValue( offset + 458 , 2    , 101.0  );   //Statorspannung
					dependencyFacade.SetValue( offset + 458 , 3    , 102.0  );   //Stromgrenze Quadratische Drehzahlkennlinie
					dependencyFacade.SetValue( offset + 458 , 4    , 103.0  );   
					dependencyFacade.SetValue( offset + 458 , 5    , 105.0  );
					dependencyFacade.SetValue( offset + 458 , 6    , 104.0  ); 
					dependencyFacade.SetValue( offset + 458 , 7    , 106.0  ); 
					dependencyFacade.SetValue( offset + 458 , 8    , 126.0  );   //Grundfrequenz für Grundeinstellung
					dependencyFacade.SetValue( offset + 458 , 9    , 127.0  );  
					dependencyFacade.SetValue( offset + 458 , 10   , 15.0   );   //Nenndrehzahl des Motor
					dependencyFacade.SetValue( offset + 458 , 11   , 150.0  );   //Reglerspannung (maschinel)

					// 620 subcodes 1, 22, 23 and 24 receive 1003, 1000, 1003 and 1016.
					dependencyFacade.SetValue( offset + 620 , 1    , 1003.0 );    // 620  	1	32204		MCTRL_I_MotLim_e		0		3		32204		1	S	
					dependencyFacade.SetValue( offset + 620 , 23   , 1003.0 );    // 620  	23	32204		MCTRL_nMsLoadLimP_01v00	0		3		32204		1	S	
					dependencyFacade.SetValue( offset + 620 , 24   , 1016.0 );    // 620  	24	34008		MCTRL_nMs_desL_01v00	0		-		-			1	S	
					dependencyFacade.SetValue( offset + 620 , 22   , 1000.0 );    // 620  	22	25001		BRAKECONF_00_SubMxPhase_Time_01v00	0	1000	25001		3	S	
					dependencyFacade.SetValue( offset + 621 , 1    , 1000.0 );    // 621  	1	23000		PHASE_PS_POLE_SLIP_Ctrl_Gain_01v00	0	1000	23000		1	S	
					dependencyFacade.SetValue( offset + 621 , 2    , 1001.0 );    // 621  	2	23001		PHASE_PS_POLE_SLIP_Ctrl_TN_01v00	0	1001	23001		1	S	
					// 700 subcodes 2 and 7 get 16104 and 16105, and 701 subcodes 4, 8 and 10 get
					// 16072, 16076 and 16074.
					dependencyFacade.SetValue( offset + 700 , 7    , 16105.0 );   // 700  	7	16103		CONFIGURABLE_26_01v00	0	300	-			3	S	
					dependencyFacade.SetValue( offset + 700 , 2    , 16104.0 );   // 700  	2	16103		LIMIT_Common_rFB_01v00	-500	300	16002, 16003			1	S	
					dependencyFacade.SetValue( offset + 700 , 3    , 20000.0 );   // 700  	3	20000		CONFIGURABLE_1_01v00	0	300	20000			3	S	
					dependencyFacade.SetValue( offset + 700 , 4    , 20001.0 );   // 700  	4	20001		CONFIGURABLE_2_01v00	0	300	20001			3	S	
					dependencyFacade.SetValue( offset + 700 , 8    , 16000.0 );   // 700  	8	16103		CONFIGURABLE_25_01v00	0	300	-			3	S	
					dependencyFacade.SetValue( offset + 701 , 3    , 16000.0 );   // 701  	3	16103		CONFIGURABLE_25_01v00	0	300	-	0		-
					dependencyFacade.SetValue( offset + 701 , 4    , 16072.0 );   // 701  	4	16002		RFGLOAD_rStart_01v00	0	16002	-	0		-
					dependencyFacade.SetValue( offset + 701 , 8    , 16076.0 );   // 701  	8	16103		CONFIGURABLE_37_01v00	0	16103	-	0		-
					dependencyFacade.SetValue( offset + 701 , 9    , 16014.0 );   // 701  	9	16002		RFGLOAD_rStart_01v00	0	16014	-	0		-
					dependencyFacade.SetValue( offset + 701 , 10   , 16074.0 );   // 701  	10	16103		CONFIGURABLE_36_01v00	0	16103	-	0		-
					dependencyFacade.SetValue( offset + 701 , 21   , 16002.0 );   // 701  	21	16002		RFGLOAD_rStart_01v00	0	16002	-	0		-
					dependencyFacade.SetValue( offset + 701 , 22   , 16003.0 );   // 701  	22	16103		LIMIT_Common_rFB_01v00	-500	16003	-			1	S	
					
	
					//-------------------------------
					// Alle Festwerte schreiben
					//-------------------------------
					
					dependencyFacade.SetValue( offset + 2994 , 150  , 0x00020034);
					// Subcodes 126 and 127 receive the constants the 30 block puts at 120 and 123.
					dependencyFacade.SetValue( offset + 2994 , 103  , 0x00400015);
					dependencyFacade.SetValue( offset + 2994 , 104  , 0x0006005F);
					dependencyFacade.SetValue( offset + 2994 , 105  , 0x003A0015);
					dependencyFacade.SetValue( offset + 2994 , 106  , 0x0018005F);
					dependencyFacade.SetValue( offset + 2994 , 126  , 0x00100015);
					dependencyFacade.SetValue( offset + 2994 , 127  , 0x00020075);
					dependencyFacade.SetValue( offset + 2994 , 15   , 0x00020015);

					dependencyFacade.SetValue( offset + 2995 , 109  , 0xFC1F5550);
					// 2995 subcodes 165 to 173 are written only in the 40 blocks; the remaining
					// 2995 lines match the other branches.
					dependencyFacade.SetValue( offset + 2995 , 165  , 0xFFFF5555);
					dependencyFacade.SetValue( offset + 2995 , 166  , 0x00015555);
					dependencyFacade.SetValue( offset + 2995 , 167  , 0x000E5555);
					dependencyFacade.SetValue( offset + 2995 , 168  , 0xFFFF5555);
					dependencyFacade.SetValue( offset + 2995 , 169  , 0xFFFF5555);
					dependencyFacade.SetValue( offset + 2995 , 170  , 0xFFFF0001);
					dependencyFacade.SetValue( offset + 2995 , 171  , 0xFFFF0000);
					dependencyFacade.SetValue( offset + 2995 , 172  , 0xFFFF0054);
					dependencyFacade.SetValue( offset + 2995 , 173  , 0xFFFF0000);
					dependencyFacade.SetValue( offset + 2995 , 200  , 0xFCFF5555);
					dependencyFacade.SetValue( offset + 2995 , 201  , 0x00075555);
					dependencyFacade.SetValue( offset + 2995 , 202  , 0xFFF80050);
					dependencyFacade.SetValue( offset + 2995 , 203  , 0xFFFF0500);
					dependencyFacade.SetValue( offset + 2995 , 204  , 0xFFFF0000);
					dependencyFacade.SetValue( offset + 2995 , 205  , 0xFFFF5550);
				}		//Ende: 40i	
			}
		}
		#endregion
	}
}
