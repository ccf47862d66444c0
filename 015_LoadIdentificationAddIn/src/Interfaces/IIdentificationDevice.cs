/*
 * Declares what the identification stages use from a drive. This covers motion profiles with
 * backup and restore, scope configuration and data capture, and PRBS excitation. It also covers
 * many getters and setters for motor and controller values, plus typed parameter and file access.
 * The final members repeat the signatures of Communicator's methods, and Connector also exposes a
 * Communicator directly. Several members come in pairs ending in Make and Apply. Most commands
 * return bool, while value getters return plain numbers or strings.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using LoadIdentificationAddIn.ContainerClasses;
using System;

namespace LoadIdentificationAddIn.Interfaces
{
    public interface IIdentificationDevice
    {
        Communication.Communicator Connector { get; }
        /// <summary>
        /// ProfileBackup is read-only; ProfileBackupMake returns a PosProfile and
        /// ProfileBackupApply takes one back.
        /// </summary>
        PosProfile ProfileBackup { get; }

        /// <summary>
        /// Each sample count for inertia, current and step stages has a matching Max member below.
        /// </summary>
        int SampleCountsInertia { get; }
        int SampleCountsCurrent { get; }
        int SampleCountsStep { get; }
        int MaxSampleCountsInertia { get; }
        int MaxSampleCountsCurrent { get; }
        int MaxSampleCountsStep { get; }

        /// <summary>
        /// These availability values are typed int and are settable from outside.
        /// </summary>
        int LongMFE_Available { get; set; }
        int Testmovement_Available { get; set; }

        /// <summary>
        /// inSpeedIsRpm chooses the unit of inSpeed, matching the IsRpm flags in StageParameters.
        /// </summary>
        PosProfile GenerateProfile(ProfileTypes inType, double inTime, double inSpeed, bool inSpeedIsRpm);

        PosProfile ProfileBackupMake();

        bool ProfileBackupApply(PosProfile backup);

        /// <summary>
        /// The profile can be set from six separate values or from a whole PosProfile, for example
        /// one returned by GenerateProfile.
        /// </summary>
        bool SetProfileParams(double inAcc, double inDecc, double inSpeed,
                   int inMode, double inTarget, double inSmoothingTime);

        bool SetProfileParams(PosProfile profile);

        bool ProfileStart(int type, int pass, int timeoutTime);

        bool ProfileStop();

        bool ProfileActive();

        bool ProfileFinished();

        bool RampDown();

        /// <summary>
        /// Channels are chosen by ChannelTypes in SetScopeParams and by string names in
        /// SetScopeInternParams; both take the same ScopeSettings.
        /// </summary>
        bool SetScopeParams(ScopeSettings settings, ChannelTypes ch1, ChannelTypes ch2, ChannelTypes ch3);

        bool SetScopeInternParams(ScopeSettings settings, string ch1, string ch2, string ch3);

        bool ScopeStart();

        bool ScopeStop();

        bool ScopeActive();

        /// <summary>
        /// Capture is stored per Stages value. ProcessScopeData returns a ScopeDataStorage, which
        /// holds one container per kind of recorded data. The int codes kindOfAnalysis and
        /// kindOfExitation also appear in IPrbsManager.
        /// </summary>
        bool StoreScopeData(Stages stage, int info, int kindOfAnalysis, int kindOfExitation);

        ScopeDataStorage ProcessScopeData(StageParameters identParameters, Stages stage, int kindOfAnalysis, int kindOfExitation);

        int GetOffsetTrigger();

        int GetOffsetdata();

        int GetSymbolFile(string name);

        double GetNennstrom();

        void SetNennstrom(double current);
        void SetMaxCurrent(double current);
        double GetMaxCurrent();
        int GetErrorCode();
        bool GetErrorActive();
        void SetVorsteuerungStromregler(bool enable);

        void SetLssSaturation(bool enable);
        bool GetLssSaturation();

        void SetICtrlParams(double vp,double tn);

        int GetMotorCtrl();
        double GetMotorStaenderwiderstand();
        double GetMotorStreuinduktivitaet();
        double GetMotorHauptinduktivitaet();
        double GetImaxLssSaettigungskennlinie();
        /// <summary>
        /// These curve getters take an index, so callers read one point at a time.
        /// </summary>
        double GetLssKennlinie(int index);
        double GetLhKennlinie(int index);

        double GetZwischenkreisspannung();

        double GetMotorRotorwiderstand();

        double GetWRK_U(int index);
        void SetWRK_U(int index, double val);
        double GetWRK_I(int index);
        void SetWRK_I(int index, double val);

        double GetVpP();
        double GetVpI();
        double GetTnI();
        double GetVpN();
        double GetTnN();
        double GetTvN();
        double GetTfiltN();

        double GetMotortemperatur();

        double GetMaxDeviceCurrent();

        /// <summary>
        /// The switching-related values are exchanged as strings, both here and in
        /// SetSchaltfrequenz, unlike the numeric getters around them.
        /// </summary>
        String GetSchaltfrequenz();
        double GetBrakeCurrent();
        void SetBrakeCurrent(double bremsstrom);

        void SetSchaltfrequenz(string frequenz);

        bool InertiaCurrentBackupMake();

        bool InertiaCurrentBackupApply();

        bool PrbsBackupMake();

        bool SetTargetVelocity(int speed);

        double GetSpeedResolution();

        bool PrbsBackupApply();

        bool SetPrbsParams(int duration, float amplitude, int kindOfAnalysis);

        bool PrbsStart(int stepNo, int kindOfAnalysis, int mfeWithLowFreq);

        bool PrbsStop();

        bool PrbsSleep();

        /// <summary>
        /// ActivateMFE and SetSW_Version take a byte switch value rather than a bool.
        /// </summary>
        bool ActivateMFE(byte on_off);

        void Activate_DC_ShortCut_Brake(bool on_off);

        void SetSW_Version(byte alt_neu);

        bool GetControllerInhibit();

        bool SetControllerInhibit(bool state);

        float GetMaxTorque();

        float GetRatedTorque();

        float GetRatedCurrent();

        int GetRatedSpeedRPM();

        int GetActualSpeedRPM();

        bool GetVorsteuerungStromregler();

        bool SetSpeedCtrlParam(double vp, double tn);

        bool SetJParam(double j);

        int GetAxis();

        void SetAxis(int achse);

        float GetExcitationAmplitude();

        float GetExcitationOffset();

        String GetFchop();

        String GetSwVersion();

        bool ManJogStop();

        bool ManJogStart(bool direction);

        bool SetManJogSpeed(float newSpeed);

        bool SetRefPos();

        bool SetSpeedFilterTime(int Filtertime);

        double GetMotorCosPhi();

        double GetMotorNennspannung();

        double GetMotorNennfrequenz();
        void SetTestmodusMotorregelung(int val);
        int GetTestmodusMotorregelung();

        void SetFangschaltung(bool enable);

        void SetAppkikationenable(bool enable);

        void calcICtrlParam();


        // Typed Communication
        IParameter InitialiseParam(int address, int subAddress, bool isIndex);

        IParameterResult GetParam(int address, int subAddress, bool isIndex);

        IParameterResult GetParam(IParameter param);

        IParameterResult SetParam(IParameter param, Object data);

        IParameterResult SetParam(int address, int subAddress, bool isIndex, Object data);

        // File Communication
        byte[] GetFile(String filename);

    }
}
