/*
 * Holds the compile-time settings the add-in shares. They cover timing delays, firmware minimums,
 * sample rates and sample counts for the excitation runs, and the frequency grid. They also cover
 * fitting and genetic-optimisation sizes, per-device dead times, and the enums that pick the
 * analysis, velocity profile and excitation kind. All members are static, so every caller reads
 * one set of values; the const members are copied into calling code at compile time, while
 * Frequenzvektor is an array read at run time. Some counts here set loop bounds elsewhere, e.g.
 * the two C_IDENT step counts fix how many value pairs the device-data file holds.
 */
using System;

namespace LoadIdentificationAddIn
{
    public static class Constants
    {

        #region Determined by static analysis

        /// <summary>
        /// Absolute folder path that ends in a backslash, so a file name can be appended by plain
        /// string concatenation.
        /// </summary>
        public const string READDATAPATH = @"C:\Temp\20150428_115728\";
        /// <summary>
        /// Square root of two to full double precision; read_ICtrlData multiplies the rated current
        /// by it to get StromAmplitude, e.g. 10 gives about 14.142.
        /// </summary>
        public const double Sqrt2 = 1.4142135623730951D;
        /// <summary>
        /// Holds the same double value as Math.PI.
        /// </summary>
        public const double PI = 3.141592653589793;
        /// <summary>
        /// A literal about 16 orders of magnitude below double.MaxValue (about 1.8e308), not
        /// derived from that field.
        /// </summary>
        public const double DOUBLE_MAX_VAL = 3.9916806190694387e+292;
        /// <summary>
        /// Far larger than double.Epsilon (about 4.9e-324), so values below this threshold are
        /// still representable as nonzero doubles.
        /// </summary>
        public const double EPSILON = 1e-100;
        public const double DeadTimeLimit = 0.001;     // Sekunden
        public const double ErrorLimitDeadTimeCheck = 1.1;
        public const int StageDelay = 200;// ms
        public const int DriveHaltThreshold = 5;// /min
        /// <summary>
        /// Integer minimums for two device families; the three PhaseResponse minimums below are
        /// float because their values carry a fractional part, e.g. 1.07.
        /// </summary>
        public const int MinimumFirmwareMajor8400 = 15; //mindestversion der Firmwaremajor
        public const int MinimumFirmwareMajor9400 = 12; //mindestversion der Firmwaremajor

        //PhaseResponse
        public const float MinimumFirmwareMajori700 = 1.07f;
        public const float MinimumFirmwareMajori900 = 0.13f;
        public const float MinimumFirmwareMajori750 = 0.2f;

        /// <summary>
        /// 32 hexadecimal characters, the length of a 16-byte MD5 digest written as hex; a
        /// comparison against a computed hash only matches if both use the same letter case or the
        /// comparison ignores case.
        /// </summary>
        public const string IdentApplicationChecksum9400 = "5EF5CE7756A561AC3307D1DB3F45FBD5"; //MD5-Prüfsumme des IdentApplication.9400.bin-files

        //Hardcoded durch FacilityInterRecordingManager: Stopp der Aufnahme nach 500ms, wenn nicht manuell angehalten
        public const int PrbsScopeDelayPre = 1000;
        public const int PrbsSampleRate = 1000; //Samples in Hz

        public const int PrbsCheckDelay = 100; //Wartezeit bei Überprüfung auf Übergang in den Stop-Modus |ms|

        // Analyse
        public const int PhaseResponseJumpThreshold = 120; // erlaubte Veränderung im Phasengang v. Index zum nächsten Index |°|

        public const int SamplesToEvaluate = 300; //für stationäre Bedingung zu evaluierende Samples 

        //Bremsung
        public const float DCBrakeTime = 2; //Time in seconds the DC-Brake should run for, in addition to PRBS
        public const double ReserveUeberhoehung = 5; //In %, From valuesheet, bei der auswertung wird der Wert um 1 reduziert, da an der Störgrenze nicht mehr sicher erkannt werden kann. (bei mehreren Pässen (müssten dann abwechselnd und damit auch "stätig sein"))


