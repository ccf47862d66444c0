using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using LoadIdentificationAddIn.Communication;
using LoadIdentificationAddIn.ContainerClasses;
using LoadIdentificationAddIn.Interfaces;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Timers;
using System.Windows.Forms;
using LoadIdentificationAddIn.Exceptions;

namespace LoadIdentificationAddIn.Devices
{
   public class IdentificationDevice8400 : IIdentificationDevice
   {
      /// <summary>
      /// Zugang zum Kommunikationskanal
      /// </summary>
      public Communicator Connector { get; private set; }
      #region Parameterdefinitionen des Add-Ins

      /// <summary>
      /// Schnittstelle zur Aktivierung der PRBS-Funktion
      /// </summary>
      private IParameter ParPrbsStart;
      /// <summary>
      /// Schnittstelle zur PRBS-Netzfunktion
      /// </summary>
      private IParameter ParPrbsCommand;
      /// <summary>
      /// Dauer der PRBS-Dauer
      /// </summary>
      private IParameter ParPrbsDuration;
      /// <summary>
      /// Amplitude der PRBS
      /// </summary>
      private IParameter ParPrbsAmplitude;

      #endregion

      #region Parameterdefinitionen des Antriebsreglers (aus der Communication-DLL)
      /// <summary>
      /// Proportionalanteil der Drehzahlregelung
      /// </summary>
      private IParameter ParCtrlGain;
      /// <summary>
      /// Nachstellzeit der Drehzahlregelung
      /// </summary>
      private IParameter ParCtrlResetTime;
      /// <summary>
      /// Vorhaltzeit der Drehzahlregelung
      /// </summary>
      private IParameter ParCtrlRateTime;
      /// <summary>
      /// Filterzeit des Filters für den Geber 1
      /// </summary>
      private IParameter ParEncoderFilterTime;
      /// <summary>
      /// Inertiamoment des Motors
      /// </summary>
      private IParameter ParCtrlInertiaMotor;
      /// <summary>
      /// Inertiamoment der Last
      /// </summary>
      private IParameter ParCtrlInertiaLoad;
      /// <summary>
      /// Motortemperatur
      /// </summary>
      private IParameter ParMotortemperatur;
      /// <summary>
      /// Nennstrom des Reglers
      /// </summary>
      private IParameter ParNennstrom;
      /// <summary>
      /// Maximalstrom des Reglers
      /// </summary>
      private IParameter ParMaxCurrent;
      /// <summary>
      /// Angabe des Fehlerstatus
      /// </summary>
      private IParameter ParErrorCode;
      /// <summary>
      /// Parameter zur Aktivierung der Vorsteuerung des Stromreglers
      /// </summary>
      private IParameter ParVorsteuerungStromregler;
      /// <summary>
      /// Parameter zur Aktivierung der Sättigungskennlinie
      /// </summary>
      private IParameter ParLssSaturation;
      /// <summary>
      /// Parameter der Lageregelung
      /// </summary>
      private IParameter ParPosVp;
      /// <summary>
      /// Parameter für den Anteil im Stromregler
      /// </summary>
      private IParameter ParIVp;
      /// <summary>
      /// Parameter für die Nachstellzeit im Stromregler
      /// </summary>
      private IParameter ParITn;
      /// <summary>
      /// Parameter zur Aktivierung der Fangschaltung
      /// </summary>
      private IParameter ParFangschaltung;
      /// <summary>
      /// Motorregelung = Vektor-, Vf-, SL-Regelung
      /// </summary>
      private IParameter ParMotorCtrl;
      /// <summary>
      /// Motor-Ständerwiderstand
      /// </summary>
      private IParameter ParMotorStaenderwiderstand;
      /// <summary>
      /// Motor-Leckinduktivität
      /// </summary>
      private IParameter ParMotorStreuinduktivitaet;
      /// <summary>
      /// Motor-Hauptinduktivität
      /// </summary>
      private IParameter ParMotorHauptinduktivitaet;
      /// <summary>
      /// Parameter der Schaltfrequenz
      /// </summary>
      private IParameter ParSchaltfrequenz;
      /// <summary>
      /// Parameter des Maximalstrom der Sättigungskennlinie
      /// </summary>
      private IParameter ParImaxLssSaettigungskennlinie;
      /// <summary>
      /// Parameter der Zwischenkreisspannung
      /// </summary>
      private IParameter ParZwischenkreisspannung;
      /// <summary>
      /// Parameter des Rotorwiderstandes
      /// </summary>
      private IParameter ParMotorRotorwiderstand;
      /// <summary>
      /// Parameter des Maximalstromes des Gerätes
      /// </summary>
      private IParameter ParMaxDeviceCurrent;
      /// <summary>
      /// Parameter für cosPhi des Motors
      /// </summary>
      private IParameter ParMotorCosPhi;
      /// <summary>
      /// Parameter der Nennspannung des Motors
      /// </summary>
      private IParameter ParMotorNennspannung;
      /// <summary>
      /// Parameter der Nennfrequenz des Motors
      /// </summary>
      private IParameter ParMotorNennfrequenz;
      /// <summary>
      /// Statuswort
      /// </summary>
      private IParameter ParStatusWord;
      /// <summary>
      /// Regelungssperre (Freigabe)
      /// </summary>
      private IParameter ParInhibit;
      /// <summary>
      /// Nenndrehzahl Motor
      /// </summary>
      private IParameter ParRatedSpeedMotor;
      /// <summary>
      /// Drehzahlskalierung von P 01 in U/min
      /// </summary>
      private IParameter ParRatedSpeed;
      /// <summary>
      /// Drehzahlistwert inkl. Schlupfkompensation filtert mit P 248
      /// </summary>
      private IParameter ParActualSpeedMotor;
      /// <summary>
      /// Maximalstrom der Achse
      /// </summary>
      private IParameter ParMaxMotorCurrent;
      /// <summary>
      /// Maximalmoment auf der Motorwelle
      /// </summary>
      private IParameter ParMaxTorque;
      /// <summary>
      /// Vorschub der Mechanik pro Motordrehung in mm/1/min
      /// </summary>
      private IParameter ParFeedRate;
      /// <summary>
      /// Übersetzungsverhältnis Getriebe – A1
      /// </summary>
      private IParameter ParTransmissionFactorA1;
      /// <summary>
      /// Übersetzungsverhältnis Getriebe – A2
      /// </summary>
      private IParameter ParTransmissionFactorA2;
      /// <summary>
      /// Rated Power
      /// </summary>
      private IParameter ParRatedPower;
      /// <summary>
      /// Rated current
      /// </summary>
      private IParameter ParRatedCurrent;
      /// <summary>
      /// Chopper frequency
      /// </summary>
      private IParameter ParChopperFreq;
      /// <summary>
      /// Strom an der Gleichstrombremse
      /// </summary>
      private IParameter ParStromDCBremse;
      /// <summary>
      /// Remote Timer
      /// </summary>
      private IParameter ParRemoteTimer;
      /// <summary>
      /// Remotemodus Steuerung
      /// </summary>
      private IParameter ParRemoteMode;
      /// <summary>
      /// Vorgabebit Steuerung
      /// </summary>
      private IParameter ParRemoteControl;
      /// <summary>
      /// Vorgabe Drehzahl
      /// </summary>
      private IParameter ParRemoteSpeed;
      /// <summary>
      /// Softwareversion des Antriebsreglers
      /// </summary>
      private IParameter ParSwVersion;
      /// <summary>
      /// Parameter für die Scopequelle im Kanal 1
      /// </summary>
      private IParameter ParScopeSourceCH1;
      /// <summary>
      /// Parameter für die Scopequelle im Kanal 2
      /// </summary>
      private IParameter ParScopeSourceCH2;
      /// <summary>
      /// Parameter für die Scopequelle im Kanal 3
      /// </summary>
      private IParameter ParScopeSourceCH3;
      /// <summary>
      /// Parameter für den Scopetype im Kanal 1
      /// </summary>
      private IParameter ParScopeTypeCH1;
      /// <summary>
      /// Parameter für den Scopetype im Kanal 2
      /// </summary>
      private IParameter ParScopeTypeCH2;
      /// <summary>
      /// Parameter für den Scopetype im Kanal 3
      /// </summary>
      private IParameter ParScopeTypeCH3;
      /// <summary>
      /// Parameter für den Scopeoffset im Kanal 1
      /// </summary>
      private IParameter ParScopeOffsetCH1;
      /// <summary>
      /// Parameter für den Scopeoffset im Kanal 2
      /// </summary>
      private IParameter ParScopeOffsetCH2;
      /// <summary>
      /// Parameter für den Scopeoffset im Kanal 3
      /// </summary>
      private IParameter ParScopeOffsetCH3;
      /// <summary>
      /// Parameter für die Anzahl an Abtastungen pro Datenblock
      /// </summary>
      private IParameter ParScopeSampleRate;
      /// <summary>
      /// Parameter für die Anzahl der Datenblöcke
      /// </summary>
      private IParameter ParScopeSampleCount;
      /// <summary>
      /// Parameter für das Triggerregister des Scopes
      /// </summary>
      private IParameter ParScopeState;
      /// <summary>
      /// Parameter für den Steuerungsstatus des Scopes
      /// </summary>
      private IParameter ParScopeControl;
      /// <summary>
      /// Parameter für die Triggerverzögerung des Scopes
      /// </summary>
      private IParameter ParScopeTriggerDelay;
      /// <summary>
      /// Parameter für den Triggerkanal des Scopes
      /// </summary>
      private IParameter ParScopeTriggerChannel;
      /// <summary>
      /// Parameter für das Triggerniveau des Scopes
      /// </summary>
      private IParameter ParScopeTriggerLevel;
      /// <summary>
      /// Parameter für die Triggerquelle des Scopes
      /// </summary>
      private IParameter ParScopeTriggerSource;
      /// <summary>
      /// Parameter für den Triggertyp des Scopes
      /// </summary>
      private IParameter ParScopeTriggerType;
      /// <summary>
      /// Parameter für den Triggeroffset des Scopes
      /// </summary>
      private IParameter ParScopeTriggerAdrOffset;
      /// <summary>
      /// Parameter für die Beschleunigung des Profilgenerators
      /// </summary>
      private IParameter ParProfileAcc;
      /// <summary>
      /// Parameter für die Abbremsung des Profilgenerators
      /// </summary>
      private IParameter ParProfileDecc;
      /// <summary>
      /// Parameter für die Geschwindigkeit des Profilgenerators
      /// </summary>
      private IParameter ParProfileSpeed;
      /// <summary>
      /// Parameter für die Zielposition des Profilgenerators
      /// </summary>
      private IParameter ParProfileTarget;
      /// <summary>
      /// Parameter für die Profilart des Profilgenerators
      /// </summary>
      private IParameter ParProfileMode;
      /// <summary>
      /// Parameter für die Glättung der Rampen des Profilgenerators
      /// </summary>
      private IParameter ParProfileSmoothTime;
      /// <summary>
      /// Parameter für die Fliegend-Umschaltung des Profilgenerators
      /// </summary>
      private IParameter ParProfileFollowOnTouch;
      /// <summary>
      /// Parameter für das Folgeprofil des Profilgenerators
      /// </summary>
      private IParameter ParProfileFollowingProfile;
      /// <summary>
      /// Parameter für die Endgeschwindigkeit des Profilgenerators
      /// </summary>
      private IParameter ParProfileFinalSpeed;
      /// <summary>
      /// Parameter der Bremse (0x0A14 (2580))
      /// </summary>
      private IParameter ParBrakeConfig;
      /// <summary>
      /// Parameter des Auslösezeitpunktes der Bremse
      /// </summary>
      private IParameter ParBrakeRelease;
      /// <summary>
      /// Parameter für den MCK-Status (0x04D9 (1241))
      /// </summary>
      private IParameter ParMckStatus;
      #endregion

      #region Sicherungsvariablen
      /// <summary>
      /// Pufferspeicher für Profilendgeschwindigkeit
      /// </summary>
      private double ParProfileFinalSpeed_Backup;
      /// <summary>
      /// Pufferspeicher für folgendes Profil
      /// </summary>
      private byte ParProfileFollowingProfile_Backup;
      /// <summary>
      /// Pufferspeicher für fliegende Umschaltung
      /// </summary>
      private byte ParProfileFollowOnTouch_Backup;

      #endregion
      public PosProfile ProfileBackup { get; private set; }
      /// <summary>
      /// Containerklasse zur Speicherung der gepufferten PRBS-Stufe
      /// </summary>
      private PrbsBackup8400 PrbsBackup;

      /// <summary>
      /// Containerklasse zur Speicherung der gepufferten Inertiamessung-Stufe
      /// </summary>
      private InertiaBackup8400 InertiaBackup;

      /// <summary>
      /// Datenhöhe per Scopeaufnahme
      /// </summary>
      public int SampleCountsInertia
      {
          get { return 800; }
      }
      public int SampleCountsCurrent
      {
          get { return 2000; }
      }
      public int SampleCountsStep
      {
          get { return 1300; }
      }
      public int MaxSampleCountsInertia
      {
          get { return 910; }
      }
      public int MaxSampleCountsCurrent
      {
          get { return 2730; }
      }
      public int MaxSampleCountsStep
      {
          get { return 1365; }
      }

      /// <summary>
      /// Datenlänge per Scopeaufnahme für PRBS- bzw. Stromanalyse
      /// </summary>
      private int PrbsDuration;
      /// <summary>
      /// Amplitude des Eingangssignals
      /// </summary>
      private float PrbsAmplitude;

