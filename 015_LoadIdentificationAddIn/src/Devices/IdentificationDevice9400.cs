using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using LoadIdentificationAddIn.Communication;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Exceptions;
using LoadIdentificationAddIn.Interfaces;
using LoadIdentificationAddIn.Properties;
using Lanrovel.Oscilloscope2.Tool.D9400.Device;
using LoadIdentificationAddIn.Tools;
using System;
using System.Threading;
using System.Windows.Forms;
using static Lanrovel.Engineering.SystemManager;

namespace LoadIdentificationAddIn.Devices
{
    public class IdentificationDevice9400 : IIdentificationDevice
    {
        #region Parameter
        private IParameter ParPrbsCommand;
        private IParameter ParPrbsAmplitude;
        private IParameter ParPrbsCycleTime;
        private IParameter ParFilterTimeConstant;
        private IParameter ParInertiaMotor;
        private IParameter ParInertiaLoad;
        private IParameter ParSpeedCtrlVp;
        private IParameter ParSpeedCtrlTn;
        private IParameter ParSpeedCtrlTv;
        private IParameter ParMotortemperatur;
        private IParameter ParStatusWord;
        private IParameter ParCommand;
        private IParameter ParCommandCheck;
        private IParameter ParRatedSpeed;
        private IParameter ParRatedSpeedMotor;
        private IParameter ParActualSpeedMotor;
        private IParameter ParRatedSpeedLoad;
        private IParameter ParMaxTorque;
        private IParameter ParMaxDeviceCurrent;
        private IParameter ParFeedRate;
        private IParameter ParTransmissionFactor;
        private IParameter ParRatedPower;
        private IParameter ParRatedCurrent;
        private IParameter ParChopperFreq;
        private IParameter ParStromDCBremse;
        //Motorparameter
        private IParameter ParNennstrom;
        private IParameter ParMaxCurrent;
        private IParameter ParErrorCode;
        //Stromqelle
        private IParameter ParVorsteuerungStromregler;
        private IParameter ParLssSaturation;

        private IParameter ParPosVp;
        private IParameter ParIVp;
        private IParameter ParITn;
        private IParameter ParFangschaltung;
        //Motorparameter
        private IParameter ParMotorCtrl;
        private IParameter ParMotorStaenderwiderstand;
        private IParameter ParMotorStreuinduktivitaet;
        private IParameter ParMotorHauptinduktivitaet;
        private IParameter ParSchaltfrequenz;
        private IParameter ParImaxLssSaettigungskennlinie;
        private IParameter ParZwischenkreisspannung;
        private IParameter ParMotorRotorwiderstand;
        private IParameter ParMotorCosPhi;
        private IParameter ParMotorNennspannung;
        private IParameter ParMotorNennfrequenz;
        private IParameter ParTestmodusMotorregelung;

        //Manual Jog
        private IParameter ParManJogRequest;
        private IParameter ParManJogStartR;
        private IParameter ParManJogStartL;
        private IParameter ParManJogSpeed;
        private IParameter ParManJogRefPosTemplate;
        private IParameter ParManJogAfterRefAction;
        private IParameter ParManJogSetRefPos;
        private IParameter ParManJogRequestReferencing;

        private IParameter ParSwVersion;

        //Positioner
        private IParameter ParProfileAcc;
        private IParameter ParProfileDecc;
        private IParameter ParProfileSpeed;
        private IParameter ParProfileTarget;
        private IParameter ParProfileMode;
        private IParameter ParProfileSmoothTime;
        private IParameter ParProfileFollowOnTouch;
        private IParameter ParPositioningRangeType;
        private IParameter ParProfileStart;
        private IParameter ParProfileStop;
        private IParameter ParProfileActive;
        private IParameter ParProfileFinished;
        private IParameter ParBrakeConfig;
        private IParameter ParBrakeRelease;

        //Scope
        private IParameter ParScopeSourceCH1;
        private IParameter ParScopeSourceCH2;
        private IParameter ParScopeSourceCH3;
        private IParameter ParScopeTypeCH1;
        private IParameter ParScopeTypeCH2;
        private IParameter ParScopeTypeCH3;
        private IParameter ParScopeSegmentCH1;
        private IParameter ParScopeSegmentCH2;
        private IParameter ParScopeSegmentCH3;
        private IParameter ParScopeOffsetCH1;
        private IParameter ParScopeOffsetCH2;
        private IParameter ParScopeOffsetCH3;
        private IParameter ParScopeAdTypeCH1;
        private IParameter ParScopeAdTypeCH2;
        private IParameter ParScopeAdTypeCH3;
        private IParameter ParScopeSampleRate;
        private IParameter ParScopeSampleRate2;
        private IParameter ParScopeSampleCount;
        private IParameter ParScopeState;
        private IParameter ParScopeTriggerMode;
        private IParameter ParScopeTriggerDelay;
        private IParameter ParScopeRecordedSampleCount;
        private IParameter ParScopeTriggerLevel0;
        private IParameter ParScopeTriggerLevel1;
        private IParameter ParScopeTriggerLevel2;
        private IParameter ParScopeTriggerOffset;
        private IParameter ParScopeOffset;
        //Scope Trigger Attribues
        private IParameter ParScopeTriggerSource;
        private IParameter ParScopeTriggerTaskkontext;
        private IParameter ParScopeTriggerAdressierungsart;
        private IParameter ParScopeTriggerSegmentadr;
        private IParameter ParScopeTriggerAdrOffset;
        private IParameter ParScopeTriggerType;

        #endregion

        private PrbsBackup9400 PrbsBackup;
        private InertiaBackup9400 InertiaBackup;

        // Aufzeichnungskanäle, mit denen Messungen gemacht werden sollen
        ScopeChannel ChannelActualMotorSpeed = new ScopeChannel
        {
            Source = 1,     // Applikation
            Type = 260,     // DINT (4 Byte)
            Segment = 0,    // Ident. B-258/0
            Offset = 6,     // Ramp generator output
        };
        ScopeChannel ChannelTorqueSetpoint = new ScopeChannel
        {
            Source = 1,     // Applikation
            Type = 260,     // DINT (4 Byte)
            Segment = 0,    // Ident. B-258/0
            Offset = 10,    // Torque setpoint
        };
        ScopeChannel ChannelActualMotorTorque = new ScopeChannel
        {
            Source = 1,     // Applikation
            Type = 260,     // DINT (4 Byte)
            Segment = 0,    // Ident. B-258/0
            Offset = 15,    // Actual motor torque
        };
        ScopeChannel ChannelSpeedSetPoint = new ScopeChannel
        {
            Source = 1,     // Applikation
            Type = 260,     // DINT (4 Byte)
            Segment = 0,    // Ident. B-258/0
            Offset = 5,     // Speed profile generator output
        };
        // Zielgeschwindigkeit des Reglers:
        // Ramp generator target velocity: 1 Byte
        // Ident. B-258/0, OFF=4
        // IDENT:00258/0:004   ---> OFF=4; LEN=1 Byte; io.i; DINT (-> 8192000 rpm)     // C0835
        ScopeChannel ChannelPositionerBusy = new ScopeChannel
        {
            Source = 0,     // Applikation
            Type = 1,       // 1 Byte
            Segment = 1,    // Ident. A-1/1
            Offset = 373,   // StatusWord - Bit 5
        };
        ScopeChannel ChannelActualMotorCurrent = new ScopeChannel
        {
            Source = 1,     // Applikation
            Type = 260,     // DINT (4 Byte)
            Segment = 0,    // Ident. B-258/0
            Offset = 38,
        };
        ScopeChannel ChannelDirectVoltage = new ScopeChannel
        {
            Source = 1,     // Applikation
            Type = 260,     // DINT (4 Byte)
            Segment = 0,    // Ident. B-258/0
            Offset = 26,    // um die Spannungsregelverzögerung des alten Stromreglers zu identifizieren
        };
        ScopeChannel ChannelOutputDirectCurrentCtrl = new ScopeChannel
        {
            Source = 1,     // Applikation
            Type = 260,     // DINT (4 Byte)
            Segment = 0,    // Ident. B-258/0
            Offset = 25,    // um die Stromregelverzögerung des alten Stromreglers zu identifizieren
        };
        ScopeChannel ChannelDirectCurrentSet = new ScopeChannel
        {
            Source = 1,     // Applikation
            Type = 260,     // DINT (4 Byte)
            Segment = 0,    // Ident. B-258/0
            Offset = 18,    // um die Stromregelverzögerung des alten Stromreglers zu identifizieren
        };
        ScopeChannel ChannelActualDirectCurrent = new ScopeChannel
        {
            Source = 1,     // Applikation
            Type = 260,     // DINT (4 Byte)
            Segment = 0,    // Ident. B-258/0
            Offset = 19,    // um die Stromregelverzögerung des alten Stromreglers zu identifizieren
        };

        public PosProfile ProfileBackup { get; private set; }
        public int SampleCountsInertia { get { return 2000; } }
        public int SampleCountsCurrent { get { return 6400; } }
        public int SampleCountsStep { get { return 3200; } }
        public int MaxSampleCountsInertia { get { return 2730; } }
        public int MaxSampleCountsCurrent { get { return 8192; } }
        public int MaxSampleCountsStep { get { return 4096; } }
        public bool mitBremse = false;
        public Communicator Connector { get; private set; }
        private ScopeDataStorage ScopeDataStorage;
        private ITracing Tracer;
        private double ScopeSampleRate;

        public IdentificationDevice9400(IDevice inDevice)
        {
            Tracer = SystemManager.GetTracing(this);

            Tracer.EnterMethod(inDevice);            

            // Communicator an das Device hängen
            Connector = new Communicator();

            //Properties hängen
            Connector.Device = inDevice;

            // Parameter im Device initialisieren
            InitialiseParameters();

            // Das ScopeData-Storage anlgegen
            ScopeDataStorage = new ContainerClasses.ScopeDataStorage();

            Tracer.LeaveMethod();
        }

        #region Parameter-Methodem

        /// <summary>
        /// Initialisiert einen Parameter und stellt einen Cache für Schreibaktionen leer
        /// </summary>
        /// <param name="address">Parameteradresse</param>
        /// <param name="subAddress">SubAdresse im Falle von Strukturen und Arrays</param>
        /// <param name="isIndex">Soll auf einen Index statt eine SubAdresse zugegriffen werden?</param>
        /// <returns>Aktualisierter Initialisierter Parameter</returns>
        public IParameter InitialiseParam(int address, int subAddress, bool isIndex)
        {
            // Parameter initialisieren und mit dem Cache für Schreibaktionen synchronisieren
            return Connector.InitialiseParam(address, subAddress, isIndex);
        }

        public IParameterResult GetParam(int address, int subAddress, bool isIndex)
        {
            //Parameter auslesen
            return Connector.GetParam(address, subAddress, isIndex);

        }

        public IParameterResult GetParam(IParameter param)
        {
            //Parameter auslesen
            return Connector.GetParam(param);
        }

        public IParameterResult SetParam(int address, int subAddress, bool isIndex, object data)
        {
            //Parameter schreiben
            return Connector.SetParam(address, subAddress, isIndex, data);
        }

        public IParameterResult SetParam(IParameter param, object data)
        {
            //Parameter schreiben
            return Connector.SetParam(param, data);
        }

        #endregion

        #region Methoden für das Interface

        public byte[] GetFile(string filename)
        {
            return Connector.GetFile(filename);
        }

        /// <summary>
        /// Die SW-Version des Devices auslesen
        /// </summary>
        /// <returns>SW-Version als String oder exception, wenn Read fehlschlägt.</returns>
        public string GetSwVersion()
        {
            Tracer.EnterMethod();

            // SW-Version auslesen
            IParameterResult param = GetParam(ParSwVersion);
            string ret = Convert.ToString(param.ParameterValue.Value) + " (9400)";

            Tracer.LeaveMethod(ret);

            return ret;
        }

        /// <summary>
        /// Makes it possible to read the controller status paremeter "ControllerInhibit"
        /// </summary>
        /// <returns>True if the controller is inhibited (BIT7). False if the controller is active (BIT8)</returns>
        public bool GetControllerInhibit()
        {
            Tracer.EnterMethod();

            // StatusWord Bit 7 auslesen
            IParameterResult param = GetParam(ParStatusWord);
            // Only bit 7 (0x80) of the status word is checked. The status word is read twice, and
            // only the second read is used.
            bool ret = (((Convert.ToUInt32(GetParam(ParStatusWord).ParameterValue.Value) & 0x80) == 0x80));

            Tracer.LeaveMethod(ret);

            return ret;
        }

        /// <summary>
        /// Makes it possible to send a controller inhibit or controller start command
        /// </summary>
        /// <param name="state">The desired state of the controller inhibit function of the controller</param>
        /// <returns>Returns true if the action was succesfull</returns>
        public bool SetControllerInhibit(bool state)
        {
            Tracer.EnterMethod(state);

            // 9400 Applikation darf erst mit SetControllerInhibit(true) oben angehalten werden. Kaskadenkontroller besteht darauf.
            if (!state)
            {
                // With a brake, the brake configuration is set to release through the basic I/O
                // before the start command. The 100 ms pause gives the device time to take this
                // over.
                if (mitBremse)
                {
                    SetCommand(0x29);   // Basic output - Controller inhibit
                    SetParam(ParBrakeConfig, 1);     // Bremse Release by Basic-I/O Application, Activate Brake
                    SetParam(ParBrakeRelease, 1);     // Release Brake
                    Thread.Sleep(100); // do we need to wait for the controller to have taken in the
                                       // brake release and positioner start?
                }
                else
                {
                    SetCommand(0x29);   // Basic output - Controller inhibit
                    SetParam(ParBrakeConfig, 0);     // Bremse by Basic-I/O Application deaktiviert
                }
            }
            if (state)
            {
                SetCommand(0x29);   // 41 Basic output - Controller inhibit
            }
            else
            {
                SetCommand(0x2A);   // 42 Auszugeben am Display, 0x2A = 42 = "STRT", F Basic output - Controller start
            }
            
            // When inhibiting with a brake, the brake release is dropped only after the inhibit
            // command has been acknowledged. The pause then lets the drive switch over before the
            // next command.
            if (mitBremse & state)
            {
                SetParam(ParBrakeRelease, 0);     // Release Brake
                Thread.Sleep(100); // Need to give the motor time to switch from speed to position contrl
            }

            Tracer.LeaveMethod();
            return true;
        }

