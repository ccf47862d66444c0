using System.Windows.Forms;

namespace LoadIdentificationAddIn.ContainerClasses
{
    /// <summary>
    /// This class stores parameteres, that are needed by the Current-Controller-Optimazion-Stage.
    /// </summary>
    class CurrentCtrlDataStorage
    {
        #region Vorbelegte Verläufe

        /// <summary>
        /// Stores the ist-current.
        /// </summary>
        private double[] I_ist_approx = new double[160];
        /// <summary>
        /// All 160-element series here index directly into the array; an index outside 0..159
        /// throws IndexOutOfRangeException.
        /// </summary>
        public void Nachbildung_set_Istverlauf_approx(int index, double val)
        { I_ist_approx[index] = val; }
        /// <summary>
        /// Returns 0 for an index that was never set, because new arrays start at zero.
        /// </summary>
        public double Nachbildung_get_Istverlauf_approx(int index)
        { return I_ist_approx[index]; }
        /// <summary>
        /// Stores the output-voltage of the current-controller.
        /// </summary>
        private double[] out_ctrl = new double[160];
        /// <summary>
        /// Setter and getter for the simulated controller output; the valid index range is 0..159.
        /// </summary>
        public void Nachbildung_set_Uout_ctrl_sim(int index, double val)
        { out_ctrl[index] = val; }
        public double Nachbildung_get_Uout_ctrl_sim(int index)
        { return out_ctrl[index]; }
        /// <summary>
        /// Stores the i-part of the current-controller.
        /// </summary>
        private double[] i_anteil = new double[160];
        /// <summary>
        /// Setter and getter for the simulated integral part; the valid index range is 0..159.
        /// </summary>
        public void Nachbildung_set_i_anteil_sim(int index, double val)
        { i_anteil[index] = val; }
        public double Nachbildung_get_i_anteil_sim(int index)
        { return i_anteil[index]; }
        /// <summary>
        /// Stores the p-part of the current-controller.
        /// </summary>
        private double[] p_anteil = new double[160];
        /// <summary>
        /// Setter and getter for the simulated proportional part; the valid index range is 0..159.
        /// </summary>
        public void Nachbildung_set_p_anteil_sim(int index, double val)
        { p_anteil[index] = val; }
        public double Nachbildung_get_p_anteil_sim(int index)
        { return p_anteil[index]; }
        /// <summary>
        /// Stores the voltage of the WRK (Wechselrichter).
        /// </summary>
        private double[] U_WRK_debug = new double[160];
        /// <summary>
        /// Setter and getter for U_WRK_debug; the valid index range is 0..159.
        /// </summary>
        public void Nachbildung_set_U_WRK_sim(int index, double val)
        { U_WRK_debug[index] = val; }
        public double Nachbildung_get_U_WRK_sim(int index)
        { return U_WRK_debug[index]; }
        /// <summary>
        /// Stores the direct-current of the estimator.
        /// </summary>
        private double[] imr = new double[160];
        /// <summary>
        /// Channel 1 reads and writes imr; the method names do not match the field names, so keep
        /// this mapping when you rename.
        /// </summary>
        public void Nachbildung_set_daten_kanal_1(int index, double val)
        { imr[index] = val; }
        public double Nachbildung_get_daten_kanal_1(int index)
        { return imr[index]; }
        /// <summary>
        /// Stores the rotor-flux of the estimator.
        /// </summary>
        private double[] fluss = new double[160];
        /// <summary>
        /// Channel 2 reads and writes fluss.
        /// </summary>
        public void Nachbildung_set_daten_kanal_2(int index, double val)
        { fluss[index] = val; }
        public double Nachbildung_get_daten_kanal_2(int index)
        { return fluss[index]; }
        /// <summary>
        /// Stores the direct-voltage of the estimator.
        /// </summary>
        private double[] umr = new double[160];
        /// <summary>
        /// Channel 3 reads and writes umr.
        /// </summary>
        public void Nachbildung_set_daten_kanal_3(int index, double val)
        { umr[index] = val; }
        public double Nachbildung_get_daten_kanal_3(int index)
        { return umr[index]; }
        /// <summary>
        /// Stores the scaling-parameter of the estimator.
        /// </summary>
        private double[] ist_mittel = new double[160];
        /// <summary>
        /// These accessors reach ist_mittel, not sprungOptimiert, despite their names.
        /// </summary>
        public void Nachbildung_SetSprung_optimiert(int index, double val)
        { ist_mittel[index] = val; }
        public double Nachbildung_getSprung_optimiert(int index)
        { return ist_mittel[index]; }
        /// <summary>
        /// Nothing in this class reads or writes this array.
        /// </summary>
        private double[] sprungOptimiert = new double[160];

