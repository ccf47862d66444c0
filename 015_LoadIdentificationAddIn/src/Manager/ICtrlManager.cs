/*
 * Tunes the current controller of a connected drive and evaluates the recorded step response.
 * ICtrl_Optimierung inhibits the drive, reads motor and controller data into ICtrlData, backs up
 * the settings it will change, fixes the switching frequency, aligns the motor and records a
 * current step with the device scope. AnalyseICtrlData then rotates the scope channels by the
 * stored offset and builds the target step. It re-records while the response rings, locates a
 * saturation point, runs CStrecke plant modelling and CPI_Regler tuning, records a check step with
 * the new Vp/Tn, restores the backup and returns the result. ICtrlData carries the amplitude,
 * offsets and backups between the two phases, so the optimization must run before the analysis on
 * the same instance.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using LoadIdentificationAddIn.Devices;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Strecke;
using LoadIdentificationAddIn.Regleroptimierung;
using LoadIdentificationAddIn.Tools;
using Lanrovel.Engineering;
using System.IO;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using LoadIdentificationAddIn.Interfaces;

namespace LoadIdentificationAddIn.Manager
{

    /// <summary>
    /// One instance keeps one ICtrlData for the whole run, so the recording and the later analysis
    /// must be called on the same object.
    /// </summary>
    class ICtrlManager : ICurrentCtrlOptimization
    {
        #region Private Fields
        private ITracing Tracer;

        /// <summary>
        /// Filled by ReadDataformDevicetoICtrlData, data_Backup and Stromsprung, read by the
        /// evaluation helpers, and handed as a whole to the plant model and the controller tuning.
        /// </summary>
        CurrentCtrlDataStorage ICtrlData;

        private CStrecke Strecke = new CStrecke();
        private CPI_Regler Regleroptim = new CPI_Regler();
        Stopwatch watch = new Stopwatch();
        Stopwatch strecke = new Stopwatch();
        Stopwatch regler = new Stopwatch();

        /// <summary>
        /// Zufallszahlen
        /// </summary>
        public static Random rand = new Random();

        /// <summary>
        /// The tracer is obtained first because EnterMethod uses it. Device is not set here and
        /// must be assigned before ICtrl_Optimierung runs.
        /// </summary>
        public ICtrlManager()
        {
            Tracer = SystemManager.GetTracing(this);
            Tracer.EnterMethod();

            ICtrlData = new CurrentCtrlDataStorage();
            Tracer.LeaveMethod();
        }

        /// <summary>
        /// During AnalyseICtrlData the handlers attached at that moment are also forwarded to the
        /// plant-model and controller-tuning objects, so their progress reaches the same listeners.
        /// </summary>
        public event ProgressReportEventHandler ProgressChanged;

        /// <summary>
        /// Every hardware access goes through this property. Its concrete type selects the device
        /// name, the test-mode value and the trigger-level scaling.
        /// </summary>
        public IIdentificationDevice Device { get; set; }

        /// <summary>
        /// Gibt zurück ob die Software auf Deutsch eingestellt ist
        /// </summary>
        /// <returns>wenn deutsch eingestellt ist True</returns>
        bool DeutscheTexte()
        {
            bool aux;
            String cultureName = CultureInfo.CurrentCulture.DisplayName;
            CompareInfo myComp = CultureInfo.CurrentCulture.CompareInfo;

            // Only an exact de-DE compare name yields true, so de-AT or de-CH return false.
            if (myComp.Name == "de-DE")
            {
                aux = true;
            }
            else
            {
                aux = false;
            }

            return aux;
        }

        /// <summary>
        /// Stromregler-Optimierungsprozeduren, in der Reihenfolge des Ablaufs:
        /// Sollparameter auslesen
        /// Backup wird angelegt
        /// Sollparameter berechnen
        /// Stromregler auf 8kHz festsetzen
        /// GeräteZustand abfragen
        /// Stromregler-Vorsteuerung abstellen
        /// Lss-Sättigungskennlinie abschalten
        /// Motor ausrichten
        /// Stromsprung durchfüren
        /// Reglerparameter zurücksetzen
        /// Freigabe setzen
        /// </summary>
        /// <returns>Fehlercode des Geräts im Fehlerfall, 0 bei Erfolg</returns>
        public int ICtrl_Optimierung()
        {
            Tracer.EnterMethod();

            // The controller is inhibited and the application disabled before any parameter is
            // read or changed.
            Device.SetControllerInhibit(true);
            Device.SetAppkikationenable(false);

            // If Device is none of these five types, Geraet_Devicename keeps whatever value it
            // already had.
            if (Device is IdentificationDevice8400)
                ICtrlData.Geraet_Devicename = "8400";
            else if (Device is IdentificationDevice9400)
                ICtrlData.Geraet_Devicename = "9400";
            else if (Device is IdentificationDevicei700)
                ICtrlData.Geraet_Devicename = "i700";
            else if (Device is IdentificationDevicei900)
                ICtrlData.Geraet_Devicename = "i900";
            else if (Device is IdentificationDevicei750)
                ICtrlData.Geraet_Devicename = "i750";

            ReadDataformDevicetoICtrlData();

            // Converts rated RMS current to peak value. For example, a rated current of 10 A gives
            // a step amplitude of about 14.14 A.
            ICtrlData.StromAmplitude = Math.Sqrt(2) * ICtrlData.Motor_Nennstrom;

            // The backup has to be taken before calcICtrlParam and the switching-frequency change,
            // because restore_Backup later writes exactly these captured values back.
            data_Backup();

            // The device computes its own starting Vp/Tn. Reading them back overwrites the values
            // taken in ReadDataformDevicetoICtrlData, and they become the base that the overshoot
            // check scales.
            Device.calcICtrlParam();
            ICtrlData.Geraet_VpIRegler = Device.GetVpI();
            ICtrlData.Geraet_TnIRegler = Device.GetTnI();

            // ReadDataformDevicetoICtrlData stores the same switching-frequency text in ICtrlData,
            // so the model and the device use one setting.
            Device.SetSchaltfrequenz("8kHz fest");
            OnProgressChanged(Stages.CurrentController, 1);
            Tracer.Debug("Check device status");
            // On a non-zero code the method returns right away. The drive stays inhibited with the
            // application disabled, and the changed switching frequency is not written back on
            // this path.
            int gueteCode = Device.GetErrorCode();
            if (gueteCode == 0)
            {
                Tracer.Debug("GeräteZustand OK \nBeginne mit Ablauf.");
                Tracer.Debug("Einstellungen vornehmen:");
                Tracer.Debug("Stromreglervorsteuerung wird abgeschaltet.");
                // Feed-forward and the Lss saturation curve are switched off so the recorded step
                // shows only the controller and plant.
                Device.SetVorsteuerungStromregler(false);
                Tracer.Debug("Lss-Sättigungskennlinie bei SM-Regelung prüfen und ggf. abschalten.");
                Tracer.Debug("Lss-Sättigungskennlinie wird deaktiviert");
                Device.SetLssSaturation(false);
                OnProgressChanged(Stages.CurrentController, 2);

                Tracer.Debug("Motor für Stromsprung ausrichten und Stromsprung durchführen");
                // Alignment runs before the step so the step starts from the same rotor position.
                ausrichten();
                
                OnProgressChanged(Stages.CurrentController, 5);
                // The first step is stored as pass 1. Stromsprung also updates dataoffset and
                // triggeroffset, which the analysis uses later.
                Stromsprung(1);
                OnProgressChanged(Stages.CurrentController, 10);

                // Only Vp/Tn are put back here. Switching frequency, feed-forward, saturation,
                // test mode and maximum current are restored only by restore_Backup at the end of
                // AnalyseICtrlData.
                Device.SetICtrlParams(ICtrlData.Backup_Vp, ICtrlData.Backup_Tn);
                Device.SetAppkikationenable(true);
                Thread.Sleep(2000);
            }
            else
            {
                return gueteCode;
            }
            Tracer.LeaveMethod();
            return 0;
        }

        /// <summary>
        /// Zugriff auf Motorregler (Vp, Tn)
        /// </summary>
        void data_Backup()
        {
            // Captures the seven settings that the run changes. restore_Backup writes back the
            // same seven.
            this.ICtrlData.Backup_Vp = Device.GetVpI();
            this.ICtrlData.Backup_Tn = Device.GetTnI();
            this.ICtrlData.Backup_Schaltfrequenz = Device.GetSchaltfrequenz();
            this.ICtrlData.Backup_VorsteuerungStromregler = Device.GetVorsteuerungStromregler();
            this.ICtrlData.Backup_LssSaturation = Device.GetLssSaturation();
            this.ICtrlData.Backup_Testmodus = Device.GetTestmodusMotorregelung();
            this.ICtrlData.Backup_MaxCurrent = Device.GetMaxCurrent();
        }

        /// <summary>
        /// Wiederherstellung des Backups (Vp, Tn)
        /// </summary>
        void restore_Backup()
        {
            // Restores the settings in the order they were captured, applying the Vp/Tn from
            // before calcICtrlParam.
            Device.SetICtrlParams(ICtrlData.Backup_Vp, ICtrlData.Backup_Tn);
            Device.SetSchaltfrequenz(ICtrlData.Backup_Schaltfrequenz);
            Device.SetVorsteuerungStromregler(ICtrlData.Backup_VorsteuerungStromregler);
            Device.SetLssSaturation(ICtrlData.Backup_LssSaturation);
            Device.SetTestmodusMotorregelung(ICtrlData.Backup_Testmodus);
            Device.SetMaxCurrent(ICtrlData.Backup_MaxCurrent);
        }

        /// <summary>
        /// Die Motorwelle wird bei einer am Umrichter überwachten Gleichstromaufschaltung auf den
        /// elektrischen Drehwinkel von 0° ausgerichtet.
        /// </summary>
        void ausrichten()
        {
            Tracer.EnterMethod(new object[] { "Ausrichten des Motors" });
            // Flying restart stays off during alignment and is switched on again at the end of the
            // method.
            Device.SetFangschaltung(false);

            // Each case is a guard on the device type: 3 for the 8400 and 9400, 2 for the i700,
            // i900 and i750. Any other type leaves the test mode unchanged.
            switch (true)
            {
                case bool d when Device is IdentificationDevice8400:
                    Device.SetTestmodusMotorregelung(3);
                    break;
                case bool d when Device is IdentificationDevice9400:
                    Device.SetTestmodusMotorregelung(3);
                    break;
                case bool d when Device is IdentificationDevicei700:
                    Device.SetTestmodusMotorregelung(2);
                    break;
                case bool d when Device is IdentificationDevicei900:
                    Device.SetTestmodusMotorregelung(2);
                    break;
                case bool d when Device is IdentificationDevicei750:
                    Device.SetTestmodusMotorregelung(2);
                    break;
            }
           
            // The current limit is set to zero before the inhibit is released, so no current flows
            // until the limit is raised.
            Device.SetMaxCurrent(0);

            Device.SetControllerInhibit(false);
            Thread.Sleep(50);
            // StromAmplitude divided by √2 is the rated RMS current again. With a 10 A rating, 7 A
            // is held for 5 s.
            Device.SetMaxCurrent(ICtrlData.StromAmplitude / Math.Sqrt(2) * 0.7);
            Thread.Sleep(5000);
            // The drive is inhibited before flying restart and normal control (test mode 0) are
            // restored.
            Device.SetControllerInhibit(true);
            Device.SetFangschaltung(true);
            Device.SetTestmodusMotorregelung(0);
            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Der Spannungssollwert (PMSSetSpV) des Stromreglers wird über einen Gleichungsknoten
        /// (GAIN) an den Stromregler gelegt. Dadurch erhält man aus der Stromsprungantwort die
        /// Übertragungsfunktion der reinen Strecke.Die Triggerung erfolgt mit Delay . Register
        /// </summary>
        /// <param name="pass">Durchlaufzähler</param>
        public void Stromsprung(int pass)
        {
            Tracer.EnterMethod(new object[] { "Stromsprung durchführen" });
            int timer = 0;
            ScopeSettings myScopeSettings = new ScopeSettings();
            Tracer.Debug("Trigger und SampleRate/-Counts für Oszilloskop festlegen");
            // 160 samples match the fixed 160-point loops used in the analysis. The negative
            // trigger delay keeps samples from before the trigger in the record.
            myScopeSettings.SampleRate = 62.5;
            myScopeSettings.SampleCount = 160;
            myScopeSettings.TriggerMode = 1;
            myScopeSettings.TriggerChannel = 3;
            if (Device is IdentificationDevice9400)
            {
                // For the 9400 the level is scaled to the device's integer range. With an
                // amplitude of 14.14 A and a maximum device current of 20 A, the level is 7.07 ×
                // 2^31 / (2·√2·20), about 2.68e8. Other devices get 7.07 A directly.
                double i = ICtrlData.StromAmplitude / 2;
                myScopeSettings.TriggerLevel = i * Math.Pow(2, 31) / (2 * Math.Sqrt(2) * Device.GetMaxDeviceCurrent());
            }
            else
            {
                myScopeSettings.TriggerLevel = ICtrlData.StromAmplitude / 2;
            }
            myScopeSettings.TriggerDelay = -20;

            Tracer.Debug("Regler sperren (zur Sicherheit)");
            // Inhibit, flying restart off and the test mode are set before the scope is
            // configured, using the same per-type test-mode values as ausrichten.
            Device.SetControllerInhibit(true);
            Tracer.Debug("Fangen deaktivieren");
            Device.SetFangschaltung(false);
            
            Tracer.Debug("Stromregler-Testmodus aktivieren");

            switch (true)
            {
                case bool d when Device is IdentificationDevice8400 || Device is IdentificationDevice9400:
                    Device.SetTestmodusMotorregelung(3);
                    break;
                case bool d when Device is IdentificationDevicei700 || Device is IdentificationDevicei900 || Device is IdentificationDevicei750:
                    Device.SetTestmodusMotorregelung(2);
                    break;
            }

            Tracer.Debug("Maximalstrom auf 0 setzen");
            // Zero current limit again, so the step only begins when the limit is raised after the
            // scope is armed.
            Device.SetMaxCurrent(0);
            Tracer.Debug("Oszi Parametrieren");
            // With control mode 1 or 2 the second channel records DirectVoltage. Any other mode
            // records the controller output instead.
            if (ICtrlData.Geraet_Regelungsart == 1 || ICtrlData.Geraet_Regelungsart == 2)
                Device.SetScopeParams(myScopeSettings, ChannelTypes.ActualDirectCurrent, ChannelTypes.DirectVoltage, ChannelTypes.DirectCurrentSet);
            else Device.SetScopeParams(myScopeSettings, ChannelTypes.ActualDirectCurrent, ChannelTypes.OutputDirectCurrentCtrl, ChannelTypes.DirectCurrentSet);


            // The scope is armed before the inhibit is released so the trigger can catch the
            // rising current.
            Device.ScopeStart();
            Device.SetControllerInhibit(false);
            Thread.Sleep(50);
            // Raising the limit from 0 to the rated RMS current produces the step. The 200 ms wait
            // comes before polling starts.
            Device.SetMaxCurrent(((float)(ICtrlData.StromAmplitude / Math.Sqrt(2))));
            Thread.Sleep(200);

            // Polls every 12 ms while the scope is still active, at most 10 times, so the extra
            // wait is capped at about 120 ms.
            do
            {
                Thread.Sleep(12);
                timer++;
            } while (Device.ScopeActive() && timer < 10);

            // The drive is inhibited and the test mode cleared before the scope is stopped,
            // whether or not the trigger fired.
            Device.SetControllerInhibit(true);
            Device.SetTestmodusMotorregelung(0);
            Device.ScopeStop();

            // A count of 10 is treated as a missing trigger. Nothing is stored and
            // dataoffset/triggeroffset keep their previous values.
            if (10 == timer)
            {
                MessageBox.Show(Properties.Resources.KeinTriggerFehler);
            }
            else
            {
                Tracer.Debug("Oszi Messwerte Laden");
                // The pass number selects where the record is stored. The data and trigger offsets
                // read next are used for channel rotation and for the target step.
                Device.StoreScopeData(Stages.CurrentController, pass, 0, 0);
                ICtrlData.dataoffset = Device.GetOffsetdata();
                ICtrlData.triggeroffset = Device.GetOffsetTrigger();
            }
            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Auswertung und Auswahl der Datengrundlage der Identifikation
        /// </summary>
        /// <param name="scopedata">Messpunkte der Analyse</param>
        /// <param name="parameters">Übergabeobjekt mit Start- und Endpunkt als Stagenumber</param>
        /// <returns>Konstanten fürVp, Tn (Kennlinie)</returns>
        public AnalysisResultCurrentCtrl AnalyseICtrlData(CurrentCtrlScopeData scopedata, StageParameters parameters)
        {
            Tracer.EnterMethod();

            // The running maxima start at 0, so only positive slopes and deviations can be
            // selected.
            double Abweichung_max = 0;

            double Steigung_max = 0;

            int Steigung_Tangente = 0;

            int Start_Saettigung = 0;

            Stopwatch watch = new Stopwatch();
            Stopwatch strecke = new Stopwatch();
            Stopwatch regler = new Stopwatch();

            // Fresh model and tuning objects are created for each call. The handler added here is
            // the delegate as it is at this moment, and it is removed again before returning.
            var strecken = new CStrecke();
            var regler_opt = new CPI_Regler();

            strecken.ProgressChanged += this.ProgressChanged;
            regler_opt.ProgressChanged += this.ProgressChanged;

            //*** Sortieren des Arrays ***

            sortallChannel(scopedata, ICtrlData, 0);

            
            #region Erstellung des Datenunterordners
            // Pass 0 has already been rotated by dataoffset at this point. The log folder is
            // placed under the temp path and named yyyyMMdd_HHmmss, so two runs in the same second
            // share one folder. CreateDirectory accepts a folder that already exists.
            DateTime datum = DateTime.Now;
            string tag = datum.ToString("yyyyMMdd");
            string uhrzeit = datum.ToString("HHmmss");

            string foldername = Path.GetTempPath();

            ICtrlData.foldername = foldername + "lastidentifikation_messdatenlog\\" + tag + "_" + uhrzeit + "\\";
            Directory.CreateDirectory(ICtrlData.foldername);

            // The input data is written before any evaluation changes ICtrlData.
            Dateiverarbeitung.write_data_to_file(ICtrlData);
            #endregion

            watch.Reset();
            strecke.Reset();
            regler.Reset();
            watch.Start(); //Starte Zeitmessung

            // Builds the ideal set-current step. Each index is written independently, so the loop
            // can run in parallel. With triggeroffset 20, samples 0–19 are 0 and samples 20–159
            // equal StromAmplitude.
            Parallel.For(0, 160, i => //Teste jeden einzelnen Messpunkt ab, setze für i ab der Triggerverzögerung das aktuelle ICtrlData.StromAmplitude... 
            {
                if (i < ICtrlData.triggeroffset)
                    ICtrlData.I_Sprungantwort_SetSollstrom(i, 0);
                else
                    ICtrlData.I_Sprungantwort_SetSollstrom(i, ICtrlData.StromAmplitude);
            }
            );



            Tracer.Debug("Auswertung der Überschwinger");
            // This may record new steps and raise Geraet_VpIRegler/TnIRegler before the slope
            // search runs.
            AuswertungUeberschinger(scopedata, parameters);
            Tracer.Debug("Auswertung eines möglichen Sättigungseffektes");
            // First the steepest slope through sample 32 is found, then the point where the
            // response falls furthest below that line.
            AuswertungSaettigung(ref Steigung_Tangente, ref Steigung_max, scopedata, ICtrlData.StromAmplitude);
            Tracer.Debug("Bestimmung des Punktes der max. Abweichungvon Geradengleichung zu Sprungantwort");
            MaxAbweichung(Steigung_Tangente, ref Start_Saettigung, ref Abweichung_max, Steigung_max, scopedata);
            OnProgressChanged(Stages.CurrentController, 15);

            //Listenausgabe in Textdatei
            using (StreamWriter w_Listendatei = new StreamWriter(ICtrlData.foldername + "c#_log.txt", false))
            {

                // This first write uses append=false, so it replaces the log from a previous run
                // in the same folder. The later writes append to it.
                w_Listendatei.WriteLine("Sollamplitude ; {0:f}", ICtrlData.StromAmplitude);
                w_Listendatei.WriteLine("Vp ; {0}\nTn ; {1}", ICtrlData.Geraet_VpIRegler, ICtrlData.Geraet_TnIRegler);

                w_Listendatei.WriteLine("Steigung_max ; {0:f}", Steigung_max);
                w_Listendatei.WriteLine("Steigung_Tangente ; {0}", Steigung_Tangente);
                w_Listendatei.WriteLine("Abweichung_max ; {0:f}", Abweichung_max);
            }
            // Moves the saturation start back by the PWM factor and clamps it at 0. With a factor
            // of 4, index 45 becomes 41, and index 2 would become 0.
            Start_Saettigung -= ICtrlData.Geraet_GetPwmFaktor();
            if (Start_Saettigung < 0)
                Start_Saettigung = 0;

            // Stores the measured current at that index as the saturation onset for the plant
            // model.
            ICtrlData.Strecke_StartSaettigung = scopedata.Passes[0].ActualDirectCurrent[Start_Saettigung];

            using (StreamWriter w_Listendatei = new StreamWriter(ICtrlData.foldername + "c#_log.txt", true))
            {
                w_Listendatei.WriteLine("Start_Saettigung_nach pwm ; {0}", Start_Saettigung);
            }

            Tracer.Debug("Streckennachbildung durchführen");
            strecke.Start();
            // Both steps return whether they reached their condition, and both results are checked
            // after the backup is restored.
            bool Streckenbedingung = strecken.Streckennachbildung(scopedata, ICtrlData);
            strecke.Stop();

            OnProgressChanged(Stages.CurrentController, 50);
            Tracer.Debug("Regleroptimierung durchführen");

            regler.Start();
            bool Reglerbedingung = regler_opt.Regleroptimierung(ICtrlData);
            regler.Stop();

            // The total time is stopped before the check step, so it covers only evaluation, plant
            // modelling and tuning.
            watch.Stop();

            // Records a check step with the tuned Vp/Tn and exports it. This must happen before
            // restore_Backup, which resets the test settings.
            createnachbildung(scopedata, parameters);
            using (StreamWriter w_Listendatei = new StreamWriter(ICtrlData.foldername + "c#_log.txt", true))
            {
                w_Listendatei.WriteLine("Strecke ; " + strecke.Elapsed.ToString()
                    + "\nRegler ; " + regler.Elapsed.ToString()
                    + "\nGesamt ; " + watch.Elapsed.ToString());
            }

            // Restores the settings that ICtrl_Optimierung changed, including switching frequency
            // and feed-forward.
            restore_Backup();

            // If either step did not converge the user is warned, but the tuned values are still
            // returned.
            if (Streckenbedingung && Reglerbedingung)
            {
            }
            else
            {
                MessageBox.Show(Properties.Resources.KeineKonvergenz);
            }

            Tracer.Debug("Time used: ges: " + watch.Elapsed.ToString() + ", Strecke: " + strecke.Elapsed.ToString() + ", Regler: " + regler.Elapsed.ToString());
            Tracer.LeaveMethod("Vp= " + ICtrlData.Regler_VpIRegler.ToString() + ", Tn= " + ICtrlData.Regler_TnIRegler.ToString());

            strecken.ProgressChanged -= this.ProgressChanged;
            regler_opt.ProgressChanged -= this.ProgressChanged;

            // The result comes from Regler_VpIRegler/TnIRegler, which are set by the tuning step
            // rather than by the device.
            AnalysisResultCurrentCtrl ar = new AnalysisResultCurrentCtrl { Vp = ICtrlData.Regler_VpIRegler, Tn = ICtrlData.Regler_TnIRegler };

            return ar;
        }

        /// <summary>
        /// detektiert Überschlinger und erneuert die stromregler parameter
        /// </summary>
        /// <param name="scopedata">gemessenen Oszidaten</param>
        /// <param name="parameters">Stage, in der die Ungenauigkeit ermittelt werden soll</param>
        public void AuswertungUeberschinger(CurrentCtrlScopeData scopedata, StageParameters parameters)
        {
            Tracer.EnterMethod();
            int i = 0, schwingung = 0;
            int ueberschwingen = 0;
            double Vp;
            double Tn;
            double faktor;
            double Amplitude = ICtrlData.StromAmplitude;
            // The current array of pass 0 is read once and reused in every scan of the loop.
            double[] data = scopedata.Passes[0].ActualDirectCurrent;

            do
            {
                schwingung = 0; //reset

                Tracer.Debug("Überschwinger finden");
                while (i < 160)
                {
                    // Counts overshoots with a ±2 % hysteresis. For an amplitude of 10, an
                    // overshoot counts above 10.2, and counting is re-armed only below 9.8. A
                    // response going 10.3, 9.7, 10.3 counts 2.
                    if (data[i] > Amplitude + 0.02 * Amplitude && ueberschwingen == 0)
                    {
                        ueberschwingen = 1;
                        schwingung++;
                    }
                    else if (data[i] < Amplitude - 0.02 * Amplitude)
                        if (ueberschwingen == 1)
                            ueberschwingen = 0;

                    i++;
                }
                Tracer.Debug("Überschwinger finden abgeschlossen. Anzahl Überschwinger: {0}", schwingung);
                i = 0;
                // More than one overshoot softens the controller: a factor of 2 for more than
                // three, 1.5 for two or three. Vp and Tn are both multiplied.
                if (schwingung > 1)
                {
                    if (schwingung > 3)
                        faktor = 2;
                    else
                        faktor = 1.5;

                    Tracer.Debug("Reduzierte Reglerparameter mit Faktor: {0}", faktor);
                    Vp = ICtrlData.Geraet_VpIRegler;
                    Tn = ICtrlData.Geraet_TnIRegler;
                    Device.SetICtrlParams(Vp * faktor, Tn * faktor);
                    // The scaled values are stored back, so each repeat compounds the factor. Two
                    // rounds at 1.5 give 2.25 times the start values.
                    ICtrlData.Geraet_VpIRegler = Vp * faktor;
                    ICtrlData.Geraet_TnIRegler = Tn * faktor;
                    Tracer.Debug("Führe neuen Sprung durch");
                    Stromsprung(1);
                    // The backup Vp/Tn are applied after each extra step. The new recording is
                    // then processed and rotated with the dataoffset of that step.
                    Device.SetICtrlParams(ICtrlData.Backup_Vp, ICtrlData.Backup_Tn);
                    ScopeDataStorage myScopedata = Device.ProcessScopeData(parameters, Stages.CurrentController, 0, 0);
                    sortallChannel(myScopedata.CurrentCtrlData, ICtrlData, 0);
                }

            }
            while (schwingung > 1);
            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Ermittelung des Punktes der maximalen Abweichung von einer Tangenten (Streckennachbildung)
        /// </summary>
        public static void AuswertungSaettigung(ref int Steigung_Tangente, ref double Steigung_max, CurrentCtrlScopeData scopedata, double StromAmplitude)
        {
            int i;
            double Steigung;
            double[] data = scopedata.Passes[0].ActualDirectCurrent;

            //Finde die Tangente im Punkt des maximalen Anstiegs im Bereich des linearen Bereich (33 bis 159)
            for (i = 33; i < 160; i++)
            {
                if (data[i] > 0.33 * StromAmplitude)
                {
                    Steigung = data[i] / (i - 32);                                      // Punktsteigung
                    if (Steigung > Steigung_max)
                    {
                        Steigung_max = Steigung;                            // Speichern von Steigung im neuen Punkt Steigung_max
                        Steigung_Tangente = i;                              // und Position 'i' des Auftretens
                    }
                }
            }
        }

        /// <summary>
        /// Ermittlung des Punktes der maximalen Abweichung von Geradengleichung zu Sprungantwort
        /// </summary>
        /// <param name="Steigung_Tangente"></param>
        /// <param name="Start_Saettigung"></param>
        /// <param name="Abweichung_max"></param>
        /// <param name="Steigung_max"></param>
        public static void MaxAbweichung(int Steigung_Tangente, ref int Start_Saettigung, ref double Abweichung_max, double Steigung_max, CurrentCtrlScopeData scopedata)
        {
            int i;
            double abweichung;
            double[] data = scopedata.Passes[0].ActualDirectCurrent;

            // Compares the line through sample 32 with the measured curve up to the tangent point.
            // For a slope of 0.6 at i = 40, the line is 4.8, so a measured 3.0 gives a gap of 1.8.
            // If Steigung_Tangente is 32 or less the loop does not run and Start_Saettigung stays
            // unchanged.
            for (i = 32; i < Steigung_Tangente; i++)            // von Anfang bis Position der Tangente...
            {
                //Wertepaar am Punkt i von gleicher Steigung auf Geradengleichung bringen und von aktuellen Wert subtrahieren, um Abweichung zu finden.
                abweichung = Steigung_max * (i - 32) - data[i];

                if (abweichung > Abweichung_max)               // Vergleich Abweichungswert im Punkt i mit bisher größten Abweichungswert
                {
                    Abweichung_max = abweichung;                // Speichere Wert Abweichung im neuen,größten Punkt Abweichung_max
                    Start_Saettigung = i;                       // und Position 'i' des Auftretens
                }
            }
        }

        /// <summary>
        /// benötigten Werte aus den entsprechenden Register auslesen
        /// </summary>
        public void ReadDataformDevicetoICtrlData()
        {
            Tracer.EnterMethod();
            /////////////////////////////////////////
            // Stromregler und Motorparameter
            /////////////////////////////////////////
            ICtrlData.Geraet_Regelungsart = Device.GetMotorCtrl();
            // Uses the same switching-frequency text that ICtrl_Optimierung writes to the device,
            // so the stored data matches the test setting.
            ICtrlData.Geraet_SetSchaltfrequenz("8kHz fest");
            // Maximum control voltage is 2/3 of the DC-bus voltage with a 2 % margin. For example,
            // 565 V gives about 369.1 V.
            ICtrlData.Geraet_maxUCtrl = Device.GetZwischenkreisspannung() * 2 * 0.98 / 3;

            ICtrlData.Geraet_VpIRegler = Device.GetVpI();
            ICtrlData.Geraet_TnIRegler = Device.GetTnI();

            ICtrlData.Motor_Hauptinduktivitaet = Device.GetMotorHauptinduktivitaet();
            ICtrlData.Motor_Rotorwiderstand = Device.GetMotorRotorwiderstand();
            ICtrlData.Motor_Staenderwiderstand = Device.GetMotorStaenderwiderstand();
            ICtrlData.Motor_Streuinduktivitaet = Device.GetMotorStreuinduktivitaet();
            ICtrlData.Motor_Nennstrom = Device.GetNennstrom();
            ICtrlData.Motor_Nennfrequenz = Device.GetMotorNennfrequenz();
            ICtrlData.Motor_Nennspannung = Device.GetMotorNennspannung();
            ICtrlData.Motor_CosPhi = Device.GetMotorCosPhi();
            ICtrlData.Geraet_Set_nenn_Geraetestrom(Device.GetMaxDeviceCurrent());
            // Reads 16 entries each of the WRK current and voltage tables.
            for (int i = 0; i < 16; i++)
            {
                ICtrlData.Geraet_Set_WRK_I(i, Device.GetWRK_I(i));
                ICtrlData.Geraet_Set_WRK_U(i, Device.GetWRK_U(i));
            }
            ICtrlData.Motor_ImaxLssSat = Device.GetImaxLssSaettigungskennlinie();
            // Reads 17 curve points. The Lss values are divided by 100 and the Lh values are
            // stored as read. The rated flux below is computed from the motor values read above.
            for (int i = 0; i < 17; i++)
            {
                ICtrlData.Motor_SetLssKennlinie(i, Device.GetLssKennlinie(i) / 100);
                ICtrlData.Motor_SetLhKennlinie(i, Device.GetLhKennlinie(i)); //Hinweis: Wertebereich beim 8400 von 0% bis 300%, beim 9400 von 0% bis 1500%
            }

            /////////////////////////////////////////
            // Motor-Parameter
            /////////////////////////////////////////

            ICtrlData.Motor_Nennfluss = Berechnung_Nennfluss(ICtrlData.Motor_CosPhi, ICtrlData.Motor_Nennspannung, ICtrlData.Motor_Nennstrom, ICtrlData.Motor_Nennfrequenz, ICtrlData.Motor_Staenderwiderstand, ICtrlData.Motor_Streuinduktivitaet);
            Tracer.LeaveMethod();
        }


        private void OnProgressChanged(Stages activeStage, int stageProgress)
        {
            // With no subscribers, progress reports are simply dropped.
            if (ProgressChanged != null)
                ProgressChanged(this, new ProgressReportEventArgs(activeStage, stageProgress));
        }


        /// <summary>
        /// Zufallszahlengeneratur
        /// </summary>
        /// <param name="untere_Grenze"></param>
        /// <param name="obere_Grenze"></param>
        /// <returns></returns>
        public static double deltarand(double untere_Grenze, double obere_Grenze)
        {
            // Next(0, 32768) returns 0 to 32767, so dividing by 32767.0 gives 0 to 1 with both
            // ends included. For bounds 2 and 4, a draw of 16383 gives about 3.0.
            double delta_max = (rand.Next(0, 32768) / 32767.0);

            return untere_Grenze + (delta_max * (obere_Grenze - untere_Grenze));
        }

        /// <summary>
        /// Jeder Channel / (X-mal) wird analysiert.
        /// </summary>
        /// <param name="scopedata">Aktuelle Oszimessdaten</param>
        /// <param name="ICtrlData">Identifikationsdaten des Stromreglers</param>
        public static void sortallChannel(CurrentCtrlScopeData scopedata, CurrentCtrlDataStorage ICtrlData, int pass)
        {
            // All three channels of the chosen pass are rotated by the same dataoffset so they
            // stay aligned in time. Other channels are not touched.
            sortChannel(scopedata.Passes[pass].ActualDirectCurrent, ICtrlData.dataoffset);
            sortChannel(scopedata.Passes[pass].DirectCurrentSet, ICtrlData.dataoffset);
            sortChannel(scopedata.Passes[pass].DirectVoltage, ICtrlData.dataoffset);
        }

        /// <summary>
        /// Array wird im Speicher zweckentsprechend sortiert. (Richtige Reihenfolge der Messaktualisierungen)
        /// </summary>
        /// <param name="channelData"></param>
        /// <param name="offset"></param>
        public static void sortChannel(double[] channelData, int offset)
        {
            int i;
            double[] rx = new double[channelData.Length];

            // Rotates left by offset, wrapping around the end of the array. For length 160 and
            // offset 10, rx[0] is element 10 and rx[150] is element 0. The offset must be between
            // 0 and the length for every index to be valid.
            for (i = 0; i < channelData.Length; i++)
            {
                if (i + offset < channelData.Length)
                    rx[i] = channelData[i + offset];
                else
                    rx[i] = channelData[(i + offset) - channelData.Length];
            }

            // The result is copied back in place, so the caller's array is changed.
            rx.CopyTo(channelData, 0);
        }

        /// <summary>
        /// Berechnung des Hauptflus aus Spannungsgleichung der Asynchronmaschine
        /// </summary>
        /// <param name="cos_phi">Phasenverschiebung</param>
        /// <param name="Nennspannung">StYPV:Spannung</param>
        /// <param name="Nennstrom">Strom</param>
        /// <param name="Nennfrequenz">Frequenz</param>
        /// <param name="Rs">Ständerwiderstand</param>
        /// <param name="Lss">Streuinduktivität</param>
        /// <returns></returns>
        public static double Berechnung_Nennfluss(double cos_phi, double Nennspannung, double Nennstrom, double Nennfrequenz, double Rs, double Lss)
        {
            double Nennfluss;

            double Z;
            // Converts line voltage to phase voltage, for example 400 V to about 230.9 V.
            double Ud = Nennspannung / Math.Sqrt(3.0);

            // Splits the rated current into components by cos φ and subtracts the stator
            // resistance and leakage drops from the phase voltage.
            double id = Nennstrom * cos_phi,
                   iq = -Nennstrom * Math.Sqrt(1 - cos_phi * cos_phi),
                   tmp_x = Ud - id * Rs + iq * Lss * 2 * Math.PI * Nennfrequenz,
                   tmp_y = iq * Rs + id * Lss * 2 * Math.PI * Nennfrequenz;
            tmp_x *= tmp_x;             // x**2
            tmp_y *= tmp_y;             // y**2
            Z = Math.Sqrt(tmp_x + tmp_y);
            // Example: cos φ 0.8, 400 V, 10 A, 50 Hz, Rs 1 and Lss 0.01 give x ≈ 204.09 and y ≈
            // 19.13. The magnitude is then about 204.98, and the flux is 204.98 / 314.16 ≈ 0.652.
            // A frequency of 0 divides by zero.
            Nennfluss = Z / (2 * Math.PI * Nennfrequenz);       //=U/(2*pi*f)

            return Nennfluss;
        }


        /// <summary>
        /// Methode zum exportieren der notwendigen Daten fürdie Nachbildung
        /// </summary>
        /// <param name="scopedata">Daten der Oszilloskop-Messung</param>
        /// <param name="parameters">Stage, bis zu der die aktuellen Daten der Streckennachbildung gespeichert werden sollen</param>
        #region createnachbildung
        public void createnachbildung(CurrentCtrlScopeData scopedata, StageParameters parameters)
        {
            // The tuned parameters are applied only for this check step. The backup Vp/Tn are
            // written again right after it.
            Device.SetICtrlParams(ICtrlData.Regler_VpIRegler, ICtrlData.Regler_TnIRegler);

            // Recorded with pass number 2. The processed data is then rotated at pass 1 using the
            // dataoffset from this step.
            Stromsprung(2);

            Device.SetICtrlParams(ICtrlData.Backup_Vp, ICtrlData.Backup_Tn);
            
            ScopeDataStorage myScopedata = Device.ProcessScopeData(parameters, Stages.CurrentController, 0, 0);
            sortallChannel(myScopedata.CurrentCtrlData, ICtrlData, 1);

            // Exports the comparison data, then clears the pass-1 current array of the scopedata
            // that was passed in.
            Dateiverarbeitung.write_nachbildung(ICtrlData, scopedata);
            scopedata.Passes[1].ActualDirectCurrent = null;
        }
        #endregion
        #endregion
    }
}