        /// <summary>
        /// Erfragt das maximale Antriebsdrehmoment
        /// </summary>
        /// <returns>Maximales Antriebsdrehmoment</returns>
        public float GetMaxTorque()
        {
            Tracer.EnterMethod();

            // Basic-Configuration: DRIVE_MAX_TORQUE lesen
            IParameterResult param = GetParam(ParMaxTorque);
            float ret = Convert.ToSingle(param.ParameterValue.Value);

            Tracer.LeaveMethod(ret);

            return ret;
        }

        /// <summary>
        /// Erfragt das Bemessungsdrehmoment der Antriebseinheit
        /// </summary>
        /// <returns>Bemessungsdrehmoment</returns>
        public float GetRatedTorque()
        {
            Tracer.EnterMethod();
            
            float inomM;

            // Bemessungsleistung des Motors mit Bemessungsdrehzahl des Motors in Dreh
            IParameterResult param = GetParam(ParRatedPower);
            float ratedPower = Convert.ToSingle(param.ParameterValue.Value);
            param = GetParam(ParRatedSpeedMotor);
            float ratedSpeed = Convert.ToSingle(param.ParameterValue.Value);
            // Rated torque from rated power in kW and rated speed in rpm: M = P * 1000 * 30 / (π *
            // n). Example: 1.5 kW at 3000 rpm gives 1500 * 30 / (π * 3000) ≈ 4.77 Nm. A rated
            // speed of 0 gives infinity, not an exception, because this is float arithmetic.
            inomM = ratedPower * 1000 * 30f / ((float)Math.PI * ratedSpeed);
            
            Tracer.LeaveMethod(inomM);
            
            return inomM;


        }

        /// <summary>
        /// Erfragt den Bemessungsstrom der Antriebseinheit
        /// </summary>
        /// <returns>Der Bemessungsstrom des Motors</returns>
        public float GetRatedCurrent()
        {
            Tracer.EnterMethod();

            // RatedCurrent-Wert
            IParameterResult param = GetParam(ParRatedCurrent);
            float ret = Convert.ToSingle(param.ParameterValue.Value);

            Tracer.LeaveMethod(ret);

            return ret;
            
        }

        /// <summary>
        /// Erfragt die Bemessungsdrehzahl aus der Antriebs- oder Bewegungseinheit
        /// </summary>
        /// <returns>Bemessungsdrehzahl in Umdrehungen pro Minute (RPM)</returns>
        public int GetRatedSpeedRPM()
        {
            Tracer.EnterMethod();

            IParameterResult param = GetParam(ParRatedSpeedMotor);
            int ret = Convert.ToInt32(param.ParameterValue.Value);

            Tracer.LeaveMethod(ret);

            return ret;
        }

        /// <summary>
        /// Erfragt die aktuelle Drehzahl aus der Antriebseinheit
        /// </summary>
        /// <returns>Aktuelle Drehzahl in Umdrehungen pro Minute (RPM)</returns>
        public int GetActualSpeedRPM()
        {
            Tracer.EnterMethod();

            IParameterResult param = GetParam(ParActualSpeedMotor);
            int ret = Convert.ToInt32(param.ParameterValue.Value);

            Tracer.LeaveMethod(ret);

            return ret;
        }

        /// <summary>
        /// Makes it possible to set the speed control parameters of the controller/axis previously selected
        /// </summary>
        /// <param name="vp">Speed ctrl gain</param>
        /// <param name="tn">Speed ctrl integration time</param>
        /// <returns>Returns true if the action was succesfull</returns>
        public bool SetSpeedCtrlParam(double vp, double tn)
        {
            Tracer.EnterMethod(vp, tn);

            SetParam(ParSpeedCtrlVp, vp);
            SetParam(ParSpeedCtrlTn, tn);

            Tracer.LeaveMethod(true);

            return true;
        }

        /// <summary>
        /// Set the fixed inertia of the hoisting gear
        /// </summary>
        /// <param name="j">Inertia of the hoisting gear</param>
        /// <returns>Returns true if the action was succesfull</returns>
        public bool SetJParam(double j)
        {
            Tracer.EnterMethod(j);
            
            IParameterResult param = GetParam(ParInertiaMotor);
            // The device keeps the drive inertia and the load inertia separately, so only the
            // difference to the stored inertia is written. Example: j = 0.012 with 0.002 stored
            // gives 0.010 for the load. A j below the stored value writes a negative load inertia.
            double loadInertia = j - Convert.ToDouble(param.ParameterValue.Value);


            SetParam(ParInertiaLoad, loadInertia);

            Tracer.LeaveMethod(true);

            return true;
        }

        public void SetAxis(int achse)
        {
            // NA
        }

        public int GetAxis()
        {
            return 0;
        }

        /// <summary>
        /// Get the absolut value of the excitation amplitude
        /// </summary>
        /// <returns>Absolut value of the excitation amplitude</returns>
        public float GetExcitationAmplitude()
        {
            Tracer.EnterMethod();

            IParameterResult param = GetParam(ParPrbsAmplitude);
            float ret = Convert.ToSingle(param.ParameterValue.Value);

            Tracer.LeaveMethod(ret);

            return ret;
        }

        /// <summary>
        /// Get the offset of the excitation signal
        /// </summary>
        /// <returns>Offset of the excitation signal</returns>
        public float GetExcitationOffset()
        {
            Tracer.EnterMethod();

            // Damit wir den bisherigen Code auch ohne 9300 einsetzen können.
            // Macht aber eigentlich nichts und dient nur der Kompatibilität.
            float ret = 0;

            Tracer.LeaveMethod(ret);

            return ret;
        }

        /// <summary>
        /// Get the switching frequency of the controller
        /// </summary>
        /// <returns>A string that indicates the switching frequency and mode</returns>
        public string GetFchop()
        {
            Tracer.EnterMethod();

            IParameterResult param = GetParam(ParChopperFreq);
            string ret = "x kHz";

            int schaltfrequenz = Convert.ToInt32(param.ParameterValue.Value);

            // Unknown codes and 10 both give "8 kHz / var.".
            switch (schaltfrequenz)
            {
                case 2:
                    ret = "1 kHz / fix";
                    break;
                case 3:
                    ret = "2 kHz / fix";
                    break;
                case 4:
                    ret = "4 kHz / fix";
                    break;
                case 5:
                    ret = "8 kHz / fix";
                    break;
                case 8:
                    ret = "2 kHz / var.";
                    break;
                case 9:
                    ret = "4 kHz / var.";
                    break;
                case 10:
                default:
                    ret = "8 kHz / var.";
                    break;
                case 11:
                    ret = "16 kHz / var.";
                    break;
            }

            Tracer.LeaveMethod(ret);

            return ret;

        }

        /// <summary>
        /// (De)Activate the DC shortcut brake
        /// </summary>
        /// <param name="on">True if on, false if off</param>
        public void Activate_DC_ShortCut_Brake(bool on)
        {
            // NA
        }

        /// <summary>
        /// Stops the commissioning
        /// </summary>
        /// <returns>True if command has been succesfull</returns>
        public bool ManJogStop()
        {
            Tracer.EnterMethod();

            // Stopbefehl absetzen
            SetParam(ParManJogRequest, 0);
            SetParam(ParManJogStartL, 0);
            SetParam(ParManJogStartR, 0);

            // Regler sperren
            SetControllerInhibit(true);

            Tracer.LeaveMethod(true);

            return true;
        }

        /// <summary>
        /// Starts to drive in positive or negative direction
        /// </summary>
        /// <param name="direction">True = into positive direction, false = into negative direction</param>
        /// <returns>True if command has been succesfull</returns>
        public bool ManJogStart(bool direction)
        {
            Tracer.EnterMethod(direction);

            // ManJog-Anforderung starten
            SetParam(ParManJogRequest, (byte)1);

            // ManJog starten
            if (direction == true)
            {

                SetParam(ParManJogStartL, (byte)0);
                SetParam(ParManJogStartR, (byte)1);
            }
            else
            {
                SetParam(ParManJogStartR, (byte)0);
                SetParam(ParManJogStartL, (byte)1);
            }

            // Regler frei geben, da mit ControllerInhibit die Applikation ausgehalten werden kann
            SetControllerInhibit(false);

            Tracer.LeaveMethod(true);

            return true;
        }

        /// <summary>
        /// Set the jog speed in units of the load inertia
        /// </summary>
        /// <param name="newSpeed">New speed in units of load inertia</param>
        /// <returns>True if successful</returns>
        public bool SetManJogSpeed(float newSpeed)
        {
            Tracer.EnterMethod(newSpeed);

            IParameterResult param = GetParam(ParFeedRate);
            IParameterResult param2 = GetParam(ParRatedSpeedLoad);

            double ratedSpeedLoad = Convert.ToDouble(param2.ParameterValue.Value);
            double feedRate = Convert.ToDouble(param.ParameterValue.Value);

            // Jog speed = factor * rated load speed per second * feed rate. Example: factor 0.5,
            // 3000 rpm and feed 360 give 0.5 * 50 * 360 = 9000.
            double targetVelocity = newSpeed * (ratedSpeedLoad / 60.0 * feedRate);

            SetParam(ParManJogSpeed, targetVelocity);

            Tracer.LeaveMethod(true);

            return true;
        }

        /// <summary>
        /// Set the jog's reference position
        /// </summary>
        /// <returns>True if successful</returns>
        public bool SetRefPos()
        {
            Tracer.EnterMethod();

            // Regler frei geben
            SetControllerInhibit(false);

            // ManJog Referenzierung
            SetParam(ParManJogRequestReferencing, (byte)1);
            SetParam(ParManJogRefPosTemplate, 0);
            SetParam(ParManJogAfterRefAction, (uint)0x02);
            SetParam(ParManJogSetRefPos, (byte)1);
            SetParam(ParManJogSetRefPos, (byte)0);
            SetParam(ParManJogRequestReferencing, (byte)0);

            // Regler wieder sperren
            SetControllerInhibit(true);

            Tracer.LeaveMethod(true);

            return true;
        }


        /// <summary>
        /// Write the filter time constant of the speed controller to the device
        /// </summary>
        /// <param name="Filtertime">filter time in us</param>
        /// <returns>True if successfull</returns>
        public bool SetSpeedFilterTime(int Filtertime)
        {
            Tracer.EnterMethod();

            // The input is in microseconds and the device takes milliseconds. Example: 2000 µs is
            // written as 2.0.
            SetParam(ParFilterTimeConstant, Filtertime / 1000.0);

            Tracer.LeaveMethod(true);

            return true;
        }
        
        public bool InertiaCurrentBackupMake()
        {
            Tracer.EnterMethod();

            IParameterResult param = GetParam(ParFilterTimeConstant);
            IParameterResult param2 = GetParam(ParBrakeConfig);

            float filterTime = Convert.ToSingle(param.ParameterValue.Value);
            int staticBrake = Convert.ToInt32(param2.ParameterValue.Value);

            // Backs up the speed filter time and the brake configuration, which the inertia and
            // current stages change. Apply expects Make to have run first, because it reads from
            // this field without checking it.
            InertiaBackup = new InertiaBackup9400
            {
                C0497 = filterTime,
                C2580 = staticBrake
            };

            Tracer.LeaveMethod(true);

            return true;
        }

        public bool InertiaCurrentBackupApply()
        {
            Tracer.EnterMethod();

            SetParam(ParFilterTimeConstant, InertiaBackup.C0497);
            SetParam(ParBrakeConfig, InertiaBackup.C2580);
            Tracer.LeaveMethod(true);

            return true;
        }

        /// <summary>
        /// Backup identification-relevant parameters
        /// </summary>
        /// <returns>True if action was successful</returns>
        public bool PrbsBackupMake()
        {
            Tracer.EnterMethod();

            // Parameter auslesen
            IParameterResult param = GetParam(ParFilterTimeConstant);
            IParameterResult param2 = GetParam(ParInertiaMotor);
            IParameterResult param3 = GetParam(ParInertiaLoad);
            IParameterResult param4 = GetParam(ParBrakeConfig);

            // Parameter in Backup-Struct sichern
            float filterTime = Convert.ToSingle(param.ParameterValue.Value);
            float inertiaMotor = Convert.ToSingle(param2.ParameterValue.Value);
            float inertiaLoad = Convert.ToSingle(param3.ParameterValue.Value);
            int staticBrake = Convert.ToInt32(param4.ParameterValue.Value);

            // Backup-Struct im globalen Backup hinterlegen
            PrbsBackup = new PrbsBackup9400
            {
                FilterTime = filterTime,
                InertiaMotor = inertiaMotor,
                InertiaLoad = inertiaLoad,
                C2580 = staticBrake
            };

            Tracer.LeaveMethod(true);

            return true;
        }

        /// <summary>
        /// Restore the backup-ed parameters
        /// </summary>
        /// <returns>True if action was successful</returns>
        public bool PrbsBackupApply()
        {
            Tracer.EnterMethod();

            // Backup wiederherstellen - odd but complete :-)
            SetParam(ParFilterTimeConstant, PrbsBackup.FilterTime);
            SetParam(ParInertiaMotor, PrbsBackup.InertiaMotor);
            SetParam(ParInertiaLoad, PrbsBackup.InertiaLoad);
            SetParam(ParBrakeConfig, PrbsBackup.C2580);

            Tracer.LeaveMethod(true);

            return true;
        }

