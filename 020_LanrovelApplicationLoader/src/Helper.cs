/*
 * Drives the download of parameter, project, program and curve files to a device, and holds the
 * status codes, log IDs and small lookups used around it. DoDownload asks the application data
 * provider what kind of file it got. It then puts the device's controller into inhibit and stops
 * its application where the device supports that. Next it builds a transfer object for the file
 * type, fills it with values or file paths and hands it to the data transfer manager, which starts
 * it with the caller's message handler. Services come from SystemManager, either by property
 * injection on first use or by GetService at each call. Per-download state (the last
 * TransferProcess, the safety data for LoadSafetyData, the invalid/unknown flags) lives on the
 * instance, while the merged temporary bin path and the OEM save flag are static.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.ApplicationData.Contracts.Services;
using Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.Model;
using Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Services;
using Lanrovel.Engineering.Lpk.Manifest;
using DorsaVo;
using DorsaVo.Common;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Model;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Services;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Unity;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Compression.FileSystem.File;
using FileInfo = System.IO.FileInfo;

namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// One instance carries the injected services and the state of its last download, so
    /// LoadSafetyData, the parameter flags and TransferProcess must be read from the same instance
    /// that ran DoDownload.
    /// </summary>
    internal class Helper
    {
        #region Delegate
        /// <summary>
        /// DoDownload raises Message with messageType 4 for an aborted inhibit or stop, 2 for each
        /// invalid or unknown parameter, and LogidOpenScript (0x10) for the confirmations after
        /// inhibit and stop; it always passes 0 as error.
        /// </summary>
        public delegate void MessageEventHandler(int messageType, string message, int error);
        #endregion

        #region Public Enum

        /// <summary>
        /// Result of the two resource lookups at the end of the class: Text holds the formatted
        /// text or a fallback, and Debug is set when the number in the key is above 1000.
        /// </summary>
        public class NotifyProgressTextResult
        {
            public string Text { get; set; }
            public bool Debug { get; set; }
        }

        /// <summary>
        /// Selects parameter groups left out of a parameter download, read as a number from
        /// AdditionalDataKey.MotorCommunicationParameterSetting. None sends everything,
        /// WithoutMotorCommunication leaves out motor and communication codes, WithoutCommunication
        /// only communication codes and WithoutMotor only motor codes;
        /// HandleMotorCommunicationParameters turns the choice into code IDs.
        /// </summary>
        public enum MotorCommuncationParameterSelection
        {
            None = 0,
            WithoutMotorCommunication = 1,
            WithoutCommunication = 2,
            WithoutMotor = 3,
        }

        /// <summary>
        /// Keys of the additionalData dictionary passed to DoDownload; every value is a string, and
        /// numeric ones are parsed with the invariant culture. MotorCommunicationParameterSetting
        /// feeds the parameter paths, ApplicationNumber, Ip, FtpUser, FtpPassword, BackupData and
        /// StorePath feed the project-file path, and Lc9File feeds the program path.
        /// </summary>
        public enum AdditionalDataKey
        {
            None = 0,
            MotorCommunicationParameterSetting = 0x00000001,
            ApplicationNumber = 0x00000002,
            Lc9File = 0x00000003,
            Ip = 0x00000004,
            FtpUser = 0x00000005,
            FtpPassword = 0x00000006,
            BackupData = 0x00000007,
            StorePath = 0x00000008,
            ParameterSetNumber = 0x00000009
        }

        #endregion

        #region Definitions
        /// <summary>
        /// ERROR : Dateioperation nicht erfolgreich
        /// </summary>
        public const int ErrorFileIoError = 0xC000;

        /// <summary>
        /// ERROR : Handle im Profil nicht gefunden
        /// </summary>
        public const int ErrorInvalidHandle = 0xC001;

        /// <summary>
        /// ERROR : Fehler beim lesen der Lorlatix Parameter-Datei
        /// </summary>
        public const int ErrorGdcErrReadingGdcParlistfile = 0xC100;

        /// <summary>
        /// ERROR : Fehler beim Lesen des Parametersatzes in ...
        /// </summary>
        public const int ErrorGdcErrInSectionParamset = 0xC101;

        /// <summary>
        /// ERROR : Keine Parametersatz in Lorlatix Parameter-Datei ...
        /// </summary>
        public const int ErrorGdcCantFindSectionParamset = 0xC102;

        /// <summary>
        /// ERROR : Fehler bei der Suche nach den Fernsteuerungs- und Zugriffsrechten
        /// </summary>
        public const int ErrorGdcCantReadUserInfo = 0xC103;

        /// <summary>
        /// ERROR : Fehler beim Lesen des Geräte ID.
        /// </summary>
        public const int ErrorGdcCantReadPdbId = 0xC104;

        /// <summary>
        /// ERROR : Variante nicht gefunden. *.pdb entspricht nicht dem Gerät
        /// </summary>
        public const int ErrorGdcCantReadRtsName = 0xC105;

        /// <summary>
        /// ERROR : Variantenversion des Gerätes ist neuer als die der *.pdb.
        /// </summary>
        public const int ErrorGdcCantReadVarVersion = 0xC106;

        /// <summary>
        /// ERROR : Keine Gerätecodes in *.pdb gefunden !
        /// </summary>
        public const int ErrorPdbCantFindCode = 0xC200;

        /// <summary>
        /// ERROR : Siehe Fehlermeldung
        /// </summary>
        public const int ErrorPdbCantFindDefaultTypes = 0xC201;

        /// <summary>
        /// ERROR : Siehe Fehlermeldung
        /// </summary>
        public const int ErrorPdbCantFindParams = 0xC202;

        /// <summary>
        /// ERROR : Fehler beim Lesen der Datei *.pdb.
        /// </summary>
        public const int ErrorPdbErrReadingPdb = 0xC203;

        /// <summary>
        /// ERROR : Fehler beim Lesen des Geräte ID aus *.pdb.
        /// </summary>
        public const int ErrorPdbCantReadPdbId = 0xC204;

        /// <summary>
        /// ERROR : Fehler beim Lesen der Parametersatz-Nummer.
        /// </summary>
        public const int ErrorPdbCantReadParamset = 0xC205;

        /// <summary>
        /// ERROR : Konnte Software-Index B in *.pdb nicht finden.
        /// </summary>
        public const int ErrorPdbCantReadSwidB = 0xC206;

        /// <summary>
        /// ERROR : Unbekannter Parametersatz "xxx"
        /// </summary>
        public const int ErrorPdbUnkownParamset = 0xC207;

        /// <summary>
        /// ERROR : Programm kann nicht aus gewähltem Verzeichnis geladen werden.
        /// </summary>
        public const int ErrorErrDownload = 0xC300;

        /// <summary>
        /// ERROR : Hardware/Firmidentifikation stimmt nicht oder Projektname stimmt nicht.
        /// </summary>
        public const int ErrorPrgDwnldHwDoesNotMatch = 0xC301;

        /// <summary>
        /// ERROR : Projekt ist zu alt
        /// </summary>
        public const int ErrorPrgDwnldProjectTooOld = 0xC302;

        /// <summary>
        /// ERROR : Laden der Datei abgebrochen.
        /// </summary>
        public const int ErrorPrgDwnldAbort = 0xC303;

        /// <summary>
        /// ERROR : Fehler beim Kopieren des Programms.
        /// </summary>
        public const int ErrorPrgDwnldErrCopyPrg = 0xC304;

        /// <summary>
        /// ERROR : Gewählte PDB-Datei nicht gefunden.
        /// </summary>
        public const int ErrorPartransPdbNotInPath = 0xC400;

        /// <summary>
        /// ERROR : Fehler beim letzten Start von EasyStarter.
        /// </summary>
        public const int ErrorPartransNoTransferlist = 0xC401;

        /// <summary>
        /// ERROR : Stapelpuffer überlaufen.
        /// </summary>
        public const int ErrorPartransErrorOverflow = 0xC402;

        /// <summary>
        /// ERROR : Fehler beim Vorbereiten des Datentransfers.
        /// </summary>
        public const int ErrorPartransPerpareFailed = 0xC403;

        /// <summary>
        /// ERROR : Die Parametersätze, die in der Datei *.PDB vereinbart sind, stimmen nicht mit den vom Gerät bereitgestellten Parametersätzen überein. RTS entspricht nicht der Einstellung im Lanrovel Download der Datei.
        /// </summary>
        public const int ErrorPartarnsEkzsDoNotMatch = 0xC404;

        /// <summary>
        /// ERROR : Interner Fehler beim Erstellen der Transferliste.
        /// </summary>
        public const int ErrorPartransErrorCreateTransferlist = 0xC405;

        /// <summary>
        /// ERROR : Parameter-Datei passt nicht zum gewählten Programm.
        /// </summary>
        public const int ErrorPartransCantFindPdbIni = 0xC406;

        /// <summary>
        /// ERROR : Variante im Gerät neuer als in der Datei *.pdb.
        /// </summary>
        public const int ErrorPartransRtsInParDatNewer = 0xC407;

        /// <summary>
        /// ERROR : Fehler bei der Auswertung von "Parameter Voreinstellung" aus GetComparameter.stx.
        /// </summary>
        public const int ErrorScriptErrGetComParameter = 0xC500;

        /// <summary>
        /// ERROR : Fehler beim Erstellen des Protokolls.
        /// </summary>
        public const int ErrorBatchErrOpenProtocol = 0xC501;

        /// <summary>
        /// ERROR : Fehler beim Laden der Steuerwörter[Batch-Datei].
        /// </summary>
        public const int ErrorBatchErrOpenScript = 0xC502;

        /// <summary>
        /// ERROR : Der Dateiname der Programmdatei darf maximal 8 Buchstaben lang sein!
        /// </summary>
        public const int ErrorBatchErrOpenBinfile = 0xC503;

        /// <summary>
        /// ERROR : Der Dateiname der Parameterdatei darf maximal 8 Buchstaben lang sein!
        /// </summary>
        public const int ErrorBatchErrOpenParfile = 0xC504;

        /// <summary>
        /// ERROR : Lizenz ist nicht ausreichend
        /// </summary>
        public const int ErrorInsufficientLicense = 0xC505;

        /// <summary>
        /// ERROR : Das Gerät ist nicht online.
        /// </summary>
        public const int ErrorLzsIsOffline = 0xC600;

        /// <summary>
        /// ERROR : Keine Zuordnung von Gerät zum Lanrovel Projekt.
        /// </summary>
        public const int ErrorUnkownLzs = 0xC601;

        /// <summary>
        /// ERROR : Fehler beim Lesen der .EKZ im FIF.
        /// </summary>
        public const int ErrorCantReadFifEkz = 0xC602;

        /// <summary>
        /// ERROR : Fehler beim Lesen der Gerät-ID im FIF.
        /// </summary>
        public const int ErrorCantReadFifId = 0xC603;

        /// <summary>
        /// ERROR : Fehler beim Kopieren der zu übertragenden Datei.
        /// </summary>
        public const int ErrorAddDataErrCopy = 0xC604;

        /// <summary>
        /// ERROR : Das Zusatzdaten-Archiv ist identisch mit dem im Gerät geladenen.
        /// </summary>
        public const int ErrorAddDataAreUpToDate = 0xC605;

        /// <summary>
        /// ERROR : Das Zusatzdaten-Archiv darf nicht übertragen werden!
        /// </summary>
        public const int ErrorAddDataDoNotTransfer = 0xC606;

        /// <summary>
        /// ERROR : Fehler beim Erstellen der Zusatzdaten-Datei.
        /// </summary>
        public const int ErrorBatchErrOpenAddDataFile = 0xC607;

        /// <summary>
        /// ERROR : Busserver nicht angegeben
        /// </summary>
        public const int ErrorNoBusserverSpecified = 0xC608;

        /// <summary>
        /// ERROR : Busserver läuft nicht
        /// </summary>
        public const int ErrorServerNotRunning = 0xC609;

        /// <summary>
        /// ERROR : Tags konnten nicht aktiviert werden
        /// </summary>
        public const int ErrorErrorAddItem = 0xC60A;

        /// <summary>
        /// ERROR : Tag konnte nicht gelesen werden
        /// </summary>
        public const int ErrorErrorReadItem = 0xC60B;

        /// <summary>
        /// ERROR : Tag konnte nicht geschrieben werden
        /// </summary>
        public const int ErrorErrorWriteItem = 0xC60C;

        /// <summary>
        /// ERROR : OPC-Client-Item konnte nicht erzeugt werden
        /// </summary>
        public const int ErrorErrorCreateInst = 0xC60D;

        /// <summary>
        /// ERROR : Bitte Zugriff auf Busserver neu erfragen
        /// </summary>
        public const int ErrorCTryRescan = 0xC60E;

        /// <summary>
        /// ERROR : EKZ in AIF gefunden
        /// </summary>
        public const int ErrorCantReadAifEkz = 0xC60F;

        /// <summary>
        /// ERROR : Es muss ohne Schreibschutz übertragen werden. Lanrovel-Souftware-ID von Programm und Gerät stimmen nicht überein.
        /// </summary>
        public const int ErrorCLoadUnprotected = 0xC610;

        /// <summary>
        /// ERROR : Fehler beim Schreiben von Gerät-Parametern.
        /// </summary>
        public const int ErrorErrEFailParamDlCanceled = 0xC611;

        /// <summary>
        /// ERROR : Fehler beim Schreiben von Gerät-Parametern.
        /// </summary>
        public const int ErrorErrEFailParamDlNotCanceled = 0xC612;

        /// <summary>
        /// ERROR : Aus Gründen der Betriebssicherheit dürfen Sie den Regler nicht verwenden, bevor alle Kommunikationsreaktionen auf ihre Zielwerte konfiguriert -und bestätigt worden sind.(C2176 nach dem laden abfragen.)
        /// </summary>
        public const int ErrorErrSpecialCodeAfterBinDownload = 0xC613;

        /// <summary>
        /// ERROR : Fehler beim Erstellen des Protokolls Controller 9400 Transfer.
        /// </summary>
        public const int ErrorBatchErrOpen9400ApplXml = 0xC700;

        /// <summary>
        /// ERROR : ESOCD: Versetzen der SPS in den sps_start-Zustand hat nicht funktioniert
        /// </summary>
        public const int ErrorESocdStartSps = 0xC701;

        /// <summary>
        /// ERROR : ESOCD: Versetzen der SPS in den rsp_start-Zustand hat nicht funktioniert
        /// </summary>
        public const int ErrorESocdSetRsp = 0xC702;

        /// <summary>
        /// ERROR : Fehler beim Holen des Controller Name
        /// </summary>
        public const int ErrorESocdSetQsp = 0xC703;

        /// <summary>
        /// ERROR : Fehler beim Setzen der SPS Stop
        /// </summary>
        public const int ErrorESocdSetSpsStop = 0xC704;

        /// <summary>
        /// ERROR : Fehler bei der Überprüfung der Prozessabbildkonfiguration
        /// </summary>
        public const int ErrorBatchErrCheck9400DevConfig = 0xC705;

        /// <summary>
        /// ERROR : Fehler beim laden der Logfile
        /// </summary>
        public const int ErrorBatchErrorLoadLogfile = 0xC706;

        /// <summary>
        /// ERROR : Fehler bei der Überprüfung des Controller Runtime Model
        /// </summary>
        public const int ErrorEScod9400PrgCheck = 0xC707;

        /// <summary>
        /// ERROR : Die Anzahl der Baugruppen im Regler und im Projekt stimmt nicht überein.
        /// </summary>
        public const int ErrorEScodCheckModules = 0xC708;

        /// <summary>
        /// ERROR : SPS Antwort auf ein Control-Word ungleich 0,1,2,3
        /// </summary>
        public const int ErrorESocdCmdRespNoMatch = 0xC709;

        /// <summary>
        /// ERROR : Auslesen des CO C200 hat nicht funktioniert.
        /// </summary>
        public const int ErrorE9400ReadC200 = 0xC70A;

        /// <summary>
        /// ERROR : Auslesen des CO C099 hat nicht funktioniert.
        /// </summary>
        public const int ErrorE9400ReadC099 = 0xC70B;

        /// <summary>
        /// ERROR : Auslesen des CO C2033 hat nicht funktioniert.
        /// </summary>
        public const int ErrorE9400ReadC2033 = 0xC70C;

        /// <summary>
        /// ERROR : Auslesen des CO C2034 hat nicht funktioniert.
        /// </summary>
        public const int ErrorE9400ReadC2034 = 0xC70D;

        /// <summary>
        /// ERROR : Auslesen des CO C2035 hat nicht funktioniert.
        /// </summary>
        public const int ErrorE9400ReadC2035 = 0xC70E;

        /// <summary>
        /// ERROR : Auslesen des CO C2036 hat nicht funktioniert.
        /// </summary>
        public const int ErrorE9400ReadC2036 = 0xC70F;

        /// <summary>
        /// ERROR : Das Vorbereiten des Staticchain Download hat nicht funktioniert.
        /// </summary>
        public const int ErrorESocdDlChainBase = 0xC800;

        /// <summary>
        /// ERROR : Falsche Anzahl an Übergabeparametern.
        /// 
        /// Parameter
        /// 
        ///     -IP=127.0.0.1, -HIP_SERVER_PORT=48300, -log=2 (optional), -btnr=23 (optional),
        /// </summary>
        public const int ErrorExBatchInvalidNumberOfParameters = 0x1F41;

        /// <summary>
        /// ERROR : Die angegebene IP-Adresse ist ungültig.
        /// </summary>
        public const int ErrorExBatchInvalidIp = 0x1F42;

        /// <summary>
        /// Keine *.fls Datei in Project-Datei ".lfl" gefunden.Eine .fls muss in der Project-Datei sein, um einen Passwortschutz zu laden.
        /// </summary>
        public const int ErrorExBatchNoPasswordFileInLfl = 0x1F45;

        /// <summary>
        /// Passwortschutz wird nicht abgeschaltet.Eingegebenes Passwort ist ungültig.
        /// </summary>
        public const int ErrorExBatchInvalidPassword = 0x1F46;

        /// <summary>
        /// Programmstart "PRGSTART"
        /// </summary>
        public const int LogidPrgStart = 0x00000001;

        /// <summary>
        /// Programmende "PRGEBD"
        /// </summary>
        public const int LogidPrgExit = 0x00000002;

        /// <summary>
        /// Login bei Regler "LOGIN"
        /// </summary>
        public const int LogidLogin = 0x00000003;

        /// <summary>
        /// Logout beim Regler "LOGOUT"
        /// </summary>
        public const int LogidLogout = 0x00000004;

        /// <summary>
        /// Öffnen der Programmdatei *.Bin "BINOPN"
        /// </summary>
        public const int LogidOpenBin = 0x00000005;

        /// <summary>
        /// Dateiübertragung "PREPDL"
        /// </summary>
        public const int LogidPrepareDownload = 0x00000006;

        /// <summary>
        ///  = "DOWNLOAD"
        /// </summary>
        public const int LogidDownload = 0x00000007;

        /// <summary>
        /// SPS-Programm starten "SPSSTART"
        /// </summary>
        public const int LogidSpsStart = 0x00000008;

        /// <summary>
        /// "SPSSTOP"
        /// </summary>
        public const int LogidSpsStop = 0x00000009;

        /// <summary>
        /// Öffnen der Datei *.Ekz "EKZOPN"
        /// </summary>
        public const int LogidOpenParset = 0x0000000A;

        /// <summary>
        /// Öffnen der Datei *.pdb "PDBOPN"
        /// </summary>
        public const int LogidOpenPdb = 0x0000000B;

        /// <summary>
        /// Lese Geräteindex aus Geräteprofiildatei "PDBGETSWID"
        /// </summary>
        public const int LogidGetCodeFromPdb = 0x0000000C;

        /// <summary>
        /// Gerätecode aus Datei-pdb-Datei "PDBGETINTVAL"
        /// </summary>
        public const int LogidGetIntValFromPar = 0x0000000D;

        /// <summary>
        /// Parameterdateiübetragung "PARTRANS"
        /// </summary>
        public const int LogidParametertransfer = 0x0000000E;

        /// <summary>
        /// The Logid constants number consecutively from 0x01 to 0x25; DoDownload passes some of
        /// them as the first argument of the log-file write calls, and a few of its log lines pass
        /// 0 instead.
        /// </summary>
        public const int LogidStatustimer = 0x0000000F;

        /// <summary>
        /// Öffnen der Batchdatei[Skript] *.LdT / GetComParameter.stx "BATOPN"
        /// </summary>
        public const int LogidOpenScript = 0x00000010;

        /// <summary>
        /// Batchdatei abarbeiten "BATRUN"
        /// </summary>
        public const int LogidProcessScript = 0x00000011;

        /// <summary>
        /// "ADDOPN"
        /// </summary>
        public const int LogidOpenAddData = 0x00000012;

        public const int LogidPrepareAddDatadownload = 0x00000013;

        /// <summary>
        /// "ADDDL"
        /// </summary>
        public const int LogidDownloadAddData = 0x00000014;

        /// <summary>
        /// Regelung aktivieren "REGON"
        /// </summary>
        public const int LogidEnableDevice = 0x00000015;

        /// <summary>
        /// Regelung sperren "REGOFF"
        /// </summary>
        public const int LogidInhibitDevice = 0x00000016;

        /// <summary>
        /// "PARSAV"
        /// </summary>
        public const int LogidParamSave = 0x00000017;

        /// <summary>
        /// "NOLZS"
        /// </summary>
        public const int LogidNoValidBusserver = 0x00000018;

        /// <summary>
        /// "SPSRTS"
        /// </summary>
        public const int LogidSpsStateStart = 0x00000019;

        /// <summary>
        /// "SPSRSP"
        /// </summary>
        public const int LogidSpsStateStop = 0x0000001A;

        /// <summary>
        /// Initialisierung-Monitor[Statusmonitor] "CINHON"
        /// </summary>
        public const int LogidCinhStateOn = 0x0000001B;

        public const int LogidCinhStateOff = 0x0000001C;

        /// <summary>
        /// "NOSENDED"
        /// </summary>
        public const int LogidCodesNotSendByDefine = 0x0000001D;

        /// <summary>
        /// Fehler beim senden oder exportieren eines Codes "FAILSEND"
        /// </summary>
        public const int LogidCodesNotSendByError = 0x0000001E;

        public const int LogidSaveParamset = 0x0000001F;

        /// <summary>
        /// "STARTDL"
        /// </summary>
        public const int LogidDownloadProgApp = 0x00000020;

        /// <summary>
        /// "SRESCAN"
        /// </summary>
        public const int LogidStartRescan = 0x00000021;

        public const int LogidExtendReg = 0x00000022;

        /// <summary>
        /// "STARTDLREG9400"
        /// </summary>
        public const int LogidOpen9400Appl = 0x00000023;

        public const int LogidIdent9400 = 0x00000024;

        /// <summary>
        /// "NEWPRG"
        /// </summary>
        public const int LogidApplicationtransfer = 0x00000025;

        #endregion

        /// <summary>
        /// Backing fields for the injected services; each property getter below calls
        /// SystemManager.InjectServices on first read while its field is still null.
        /// </summary>
        private IApplicationDataProvider appDataProvider;
        private IParameterFileManager parameterFileManager;
        /// <summary>
        /// Holds the service last fetched by SaveParameterSets; unlike the fields around it, it is
        /// not filled by injection.
        /// </summary>
        private ISaveParameterSet saveParameterSet;
        private IApplicationState applicationState;
        private IControllerState controllerState;
        /// <summary>
        /// Static, so once DoDownload has stored the merged program path here, every instance and
        /// every later GetTmpFile call reuses it.
        /// </summary>
        public static string TmpBinFile;

        /// <summary>
        /// Last transfer process started by DoDownload or SaveParameterSets; each call that starts
        /// a transfer replaces it.
        /// </summary>
        public ITransferProcess TransferProcess { get; set; }

        /// <summary>
        /// Unity's Dependency attribute marks the property for injection. When the field is still
        /// null on read, the getter asks SystemManager.InjectServices to inject into this instance
        /// and then returns the field. A ResolutionFailedException makes the getter return null
        /// instead of throwing.
        /// </summary>
        [Dependency]
        public IApplicationDataProvider AppDataProvider
        {
            get
            {
                if (appDataProvider == null)
                {
                    try
                    {
                        SystemManager.InjectServices(this);
                    }
                    catch (ResolutionFailedException)
                    {
                        return null;
                    }
                }

                return appDataProvider;
            }
            set { appDataProvider = value; }
        }

        /// <summary>
        /// Unlike AppDataProvider, this getter and the two below let anything InjectServices throws
        /// propagate; they are read only when a branch of DoDownload needs them.
        /// </summary>
        [Dependency]
        public IParameterFileManager ParameterFileManager
        {
            get
            {
                if (parameterFileManager == null)
                    SystemManager.InjectServices(this);
                return parameterFileManager;
            }
            set { parameterFileManager = value; }
        }

        [Dependency]
        public IApplicationState ApplicationState
        {
            get {
                if (applicationState == null)
                    SystemManager.InjectServices(this);
                return applicationState;
            }
            set { applicationState = value; }
        }

        [Dependency]
        public IControllerState ControllerState
        {
            get
            {
                if (controllerState == null)
                    SystemManager.InjectServices(this);
                return controllerState;
            }
            set { controllerState = value; }
        }

        /// <summary>
        /// Returns the path used for a program file merged with curve data, or an empty string when
        /// it cannot be determined; DoDownload treats empty as failure and aborts.
        /// </summary>
        public static string GetTmpFile()
        {
            // A path stored by an earlier merge short-circuits the registry lookup.
            if (!string.IsNullOrEmpty(TmpBinFile))
                return TmpBinFile;

            try
            {
                // Common AppData is read from the local-machine Shell Folders key; a missing value
                // falls through to the final empty return, and any exception while reading returns
                // empty.
                var value = RegistryReader.GetValueFromLocalMachine(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Common AppData", true);
                if (value != null)
                {
                    // The temp folder lies below that directory and is created on demand; an
                    // exception while checking or creating it returns empty.
                    var path = Path.Combine(value.ToString(), @"Lanrovel\Temp\ApplicationLoader");
                    var dirInfo = new DirectoryInfo(path);

                    try
                    {
                        if (!dirInfo.Exists)
                        {
                            dirInfo.Create();
                        }

                        // The path is returned but not stored here; DoDownload assigns it to
                        // TmpBinFile, after which the early return above serves it.
                        return Path.Combine(path, "ExtendedTempBinFile.bin");
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }

            return string.Empty;
        }

        /// <summary>
        /// DoDownload raises this event without a null check, so a handler must be attached before
        /// calling it.
        /// </summary>
        public event MessageEventHandler Message;

        /// <summary>
        /// DoDownload sets this to true when it logs an unknown parameter; nothing in this class
        /// clears it, so it accumulates over calls on the same instance.
        /// </summary>
        public bool UnknownParameters { get; internal set; }

        /// <summary>
        /// Set to true by DoDownload for each invalid parameter value it reports; like
        /// UnknownParameters it is not cleared in this class.
        /// </summary>
        public bool InvalidParameters { get; internal set; }

        /// <summary>
        /// Static flag that SaveParameterSets copies into the save service's
        /// IsDataToBeSavedInOEMUser; it applies to every instance.
        /// </summary>
        public static bool IsOEMDataSave { get; set; }

        /// <summary>
        /// Safety data files of the last downloaded parameter file, keyed by abstract file; set
        /// only on the complete-parameter-set paths of DoDownload and read by LoadSafetyData.
        /// </summary>
        public IDictionary<AbstractFile, string> SafetyDataStore { get; internal set; }

        /// <summary>
        /// Retrieve ITransfer from:
        /// File is LPK.
        /// File is LorlatixProject.
        /// File is rts compressed.
        /// File is rts uncompressed.
        /// </summary>
        public ITransfer DoDownload(string applicationFile, bool startController, bool enableController, IDevice device, IDictionary<AdditionalDataKey, string> additionalData, NonBusServerCommunication downloadCommunication, ITransferMessageHandler messageHandler, OldStyleLogFile logFile)
        {
            // DetermineApplicationDataType classifies the path; when it yields nothing, or a
            // result without abstract files, the method returns null before touching the device.
            // Otherwise inhibit and application stop come first, and only then is a transfer built
            // for the file type. The returned transfer is the one that was started, or null when a
            // check failed or a required service was missing.
            var fileToDownload = AppDataProvider.DetermineApplicationDataType(applicationFile);
            var data = fileToDownload?.ApplicationDataAbstractFiles;
            if (data == null)
            {
                return null;
            }

            // Cleared on every call so LoadSafetyData cannot send safety files from an earlier
            // download; only the complete-parameter-set paths below fill it again.
            SafetyDataStore = null;
            ITransfer transfer = null;
            // Set only in the parameter case when the device's encoded type starts with IOFW5; it
            // then picks the plain parameter-set service over the complete one.
            var isPLC = false;

            #region Controller-Inhibit
            // Inhibit is attempted only on devices that report a controller state and that
            // IsDrivePlc does not recognise. A failed set request aborts the download, except on
            // devices IsISeriesMotec recognises, which go on to the read-back check below.
            if (ControllerState.HasControllerState(device) && IsDrivePlc(device) == false)
            {
                var controllerStateResult = ControllerState.SetControllerState(device, Lanrovel.Model.Device.ControllerState.Inhibit);
                if (controllerStateResult.HasError && IsISeriesMotec(device) == false)
                {
                    var tmp = logFile.WriteLogLineInternalInfo(LogidInhibitDevice, Resources.Texts.Error_DisableController, 0, string.Empty);
                    Message(4, tmp, 0);
                    return null;
                }

                // The state is read back at once, with no delay, until it is Inhibit, an error
                // comes back or the counter passes 3; because counter is incremented after each
                // read, that allows at most four reads (counter 1, 2, 3, 4).
                var counter = 0;
                do
                {
                    controllerStateResult = ControllerState.GetControllerState(device, false);
                    counter++;
                } while (counter <= 3 && !controllerStateResult.HasError && controllerStateResult.Result != Lanrovel.Model.Device.ControllerState.Inhibit);

                // An error or a state other than Inhibit after the last read aborts with message
                // type 4, so the download does not start on a controller that did not confirm
                // inhibit.
                if (controllerStateResult.HasError || controllerStateResult.Result != Lanrovel.Model.Device.ControllerState.Inhibit)
                {
                    var tmp = logFile.WriteLogLineInternalInfo(LogidInhibitDevice, Resources.Texts.Error_DisableController, 0, string.Empty);
                    Message(4, tmp, 0);
                    return null;
                }

                var sendCinhOff = logFile.WriteLogLineInternalInfo(LogidInhibitDevice, Resources.Texts.Info_ControllerInhibitSet, 0, string.Empty);
                Message(LogidOpenScript, sendCinhOff, 0);
            }
            #endregion
            #region Application Stop
            // The application is stopped only when the device grants Full access to its
            // application state; any other access level skips this step. The set, read back up to
            // four times, then check pattern matches the inhibit block above.
            if (ApplicationState.HasApplicationState(device) == Lanrovel.Model.Device.ApplicationStateAccess.Full)
            {
                var applicationStateResult = ApplicationState.SetApplicationState(device, Lanrovel.Model.Device.ApplicationState.Stopped);
                if (applicationStateResult.HasError)
                {
                    var tmp = logFile.WriteLogLineInternalInfo(LogidSpsStart, Resources.Texts.Info_ApplicationRunning, 0, string.Empty);
                    Message(4, tmp, 0);
                    return null;
                }

                var counter = 0;
                do
                {
                    applicationStateResult = ApplicationState.GetApplicationState(device, false);
                    counter++;
                } while (counter <= 3 && !applicationStateResult.HasError && applicationStateResult.Result != Lanrovel.Model.Device.ApplicationState.Stopped);

                // A failure is logged with LogidSpsStart and the Info_ApplicationRunning text and
                // the download is abandoned; by then the controller may already be inhibited by
                // the block above.
                if (applicationStateResult.HasError || applicationStateResult.Result != Lanrovel.Model.Device.ApplicationState.Stopped)
                {
                    var tmp = logFile.WriteLogLineInternalInfo(LogidSpsStart, Resources.Texts.Info_ApplicationRunning, 0, string.Empty);
                    Message(4, tmp, 0);
                    return null;
                }

                var sendCinhOff = logFile.WriteLogLineInternalInfo(LogidSpsStart, Resources.Texts.Info_ApplicationStopped, 0, string.Empty);
                Message(LogidOpenScript, sendCinhOff, 0);
            }
            #endregion

            // The branch is chosen by InternalIndex, while several checks inside compare Index
            // instead. A branch that finds its service missing breaks with transfer still null, so
            // the final start step is skipped and null is returned.
            switch (fileToDownload.DataType.InternalIndex)
            {
                case ApplicationIndexes.GdcParameter:
                case ApplicationIndexes.DeviceEkz:
                case ApplicationIndexes.DeviceParameter:
                    // allowDownload selects the plain IParameterSetDownload path at the end of
                    // this case, loadLanrovelDefault is passed into that service's start/stop
                    // options, and oldPdbStyle switches both the forced parameters and
                    // HandleMotorCommunicationParameters to their fixed code lists.
                    var allowDownload = false;
                    var loadLanrovelDefault = false;
                    var oldPdbStyle = false;
                    // The source is inspected only for an IApplicationDataFileGdc whose Index is
                    // neither AifEkzAifBatch nor GdcParameter; in every other case all three flags
                    // stay false and the IOFW5 or complete-download paths are taken.
                    if (fileToDownload.DataType.Index != ApplicationIndexes.AifEkzAifBatch && fileToDownload.DataType.Index != ApplicationIndexes.GdcParameter)
                    {
                        if (fileToDownload is IApplicationDataFileGdc gdc)
                        {
                            // A null LoadLanrovelDefault counts as false.
                            if (gdc.LoadLanrovelDefault != null)
                                loadLanrovelDefault = (bool)gdc.LoadLanrovelDefault;

                            // Lorlatix and None sources go to the plain parameter-set download;
                            // ExportPackage keeps allowDownload false but marks oldPdbStyle; any
                            // other source leaves both flags false.
                            switch (gdc.Source)
                            {
                                case GdcDataSource.Lorlatix:
                                    allowDownload = true;
                                    break;

                                case GdcDataSource.None:
                                    allowDownload = true;
                                    break;

                                case GdcDataSource.ExportPackage:
                                    oldPdbStyle = true;
                                    break;
                            }
                        }
                    }
                    if (!allowDownload)
                    {
                        // For IOFW5x
                        string encodedType = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device).Identity.LanrovelSoftwareIdentification.EncodedType;
                        // The prefix test ignores case; a null or empty encoded type leaves isPLC
                        // false.
                        if (!string.IsNullOrEmpty(encodedType) && encodedType.StartsWith("IOFW5", StringComparison.OrdinalIgnoreCase))
                        {
                            isPLC = true;
                        }

                        if (isPLC)
                        {
                            // A missing service breaks out of the switch with transfer still null,
                            // so nothing is started and null is returned.
                            IParameterSetDownload service = SystemManager.GetService<IParameterSetDownload>();
                            if (service == null)
                                break;
                            // Values to download are keyed by parameter set; this path fills only
                            // key 0.
                            Dictionary<int, IEnumerable<IParameterValue>> parameters = new Dictionary<int, IEnumerable<IParameterValue>>();

                            IParameterSetDownloadTransfer parameterSetDownloadTransfer = service.GetParameterSetDownloadTransfer(device);
                            if (parameterSetDownloadTransfer == null)
                            {
                                return null;
                            }
                            transfer = parameterSetDownloadTransfer;
                            // Start/stop options are set before any values; startController and
                            // enableController pass straight through from the caller.
                            service.SetStartStopOptions(parameterSetDownloadTransfer, false, false, startController, enableController, loadLanrovelDefault, true);
                            // Only a file whose Index is GdcParameter gets values here: it is read
                            // from FullFileName, evaluated against the device, and only the first
                            // evaluated parameter set is used.
                            if (fileToDownload.DataType.Index == ApplicationIndexes.GdcParameter)
                            {
                                // Read drive description file
                                var fileInfo =  new FileInfo(fileToDownload.FullFileName);
                                if (!fileInfo.Exists)
                                {
                                    return null;
                                }
                                var parameterFile = ParameterFileManager.ReadParameterFile(fileInfo);
                                var parameterFileData = ParameterFileManager.EvaluateParameterFile(parameterFile, device, true);
                                IEnumerable<IParameterValue> parameterValues = new List<IParameterValue>();
                                // A null evaluation or one without sets leaves an empty list, so
                                // the transfer is started with no values.
                                if (parameterFileData != null && parameterFileData.ParameterSets.Count > 0)
                                {
                                    parameterValues = parameterFileData.ParameterSets[0].ValidParameterValues;
                                }

                                List<IParameterValue> parameterValueList = new List<IParameterValue>();
                                foreach (var parameterValue in parameterValues)
                                {
                                    // Only parameters with write access that are also marked
                                    // downloadable are sent; the rest are dropped without a log
                                    // entry.
                                    if(parameterValue.Parameter.Attributes.HasWriteAccess() && parameterValue.Parameter.Attributes.IsDownloadable() )
                                    {
                                        parameterValueList.Add(parameterValue);
                                    }
                                }
                                parameters.Add(0, parameterValueList);
                                service.SetValuesToDownload(parameterSetDownloadTransfer, 0, parameters);
                            }
                        }
                        else
                        {
                            // Devices that are not IOFW5 use the complete parameter-set service,
                            // which here also applies the motor/communication exclusion and fills
                            // the safety data store.
                            ICompleteParameterSetDownload service = SystemManager.GetService<ICompleteParameterSetDownload>();
                            if (service == null)
                                break;
                            Dictionary<int, IEnumerable<IParameterValue>> parameters = new Dictionary<int, IEnumerable<IParameterValue>>();


                            IParameterSetDownloadTransfer parameterSetDownloadTransfer = service.GetParameterSetDownloadTransfer(device);
                            if (parameterSetDownloadTransfer == null)
                            {
                                return null;
                            }
                            transfer = parameterSetDownloadTransfer;

                            service.SetStartStopOptions(parameterSetDownloadTransfer, false, false, startController, enableController);
                            if (fileToDownload.DataType.Index == ApplicationIndexes.GdcParameter)
                            {
                                // Read drive description file
                                var fileInfo = new FileInfo(fileToDownload.FullFileName);
                                if (!fileInfo.Exists)
                                {
                                    return null;
                                }
                                var parameterFile = ParameterFileManager.ReadParameterFile(fileInfo);
                                var parameterFileData = ParameterFileManager.EvaluateParameterFile(parameterFile, device, true);
                                IEnumerable<IParameterValue> parameterValues = new List<IParameterValue>();
                                if (parameterFileData != null && parameterFileData.ParameterSets.Count > 0)
                                {
                                    parameterValues = parameterFileData.ParameterSets[0].ValidParameterValues;
                                }

                                // The selection comes from MotorCommunicationParameterSetting
                                // parsed by Convert.ToUInt32 with the invariant culture: a missing
                                // key gives 0 (None), "2" gives WithoutCommunication, and
                                // non-numeric or negative text throws from the conversion.
                                uint motorCommunicationParameterSetting = 0;
                                if (additionalData != null && additionalData.Count > 0 && additionalData.TryGetValue(AdditionalDataKey.MotorCommunicationParameterSetting, out string str) == true)
                                {
                                    motorCommunicationParameterSetting = Convert.ToUInt32(str, CultureInfo.InvariantCulture);
                                }
                                // The cast accepts any number; a value outside 0 to 3 matches no
                                // case in HandleMotorCommunicationParameters and so excludes
                                // nothing.
                                var notTransferParameters = HandleMotorCommunicationParameters(device, (MotorCommuncationParameterSelection)motorCommunicationParameterSetting, oldPdbStyle, logFile);

                                List<IParameterValue> parameterValueList = new List<IParameterValue>();
                                foreach (var parameterValue in parameterValues)
                                {
                                    // A parameter is sent only when it is not in the exclusion
                                    // list and is both writable and downloadable.
                                    if (!notTransferParameters.Contains(parameterValue.Parameter.Id))
                                    {
                                        if (parameterValue.Parameter.Attributes.HasWriteAccess() && parameterValue.Parameter.Attributes.IsDownloadable())
                                        {
                                            parameterValueList.Add(parameterValue);
                                        }
                                    }
                                }
                                parameters.Add(0, parameterValueList);
                                service.SetValuesToDownload(parameterSetDownloadTransfer, 0, parameters, null);
                                // Remembering the file's safety data lets a later LoadSafetyData
                                // call on this instance send it after the download.
                                SafetyDataStore = fileToDownload.SafetyDataAbstractFiles;
                            }
                            else
                            {
                                // The parameter file is taken from the abstract files only when
                                // there is exactly one and it exists; zero or several entries
                                // leave parFile empty.
                                var parFile = string.Empty;
                                if (data.Count == 1)
                                {
                                    if (data[0].Exists)
                                    {
                                        parFile = data[0].FullName;
                                    }
                                }
                                // For an AifEkzAifBatch file the single entry of
                                // ApplicationDataFiles replaces the abstract file chosen above;
                                // with more than one entry the earlier choice stays.
                                if (fileToDownload.DataType.Index == ApplicationIndexes.AifEkzAifBatch)
                                {
                                    var files = fileToDownload.ApplicationDataFiles;
                                    if (files != null && files.Count == 1)
                                    {
                                        parFile = files[0];
                                    }
                                }

                                // Without a usable path, or when the path is gone from disk, the
                                // method returns null after the inhibit and stop steps have
                                // already been applied.
                                if (string.IsNullOrEmpty(parFile))
                                {
                                    return null;
                                }

                                var parFileInfo = new FileInfo(parFile);
                                if (!parFileInfo.Exists)
                                {
                                    return null;
                                }
                                var parameterFile = ParameterFileManager.ReadParameterFile(parFileInfo);
                                var parameterFileData = ParameterFileManager.EvaluateParameterFile(parameterFile, device, true);

                                uint motorCommunicationParameterSetting = 0;
                                if (additionalData != null && additionalData.Count > 0 && additionalData.TryGetValue(AdditionalDataKey.MotorCommunicationParameterSetting, out string str) == true)
                                {
                                    motorCommunicationParameterSetting = Convert.ToUInt32(str, CultureInfo.InvariantCulture);
                                }

                                // Maps a parameter set's Number to values that are sent even when
                                // the valid list lacks them. It is built only for old-style files
                                // with selection None, WithoutCommunication or WithoutMotor;
                                // WithoutMotorCommunication and out-of-range values leave it null.
                                Dictionary<int, IList<IParameterValue>> forceParameters = null;
                                if (oldPdbStyle == true)
                                {
                                    switch (motorCommunicationParameterSetting)
                                    {
                                        case (int)MotorCommuncationParameterSelection.None:
                                        case (int)MotorCommuncationParameterSelection.WithoutCommunication:
                                        case (int)MotorCommuncationParameterSelection.WithoutMotor:

                                            // The file is evaluated a second time with the last
                                            // argument false, and forced values are picked from
                                            // that result rather than from parameterFileData.
                                            var parameterData = ParameterFileManager.EvaluateParameterFile(parameterFile, device, false);
                                            forceParameters = new Dictionary<int, IList<IParameterValue>>();

                                            foreach (var parameterSet in parameterData.ParameterSets)
                                            {
                                                var paramList = new List<IParameterValue>();
                                                foreach (var param in parameterSet.ValidParameterValues)
                                                {
                                                    // For every selection the forced codes are exactly
                                                    // those of 9, 58 and 125 that the old-style
                                                    // exclusion list leaves out: None forces all three,
                                                    // WithoutCommunication forces 58 while 9 and 125 are
                                                    // excluded, WithoutMotor forces 9 and 125 while 58
                                                    // is excluded. Each is forced only when writable.
                                                    if (motorCommunicationParameterSetting == (int)MotorCommuncationParameterSelection.None ||
                                                        motorCommunicationParameterSetting == (int)MotorCommuncationParameterSelection.WithoutMotor)
                                                    {
                                                        if (param.Parameter.Id == new CodeId(9) && param.Parameter.Attributes.HasWriteAccess())
                                                        {
                                                            paramList.Add(param);
                                                            logFile.WriteLogLineInternalInfo(LogidOpenParset, string.Format(CultureSettings.RegionalSettings, "{0} (PS: {1}) - Add {2}", motorCommunicationParameterSetting, parameterSet.Number,  param.Parameter.Id), 0, string.Empty);
                                                        }
                                                        if (param.Parameter.Id == new CodeId(125) && param.Parameter.Attributes.HasWriteAccess())
                                                        {
                                                            paramList.Add(param);
                                                            logFile.WriteLogLineInternalInfo(LogidOpenParset, string.Format(CultureSettings.RegionalSettings, "{0} (PS: {1}) - Add {2}", motorCommunicationParameterSetting, parameterSet.Number, param.Parameter.Id), 0, string.Empty);
                                                        }
                                                    }
                                                    if (motorCommunicationParameterSetting == (int)MotorCommuncationParameterSelection.None ||
                                                        motorCommunicationParameterSetting == (int)MotorCommuncationParameterSelection.WithoutCommunication)
                                                    {
                                                        if (param.Parameter.Id == new CodeId(58) && param.Parameter.Attributes.HasWriteAccess())
                                                        {
                                                            paramList.Add(param);
                                                            logFile.WriteLogLineInternalInfo(LogidOpenParset, string.Format(CultureSettings.RegionalSettings, "{0} (PS: {1}) - Add {2}", motorCommunicationParameterSetting, parameterSet.Number, param.Parameter.Id), 0, string.Empty);
                                                        }
                                                    }
                                                }
                                                // Each evaluated set gets an entry keyed by its
                                                // Number, even when its list is empty.
                                                forceParameters.Add(parameterSet.Number, paramList);
                                            }
                                            break;
                                    }
                                }

                                // The exclusion list is built before the empty-file check below,
                                // so its log lines are written even when the method then returns
                                // null.
                                ReadOnlyCollection<ParameterId> notTransferParameters = HandleMotorCommunicationParameters(device, (MotorCommuncationParameterSelection)motorCommunicationParameterSetting, oldPdbStyle, logFile);

                                if (parameterFileData == null || parameterFileData.ParameterSets.Count == 0)
                                {
                                    return null;
                                }

                                // The device's set count is used only when it equals the file's;
                                // any mismatch falls back to one set. A device with 5 sets and a
                                // 5-set file takes the five-set branch, while the same device with
                                // a 1-set file sends only the first set.
                                var sets = service.NumberOfParameterSets(device);
                                if (sets != parameterFileData.ParameterSets.Count)
                                {
                                    sets = 1;
                                }

                                if (sets == 1)
                                {
                                    // Invalid and unknown values of the first set are logged as
                                    // warnings, raised with message type 2 and recorded in the two
                                    // flags; only ValidParameterValues feed the list that is sent.
                                    foreach (var invalidParam in parameterFileData.ParameterSets[0].InvalidParameterValues)
                                    {
                                        var invalidParamMsg = logFile.WriteLogLineInternalWarning(LogidParametertransfer, string.Format(CultureInfo.InvariantCulture, Resources.Texts.InvalidParameterValue, invalidParam.Parameter.FullName, invalidParam.ValueText), 0);
                                        Message(2, invalidParamMsg, 0);
                                        InvalidParameters = true;
                                    }
                                    foreach (var unknownParam in parameterFileData.ParameterSets[0].UnknownParameterValues)
                                    {
                                        var unkownParameterMessage = logFile.WriteLogLineInternalWarning(LogidParametertransfer, string.Format(CultureInfo.InvariantCulture, Resources.Texts.UnkownParameterValue, unknownParam.Key, unknownParam.Value), 0);
                                        Message(2, unkownParameterMessage, 0);
                                        UnknownParameters = true;
                                    }

                                    // Removal works on a copy while the loop walks the original
                                    // collection, so the collection being enumerated is never
                                    // modified.
                                    var validParams = new List<IParameterValue>();
                                    validParams.AddRange(parameterFileData.ParameterSets[0].ValidParameterValues);

                                    foreach (var validParam in parameterFileData.ParameterSets[0].ValidParameterValues)
                                    {
                                        if (notTransferParameters.Contains(validParam.Parameter.Id))
                                        {
                                            logFile.WriteLogLineInternalInfo(LogidParametertransfer, String.Format(CultureSettings.RegionalSettings, "Remove parameter {0} from selection", validParam.Parameter.Id), 41, validParam.Parameter.Id.ToString());
                                            validParams.Remove(validParam);
                                        }
                                    }

                                    // In the single-set case forced values come from the set
                                    // numbered 1, while the valid values came from the first entry
                                    // of the list; a forced value already present by Id is only
                                    // logged, a missing one is appended.
                                    if (forceParameters != null && forceParameters.ContainsKey(1) == true)
                                    {
                                        foreach (var forceParam in forceParameters[1])
                                        {
                                            bool isIn = false;
                                            foreach (var p in validParams)
                                            {
                                                if (p.Parameter.Id == forceParam.Parameter.Id)
                                                {
                                                    isIn = true;
                                                    logFile.WriteLogLineInternalInfo(0, String.Format(CultureSettings.RegionalSettings, "Parameter: {0} is in selection", forceParam.Parameter.Id), 0, string.Empty);
                                                    break;
                                                }
                                            }
                                            if (!isIn)
                                            {
                                                logFile.WriteLogLineInternalInfo(0, String.Format(CultureSettings.RegionalSettings, "Add parameter: {0} to selection", forceParam.Parameter.Id), 0, string.Empty);
                                                validParams.Add(forceParam);
                                            }
                                        }
                                    }

                                    // The single set goes out under key 0 with a set count of 0.
                                    parameters.Add(0, validParams);
                                    service.SetValuesToDownload(parameterSetDownloadTransfer, 0, parameters, null);
                                    SafetyDataStore = fileToDownload.SafetyDataAbstractFiles;
                                }
                                else if (sets == 5)
                                {
                                    // Each file set is handled as in the single-set case, but
                                    // excluded, forced and keyed by its own Number, and the whole
                                    // map is sent with a set count of 5.
                                    foreach (var parameterSet in parameterFileData.ParameterSets)
                                    {
                                        foreach (var invalidParam in parameterSet.InvalidParameterValues)
                                        {
                                            var invalidParamMsg = logFile.WriteLogLineInternalWarning(LogidParametertransfer, string.Format(CultureInfo.InvariantCulture, Resources.Texts.InvalidParameterValue, invalidParam.Parameter.FullName, invalidParam.ValueText), 0);
                                            Message(2, invalidParamMsg, 0);
                                            InvalidParameters = true;
                                        }
                                        foreach (var unknownParam in parameterSet.UnknownParameterValues)
                                        {
                                            var unkownParameterMessage = logFile.WriteLogLineInternalWarning(LogidParametertransfer, string.Format(CultureInfo.InvariantCulture, Resources.Texts.UnkownParameterValue, unknownParam.Key, unknownParam.Value), 0);
                                            Message(2, unkownParameterMessage, 0);
                                            UnknownParameters = true;
                                        }

                                        var validParams = new List<IParameterValue>();
                                        validParams.AddRange(parameterSet.ValidParameterValues);

                                        foreach (var validParam in parameterSet.ValidParameterValues)
                                        {
                                            if (notTransferParameters.Contains(validParam.Parameter.Id))
                                            {
                                                logFile.WriteLogLineInternalInfo(0, String.Format(CultureSettings.RegionalSettings, "Remove parameter: {0} from selection", validParam.Parameter.Id), 0, string.Empty);
                                                validParams.Remove(validParam);
                                            }
                                        }

                                        // Forced values are matched per Number, so the set
                                        // numbered 3 receives only values forced from set 3 of the
                                        // second evaluation.
                                        if (forceParameters != null && forceParameters.ContainsKey(parameterSet.Number) == true)
                                        {
                                            foreach (var forceParam in forceParameters[parameterSet.Number])
                                            {
                                                bool isIn = false;
                                                foreach (var p in validParams)
                                                {
                                                    if (p.Parameter.Id == forceParam.Parameter.Id)
                                                    {
                                                        isIn = true;
                                                        logFile.WriteLogLineInternalInfo(0, String.Format(CultureSettings.RegionalSettings, "(PS: {0}) Parameter: {1} is in selection", parameterSet.Number, forceParam.Parameter.Id), 0, string.Empty);
                                                        break;
                                                    }
                                                }
                                                if (!isIn)
                                                {
                                                    logFile.WriteLogLineInternalInfo(0, String.Format(CultureSettings.RegionalSettings, "(PS: {0}) Add parameter: {1} to selection", parameterSet.Number, forceParam.Parameter.Id), 0, string.Empty);
                                                    validParams.Add(forceParam);
                                                }
                                            }
                                        }

                                        parameters.Add(parameterSet.Number, validParams);
                                    }
                                    service.SetValuesToDownload(parameterSetDownloadTransfer, sets, parameters, null);
                                    SafetyDataStore = fileToDownload.SafetyDataAbstractFiles;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Lorlatix- and None-sourced files take this simpler path: no exclusion
                        // list, no forced values, no safety data, and the last start/stop option
                        // is false instead of true.
                        IParameterSetDownload service = SystemManager.GetService<IParameterSetDownload>();
                        if (service == null)
                            break;

                        IParameterSetDownloadTransfer parameterSetDownloadTransfer = service.GetParameterSetDownloadTransfer(device);
                        if (parameterSetDownloadTransfer == null)
                        {
                            return null;
                        }
                        transfer = parameterSetDownloadTransfer;
                        service.SetStartStopOptions(parameterSetDownloadTransfer, false, false, startController, enableController, loadLanrovelDefault, false);

                        string parFile = string.Empty;
                        if (data.Count == 1)
                        {
                            if (data[0].Exists)
                            {
                                parFile = data[0].FullName;
                            }
                        }
                        if (string.IsNullOrEmpty(parFile))
                        {
                            return null;
                        }

                        var fileInfo = new FileInfo(parFile);
                        if (!fileInfo.Exists)
                        {
                            return null;
                        }
                        var parameterFile = ParameterFileManager.ReadParameterFile(fileInfo);
                        // DownloadParameterSetData wraps the evaluation; its ParameterValues go
                        // out under key 0, while its invalid and unknown values are only reported.
                        var deviceParameters = new DownloadParameterSetData(ParameterFileManager.EvaluateParameterFile(parameterFile, device, true));

                        var valueSet = new Dictionary<int, IEnumerable<IParameterValue>>()
                        {
                            { 0, deviceParameters.ParameterValues } 
                        };

                        foreach (var parameter in deviceParameters.InvalidParameterValues)
                        {
                            var invalidParamMsg = logFile.WriteLogLineInternalWarning(LogidParametertransfer, string.Format(CultureInfo.InvariantCulture, Resources.Texts.InvalidParameterValue, parameter.Parameter.FullName, parameter.ValueText), 0);
                            Message(2, invalidParamMsg, 0);
                            InvalidParameters = true;
                        }
                        foreach (var unknownParam in deviceParameters.UnknownParameterValues)
                        {
                            var unkownParameterMessage = logFile.WriteLogLineInternalWarning(LogidParametertransfer, string.Format(CultureInfo.InvariantCulture, Resources.Texts.UnkownParameterValue, unknownParam.Key, unknownParam.Value), 0);
                            Message(2, unkownParameterMessage, 0);
                            UnknownParameters = true;
                        }

                        service.SetValuesToDownload(parameterSetDownloadTransfer, 0, valueSet);
                    }
                    break;

                // Both file kinds go through the Lorlatix project-files service, configured from
                // additionalData and the chosen connection mode.
                case ApplicationIndexes.AifEkzAifBatch:
                case ApplicationIndexes.LflApplication:
                    #region LXD-Files (LPK, LFL)

                    // With no usable additionalData the defaults apply: application number 1 and
                    // no backup. TryGetValue sets its out argument to null when a key is missing,
                    // so busserver, userName, password and withData become null rather than empty
                    // once they are looked up and not found.
                    var dataNumber = 1u;
                    var userName = string.Empty; 
                    var password = string.Empty;
                    var busserver = string.Empty;
                    var withData = string.Empty;
                    var backUpData = false;
                    IDataContentDescription contentDescription = null;

                    if (additionalData != null && additionalData.Count > 0)
                    {
                        if (additionalData.TryGetValue(AdditionalDataKey.ApplicationNumber, out string key))
                        {
                            // A non-numeric or negative application number throws from
                            // Convert.ToUInt32.
                            dataNumber = Convert.ToUInt32(key, CultureInfo.InvariantCulture);
                        }

                        if (additionalData.TryGetValue(AdditionalDataKey.Ip, out busserver))
                        {
                            // Backup is requested only when Ip, FtpUser, FtpPassword and
                            // BackupData are all present and BackupData parses as the integer 1;
                            // then the device's data content description is fetched. "1" or " 1 "
                            // enable it, "true" or "2" do not.
                            if (additionalData.TryGetValue(AdditionalDataKey.FtpUser, out userName) &&
                                additionalData.TryGetValue(AdditionalDataKey.FtpPassword, out password) &&
                                additionalData.TryGetValue(AdditionalDataKey.BackupData, out withData) &&
                                (int.TryParse(withData, NumberStyles.Integer,
                                    CultureInfo.InvariantCulture, out int iCount) && iCount == 1)
                            )
                            {
                                contentDescription = AppDataProvider.GetDataContentDescription(device);
                                backUpData = true;
                            }
                        }
                    }


                    ILorlatixProjectFilesDownload download = SystemManager.GetService<ILorlatixProjectFilesDownload>();
                    if (download == null)
                        break;
                    // A missing service breaks with no transfer, while a missing transfer object
                    // returns null at once; both happen after the device was inhibited and
                    // stopped.
                    ILorlatixProjectsFilesDownloadTransfer lorlatixProject = download.GetLorlatixProjectFilesDownloadTransfer(device);
                    if (lorlatixProject == null)
                        return null;

                    // An LFL application is wrapped in DownloadDeviceApplicationTransfer, and that
                    // wrapper is what gets started and returned; options and values are still set
                    // on the inner project transfer.
                    if (fileToDownload.DataType.InternalIndex == ApplicationIndexes.LflApplication)
                    {
                        transfer = new DownloadDeviceApplicationTransfer(lorlatixProject);
                    }
                    else
                    {
                        transfer = lorlatixProject;
                    }
                    download.SetStartStopOptions(lorlatixProject, false, false, startController, enableController);

                    ILorlatixProjectsFilesDownloadParameter downloadParameter;
                    // The connection mode picks the constructor: ApplicationNumber uses only
                    // dataNumber, BusserverLogin the bus server, credentials and backup data,
                    // DirectCan the bus server and StorePath; any other mode returns null before
                    // anything is started.
                    switch (downloadCommunication)
                    {
                        case NonBusServerCommunication.ApplicationNumber:
                            downloadParameter = new LorlatixProjectsFilesDownloadParameter(dataNumber);
                            break;
                        case NonBusServerCommunication.BusserverLogin:
                            downloadParameter = new LorlatixProjectsFilesDownloadParameter(busserver, userName, password, backUpData, contentDescription);
                            break;
                        case NonBusServerCommunication.DirectCan:
                            // Without a StorePath key the out argument makes path null; with a
                            // null or empty additionalData path stays empty, and busserver is then
                            // empty too.
                            string path = string.Empty;
                            if (additionalData != null && additionalData.Count > 0)
                            {
                                additionalData.TryGetValue(AdditionalDataKey.StorePath, out path);
                            }
                            downloadParameter = new LorlatixProjectsFilesDownloadParameter(busserver, path);
                            break;
                        default:
                            return null;
                    }
                    
                    download.SetValuesToDownload(lorlatixProject, fileToDownload, downloadParameter);
                    break;
                    #endregion


                // BinProgram files go in the program slot with an optional LC9 file from
                // additionalData, while DeviceBinExt files go in the curve slot on their own.
                case ApplicationIndexes.BinProgram:
                case ApplicationIndexes.DeviceBinExt:
                    IProgramBinFileDownload programBinFileDownload = SystemManager.GetService<IProgramBinFileDownload>();
                    if (programBinFileDownload == null)
                        break;

                    IProgramBinFileDownloadTransfer binFileDownload = programBinFileDownload.GetProgramBinFileDownloadTransfer(device);
                    if (binFileDownload == null)
                        return null;
                    transfer = binFileDownload;
                    programBinFileDownload.SetStartStopOptions(binFileDownload, false, false, startController, enableController);

                    // pFile is the program path and sFile the curve path; which of the two the
                    // application file fills depends on its InternalIndex.
                    string pFile = null;
                    string sFile = null;
                    if (fileToDownload.DataType.InternalIndex == ApplicationIndexes.BinProgram)
                    {
                        pFile = applicationFile;
                        if (additionalData != null && additionalData.Count > 0)
                        {
                            if (additionalData.TryGetValue(AdditionalDataKey.Lc9File, out string lc7FileStr))
                            {
                                sFile = lc7FileStr;
                            }
                        }
                    }
                    else
                    {
                        sFile = applicationFile;
                        // A DeviceBinExt file is accepted only by devices with curve data support
                        // and a second flash; otherwise Info_0040 is logged and null returned,
                        // with no Message event.
                        if (!programBinFileDownload.HasCurveDataSupport(device) ||
                            programBinFileDownload.HasSecondFlash(device) == false)
                        {
                            logFile.WriteLogLineInternalInfo(LogidOpenBin, Resources.Texts.Info_0040, 0, string.Empty);
                            return null;
                        }
                    }

                    // When both files are given and the device supports curve data but has no
                    // second flash, the curve file is merged into a program file at the temporary
                    // path and only that file is sent; clearing sFile keeps the curve file from
                    // being sent separately. With a second flash both paths go to the service
                    // unchanged.
                    if (!string.IsNullOrEmpty(pFile) && !string.IsNullOrEmpty(sFile) && programBinFileDownload.HasCurveDataSupport(device) && !programBinFileDownload.HasSecondFlash(device))
                    {
                        // GetTmpFile returns the static TmpBinFile when it is already set, so
                        // every later merge in the process writes to the same temporary path.
                        pFile = TmpBinFile = GetTmpFile();
                        if (string.IsNullOrEmpty(TmpBinFile))
                        {
                            return null;
                        }

                        if (fileToDownload is IApplicationDataFileBin appFile)
                        {
                            // Merge bin file with lc7 file
                            appFile.AddApplicationDataToBin(sFile, pFile);
                        }

                        sFile = null;

                    }
                    programBinFileDownload.SetValuesToDownload(binFileDownload, pFile, sFile);
                    break;
                // LC9 curve files go through their own service with the application path passed
                // unchanged; a missing service leaves transfer null.
                case ApplicationIndexes.DeviceLc9:

                    ICurveLC7FileDownload curveLc7FileDownload = SystemManager.GetService<ICurveLC7FileDownload>();
                    if (curveLc7FileDownload != null)
                    {
                        ICurveLC7FileDownloadTransfer curveTransfer = curveLc7FileDownload.GetCurveLC7FileDownloadTransfer(device);
                        if (curveTransfer == null)
                        {
                            return null;
                        }

                        transfer = curveTransfer;
                        curveLc7FileDownload.SetStartStopOptions(curveTransfer, false, false, startController, enableController);
                        curveLc7FileDownload.SetValuesToDownload(curveTransfer, applicationFile);
                    }
                    break;
            }

            // Every started download gets a new transfer process, stored in TransferProcess in
            // place of the previous one, and runs under the data transfer manager with the
            // caller's message handler.
            if (transfer != null)
            {
                var service = SystemManager.GetService<IDataTransferManager>();
                TransferProcess = service.CreateTransferProcess();
                service.Add(TransferProcess, transfer);
                service.Start(TransferProcess, messageHandler);
            }

            return transfer;
        }


        /// <summary>
        /// Starts a transfer that saves the device's parameter sets, with the OEM flag taken from
        /// the static IsOEMDataSave. Returns false when the service reports that the device cannot
        /// save; true only means the transfer was started, not that the save succeeded.
        /// </summary>
        public bool SaveParameterSets(IDevice device, ITransferMessageHandler messageHandler)
        {
            // The service is fetched anew on each call, and the OEM flag is set on it before the
            // capability check and transfer creation so both see it.
            saveParameterSet = SystemManager.GetService<ISaveParameterSet>();
            saveParameterSet.IsDataToBeSavedInOEMUser = IsOEMDataSave;

            if (saveParameterSet.CanSaveParameterSet(device) == false)
            {
                return false;
            }

            var transfer = saveParameterSet.GetSaveParameterSetTransfer(device);
            var service = SystemManager.GetService<IDataTransferManager>();
            TransferProcess = service.CreateTransferProcess();
            service.Add(TransferProcess, transfer);
            service.Start(TransferProcess, messageHandler);
            return true;
        }

        /// <summary>
        /// Sends the safety data remembered by the last DoDownload on this instance. Returns false
        /// when that download stored none (the store is reset on every DoDownload and filled only
        /// on complete-parameter-set paths) or when the complete parameter-set service is missing;
        /// otherwise the service's own result.
        /// </summary>
        public bool LoadSafetyData(IDevice device)
        {
            if (SafetyDataStore == null)
            {
                return false;
            }

            var pd = SystemManager.GetService<ICompleteParameterSetDownload>();

            return pd != null && pd.LoadSafetyData(device, SafetyDataStore);
        }

        /// <summary>
        /// Builds the read-only list of parameter IDs that must not be sent for a selection.
        /// Old-style files use fixed codes; other files take the MotorParameters and
        /// PCCommunicationParameters group codes from the device description and from each slotted
        /// module that has parameter groups. The list may hold duplicates when device and modules
        /// name the same code.
        /// </summary>
        private static ReadOnlyCollection<ParameterId> HandleMotorCommunicationParameters(IDevice device, MotorCommuncationParameterSelection parameterSectionMotorCommunnication, bool oldPdbStyle, OldStyleLogFile logFile)
        {
            var notTransferParameter = new List<ParameterId>();

            // None returns an empty list without consulting any description.
            if (parameterSectionMotorCommunnication == MotorCommuncationParameterSelection.None)
            {
                return new ReadOnlyCollection<ParameterId>(notTransferParameter);
            }

            var description = SystemManager.GetService<ILxdDescriptionManager>();
            var lxd = description.GetLxd(device);
            var modules = SystemManager.GetService<IDeviceModuleManager>();
            var slotList = modules.GetSlots(device);
            var lxdModuleList = new List<LXDDeviceModuleBase>();

            // Empty slots are skipped, and modules whose description has no parameter group list
            // are left out of the search.
            foreach (var slot in slotList)
            {
                var  module = modules.GetDeviceModule(slot);
                if (module != null)
                {
                    var lxdModule = description.GetLxd(module);
                    if (lxdModule.ParameterGroupList != null)
                    {
                        lxdModuleList.Add(lxdModule);
                    }
                }
            }

            // A new-style file with no group lists on the device or its modules excludes nothing,
            // whatever the selection.
            if (!oldPdbStyle && (lxd.ParameterGroupList == null && lxdModuleList.Count == 0))
            {
                return new ReadOnlyCollection<ParameterId>(notTransferParameter);
            }

            var motorCodes = new List<LXDCodeRef>();
            var communicationCodes = new List<LXDCodeRef>();

            // Group codes are gathered only for new-style files; old-style files use the fixed
            // codes in the switch below.
            if (!oldPdbStyle)
            {
                if (lxd.ParameterGroupList != null)
                {
                    var motorGroup = lxd.ParameterGroupList.GetParameterGroup("MotorParameters");
                    var communicationGroup = lxd.ParameterGroupList.GetParameterGroup("PCCommunicationParameters");

                    // A missing or empty group adds nothing, so a selection whose group is absent
                    // excludes no codes of that kind.
                    if (motorGroup != null && motorGroup.Codes.Count > 0)
                    {
                        motorCodes.AddRange(motorGroup.Codes);
                    }
                    if (communicationGroup != null && communicationGroup.Codes.Count > 0)
                    {
                        communicationCodes.AddRange(communicationGroup.Codes);
                    }
                }

                foreach (var lxdModule in lxdModuleList)
                {
                    var motorGroup = lxdModule.ParameterGroupList.GetParameterGroup("MotorParameters");
                    if (motorGroup != null && motorGroup.Codes.Count > 0)
                    {
                        motorCodes.AddRange(motorGroup.Codes);
                    }
                    var communicationGroup = lxdModule.ParameterGroupList.GetParameterGroup("PCCommunicationParameters");
                    if (communicationGroup != null && communicationGroup.Codes.Count > 0)
                    {
                        communicationCodes.AddRange(communicationGroup.Codes);
                    }
                }
            }

            // Each selection excludes the communication codes, the motor codes or both; for
            // example WithoutMotor on a new-style file removes every MotorParameters code with its
            // subcode, and on an old-style file removes code 58. Values outside the enum match no
            // case and give an empty list.
            switch (parameterSectionMotorCommunnication)
            {
                case MotorCommuncationParameterSelection.WithoutMotorCommunication:
                    if (oldPdbStyle)
                    {
                        // "Parameter statt Motor-Daten"
                        logFile.WriteLogLineInternalInfo(LogidParametertransfer, "Duplicate device", 0, string.Empty);
                        // Old-style files exclude three fixed codes here, given without subcodes.
                        notTransferParameter.Add(new CodeId(9));
                        notTransferParameter.Add(new CodeId(58));
                        notTransferParameter.Add(new CodeId(125));
                    }
                    else
                    {
                        // "Parameter statt Motor- und Kommunikationsdaten"
                        logFile.WriteLogLineInternalInfo(LogidParametertransfer, Resources.Texts.MotorAndCommunicationParametersNotLoaded, 0, string.Empty);
                        foreach (var lxdParameters in communicationCodes)
                        {
                            notTransferParameter.Add(new CodeId(lxdParameters.Number, lxdParameters.SubCode));
                        }
                        foreach (var lxdParameters in motorCodes)
                        {
                            notTransferParameter.Add(new CodeId(lxdParameters.Number, lxdParameters.SubCode));
                        }
                    }
                    break;

                case MotorCommuncationParameterSelection.WithoutCommunication:
                    if (oldPdbStyle)
                    {
                        // "Parameter statt Kommunikationsdaten"
                        logFile.WriteLogLineInternalInfo(LogidParametertransfer, "Duplicate device (without communication)", 0, string.Empty);
                        notTransferParameter.Add(new CodeId(9));
                        notTransferParameter.Add(new CodeId(125));
                    }
                    else
                    {
                        logFile.WriteLogLineInternalInfo(LogidParametertransfer, Resources.Texts.CommunicationParametersNotLoaded, 0, string.Empty);
                        foreach (var lxdParameters in communicationCodes)
                        {
                            notTransferParameter.Add(new CodeId(lxdParameters.Number, lxdParameters.SubCode));
                        }

                    }
                    break;

                case MotorCommuncationParameterSelection.WithoutMotor:
                    if (oldPdbStyle)
                    {
                        // "Parameter statt Motordaten"
                        logFile.WriteLogLineInternalInfo(LogidParametertransfer, "Duplicate device (without motor)", 0, string.Empty);
                        notTransferParameter.Add(new CodeId(58));
                    }
                    else
                    {
                        logFile.WriteLogLineInternalInfo(LogidParametertransfer, Resources.Texts.MotorParametersNotLoaded, 0, string.Empty);
                        foreach (var lxdParameters in motorCodes)
                        {
                            notTransferParameter.Add(new CodeId(lxdParameters.Number, lxdParameters.SubCode));
                        }
                    }
                    break;
            }
            return new ReadOnlyCollection<ParameterId>(notTransferParameter);
        }

        /// <summary>
        /// Recognises a drive PLC from the encoded type: characters 0-1 must be "93", 2-3 "91" and
        /// character 4 "I", all ignoring case, so "9391i" matches and "9392I" does not. A missing
        /// description gives false, and so does a type shorter than five characters, through the
        /// caught ArgumentOutOfRangeException.
        /// </summary>
        public static bool IsDrivePlc(IDevice device)
        {
            var lxd = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);
            if (lxd == null)
            {
                return false;
            }

            var productCode = lxd.Identity.LanrovelSoftwareIdentification.EncodedType;
            try
            {
                if (string.Compare(productCode.Substring(0, 2), "93", StringComparison.OrdinalIgnoreCase) == 0 &&
                    string.Compare(productCode.Substring(4, 1), "I", StringComparison.OrdinalIgnoreCase) == 0 &&
                    string.Compare(productCode.Substring(2, 2), "91", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            catch (ArgumentOutOfRangeException) { return false; }

            return false;
        }

        /// <summary>
        /// True when the encoded type begins with IOFW67 or IOFW68; a missing service, description,
        /// identity or encoded type gives false. DoDownload uses it to let these devices continue
        /// when the inhibit request itself reports an error.
        /// </summary>
        private static bool IsISeriesMotec(IDevice device)
        {
            var lxd = SystemManager.GetService<ILxdDescriptionManager>()?.GetLxd(device);

            if (lxd == null || lxd.Identity?.LanrovelSoftwareIdentification.EncodedType == null)
            {
                return false;
            }

            return lxd.Identity.LanrovelSoftwareIdentification.EncodedType.StartsWith("IOFW67") || lxd.Identity.LanrovelSoftwareIdentification.EncodedType.StartsWith("IOFW68");
        }

        /// <summary>
        /// True when the description's device family equals "IPC" ignoring case; a null family or a
        /// missing description gives false.
        /// </summary>
        public static bool IsIpc(IDevice device)
        {
            var lxd = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);
            if (lxd == null)
            {
                return false;
            }

            var deviceFamily = lxd.Identity.DeviceFamily;

            try
            {
                if (string.Compare(deviceFamily, "IPC", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            catch (ArgumentOutOfRangeException) { return false; }

            return false;
        }

        /// <summary>
        /// Gives the same text as GetPackageName: the package name and version from the manifest
        /// when one is found, otherwise the description's name.
        /// </summary>
        public static string GetDevicePackageInfo(IDeviceDescription deviceDescritption)
        {
            return GetPackageName(deviceDescritption);
        }

        /// <summary>
        /// Builds one display line per non-null module: the slot name followed by a colon and a tab
        /// when the module has a slot, then the module's display name, then the package text in
        /// brackets when a description exists, as in "&lt;slot&gt;:\t&lt;module&gt;
        /// (&lt;package&gt; (&lt;version&gt;))".
        /// </summary>
        public static ReadOnlyCollection<string> GetModulePackageInfo(IDevice device)
        {
            var info = new List<string>();

            var deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();

            var modules = deviceModuleManager.GetDeviceModules(device);
            foreach (var module in modules)
            {
                string tempInfo = string.Empty;
                if (module != null)
                {
                    var slot = deviceModuleManager.GetSlot(module);
                    if (slot != null)
                    {
                        tempInfo = slot.DisplayName;
                        tempInfo += ":\t";
                    }
                    // A module that does not implement IProjectElement throws InvalidCastException
                    // here.
                    tempInfo += ((IProjectElement)module).DisplayName;
                    var moduleDescription = descriptionManager.GetDescription(module);
                    if (moduleDescription != null)
                    {
                        tempInfo += " (";
                        tempInfo += GetPackageName(moduleDescription);
                        tempInfo += ")";
                    }
                    info.Add(tempInfo);
                }
            }

            return new ReadOnlyCollection<string>(info);
        }

        /// <summary>
        /// Resolves the LDP for the description and reads the manifest of its package file; a null
        /// description gives an empty string, and a missing LDP or manifest falls back to the
        /// description's name.
        /// </summary>
        private static string GetPackageName(IDescription description)
        {
            if (description == null)
            {
                return "";
            }

            var ldp = SystemManager.GetService<ILxdDescriptionManager>().GetLdp(description);
            if (ldp == null)
            {
                return description.Name;
            }

            var manifest = SystemManager.GetService<IModuleRepositoryAccess>().GetPackageManifest(new FileInfo(ldp.PackageFilePath));
            if (manifest == null)
            {
                return description.Name;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", manifest.PackageName.Text, manifest.Version);
        }

        /// <summary>
        /// Returns the ProfinetNameCheckRequired flag of the device's application files transfer
        /// strategy, or false when the device has no such strategy.
        /// </summary>
        public bool CheckForProfinetWarning(IDevice device)
        {
            var appfilesDownload = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IApplicationFilesTransferExtension>(device);
            if (appfilesDownload == null)
            {
                return false;
            }

            return appfilesDownload.ProfinetNameCheckRequired;
        }

        /// <summary>
        /// Turns a message of the form TextForProgress_&lt;number&gt;[_&lt;argument&gt;] into a
        /// resource text. Any other shape, a number that does not parse, or a missing resource
        /// gives an empty Text; a number above 1000 sets Debug even when no text is then found.
        /// </summary>
        public static NotifyProgressTextResult GetNotifyProgressTextFromResource(string message)
        {
            var notifyProgressTextResult = new NotifyProgressTextResult {Text = string.Empty};
            if (string.IsNullOrEmpty(message))
            {
                return notifyProgressTextResult;
            }

            // Empty entries are dropped, so doubled or leading underscores do not shift the parts:
            // "TextForProgress__7" splits into two parts.
            var strArray = message.Split(new char[1] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            if (strArray.Length < 2)
            {
                return notifyProgressTextResult;
            }

            // The prefix matches ignoring case, and its spelling as received is reused in the
            // resource key below.
            if (string.Compare(strArray[0], "TextForProgress", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return notifyProgressTextResult;
            }

            // NumberStyles.Integer accepts surrounding white space and a leading sign, so "+7" and
            // "007" both give 7.
            if (!uint.TryParse(strArray[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out uint argument))
            {
                return notifyProgressTextResult;
            }

            // 1000 itself is not debug; 1001 is.
            if (argument > 1000)
            {
                notifyProgressTextResult.Debug = true;
            }

            // The key is rebuilt with the number zero-padded to four digits, so
            // "TextForProgress_7_x" looks up "TextForProgress_0007". The argument passed to the
            // format string is everything from the third segment of the original message on.
            var str = string.Format(CultureInfo.InvariantCulture, "{0}_{1:D04}", strArray[0], argument);
            // The lookup passes the invariant culture, so the neutral resources are read whatever
            // the UI culture is.
            var progressText = Resources.Texts.ResourceManager.GetString(str, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(progressText))
            {
                return notifyProgressTextResult;
            }

            if (strArray.Length >= 3)
            {
                // Each IndexOf starts past the end of the previous part, so the argument is
                // located correctly even when its text also appears earlier: in
                // "TextForProgress_12_12" the search for the third part begins after the second
                // part and finds the final "12", not the first.
                var argStart = message.IndexOf(strArray[2], message.IndexOf(strArray[1], message.IndexOf(strArray[0], StringComparison.Ordinal) + strArray[0].Length, StringComparison.Ordinal) + strArray[1].Length, StringComparison.Ordinal);
                // Only one argument is passed, so a resource text using {1} or higher would throw
                // FormatException; extra underscores stay inside that argument, e.g.
                // "TextForProgress_3_a_b" formats with "a_b".
                notifyProgressTextResult.Text = string.Format(CultureInfo.InvariantCulture, progressText, message.Substring(argStart));
                return notifyProgressTextResult;
            }

            notifyProgressTextResult.Text = progressText;
            return notifyProgressTextResult;
        }

        /// <summary>
        /// Works like GetNotifyProgressTextFromResource for
        /// TextForErrorObject_&lt;number&gt;[_&lt;argument&gt;] strings, with two differences: when
        /// the string has another shape or no resource exists, Text is the input string itself
        /// rather than empty, and only the third part is passed as argument, so
        /// "TextForErrorObject_5_a_b" formats with "a".
        /// </summary>
        public static NotifyProgressTextResult GetErrorObejectTextFromResource(string errorString)
        {
            var notifyProgressTextResult = new NotifyProgressTextResult() { Text = string.Empty };
            if (string.IsNullOrEmpty(errorString))
            {
                return notifyProgressTextResult;
            }

            // Set before any check so every early return hands back the raw string.
            notifyProgressTextResult.Text = errorString;

            var strArray = errorString.Split(new char[1] { '_' }, StringSplitOptions.RemoveEmptyEntries);
            if (strArray.Length < 2)
            {
                return notifyProgressTextResult;
            }

            if (string.Compare(strArray[0], "TextForErrorObject", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return notifyProgressTextResult;
            }

            if (!uint.TryParse(strArray[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out uint argument))
            {
                return notifyProgressTextResult;
            }

            if (argument > 1000)
            {
                notifyProgressTextResult.Debug = true;
            }

            // The key uses the same four-digit padding as the progress lookup: 5 becomes
            // "TextForErrorObject_0005", while 12345 keeps all five digits.
            var errorText = Resources.Texts.ResourceManager.GetString(string.Format(CultureInfo.InvariantCulture, "{0}_{1:D04}", strArray[0], argument), CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(errorText))
            {
                return notifyProgressTextResult;
            }

            if (strArray.Length >= 3)
            {
                notifyProgressTextResult.Text = string.Format(CultureInfo.InvariantCulture, errorText, strArray[2]);
                return notifyProgressTextResult;
            }

            notifyProgressTextResult.Text = errorText;
            return notifyProgressTextResult;
        }
    }
}