        #endregion

        #region Streckenparameter
        /// <summary>
        /// Stator-winding resistance.
        /// </summary>
        public double Strecke_Staenderwiderstand { get; set; }
        /// <summary>
        /// Leakage-inductance.
        /// </summary>
        public double Strecke_Streuinduktivitaet { get; set; }
        /// <summary>
        /// Main-inductance.
        /// </summary>
        public double Strecke_Hauptinduktivitaet { get; set; }
        /// <summary>
        /// Magnetization-time-constant.
        /// </summary>
        public double Strecke_Filterzeit_T1 { get; set; }
        /// <summary>
        /// PWM-Threshold
        /// </summary>
        public double Strecke_PWM_start { get; set; }
        /// <summary>
        /// Saturation values without a summary; they are used as set and not checked here.
        /// </summary>
        public double Strecke_Lsat_faktor { get; set; }
        public double Strecke_StartSaettigung { get; set; }
        /// <summary>
        /// Stores the fitness parameter.
        /// </summary>
        public double Strecke_Fitness { get; set; }
        #endregion

        #region MotorParameter
        /// <summary>
        /// Rated motor-current.
        /// </summary>
        public double Motor_Nennstrom { get; set; }
        /// <summary>
        /// Rated motor-voltage.
        /// </summary>
        public double Motor_Nennspannung { get; set; }
        /// <summary>
        /// Rated motor-frequency.
        /// </summary>
        public double Motor_Nennfrequenz { get; set; }
        /// <summary>
        /// CosPhi of the motor.
        /// </summary>
        public double Motor_CosPhi { get; set; }
        /// <summary>
        /// Stator-winding resistance of the motor.
        /// </summary>
        public double Motor_Staenderwiderstand { get; set; }
        /// <summary>
        /// Leakage-inductance of the motor.
        /// </summary>
        public double Motor_Streuinduktivitaet { get; set; }
        /// <summary>
        /// Main-inductance of the motor.
        /// </summary>
        public double Motor_Hauptinduktivitaet { get; set; }
        /// <summary>
        /// Rotor-resistance of the motor.
        /// </summary>
        public double Motor_Rotorwiderstand { get; set; }
        /// <summary>
        /// Rated flux of the motor.
        /// </summary>
        public double Motor_Nennfluss { get; set; }
        /// <summary>
        /// Main-inductance-characteristic.
        /// </summary>
        private double[] Motor_LhKennlinie = new double[17];
        /// <summary>
        /// The main-inductance characteristic has 17 points; a valid index is 0..16.
        /// </summary>
        public void Motor_SetLhKennlinie(int index, double val)
        { Motor_LhKennlinie[index] = val; }
        public double Motor_GetLhKennlinie(int index)
        { return Motor_LhKennlinie[index]; }
        /// <summary>
        /// Current above wich the main-inductance characteristic gets non-linear for the first time.
        /// </summary>
        public double Motor_ImaxLssSat { get; set; }
        /// <summary>
        /// Leakage-inductance-characteristic.
        /// </summary>
        private double[] Motor_LssKennlinie = new double[17];
        /// <summary>
        /// The leakage-inductance characteristic also has 17 points, indices 0..16.
        /// </summary>
        public void Motor_SetLssKennlinie(int index, double val)
        { Motor_LssKennlinie[index] = val; }
        public double Motor_GetLssKennlinie(int index)
        { return Motor_LssKennlinie[index]; }
        #endregion