        /// <summary>
        /// Makes it possible to set the amplitude of the excitation signal
        /// </summary>
        /// <param name="duration">Duration of the excitation signal</param>
        /// <param name="amplitude">Amplitude of the excitation signal</param>
        /// <param name="kindOfAnalysis"></param>
        /// <returns>True if command has been succesfull</returns>
        public bool SetPrbsParams(int duration, float amplitude, int kindOfAnalysis)
        {
            Tracer.EnterMethod(duration, amplitude);

            // Amplitude setzen
            SetParam(ParPrbsAmplitude, (int)Math.Round(amplitude * 100, 0));

            // PRBS_Prepare sets the filter time and both inertias to zero. A backup must be taken
            // before this point, or those values are lost.
            bool ret = PRBS_Prepare();

            Tracer.LeaveMethod(ret);

            return ret;
           
        }

        /// <summary>
        /// (De)Activates the PRBS and starts the stoptwatch.
        /// </summary>
        /// <param name="kindOfAnalysis">DEPRECATENTED</param>
        /// <returns>True if command has been succesfull</returns>
        public bool PrbsStart(int stepNo, int kindOfAnalysis, int mfeLowOrLong)
        {
            Tracer.EnterMethod(stepNo);
            // The controller is inhibited before the cycle time and command 4 are written. This
            // way the PRBS settings never change on a running drive.
            if (!GetControllerInhibit())
            {
                // deactivate controller
                SetControllerInhibit(true);
            }

            // The cycle time is written in milliseconds: stepNo 8 gives 8000.
            SetParam(ParPrbsCycleTime, stepNo * 1000);

            // 9400_300250_D00_GS.DEL, p.130:
            // PRBS mit Referenzbewertung und Sprung
            SetParam(ParPrbsCommand, (byte)4);

            Tracer.LeaveMethod(true);

            return true;
        }

        /// <summary>
        /// Stops the PRBS test
        /// </summary>
        /// <returns>True if command has been succesfull</returns>
        public bool PrbsStop()
        {
            Tracer.EnterMethod();

            if (!GetControllerInhibit())
            {
                // deactivate controller
                SetControllerInhibit(true);
            }
            // 9400_300250_D00_GS.DEL, p.130:
            // Aus
            SetParam(ParPrbsCommand, 0);

            Tracer.LeaveMethod(true);

            return true;
        }

        /// <summary>
        /// Put device into sleep mode. Makes no sense without 874.
        /// </summary>
        /// <returns>True if action has been successful</returns>
        public bool PrbsSleep()
        {
            return true;
        }

        /// <summary>
        /// (De)Activates the analog input of the device used for the 874 co-simulation 
        /// </summary>
        /// <param name="on_off">Boolean flag whether analog input is activated or not</param>
        /// <returns>True if command has been succesfull</returns>
        public bool ActivateMFE(byte on_off)
        {
            return true;
        }

        /// <summary>
        /// Specify which type of device is attached to the id app
        /// </summary>
        /// <param name="alt_neu">Which type of device is attached</param>
        public void SetSW_Version(byte alt_neu)
        {
            // IDENT:00074/0:007

            // -> DIAG/5.2 14634

            // 1	C00075/001	U16	Basic: Init list signal 2
            // 2	C00075/002	U16	Basic: Init list  0
            // 3	C00075/003	U16	Basic: Warning  0
            // 4	C00076/    	U16	Basic: Fault number
            // 5	C00077/    	U16	Basic: Fault reaction active
            // 7	C00254/    	INT	Instant. setpoint
            // 10	C00075/010	U8	Basic: Estop 2
            // 11	C00075/011	U8	Configuration
            // 12	C00074/000	U8	Configuration identifier
            // 15	C00455/000	U32	Addr seg PRBS- Sollwert (PRBS=pseudo random binary signal)
            // 17	C00368/    	U32	Statemachine 2: Control word
            // 19	C00150/000	U32	Status word
            // 23	C00372/    	U32	Basic statemachine: Status word 1
        }

        // Haken für Langen und Kurzen MFE
        public int LongMFE_Available { get; set; }
        public int Testmovement_Available { get; set; }

        /// <summary>
        /// Makes it possible to set the target speed of the positioner (rpm).
        /// </summary>
        /// <param name="speed">Target speed</param>
        /// <returns>True if command has been succesfull</returns>
        public bool SetTargetVelocity(int speed)
        {
            return true;
        }

        /// <summary>
        /// Calculates the speed resolution based on device feed constant
        /// </summary>
        /// <returns></returns>
        public double GetSpeedResolution()
        {
            double speedResolution = 0.0;
            
            // Da wir nicht wissen, ob wir überhaupt einen 9300 haben und für welche Device wir überhaupt identifizieren wollen,
            // wird dieser Wert fest vorgegeben.
            // Das HighPass-Filter aus dem 9400 geht mit diesem Wert auch sehr gut einher.
            speedResolution = 4473.924266666667;

            return speedResolution;

        }

        #region Generation of target profiles
        /// <summary>
        /// Converts rotational speed in ups (U/s) for any axis with feedConstant = 360
        /// rpm = 60 * ups / (feedConstant / 360)
        /// </summary>
        /// <param name="rpm"></param>
        /// <returns></returns>
        private double RpmToUps(double rpm)
        {
            int transmissionFactor;
            double feedConstant, ups;

            IParameterResult param;
            param = GetParam(ParFeedRate);
            feedConstant = Convert.ToDouble(param.ParameterValue.Value);

            param = GetParam(ParTransmissionFactor);
            transmissionFactor = Convert.ToInt32(param.ParameterValue.Value);

            // ups = rpm / 60 / transmission factor * feed constant. Example: 3000 rpm, factor 1,
            // feed 360 give 18000. The factor is read as an integer, so a fractional gear factor
            // is truncated, and a factor of 0 gives infinity.
            ups = rpm / 60 / transmissionFactor * feedConstant;
            return ups;
        }
        /// <summary>
        /// Creates a suitable target profile for the PRBS stage
        /// </summary>
        /// <returns>TargetProfile struct</returns>
        /// <remarks>Evil hardcoding :)</remarks>
        public PosProfile GenerateProfile(ProfileTypes inType, double inTime, double inSpeed, bool inSpeedIsRpm)
        {
            Tracer.EnterMethod(inType, inSpeed, inSpeedIsRpm);

            double acc, decc, speed, target_pos;
            double Ctrl_Fc, ReductionFactor, RunTime;
            IParameterResult param;
            IParameterResult param2;

            param = GetParam(ParFeedRate); // P.2524.0.0
            param2 = GetParam(ParTransmissionFactor); // P.2531.1.0
            Ctrl_Fc = Convert.ToDouble(param.ParameterValue.Value);
            ReductionFactor = Convert.ToDouble(param2.ParameterValue.Value);
            RunTime = inTime;
            if (inSpeedIsRpm == false)
                speed = inSpeed;     // if speed already in units of load inertia, no need for conversion
            else
                speed = RpmToUps(inSpeed);  // if speed is defined as rpm at motor, then convert it to ups

            switch (inType)
            {
                case ProfileTypes.SpeedAsTriangle:
                    // Triangle: acceleration reaches the speed in RunTime, scaled by gear factor *
                    // 360 / feed. Example: speed 10, RunTime 2, factor 1, feed 360 give acc = decc
                    // = 5 and target 20. A RunTime of 0 or less uses the fixed value 214748.
                    if (RunTime > 0)
                        acc = speed * ReductionFactor * 360 / (RunTime * Ctrl_Fc);
                    else
                        acc = 214748;
                    decc = acc;
                    target_pos = speed * RunTime * ReductionFactor * 360 / Ctrl_Fc; // d.h. vollständige Umdrehung
                    break;
                case ProfileTypes.SpeedAsTrapezoid:
                    if (RunTime > 0)
                        acc = speed * ReductionFactor * 360 / (RunTime * Ctrl_Fc);
                    else
                        acc = 214748;
                    decc = acc;
                    // Trapezoid: same ramps as the triangle, but the target includes 5 extra
                    // seconds at constant speed. Example: speed 10, RunTime 2, factor 1, feed 360
                    // give target 70.
                    target_pos = speed * (RunTime + 5 /*Sekunden*/) * ReductionFactor * 360 / Ctrl_Fc;
                    break;
                case ProfileTypes.SpeedAsStep:
                    // Step: fixed acceleration. The deceleration is speed / RunTime without the
                    // gear and feed scaling used for the target. The target covers half of RunTime
                    // plus 2 seconds.
                    acc = 214748;
                    if (RunTime > 0)
                        decc = speed / RunTime;
                    else
                        decc = 214748;
                    target_pos = speed * (0.5 * RunTime + 2) * ReductionFactor * 360 / Ctrl_Fc;
                    break;
                // Unknown profile types give an all-zero profile. This is still returned with mode
                // 5.
                default:
                    acc = 0;
                    decc = 0;
                    target_pos = 0;
                    break;
            }

            PosProfile temp = new PosProfile
            {
                Acceleration = acc,
                Decceleration = decc,
                Speed = speed,
                Mode = 5, // Mode Absolute ProfileTarget
                Target = target_pos,
                SmoothingTime = 0
            };
            Tracer.LeaveMethod(temp);

            return temp;
        }

        /// <summary>
        /// Creates a backup of the profile!
        /// Note: This is optional, if no backup read routine is supplied, this method does not do anything.
        /// </summary>
        /// <returns></returns>
        public PosProfile ProfileBackupMake()
        {
            Tracer.EnterMethod();
            // No profile is backed up for this device, and an all-zero profile is returned.
            Tracer.Debug("9400: As the identification runs it's own application, no backup is needed. This method does not do anything.");
            PosProfile temp = new PosProfile
            {
                Acceleration = 0,
                Decceleration = 0,
                Speed = 0,
                Mode = 0,
                Target = 0,
                SmoothingTime = 0
            };
            Tracer.LeaveMethod(temp);

            return temp;
        }

        /// <summary>
        /// Backups the profile!        
        /// Note: This is optional, if no backup routine is supplied, this method does not do anything.
        /// </summary>
        /// <returns></returns>
        public bool ProfileBackupApply(PosProfile backup)
        {
            Tracer.EnterMethod(backup);
            Tracer.Debug("This method does not do anything for 9400.");
            Tracer.LeaveMethod(true);
            return true;
        }

        /// <summary>
        /// Set the parameters of the target profile generator
        /// </summary>
        /// <param name="inAcc">Acceleration</param>
        /// <param name="inDecc">Decceleration</param>
        /// <param name="inSpeed">Speed</param>
        /// <param name="inMode">PosModeBits?</param>
        /// <param name="inTarget">Target</param>
        /// <param name="inSmoothingTime">SmoothingTime</param>
        /// <returns></returns>
        public bool SetProfileParams(double inAcc, double inDecc, double inSpeed,
                                    int inMode, double inTarget, double inSmoothingTime)
        {
            Tracer.EnterMethod(inAcc, inDecc, inSpeed, inMode, inTarget, inSmoothingTime);
            SetParam(ParProfileAcc, inAcc);
            SetParam(ParProfileDecc, inDecc);
            SetParam(ParProfileSpeed, inSpeed);
            SetParam(ParProfileMode, inMode);
            SetParam(ParProfileTarget, inTarget);
            SetParam(ParProfileSmoothTime, inSmoothingTime);
            Tracer.LeaveMethod(true);

            return true;
        }
        public bool SetProfileParams(PosProfile profile)
        {
            return SetProfileParams(profile.Acceleration, profile.Decceleration, profile.Speed, profile.Mode, profile.Target, profile.SmoothingTime);
        }

        /// <summary>
        /// Start the target profile generator
        /// </summary>
        /// <param name="dummy1">No function for this device!</param>
        /// <param name="dummy2">No function for this device!</param>
        /// <param name="dummy3">No function for this device!</param>
        /// <returns></returns>
        public bool ProfileStart(int dummy1, int dummy2, int dummy3)
        {
            Tracer.EnterMethod();
            // controller freigeben (notwendig?)
            SetControllerInhibit(false);
            // initiate profile generator
            SetParam(ParProfileStart, 1);
            Thread.Sleep(100);
            SetParam(ParProfileStart, 0);
            Tracer.LeaveMethod(true);
            return true;
        }

        /// <summary>
        /// Stop the target profile generator
        /// </summary>
        /// <returns></returns>
        public bool ProfileStop()
        {
            Tracer.EnterMethod();

            // Stop uses the same 100 ms pulse as ProfileStart.
            SetParam(ParProfileStop, 1);
            Thread.Sleep(100);
            SetParam(ParProfileStop, 0);

            Tracer.LeaveMethod(true);
            return true;
        }

        
        /// <summary>
        /// Read profile status parameter, if profile has been finished (e.g. successful)
        /// </summary>
        /// <returns></returns>
        public bool ProfileActive()
        {
            Tracer.EnterMethod();

            IParameterResult param = GetParam(ParProfileActive);
            // If the read fails, false is returned at once and the tracer exit is skipped.
            if (param.HasError)
                return false;

            byte result = Convert.ToByte(param.ParameterValue.Value);
            bool ret = (result == 1);

            Tracer.LeaveMethod(ret);

            return ret;
        }

        /// <summary>
        /// Read profile status parameter, if profile has been finished (abort).
        /// </summary>
        /// <returns></returns>
        public bool ProfileFinished()
        {
            Tracer.EnterMethod();

            IParameterResult param = GetParam(ParProfileFinished);
            if (param.HasError)
                return false;

            byte result = Convert.ToByte(param.ParameterValue.Value);
            bool ret = (result == 1);

            Tracer.LeaveMethod(ret);

            return ret;
        }
        #endregion Generation of target profiles


        public bool RampDown()
        {
            Tracer.EnterMethod();
            Tracer.LeaveMethod();
            return true;
        }

        #endregion

        #region Scope

