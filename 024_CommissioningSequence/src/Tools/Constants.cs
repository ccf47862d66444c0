namespace CommissioningSequence.Tools
{
  #region Konstanten Klasse   
  public static class Constants
   {
    // Mathematische Konstanten
    public const double Sqrt2 = 1.41421356237309514548;
    public const double PI = 3.14159265358979323846;
    public const double DOUBLE_MAX_VAL = 3.99168061906943872E292;
    public const double EPSILON = 1E-100;
    
    // Parameter für adaptives Testsignal
    public const double AmplOvershootMax = 0.5;   //Überschreitung des Maximalwerts des Testsignals um 50%
    public const double AmplOvershootMin = -0.5;  //Überschreitung des Maximalwerts des Testsignals um 50% in entgegengesetzter Richtung
    public const double ErrorForAdjustment = 0.01;   //Fehler (als Differenz), der für eine Reduktion oder Erhöhung der Amplitude notwendig ist
    /// <summary>
    /// Integer millihertz, so 10..1000 means 0.01..1 in hertz. Convert the units before comparing
    /// these with values given in hertz.
    /// </summary>
    public const int FreqMin = 10;   //minimale von STW unterstützte Testfrequnz in mHz
    public const int FreqMax = 1000;   //maximale von STW unterstützte Testfrequnz in mHz
    public const double DeadTimeLimit = 0.001;    //Totzeitgrenze in Sekunde
    /// <summary>
    /// Given in percent, so 1.2 means 1.2 % and must not be read as the factor 0.012.
    /// </summary>
    public const double ErrorLimitDeadTimeCheck = 1.2;  //Fehlergrenze für Totzeitvalidierung in Prozent
    public const int MaxAendCnt = 5;             //Maximale Anzahl der Änderungen während PRBSSignalstärkeAdaptieren (EXTERN-Test); bei Überschreitung => Abbruch
    public const int MaxTestSchritte = 200;      //für TestMovement    
    public const int Testdrz = 100;              //für TestMovement   
   
    public const double TestdauerHighMFE = 3.0; // [s]
    public const double TestdauerLowMFE = 10.0; // [s]
    public const double TestdauerHighMFE_lang = 11.0; // [s]

    //MFE Amplituden
    public const double MFE_Amplitude_Mechanics = 20;         //% Ampl-Faktor von Motorstrom
    public const double MFE_Amplitude_CurrentControl = 10;    //% Ampl-Faktor von Motorstrom
    public const double MFE_Amplitude_SpeedControl = 50;      //% Ampl-Faktor von Motorstrom
    public const double Kleinste_Kerbfrequenz = 70;           //Kleinste Kerbfrequenz in Hz
    public const double ReserveUeberhoehung = 10;           //Reserve der Überhöhung in %
    public const double Kleinste_Eigenfrequenz = 5;           //Kleinste Eigenfrequenz, die von PlantFitting identifiziert werden kann. Durch Genauigkeit LSS begrenzt.

    public const double MinimaleMomentengrenzeReibung = 100;     // [mNm]
    public const double MinimaleMomentengrenzeTestbewegung = 50;  // [mNm]
    public const double MinimaleMomentengrenzeAutoTuner = 100;    // [mNm]
    public const double MinimaleStromgrenzeAutoTuner = 150;       // [mNm]

    //für TestBewegung
    public const double MinimalesVpPosAdaptTestbewegung = 100;   //Minimales Vorsteuer für Positionsregelung (P+V) und Testbewegung
    /// <summary>
    /// Milliseconds, while the test durations above are in seconds.
    /// </summary>
    public const double RampeTestbewegung = 33;                  //in ms
    public const double ProzNenndrehzahlTestbewegung = 10;       //in %
    public const double DistanzTestbewegung = 3;                 //in Umdrehungen
    public const double PosGenauigkeitTestbewegung = 20;         //in Textcounter
    /// <summary>
    /// Negative value, so the trigger point lies ahead of the event.
    /// </summary>
    public const int TriggerDelay = -10;                        ///* Gültige Angabe von -Trigger Delayline am FOCSTfawt zu bekommen*/

    //fuer Reibung
    public const double ProzNenndrehzahlReibung = 80; //in %
    public const double ProzNenndrzReibungWarnung = 90; //in %
    public const double DistanzReibung = 50;          //in U
    public const double ProzNenntorqueReibung = 5;    //in %

    //AutoTuner
    public const double AccAutoTunerInit = 4.0;  //maximale Beschleunigung in rpm/s (wird bei LowDynamic Motoren aber nicht genutzt)
    public const double VelAutoTunerInit = 1.0;     //maximale Geschwindigkeit in Umdrehung/s
    public const double DistanzAutoTunerInit = 0.5; // in U

    // für Wartezeit z.B. nach CMS.Abort()
    public const double T_Sleep = 0.1;  // [s]

    //Firmware
    public const float MinimumFirmwareMajori900 = 1.0f;

    //--------------------------MFE-------------------------
    /* Anzahl der Frequenzen im MFE-Profil*/
    public const int MFE_Anz_Frequenzen = 256;

    public const double MfeSampleRatei900 = 62.5;

    //Identifikation der tiefen Frequenzen
    public const double MfeSampleRatei900LowFreq = 2000;
    /// <summary>
    /// Both sample counts are powers of two: 2048 = 2^11 and 65536 = 2^16. The long record holds 32
    /// times as many samples as the short one.
    /// </summary>
    public const int AnzSamplesMfeShort = 2048;
    public const int AnzSamplesMfeLong = 65536;

    //FOC
    public const int Lss_Ident_AnzStützstellen = 17;

    //Anzahl der Stellgrößen aus JSON-Datei
    public const int Fitting_PT1_AnzPara = 2;
    public const int Fitting_PT2_AnzPara = 2;
    public const int Fitting_PT3_AnzPara = 3;
    public const int Fitting_EMS_AnzPara = 3;   //PT3
    public const int Fitting_ZMS_AnzPara = 6;   //2 Pole und 2 Nuller
    public const int Fitting_ZMS_AnzParaRed = 3; //2 Pole und 1 Nuller
    public const int Fitting_DMS_AnzParaRed = 7; //2 Pole und 1 Nuller
    public const int Fitting_DMS_AnzPara = 8; //3 Pole und 2 Nuller

    //Fitting
    public const int Fitting_MaxIter_Lambda = 10; //Maximale Anzahl an Iterationen für lambda
    public const int Fitting_MaxIter = 300;  //Maximale Anzahl an Iterationen für Fitting
    /// <summary>
    /// Percent as well: 0.2 means a relative pole deviation of 0.002.
    /// </summary>
    public const double Fitting_Polstellenvergleich_Genauigkeit = 0.2; //Wenn die Polstellen um weniger als 0.2% abweichen, wird die Modellordnung nicht erhöht!
    public const double Fitting_kleinste_Frequenz = 3; //in Hz

    // Frequenzvektor als Literal
    public static double[] Frequenzvektor = new double[]   { 0.9765625, 1.2207031, 1.4648438, 1.7089844, 1.953125, 2.1972656, 2.4414062, 2.6855469, 2.9296875, 3.1738281, 3.4179688, 3.6621094, 3.90625, 4.1503906, 4.3945312,
                                                          4.638672, 4.8828125, 5.126953, 5.3710938, 5.6152344, 5.859375, 6.1035156, 6.3476562, 6.591797, 6.8359375, 7.080078, 7.3242188, 7.5683594, 7.8125, 8.056641,
                                                          8.300781, 8.544922, 8.7890625, 9.033203, 9.277344, 9.521484, 9.765625, 10.009766, 10.253906, 10.498047, 10.7421875, 10.986328, 11.230469, 11.474609, 11.962891,
                                                          12.207031, 12.451172, 12.6953125, 13.183594, 13.427734, 13.671875, 14.160156, 14.404297, 14.6484375, 15.136719, 15.380859, 15.869141, 16.357422, 16.601562, 17.089844,
                                                          17.578125, 17.822266, 18.310547, 18.798828, 19.28711, 19.77539, 20.263672, 20.751953, 21.240234, 21.728516, 22.216797, 22.949219, 23.4375, 23.925781, 24.658203,
                                                          25.146484, 25.878906, 26.367188, 27.09961, 27.832031, 28.564453, 29.052734, 29.785156, 30.517578, 31.25, 32.226562, 32.958984, 33.691406, 34.66797, 35.40039,
                                                          36.376953, 37.109375, 38.085938, 39.0625, 40.039062, 41.015625, 41.992188, 42.96875, 44.189453, 45.166016, 46.38672, 47.36328, 48.583984, 49.804688, 51.02539,
                                                          52.246094, 53.466797, 54.93164, 56.152344, 57.617188, 59.08203, 60.546875, 62.01172, 63.476562, 64.94141, 66.65039, 68.359375, 69.82422, 71.5332, 73.48633,
                                                          75.19531, 77.14844, 78.85742, 80.81055, 83.00781, 84.96094, 86.91406, 89.11133, 91.30859, 93.50586, 95.947266, 98.38867, 100.58594, 103.271484, 105.71289,
                                                          108.39844, 111.083984, 113.76953, 116.45508, 119.384766, 122.31445, 125.24414, 128.41797, 131.5918, 134.76562, 138.1836, 141.60156, 145.01953, 148.4375, 152.09961,
                                                          156.00586, 159.66797, 163.81836, 167.72461, 171.875, 176.02539, 180.41992, 184.81445, 189.45312, 194.0918, 198.73047, 203.61328, 208.74023, 213.86719, 219.23828,
                                                          224.60938, 229.98047, 235.5957, 241.45508, 247.31445, 253.41797, 259.76562, 266.11328, 272.70508, 279.29688, 286.37695, 293.2129, 300.5371, 307.86133, 315.4297,
                                                          323.2422, 331.29883, 339.35547, 347.65625, 356.20117, 364.99023, 374.02344, 383.30078, 392.57812, 402.34375, 412.10938, 422.36328, 432.6172, 443.35938, 454.3457,
                                                          465.33203, 476.80664, 488.5254, 500.48828, 512.93945, 525.63477, 538.5742, 551.7578, 565.18555, 579.10156, 593.50586, 607.91016, 623.0469, 638.1836, 654.05273,
                                                          670.166, 686.52344, 703.36914, 720.7031, 738.5254, 756.5918, 775.3906, 794.4336, 813.96484, 833.9844, 854.4922, 875.4883, 896.97266, 918.9453, 941.6504,
                                                          964.84375, 988.5254, 1012.93945, 1037.8418, 1063.2324, 1089.3555, 1116.2109, 1143.7988, 1171.875, 1200.6836, 1230.2246, 1260.498, 1291.5039, 1323.2422, 1355.7129,
                                                          1389.1602, 1423.3398, 1458.252, 1494.1406, 1531.0059, 1568.6035, 1607.1777, 1646.7285, 1687.2559, 1728.7598, 1771.2402, 1814.6973, 1859.375, 1905.0293, 1951.9043, 2000
                                                         };
    
    /// <summary>
    /// These strings are written out as labels. Changing one changes the exported text.
    /// </summary>
    public static class ExportTyps
    {    public const string CurrentLoop = "CurrentLoop";
         public const string MechPlant = "MechPlant";
         public const string Friction = "Friction and inertia";
         public const string SpeedLoopFinal = "MechPlant with Filters + Closed Loop";
    }

    /// <summary>
    /// Identification method names are compared as exact strings, so spelling and case matter.
    /// </summary>
    public static class IdentMethods
    {
      public const string SingleShort = "HFMFE";
      public const string BothShort = "HFLFMFE";
      public const string SingleLong = "LONG_HFMFE";
      public const string Testmovement = "Testmovement";
    }

    /// <summary>
    /// None is set to -1 so it stays outside the index range 0..3 of the analysis kinds. The
    /// default value of the enum is therefore MechPlant, not None.
    /// </summary>
    public enum KindOfPrbsAnalysis
    {
      MechPlant,
      Current,
      Speed,
      Position,

      None = -1,
    }

    /// <summary>
    /// Members without an explicit value are numbered 0..8 by declaration order. Inserting one in
    /// front of another shifts every later implicit value. EMS_allgemein and MMS_allgemein keep 100
    /// and 200 whatever is added before them.
    /// </summary>
    public enum Uebertragungsfunktion
    {
      PT1,
      PT2,
      PT2_mTz,
      PT3,
      EMS_und_PT2,
      EMS_und_PT2_mTz,
      ZMS_und_PT2,
      ZMS_und_PT2_mTz,
      DMS_und_PT2_mTz,
      EMS_allgemein = 100,
      MMS_allgemein = 200,
    }
  }
  #endregion
}
