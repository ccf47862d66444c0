/*
 * Supplies optional debug logging for sub-node communication and a holder for sub-node check
 * results. Two command-line options give the log file path and whether to append;
 * ServiceDebugHelper reads them and turns numeric error codes into readable log lines. Logger
 * writes those lines with a time stamp to a file and disables itself, turning Log into a no-op,
 * when it has no path or cannot confirm the file exists. Log calls on one Logger are serialized by
 * a lock.
 */
using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
    internal enum GlobalReplyTags
    {
        TAG_ERROR = 0xFF7F,
        TAG_EXTERROR_INFO = 0xFF7E,
        TAG_USER_NOTIFY = 0xFF7D,
        TAG_SERVICE_RESULT = 0x0001,
    }

    #region Debug helpers

    /// <summary>
    /// Extension option LOG file
    /// </summary>
    [TypeGuid("{84CE674E-258C-4125-9565-90A79B148C8D}")]
    class OptionLogFile : ICommandLineOptionDescription
    {
        /// <summary>
        /// Option key read by ServiceDebugHelper.GetLogPath; its value is used as the log file
        /// path.
        /// </summary>
        internal const string CMD_NAME = "SNCLog";
        #region ICommandLineOptionDescription Members

        public bool Unique
        {
            get { return false; }
        }

        public string CmdName
        {
            get { return CMD_NAME; }
        }

        public string CmdDescription
        {
            get { return "Writes log file containing service hand shake information. Used for debugging"; }
        }

        public bool Mandatory
        {
            get { return false; }
        }

        public string AliasFor
        {
            get { return string.Empty; }
        }

        public string DefaultValue
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Accepts every value without checking, so a bad path only shows up when the log file is
        /// opened.
        /// </summary>
        public void Check(string value)
        {
            
        }
        #endregion
    }

    /// <summary>
    /// When writing a log file (COOption SNCWriteLog) should th log flile be created new oder should it be appended?
    /// </summary>
    [TypeGuid("{E10B4FDC-0E63-40C7-B2D2-E15B31267FDD}")]
    class OptionLogFileAppend : ICommandLineOptionDescription
    {
        /// <summary>
        /// Option key read by ServiceDebugHelper.DoLogAppend.
        /// </summary>
        internal const string CMD_NAME = "SNCLogAppend";
        #region ICommandLineOptionDescription Members

        public bool Unique
        {
            get { return false; }
        }

        public string CmdName
        {
            get { return CMD_NAME; }
        }

        public string CmdDescription
        {
            get { return "When a log file is written append (true) create a new one (false)."; }
        }

        public bool Mandatory
        {
            get { return false; }
        }

        public string AliasFor
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Matches the fallback in DoLogAppend, so a missing or unreadable value both mean append.
        /// </summary>
        public string DefaultValue
        {
            get { return "true"; }
        }

        public void Check(string value)
        {

        }
        #endregion
    }

    /// <summary>
    /// Helper class for SNC debug file generation
    /// </summary>
    static class ServiceDebugHelper
    {
        internal static string GetLogPath()
        {
            // The returned value is passed on unchanged; a null path makes Logger disable itself.
            return APEnvironment.Engine.CommandLineManager.GetOption(OptionLogFile.CMD_NAME);
        }

        internal static bool DoLogAppend()
        {
            bool bAppend;
            // TryParse fails on null or on text other than true/false (ignoring case), and then
            // the log is appended to. Example: "yes" appends, "False" starts a new file.
            if(!bool.TryParse(APEnvironment.Engine.CommandLineManager.GetOption(OptionLogFileAppend.CMD_NAME), out bAppend))
            {
                bAppend = true;
            }

            return bAppend;
        }

        internal static void DbgWriteGlbError(Logger logger, ushort usCommand, ushort usBusType, string szAddress, ushort usError, uint nId)
        {
            // CheckSubNode gets a fixed prefix; every other command is labeled as a transmit
            // service and carries the request id.
            string szCommand;
            if (usCommand == SubNodeCommCommands.CheckSubNode)
            {
                szCommand = "SNC -> GLOBERR CheckSubNodeSvc";
            }
            else
            {
                szCommand = string.Format("SNC -> GLOBERR TransmitSvc Id {0}", nId);
            }

            // Cases mix SubNodeServiceErrors (1 to 3) and Level7ReplyErrors (768 to 771); the
            // values do not overlap, so one switch covers both. Example: 771 logs "service is
            // incomplete". Zero logs nothing, and any other code is logged with just its number.
            switch (usError)
            {
                //SNC service provider specific
                case SubNodeServiceErrors.ErrDrvNotRegistered:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the F-SPS driver instance is not registered at the SNC service provider!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeServiceErrors.ErrServiceSizeMismatch:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the received service length does not match with the one of the service header !!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeServiceErrors.ErrServiceSizeNotSynced:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the buffer sizes of the standard SPS and the F-SPS are not synchronized yet!!", szCommand, usBusType, szAddress, usError);
                    break;

                //RTS / standard spec
                case Level7ReplyErrors.ErrL7Incomplete: 
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: service is incomplete!!", szCommand, usBusType, szAddress, usError);
                    break;
                case Level7ReplyErrors.ErrL7TagMissing:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: tag is missing!!", szCommand, usBusType, szAddress, usError);
                    break;
                case Level7ReplyErrors.ErrL7UnknownCmd:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: service command is unknown!!", szCommand, usBusType, szAddress, usError);
                    break;
                case Level7ReplyErrors.ErrL7UnknownCmdGroup:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: service group is unknown!!", szCommand, usBusType, szAddress, usError);
                    break;

                case SubNodeServiceErrors.Ok:
                    break;

                //all above -> user defined
                default:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}!!", szCommand, usBusType, szAddress, usError);
                    break;
            }
        }

        internal static void LogSvcError(Logger logger, ushort usCommand, ushort usBusType, string szAddress, ushort usError, uint nId)
        {
            // Same prefix rule as DbgWriteGlbError, but marked RET because these codes come back
            // in the service reply.
            string szCommand;
            if (usCommand == SubNodeCommCommands.CheckSubNode)
            {
                szCommand = "SNC -> RET CheckSubNodeSvc";
            }
            else
            {
                szCommand = string.Format("SNC -> RET TransmitSvc {0}", nId);
            }

            // Maps SubNodeSrvReplyErrors 0x0001 to 0x0014 to messages. Example: 0x000E logs the
            // send block timeout text. Ok (0) stays silent, and unlisted codes get the generic
            // line.
            switch (usError)
            {
                case SubNodeSrvReplyErrors.ErrFailed:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: non specific error while handling the service!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrAddressInvalid:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the F-SPS address is invalid!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrServiceProviderNotInitialized:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the SNC service provider is not fully initialized!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrServiceProviderStart:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the SNC service handler could not be registered at the RTS service handler!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrDriverInvalid:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the F-SPS driver instance is invalid and could not be registered at the SNC service provider!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrDriverAlreadyRegistered:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the F-SPS driver instance is already registered at the SNC service provider !!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrDriverMismatch:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the service was forwarded to the wrong F-SPS driver instance!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrBushandlerNotInitialized:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the underlying bus handler is not fully initialized!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrReaderFailed:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the service could not be read!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrWriterFailed:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the reply to a SNC service could not be written!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrCommNotOpen:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the communication channel to the F-SPS could not be opened!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrFSpsService2Big:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the safety online service is larger than the current communication buffer!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrFSpsSend:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the safety online service could not be sent to the F-SPS!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrFSpsSendTimeout:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the safety online service could not be sent to the F-SPS due to block timeout!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrFSpsSendAndReopen:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the safety online service could not be sent and the communication channel could not be opened again!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrFSpsReply:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the reply to a safety online service could not be read from the F-SPS!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrFSpsReplyTimeout:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the reply to a safety online service could not be read from the F-SPS due to block / message timeout!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrFSpsState:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: undefined state in the communication loop of the internal bus handler!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrScanFailed:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the scan of the F-SPS failed!!", szCommand, usBusType, szAddress, usError);
                    break;
                case SubNodeSrvReplyErrors.ErrScanTimeout:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}: the scan of the F-SPS timed out!!", szCommand, usBusType, szAddress, usError);
                    break;

                //success
                case SubNodeSrvReplyErrors.Ok:
                    break;

                //all above -> user defined
                default:
                    logger.Log("{0}: busType:{1}, adr:{2}, error:{3}!!", szCommand, usBusType, szAddress, usError);
                    break;
            }
        }
    }

    /// <summary>
    /// Helper class for logging
    /// </summary>
    class Logger
    {
        private readonly string _sPath;

        /// <summary>
        /// A null path disables the logger. Exceptions from FileInfo, Delete or directory and file
        /// creation are not caught here and reach the caller.
        /// </summary>
        internal Logger(string sPath, bool bAppend)
        {
            if (sPath == null)
            {
                _sPath = null;

                return;
            }

            //try to create/open/overwrite the file
            FileInfo fInf = new FileInfo(sPath);
            if (fInf.Exists)
            {
                // An existing file is kept when appending; otherwise it is deleted and created
                // again empty.
                if (!bAppend)
                {
                    fInf.Delete();
                    // The file existed, so its directory should exist; CreateDirectory does
                    // nothing for an existing directory.
                    Directory.CreateDirectory(fInf.DirectoryName);
                    AuthFile.Create(fInf.FullName);
                }
                _sPath = sPath;
            }
            else
            {
                // A missing file is created directly, or after its directory has been created.
                if (fInf.Directory.Exists)
                {
                    //create a new log file
                    PELTELOR.ElreVia.Utilities.AuthFile.Create(sPath);

                    _sPath = sPath;
                }
                else
                {
                    Directory.CreateDirectory(fInf.DirectoryName);
                    AuthFile.Create(fInf.FullName);
                    _sPath = sPath;
                }
            }

            // The final check disables logging whenever the file cannot be confirmed, even after a
            // creation call.
            if (!AuthFile.Exists(_sPath))
            {
                _sPath = null;
                return;
            }
        }

        /// <summary>
        /// Serializes Log calls on this instance so that concurrent lines neither interleave nor
        /// open the file at the same time.
        /// </summary>
        private readonly Object locker = new Object();

        internal void Log(string sMessage, params object[] args)
        {
            // A disabled logger returns before taking the lock or touching the file system.
            if (string.IsNullOrEmpty(_sPath))
            {
                return;
            }

            lock (locker)
            {
                try
                {
                    //try to open the appropriate file
                    using (PELTELOR.ElreVia.Utilities.AuthFileStream authFS = AuthFile.Open(_sPath, FileMode.Append))
                    {
                        using (StreamWriter swLog = new StreamWriter(authFS))
                        {
                            //append the log 
                            string sLogMsg = string.Empty;
                            try
                            {
                                // Formatting happens only when arguments are given, so a message
                                // with literal braces and no arguments is written as is. A bad
                                // format string with arguments is caught below and becomes an
                                // error line.
                                if (args != null && args.Length > 0)
                                {
                                    sLogMsg = string.Format(sMessage, args);
                                }
                                else
                                {
                                    sLogMsg = sMessage;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                sLogMsg = string.Format("Error add line '{0}', see error for details: '{1}'", sMessage, ex.Message);
                            }
                            finally
                            {
                                // Runs whether or not formatting failed, so one line is always
                                // attempted; the stamp is HH:mm:ss with no date.
                                string szTimeStamp = DateTime.Now.ToString("HH:mm:ss");
                                swLog.WriteLine(string.Format("{0} {1}", szTimeStamp, sLogMsg));
                                swLog.Close();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }
        }
    }
    #endregion //debug helpers

    #region Internal classes

    /// <summary>
    /// Represents the check information of the a sub node.
    /// </summary>
    internal class CheckSubNodeSrvResult
    {
        private UInt16 _usBusDrvID;
        private string _szAddress;
        private bool _bAlive;
        private UInt16 _usError;
        private bool _bUkownError;

        /// <summary>
        /// Starts with no bus driver (0), an empty address, not alive, error 0 and no unknown-error
        /// flag, so a result left unfilled reads as an idle node with no error.
        /// </summary>
        internal CheckSubNodeSrvResult()
        {
            _usBusDrvID = 0;
            _szAddress = string.Empty;
            _bAlive = false;
            _usError = 0;
            _bUkownError = false;
        }

        public UInt16 BusDrvID
        {
            get { return _usBusDrvID; }
            set { _usBusDrvID = value; }
        }

        public string Address
        {
            get { return _szAddress; }
            set { _szAddress = value; }
        }

        public bool Alive
        {
            get { return _bAlive; }
            set { _bAlive = value; }
        }

        public UInt16 Error
        {
            get { return _usError; }
            set { _usError = value; }
        }

        public bool UnkownError
        {
            get { return _bUkownError; }
            set { _bUkownError = value; }
        }
    }
    #endregion
}
