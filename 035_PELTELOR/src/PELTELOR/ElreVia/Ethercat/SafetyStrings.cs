// The safety texts the EtherCAT editor's safety pages and EL69xx project show (SafetyStrings in no part; its
// texts written from their names; the texts of the connection rows keep the connection number).
namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Every member is an expression-bodied get-only property that returns a string literal, so
    /// each read gives the same text in every culture and nothing is loaded from resources.
    /// </summary>
    internal static class SafetyStrings
    {
        /// <summary>
        /// None of the six Column texts holds a placeholder, so each can be shown as it stands.
        /// </summary>
        internal static string ColumnName => "Column name";
        internal static string ColumnProjectCRC => "Column project CRC";
        internal static string ColumnTimeStamp => "Column time stamp";
        internal static string ColumnUser => "Column user";
        internal static string ColumnValue => "Column value";
        internal static string ColumnVersionNumber => "Column version number";
        /// <summary>
        /// None of the eighteen ConnectionDiagnosis texts holds a brace, so string.Format inserts
        /// one unchanged when it is passed as an argument, and one used as a format string needs no
        /// escaping.
        /// </summary>
        internal static string ConnectionDiagnosisCommError => "Connection diagnosis comm error";
        internal static string ConnectionDiagnosisConnStartup => "Connection diagnosis conn startup";
        internal static string ConnectionDiagnosisErrorMaster => "Connection diagnosis error master";
        internal static string ConnectionDiagnosisErrorSlave => "Connection diagnosis error slave";
        internal static string ConnectionDiagnosisMasterFailsafe => "Connection diagnosis master failsafe";
        internal static string ConnectionDiagnosisSlaveFailsafe => "Connection diagnosis slave failsafe";
        internal static string ConnectionDiagnosisUnexpectedSessionCommand => "Connection diagnosis unexpected session command";
        internal static string ConnectionDiagnosisUnknownCommand => "Connection diagnosis unknown command";
        internal static string ConnectionDiagnosisWatchdogExpired => "Connection diagnosis watchdog expired";
        internal static string ConnectionDiagnosisWrongApplParam => "Connection diagnosis wrong appl param";
        internal static string ConnectionDiagnosisWrongApplParamLength => "Connection diagnosis wrong appl param length";
        internal static string ConnectionDiagnosisWrongCRC => "Connection diagnosis wrong CRC";
        internal static string ConnectionDiagnosisWrongCommParam => "Connection diagnosis wrong comm param";
        internal static string ConnectionDiagnosisWrongCommParamLength => "Connection diagnosis wrong comm param length";
        internal static string ConnectionDiagnosisWrongCommand => "Connection diagnosis wrong command";
        internal static string ConnectionDiagnosisWrongConnectionID => "Connection diagnosis wrong connection ID";
        internal static string ConnectionDiagnosisWrongData => "Connection diagnosis wrong data";
        internal static string ConnectionDiagnosisWrongFSoEAddress => "Connection diagnosis wrong FSoE address";
        /// <summary>
        /// DiagConnection, DiagData, DiagFSoEAddress, DiagFailSafe, DiagNoError, DiagParameter,
        /// DiagReset and DiagSession are plain texts; only DiagConnectionDiagnosis and
        /// DiagConnectionState hold a placeholder.
        /// </summary>
        internal static string DiagConnection => "Diag connection";
        /// <summary>
        /// Holds exactly one placeholder, {0}, so string.Format needs at least one argument and
        /// throws FormatException with none; shown without formatting, the braces appear literally.
        /// Example: string.Format(DiagConnectionDiagnosis, "x") gives "Diag connection diagnosis:
        /// x".
        /// </summary>
        internal static string DiagConnectionDiagnosis => "Diag connection diagnosis: {0}";
        /// <summary>
        /// The same single-{0} rule as DiagConnectionDiagnosis applies; arguments after the first
        /// are ignored by string.Format.
        /// </summary>
        internal static string DiagConnectionState => "Diag connection state: {0}";
        internal static string DiagData => "Diag data";
        internal static string DiagFSoEAddress => "Diag FSoE address";
        internal static string DiagFailSafe => "Diag fail safe";
        internal static string DiagNoError => "Diag no error";
        internal static string DiagParameter => "Diag parameter";
        internal static string DiagReset => "Diag reset";
        internal static string DiagSession => "Diag session";
        /// <summary>
        /// Both Download texts are fixed messages with no placeholder.
        /// </summary>
        internal static string DownloadCanceled => "Download canceled";
        internal static string DownloadSuccessfull => "Download successfull";
        /// <summary>
        /// None of the twenty Error texts has a placeholder, so string.Format cannot merge a detail
        /// such as a code or a name into them; any detail has to be joined to the text separately.
        /// </summary>
        internal static string ErrorCRC => "Error CRC";
        internal static string ErrorConnectionData => "Error connection data";
        internal static string ErrorDownload => "Error download";
        internal static string ErrorEnableData => "Error enable data";
        internal static string ErrorFBUnknown => "Error fb unknown";
        internal static string ErrorGroupData => "Error group data";
        internal static string ErrorInconsistentData => "Error inconsistent data";
        internal static string ErrorLoggedOut => "Error logged out";
        internal static string ErrorLoginWatchdog => "Error login watchdog";
        internal static string ErrorNoAccess => "Error no access";
        internal static string ErrorOutputMapping => "Error output mapping";
        internal static string ErrorProcessDataInput => "Error process data input";
        internal static string ErrorProcessDataLength => "Error process data length";
        internal static string ErrorProcessDataOutput => "Error process data output";
        internal static string ErrorRepsonseError => "Error repsonse error";
        internal static string ErrorTimeout => "Error timeout";
        internal static string ErrorVersionControl => "Error version control";
        internal static string ErrorWrongPassword => "Error wrong password";
        internal static string ErrorWrongSerialNumber => "Error wrong serial number";
        internal static string ErrorWrongUser => "Error wrong user";
        /// <summary>
        /// The Form texts are plain, with no placeholder.
        /// </summary>
        internal static string FormLogin => "Form login";
        internal static string FormStartProject => "Form start project";
        /// <summary>
        /// The Progress texts have no placeholder either, so a count or a percentage cannot be
        /// formatted into them and has to be added by the caller.
        /// </summary>
        internal static string ProgressDownload => "Progress download";
        internal static string ProgressUpload => "Progress upload";
    }
}