        #region MFE
        public const int ProfileCheckDelay = 100; //Wartezeit bei Überprüfung auf das passende Datenblatt |ms|
        public const int MFE_Anz_Frequenzen = 256;
        /// <summary>
        /// Evaluates at compile time to 62.5; the LowFreq value on the next line is 2000, 32 times
        /// larger. The i700 and i750 pairs below hold the same two values.
        /// </summary>
        public const double MfeSampleRatei900 = 1000.0 / 16.0;
        public const double MfeSampleRatei900LowFreq = 1000.0 / 0.5;
        /// <summary>
        /// Both counts are powers of two (2^11 and 2^16), and the long one is 32 times the short
        /// one; dividing each by one of the two rates above gives the same quotient, 2048 / 62.5 =
        /// 65536 / 2000 = 32.768.
        /// </summary>
        public const int AnzSamplesMfeShort = 2048;
        public const int AnzSamplesMfeLong = 65536;

        public const double MfeSampleRatei700 = 1000.0 / 16.0;
        public const double MfeSampleRatei700LowFreq = 1000.0 / 0.5;

        public const double MfeSampleRatei750 = 1000.0 / 16.0;
        public const double MfeSampleRatei750LowFreq = 1000.0 / 0.5;

        #endregion

        #region Stromregler
        /// <summary>
        /// Equal to PrbsSampleRate and StepSampleRate, all 1000.
        /// </summary>
        public const int CurrentSampleRate = 1000;
        public const double CurrentConstSpeedTime = 5.0;
        public const int CurrentSpeedTolerance = 50;
        #endregion

        #region Stufensprung
        public const int StepSampleRate = 1000;
        public const double StepConstSpeedTime = 2.0;
        #endregion

        #region Identifizierung
        public const string SCHALTFREQUENZ = "8kHz fest";					// Voraussetzung, sonst schlägt die Summenermittlung fehl
        /// <summary>
        /// This is a static array, not a const, so one shared instance is built when the type
        /// initialises, and a write to any element changes what every reader sees. Values ascend
        /// from 0.9765625 to 2000 with uneven spacing. Near the bottom the steps are about 0.244
        /// (e.g. 0.9765625 to 1.2207031), gaps then start to widen (11.474609 to 11.962891), and
        /// near the top the steps are about 48.
        /// </summary>
        public static double[] Frequenzvektor = { 0.9765625, 1.2207031, 1.4648438, 1.7089844, 1.953125, 2.1972656, 2.4414062, 2.6855469,
                2.9296875, 3.1738281, 3.4179688, 3.6621094, 3.90625, 4.1503906, 4.3945312, 4.638672, 4.8828125, 5.126953, 5.3710938,
                5.6152344, 5.859375, 6.1035156, 6.3476562, 6.591797, 6.8359375, 7.080078, 7.3242188, 7.5683594, 7.8125, 8.056641,
                8.300781, 8.544922, 8.7890625, 9.033203, 9.277344, 9.521484, 9.765625, 10.009766, 10.253906, 10.498047, 10.7421875,
                10.986328, 11.230469, 11.474609, 11.962891, 12.207031, 12.451172, 12.6953125, 13.183594, 13.427734, 13.671875, 14.160156,
                14.404297, 14.6484375, 15.136719, 15.380859, 15.869141, 16.357422, 16.601562, 17.089844, 17.578125, 17.822266, 18.310547,
                18.798828, 19.28711, 19.77539, 20.263672, 20.751953, 21.240234, 21.728516, 22.216797, 22.949219, 23.4375, 23.925781, 24.658203,
                25.146484, 25.878906, 26.367188, 27.09961, 27.832031, 28.564453, 29.052734, 29.785156, 30.517578, 31.25, 32.226562, 32.958984,
                33.691406, 34.66797, 35.40039, 36.376953, 37.109375, 38.085938, 39.0625, 40.039062, 41.015625, 41.992188, 42.96875, 44.189453,
                45.166016, 46.38672, 47.36328, 48.583984, 49.804688, 51.02539, 52.246094, 53.466797, 54.93164, 56.152344, 57.617188, 59.08203,
                60.546875, 62.01172, 63.476562, 64.94141, 66.65039, 68.359375, 69.82422, 71.5332, 73.48633, 75.19531, 77.14844, 78.85742,
                80.81055, 83.00781, 84.96094, 86.91406, 89.11133, 91.30859, 93.50586, 95.947266, 98.38867, 100.58594, 103.271484, 105.71289,
                108.39844, 111.083984, 113.76953, 116.45508, 119.384766, 122.31445, 125.24414, 128.41797, 131.5918, 134.76562, 138.1836,
                141.60156, 145.01953, 148.4375, 152.09961, 156.00586, 159.66797, 163.81836, 167.72461, 171.875, 176.02539, 180.41992,
                184.81445, 189.45312, 194.0918, 198.73047, 203.61328, 208.74023, 213.86719, 219.23828, 224.60938, 229.98047, 235.5957,
                241.45508, 247.31445, 253.41797, 259.76562, 266.11328, 272.70508, 279.29688, 286.37695, 293.2129, 300.5371, 307.86133,
                315.4297, 323.2422, 331.29883, 339.35547, 347.65625, 356.20117, 364.99023, 374.02344, 383.30078, 392.57812, 402.34375,
                412.10938, 422.36328, 432.6172, 443.35938, 454.3457, 465.33203, 476.80664, 488.5254, 500.48828, 512.93945, 525.63477,
                538.5742, 551.7578, 565.18555, 579.10156, 593.50586, 607.91016, 623.0469, 638.1836, 654.05273, 670.166, 686.52344, 703.36914,
                720.7031, 738.5254, 756.5918, 775.3906, 794.4336, 813.96484, 833.9844, 854.4922, 875.4883, 896.97266, 918.9453, 941.6504,
                964.84375, 988.5254, 1012.93945, 1037.8418, 1063.2324, 1089.3555, 1116.2109, 1143.7988, 1171.875, 1200.6836, 1230.2246,
                1260.498, 1291.5039, 1323.2422, 1355.7129, 1389.1602, 1423.3398, 1458.252, 1494.1406, 1531.0059, 1568.6035, 1607.1777,
                1646.7285, 1687.2559, 1728.7598, 1771.2402, 1814.6973, 1859.375, 1905.0293, 1951.9043, 2000 };   // einheit: Hz