        #region Zeitmonotonie des Stromreglers
        /// <summary>
        /// Maximum rise-time.
        /// </summary>
        public double Regler_max_Anregelzeit { get; set; }
        /// <summary>
        /// Maximum settling-time.
        /// </summary>
        public double Regler_max_Ausregelzeit { get; set; }
        /// <summary>
        /// Maximum percentage-overshoot.
        /// </summary>
        public double Regler_max_Ueberschwingen { get; set; }
        /// <summary>
        /// Tolerance-band. The optimum is fond, when each parameter is different as the according one of the optimum, no more that this parameter times the tolerance-band.
        /// </summary>
        public double Regler_Toleranzband { get; set; }
        /// <summary>
        /// Priotity of the rise-time for the cost-functions in the Zielfunktion5-function.
        /// </summary>
        public int Regler_PrioritaetDynamik { get; set; }
        /// <summary>
        /// Priotity of the settling-time for the cost-functions in the Zielfunktion5-function.
        /// </summary>
        public int Regler_PrioritaetReglerzeit { get; set; }
        /// <summary>
        /// Priotity of the percentage-overshoot for the cost-functions in the Zielfunktion5-function.
        /// </summary>
        public int Regler_PrioritaetUeberschwingen { get; set; }
        /// <summary>
        /// P-part of the Invertergain-Optimization-Controller.
        /// </summary>
        public double Regler_VpIRegler { get; set; }
        /// <summary>
        /// I-part of the Invertergain-Optimization-Controller.
        /// </summary>
        public double Regler_TnIRegler { get; set; }
        #endregion