      /// <summary>
      /// Container für die Scopekanaltypen
      /// </summary>
      private ScopeChannel ChannelActualMotorSpeed = new ScopeChannel { Source = (byte) 3, Type = (ushort) 258, Segment = (byte) 0, Offset = (uint) 32000};
      /// <summary>
      /// All channels read from source 3, segment 0. Type 258 is used for the measured values and
      /// type 1 for the positioner-busy flag. Offset picks the signal.
      /// </summary>
      private ScopeChannel ChannelTorqueSetpoint = new ScopeChannel { Source = (byte)3, Type = (ushort)258, Segment = (byte)0, Offset = (uint)32203};
      private ScopeChannel ChannelActualMotorTorque = new ScopeChannel { Source = (byte)3, Type = (ushort)258, Segment = (byte)0, Offset = (uint)32004 };
      private ScopeChannel ChannelSpeedSetPoint = new ScopeChannel { Source = (byte)3, Type = (ushort)258, Segment = (byte)0, Offset = (uint)32202 };
      private ScopeChannel ChannelPositionerBusy = new ScopeChannel { Source = (byte)3, Type = (ushort)1, Segment = (byte)0, Offset = (uint)32210 };
      private ScopeChannel ChannelActualMotorCurrent = new ScopeChannel { Source = (byte)3, Type = (ushort)258, Segment = (byte)0, Offset = (uint)32007 };

      /// <summary>
      /// Containerinstanzen zur Datenabholung
      /// </summary>
      private ScopeDataStorage ScopeDataStorage;

      /// <summary>
      /// Timer der Handbedienung
      /// </summary>
      private System.Timers.Timer RemoteTimer;

      private Lanrovel.Engineering.ITracing Tracer;

      public IdentificationDevice8400(Lanrovel.Model.Device.IDevice inDevice)
      {
         Tracer = Lanrovel.Engineering.SystemManager.GetTracing(this);
         Tracer.EnterMethod(inDevice);
         Connector = new Communicator { Device = inDevice };
         InitialiseParameters();
         InitialiseRemoteTimer();
         ScopeDataStorage = new ScopeDataStorage();
         // Five PRBS passes are allocated, matching the five runs that ProcessScopeData loops
         // over.
         ScopeDataStorage.PrbsData.Passes = new PrbsPassScopeData[5];
         for (var i = 0; i < 5; i++)
         {
            ScopeDataStorage.PrbsData.Passes[i] = new PrbsPassScopeData();
         }
         Tracer.LeaveMethod();
      }

      #region Kommunikationsmethoden
      /// <summary>
      /// legt einen Parameter an
      /// </summary>
      /// <param name="address">Adresse (Index)</param>
      /// <param name="subAddress">Subadresse</param>
      /// <param name="isIndex">Indexadresse (2 Byte)?</param>
      /// <returns>Referenz auf das Parameterobjekt</returns>
      public IParameter InitialiseParam(int address, int subAddress, bool isIndex)
      {
          return Connector.InitialiseParam(address, subAddress, isIndex);
      }

      /// <summary>
      /// Liest einen Parameter des Gerätes ohne vorherige Anlage
      /// </summary>
      /// <param name="address">Adresse (Index)</param>
      /// <param name="subAddress">Subadresse</param>
      /// <param name="isIndex">Indexadresse (2 Byte)?</param>
      /// <returns>Parameterwert</returns>
      public IParameterResult GetParam(int address, int subAddress, bool isIndex)
      {
         return Connector.GetParam(address, subAddress, isIndex);
      }

      /// <summary>
      /// Liest einen vorhandenen Parameter aus
      /// </summary>
      /// <param name="param">anzufragender Parameter</param>
      /// <returns>abgefragter Wert der Platzhalterklasse</returns>
      public IParameterResult GetParam(IParameter param)
      {
          return Connector.GetParam(param);
      }
      /// <summary>
      /// Beschreiben einer Parameters des Gerätes ohne vorherige Anlage
      /// </summary>
      /// <param name="address">Adresse (Index)</param>
      /// <param name="subAddress">Subadresse</param>
      /// <param name="isIndex">Indexadresse (2 Byte)?</param>
      /// <param name="data">zu schreibende Daten</param>
      /// <returns>interne Parameterklasse</returns>
      public IParameterResult SetParam(int address, int subAddress, bool isIndex, object data)
      {
         return Connector.SetParam(address, subAddress, isIndex, data);
      }

      /// <summary>
      /// Beschreibt einen vorhandenen Parameter
      /// </summary>
      /// <param name="param">zu schreibender Parameter</param>
      /// <param name="data">zu schreibende Daten</param>
      /// <returns>Statusworte</returns>
      public IParameterResult SetParam(IParameter param, object data)
      {
          return Connector.SetParam(param, data);
      }

      /// <summary>
      /// Holt eine Datei vom Umrichter
      /// </summary>
      /// <param name="filename">zylkische Quelldatei</param>
      /// <returns>angeforderte Datei, entpackt</returns>
      public byte[] GetFile(string filename)
      {
         return Connector.GetFile(filename);
      }

      /// <summary>
      /// Holt die Softwareversion und formatiert sie
      /// </summary>
      /// <returns>beschreibbare Softwareversion</returns>
      public string GetSwVersion()
      {
         Tracer.EnterMethod();
         string swVersion;
         var result = GetParam(ParSwVersion);
         swVersion = Convert.ToString(result.ParameterValue.Value) + " (8400)";
         Tracer.LeaveMethod(swVersion);
         return swVersion;
      }
      #endregion