        /// <summary>
        /// Each counter limit is 10 except CurvesBodeCounterDrzMax, which is 5.
        /// </summary>
        public const int CurvesBodeCounterMax = 10;
        public const int CurvesBodeCounterDrzMax = 5;
        public const int CurvesFrictionCounterMax = 10;
        public const int CurvesSpeedStepCounterMax = 10;
        public const int CurvesCurrentAnalyseCounterMax = 10;
        #endregion

        #region Fitting
        //Identifizierung
        public const int Fitting_PT1_AnzPara = 2;			// mit Totzeit
        public const int Fitting_PT2_AnzPara = 2;			// mit Totzeit
        public const int Fitting_PT3_AnzPara = 3;			// ohne Totzeit 
        public const int Fitting_EMS_AnzPara = 3;			// ohne Totzeit // für EMS
        public const int Fitting_ZMS_AnzPara = 6;			// ohne Totzeit // vollständige ZMS
        /// <summary>
        /// Reduced parameter counts: ZMS drops from 6 to 3 parameters, DMS from 8 to 7.
        /// </summary>
        public const int Fitting_ZMS_AnzParaRed = 3;
        public const int Fitting_DMS_AnzParaRed = 7;
        public const int Fitting_DMS_AnzPara = 8;
        /// <summary>
        /// A cap of 10, separate from and much smaller than Fitting_MaxIter (300).
        /// </summary>
        public const int Fitting_MaxIter_Lambda = 10;
        public const int Fitting_MaxIter = 300;		    //Maximale Iterationen des Optimierers
        public const double Fitting_Polstellenvergleich_Genauigkeit = 0.2;
        public const double Fitting_kleinste_Frequenz = 3;
        #endregion

        #region Identifizierung_Regler
        /// <summary>
        /// Loop bounds in Dateiverarbeitung: 17 Lss/Lh pairs and 16 WRK current/voltage pairs are
        /// written and read in that order. Changing either count changes the device-data file
        /// layout, so files written with the old count are read with values on the wrong fields.
        /// </summary>
        public const int C_IDENT_LSS_SAT_SCHRITTE = 17;
        public const int C_IDENT_ANZ_SCHRITTE = 16;
        #endregion 

        #region GenOpt von Matlab