        #region Parameter aus dem Geraet
        /// <summary>
        /// Stores the device-name.
        /// </summary>
        private string devicename;
        /// <summary>
        /// The switch in Geraet_SetSchaltfrequenz compares this name with "i700"; set it first so
        /// the i700 values apply.
        /// </summary>
        public string Geraet_Devicename
        {
            get { return devicename; }
            set { this.devicename = value; }
        }
        /// <summary>
        /// Stores the maximum current for internal calculations.
        /// </summary>
        private double maxCurrent789;
        /// <summary>
        /// Returns the raw value last passed to Geraet_Set_nenn_Geraetestrom, and 0 before that
        /// method is first called.
        /// </summary>
        public double Geraet_Get_maxCurrent789()
        { return maxCurrent789; }
        /// <summary>
        /// Stores the nominal-device-current
        /// </summary>
        private double Geraet_nenn_Geraetestrom;
        /// <summary>
        /// Stores the raw maximum current and maps it to a nominal device current. The value is
        /// multiplied by 10 and rounded before the switch. For example, 6 becomes 60 and gives
        /// 1.5, and 58.8 becomes 588 and gives 23.5. Any unlisted value falls back to 1.5.
        /// </summary>
        public void Geraet_Set_nenn_Geraetestrom(double MaxDeviceCurrent)
        {
            maxCurrent789 = MaxDeviceCurrent;
            // * 10 fixt den Nennstrom des Umrichter auf eine Nachkommastelle.
            // The cases must stay unique; the compiler rejects duplicate case labels.
            switch ((int)System.Math.Round(MaxDeviceCurrent * 10))
            {
                case 60:
                    this.Geraet_nenn_Geraetestrom = 1.5;
                    break;
                case 100:
                    this.Geraet_nenn_Geraetestrom = 2.5;
                    break;
                case 160:
                    this.Geraet_nenn_Geraetestrom = 4;
                    break;
                case 210:
                    this.Geraet_nenn_Geraetestrom = 7;
                    break;
                case 390:
                    this.Geraet_nenn_Geraetestrom = 13;
                    break;
                case 495:
                    this.Geraet_nenn_Geraetestrom = 16.5;
                    break;
                case 588:
                    this.Geraet_nenn_Geraetestrom = 23.5;
                    break;
                case 640:
                    this.Geraet_nenn_Geraetestrom = 32;
                    break;
                case 940:
                    this.Geraet_nenn_Geraetestrom = 47;
                    break;
                case 1180:
                    this.Geraet_nenn_Geraetestrom = 59;
                    break;
                case 1720:
                    this.Geraet_nenn_Geraetestrom = 86;
                    break;
                case 2080:
                    this.Geraet_nenn_Geraetestrom = 104;
                    break;
                case 2610:
                    this.Geraet_nenn_Geraetestrom = 145;
                    break;
                case 3100:
                    this.Geraet_nenn_Geraetestrom = 172;
                    break;
                case 3640:
                    this.Geraet_nenn_Geraetestrom = 202;
                    break;
                case 4410:
                    this.Geraet_nenn_Geraetestrom = 245;
                    break;
                case 5260:
                    this.Geraet_nenn_Geraetestrom = 292;
                    break;
                case 6590:
                    this.Geraet_nenn_Geraetestrom = 366;
                    break;
                case 8280:
                    this.Geraet_nenn_Geraetestrom = 460;
                    break;
                case 10300:
                    this.Geraet_nenn_Geraetestrom = 572;
                    break;
                case 11430:
                    this.Geraet_nenn_Geraetestrom = 635;
                    break;
                case 12510:
                    this.Geraet_nenn_Geraetestrom = 695;
                    break;
                // An unknown device current quietly takes the smallest nominal current rather than
                // failing.
                default:
                    this.Geraet_nenn_Geraetestrom = 1.5;
                    break;
            }
        }
        /// <summary>
        /// Returns 0 until Geraet_Set_nenn_Geraetestrom has been called.
        /// </summary>
        public double Geraet_Get_nenn_Geraetestrom()
        { return this.Geraet_nenn_Geraetestrom; }
        /// <summary>
        /// Stores the wrk-current-values of the device
        /// </summary>
        private double[] WRK_I = new double[16];
        /// <summary>
        /// WRK tables hold 16 points, indices 0..15, one fewer than the inductance characteristics.
        /// </summary>
        public void Geraet_Set_WRK_I(int index, double val)
        { WRK_I[index] = val; }
        public double Geraet_Get_WRK_I(int index)
        { return WRK_I[index]; }
        /// <summary>
        /// Stores the wrk-voltage-values of the device
        /// </summary>
        private double[] WRK_U = new double[16];
        public void Geraet_Set_WRK_U(int index, double val)
        { WRK_U[index] = val; }
        public double Geraet_Get_WRK_U(int index)
        { return WRK_U[index]; }
        /// <summary>
        /// P-part of the current-controller.
        /// </summary>
        public double Geraet_VpIRegler { get; set; }
        /// <summary>
        /// I-part of the current-controller.
        /// </summary>
        public double Geraet_TnIRegler { get; set; }
        /// <summary>
        /// Kind of current-controller:
        /// 0 = vector-current-controller
        /// 1 = direct- and quadrature-controller
        /// 2 = direct-current-control
        /// </summary>
        public int Geraet_Regelungsart { get; set; }
        /// <summary>
        /// Switching-frequency controlling the PWM of the controller.
        /// </summary>
        private string Schaltfrequenz;
        /// <summary>
        /// Sets the PWM factor, the Vp adaptation and the WRK factor from the switching-frequency
        /// text. Matching uses exact, case-sensitive strings. The i700 override reads devicename at
        /// call time, so call this again after the device name changes. An unknown string,
        /// including null, falls into the default case and gives 1, 1, 1.
        /// </summary>
        public void Geraet_SetSchaltfrequenz(string schaltfrequenz)
        {
            Schaltfrequenz = schaltfrequenz;
            switch (schaltfrequenz)
            {
                case "16kHz var":
                    pwm_faktor = 1;
                    vpi_anpassung = 1;
                    wrk_faktor = 1.85;
                    break;
                case "8kHz var":
                case "8kHz fest":
                    vpi_anpassung = 1;
                    //bei i700 ist zwischen Schaltfrequenz und Wert aus der Parameterdatei ein unterschied vorhanden
                    if (devicename == "i700") vpi_anpassung = 0.984;
                    pwm_faktor = 1;
                    wrk_faktor = 1;
                    break;
                case "4kHz var":
                case "4kHz fest":
                    // For example, at 4 kHz pwm_faktor is 2 and the Vp adaptation is 2/3, about
                    // 0.667, or 0.762 on i700.
                    vpi_anpassung = 2.0 / 3.0;
                    if (devicename == "i700") vpi_anpassung = 0.762;
                    pwm_faktor = 2;
                    wrk_faktor = 0.54;
                    break;
                // The 2 kHz and 1 kHz cases have no i700 override.
                case "2kHz var":
                case "2kHz fest":
                    pwm_faktor = 4;
                    vpi_anpassung = 1.0 / 2.0;
                    wrk_faktor = 0.33;
                    break;
                case "1kHz fest":
                    pwm_faktor = 8;
                    vpi_anpassung = 1.0 / 3.0;
                    wrk_faktor = 0.165;
                    break;
                default:
                    pwm_faktor = 1;
                    vpi_anpassung = 1;
                    wrk_faktor = 1;
                    break;
            }
        }
        /// <summary>
        /// Stores the PWM-factor.
        /// </summary>
        private int pwm_faktor;
        /// <summary>
        /// Stores the adaption-factor of the vpi-parameter.
        /// </summary>
        private double vpi_anpassung;
        /// <summary>
        /// Stores the wrk-factor
        /// </summary>
        private double wrk_faktor;
        /// <summary>
        /// Returns the raw string as stored, even when it matched no case.
        /// </summary>
        public string Gereaet_GetSchaltfrequenz()
        { return Schaltfrequenz; }
        /// <summary>
        /// Returns 0 until Geraet_SetSchaltfrequenz has been called once.
        /// </summary>
        public double Geraet_GetVpiAnpassung()
        { return vpi_anpassung; }
        public int Geraet_GetPwmFaktor()
        { return pwm_faktor; }
        public double Geraet_GetWRKFaktor()
        { return wrk_faktor; }
        /// <summary>
        /// Maximum-voltage of the current-controller
        /// </summary>
        public double Geraet_maxUCtrl { get; set; }
        #endregion