        /// <summary>
        /// Sets the parameters of the scope
        /// </summary>
        /// <param name="settings">Settings of the oscilloscope</param>
        /// <param name="ch1">Type of data targeted at this channel</param>
        /// <param name="ch2">Type of data targeted at this channel. Give {0,0,0} for no logging.</param>
        /// <param name="ch3">Type of data targeted at this channel. Give {0,0,0} for no logging.</param>
        /// <returns>true if successful, else false.</returns>
        /// <remarks>Every AD command requires the channel to be set in a different way. So for now this does not use a generic type for ad commands</remarks>
        public bool SetScopeParams(ScopeSettings settings, ChannelTypes ch1, ChannelTypes ch2, ChannelTypes ch3)
        {

            Tracer.EnterMethod(settings, ch1, ch2, ch3);


            // Unschön, damit wir das ScopeData-Storage an der Richtigen Stelle anpassen können
            ScopeSampleRate = settings.SampleRate;

            // Erstmal den Kanal-Addressenst räumen, welche wir für die Identifizierung brauchen.
            // Gebe neuen Kanal an in dem die passenden Parameter garantiert gesetzt werden.
            ScopeChannel tempCh1 = CreateScopeChannelByType(ch1);
            ScopeChannel tempCh2 = CreateScopeChannelByType(ch2);
            ScopeChannel tempCh3 = CreateScopeChannelByType(ch3);

            // Parameter der Device entsprechend anpassen. Macht das einzige reale Device wo die SetParam Routine auf Parameter arbeiet und nicht auf ScopeChannel-Structs.
            bool ret = SetScopeParam(settings, tempCh1, tempCh2, tempCh3);
            Tracer.LeaveMethod(ret);
            return ret;
        }

        public bool SetScopeInternParams(ScopeSettings settings, string ch1, string ch2, string ch3)
        {
            Tracer.EnterMethod();
            Tracer.LeaveMethod();
            return true;
        }

        /// <summary>
        /// Starts the scope
        /// </summary>
        /// <returns>true </returns>
        public bool ScopeStart()
        {

            Tracer.EnterMethod();

            int secDiff;

            DateTime timestamp = DateTime.Now;
            DateTime currentTime = timestamp;

            IParameterResult param;
            int tempState;

            // Vorsichtshalber auslesen, ob der Parameter funktioniert.
            param = GetParam(ParScopeState);
            tempState = Convert.ToInt32(param.ParameterValue.Value);
            Tracer.Debug("Scope state before starting attempt is {0} (binary).", Convert.ToString(tempState, 2));

            // ScopeStart-Command setzen und auf Erfolg warten. -> Muss noch von der Applikation dekodiert werden.)
            SetCommand(730); // B-731 Command0

            // Zustand auslesen, mit den Bits von ScopeState "Allgemeine Fehler", "Technische Fehler", "Active", "Trigger Valid

            // Den Parameter auslesen und vorsichtshalber auf Erfolg prüfen.
            param = GetParam(ParScopeState);
            tempState = Convert.ToInt32(param.ParameterValue.Value);

            // Dfür hier eine Ausgabe, damit wir Fehler im Zweifelsfall besser auf die Device-Seite setzen können.
            Tracer.Debug("Scope state after starting attempt is {0} (binary).", Convert.ToString(tempState, 2));

            // solange der Read nicht auf aktiv geht (= 2)
            while (!((tempState & 0x02) == 0x02))
            {
                //einen schlafen legen.
                Thread.Sleep(1000);

                //letzen genauen Debug Eintrag.
                Tracer.Debug("Scope is active. Waiting...");

                // Timestamp aktualisieren. Geht nicht mit Timestamp.SecondOfDay, weil der zurücksetzt.
                currentTime = DateTime.Now;
                secDiff = (int)(currentTime - timestamp).TotalSeconds;


                // Notausstieg, wenn es mehr als 10 Sekunden dauert.
                if (secDiff > 10)
                {
                    MessageBox.Show(Resources.ScopeStartWarnung);
                    ScopeStop();
                    break;
                }

                // Zustand neu auslesen.
                param = GetParam(ParScopeState);
                tempState = Convert.ToInt32(param.ParameterValue.Value);
            }

            Tracer.LeaveMethod();

            return true;
        }

        /// <summary>
        /// Stops the scope
        /// </summary>
        /// <returns>true if successful</returns>
        public bool ScopeStop()
        {
            Tracer.EnterMethod();

            SetCommand(731); // B-731 Command0

            Tracer.LeaveMethod();
            return true;
        }

        /// <summary>
        /// Check if the Scope is still runing
        /// </summary>
        /// <returns>true, if Scope is still measuring, else false</returns>
        public bool ScopeActive()
        {
            Tracer.EnterMethod();

            IParameterResult param = GetParam(ParScopeState);

            int hexVal = Convert.ToInt32(param.ParameterValue.Value);

            Tracer.Debug("Scope state is " + hexVal.ToString("X") + " in Hex.");

            // Beende Warte-Schleife, wenn "Trigger Valid" und "Active" gesetzt sind. Die anderen Bits machen das Device während dem Lauf schwer handlebar. Deswegen ein bëchen Bit-Fummelei
            hexVal &= 0x0F;

            bool ret;
            if ((hexVal == 0x02) || (hexVal == 0x06))
                ret = true;
            else
                ret = false;

            Tracer.LeaveMethod(ret);

            return ret;
        }

        /// <summary>
        /// Stores the recorded scope data. (In höheren Routinen) Erwartet Data in einem Byte Array der Größe 4 * ScopeSampleCount * numberOfChannels + entire Memory that is managed by ScopeDataOffset.
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="info">Repetition counter</param>
        /// <param name="kindOfAnalysis"></param>
        /// <returns>true if operations was successful</returns>
        /// <remarks>Sehr fragil.</remarks>
        public bool StoreScopeData(Stages stage, int info, int kindOfAnalysis, int kindOfExitation)
        {
            Tracer.EnterMethod(stage, info);
            // compressed Data holen
            byte[] raw = Connector.GetFile("Device:\\RAM\\gdozipdata.bin");

            // Daten dekomprimieren
            byte[] data;
            data = LzwReader.Unzip(raw);

            int numberOfValues;

            // Check: Everything is fine?
            if (data.Length != 32768)
            {
                // Notausstieg: Wir haben hier noch mehr Memory belegt, als wir eigentlich benötigen ... zurückschneiden
                Tracer.Warn("Decompressed scope file has wrong size! Is {0} and should be {1}.", data.Length, 32768);
                if (data.Length < 32768)
                {
                    throw new FileReadException("Decompressed scope file is too short and cannot be saved.");
                }
                else
                {
                    // In that case: Kut off the last bytes
                    Tracer.Warn("Decompressed scope file contains additional bytes. Truncating...");
                    Array.Resize<byte>(ref data, 32768);
                }
            }

            // Holen wieviele Values der Scope aufgenommen hat.
            IParameterResult par = GetParam(ParScopeRecordedSampleCount);
            // The number of values per channel comes from the device, not from the requested
            // sample count.
            numberOfValues = Convert.ToInt32(par.ParameterValue.Value);

            //Daten aus dem Buffer extrahieren
            double[][] data_ch;
            switch (stage)
            {
                case Stages.Prbs: // Prbs, 2 Kanäle:

                    // -> Trimmed Daten
                    // Phase = 30-3000ms
                    // Amplitude = 2-128% 

                    data_ch = ExtractChannelData(data, 2, numberOfValues, new int[] { 4, 4 });
                    // Each PRBS pass stores two channels according to kindOfAnalysis. Unknown
                    // kinds are treated like 0. info is a 1-based pass number, so 0 or values past
                    // the pass count throw.
                    switch (kindOfAnalysis)
                    {
                        case 0:
                        default:
                            ScopeDataStorage.PrbsData.Passes[info - 1].TorqueSetpoint = data_ch[0];
                            ScopeDataStorage.PrbsData.Passes[info - 1].MotorSpeedActual = data_ch[1];
                            break;
                        case 1:
                            ScopeDataStorage.PrbsData.Passes[info - 1].TorqueSetpoint = data_ch[0];
                            ScopeDataStorage.PrbsData.Passes[info - 1].TorqueActual = data_ch[1];
                            break;
                        case 2:
                            ScopeDataStorage.PrbsData.Passes[info - 1].MotorSpeedSetpoint = data_ch[0];
                            ScopeDataStorage.PrbsData.Passes[info - 1].MotorSpeedActual = data_ch[1];
                            break;
                        case 3:
                            ScopeDataStorage.PrbsData.Passes[info - 1].MotorPositionSetpoint = data_ch[0];
                            ScopeDataStorage.PrbsData.Passes[info - 1].MotorPositionActual = data_ch[1];
                            break;
                    }

                    break;

                case Stages.Inertia: // Inertia, 3 Kanäle

                    // -> untrimmed Daten
                    // Drehzahl
                    // Moment

                    data_ch = ExtractChannelData(data, 3, numberOfValues, new int[] { 4, 4, 1 });
                    ScopeDataStorage.InertiaData.Passes[info - 1].MotorSpeedActual = data_ch[0];
                    ScopeDataStorage.InertiaData.Passes[info - 1].MotorTorqueActual = data_ch[1];
                    ScopeDataStorage.InertiaData.Passes[info - 1].PositionerBusy = data_ch[2];
                    ScopeDataStorage.InertiaData.SampleRate = ScopeSampleRate;
                    break;

                case Stages.CurrentAnalysis: // Current Analysis, 1 Kanal

                    // -> trimmed Daten
                    data_ch = ExtractChannelData(data, 1, numberOfValues, new int[] { 4 });

                    ScopeDataStorage.CurrentData.Passes[info - 1].MotorCurrentActual = data_ch[0];
                    break;

                case Stages.Step: // StepResponse, 2 Kanäle

                    // -> untrimmed Daten
                    data_ch = ExtractChannelData(data, 2, numberOfValues, new int[] { 4, 1 });
                    ScopeDataStorage.StepResponseData.Passes[info - 1].MotorSpeedActual = data_ch[0];
                    ScopeDataStorage.StepResponseData.Passes[info - 1].PositionerBusy = data_ch[1];
                    break;

                case Stages.CurrentController: // CurrentController, 3 Kanäle

                    // -> trimmed Daten
                    data_ch = ExtractChannelData(data, 3, numberOfValues, new int[] { 4, 4, 4 });

                    ScopeDataStorage.CurrentCtrlData.Passes[info - 1].ActualDirectCurrent = data_ch[0];
                    ScopeDataStorage.CurrentCtrlData.Passes[info - 1].DirectVoltage = data_ch[1];
                    ScopeDataStorage.CurrentCtrlData.Passes[info - 1].DirectCurrentSet = data_ch[2];
                    
                    break;
                default:
                    // Stage values that are not handled here throw ArgumentException, whatever the
                    // message says about the range.
                    throw new ArgumentException(String.Format("Unsupported stage number supplied: Is {0} and should be 1-4.", stage));
            }

            Tracer.LeaveMethod(true);

            return true;
        }

        public ScopeDataStorage ProcessScopeData(StageParameters identParameters, Stages stage, int kindOfAnalysis, int kindOfExitation)
        {
            switch (stage)
            {
                case Stages.Prbs: // Prbs
                    // Converts the stored arrays in place. All five passes must be filled, because
                    // null arrays throw in the conversion loops. A second call would scale the
                    // data again.
                    for (int i = 0; i < 5; i++)
                    {
                        ConvertTorqueChannel(ScopeDataStorage.PrbsData.Passes[i].TorqueSetpoint);
                        ConvertSpeedChannel(ScopeDataStorage.PrbsData.Passes[i].MotorSpeedActual);
                    }
                    break;
                case Stages.Prbs_Current:
                    for (int i = 0; i < 5; i++)
                    {
                        ConvertTorqueChannel(ScopeDataStorage.PrbsData.Passes[i].TorqueSetpoint);
                        ConvertTorqueChannel(ScopeDataStorage.PrbsData.Passes[i].TorqueActual);
                    }
                    break;
                case Stages.Prbs_Speed:
                    for (int i = 0; i < 5; i++)
                    {
                        ConvertSpeedChannel(ScopeDataStorage.PrbsData.Passes[i].MotorSpeedSetpoint);
                        ConvertSpeedChannel(ScopeDataStorage.PrbsData.Passes[i].MotorSpeedActual);
                    }
                    break;
                case Stages.Prbs_Position:
                    for (int i = 0; i < 5; i++)
                    {
                        ConvertPositionChannel(ScopeDataStorage.PrbsData.Passes[i].MotorPositionSetpoint);
                        ConvertPositionChannel(ScopeDataStorage.PrbsData.Passes[i].MotorPositionActual);
                    }
                    break;
                case Stages.Inertia: // Inertia
                    for (int i = 0; i < 2; i++)
                    {
                        // Inertia passes are trimmed to the positioner-busy window with no
                        // history, and both passes must be present.
                        ScopeDataStorage.InertiaData.Passes[i].MotorSpeedActual = TrimChannelByFlag(ScopeDataStorage.InertiaData.Passes[i].MotorSpeedActual, ScopeDataStorage.InertiaData.Passes[i].PositionerBusy, 0);
                        ConvertSpeedChannel(ScopeDataStorage.InertiaData.Passes[i].MotorSpeedActual);

                        ScopeDataStorage.InertiaData.Passes[i].MotorTorqueActual = TrimChannelByFlag(ScopeDataStorage.InertiaData.Passes[i].MotorTorqueActual, ScopeDataStorage.InertiaData.Passes[i].PositionerBusy, 0);
                        ConvertTorqueChannel(ScopeDataStorage.InertiaData.Passes[i].MotorTorqueActual);
                    }
                    break;
                case Stages.CurrentAnalysis: // Current Analysis
                    for (int i = 0; i < 2; i++)
                    {
                        ConvertMotorCurrentChannel(ScopeDataStorage.CurrentData.Passes[i].MotorCurrentActual);                        
                    }
                    break;
                case Stages.Step: // StepResponse
                    // Step responses keep 100 samples before the positioner starts. The second
                    // pass is processed only when Step2 is among the executed stages.
                    ScopeDataStorage.StepResponseData.Passes[0].MotorSpeedActual = TrimChannelByFlag(ScopeDataStorage.StepResponseData.Passes[0].MotorSpeedActual, ScopeDataStorage.StepResponseData.Passes[0].PositionerBusy, 100);
                    ConvertSpeedChannel(ScopeDataStorage.StepResponseData.Passes[0].MotorSpeedActual);
                    
                    if ((identParameters.StagesToExecute & Stages.Step2) == Stages.Step2)
                    {
                        ScopeDataStorage.StepResponseData.Passes[1].MotorSpeedActual = TrimChannelByFlag(ScopeDataStorage.StepResponseData.Passes[1].MotorSpeedActual, ScopeDataStorage.StepResponseData.Passes[1].PositionerBusy, 100);
                        ConvertSpeedChannel(ScopeDataStorage.StepResponseData.Passes[1].MotorSpeedActual);
                    }
                    break;
                case Stages.CurrentController:
                    int pass = 0;
                    // Holen und merken welche Kanäle hier betroffen sind
                    if (ScopeDataStorage.CurrentCtrlData.Passes[1].ActualDirectCurrent != null)
                        pass = 1;
                    else
                        pass = 0;

                    ConvertCurrentChannel(ScopeDataStorage.CurrentCtrlData.Passes[pass].ActualDirectCurrent);
                    ConvertVoltageChannel(ScopeDataStorage.CurrentCtrlData.Passes[pass].DirectVoltage);
                    ConvertCurrentChannel(ScopeDataStorage.CurrentCtrlData.Passes[pass].DirectCurrentSet);


                    break;
            }

            return ScopeDataStorage;


        }