      #region Handbedienung
      /// <summary>
      /// liest die Reglersperre
      /// </summary>
      /// <returns>gesetzt?</returns>
      public bool GetControllerInhibit()
      {
         Tracer.EnterMethod();
         var chkRaw = GetParam(ParStatusWord);
         // Bit 7 (value 128) of the status word is the controller inhibit. The status word is read
         // twice, and only the second read decides the result.
         var chkInh = (Convert.ToUInt32(GetParam(ParStatusWord).ParameterValue.Value) & 128) == 128;
         Tracer.LeaveMethod(chkInh);
         return chkInh;
      }
      /// <summary>
      /// setzt die Reglersperre
      /// </summary>
      /// <param name="state">setzen?</param>
      /// <returns>erfolgreich?</returns>
      public bool SetControllerInhibit(bool state)
      {
         // Before enabling, a drive with a brake gets its brake configuration cleared and the
         // release value set, then waits 100 ms so the brake opens before the controller takes
         // over.
         Tracer.EnterMethod(state);
         if (!state)
         {
            if (mitBremse)
            {
               SetParam(ParBrakeConfig, 0);
               SetParam(ParBrakeRelease, 20000);
               System.Threading.Thread.Sleep(100);
            }
            else
            {
               SetParam(ParBrakeConfig, 0);
            }
         }
 
         // The inhibit parameter is inverted against 'state'. Setting the inhibit (true) writes 0,
         // and enabling (false) writes 1.
         if (state)
            SetParam(ParInhibit, 0);
         else
            SetParam(ParInhibit, 1);

         // After inhibiting with a brake, the release value is reset to 0 with a 100 ms wait, so
         // the brake closes before later commands run.
         if (mitBremse & (state))
         {
            SetParam(ParBrakeRelease, 0); 
            System.Threading.Thread.Sleep(100);
         }
         

         // The return value is always true, even if a write failed, unless the communicator
         // throws.
         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// Abfrage des maximalen Antriebsmomentes
      /// </summary>
      /// <returns></returns>
      public float GetMaxTorque()
      {
         Tracer.EnterMethod();
         var result = GetParam(ParMaxTorque);
         float maxTorque = Convert.ToSingle(result.ParameterValue.Value);
         Tracer.LeaveMethod(maxTorque);
         return maxTorque;
      }
       /// <summary>
      /// Abfrage des Nennmomentes in Nm
      /// </summary>
      /// <returns></returns>
      public float GetRatedTorque()
      {
          Tracer.EnterMethod();
          var result = GetParam(ParRatedPower);
          float RatedPower = Convert.ToSingle(result.ParameterValue.Value);
          var result2 = GetParam(ParRatedSpeedMotor);
          float RatedSpeed = Convert.ToSingle(result2.ParameterValue.Value);
          // Rated torque comes from rated power in kW and rated speed in rpm: T =
          // P*1000*30/(pi*n). Example: 0.75 kW at 1400 rpm gives 22500 / 4398.2, about 5.12 Nm. A
          // speed of 0 gives infinity.
          float maxTorque = (RatedPower * 1000 * 30) / ((float)Math.PI * RatedSpeed);

          Tracer.LeaveMethod(maxTorque);
          return maxTorque;
      }
      public float GetRatedCurrent()
      {
          Tracer.EnterMethod();
          var result = GetParam(ParRatedCurrent);
          float RatedCurrent = Convert.ToSingle(result.ParameterValue.Value);
          Tracer.LeaveMethod(RatedCurrent);
          return RatedCurrent;
      }
       
      /// <summary>
      /// Abfrage der Nennmotordrehzahl
      /// </summary>
      /// <returns></returns>
      public int GetRatedSpeedRPM()
      {
         Tracer.EnterMethod();
         var result = GetParam(ParRatedSpeedMotor);
         int ratedSpeed = Convert.ToInt32(result.ParameterValue.Value);
         Tracer.LeaveMethod(ratedSpeed);
         return ratedSpeed;
      }

      /// <summary>
      /// Abfragen der aktuellen Motordrehzahl
      /// </summary>
      /// <returns>Motordrehzahl in U/min</returns>
      public int GetActualSpeedRPM()
      {
         Tracer.EnterMethod();
         var result = GetParam(ParActualSpeedMotor);
         int actualSpeed = Convert.ToInt32(result.ParameterValue.Value);
         Tracer.LeaveMethod(actualSpeed);
         return actualSpeed;
      }

      /// <summary>
      /// Setzt die Reglerparameter des Drehzahlreglers
      /// </summary>
      /// <param name="vp">Proportionalanteil</param>
      /// <param name="tn">Nachstellzeit</param>
      /// <returns>erfolgreich?</returns>
      public bool SetSpeedCtrlParam(double vp, double tn)
      {
         Tracer.EnterMethod(vp, tn);
         SetParam(ParCtrlGain, vp);
         SetParam(ParCtrlResetTime, tn);
         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// übergibt die Massträgheit des Antriebe
      /// </summary>
      /// <param name="j">Massträgheit in kg*cm²</param>
      /// <returns>erfolgreich?</returns>
      public bool SetJParam(double j)
      {
         Tracer.EnterMethod(j);
         IParameterResult result = GetParam(ParCtrlInertiaMotor);
         // The drive keeps motor and load inertia apart, so only the part of the total j above the
         // motor's inertia is written as load. If j is smaller than the motor inertia, the written
         // load inertia is negative.
         double inertiaLoad = j - Convert.ToDouble(result.ParameterValue.Value);
         SetParam(ParCtrlInertiaLoad, inertiaLoad);
         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// Wählt die anzusteuernde Antriebsachse aus
      /// </summary>
      /// <param name="achse">ausgewählte Antriebsachse</param>
      /// <remarks>Methodenstub, da nicht verwendet am 8400</remarks>
      public void SetAxis(int achse)
      {/* nicht verwendet*/}

      /// <summary>
      /// fragt die gewählte Antriebsachse ab
      /// </summary>
      /// <returns>gewählte Antriebsachse</returns>
      /// <remarks>Methodenstub, da nicht verwendet am 8400</remarks>
      public int GetAxis()
      { return 0; }

      /// <summary>
      /// Lesen der für die Anregung benutzten Amplitude
      /// </summary>
      /// <returns>Anregungsamplitude in % von M_nen</returns>
      public float GetExcitationAmplitude()
      {
         Tracer.EnterMethod();
         var result = GetParam(ParPrbsAmplitude);
         float amplitude = Convert.ToSingle(result.ParameterValue.Value);
         Tracer.LeaveMethod(amplitude);
         return amplitude;
      }
      /// <summary>
      /// fragt den Gleichstromoffset der PRBS ab
      /// </summary>
      /// <returns>Gleichstromoffset</returns>
      public float GetExcitationOffset()
      {
         Tracer.EnterMethod();
         float offset = 0.0f;
         Tracer.LeaveMethod(offset);
         return offset;
      }

      /// <summary>
      /// Textuelle Beschreibung der Schaltfrequenz
      /// </summary>
      /// <returns></returns>
      public string GetFchop()
      {
         Tracer.EnterMethod();
         IParameterResult result = GetParam(ParChopperFreq);
         string fchop = "x kHz";
         int frequenz = Convert.ToInt32(result.ParameterValue.Value);
         switch (frequenz)
         {
            case 1: fchop = "4 kHz / var."; break;
            case 2:
            // Code 2 and any unknown code are both shown as 8 kHz variable.
            default: fchop = "8 kHz / var."; break;
            case 3: fchop = "16 kHz / var."; break;
            case 5: fchop = "2 kHz / fix"; break;
            case 6: fchop = "4 kHz / fix"; break;
            case 7: fchop = "8 kHz / fix"; break;
            case 8: fchop = "16 kHz / fix"; break;
            case 11: fchop = "4 kHz / var. / 2S"; break;
            case 12: fchop = "8 kHz / var. / 2S"; break;
	        case 13: fchop = "16 kHz / var. / 2S"; break;
	        case 15: fchop = "2 kHz / fix / 2S"; break;
	        case 16: fchop = "4 kHz / fix / 2S"; break;
	        case 17: fchop = "8kHz / fix / 2S"; break;
	        case 18: fchop = "16 kHz / fix / 2S"; break;
	        case 21: fchop = "8 kHz / var / 4 kHz min"; break;
	        case 22: fchop = "16 kHz / var / 4 kHz min"; break;
	        case 23: fchop = "16 kHz / var / 8 kHz min"; break;
	        case 31: fchop = "8 kHz / var / 2S / 4 kHz min"; break;
	        case 32: fchop = "16 kHz / var / 2S / 4 kHz min"; break;
	       case 33: fchop = "16 kHz / var / 2S / 8 kHz min"; break;
         }
         Tracer.LeaveMethod(fchop);
         return fchop;
      }
      
      /// <summary>
      /// aktiviert den DC-Bremsschnellabschaltung
      /// </summary>
      /// <param name="on">Einschalten?</param>
      /// <remarks>Methodenstub, nicht am 8400</remarks>
      public void Activate_DC_ShortCut_Brake(bool on)
      { /* nicht verwendet */}

      /// <summary>
      /// initialisiert die Handbedienung, stoppt den Antrieb
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool ManJogStop()
      {
         Tracer.EnterMethod();
         var regler = SetControllerInhibit(true);
         var remote = RemoteControlSetActive(false);
         Tracer.LeaveMethod(remote);
         return remote;
      }

      /// <summary>
      /// startet eine Jogfahrt
      /// </summary>
      /// <param name="direction">Jogrichtung</param>
      /// <returns>erfolgreich?</returns>
      public bool ManJogStart(bool direction)
      {
         Tracer.EnterMethod(direction);
         IParameterResult result = GetParam(ParRemoteSpeed);
         float speed = Convert.ToSingle(result.ParameterValue.Value);
         // The stored jog speed is negated when its sign does not match the requested direction
         // (true = positive). A stored 0 is never negated.
         if ((speed > 0 && !direction) || (speed < 0 && direction))
            SetParam(ParRemoteSpeed, speed * -1);

         // Remote control is switched on, which also sets the inhibit, before the controller is
         // enabled. The drive therefore only moves once the remote mode and the control word are
         // in place.
         var remote = RemoteControlSetActive(true);
         var regler = SetControllerInhibit(false);
         var erg = remote && regler;

         Tracer.LeaveMethod(erg);
         return erg;
      }

      /// <summary>
      /// Änderung der eingestellten Jogdrehzahl
      /// </summary>
      /// <param name="newSpeed">Drehzahl in U/min</param>
      /// <returns></returns>
      public bool SetManJogSpeed(float newSpeed)
      {
         Tracer.EnterMethod(newSpeed);
         IParameterResult result = GetParam(ParRemoteSpeed);
         float speed = Convert.ToSingle(result.ParameterValue.Value);
         if (speed < 0)
         {
            newSpeed *= -1;
         }

         // The jog speed parameter is written in tenths of rpm. The current sign of the stored
         // speed is kept, so the jog direction does not change. Example: a stored value of -500
         // and newSpeed 80 gives -800.
         SetParam(ParRemoteSpeed, newSpeed * 10);
         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// sendet ein Referenzimpuls an die Achse
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool SetRefPos()
      {
         Tracer.EnterMethod();
         SetParam(ParRemoteControl, (uint)512);
         Tracer.LeaveMethod();
         return true;
      }

      ///<summary>
      ///Setzt die Filterzeit der Geberauswertung
      ///</summary>
      ///<param name="Filtertime">Filterzeit in µs</param>
      ///<returns>done?</returns>
      public bool SetSpeedFilterTime(int Filtertime)
      {
         Tracer.EnterMethod();
         SetParam(ParEncoderFilterTime, Filtertime / 1000.0);
         Tracer.LeaveMethod(true);
         return true;
      }
      #endregion Handbedienung

      #region Methoden für Abbilder
      /// <summary>
      /// Erstellt ein Abbild der Trägheitsmessungsparameter für eine spätere Wiederherstellung
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool InertiaCurrentBackupMake()
      {
        Tracer.EnterMethod();
        IParameterResult EncoderFilterTime = GetParam(ParEncoderFilterTime);
        IParameterResult BrakeConfig = GetParam(ParBrakeConfig);
        IParameterResult BrakeRelease = GetParam(ParBrakeRelease);

        float encFilterTime = Convert.ToSingle(EncoderFilterTime.ParameterValue.Value);
        int BrakeConfigVal = Convert.ToInt32(BrakeConfig.ParameterValue.Value);
        int BrakeReleasevalue = Convert.ToInt32(BrakeRelease.ParameterValue.Value);

        // These values are saved so that the encoder filter and brake settings changed for the
        // inertia run can be restored by InertiaCurrentBackupApply. Apply requires Make to have
        // run first, otherwise InertiaBackup is null.
        InertiaBackup = new InertiaBackup8400 { C0497 = encFilterTime, C2580 = BrakeConfigVal, C621 = BrakeReleasevalue }; 

        Tracer.LeaveMethod(true);
        return true;
      }
      /// <summary>
      /// Stellt die gespeicherten Inertiamessungsparameter wieder her.
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool InertiaCurrentBackupApply()
      {
         Tracer.EnterMethod();
         SetParam(ParEncoderFilterTime, InertiaBackup.C0497);
         SetParam(ParBrakeConfig, InertiaBackup.C2580);
         SetParam(ParBrakeRelease, InertiaBackup.C621);

         Tracer.LeaveMethod(true);
         return true;
      }
      /// <summary>
      /// Erstellt ein Abbild der PRBS-Parameter für eine spätere Wiederherstellung
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool PrbsBackupMake()
      {
      Tracer.EnterMethod();
      IParameterResult CtrlGain = GetParam(ParCtrlGain);
      IParameterResult CtrlResetTime = GetParam(ParCtrlResetTime);
      IParameterResult EncoderFilterTime = GetParam(ParEncoderFilterTime);
      IParameterResult CtrlInertiaMotor = GetParam(ParCtrlInertiaMotor);
      IParameterResult CtrlInertiaLoad = GetParam(ParCtrlInertiaLoad);
      IParameterResult BrakeConfig = GetParam(ParBrakeConfig);
      IParameterResult BrakeRelease = GetParam(ParBrakeRelease);
      
      float speedLoopGain = Convert.ToSingle(CtrlGain.ParameterValue.Value);
      float speedLoopResetTime = Convert.ToSingle(CtrlResetTime.ParameterValue.Value);
      UInt16 encFilterTime = Convert.ToUInt16(EncoderFilterTime.ParameterValue.Value);
      float inertiaMotor = Convert.ToSingle(CtrlInertiaMotor.ParameterValue.Value);
      float inertiaLoad = Convert.ToSingle(CtrlInertiaLoad.ParameterValue.Value);
      int BrakeConfigVal = Convert.ToInt32(BrakeConfig.ParameterValue.Value);
      int BrakeReleasevalue = Convert.ToInt32(BrakeRelease.ParameterValue.Value);

      PrbsBackup = new PrbsBackup8400
      {
          Gain = speedLoopGain,
          Time = speedLoopResetTime,
          Encoder_FilterTime = encFilterTime,
          Inertia_Load = inertiaLoad,
          Inertia_Motor = inertiaMotor,
          C2580 = BrakeConfigVal,
          C621 = BrakeReleasevalue
      };

      Tracer.LeaveMethod(true);
      return true;
      }
      /// <summary>
      /// Stellt die gespeicherten PRBS-Parameter wieder her.
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool PrbsBackupApply()
      {
      Tracer.EnterMethod();
      // Restoring writes back everything saved in PrbsBackupMake except the reset time, so that
      // value stays as it was set during the measurement.
      SetParam(ParCtrlGain, PrbsBackup.Gain);
      SetParam(ParEncoderFilterTime, PrbsBackup.Encoder_FilterTime);
      SetParam(ParCtrlInertiaMotor, PrbsBackup.Inertia_Motor);
      SetParam(ParCtrlInertiaLoad, PrbsBackup.Inertia_Load);
      SetParam(ParBrakeConfig, PrbsBackup.C2580);
      SetParam(ParBrakeRelease, PrbsBackup.C621);

      Tracer.LeaveMethod();
      return true;
      }
      #endregion

      #region Methoden zur PRBS-Analyse
      /// <summary>
      /// setzt die Parameter für die PRBS
      /// </summary>
      /// <param name="duration">Dauer der zu durchlaufenden Stufe in Schritten à 50ms</param>
      /// <param name="amplitude">Amplitude in % von Mn</param>
      /// <param name="kindOfAnalysis">Art der Analyse (only 8201)</param>
      /// <returns>erfolgreich?</returns>
      public bool SetPrbsParams(int duration, float amplitude, int kindOfAnalysis)
      {
         Tracer.EnterMethod(duration, amplitude);
         // The amplitude is written in hundredths of a percent and the duration in steps of 1000.
         // Example: 12.5 % becomes 1250. The raw values are kept for later PRBS starts.
         SetParam(ParPrbsAmplitude, (short)(amplitude * 100));
         SetParam(ParPrbsDuration, duration * 1000);
         PrbsAmplitude = amplitude;
         PrbsDuration = duration;
         // Preparing clears the speed gain, filter and inertia values. PrbsBackupMake must run
         // before this, otherwise the original settings are lost.
         PrbsPrepare();
         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// startet die Ausgabe der PRBS
      /// </summary>
      /// <param name="stepNo">Stufennummer: 1-5</param>
      /// <param name="kindOfAnalysis">Speedloop path or Torqueloop path or positioning loop path</param>
      /// <param name="mfeLowOrLong">Mfe freigabe (long only)</param>
      /// <returns>erfolgreich?</returns>
      public bool PrbsStart(int stepNo, int kindOfAnalysis, int mfeLowOrLong)
      {
         Tracer.EnterMethod();
         SetControllerInhibit(true);
         // Only the first step writes 3 to the PRBS start register, while the controller is
         // inhibited. Every step then enables the controller, writes its duration as stepNo*1000
         // and starts with 4.
         if (stepNo == 1)
         {
            SetParam(ParPrbsStart, 3);
         }
         SetControllerInhibit(false);
         var command = MakePRBSCommand(1, PrbsDuration, PrbsAmplitude);
         SetParam(ParPrbsDuration, stepNo * 1000);
         SetParam(ParPrbsStart, 4);
         Tracer.LeaveMethod();
         return true;
      }

      /// <summary>
      /// stoppt die Ausgabe und den Durchlauf der PRBS
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool PrbsStop()
      {
         Tracer.EnterMethod();
         // 0 stops the PRBS and 5 mutes its output. Both write to the same start register as 3 and
         // 4.
         SetParam(ParPrbsStart, 0);
         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// schaltet die PRBS vor dem Ausgang stumm
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool PrbsSleep()
      {
         Tracer.EnterMethod();
         SetParam(ParPrbsStart, 5);
         Tracer.LeaveMethod(true);
         return true;
      }
      #endregion

      #region Imagemethoden
      /// <summary>
      /// aktiviert die MFE
      /// </summary>
      /// <param name="on_off">aktiv low = 2, aktiv high = 1, inaktiv = 0</param>
      /// <returns>erfolgreich?</returns>
      public bool ActivateMFE(byte on_off)
      {
         return true;
      }
      #endregion

      #region Profile General
      public void SetSW_Version(byte alt_neu)
      { }
      public int LongMFE_Available
      {
          get;
          set;
      }
      public int Testmovement_Available
      {
          get;
          set;
      }
       /// <summary>
      /// Starte Testfahrt
      /// </summary>
      /// <param name="speed">Drehzahl in 1/s.</param>
      /// <returns>erfolgreich?</returns>
      /// <remarks>Methodenstub, wird noch nicht verwendet</remarks>
      public bool SetTargetVelocity(int speed)
      {
        return true;
      }
      #endregion

      #region Profile Spezifisch
      /// <summary>
      /// Wert der Minimalen Schrittweite im Geschwindigkeitsabbild
      /// </summary>
      /// <returns>Geschwindigkeit in rpm</returns>
      public double GetSpeedResolution()
      {
         double resolution = 4.096;
         return resolution;
      }

      /// <summary>
      /// erstellt ein Profil-Objekt
      /// </summary>
      /// <param name="inType">Profiltyp</param>
      /// <param name="inTime">Zeitdauer in ms</param>
      /// <param name="inSpeed">Drehzahl in rpm oder SI</param>
      /// <param name="inSpeedIsRpm">Diese Angabe beschreibt ob die Drehzahl rpm oder SI beschreibt</param>
      /// <returns>temporäres Profilobjekt</returns>
      public PosProfile GenerateProfile(ProfileTypes inType, double inTime, double inSpeed, bool inSpeedIsRpm)
      {
         Tracer.EnterMethod(inType, inSpeed, inSpeedIsRpm);
         double acc; //Beschleunigung
         double desacc; //Bremsbeschleunigung
         double speed; //Geschwindigkeit
         double target; //Zielposition
         double feedrate; //Vorschubkonstante
         double gear; //Getriebeübersetzung

         IParameterResult feedrateResult = GetParam(ParFeedRate);
         IParameterResult transA1 = GetParam(ParTransmissionFactorA1);
         IParameterResult transA2 = GetParam(ParTransmissionFactorA2);

         feedrate = Convert.ToDouble(feedrateResult.ParameterValue.Value);
         Int16 A1 = Convert.ToInt16(transA1.ParameterValue.Value);
         Int16 A2 = Convert.ToInt16(transA2.ParameterValue.Value);
         // gear is A1/A2 from the drive. An A2 of 0 gives infinity or NaN and makes every value
         // derived from it unusable.
         gear = ((double)A1 / A2);

         if (!inSpeedIsRpm)
         {
            speed = inSpeed; 
         }
         else
         {
            // Speed in rpm is turned into feed units per second. Example: 600 rpm, gear 2, feed 10
            // gives 600/60/2*10 = 50.
            speed = (inSpeed / 60 / gear) * feedrate;
         }

         double time = inTime;
         switch (inType)
         {
            case ProfileTypes.SpeedAsTriangle:	//Drehzahl als Dreieck
               if (time > 0.0)
               {
                  // The acceleration reaches 'speed' within 'time', expressed in degrees by the
                  // factor 360/feedrate. Example: speed 50, gear 2, time 1, feed 10 gives 3600.
                  acc = (speed * gear) * 360 / (time * feedrate);
               }
               else
               {
                  // A time of 0 or less uses the fixed 214748 as the largest acceleration, instead
                  // of dividing by zero.
                  acc = 214748.0;
               }
               desacc = acc;

               // The triangle target covers the distance for speed over the whole 'time' in
               // degrees. The trapezoid adds 5 time units of constant speed.
               target = speed * time * gear * 360 / feedrate;
               break;

            case ProfileTypes.SpeedAsTrapezoid:	//Drehzahl als Trapez
               if (time > 0.0)
               {
                  acc = (speed * gear) * 360 / (time * feedrate);
               }
               else
               {
                  acc = 214748.0;
               }
               desacc = acc;
               target = speed * (time + 5.0) * gear * 360 / feedrate;
               break;

            case ProfileTypes.SpeedAsStep: 	        // Sprung ~ Stufe

               const double clampEndValue = 214748.0;

               //Beschleunigungszeit
               acc = clampEndValue;

               if (time > 0.0)
               {
                  desacc = speed / time;
               }
               else
               {
                  desacc = clampEndValue;
               }
               target = speed * (0.5 * time + 2.0) * gear * 360 / feedrate;
               break;
            default:
               // Unknown profile types give an all-zero profile, so nothing moves if it is
               // applied.
               acc = 0.0; desacc = 0.0; target = 0.0; break;
         }
         PosProfile Profile = new PosProfile
         {
            Acceleration = acc,
            Decceleration = desacc, 
            Speed = speed,
            Mode = 3,
            Target = target,
            SmoothingTime = 0.0
         };
         Tracer.LeaveMethod(Profile);
         return Profile;
      }

      /// <summary>
      /// Sichert das Geräteabbild des Positionierprofils
      /// </summary>
      /// <returns></returns>
      public PosProfile ProfileBackupMake()
      {
         Tracer.EnterMethod();
         double ProfileAccTemp = Convert.ToDouble(GetParam(ParProfileAcc));
         double ProfileDeccTemp = Convert.ToDouble(GetParam(ParProfileDecc));
         double ProfileSpeedTemp = Convert.ToDouble(GetParam(ParProfileSpeed));
         double ProfileTargetTemp = Convert.ToDouble(GetParam(ParProfileTarget));
         byte ProfileModeTemp = Convert.ToByte(GetParam(ParProfileMode));
         ushort ProfileSmoothTimeTemp = Convert.ToUInt16(GetParam(ParProfileSmoothTime));
         PosProfile ReturnPosProfile = new PosProfile()
            {
               Acceleration = ProfileAccTemp,
               Decceleration = ProfileDeccTemp,
               Speed = ProfileSpeedTemp,
               Target = ProfileTargetTemp,
               Mode = ProfileModeTemp,
               SmoothingTime = ProfileSmoothTimeTemp
            };

         ParProfileFinalSpeed_Backup = Convert.ToInt32(GetParam(ParProfileFinalSpeed));
         ParProfileFollowingProfile_Backup = Convert.ToByte(GetParam(ParProfileFollowingProfile));
         ParProfileFollowOnTouch_Backup = Convert.ToByte(GetParam(ParProfileFollowOnTouch));

         Tracer.LeaveMethod(ReturnPosProfile);
         return ReturnPosProfile;
      }

      /// <summary>
      /// stellt das angegebene Geräteprofil wieder her
      /// </summary>
      /// <param name="backup">Geräteabbild</param>
      /// <returns>erfolgreich?</returns>
      public bool ProfileBackupApply(PosProfile backup)
      {
         Tracer.EnterMethod();
         // SetProfileParams zeroes the final speed and the follow settings. The saved values are
         // written afterwards so they are not lost.
         SetProfileParams(backup);
         SetParam(ParProfileFinalSpeed, (double)ParProfileFinalSpeed_Backup);
         SetParam(ParProfileFollowingProfile, (byte)ParProfileFollowingProfile_Backup);
         SetParam(ParProfileFollowOnTouch, (byte)ParProfileFollowOnTouch_Backup);
         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// setzt die Profilparameter
      /// </summary>
      /// <param name="inAcc"> Beschleunigung in 100ms pro 1000rpm </param>
      /// <param name="inDecc"> Brems-Beschl in 100ms pro 1000rpm </param>
      /// <param name="inSpeed"> Geschwindigkeit rpm </param>
      /// <param name="inMode"> Profilmodus </param>
      /// <param name="inTarget"> Ziel in Umdrehungen </param>
      /// <param name="inSmoothingTime"> Rundungszeit des Profilgenerators </param>
      /// <returns>erfolgreich?</returns>
      public bool SetProfileParams(double inAcc, double inDecc, double inSpeed,
                                             int inMode, double inTarget,
                                             double inSmoothingTime)
      {
         Tracer.EnterMethod();
         // Acceleration, speed and target are truncated to int, so fractions are lost. Example: a
         // target of 359.9 becomes 359.
         SetParam(ParProfileAcc, (int)inAcc);
         SetParam(ParProfileDecc, (int)inDecc);
         SetParam(ParProfileSpeed, (int)inSpeed);
         SetParam(ParProfileMode, inMode);
         SetParam(ParProfileTarget, (int)inTarget);
         SetParam(ParProfileSmoothTime, (ushort)inSmoothingTime);
         SetParam(ParProfileFollowOnTouch, 0);
         SetParam(ParProfileFollowingProfile, 0);
         SetParam(ParProfileFinalSpeed, 0);
         Tracer.LeaveMethod(true);
         return true;
      }

      public bool SetProfileParams(PosProfile profile)
      {
         return SetProfileParams(
            profile.Acceleration, 
            profile.Decceleration, 
            profile.Speed, 
            profile.Mode, 
            profile.Target,
            profile.SmoothingTime);
      }


      /// <summary>
      /// startet das Geräteprofil
      /// </summary>
      /// <param name="dummy1">Dummyparameter</param>
      /// <param name="dummy2">Dummyparameter</param>
      /// <param name="dummy3">Dummyparameter</param>
      /// <returns></returns>
      public bool ProfileStart(int dummy1, int dummy2, int dummy3)
      {
         Tracer.EnterMethod();
         RemoteControlSetActive(true);
         SetControllerInhibit(false);
         Tracer.Debug("Standby for profile start...");

         // The control word is first written with 0x0304 in the high half and then with 0x0305,
         // 200 ms apart. The drive sees bit 16 change, and that change starts the profile.
         SetParam(ParRemoteControl, 0x03040003);
         System.Threading.Thread.Sleep(200);
         Tracer.Debug("Starting Profile...");

         SetParam(ParRemoteControl, 0x03050003);
         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// Stoppt das Profil
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool ProfileStop()
      {
      Tracer.EnterMethod();
      // The stop word is sent while remote control is still active. Only then is remote mode left
      // and the inhibit set.
      SetParam(ParRemoteControl, (UInt32)0x030C0003);
      RemoteControlSetActive(false);
      SetControllerInhibit(true);
      Tracer.LeaveMethod();
      return true;
    }

      /// <summary>
      /// prüft ob das Profil aktuell verfährt
      /// </summary>
      /// <returns>Profil aktiv?</returns>
      public bool ProfileActive()
      {
         Tracer.EnterMethod();
         IParameterResult result = GetParam(ParMckStatus);
         var mckstat = (uint)result.ParameterValue.Value;
         // Bits 4 and 5 (mask 48) hold the positioning state. Exactly 16 means running, and
         // exactly 32 means the target was reached.
         bool profileactive = ((mckstat & 48) == 16);	//Bit 4: Positionskontrolle aktiv
         Tracer.LeaveMethod(profileactive);
         return profileactive;
      }

      /// <summary>
      /// prüft ob das Profil abgelaufen ist
      /// </summary>
      /// <returns>Profil beendet?</returns>
      public bool ProfileFinished()
      {
         Tracer.EnterMethod();
         IParameterResult result = GetParam(ParMckStatus);
         var mckstat = (uint)result.ParameterValue.Value;
         bool profilefinished = ((mckstat & 48) == 32);	//Zielposition erreicht
         Tracer.LeaveMethod(profilefinished);
         return profilefinished;
      }

      /// <summary>
      /// fährt die Drehzahl von kleiner Inbetriebnahme (n = NmiScale/100) auf Drehzahl = 0 zurück.
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool RampDown()
      {
         Tracer.EnterMethod();
         Tracer.LeaveMethod();
         return true;
      }

      #endregion Profile Spezifisch - END

      #region Scopemethoden
      /// <summary>
      /// setzt die Konfiguration des Scopes auf die angegeben Werte
      /// </summary>
      /// <param name="settings">Rahmenwerte des Scopes</param>
      /// <param name="ch1">Kanal 1</param>
      /// <param name="ch2">Kanal 2</param>
      /// <param name="ch3">Kanal 3</param>
      /// <returns>erfolgreich?</returns>
      public bool SetScopeParams(ScopeSettings settings, ChannelTypes ch1, ChannelTypes ch2, ChannelTypes ch3)
      {
         Tracer.EnterMethod();
         var channelConfig1 = CreateScopeChannelByType(ch1);
         var channelConfig2 = CreateScopeChannelByType(ch2);
         var channelConfig3 = CreateScopeChannelByType(ch3);

         var worked = SetScopeParam(settings, channelConfig1, channelConfig2, channelConfig3);
         SetScopeParam(settings, channelConfig1, channelConfig2, channelConfig3);

         Tracer.LeaveMethod(worked);
         return worked;
      }

      public bool SetScopeInternParams(ScopeSettings settings, string ch1, string ch2, string ch3)
      {
         Tracer.EnterMethod();
         Tracer.LeaveMethod();
         return true;
      }

      /// <summary>
      /// initialisiert den Startvorgang des Scopes
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool ScopeStart()
      {
         Tracer.EnterMethod();
         DateTime _start = DateTime.Now;
         DateTime end = _start;

         IParameterResult result = GetParam(ParScopeState);
         var status = Convert.ToInt32(result.ParameterValue.Value);
         Tracer.Debug("Scope state before starting attempt is {0} (binary).", Convert.ToString(status, 2));

         // Writing 2 to the scope control starts recording. The loop then polls the state until
         // bit 1 is set.
         SetParam(ParScopeControl, (byte)0x02);

         result = GetParam(ParScopeState);
         status = Convert.ToInt32(result.ParameterValue.Value);
         Tracer.Debug("Scope state after starting attempt is {0} (binary).", Convert.ToString(status, 2));

         while ((status & 2) != 2)
         {
            System.Threading.Thread.Sleep(1000);
            Tracer.Debug("Scope is active. Waiting...");
            end = DateTime.Now;
            // The difference of the two timestamps gives the elapsed seconds. After more than 10
            // seconds a warning is shown, the scope is told to stop and the wait ends.
            int returnSecDiff = (int)(end - _start).TotalSeconds;	//Sekundendifferenz
            if (returnSecDiff > 10)
            {
               System.Windows.Forms.MessageBox.Show(Properties.Resources.ScopeStartWarnung);
               ScopeStop();
               break;
            }
            result = GetParam(ParScopeState);
            status = Convert.ToInt32(result.ParameterValue.Value);
         }

         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// stoppt den Scope
      /// </summary>
      /// <returns>erfolgreich?</returns>
      public bool ScopeStop()
      {
         Tracer.EnterMethod();
         SetParam(ParScopeControl, 3);
         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// Prüft die Aktivität des Scopes ab
      /// </summary>
      /// <returns>aktiv?</returns>
      public bool ScopeActive()
      {
         Tracer.EnterMethod();
         IParameterResult result = GetParam(ParScopeState);
         int status = Convert.ToInt32(result.ParameterValue.Value);
         // Only the low nibble of the state counts. Values 2 and 6 both mean a recording is
         // active, and all other values mean it is not.
         status = status & 0xf;
         Tracer.Debug("Scope state is {0} in Hex", status.ToString("X"));
         bool active;
         if ((status) == 2 || (status) == 6)
            active = true;
         else
            active = false;

         Tracer.LeaveMethod(active);

         return active;
      }

      /// <summary>
      /// Speichert die Daten der Oszilloskops je nach Stage im Klassendatenfeld
      /// </summary>
      /// <param name="stage">Abzurufende Scopestage</param>
      /// <param name="info">Datenpacket der Stage</param>
      /// <param name="kindOfAnalysis"></param>
      /// <param name="kindOfExitation"></param>
      /// <returns>erfolgreich?</returns>
      public bool StoreScopeData(Stages stage, int info, int kindOfAnalysis, int kindOfExitation)
      {
         Tracer.EnterMethod(stage, info);
         IParameterResult result = GetParam(ParScopeState);
         UInt32 status = Convert.ToUInt32(result.ParameterValue.Value);
         // Bits 4..7 of the state word are isolated here.
         status = status & 0x000000F0;
         status = status >> 4;
         // The scope result is fetched as one file from the drive. The length stored at offset 8
         // must match the unpacked size, otherwise the channel offsets read later would point
         // outside the data.
         byte[] file = Connector.GetFile(@"\DEV0\OszData.bin");
         // BitConverter reads in the machine's byte order, which is little-endian on the .NET
         // Framework platforms this targets.
         var filelength = BitConverter.ToInt32(file, 8);
         if (file.Length != filelength)
            throw new FileReadException(string.Format(
                @"Decompressed scope file has wrong size! Is {0} and should be {1}.",
                file.Length, 
                filelength));

         double[][] channelData;

         // info is the 1-based pass number, so pass 1 goes into Passes[0]. A value of 0 or one
         // above the array length throws IndexOutOfRange.
         switch (stage)
         {//Stage ist Zahl des aktuellen Aufrufs
            // Which recorded channel goes into which field depends on kindOfAnalysis. The scope
            // must have been set up with the same channel order, because channelData[0] and [1]
            // are taken purely by position.
            case Stages.Prbs:
               channelData = ExtractChannelData(file);
               switch (kindOfAnalysis)
               {
                  case 0:
                  default:
                     // Unknown analysis kinds fall through to the torque-setpoint / actual-speed
                     // pair, the same as kind 0.
                     ScopeDataStorage.PrbsData.Passes[info - 1].TorqueSetpoint = channelData[0];
                     ScopeDataStorage.PrbsData.Passes[info - 1].MotorSpeedActual = channelData[1];
                     break;
                  case 1:
                     ScopeDataStorage.PrbsData.Passes[info - 1].TorqueSetpoint = channelData[0];
                     ScopeDataStorage.PrbsData.Passes[info - 1].TorqueActual = channelData[1];
                     break;
                  case 2:
                     ScopeDataStorage.PrbsData.Passes[info - 1].MotorSpeedSetpoint = channelData[0];
                     ScopeDataStorage.PrbsData.Passes[info - 1].MotorSpeedActual = channelData[1];
                     break;
                  case 3:
                     ScopeDataStorage.PrbsData.Passes[info - 1].MotorPositionSetpoint = channelData[0];
                     ScopeDataStorage.PrbsData.Passes[info - 1].MotorPositionActual = channelData[1];
                     break;
               }
               break;

            case Stages.Inertia:
               channelData = ExtractChannelData(file);
               // The inertia pass expects three channels in the order speed, torque,
               // positioner-busy. The busy channel is used later to trim the other two.
               ScopeDataStorage.InertiaData.Passes[info - 1].MotorSpeedActual = channelData[0];
               ScopeDataStorage.InertiaData.Passes[info - 1].MotorTorqueActual = channelData[1];
               ScopeDataStorage.InertiaData.Passes[info - 1].PositionerBusy = channelData[2];
               break;

            case Stages.CurrentAnalysis:
               channelData = ExtractChannelData(file);
               ScopeDataStorage.CurrentData.Passes[info - 1].MotorCurrentActual = channelData[0];
               break;

            case Stages.Step:
               channelData = ExtractChannelData(file);
               ScopeDataStorage.StepResponseData.Passes[info - 1].MotorSpeedActual = channelData[0];
               ScopeDataStorage.StepResponseData.Passes[info - 1].PositionerBusy = channelData[1];
               break;
            
            case Stages.CurrentController:
               channelData = ExtractChannelData(file);
               ScopeDataStorage.CurrentCtrlData.Passes[info - 1].ActualDirectCurrent = channelData[0];
               ScopeDataStorage.CurrentCtrlData.Passes[info - 1].DirectVoltage = channelData[1];
               ScopeDataStorage.CurrentCtrlData.Passes[info - 1].DirectCurrentSet = channelData[2];
               break;

            default:
               throw new ArgumentException(
                   string.Format(
                   "Unsupported stage number supplied: Is {0} and should be 1-4.",
                   stage
                   ));
         }

         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// Geteiltes Scopeverarbeitungsangebot des Identifikationsgeräts, welches alle vom Scope abhängigen Berechnungen vornimmt
      /// </summary>
      /// <param name="identParameters">Standarddatencontainerklasse</param>
      /// <param name="stage">Identifikationsstage</param>
      /// <param name="kindOfAnalysis"></param>
      /// <param name="kindOfExitation"></param>
      /// <returns></returns>
      public ScopeDataStorage ProcessScopeData(StageParameters identParameters, Stages stage, 
                                                               int kindOfAnalysis, int kindOfExitation)
      {
         // All conversions work in place on the arrays stored in ScopeDataStorage. The method
         // therefore expects StoreScopeData to have filled the matching passes since the last
         // call. Running it twice on the same data scales the values again.
         switch (stage)
         {
            //Prbs
            case Stages.Prbs:
               // All five PRBS passes are converted. A pass whose array was never stored is null
               // and makes the conversion throw.
               for (int run = 0; run < 5; run++)
               {
                  //Methoden der Datenverwaltungsklasse können nicht verwendet werden, Werte sind Binärcodes
                  ConvertTorqueChannel(ScopeDataStorage.PrbsData.Passes[run].TorqueSetpoint);
                  ConvertSpeedChannel(ScopeDataStorage.PrbsData.Passes[run].MotorSpeedActual);
               }
               break;

            case Stages.Prbs_Current:
               for (int run = 0; run < 5; run++)
               {
                  //Methoden der Datenverwaltungsklasse können nicht verwendet werden, Werte sind Binärcodes
                  ConvertTorqueChannel(ScopeDataStorage.PrbsData.Passes[run].TorqueSetpoint);
                  ConvertTorqueChannel(ScopeDataStorage.PrbsData.Passes[run].TorqueActual);
               }
               break;

            case Stages.Prbs_Speed:
               for (int run = 0; run < 5; run++)
               {
                  //Methoden der Datenverwaltungsklasse können nicht verwendet werden, Werte sind Binärcodes
                  ConvertSpeedChannel(ScopeDataStorage.PrbsData.Passes[run].MotorSpeedSetpoint);
                  ConvertSpeedChannel(ScopeDataStorage.PrbsData.Passes[run].MotorSpeedActual);
               }
            break;

            case Stages.Prbs_Position:
               for (int run = 0; run < 5; run++)
               {
                  //Methoden der Datenverwaltungsklasse können nicht verwendet werden, Werte sind Binärcodes
                  ConvertPositionChannel(ScopeDataStorage.PrbsData.Passes[run].MotorPositionSetpoint);
                  ConvertPositionChannel(ScopeDataStorage.PrbsData.Passes[run].MotorPositionActual);
               }
               break;         
         
            //Inertia
            case Stages.Inertia:
               // Trimming by the busy flag comes before unit conversion. The flag channel is
               // compared with exactly 1.0, which only holds for raw, unscaled values.
               for (int run = 0; run < 2; run++)
               {
                  //Positionerbusy Flag is ON during Pos Movement, OFF at the end of Movement 
                  ScopeDataStorage.InertiaData.Passes[run].MotorSpeedActual =
                     TrimChannelByFlag(ScopeDataStorage.InertiaData.Passes[run].MotorSpeedActual,
                                       ScopeDataStorage.InertiaData.Passes[run].PositionerBusy, 0);

                  ConvertSpeedChannel(ScopeDataStorage.InertiaData.Passes[run].MotorSpeedActual);

                  ScopeDataStorage.InertiaData.Passes[run].MotorTorqueActual =
                     TrimChannelByFlag(ScopeDataStorage.InertiaData.Passes[run].MotorTorqueActual,
                                       ScopeDataStorage.InertiaData.Passes[run].PositionerBusy, 0);

                  ConvertTorqueChannel(ScopeDataStorage.InertiaData.Passes[run].MotorTorqueActual);
               }
               break;

            //LssTest
            case Stages.CurrentAnalysis:
               for (int run = 0; run < 2; run++)
               {
                  ConvertCurrentChannel(ScopeDataStorage.CurrentData.Passes[run].MotorCurrentActual);
               }
               break;

            //StepResponse
            case Stages.Step:

               //Trimming and channel value conversion
               ScopeDataStorage.StepResponseData.Passes[0].MotorSpeedActual =
                   TrimChannelByFlag(ScopeDataStorage.StepResponseData.Passes[0].MotorSpeedActual,
                                     ScopeDataStorage.StepResponseData.Passes[0].PositionerBusy, 100);
               ConvertSpeedChannel(ScopeDataStorage.StepResponseData.Passes[0].MotorSpeedActual);

               // The second step pass is only processed when Step2 is set in the stages to run,
               // because otherwise its arrays may be empty.
               if ((identParameters.StagesToExecute & Stages.Step2) == Stages.Step2)
               {
                  ScopeDataStorage.StepResponseData.Passes[1].MotorSpeedActual =
                      TrimChannelByFlag(ScopeDataStorage.StepResponseData.Passes[1].MotorSpeedActual,
                                        ScopeDataStorage.StepResponseData.Passes[1].PositionerBusy, 100);
                  ConvertSpeedChannel(ScopeDataStorage.StepResponseData.Passes[1].MotorSpeedActual);
               }
               break;
            case Stages.CurrentController:

               // If the second current-controller pass holds data, that pass is used; otherwise
               // the first one is used. Only the actual and setpoint currents are converted, and
               // the voltage stays raw.
               var actDCCurrent = 0;
               if (ScopeDataStorage.CurrentCtrlData.Passes[1].ActualDirectCurrent != null)
                  actDCCurrent = 1;
               else
                  actDCCurrent = 0;

               ConvertCurrentChannel(ScopeDataStorage.CurrentCtrlData.Passes[actDCCurrent].ActualDirectCurrent);
               ConvertCurrentChannel(ScopeDataStorage.CurrentCtrlData.Passes[actDCCurrent].DirectCurrentSet);

               break;
         }
         return ScopeDataStorage;
      }
      #endregion

      #region 8201 Methoden mit nur einem Fake in der Form des MessageBox.Show
      /// <summary>
      /// Zugriff auf Spannungsoffsetprogrammwert
      /// </summary>
      /// <returns>Programmwert</returns>
      /// <remarks>Methodenstub, wird noch nicht verwendet</remarks>
      public int GetOffsetTrigger()
      {
         string outstring = string.Format(Properties.Resources.MethodeWarnung,
             MethodInfo.GetCurrentMethod().Name);
         MessageBox.Show(outstring);
         Debugger.Break();
         return 0;
      }

      /// <summary>
      /// Zugriff auf Spannungsdatenoffsetprogrammwert
      /// </summary>
      /// <returns>Programmwert</returns>
      /// <remarks>Methodenstub, wird noch nicht verwendet</remarks>
      public int GetOffsetdata()
      {
         string outstring = string.Format(Properties.Resources.MethodeWarnung,
             MethodInfo.GetCurrentMethod().Name);
         MessageBox.Show(outstring);
         Debugger.Break();
         return 0;
      }

      /// <summary>
      /// überträgt alle benötigten Parameter der Symboldatei in das Gerät
      /// </summary>
      /// <param name="name">unbenutzt</param>
      /// <returns>?</returns>
      public int GetSymbolFile(string name)
      {
         int progs = 1;
         return progs;
      }

      //****CollectAllData****vv-----------
      /// <summary>
      /// Liest den Messwandlerkennlinieneinstiegskoeffizient i aus
      /// </summary>
      /// <param name="index"></param>
      /// <returns></returns>
      /// <remarks>Methodenstub, wird noch nicht verwendet</remarks>
      public double GetWRK_I(int index)
      {
         Tracer.EnterMethod();
         string outstring = string.Format(Properties.Resources.MethodeWarnung,
             MethodInfo.GetCurrentMethod().Name);
         MessageBox.Show(outstring);
         Debugger.Break();
         return 0.0;
      }

      /// <summary>
      /// Liest den Antriebsnennstrom
      /// </summary>
      /// <returns></returns>
      public double GetNennstrom()
      {
         Tracer.EnterMethod();
         return Convert.ToDouble(GetParam(ParNennstrom).ParameterValue.Value);
      }

      /// <summary>
      /// Liest den Antriebsbremsstrom
      /// </summary>
      /// <returns></returns>
      public double GetBrakeCurrent()
      {
         Tracer.EnterMethod();
         Double nstrom = Convert.ToDouble(GetParam(ParNennstrom).ParameterValue.Value);
         Double pStrom = Convert.ToDouble(GetParam(ParStromDCBremse).ParameterValue.Value);
         // The inverse of SetBrakeCurrent: 50 % of 10 A gives 5 A.
         Double bremsStrom = (nstrom * pStrom) / 100;
         return bremsStrom;
      }

      /// <summary>
      /// stellt den Antriebsbremsstrom ein
      /// </summary>
      /// <param name="bremsstrom"></param>
      public void SetBrakeCurrent(double bremsstrom)
      {
         Tracer.EnterMethod();
         Double nstrom = Convert.ToDouble(GetParam(ParNennstrom).ParameterValue.Value);
         // The DC brake current is set as a percentage of rated current. Example: 5 A at 10 A
         // rated gives 50. A rated current of 0 gives infinity.
         Double nBremsstrom = bremsstrom / nstrom * 100;	//Einstellung in % des Nennstroms
         SetParam(ParStromDCBremse, nBremsstrom);
      }

      /// <summary>
      /// liest den Kollektivfehlerparameter des Antriebes aus
      /// </summary>
      /// <returns></returns>
      public int GetErrorCode()
      {
         Tracer.EnterMethod();
         // These codes count as an active fault and map to -1. All other codes, including 0, map
         // to 0.
         int error = Convert.ToUInt16(GetParam(ParErrorCode).ParameterValue.Value);
         switch (error)
         {
            case 1:
            case 2:
            case 8:
            case 9:
            case 10:
            case 11:
               error = -1;
               break;

            default:
               error = 0;
               break;
         }
         Tracer.LeaveMethod(error);
         return error;
      }

      public bool GetErrorActive()
      {
          Tracer.EnterMethod();
          bool ret = false;
          
          int error = Convert.ToUInt16(GetParam(ParErrorCode).ParameterValue.Value);
          switch (error)
          {
              case 1:
              case 2:
              case 8:
              case 9:
              case 10:
              case 11:
                  ret = true;
                  break;
              default:
                  break;
          }
          Tracer.LeaveMethod(error);
          return ret;
      }

      /// <summary>
      /// Liest die Aktivierung der Vorsteuerung des Stromreglers
      /// </summary>
      /// <returns></returns>
      public bool GetVorsteuerungStromregler()
      {
         int vorsteuerung = Convert.ToInt32(GetParam(ParVorsteuerungStromregler).ParameterValue.Value);
         if (vorsteuerung == 1)
            return true;
         else
            return false;
      }

      /// <summary>
      /// Lesen der Motorregelungsart
      /// </summary>
      /// <returns>1=Vf, 2=SL, 6=VC, -1=unbekannt</returns>
      public int GetMotorCtrl()
      {
         Tracer.EnterMethod();
         int motorCTRL = 0;
         UInt16 ctrl = Convert.ToUInt16(GetParam(ParMotorCtrl).ParameterValue.Value);
         switch (ctrl)
         {
            case 1:	//Vf
               motorCTRL = 1;
               break;
            case 2:	//SL
               motorCTRL = 2;
               break;
            case 6:	//VC
               motorCTRL = 6;
               break;
            default:
               motorCTRL = -1;
               break;
         }

         return motorCTRL;
      }

      /// <summary>
      /// liest den Motorständerwiderstand im Testbetrieb aus
      /// </summary>
      /// <returns></returns>
      public double GetMotorStaenderwiderstand()
      {
         Tracer.EnterMethod();
         // Resistance and inductance values are divided by 1000 to convert the drive's units to
         // base units.
         return Convert.ToDouble(GetParam(ParMotorStaenderwiderstand).ParameterValue.Value) / 1000.0;
      }

      /// <summary>
      /// liest die Motorstreuinduktivität im Testbetrieb aus
      /// </summary>
      /// <returns></returns>
      public double GetMotorStreuinduktivitaet()
      {
         Tracer.EnterMethod();
         return Convert.ToDouble(GetParam(ParMotorStreuinduktivitaet).ParameterValue.Value) / 1000.0;
      }

      /// <summary>
      /// liest die Hauptinduktivität des angeschlossenen Motors
      /// </summary>
      /// <returns></returns>
      public double GetMotorHauptinduktivitaet()
      {
         Tracer.EnterMethod();
         return Convert.ToDouble(GetParam(ParMotorHauptinduktivitaet).ParameterValue.Value) / 1000.0;
      }

      /// <summary>
      /// liest die Schaltfrequenz aus
      /// </summary>
      /// <returns></returns>
      public string GetSchaltfrequenz()
      {
         string frequenz = Properties.Resources.NichtZugeordnet;
         int aktuelleschaltfrequenz = Convert.ToInt32(GetParam(ParSchaltfrequenz).ParameterValue.Value);
         switch (aktuelleschaltfrequenz)
         {
            case 1: frequenz = "4kHz var"; break;
            case 2: frequenz = "8kHz var"; break;
            case 3: frequenz = "16kHz var"; break;
            case 5: frequenz = "2kHz fest"; break;
            case 6: frequenz = "4kHz fest"; break;
            case 7: frequenz = "8kHz fest"; break;
            case 8: frequenz = "16kHz fest"; break;
            case 11: frequenz = "4kHz var./min. Pv"; break;
            case 12: frequenz = "8kHz var./min. Pv"; break;
            case 13: frequenz = "16kHz var./min. Pv"; break;
            case 15: frequenz = "2kHz fest/min. Pv"; break;
            case 16: frequenz = "4kHz fest/min. Pv"; break;
            case 17: frequenz = "8kHz fest/min. Pv"; break;
            case 18: frequenz = "16kHz fest/min. Pv"; break;
            case 21: frequenz = "8 kHz var./antriebsopt./4 kHz min"; break;
            case 22: frequenz = "16 kHz var/antriebsopt./4 kHz min"; break;
            case 23: frequenz = "16 kHz var./antriebsopt./8 kHz min"; break;
            case 31: frequenz = "8 kHz var./min. Pv/4 kHz min"; break;
            case 32: frequenz = "16 kHz var./min. Pv/4 kHz min"; break;
            case 33: frequenz = "16 kHz var./min. Pv/8 kHz min"; break;
         }
         return frequenz;
      }


      /// <summary>
      /// liest die Zwischenkreisspannung aus
      /// </summary>
      /// <returns></returns>
      public double GetZwischenkreisspannung()
      {
         return Convert.ToDouble(GetParam(ParZwischenkreisspannung).ParameterValue.Value);
      }

      /// <summary>
      /// liest den Rotorwiderstand im Testbetrieb aus
      /// </summary>
      /// <returns></returns>
      public double GetMotorRotorwiderstand()
      {
         Tracer.EnterMethod();
         return Convert.ToDouble(GetParam(ParMotorRotorwiderstand).ParameterValue.Value) / 1000.0;
      }

      /// <summary>
      /// liest den Wert des Maximalstromes der Sättigungskennlinie
      /// </summary>
      /// <returns></returns>
      public double GetImaxLssSaettigungskennlinie()
      {
         Tracer.EnterMethod();
         return Convert.ToDouble(GetParam(ParImaxLssSaettigungskennlinie).ParameterValue.Value);
      }

      //****CollectAllData****vv-----------
      /// <summary>
      /// liest den Spannungseinstiegskoeffizient u aus
      /// </summary>
      /// <param name="index"></param>
      /// <returns></returns>
      public double GetWRK_U(int index)
      {
         string outstring = string.Format(Properties.Resources.MethodeWarnung,
             MethodInfo.GetCurrentMethod().Name);
         MessageBox.Show(outstring);
         Debugger.Break();
         return 0.0;
      }

      /// <summary>
      /// liest die Induktivitätslinearisierungs-Kennlinie aus
      /// </summary>
      /// <param name="index"></param>
      /// <returns>Kennlinienwert</returns>
      /// <remarks>Im 8400 nicht mehr verwendet, aus Kompatibilitätsgründen Wert 1 zurückgeben</remarks>
      public double GetLhKennlinie(int index)
      {
         Tracer.EnterMethod();
         string outstring = string.Format(Properties.Resources.MethodeWarnung,
             MethodInfo.GetCurrentMethod().Name);
         MessageBox.Show(outstring);
         Debugger.Break();
         return 1.0;
      }

      /// <summary>
      /// liest die Parameter der Sättigungskennlinie aus
      /// </summary>
      /// <param name="index">Nummer der Subadresse des Indexes 2853</param>
      /// <returns></returns>
      public double GetLssKennlinie(int index)
     {
         Tracer.EnterMethod();
         // The curve entries are stored at index 2853 with 1-based subindices, so index 0 reads
         // subindex 1.
         return Convert.ToDouble(GetParam(2853, index + 1, false).ParameterValue.Value);
      }
      // Abgleich-END------------------------

      //****CollectAllData****vv-----------
      /// <summary>
      /// Liest die Reglerparameter der Lagereglung
      /// </summary>
      /// <returns>Verstärkung der LVR</returns>
      public double GetVpP()
      {
         return Convert.ToDouble(GetParam(ParPosVp).ParameterValue.Value);
      }

      /// <summary>
      /// Liest die Verstärkung des Stromreglers
      /// </summary>
      /// <returns></returns>
      public double GetVpI()
      {
          return Convert.ToDouble(GetParam(ParIVp).ParameterValue.Value);
      }

      /// <summary>
      /// Liest die Nachstellzeit des Stromreglers
      /// </summary>
      /// <returns></returns>
      public double GetTnI()
      {
          return Convert.ToDouble(GetParam(ParITn).ParameterValue.Value);
      }

      public double GetVpN()
      {
          return Convert.ToDouble(GetParam(ParCtrlGain).ParameterValue.Value);
      }

      public double GetTnN()
      {
          return Convert.ToDouble(GetParam(ParCtrlResetTime).ParameterValue.Value);
      }

      public double GetTvN()
      {
          return Convert.ToDouble(GetParam(ParCtrlRateTime).ParameterValue.Value);
      }

      public double GetTfiltN()
      {
          return Convert.ToDouble(GetParam(ParEncoderFilterTime).ParameterValue.Value);
      }

      public double GetMotortemperatur()
      {
         return Convert.ToDouble(GetParam(ParMotortemperatur).ParameterValue.Value);
      }

      public double GetMaxDeviceCurrent()
      {
         Tracer.EnterMethod();
         return Convert.ToDouble(GetParam(ParMaxDeviceCurrent).ParameterValue.Value);
      }

      public double GetMotorCosPhi()
      {
         Tracer.EnterMethod();
         return Convert.ToDouble(GetParam(ParMotorCosPhi).ParameterValue.Value);
      }

      public double GetMotorNennspannung()
      {
         Tracer.EnterMethod();
         return Convert.ToDouble(GetParam(ParMotorNennspannung).ParameterValue.Value);
      }

      public double GetMotorNennfrequenz()
      {
         Tracer.EnterMethod();
         return Convert.ToDouble(GetParam(ParMotorNennfrequenz).ParameterValue.Value);
      }

      public bool GetLssSaturation()
      {
         if (Convert.ToInt16(GetParam(ParLssSaturation).ParameterValue.Value) == 1)
            return true;
         else
            return false;
      }

      public int GetTestmodusMotorregelung()
      {
         Tracer.EnterMethod();
         string outstring = string.Format(Properties.Resources.MethodeWarnung,
            MethodInfo.GetCurrentMethod().Name);
            MessageBox.Show(outstring);
            Debugger.Break();
        return 0;
      }

      public double GetMaxCurrent()
      {
         Tracer.EnterMethod();
         return Convert.ToDouble(GetParam(ParMaxCurrent).ParameterValue.Value);
      }


      public void SetSchaltfrequenz(string frequenz)
      {
         Tracer.EnterMethod(frequenz);
         int schaltfrequenz;
         switch (frequenz)
         {
            case "4kHz var": schaltfrequenz = 1; break;
            case "8kHz var": schaltfrequenz = 2; break;
            case "16kHz var": schaltfrequenz = 3; break;
            case "2kHz fest": schaltfrequenz = 5; break;
            case "4kHz fest": schaltfrequenz = 6; break;
            case "8kHz fest": schaltfrequenz = 7; break;
            case "16kHz fest": schaltfrequenz = 8; break;
            case "4kHz var./min. Pv": schaltfrequenz = 11; break;
            case "8kHz var./min. Pv": schaltfrequenz = 12; break;
            case "16kHz var./min. Pv": schaltfrequenz = 13; break;
            case "2kHz fest/min. Pv": schaltfrequenz = 15; break;
            case "4kHz fest/min. Pv": schaltfrequenz = 16; break;
            case "8kHz fest/min. Pv": schaltfrequenz = 17; break;
            case "16kHz fest/min. Pv": schaltfrequenz = 18; break;
            case "8 kHz var./antriebsopt./4 kHz min": schaltfrequenz = 21; break;
            case "16 kHz var/antriebsopt./4 kHz min": schaltfrequenz = 22; break;
            case "16 kHz var./antriebsopt./8 kHz min": schaltfrequenz = 23; break;
            case "8 kHz var./min. Pv/4 kHz min": schaltfrequenz = 31; break;
            case "16 kHz var./min. Pv/4 kHz min": schaltfrequenz = 32; break;
            case "16 kHz var./min. Pv/8 kHz min": schaltfrequenz = 33; break;
            // Unknown texts write code 7. The texts must match GetSchaltfrequenz exactly,
            // including spaces.
            default: schaltfrequenz = 7; break;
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
         Tracer.EnterMethod();
         SetParam(ParMaxCurrent, current);
      }

      public void SetLssSaturation(bool enable)
      {
         if (enable)
            SetParam(ParLssSaturation, 1);
         else
            SetParam(ParLssSaturation, 0);
      }

       /// <summary>
      /// Setzt die Parameter des Stromreglers
      /// </summary>
      /// <param name="vp"></param>
      /// <param name="tn"></param>
      public void SetICtrlParams(double vp, double tn)
      {
         Tracer.EnterMethod("VP:", vp, "Tn:", tn);
         SetParam(ParIVp, vp);
         SetParam(ParITn, tn);
      }

      public void SetVorsteuerungStromregler(bool enable)
      {
         if (enable)
            SetParam(ParVorsteuerungStromregler, 1);
         else
            SetParam(ParVorsteuerungStromregler, 0);
      }

      public void SetWRK_U(int index, double val)
      {
         Tracer.EnterMethod();
         string outstring = string.Format(Properties.Resources.MethodeWarnung,
             MethodInfo.GetCurrentMethod().Name);
         MessageBox.Show(outstring);
         Debugger.Break();
      }

      public void SetWRK_I(int index, double val)
      {
         Tracer.EnterMethod();
         string outstring = string.Format(Properties.Resources.MethodeWarnung,
             MethodInfo.GetCurrentMethod().Name);
         MessageBox.Show(outstring);
         Debugger.Break();
      }
      // Abgleich-END------------------------
      //****CollectAllData****-------

      public void SetFangschaltung(bool enable)
      {
         Tracer.EnterMethod(enable);
         if (enable)
            SetParam(ParFangschaltung, 1);
         else
            SetParam(ParFangschaltung, 0);
      }

      public void SetTestmodusMotorregelung(int val)
      {
         Tracer.EnterMethod();
         string outstring = string.Format(Properties.Resources.MethodeWarnung,
             MethodInfo.GetCurrentMethod().Name);
         MessageBox.Show(outstring);
         Debugger.Break();
      }

      public void SetAppkikationenable(bool enable)
      {
         Tracer.EnterMethod();
         string outstring = string.Format(Properties.Resources.MethodeWarnung,
             MethodInfo.GetCurrentMethod().Name);
         MessageBox.Show(outstring);
         Debugger.Break();
      }
      #endregion

      /// <summary>
      /// Berechnet die Reglerwerte für die Stromregler-VR und NR
      /// </summary>
      public void calcICtrlParam()
      {
         Tracer.EnterMethod();
         var LS = GetMotorStreuinduktivitaet();
         var Rs = GetMotorStaenderwiderstand();
         // Vp is the leakage inductance divided by 0.00034, and Tn is Ls/Rs in milliseconds.
         // Example: Ls 0.01 H and Rs 2 ohm give Vp about 29.4 and Tn 5 ms. An Rs of 0 gives
         // infinity.
         var Vp = LS / 0.00034;
         var Tn = LS / Rs * 1000;
      
         SetICtrlParams(Vp, Tn);
      }

      #region Lokale Funktionen
      /// <summary>
      /// initialisiert alle benötigten Parameter des 84X0 Umrichters
      /// </summary>
      private void InitialiseParameters()
      {
         Tracer.EnterMethod();
         //---------Prbs Add-In params---------	
         ParPrbsCommand = Connector.InitialiseParam(320, 3, false); //u32
         ParPrbsStart = Connector.InitialiseParam(462, 1, false); //u16
         ParPrbsDuration = Connector.InitialiseParam(659, 1, false); //u16
         ParPrbsAmplitude = Connector.InitialiseParam(658, 1, false); //u16

         //--------Inertia Params--------
         ParCtrlGain = Connector.InitialiseParam(70, 2, false); //f32
         ParCtrlResetTime = Connector.InitialiseParam(71, 2, false);//f32
         ParCtrlRateTime = Connector.InitialiseParam(72, 0, false);//f32
         ParEncoderFilterTime = Connector.InitialiseParam(497, 3, false); //f32
         ParCtrlInertiaMotor = Connector.InitialiseParam(273, 0, false);//f32
         ParCtrlInertiaLoad = Connector.InitialiseParam(919, 1, false);	//f32



         //---------Parameter für die Stromreglereinstellung---------
         Tracer.Debug("Initialising current control parameters...");
         ParMotorCtrl = Connector.InitialiseParam(06, 0, false);
         ParSchaltfrequenz = Connector.InitialiseParam(18, 0, false);
         ParMaxCurrent = Connector.InitialiseParam(22, 0, false);
         ParZwischenkreisspannung = Connector.InitialiseParam(53, 0, false);
         ParIVp = Connector.InitialiseParam(75, 0, false);
         ParITn = Connector.InitialiseParam(76, 0, false);
         ParVorsteuerungStromregler = Connector.InitialiseParam(79, 1, false);
         ParMotorRotorwiderstand = Connector.InitialiseParam(82, 0, false);
         ParMotorStaenderwiderstand = Connector.InitialiseParam(84, 0, false);
         ParMotorStreuinduktivitaet = Connector.InitialiseParam(85, 0, false);
         ParNennstrom = Connector.InitialiseParam(88, 0, false);
         ParMotorNennfrequenz = Connector.InitialiseParam(89, 0, false);
         ParMotorNennspannung = Connector.InitialiseParam(90, 0, false);
         ParMotorCosPhi = Connector.InitialiseParam(91, 0, false);
         ParMotorHauptinduktivitaet = Connector.InitialiseParam(92, 0, false);
         ParErrorCode = Connector.InitialiseParam(137, 0, false);
         ParMaxDeviceCurrent = Connector.InitialiseParam(726, 1, false);
         ParFangschaltung = Connector.InitialiseParam(990, 0, false);
         ParImaxLssSaettigungskennlinie = Connector.InitialiseParam(2855, 0, false);
         ParLssSaturation = Connector.InitialiseParam(2859, 0, false);
         ParPosVp = Connector.InitialiseParam(254, 0, false);
         ParMotortemperatur = Connector.InitialiseParam(63, 1, false);
         ParRatedCurrent = Connector.InitialiseParam(88, 0, false);
         ParRatedSpeedMotor = Connector.InitialiseParam(87, 0, false);
         ParRatedSpeed = Connector.InitialiseParam(11, 0, false);
         ParMaxMotorCurrent = Connector.InitialiseParam(22, 0, false);
         ParMaxTorque = Connector.InitialiseParam(57, 0, false);
         ParActualSpeedMotor = Connector.InitialiseParam(51, 0, false);

         // The inhibit bit is subindex 16 of parameter 2, and the status word is read from 150.
         ParInhibit = Connector.InitialiseParam(2, 16, false);
         ParStatusWord = Connector.InitialiseParam(150, 0, false);

         ParMckStatus = Connector.InitialiseParam(1241, 0, false);

         ParFeedRate = Connector.InitialiseParam(1204, 0, false);
         ParTransmissionFactorA1 = Connector.InitialiseParam(1202, 1, false);
         ParTransmissionFactorA2 = Connector.InitialiseParam(1202, 2, false);

         ParRatedPower = Connector.InitialiseParam(81, 0, false);
         ParChopperFreq = Connector.InitialiseParam(18, 0, false);
         ParStromDCBremse = Connector.InitialiseParam(36, 0, false);

         ParBrakeConfig = Connector.InitialiseParam(2580, 0, false);
         ParBrakeRelease = Connector.InitialiseParam(621, 101, false);

         // The remote mode uses the same address as the PRBS start register, so both names write
         // the same parameter.
         ParRemoteMode = Connector.InitialiseParam(462, 1, false);
         ParRemoteTimer = Connector.InitialiseParam(462, 2, false);
         ParRemoteControl = Connector.InitialiseParam(463, 1, false);
         ParRemoteSpeed = Connector.InitialiseParam(729, 2, false);
         //---------Software version---------
         ParSwVersion = Connector.InitialiseParam(99, 0, false);
         //---------Scope Parameter---------
         ParScopeSourceCH1 = Connector.InitialiseParam(735, 2, false);
         ParScopeSourceCH2 = Connector.InitialiseParam(735, 3, false);
         ParScopeSourceCH3 = Connector.InitialiseParam(735, 4, false);
         ParScopeTypeCH1 = Connector.InitialiseParam(736, 2, false);
         ParScopeTypeCH2 = Connector.InitialiseParam(736, 3, false);
         ParScopeTypeCH3 = Connector.InitialiseParam(736, 4, false);
         ParScopeOffsetCH1 = Connector.InitialiseParam(740, 2, false);
         ParScopeOffsetCH2 = Connector.InitialiseParam(740, 3, false);
         ParScopeOffsetCH3 = Connector.InitialiseParam(740, 4, false);
         ParScopeSampleRate = Connector.InitialiseParam(730, 1, false);
         ParScopeSampleCount = Connector.InitialiseParam(731, 1, false);
         ParScopeControl = Connector.InitialiseParam(732, 1, false);
         ParScopeTriggerChannel = Connector.InitialiseParam(734, 1, false);
         ParScopeTriggerDelay = Connector.InitialiseParam(742, 1, false);
         ParScopeTriggerLevel = Connector.InitialiseParam(743, 1, false);
         ParScopeState = Connector.InitialiseParam(747, 1, false);
         ParScopeTriggerSource = Connector.InitialiseParam(735, 1, false);
         ParScopeTriggerType = Connector.InitialiseParam(736, 1, false);         ParScopeTriggerAdrOffset = Connector.InitialiseParam(740, 1, false);

         ParProfileAcc = Connector.InitialiseParam(1303, 3, false);
         ParProfileDecc = Connector.InitialiseParam(1304, 3, false);
         ParProfileSpeed = Connector.InitialiseParam(1302, 3, false);
         ParProfileTarget = Connector.InitialiseParam(1301, 3, false);
         ParProfileMode = Connector.InitialiseParam(1300, 3, false);
         ParProfileSmoothTime = Connector.InitialiseParam(1306, 3, false);
         ParProfileFollowOnTouch = Connector.InitialiseParam(1308, 3, false);
         ParProfileFollowingProfile = Connector.InitialiseParam(1307, 3, false);
         ParProfileFinalSpeed = Connector.InitialiseParam(1305, 3, false);
      }

      public bool mitBremse = false;

      /// <summary>
      /// initialisiert den Handbedienungs-Timer
      /// </summary>
      private void InitialiseRemoteTimer()
      {
         // The timer period is 1000 ms. Elapsed runs on a thread-pool thread, so drive access can
         // happen in parallel with calls from the UI.
         RemoteTimer = new System.Timers.Timer(1000);
         RemoteTimer.Elapsed += RemoteTimer_Tick;
      }

      /// <summary>
      /// sorgt dafür, das der Handbedienungstimer mitzählt
      /// </summary>
      /// <param name="sender">System</param>
      /// <param name="e">Uhrzeit</param>
      private void RemoteTimer_Tick(Object sender, ElapsedEventArgs e)
      {
         // Each second the remote counter on the drive is incremented, so it keeps changing while
         // remote mode is active. Above 10000 it restarts at 1 to stay inside UInt16. The direct
         // cast to UInt16 throws if the value comes back as another boxed type.
         UInt16 counter = (UInt16)GetParam(ParRemoteTimer).ParameterValue.Value;
         if (counter > 10000)
            SetParam(ParRemoteTimer, 1);
         else
            SetParam(ParRemoteTimer, counter + 1);
      }

      /// <summary>
      /// setzt den Handbedienungstimer auf on oder off
      /// </summary>
      /// <param name="state">true für on</param>
      private void RemoteTimerSetActive(bool state)
      {
         if (!state)
            RemoteTimer.Stop();
         else
         {
            RemoteTimer.Start();
            RemoteTimer.AutoReset = true;
         }
      }

      /// <summary>
      /// setzt die Handbedienung für die Achse
      /// </summary>
      /// <param name="state">true für Freigabe von extern</param>
      /// <returns></returns>
      private bool RemoteControlSetActive(bool state)
      {
         Tracer.EnterMethod(state);

         // Switching on first resets the remote counter to 1 and sets the inhibit. Only then are
         // the mode and a zero control word written and the keep-alive timer started. The drive
         // never sees the remote mode with an old control word while enabled.
         if (state)
         {
            SetParam(ParRemoteTimer, (UInt16)1);
            SetControllerInhibit(true);
            SetParam(ParRemoteMode, (UInt16)2);
            SetParam(ParRemoteControl, (uint)0);
            RemoteTimerSetActive(true);
         }
         else
         {
            // Switching off sets the inhibit before leaving remote mode, so the axis is stopped
            // before control is handed back.
            SetControllerInhibit(true);
            SetParam(ParRemoteMode, (UInt16)0);
            RemoteTimerSetActive(false);
         }
         Tracer.LeaveMethod(true);
         return true;
      }

      /// <summary>
      /// erstellt aus Einzelparametern den PRBS-Befehl
      /// </summary>
      /// <param name="inMode">Pseudostochastisch</param>
      /// <param name="inDuration">Dauer in ms</param>
      /// <param name="inAmplitude">Amplitude</param>
      /// <returns>PRBS-Befehl</returns>
      private uint MakePRBSCommand(int inMode, int inDuration, float inAmplitude)
      {
         uint mode = (uint)inMode;
         uint duration = (uint)inDuration;
         // The amplitude is scaled so that 1.0 becomes 16384. The command packs mode into bits
         // 24..31, duration into bits 16..23 and amplitude into the low 16 bits. Example: mode 1,
         // duration 5, amplitude 0.5 gives 0x01052000. Values wider than their field overlap the
         // next field in the OR.
         uint amplitude = (uint)(16384.0f * (inAmplitude));
         return mode << 24 | duration << 16 | amplitude;
      }

      /// <summary>
      /// entschärft Geschwindigkeitsregelung, so dass die PRBS dominiert
      /// </summary>
      private void PrbsPrepare()
      {
         // With gain, encoder filter and both inertias at zero, the speed controller barely
         // reacts, so the measured response is dominated by the PRBS excitation.
         SetParam(ParCtrlGain, 0f);
         SetParam(ParEncoderFilterTime, 0f);
         SetParam(ParCtrlInertiaMotor, 0f);
         SetParam(ParCtrlInertiaLoad, 0f);
      }

      /// <summary>
      /// Entfernt alle nutzlosen Daten im Scope
      /// </summary>
      /// <param name="valueChannel">Wert des Channels</param>
      /// <param name="flagChannel">Flagwert des Channels</param>
      /// <param name="vorgeschichte">Anzahl an minuszeitlichen Daten</param>
      /// <returns>getrimmter Datensatz</returns>
      private double[] TrimChannelByFlag(double[] valueChannel, double[] flagChannel, int vorgeschichte)
      {
         // This keeps the samples recorded while the flag channel was 1.0, plus 'vorgeschichte'
         // samples before the first flagged one. Samples 0..4 are never scanned, so a flag set
         // only in the first five samples is not found.
         int sampleCount = 0;
         bool isFirstSample = true;
         int trimStart = 0, negativeTimes = 0;
         int i = 0;
         // If no sample is flagged, trimStart stays 0 and the result holds only the first
         // vorgeschichte samples. With vorgeschichte 0 the result is empty.
         for (i = 5; i < valueChannel.Length; i++)
         {
            if (flagChannel[i] == 1.0d)
            {
               // The count covers all flagged samples after index 5, not just one contiguous run.
               // The trimmed block is that many samples long starting at the first flag.
               sampleCount++; if (isFirstSample)
               {
                  trimStart = i;
                  isFirstSample = false;
               }
            }
         }
         // Example: first flag at 200, 300 flagged samples, vorgeschichte 100. The result starts
         // at 100 and is 400 samples long. If the first flag were at 60, the start clamps to 0 and
         // the length drops by 40 to 360.
         trimStart -= vorgeschichte;
         if (trimStart < 0)
         {
            negativeTimes = trimStart;
            trimStart = 0;
         }
         sampleCount += vorgeschichte + negativeTimes;
         // The length is capped at the input length. The copy loop still starts at trimStart, so
         // it needs trimStart + sampleCount to stay within the array.
         if (sampleCount > valueChannel.Length)
            sampleCount = valueChannel.Length;
         var j = 0;
         double[] trimmedChannel = new double[sampleCount];
         for (i = trimStart; j < sampleCount; i++)
         {
            trimmedChannel[j] = valueChannel[i];
            j++;
         }
         return trimmedChannel;
      }

      /// <summary>
      /// Wandelt die im Binärsystem vorliegenden Messwerte in physikalische Einheiten (aus Channel Segment values siehe Bodeplot)
      /// </summary>
      /// <param name="channelData">binärer Messwert</param>
      private void ConvertTorqueChannel(double[] channelData)
      {
         // Max torque is read from the device once per call. Converting the same array twice would
         // scale it twice.
         IParameterResult result = GetParam(ParMaxTorque);
         var mn = Convert.ToSingle(result.ParameterValue.Value);
         for (var i = 0; i < channelData.Length; i++)
         {
            // Torque samples are scaled so that 16384 equals the maximum torque read from the
            // drive. Example: with 20 Nm max, a raw value of 8192 becomes 10 Nm. The array is
            // changed in place.
            double anf = channelData[i] / (16384.0d);    //Anfangswert ist ein Binärwert, Umrechnen von Segment-Wert in %
            channelData[i] = (mn * (anf));               //Momentenanteil für Digitalisierung mittels Scopesegment
         }
      }

      /// <summary>
      /// Wandelt die im Binärsystem vorliegenden Messwerte in physikalische Einheiten (aus Channel Segment values siehe Bodeplot)
      /// </summary>
      /// <param name="channelData">binärer Messwert</param>
      private void ConvertSpeedChannel(double[] channelData)
      {
         IParameterResult result = GetParam(ParRatedSpeed);
         var ratedSpeed = Convert.ToInt32(result.ParameterValue.Value);
         for (var i = 0; i < channelData.Length; i++)
         {
            // Speed samples use 16384 as the speed-scaling value. Example: scaling 3000 rpm and
            // raw 4096 gives 750 rpm.
            double anf = channelData[i] / (16384.0d);    //Anfangswert ist ein Binärwert
            channelData[i] = (ratedSpeed * (anf));       //Drehzahlanteil
         }
      }

      /// <summary>
      /// Wandelt die im Binärsystem vorliegenden Messwerte in physikalische Einheiten (aus Channel Segment values siehe Bodeplot)
      /// </summary>
      /// <param name="channelData">binärer Messwert</param>
      private void ConvertPositionChannel(double[] channelData)
      {
         for (var i = 0; i < channelData.Length; i++)
         {
            // Position samples use 0x8000 for 180 degrees, so one full turn of 65536 counts is 360
            // degrees. Example: 16384 becomes 90 degrees.
            double anf = channelData[i] * 180 / (0x8000);	//Wandeln von Binär in Grad
            channelData[i] = anf;
         }
      }

      /// <summary>
      /// Wandelt die im Binärsystem vorliegenden Messwerte in physikalische Einheiten (aus Channel Segment values siehe Bodeplot)
      /// </summary>
      /// <param name="channelData">binärer Messwert</param>
      private void ConvertCurrentChannel(double[] channelData)
      {
         IParameterResult result = GetParam(ParMaxMotorCurrent);
         var mn = Convert.ToSingle(result.ParameterValue.Value);
         for (var i = 0; i < channelData.Length; i++)
         {
            // Current samples are scaled so that 0x7FFF/2 equals the maximum current. Example:
            // with 10 A max, a raw value of 16383 is about 5.0 A and 32767 is 20 A.
            double anf = (2 * channelData[i]) / (0x7FFF);	//Anfangswert ist ein Binärwert, Umrechnen von Segment-Wert in %
            channelData[i] = (mn * (anf));					//Stromanteil für Digitalisierung mittels Scopesegment
         }
      }

      /// <summary>
      /// Extrahiert die Messdaten aus einer .bin-Datei
      /// </summary>
      /// <param name="scopeData">Eingabestream</param>
      /// <returns>Gruppierte Scopedaten</returns>
      private double[][] ExtractChannelData(byte[] scopeData)
      {
         // The header is read at fixed byte offsets: sample count at 28, channel count at 32, the
         // header-table offset at 40 and the start of the first channel's data at 44. Every
         // channel holds the same number of samples.
         var numberOfSamples = BitConverter.ToInt32(scopeData, 28);
         var numberOfChannels = BitConverter.ToInt32(scopeData, 32);
         var numberOfChannelLen = BitConverter.ToInt32(scopeData, 36);
         var headerOffset = BitConverter.ToInt32(scopeData, 40);
         var channelLength = new int[numberOfChannels];
         var headerLength = new int[numberOfChannels];
         headerLength[0] = BitConverter.ToInt32(scopeData, 44);	//Länge des Header 1
         var channelData = new double[numberOfChannels][];
         for (var i = 0; i < numberOfChannels; i++)
         {
            // The width codes of the channels come after a table of numberOfChannels four-byte
            // entries and are two bytes each. Channel i is read at headerOffset +
            // numberOfChannels*4 + i*2.
            var offset = numberOfChannels * 4 + i * 2;
            var CHlen = BitConverter.ToUInt16(scopeData, headerOffset + offset);
            // Only the low byte sets the sample width. 0x0001/0x0101 is 1 byte, 0x0002/0x0102 is 2
            // bytes and 0x0004/0x0104 is 4 bytes. Any other code throws, so a file with an unknown
            // type never gets partly decoded.
            switch (CHlen)
            {
               case 0x0001:
               case 0x0101:
                  channelLength[i] = 1;
                  break;

               case 0x0002:
               case 0x0102:
                  channelLength[i] = 2;
                  break;

               case 0x0004:
               case 0x0104:
                  channelLength[i] = 4;
                  break;

               default:
                  throw new ArgumentException(
                      string.Format("Unsupported channel width detected: {0}.", CHlen));
            }
         }
         // Each channel's data starts after the previous channel's data, padded up to a four-byte
         // boundary. Example: 1300 samples of 2 bytes is 2600 bytes, and 2600 % 4 = 0, so the next
         // channel starts 2600 bytes later. With 801 samples of 2 bytes from start 48, the data
         // ends at 1650. (1650 >> 2) * 4 + 4 = 1652, so the next channel starts at 1652.
         for (var i = 1; i < numberOfChannels; i++)
         {
            var alignresult = numberOfSamples * channelLength[i - 1] % 4;
            if (alignresult == 0)
            {
               headerLength[i] = headerLength[i - 1] + numberOfSamples * channelLength[i - 1];
            }
            else
            {
               // This rounds up to the next multiple of four only if the previous start is already
               // a multiple of four, which holds when the start at offset 44 is aligned.
               headerLength[i] = ((headerLength[i - 1] + numberOfSamples * channelLength[i - 1]) >> 2) * 4 + 4;
            }
         }
         for (var i = 0; i < numberOfChannels; i++)
         {
            var samples = new double[numberOfSamples];
            var offsetHeader = headerLength[i];
            for (var j = 0; j < numberOfSamples; j++)
            {
               switch (channelLength[i])
               {
                  case 1:
                     // One-byte samples are read unsigned. Two- and four-byte samples are read as
                     // signed little-endian values, so negative torques and speeds keep their
                     // sign.
                     samples[j] = scopeData[offsetHeader + j];
                     break;

                  case 2:
                     samples[j] = BitConverter.ToInt16(scopeData, offsetHeader + j * 2);
                     break;

                  case 4:
                     samples[j] = BitConverter.ToInt32(scopeData, offsetHeader + j * 4);
                     break;
               }
            }
            channelData[i] = samples;
         }
         return channelData;
      }

      /// <summary>
      /// Unknown or inactive channel types produce an all-zero channel, so the slot is switched off
      /// rather than left with an old configuration.
      /// </summary>
      private ScopeChannel CreateScopeChannelByType(ChannelTypes channelTarget)
      {
         ScopeChannel channelConfig;
         switch (channelTarget)
         {
            case ChannelTypes.Inactive:
               channelConfig = new ScopeChannel { Source = 0x00, Type = 0x00, Segment = 0x00, Offset = 0x00 };
               break;

            case ChannelTypes.MotorSpeedActual:
               channelConfig = ChannelActualMotorSpeed;
               break;

            case ChannelTypes.MotorTorqueSetpoint:
               channelConfig = ChannelTorqueSetpoint;
               break;

            case ChannelTypes.MotorTorqueActual:
               channelConfig = ChannelActualMotorTorque;
               break;

            case ChannelTypes.MotorSpeedSetPoint:
               channelConfig = ChannelSpeedSetPoint;
               break;

            case ChannelTypes.PositionerBusy:
               channelConfig = ChannelPositionerBusy;
               break;

            case ChannelTypes.MotorCurrentActual:
               channelConfig = ChannelActualMotorCurrent;
               break;

            default:
               channelConfig = new ScopeChannel { Source = 0x00, Type = 0x00, Segment = 0x00, Offset = 0x00 };
               break;
         }
         return channelConfig;
      }

      private bool SetScopeParam(ScopeSettings settings, ScopeChannel ch1,
                                             ScopeChannel ch2, ScopeChannel ch3)
      {
         Tracer.EnterMethod(settings, ch1, ch2, ch3);
         Tracer.Debug("Setting scope parameters...");
         SetParam(ParScopeSampleRate, settings.SampleRate);
         SetParam(ParScopeSampleCount, (uint)settings.SampleCount);
         SetParam(ParScopeSourceCH1, (byte)ch1.Source);
         SetParam(ParScopeSourceCH2, (byte)ch2.Source);
         SetParam(ParScopeSourceCH3, (byte)ch3.Source);
         SetParam(ParScopeTypeCH1, (ushort)ch1.Type);
         SetParam(ParScopeTypeCH2, (ushort)ch2.Type);
         SetParam(ParScopeTypeCH3, (ushort)ch3.Type);

         SetParam(ParScopeOffsetCH1, (uint)ch1.Offset);
         SetParam(ParScopeOffsetCH2, (uint)ch2.Offset);
         SetParam(ParScopeOffsetCH3, (uint)ch3.Offset);
         // The trigger takes the source, type and offset of the channel picked by TriggerChannel
         // 1..3. Any other value leaves the drive's previous trigger source unchanged.
         switch (settings.TriggerChannel)
         {
            case 1:
               SetParam(ParScopeTriggerSource, ch1.Source);
               SetParam(ParScopeTriggerType, ch1.Type);
               SetParam(ParScopeTriggerAdrOffset, ch1.Offset);
               break;

            case 2:
               SetParam(ParScopeTriggerSource, ch2.Source);
               SetParam(ParScopeTriggerType, ch2.Type);
               SetParam(ParScopeTriggerAdrOffset, ch2.Offset);
               break;

            case 3:
               SetParam(ParScopeTriggerSource, ch3.Source);
               SetParam(ParScopeTriggerType, ch3.Type);
               SetParam(ParScopeTriggerAdrOffset, ch3.Offset);
               break;
         }

         // The trigger channel register is always written as 0, whatever channel the source was
         // taken from.
         SetParam(ParScopeTriggerChannel, 0);
         SetParam(ParScopeTriggerDelay, settings.TriggerDelay);
         SetParam(ParScopeTriggerLevel, (uint)settings.TriggerLevel);
         return true;
      }

      private uint GetScopeSampleRateStructLow(int inRate)
      {
         Tracer.EnterMethod(inRate);
         UInt32 rate = (UInt32)inRate;
         // Shifting left then right by 8 in 32 bits keeps the low 24 bits. Example: 0x12345678
         // becomes 0x345678.
         rate = rate << 8;
         rate = rate >> 8;
         Tracer.LeaveMethod(rate);
         return rate;
      }

      private uint GetScopeSampleRateStructHigh(int inRate)
      {
         Tracer.EnterMethod(inRate);
         ulong res = Convert.ToUInt64(inRate);
         // In 64 bits, shifting left 16 then right 40 leaves bits 24..47 of the input. For an int
         // this is the top byte. Example: 0x12345678 becomes 0x12.
         res = res << 16;
         res = res >> 40;
         Tracer.LeaveMethod(res);
         return Convert.ToUInt32(res);
      }
      #endregion
   }
}