        /// <summary>
        /// The combined members add 4 to the values 0 to 4, giving 4 to 8 right after PT3 = 3, so
        /// valid int casts run densely from 0 to 8. EMS_allgemein (100) and MMS_allgemein (200) sit
        /// apart from that run.
        /// </summary>
        public enum Uebertragungsfunktion { PT1 = 0, PT2 = 1, PT2_mTz = 2, PT3 = 3, EMS_und_PT2 = (int)0 + 4, EMS_und_PT2_mTz = (int)1 + 4, ZMS_und_PT2 = (int)2 + 4, ZMS_und_PT2_mTz = (int)3 + 4, DMS_und_PT2_mTz = (int)4 + 4, EMS_allgemein = 100, MMS_allgemein = 200 };

        /// <summary>
        /// Six plant parameters, against ANZ_PARAMETER_REGLER = 2 for the controller.
        /// </summary>
        public const int ANZ_PARAMETER_STRECKE = 6;

        /// <summary>
        /// Larger numbers mean higher priority: high 2 &gt; medium 1 &gt; low 0.
        /// </summary>
        public const int PRIORITAET_HOCH = 2;
        public const int PRIORITAET_MITTEL = 1;
        public const int PRIORITAET_NIEDRIG = 0;

        public const int BETRIEB = 0;         // wird initial auf 0 gesetzt, führt END-Block aus
        public const int ERROR = -1;        // wird initial auf -1 (ERROR) gesetzt, führt Error-Block aus

        /// <summary>
        /// The codes are not contiguous (1, 2, 4, 6, 7), so they cannot serve as a dense array
        /// index or be range-checked with a single bound.
        /// </summary>
        public const int SM_CTRL = 1;         // Synchronmaschine (Kennlinie 7)   VF_Typ_data[SM_Nr].Typ_Nr
        public const int ASM_CTRL = 2;        // Asynchronmaschine (Kennlinie 8) 
        public const int SLVC_CTRL = 4;       // SLVC (Kennlinie 9+10)
        public const int VFC_CONV = 6;	      // VFC	(Kennlinie 29)
        public const int VFC_CTRL = 7;	      // SCONTROL (Kennlinie 21)

        /// <summary>
        /// Two groups of values: the first three families share 0.00034, the last two share
        /// 0.000194.
        /// </summary>
        public const double TOTZEIT_I_STRECKE_8400 = 0.00034;
        public const double TOTZEIT_I_STRECKE_9400 = 0.00034;
        public const double TOTZEIT_I_STRECKE_I700 = 0.00034;
        public const double TOTZEIT_I_STRECKE_I900 = 0.000194;
        public const double TOTZEIT_I_STRECKE_I750 = 0.000194;

        /// <summary>
        /// 0.0000625 is ten times ZYKLUSZEIT_I_SIM (0.00000625), the same ratio as
        /// FAKTOR_ABTASTZEIT = 10.
        /// </summary>
        public const double ZYKLUSZEIT_I_REGLER = 0.0000625;
        public const double ZYKLUSZEIT_I_SIM = 0.00000625; // 625 Samples*62,5us = 39ms
        public const int FAKTOR_ABTASTZEIT = 10;



        public const int STARTSAMPLE = 320;
        /// <summary>
        /// Denominator degree 2 with numerator degree 0 describes a plant with two poles and no
        /// zeros.
        /// </summary>
        public const int NENNERGRAD_STRECKE = 2;
        public const int ZAEHLERGRAD_STRECKE = 0;

        // Stufensprung
        public const double ABTASTZEIT_I_SPRUNG = 62.5;
        /// <summary>
        /// Dateiverarbeitung writes one row per sample and steps the time column by 0.0625, which
        /// is ABTASTZEIT_I_SPRUNG (62.5) divided by 1000, so the 160 rows run from 0 to 9.9375.
        /// </summary>
        public const int ANZ_MESSWERTE_I_SPRUNG = 160;

        #endregion GenOpt von Matlab

        #region IMC

        /// <summary>
        /// Initial ceiling of 400000, well below FITNESS_MAX_STRECKE and FITNESS_MAX_REGLER
        /// (10000000 each).
        /// </summary>
        public const double FITNESS_MAX_INIT = 400000.0D;
        /// <summary>
        /// T1 bounds from 35e-6 to 200e-6; T1_MIN must stay below T1_MAX for the range to be
        /// non-empty.
        /// </summary>
        public const double T1_MIN = 35e-6;
        public const double T1_MAX = 200e-6;
        public const double PWMSTART_MIN = 0.1;