        public int GetOffsetTrigger()
        {
            return Convert.ToInt16(GetParam(ParScopeTriggerOffset).ParameterValue.Value);
        }

        public int GetOffsetdata()
        {
            // The device offset is one-based and is returned zero-based.
            return Convert.ToInt16(GetParam(ParScopeOffset).ParameterValue.Value) - 1;
        }

        public int GetSymbolFile(string name)
        {
            int result = 1;
            return result;
        }

        //0 -2 % Ires
        //1 2 - 4 %
        //2 4 - 6 %
        //3 6 - 8 %
        //4 8 - 10 %
        //5 10 - 30 %
        //6 30 - 50 %
        //7 50 - 100 %

        public double GetLhKennlinie(int index)
        {
            Tracer.EnterMethod();

            // Leider werden wir hier von den recht hardware-orientierten Parameter / Subadressen-Abfragen vorgegeben.
            double ret = Convert.ToDouble((GetParam(2852, index + 1, false)).ParameterValue.Value);
            ret = ret / 10000;
            ret = 1 / ret;

            return ret;
        }
        public double GetNennstrom()
        {
            Tracer.EnterMethod();
            return Convert.ToDouble(GetParam(ParNennstrom).ParameterValue.Value);
        }
        public double GetBrakeCurrent()
        {
            Tracer.EnterMethod();
            return Convert.ToDouble(GetParam(ParStromDCBremse).ParameterValue.Value);
        }

        public void SetBrakeCurrent(double bremsstrom)
        {
            Tracer.EnterMethod();
            SetParam(ParStromDCBremse, bremsstrom);
        }
           
        /// <summary>
        /// Ausles der Parameter FehlerCode auf der Device.
        /// </summary>
        /// <returns>die aktuell anliegende Fehlernummer der 9400, -1 wenn der Fehler wärend der Verarbeitung auf der 9400 platziert gefixt werden soll.</returns>
        /// <remarks>-1 muss in errorHandling in ein konkretes SetParam umgewandelt werden. Die allgemeine Routine kann auf dieser Seite nicht gemacht werden, weil die aktuell liegengebliebene 9300 Fehlermeldung vor einer AktFehlercode-Angabe zurückgesetzt wird.</remarks>
        public int GetErrorCode()
        {
            Tracer.EnterMethod();

            int tempVal = Convert.ToUInt16(GetParam(ParErrorCode).ParameterValue.Value);

            // Code 90 counts as no error (0). The other listed codes return -1, and every unlisted
            // code returns 0.
            switch (tempVal)
            {
                case 3:
                case 10:
                case 11:
                case 20:
                case 90:
                case 91:
                case 95:
                case 101:
                    // Meldung auf der PC-Seite hat nun denselben Fehler wie der 9300.
                    if (tempVal == 90)
                    {
                        tempVal = 0;
                    }
                    else
                    {
                        tempVal = -1;
                    }
                    break;
                default:
                    tempVal = 0;
                    break;
            }

            Tracer.LeaveMethod(tempVal);

            return tempVal;
        }

        public bool GetErrorActive()
        {
            Tracer.EnterMethod();

            bool ret = false;

            int tempVal = Convert.ToUInt16(GetParam(ParErrorCode).ParameterValue.Value);

            // Same list as GetErrorCode without 90, so code 90 never counts as an active error.
            switch (tempVal)
            {
                case 3:
                case 10:
                case 11:
                case 20:
                case 91:
                case 95:
                case 101:

                    ret = true;
                    break;
                default:
                    break;
            }

            Tracer.LeaveMethod(tempVal);

            return ret;
        }

        /// <summary>
        /// Ausles des Parameter MotorCtrl der Device
        /// </summary>
        /// <returns>Fefinierung welcher Feldregler zum tragen kommt. 1 ist FI, 2, 3 ist SLVC, 4 ist CFC_SC_ASM (Also Ident-Applikation nicht unter dieser Einstellung)</returns>
        public int GetMotorCtrl()
        {
            Tracer.EnterMethod();

            ushort tempVal = Convert.ToUInt16(GetParam(ParMotorCtrl).ParameterValue.Value);

            Tracer.LeaveMethod(tempVal);

            return tempVal;
        }

        /// <summary>
        /// Ausles des Ständerwiderstand der Device
        /// </summary>
        /// <returns>Der Stänerwiderstand in Ohm</returns>
        public double GetMotorStaenderwiderstand()
        {
            Tracer.EnterMethod();

            double tempVal = Convert.ToDouble(GetParam(ParMotorStaenderwiderstand).ParameterValue.Value);

            return tempVal;
        }

        /// <summary>
        /// Ausles des Induktion Lsigma Device
        /// </summary>
        /// <returns>Induktionswert Lsigma</returns>
        public double GetMotorStreuinduktivitaet()
        {
            Tracer.EnterMethod();

            // 9300: 40mH, 9400: 400mH? Routine prüft auf Erfolg? Fehlendes Read kann n den weiteren Routinen erkannt werden.
            double tempVal = Convert.ToDouble(GetParam(ParMotorStreuinduktivitaet).ParameterValue.Value) / 1000;

            return tempVal;
        }

        public double GetMotorHauptinduktivitaet()
        {
            Tracer.EnterMethod();

            double tempVal = Convert.ToDouble(GetParam(ParMotorHauptinduktivitaet).ParameterValue.Value) / 1000;

            return tempVal;
        }


        public double GetZwischenkreisspannung()
        {
            Tracer.EnterMethod();

            double tempVal = Convert.ToDouble(GetParam(ParZwischenkreisspannung).ParameterValue.Value);

            return tempVal;
        }

        public double GetMotorRotorwiderstand          ()
        {
            Tracer.EnterMethod();

            double tempVal = Convert.ToDouble(GetParam(ParMotorRotorwiderstand).ParameterValue.Value);

            return tempVal;
        }

        public double GetImaxLssSaettigungskennlinie    ()
        {
            Tracer.EnterMethod();

            double tempVal = Convert.ToDouble(GetParam(ParImaxLssSaettigungskennlinie).ParameterValue.Value);

            return tempVal;
        }


        // Statt den Parameter abzufragen am die Simulation beim Stromregler sauberer Einzubinden.
        public bool GetVorsteuerungStromregler         ()
        {
            Tracer.EnterMethod();
                                   
            // #define QS_CTC_PREPARE_SIMULATION void sim_cc_prepare(void)
            // QS_CTC_PREPARE_SIMULATION
            // #define QS_CTC_PREPARE_SIMULATION void cl_ctc_prepare_simulation(void)
            // Dort wird der Parameter ausgewertet.
            int tempVal = Convert.ToInt32(GetParam(ParVorsteuerungStromregler).ParameterValue.Value); 

            // Only a stored 1 counts as feedforward enabled.
            if (tempVal == 1)
            {
                return true;
            }

            return false;
        }

        public double GetLssKennlinie(int index)
        {
            Tracer.EnterMethod();      
            return Convert.ToDouble((GetParam(2853, index + 1, false)).ParameterValue.Value);
        }

        public double GetVpP                           ()
        {
            return Convert.ToDouble(GetParam(ParPosVp).ParameterValue.Value);
        }

        public double GetVpI                           ()
        {
            Tracer.EnterMethod();
            return Convert.ToDouble(GetParam(ParIVp).ParameterValue.Value);
        }

        public double GetTnI                           ()
        {
            Tracer.EnterMethod();
            return Convert.ToDouble(GetParam(ParITn).ParameterValue.Value);
        }

        public double GetVpN                           ()
        {
            return Convert.ToDouble(GetParam(ParSpeedCtrlVp).ParameterValue.Value);
        }

        public double GetTnN                           ()
        {
            return Convert.ToDouble(GetParam(ParSpeedCtrlTn).ParameterValue.Value);
        }


        public double GetTvN                           ()
        {
            return Convert.ToDouble(GetParam(ParSpeedCtrlTv).ParameterValue.Value);
        }


        public double GetTfiltN                        ()
        {
            return Convert.ToDouble(GetParam(ParFilterTimeConstant).ParameterValue.Value);
        }


        // Für nachträgliche Prüfung auf Plausibilität der Ergebnisse.
        public double GetMotortemperatur               ()
        {
            return Convert.ToDouble(GetParam(ParMotortemperatur).ParameterValue.Value);
        }




        public string GetSchaltfrequenz()
        {
            Tracer.EnterMethod();

            // Unknown codes return the resource text for unassigned. The strings here must match
            // the cases in SetSchaltfrequenz so the value can be read back and written again.
            string ret = Resources.NichtZugeordnet;
            switch (Convert.ToInt32(GetParam(ParSchaltfrequenz).ParameterValue.Value))
            {
                case 2:
                    ret = "1kHz fest";
                    break;
                case 3:
                    ret = "2kHz fest";
                    break;
                case 4:
                    ret = "4kHz fest";
                    break;
                case 5:
                    ret = "8kHz fest";
                    break;
                case 8:
                    ret = "2kHz var";
                    break;
                case 9:
                    ret = "4kHz var";
                    break;
                case 10:
                    ret = "8kHz var";
                    break;
                case 11:
                    ret = "16kHz var";
                    break;
            }
            return ret;
        }

        public double GetWRK_U                         (int index)
        {
            Tracer.EnterMethod();
            return Convert.ToDouble((GetParam(2851, index + 1, false)).ParameterValue.Value);
        }

        public double GetWRK_I                         (int index)
        {
            Tracer.EnterMethod();
                        
            return Convert.ToDouble((GetParam(2850, index + 1, false)).ParameterValue.Value); 
        }

        public double GetMaxDeviceCurrent()
        {
            Tracer.EnterMethod();
            return Convert.ToDouble((GetParam(ParMaxDeviceCurrent).ParameterValue.Value));
        }

        public double GetMotorCosPhi()
        {
            Tracer.EnterMethod();
            return Convert.ToDouble((GetParam(ParMotorCosPhi).ParameterValue.Value));
        }

        public double GetMotorNennspannung()
        {
            Tracer.EnterMethod();
            return Convert.ToDouble((GetParam(ParMotorNennspannung).ParameterValue.Value));
        }

        public double GetMotorNennfrequenz()
        {
            Tracer.EnterMethod();
            return Convert.ToDouble((GetParam(ParMotorNennfrequenz).ParameterValue.Value));
        }