        #region Daten Stromidentifikation

        /// <summary>
        /// Stores the set-current during the current-controller-pass.
        /// </summary>
        private double[] I_Sprungantwort_sollstrom = new double[160];
        /// <summary>
        /// The set-current series holds 160 points, indices 0..159, the same as the simulated
        /// series.
        /// </summary>
        public void I_Sprungantwort_SetSollstrom(int index, double val)
        { I_Sprungantwort_sollstrom[index] = val; }
        public double I_Sprungantwort_GetSollstrom(int index)
        { return I_Sprungantwort_sollstrom[index]; }

        /// <summary>
        /// No range is checked; the value is used as set.
        /// </summary>
        public double StromAmplitude { get; set; }
        /// <summary>
        /// Stores the trigger-offset, needed to allign the comissioning axis-data use for individual passes in the 
        /// current-controller-stage.
        /// </summary>
        public int triggeroffset { get; set; }
        /// <summary>
        /// Stores the data-offset, needed to align the data use for individual passes in the 
        /// current-controller-stage. These data is displayend in the commissioning axis.
        /// </summary>
        public int dataoffset { get; set; }
        #endregion


        #region Backup-Daten

        /// <summary>
        /// Stores the previous Vp-Parameter to restore the backup in every case.
        /// </summary>
        public double Backup_Vp { get; set; }
        /// <summary>
        /// Stores the previous Tn-Parameter to restore the backup in every case.
        /// </summary>
        public double Backup_Tn { get; set; }
        /// <summary>
        /// Stores the previous switching-frequency to restore the backup in every case.
        /// </summary>
        public string Backup_Schaltfrequenz { get; set; }
        /// <summary>
        /// Stores the previous MaxCurrent-Parameter to restore the backup in every case.
        /// </summary>
        public double Backup_MaxCurrent { get; set; }
        /// <summary>
        /// Stores the previous LssSaturation-Parameter to restore the backup in every case.
        /// </summary>
        public bool Backup_LssSaturation { get; set; }
        /// <summary>
        /// Stores the previous VorsteurungStromRegle-Parameter to restore the backup in every case.
        /// </summary>
        public bool Backup_VorsteuerungStromregler { get; set; }
        /// <summary>
        /// Stores the previous testmode-parameter to restore the backup in every case.
        /// </summary>
        public int Backup_Testmodus { get; set; }
        /// <summary>
        /// No summary and no check here; kept with the backup values.
        /// </summary>
        public string foldername { get; set; }

        #endregion
    }
}