        #endregion

        #region GenOpt
        //Streckensimulation
        public const int ANZ_KREUZUNGSMETHODEN = 2;
        public const int ANZ_MUTATIONSMETHODEN = 4;
        public const int ANZ_IND_PRO_MUTMETH_STRECKE = 300;
        public const int ANZ_IND_PRO_KREUZMETH_STRECKE = 60;
        /// <summary>
        /// Derived from the per-method counts: 300 * 4 = 1200 mutants and 60 * 2 = 120 crossover
        /// individuals. ANZ_GESAMTIND_STRECKE, however, is the literal 2040 and does not follow
        /// changes to these counts.
        /// </summary>
        public const int ANZ_MUTIND_STRECKE = ANZ_IND_PRO_MUTMETH_STRECKE * ANZ_MUTATIONSMETHODEN;
        public const int ANZ_KREUZIND_STRECKE = ANZ_IND_PRO_KREUZMETH_STRECKE * ANZ_KREUZUNGSMETHODEN;
        public const int ANZ_GESAMTIND_STRECKE = 2040;
        public const double FITNESS_MAX_STRECKE = 10000000.0D;
        /// <summary>
        /// Probabilities between 0 and 1: crossover 0.1, mutation 0.5; the controller set below
        /// uses the same pair.
        /// </summary>
        public const double P_KREUZUNG_STRECKE = 0.1;
        public const double P_MUTATION_STRECKE = 0.5;
        public const int GENERATIONEN_STRECKE = 15;
        public const int ANZ_STARTIND_STRECKE = 600;
        public const double SELEKTIONSFAKTOR = 0.2;
        public const double STRAFTERM = 500.0D;
        public const double MAXUEBERSCHWINGEN = 0.1;
        public const double MAXAUSREGELZEIT = 1.2;
        public const double MAXANREGELZEIT = 0.7;
        public const double TOLERANZBAND = 0.005;

        //Reglersimulation
        public const int ANZ_PARAMETER_REGLER = 2;
        public const int ANZ_IND_PRO_KREUZMETH_REGLER = 60;
        public const int ANZ_IND_PRO_MUTMETH_REGLER = 300;
        /// <summary>
        /// Same arithmetic as for the plant: 300 * 4 = 1200 and 60 * 2 = 120, while
        /// ANZ_GESAMTIND_REGLER is again the literal 2040.
        /// </summary>
        public const int ANZ_MUTIND_REGLER = ANZ_IND_PRO_MUTMETH_REGLER * ANZ_MUTATIONSMETHODEN;
        public const int ANZ_KREUZIND_REGLER = ANZ_IND_PRO_KREUZMETH_REGLER * ANZ_KREUZUNGSMETHODEN;
        public const int ANZ_GESAMTIND_REGLER = 2040;
        public const double FITNESS_MAX_REGLER = 10000000.0D;
        public const double P_KREUZUNG_REGLER = 0.1;
        public const double P_MUTATION_REGLER = 0.5;
        public const int GENERATIONEN_REGLER = 15;
        public const int ANZ_STARTIND_REGLER = 600;

        #endregion

        #region data reader

        /// <summary>
        /// 32768 is 2^15.
        /// </summary>
        public const int ScopeDataSize9400 = 32768;

        #endregion

        /// <summary>
        /// None is -1, so default(KindOfPrbsAnalysis) and any unassigned field of this type are
        /// MechPlant (0), not None.
        /// </summary>
        public enum KindOfPrbsAnalysis
        {
            MechPlant = 0,
            Current = 1,
            Speed = 2,
            Position = 3,
            None = -1
        }

        /// <summary>
        /// default(VelocityProfile) is Triangel, the member with value 0.
        /// </summary>
        public enum VelocityProfile
        {
            Triangel = 0,
            Trapezoid = 1,
            Step = 2
        }

        /// <summary>
        /// PRBS has value 0 and is therefore the default.
        /// </summary>
        public enum KindOfExitation
        {
            PRBS=0,
            MFE=1
        }

        #endregion
    }
}