        public bool GetLssSaturation()
        {
            if (Convert.ToInt16(GetParam(ParLssSaturation).ParameterValue.Value)==1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Eigentlich sollte ein neuer Testmodusmotorregelung Paramater eingeführt werden.
        /// Der funktioniert aber nicht richtig, deswegen behelfe ich mir damit, dass ich AccMax nutze, diese aber
        /// nicht auf Null steelle, sondern nur auf einen sehr geringen wert.
        /// </summary>
        /// <returns></returns>
        public int GetTestmodusMotorregelung()
        {
            return Convert.ToInt16(GetParam(ParTestmodusMotorregelung).ParameterValue.Value);            
        }

        public double GetMaxCurrent()
        {
            return Convert.ToDouble(GetParam(ParMaxCurrent).ParameterValue.Value);
        }

        public void SetSchaltfrequenz(string frequenz)
        {
            Tracer.EnterMethod(frequenz);     
            int schaltfrequenz;

            // Achtung, bei Verwendung von variablem Schalten muss das Bit für die Aktivierung der variablen Takung gesetzt sein (8 in meinen Tests)

            switch (frequenz)
            {
                case "1kHz fest":
                    // !!!!!!!! geht nicht in der 9400
                    schaltfrequenz = 2; // 1 kHz
                    break;
                case "2kHz fest":
                    schaltfrequenz = 3; // 2 kHz
                    break;
                case "4kHz fest":
                    schaltfrequenz = 4; // 4 kHz
                    break;
                case "8kHz fest":
                    schaltfrequenz = 5; // 8 kHz
                    break;
                case "2kHz var":
                    schaltfrequenz = 8; // 2kHz var
                    break;
                case "4kHz var":
                    schaltfrequenz = 9;  // 4 kHz var
                    break;
                case "8kHz var":
                    schaltfrequenz = 10; // 8 kHz var
                    break;
                case "16kHz var":
                    schaltfrequenz = 11;  // 16 kHz var
                    break;
                // Unknown strings write code 5 (8 kHz fixed).
                default:
                    schaltfrequenz = 5; // 8 kHz fix
                    break;
            }
           SetParam(ParSchaltfrequenz, schaltfrequenz);
        }
        public void SetNennstrom(double current)
        {
            Tracer.EnterMethod();
            SetParam(ParNennstrom, current);
        }
        public void SetMaxCurrent(double current)
        {
            Tracer.EnterMethod(current);
            SetParam(ParMaxCurrent, current);
        }
        public void SetVorsteuerungStromregler(bool enable)
        {
            Tracer.EnterMethod(enable);
            if (enable)
                SetParam(ParVorsteuerungStromregler, 1);
            else
                SetParam(ParVorsteuerungStromregler, 0);
        }
        public void SetLssSaturation(bool enable)
        {
            Tracer.EnterMethod(enable);
            if (enable)
                SetParam(ParLssSaturation, 1);
            else
                SetParam(ParLssSaturation, 0);
        }
        public void SetICtrlParams(double vp, double tn)
        {
            Tracer.EnterMethod("VP: " + vp.ToString() + ", Tn: " + tn.ToString());
            SetParam(ParIVp, vp);
            SetParam(ParITn, tn);
        }
        public void SetWRK_U(int index, double val)
        {
            Tracer.EnterMethod("Index: " + index.ToString() + ", val: " + val.ToString());
            SetParam(2851, index + 1, false, val);
        }
        public void SetWRK_I(int index, double val)
        {
            Tracer.EnterMethod("Index: " + index.ToString() + ", val: " + val.ToString());
            SetParam(2850, index + 1, false, val);
        }
        public void SetFangschaltung(bool enable)
        {
            Tracer.EnterMethod(enable);
            if (enable)
                SetParam(ParFangschaltung, 1);
            else
                SetParam(ParFangschaltung, 0);
        }


        /// <summary>
        /// Ouput tst motor control, See Ident-Applikation
        /// </summary>
        /// <returns></returns>
        public void SetTestmodusMotorregelung(int val)
        {
            Tracer.EnterMethod(val);
            SetParam(ParTestmodusMotorregelung, val);
        }

        public void SetAppkikationenable(bool enable)
        {
            Tracer.EnterMethod(enable);
            if (!enable)
                SetCommand(0x20);
            else if (enable)
                SetCommand(0x1F);
        }

        /// <summary>
        /// Berechnet anhand von Devicedaten eine Induktivitätsabschätzung byLsigma und eine Widerstandsabschätzung byLsr
        /// </summary>
        /// <returns></returns>
        public void calcICtrlParam()
        {
            Tracer.EnterMethod();
            double byLsigma = GetMotorStreuinduktivitaet();
            double byRs = GetMotorStaenderwiderstand();
            // Current controller estimate: Vp = Lσ / (2 * 170 µs) and Tn = Lσ / Rs * 1000.
            // Example: Lσ 0.01 and Rs 2 give Vp ≈ 29.4 and Tn = 5. A stator resistance of 0 writes
            // infinity.
            SetICtrlParams(byLsigma / (2 * 170e-6), byLsigma / byRs * 1000);
        }

        #endregion

        #region private Methodem

        /// <summary>
        /// Parameter für 9400 initialisieren. Naming-Konvention bitte möglichst 1 zu 1 aus der Parameterlist von der Hardware übernehmen. Das macht es zwischen den
        /// Files einfacher nachverfolgbar.
        /// </summary>
        private void InitialiseParameters()
        {
            Tracer.EnterMethod();

            // ProzessDaten, Onlinemodus = Inbetriebnahmeverfahren, also priodischer Datenaustausch der ProzeßDaten.


            Tracer.Debug("Initialising PRBS parameters...");
            // // Ausgaben und Fehler der 9400-PRBS-Applikation AD.6 "PRBS Control Word" -> C00462 SubAdr 0
            ParPrbsCommand = Connector.InitialiseParam(462, 0, false);
            // Intern scaliert mit dem Skalierungsfaktor 100 (917), sollte zwischen 2 und 128 liegen, (30-3000ms).
            ParPrbsAmplitude = Connector.InitialiseParam(658, 0, false); //! PRBS Amplitude 
            // Hier sollte maximal halber Scope-Zeit eingetragen werden. Ober und Untergrenze siehe 9300 in etwa (30 - 3000ms).
            // C0168 = 8 * 1000;    // Cycle time of the PRBS Pulse Chain (0.5-60s) [ms]
            ParPrbsCycleTime = Connector.InitialiseParam(659, 0, false);

            Tracer.Debug("Initialising speed control parameters...");
            // "SpeedCtrl/Filter/TimeConst" (0.0 - 4.0)
            ParFilterTimeConstant = Connector.InitialiseParam(497, 0, false);
            // IDENT:00273/1:000:W	SpeedCtrl/Inertia/CompleteDrive
            ParInertiaMotor = Connector.InitialiseParam(273, 1, false);
            // IDENT:00273/2:000:W	SpeedCtrl/Inertia/Load
            ParInertiaLoad = Connector.InitialiseParam(273, 2, false);
            // IDENT:00070/0:000:W	SpeedCtrl/P-Gain
            ParSpeedCtrlVp = Connector.InitialiseParam(70, 0, false);
            // IDENT:00071/0:000:W	SpeedCtrl/Tn
            ParSpeedCtrlTn = Connector.InitialiseParam(71, 0, false);
            // IDENT:00072/0:000:W	SpeedCtrl/Tv
            ParSpeedCtrlTv = Connector.InitialiseParam(72, 0, false);
            ParMotortemperatur = Connector.InitialiseParam(63, 0, false);

            Tracer.Debug("Initialising current control parameters...");
            // IDENT:00006/0:001	"Motor/ControlMode" (1=flux-current control, 2/3 = VFC Open Loop, 4 = VFC CLosed Loop)
            ParMotorCtrl = Connector.InitialiseParam(6, 0, false);
            // IDENT:00018/0:006          "Motor/Chopper Frequency" 
            ParSchaltfrequenz = Connector.InitialiseParam(18, 0, false);
            // "Drive/Imax"
            ParMaxCurrent = Connector.InitialiseParam(22, 0, false);
            // IDENT:00053/0:0001 "DC/DC Link Voltage"
            ParZwischenkreisspannung = Connector.InitialiseParam(53, 0, false);
            //Flag für die Simulation
            ParVorsteuerungStromregler = Connector.InitialiseParam(74, 0, false);
            //Flag für die Simulation
            ParIVp = Connector.InitialiseParam(75, 0, false);
            ParITn = Connector.InitialiseParam(76, 0, false);
            // C00079          "Motor/Hauptinduktivitaet"
            ParMotorHauptinduktivitaet = Connector.InitialiseParam(79, 0, false);
            // C00082          "Motor/Rotorwiderstand"
            ParMotorRotorwiderstand = Connector.InitialiseParam(82, 0, false);
            // IDENT:00084/0:0001 "Motor/Stator Resistance"
            ParMotorStaenderwiderstand = Connector.InitialiseParam(84, 0, false);
            // IDENT:00085/0:0001 "Motor/Stray Inductance"
            ParMotorStreuinduktivitaet = Connector.InitialiseParam(85, 0, false);
            // IDENT:00088/0:0001 "Motor/CurrentNominal"
            ParNennstrom = Connector.InitialiseParam(88, 0, false);
            // IDENT:00089/0:0001            "Motor/FrequencyNominal"
            ParMotorNennfrequenz = Connector.InitialiseParam(89, 0, false);
            // IDENT:00090/0:0001            "Motor/VoltageNominal"
            ParMotorNennspannung = Connector.InitialiseParam(90, 0, false);
            // IDENT:00091/0:0001            "Motor/CosPhi"
            ParMotorCosPhi = Connector.InitialiseParam(91, 0, false);
            // IDENT:00183/0:0001 "Fault Code old"
            ParErrorCode = Connector.InitialiseParam(183, 0, false);

            ParTestmodusMotorregelung = Connector.InitialiseParam(398, 0, false);
            // IDENT:00789/0:0001- "Drive/Imax"
            ParMaxDeviceCurrent = Connector.InitialiseParam(789, 0, false);
            ParFangschaltung = Connector.InitialiseParam(990, 0, false);
            // IDENT:02855/0:0001            "CtrlSet/CC/IAct/CUR_LOAD/ImaxLssSatKenn"
            ParImaxLssSaettigungskennlinie = Connector.InitialiseParam(2855, 0, false);

            ParLssSaturation = Connector.InitialiseParam(2859, 0, false);

            Tracer.Debug("Initialising basic device parameters...");
            // IDENT:00002/0:00b          "OutputRegister/BasicOutput"
            ParCommand = Connector.InitialiseParam(2, 0, false);

            ParCommandCheck = Connector.InitialiseParam(3, 0, false);
            // IDENT:00150/0:001          "Status word"
            ParStatusWord = Connector.InitialiseParam(150, 0, false);
            // IDENT:00011/0:001          "SpeedPreSet"
            ParRatedSpeed = Connector.InitialiseParam(11, 0, false);
            // IDENT:00087/0:0001         "Motor/SpeedMaxN"
            ParRatedSpeedMotor = Connector.InitialiseParam(87, 0, false);
            // This uses the same address as ParNennstrom, so the rated current and the nominal
            // motor current are one device value.
            ParRatedCurrent = Connector.InitialiseParam(88, 0, false); // Add. 88
            // IDENT:00772/0:001          "SpeedCtrlInput"
            ParActualSpeedMotor = Connector.InitialiseParam(772, 0, false);
            // IDENT:02542/0:003          "Load/SpeedMaxN"
            ParRatedSpeedLoad = Connector.InitialiseParam(2542, 0, false);
            // IDENT:00057/0:001          "SpeedCtrl/M-LimitUpSet"
            ParMaxTorque = Connector.InitialiseParam(57, 1, false);
            // This uses the same address as ParSchaltfrequenz, so GetFchop and GetSchaltfrequenz
            // read the same value.
            ParChopperFreq = Connector.InitialiseParam(18, 0, false); 
            // IDENT:02524/0:001          "PositioningLSU/SpeedGrad"
            ParFeedRate = Connector.InitialiseParam(2524, 0, false);
            // IDENT:02531/0:001          "GearFactorOut"
            ParTransmissionFactor = Connector.InitialiseParam(2531, 1, false);
            // IDENT:00081/0:0001         "Motor/PowerNominal"
            ParRatedPower = Connector.InitialiseParam(81, 0, false);

            ParPosVp = Connector.InitialiseParam(254, 0, false);
            ParStromDCBremse = Connector.InitialiseParam(974, 0, false);

            Tracer.Debug("Initialising manual jog parameters...");
            // IDENT:05002/0:000:1        "ManJog/Control/Request"
            ParManJogRequest = Connector.InitialiseParam(5002, 0, false);
            // IDENT:03007/0:000          "Manual Run to the right:"
            ParManJogStartR = Connector.InitialiseParam(3007, 0, false);
            // IDENT:03008/0:000          "Manual Run to the left:"
            ParManJogStartL = Connector.InitialiseParam(3008, 0, false);
            // IDENT:02620/0:006          "ManJog/Control/Target/Speed"
            ParManJogSpeed = Connector.InitialiseParam(2620, 0, false);
            // IDENT:02642/0:001          "ManJog/SpeedRef/Request" (0 = Current detection "0" Force=0 then Station)
            ParManJogRefPosTemplate = Connector.InitialiseParam(2642, 0, false);
            // IDENT:02641/0:002          "ManJog/SpeedRef/StopAction" (2 = activate reference tracking)
            ParManJogAfterRefAction = Connector.InitialiseParam(2641, 0, false);
            // IDENT:05003/0:000:1        "ManJog/SpeedRef/Request"
            ParManJogSetRefPos = Connector.InitialiseParam(5003, 0, false);
            // IDENT:05004/0:000:1        "ManJog/SpeedRef/Control/Request"
            ParManJogRequestReferencing = Connector.InitialiseParam(5004, 0, false);

            // IDENT:00099/0:006          "DriveSoftwareID"
            ParSwVersion = Connector.InitialiseParam(99, 0, false);

            Tracer.Debug("Initialising profile parameters...");
            ParProfileAcc = Connector.InitialiseParam(4753, 3, false);       // PosProfile/Acc/Index03          
            ParProfileDecc = Connector.InitialiseParam(4754, 3, false);      // PosProfile/Dec/Index3             
            ParProfileSpeed = Connector.InitialiseParam(4752, 3, false);     // PosProfile/Speed/Index3             
            ParProfileTarget = Connector.InitialiseParam(4751, 3, false);    // PosProfile/ProfileTargetPos/Index3
            ParProfileFollowOnTouch = Connector.InitialiseParam(4756, 3, false);    // X_pro_followOnTouch/Index3
            ParProfileMode = Connector.InitialiseParam(4750, 3, false);      // PosProfile/Mode/Index3                   
            ParProfileSmoothTime = Connector.InitialiseParam(4755, 3, false);// PosProfile_ SwitchMode_F_Index3           
            ParProfileStart = Connector.InitialiseParam(5000, 0, false);    // PosProfile/RequestStart
            ParProfileStop = Connector.InitialiseParam(5001, 0, false);      // PosProfile/RequestStop
            ParProfileActive = Connector.InitialiseParam(2679, 8, false);    // PosStatus/PositionerActive
            ParProfileFinished = Connector.InitialiseParam(2679, 12, false); // PosStatus/ProfileFinished
            ParPositioningRangeType = Connector.InitialiseParam(2528, 0, false);  // PosProfile/PositioningRangeType
            ParBrakeConfig = Connector.InitialiseParam(2580,0,false); // MechanicBrake/BrakeConfig
            ParBrakeRelease = Connector.InitialiseParam(3040, 0, false); // Manual/MechanicBrakeRelease

            //---------------------------
            //Scope / Type
            Tracer.Debug("Initialising scope parameters...");
            // IDENT:00730/13:001 Sample Time (Interne Einheiten * TbTh)
            ParScopeSampleRate = Connector.InitialiseParam(730, 13, false);
            ParScopeSampleRate2 = Connector.InitialiseParam(730, 14, false);
            ParScopeTriggerMode = Connector.InitialiseParam(730, 25, false);
            ParScopeTriggerDelay = Connector.InitialiseParam(730, 18, false);
            // IDENT:00730/24:001 Sample Size
            ParScopeSampleCount = Connector.InitialiseParam(730, 24, false);
            // IDENT:00731/26/001 Trigger level 0, 1, 2
            ParScopeTriggerLevel0 = Connector.InitialiseParam(731, 26, false);
            ParScopeTriggerLevel1 = Connector.InitialiseParam(731, 27, false);
            ParScopeTriggerLevel2 = Connector.InitialiseParam(731, 28, false);
            //Attribute f.d. Trigger mit subadress 0
            // IDENT:00731/37/000 Scope Trigger Source
            ParScopeTriggerSource = Connector.InitialiseParam(731, 37, false);
            // IDENT:00731/38/000 Scope Trigger Task Context
            ParScopeTriggerTaskkontext = Connector.InitialiseParam(731, 38, false);
            // IDENT:00731/39/000 Scope Trigger Adressierungsart
            ParScopeTriggerAdressierungsart = Connector.InitialiseParam(731, 39, false);
            // IDENT:00731/40/000 Scope Trigger: Adresse des Segmentes
            ParScopeTriggerSegmentadr = Connector.InitialiseParam(731, 40, false);
            // IDENT:00731/41/000 Scope Trigger: Offset
            ParScopeTriggerAdrOffset = Connector.InitialiseParam(731, 41, false);
            // IDENT:00731/42/000 Scope Trigger: Type
            ParScopeTriggerType = Connector.InitialiseParam(731, 42, false);
            // IDENT:00739/8:001 Sample Count (Interne Einheiten * TbTh)
            ParScopeRecordedSampleCount = Connector.InitialiseParam(739, 8, false);
            // IDENT:00739/9:001 Sample Offset
            ParScopeOffset = Connector.InitialiseParam(739, 9, false);
            // IDENT:00739/11:001 Trigger Offset
            ParScopeTriggerOffset = Connector.InitialiseParam(739, 11, false);
            // IDENT:00739/13:001 Scope State
            ParScopeState = Connector.InitialiseParam(739, 13, false);

            //Channel Attribute
            //Source -> Subadr: 0
            // IDENT:00731/7:000 Scope Channel 1: Source
            ParScopeSourceCH1 = Connector.InitialiseParam(731, 7, false);
            // IDENT:00732/7:000 Scope Channel 2: Source
            ParScopeSourceCH2 = Connector.InitialiseParam(732, 7, false);
            // IDENT:00733/7:000 Scope Channel 3: Source
            ParScopeSourceCH3 = Connector.InitialiseParam(733, 7, false);
            //AD_Type: (0) -> Subadr: 0
            // IDENT:00731/9:000 Scope Channel 1: Addressing Type: (0)
            ParScopeAdTypeCH1 = Connector.InitialiseParam(731, 9, false);
            // IDENT:00732/9:000 Scope Channel 2: Addressing Type: (0)
            ParScopeAdTypeCH2 = Connector.InitialiseParam(732, 9, false);
            // IDENT:00733/9:000 Scope Channel 3: Addressing Type: (0)
            ParScopeAdTypeCH3 = Connector.InitialiseParam(733, 9, false);
            //Segment -> Subadr: 0, default: 0
            // IDENT:00731/10:000 Scope Channel 1: Segment
            ParScopeSegmentCH1 = Connector.InitialiseParam(731, 10, false);
            // IDENT:00732/10:000 Scope Channel 2: Segment
            ParScopeSegmentCH2 = Connector.InitialiseParam(732, 10, false);
            // IDENT:00733/10:000 Scope Channel 3: Segment
            ParScopeSegmentCH3 = Connector.InitialiseParam(733, 10, false);
            //Offset -> Subadr: 0, default: 16
            // IDENT:00731/11:000 Scope Channel 1: Offset
            ParScopeOffsetCH1 = Connector.InitialiseParam(731, 11, false);
            // IDENT:00732/11:000 Scope Channel 2: Offset
            ParScopeOffsetCH2 = Connector.InitialiseParam(732, 11, false);
            // IDENT:00733/11:000 Scope Channel 3: Offset
            ParScopeOffsetCH3 = Connector.InitialiseParam(733, 11, false);
            //->Subadr: 0, default: 268435456
            // IDENT:00731/12:000 Scope Channel 1: Type (00268435456-00788529152)
            ParScopeTypeCH1 = Connector.InitialiseParam(731, 12, false);
            // IDENT:00732/12:000 Scope Channel 2: Type (00268435456-00788529152)
            ParScopeTypeCH2 = Connector.InitialiseParam(732, 12, false);
            // IDENT:00733/12:000 Scope Channel 3: Type (00268435456-00788529152)
            ParScopeTypeCH3 = Connector.InitialiseParam(733, 12, false);
            
            Tracer.LeaveMethod();
        }

        /// <summary>
        /// Sends a command to the unit
        /// </summary>
        /// <param name="command">Command</param>
        private void SetCommand(int command)
        {
            Tracer.EnterMethod(command);

            // Writes the command, then polls the check parameter until it holds the command
            // shifted into the upper 16 bits. Example: 0x29 must read back as 0x00290000. The loop
            // has no timeout and blocks the caller until the device echoes the command.
            IParameterResult param = SetParam(ParCommand, command);
            //Command setzen und auf Erfolg warten. -> Muss noch von der Applikation dekodiert werden.)
            param = GetParam(ParCommandCheck);

            //Command auslesen
            uint execCommand = Convert.ToUInt32(param.ParameterValue.Value);
            // The comparison is with the whole 32-bit value, so any set bit in the lower 16 bits
            // of the echo keeps the loop waiting.
            uint setCommand = (uint)(command << 16);

            while (execCommand != setCommand)
            {
                param = GetParam(ParCommandCheck);
                execCommand = Convert.ToUInt32(param.ParameterValue.Value);
                Thread.Sleep(100);
            }
        }

        private bool PRBS_Prepare()
        {
            Tracer.EnterMethod();

            // Parameter so beeinflussen, dass die Erregung den Motorstrom beeinflusst
            Tracer.Debug("Setting time constant and motor/load inertia to zero...");
            IParameterResult param;

            // TimeConst = 0
            param = SetParam(ParFilterTimeConstant, 0f);
            // Mom_AccFF = 0 (lässt sich nicht direkt übertragen).
            param = SetParam(ParInertiaMotor, 0f);
            // Mom_Damping = 0 (lässt sich nicht direkt übertragen)
            param = SetParam(ParInertiaLoad, 0f);
            //Lastträgheit = 0 (lässt sich nicht direkt übertragen)

            Tracer.LeaveMethod(true);

            return true;
        }

        /// <summary>
        /// extrahiert die Kanäle aus dem Array
        /// </summary>
        /// <param name="scopeData">Rohdaten des Scope</param>
        /// <param name="numberOfChannels">Anzahl der Scopekanäle</param>
        /// <param name="numberOfValues">Anzahl der Scopewerte pro Kanal</param>
        /// <param name="channelWidth">Breite der Kanäle in Bytes</param>
        /// <returns>Array der Scopedaten od. null bei Fehler</returns>
        private double[][] ExtractChannelData(byte[] scopeData, int numberOfChannels, int numberOfValues, int[] channelWidth)
        {
            // Buffer layout: first the value blocks of all channels, each starting on a 4-byte
            // boundary, then one validity byte per sample for each channel in turn. The recording
            // is a ring buffer that starts at the scope's sample offset.
            IParameterResult param;
            int[] channelOffset = new int[numberOfChannels]; //Startadressen der einzelnen Blöcke
            int[] channelTime = new int[numberOfChannels];
            double[][] channelData = new double[numberOfChannels][];
            int ScopeDataOffset; // Input Offset vom Scope Parameter

            //Offset_trigger
            param = GetParam(ParScopeOffset);
            ScopeDataOffset = Convert.ToInt32(param.ParameterValue.Value);

            // normalerweise sind die Bins vom Scope per 2^n aligned ... die Trennung per Basic Output Aktion trennt das aber ev. irgendwie auf, Außerdem aligned der Transfer von der 9300 auf die 9x00 auf 4 Bytes, wird kaskadiert.
            for (int i = 1; i < numberOfChannels; i++)
            {
                int remainedBytes = (numberOfValues * channelWidth[i - 1]) % 4;
                if (remainedBytes == 0)
                {
                    // align is fine
                    channelOffset[i] = channelOffset[i - 1] + (numberOfValues * channelWidth[i - 1]);
                }
                else
                {
                    // Notausstieg: Alignment ist nicht korrekt! Wert auf 4 Byte auffüllen!
                    // Achtung: Hier muss wieder auf 4 gecastet werden! bereinigen:
                    // 1. Blak entfernen "+ remainedBytes"
                    // 2. channelOffset[i-1] + (numberOfValues * channelWidth[i - 1]) % 4;
                    // 3. aufrunden auf nächstes val% 4 == 0
                    channelOffset[i] = (((channelOffset[i - 1] + (numberOfValues * channelWidth[i - 1])) >> 2) * 4) + 4;
                }
            }

            // Position der Zeitwerte im Speicher ermitteln
            // eee eee eee eee eee eee qqt ttt ttt ttt ttt ttt

            // Offset der Zeitwerte: Start der Datenwerte_alle + Blockläenge_alle
            channelTime[0] = channelOffset[numberOfChannels - 1] + numberOfValues * channelWidth[numberOfChannels - 1];
            for (int i = 1; i < numberOfChannels; i++)
            {
                channelTime[i] = channelTime[i - 1] + numberOfValues;
            }

            // Daten des Scope extrahieren
            for (int channel = 0; channel < numberOfChannels; channel++)
            {
                double[] valueArray = new double[numberOfValues];
                int timeIndex = channelOffset[channel];
                int start = channelTime[channel];
                for (int i = 0; i < numberOfValues; i++)
                {
                    // Only a validity byte of exactly 1 takes the raw value. Any other byte leaves
                    // that sample at 0.0, so gaps show up as zeros, not as missing entries.
                    if (scopeData[start + i] == 1)  // Wert von Scope gültig?
                    {
                        // Widths other than 1, 2 or 4 fall through this switch, and the whole
                        // channel stays at 0.0.
                        switch (channelWidth[channel])
                        {
                            case 1:
                                valueArray[i] = scopeData[timeIndex + i];
                                break;
                            case 2:
                                valueArray[i] = BitConverter.ToInt16(scopeData, timeIndex + i * 2);
                                break;
                            case 4:
                                valueArray[i] = BitConverter.ToInt32(scopeData, timeIndex + i * 4);
                                break;
                        }
                    }
                }
                double[] outputArray = new double[numberOfValues];
                // Rotates the ring buffer so that the sample at the scope offset comes first.
                // Example: with 10 values and offset 7, the output order is 7, 8, 9, 0, 1, …, 6.
                // An offset at or past the value count starts at 0, which means no rotation.
                int inputBufferStart = ScopeDataOffset;

                for (int i = 0; i < numberOfValues; i++)
                {
                    if (inputBufferStart >= numberOfValues) { inputBufferStart = 0; }
                    
                    outputArray[i] = valueArray[inputBufferStart];

                    inputBufferStart++;
                }
                channelData[channel] = outputArray;
            }
            return channelData;
        }

        /// <summary>
        /// Keeps the lower 24 bits of the rate. Example: 0x01234567 gives 0x234567.
        /// </summary>
        private uint GetScopeSampleRateStructLow(int inRate)
        {
            Tracer.EnterMethod(inRate);

            uint ret = (uint)inRate;
            ret <<= 8;
            ret >>= 8;
            
            Tracer.LeaveMethod(ret);

            return ret;
            
        }

        /// <summary>
        /// Keeps bits 24 and up of the rate, so 0x01234567 gives 0x01. A negative rate throws in
        /// Convert.ToUInt64.
        /// </summary>
        private uint GetScopeSampleRateStructHigh(int inRate)
        {
            Tracer.EnterMethod(inRate);

            ulong temp = Convert.ToUInt64(inRate);

            temp <<= 16;
            temp >>= 40;

            Tracer.LeaveMethod(temp);

            return Convert.ToUInt32(temp);
        }


        /// <summary>
        /// Erstellt den zugehörigen Kanal aus einem spezifizierten Datentyp.
        /// </summary>
        /// <param name="channelTarget">Typ des anzuh-efenden Datensatzes</param>
        /// <returns>ScopeChanell-Struct, welches an Kanalindex in das Feld ScopeChannels zu kopieren ist.</returns>
        private ScopeChannel CreateScopeChannelByType(ChannelTypes channelTarget)
        {
            Tracer.EnterMethod(channelTarget);

            ScopeChannel ret;

            switch (channelTarget)
            {
                // if none is supplied, assume zeros.
                case ChannelTypes.Inactive:
                    ret = new ScopeChannel { Source = 0, Type = 0, Segment = 0, Offset = 0 };
                    break;

                case ChannelTypes.MotorSpeedActual:
                    ret = ChannelActualMotorSpeed;
                    break;
                
                case ChannelTypes.MotorTorqueSetpoint:
                    ret = ChannelTorqueSetpoint;
                    break;
                
                case ChannelTypes.MotorTorqueActual:
                    ret = ChannelActualMotorTorque;
                    break;
                
                case ChannelTypes.MotorSpeedSetPoint:
                    ret = ChannelSpeedSetPoint;
                    break;
                
                case ChannelTypes.PositionerBusy:
                    ret = ChannelPositionerBusy;
                    break;
                
                case ChannelTypes.MotorCurrentActual:
                    ret = ChannelActualMotorCurrent;
                    break;
                
                case ChannelTypes.DirectVoltage:
                    ret = ChannelDirectVoltage;
                    break;
                
                case ChannelTypes.OutputDirectCurrentCtrl:
                    ret = ChannelOutputDirectCurrentCtrl;
                    break;
                
                case ChannelTypes.DirectCurrentSet:
                    ret = ChannelDirectCurrentSet;
                    break;
                
                case ChannelTypes.ActualDirectCurrent:
                    ret = ChannelActualDirectCurrent;
                    break;
                
                default:
                    ret = new ScopeChannel { Source = 0, Type = 0, Segment = 0, Offset = 0 };
                    break;
            }

            Tracer.LeaveMethod(ret);

            return ret;
        }

        /// <summary>
        /// Setzt die Scope-Parameter anhand der ScopeChannel-Structs, welche für die 9400-Adressierung notwendig sind.
        /// Beißt sich erheblich mit SetScopeParams und der Konvention, die restlichen Identifizierungen der 9300 und 874 über die Vektoren zu gestalten.
        /// </summary>
        /// <returns>true</returns>
        /// <remarks>Wenn jemand einfacher Implementierung der 9400-Adressierung findet, bitte hier ersetzen!</remarks>
        private bool SetScopeParam(ScopeSettings settings, ScopeChannel ch1, ScopeChannel ch2, ScopeChannel ch3)
        {
            Tracer.EnterMethod(settings, ch1, ch2, ch3);
            Tracer.Debug("Setting scope parameters...");

            // Samplerate in ms
            uint lowSampleRate = this.GetScopeSampleRateStructLow(Convert.ToInt32(settings.SampleRate * 1000.0));
            uint highSampleRate = this.GetScopeSampleRateStructHigh(Convert.ToInt32(settings.SampleRate * 1000.0));

            // Parameter der SampleFrequenzstruct Anpassen
            IParameterResult result1 = SetParam(ParScopeSampleRate, lowSampleRate);
            IParameterResult result2 = SetParam(ParScopeSampleRate2, highSampleRate);

            // Anzahl der Aufzeichnungspunkte
            IParameterResult paramReturn;
            paramReturn = SetParam(ParScopeSampleCount, settings.SampleCount);

            // Messkanäle
            IParameterResult ch1_res = SetParam(ParScopeSourceCH1, ch1.Source); // Source <- 1: Applikation
            IParameterResult ch2_res = SetParam(ParScopeSourceCH2, ch2.Source);
            IParameterResult ch3_res = SetParam(ParScopeSourceCH3, ch3.Source);

            IParameterResult ch1t_res = SetParam(ParScopeTypeCH1, ch1.Type);  // Type: 260
            IParameterResult ch2t_res = SetParam(ParScopeTypeCH2, ch2.Type);
            IParameterResult ch3t_res = SetParam(ParScopeTypeCH3, ch3.Type);

            IParameterResult ch1s_res = SetParam(ParScopeSegmentCH1, ch1.Segment); // Segment: 0
            IParameterResult ch2s_res = SetParam(ParScopeSegmentCH2, ch2.Segment);
            IParameterResult ch3s_res = SetParam(ParScopeSegmentCH3, ch3.Segment);

            IParameterResult ch1o_res = SetParam(ParScopeOffsetCH1, ch1.Offset); // Offset: 6
            IParameterResult ch2o_res = SetParam(ParScopeOffsetCH2, ch2.Offset);
            IParameterResult ch3o_res = SetParam(ParScopeOffsetCH3, ch3.Offset);

            IParameterResult ch1a_res = SetParam(ParScopeAdTypeCH1, 0);
            IParameterResult ch2a_res = SetParam(ParScopeAdTypeCH2, 0); // AD-Type 0
            IParameterResult ch3a_res = SetParam(ParScopeAdTypeCH3, 0); // AD-Type 0

            // Parameter für Scopetrigger:
            switch (settings.TriggerChannel)
            {
                case 1:
                    SetParam(ParScopeTriggerSource, ch1.Source);
                    SetParam(ParScopeTriggerTaskkontext, 0);
                    SetParam(ParScopeTriggerAdressierungsart, 0);
                    SetParam(ParScopeTriggerSegmentadr, ch1.Segment);
                    SetParam(ParScopeTriggerAdrOffset, ch1.Offset);
                    SetParam(ParScopeTriggerType, ch1.Type);
                    break;
                case 2:
                    SetParam(ParScopeTriggerSource, ch2.Source);
                    SetParam(ParScopeTriggerTaskkontext, 0);
                    SetParam(ParScopeTriggerAdressierungsart, 0);
                    SetParam(ParScopeTriggerSegmentadr, ch2.Segment);
                    SetParam(ParScopeTriggerAdrOffset, ch2.Offset);
                    SetParam(ParScopeTriggerType, ch2.Type);
                    break;
                case 3:
                    SetParam(ParScopeTriggerSource, ch3.Source);
                    SetParam(ParScopeTriggerTaskkontext, 0);
                    SetParam(ParScopeTriggerAdressierungsart, 0);
                    SetParam(ParScopeTriggerSegmentadr, ch3.Segment);
                    SetParam(ParScopeTriggerAdrOffset, ch3.Offset);
                    SetParam(ParScopeTriggerType, ch3.Type);
                    break;
                default:
                    break;
            }

            IParameterResult tm_res = SetParam(ParScopeTriggerMode, settings.TriggerMode);

            // Der Trigger muss statisch nicht nach vorn kommen!
            if (settings.TriggerDelay < 400 && settings.TriggerDelay > -100)
            {
                SetParam(ParScopeTriggerDelay, settings.TriggerDelay);                
            }
            else
            {
                MessageBox.Show(Resources.ScopeDelayWarnung);
            }

            long temp = (long)  settings.TriggerLevel;

            int[] trigLev = new int[3];
            // The trigger level is split into bits 0–15, 16–39 and 40–63. The trigger mode goes
            // into bits 16–23 of the first word. Example: level 0x12345 with mode 2 gives 0x22345,
            // 0x1 and 0.
            trigLev[0] = Convert.ToInt32(temp & 0xffff);         // Teile den Long auf in int vorzeichenbehaftet, maximale Größe habe ich nicht probiert.
            trigLev[1] = Convert.ToInt32(temp >> 16 & 0xffffff);
            trigLev[2] = Convert.ToInt32(temp >> 40 & 0xffffff);
            // Dito für den Enum-Wert.
            trigLev[0] += (settings.TriggerMode << 16) & 0xff0000;

            IParameterResult tl_res_0 = SetParam(ParScopeTriggerLevel0, trigLev[0]);
            IParameterResult tl_res_1 = SetParam(ParScopeTriggerLevel1, trigLev[1]);
            IParameterResult tl_res_2 = SetParam(ParScopeTriggerLevel2, trigLev[2]);


            // Weitere Kanäle werden auf null gesetzt (4-8 und 16-64 sind belegt).           
            // 16—64: Scope faults
            // 4-8 ist belegt.
            for (int i = 734; i < 739; i++)
            {
                SetParam(i, 7, false, 0);
                SetParam(i, 9, false, 0);
                SetParam(i, 10, false, 0);
                SetParam(i, 11, false, 0);                
                SetParam(i, 12, false, 0);
            }

            Tracer.LeaveMethod(true);
            return true;
        }



        private void ConvertVoltageChannel(double[] channelData)
        {

            //MAX_ADC_VALUE -> Skalierung auf max. 2147483647 (Faktor 6.202608346939087E-07)
            double temp = 6.202608346939087E-07;

            for (int i = 0; i < channelData.Length; i++)
            {
                // Scales raw voltage counts by a fixed factor with no device read. Example:
                // 1,000,000 counts give about 0.62.
                channelData[i] = temp * channelData[i];
            }

        }

        /// <summary>
        /// Data Conversion of recorded torque scope channels to physical units 
        /// </summary>
        /// <param name="channelData">Array of recorded consecutive channel data</param>
        private void ConvertTorqueChannel(double[] channelData)
        {
            IParameterResult param = GetParam(ParMaxTorque);
            float torque = Convert.ToSingle(param.ParameterValue.Value);

            for (int i = 0; i < channelData.Length; i++)
            {
                // First, we normalize the raw val to (-1)..(1)
                double normalized_val = (double) channelData[i] / Int32.MaxValue;
                
                // Second, we scale and offset the normalized number to match the actual physical value: Including load factor.
                channelData[i] = torque * 2.0f * normalized_val;
       
            }
        }

        /// <summary>
        /// Data Conversion of recorded speed scope channels to physical units.
        /// Manuelle 9400-Scopekonvertierung, da ich bei dem Hex-Wert nicht wusste, wie ich ihn sinnvoll in eine Zahl konvertieren sollte :|
        /// </summary>
        /// <param name="channelData">Array of recorded consecutive channel data</param>
        private void ConvertSpeedChannel(double[] channelData)
        {
            for (int i = 0; i < channelData.Length; i++)
            {
                double con_val = (double)channelData[i] / Int32.MaxValue;              
                // Full scale Int32.MaxValue corresponds to 480000. Example: a quarter of full
                // scale gives 120000.
                channelData[i] = 480000.0 * con_val;
            }
        }
        /// <summary>
        /// Umrechnung des recorded 9400-current ins Richtwertsystem auf Einheit der maximalen Stromausgabe schließen
        /// </summary>
        /// <param name="channelData">Array of recorded consecutive channel data</param>
        private void ConvertCurrentChannel(double[] channelData)
        {
            //Wert bestimmen welches dem Skalierungsfaktor auf dem 9400 entspricht --> 32768
            IParameterResult param = GetParam(ParMaxDeviceCurrent);
            float max_device_val = Convert.ToSingle(param.ParameterValue.Value);
            //Umrechnung bez. des Skalierungsfaktors vorraussetzung --> Null = steht still --> dann kommen leicht negative Zahlen dazu
            double faktor = max_device_val * 1.4142135623730951;
            //Umrechnung von Ascii-Hexwert in LSB
            for (int i = 0; i < channelData.Length; i++)
            {
                // Scaled to 2^30 counts = peak device current (Imax * √2). Example: Imax 10 and
                // raw 2^29 give about 7.07.
                double con_val = (double)channelData[i] / 1073741824.0;  
                channelData[i] = faktor * con_val;
            }
        }

        /// <summary>
        /// Data Conversion of recorded speed scope channels to physical units 
        /// </summary>
        /// <param name="channelData">Array of recorded consecutive channel data. nach 180 deg hat der 9400 die position 32767 --> ist mit Winkelgeber zusammen hängend</param>
        private void ConvertPositionChannel(double[] channelData)
        {
            for (int i = 0; i < channelData.Length; i++)
            {
                // 32768 counts correspond to 180°, so 16384 gives 90°.
                double convertedData = (double)channelData[i] * 180.0/32768.0;
                channelData[i] = convertedData;
            }
        }
       
        /// <summary>
        /// Data Conversion of recorded speed scope channels to physical units 
        /// </summary>
        /// <param name="channelData">Array of recorded consecutive channel data</param>
        private void ConvertMotorCurrentChannel(double[] channelData)
        {
            //Wert bestimmen welches dem Skalierungsfaktor auf dem 9400 entspricht --> 32768
            IParameterResult param = GetParam(ParMaxDeviceCurrent);
            float max_device_val = Convert.ToSingle(param.ParameterValue.Value);
            //Umrechnung bez. des Skalierungsfaktors vorraussetzung --> Null = steht still --> dann kommen leicht negative Zahlen dazu
            double faktor = max_device_val * 2.0 * 1.4142135623730951;
            //Umrechnung von Ascii-Hexwert in LSB
            for (int i = 0; i < channelData.Length; i++)
            {
                double con_val = (double)channelData[i] / Int32.MaxValue;
                channelData[i] = faktor * con_val ;
            }
        }

        /// <summary>
        /// Schneidet einen Messkanal auf den Bereich zu, in dem der Flag-Kanal gesetzt ist, inklusive einer Vorgeschichte.
        /// </summary>
        /// <param name="valueChannel">Messdaten</param>
        /// <param name="flagChannel">Flag-Kanal (1 = Positionierer aktiv)</param>
        /// <param name="vorgeschichte">Anzahl der Samples vor dem ersten gesetzten Flag</param>
        /// <returns>Getrimmte Messdaten</returns>
        private double[] TrimChannelByFlag(double[] valueChannel, double[] flagChannel, int vorgeschichte)
        {
            // Cuts a channel down to the samples where the flag channel is exactly 1.0, plus a
            // number of earlier samples. All set flags after index 4 are counted, even if they are
            // not contiguous. The first five samples are never checked.
            int flagCount = 0;
            bool firstFlag = true;
            int startIndex = 0;
            int underflow = 0;

            // Die ersten Samples werden ignoriert
            for (int i = 5; i < valueChannel.Length; i++)
            {
                if (flagChannel[i] == 1.0)
                {
                    flagCount++;
                    if (firstFlag)
                    {
                        startIndex = i;
                        firstFlag = false;
                    }
                }
            }

            // If there are not enough earlier samples, the negative start becomes the underflow
            // and shortens the result. Example: first flag at 50, 300 flags, history 100. The
            // start would be -50, so it becomes 0 and the length is 300 + 100 - 50 = 350. With no
            // flag at all, the result is an empty array.
            startIndex -= vorgeschichte;
            if (startIndex < 0)
            {
                underflow = startIndex;
                startIndex = 0;
            }

            int length = flagCount + vorgeschichte + underflow;
            // Clamps the length so the copy never reads past the end of the value channel.
            if (startIndex + length > valueChannel.Length)
                length = valueChannel.Length - startIndex;

            double[] ret = new double[length];
            for (int i = 0; i < length; i++)
            {
                ret[i] = valueChannel[startIndex + i];
            }

            return ret;
        }
        #endregion

    }
}
