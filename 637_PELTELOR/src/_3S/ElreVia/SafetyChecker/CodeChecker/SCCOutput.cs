/*
 * Collects the outcome of a check run. SCCOutputReport gathers prepared messages, counts errors
 * and warnings by severity, records an abort flag and an execution key, and derives Ok and the
 * exported key from these. SCCOutputPreparedMessage holds a severity, key, arguments and a
 * position taken from a position provider when it is built, with read-only accessors.
 * SCCOutputPosition names a place by project handle, object guid and a position value, with a flag
 * telling whether that value is direct.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal;
using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;
using _3S.ElreVia.SafetyEditor;


namespace _3S.ElreVia.SafetyChecker.CodeChecker
{
    [ConditionalActivateMessages("AP.Safety")]
    internal class SCCOutputReport : IReport
    {
        /// <summary>
        /// Null until set through CheckerParams; while it is null, Ok is false.
        /// </summary>
        private     CheckerParams              _chkparms;
        private     bool                       _bAborted           = false;
        /// <summary>
        /// Only AddMesg changes these counts, so messages added straight into CollectedMessages are
        /// not counted.
        /// </summary>
        private     int                        _nNumErrors         = 0;
        private     int                        _nNumWarnings       = 0;
        /// <summary>
        /// A default key until SetExecutionKey replaces it.
        /// </summary>
        private     SExecutionKey             _key                = new SExecutionKey();
        private     List<IPreparedMessage>     _messages           = new List<IPreparedMessage>();

        internal SCCOutputReport()
        {
            _chkparms           = null;
        }

        internal void SetAborted()
        {
            _bAborted = true;
        }

        internal virtual CheckerParams CheckerParams
        {
            get
            { 
                return _chkparms;
            }
            set
            { 
                _chkparms           = value;
            }
        }

        internal void SetExecutionKey(SExecutionKey key)
        {
            _key = key;
        }

        internal void AddMesg(IPreparedMessage mesg)
        {
            _messages.Add (mesg);

            // ERROR and FATAL both count as errors; any severity other than these and WARNING is
            // stored without being counted.
            switch (mesg.Severity)
            {
                case PELTELOR.ElreVia.Core.Messages.Severity.ERROR:
                case PELTELOR.ElreVia.Core.Messages.Severity.FATAL:
                    _nNumErrors++;
                    break;
                case PELTELOR.ElreVia.Core.Messages.Severity.WARNING:
                    _nNumWarnings++;
                    break;
                default:
                    break;
            }
        }

        public bool     Aborted                 { get { return _bAborted; } }
        /// <summary>
        /// For example, with no errors and 3 warnings this is true when WarningsAsErrors is false,
        /// and false when it is true.
        /// </summary>
        public bool     Ok
        { 
            get
            {
                return (   (_chkparms != null)                                          // if we don't have checkerparms, we cannot be ok
                        && !_bAborted                                                   // if we were aborted, we cannot be ok
                        && (_nNumErrors == 0)                                           // if there's an error, we cannot be ok
                        && ((_nNumWarnings == 0) || !_chkparms.WarningsAsErrors)     // if there's warning(s), we also cannot be ok
                       );
            }
        }
        public int      NumErrors               { get { return _nNumErrors;     } }
        public int      NumWarnings             { get { return _nNumWarnings;   } }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<IPreparedMessage>   CollectedMessages       { get { return _messages;       } }
        /// <summary>
        /// Returns null unless Ok, so an aborted report, one with errors, or one without checker
        /// parameters never exports a key.
        /// </summary>
        public byte[]   GetExecutionKey()       { return (Ok ? _key.GenerateCodeHeader() : null);}
    }


    [ConditionalActivateMessages("AP.Safety")]
    internal class SCCOutputPreparedMessage : IPreparedMessage
    {
        private     PELTELOR.ElreVia.Core.Messages.Severity     _severity;
        private     string                  _stKey;
        private     object[]                _astArgs;
        private     IMessagePosition        _pos;       // we extract it from passed IPositionProvider arg
    
        public  PELTELOR.ElreVia.Core.Messages.Severity Severity
        {
            get
            {
                return _severity;
            }
        }
        public  IMessagePosition        Position
        {
            get
            {
                return _pos;
            }
        }
        public string Key
        {
            get
            {
                return _stKey;
            }
        }
        public object[] GetArgs()
        {
            return _astArgs;
        }

        internal SCCOutputPreparedMessage (PELTELOR.ElreVia.Core.Messages.Severity sev, IPositionProvider pp, string stKey, object[] astArgs)
        {
            _severity   = sev;
            _stKey      = stKey;
            _astArgs    = astArgs;
            // A null provider gives a message without a position.
            _pos        = (pp == null) ? null : pp.PPosition;
        }
    }


    [ConditionalActivateMessages("AP.Safety")]
    internal class SCCOutputPosition : IMessagePosition
    {
        private     long        _lPosition;
        private     bool        _bPosIsDirect;
        private     Guid        _guidObject                     = Guid.Empty;
        private     int         _nProjectHandle                 = -1;
    
        /// <summary>
        /// Same as the four-argument constructor with bPosIsDirect set to true.
        /// </summary>
        internal SCCOutputPosition(int nProjectHandle, Guid objectGuid, long nPositionIdOrNeg1)
        {
            _bPosIsDirect       = true;
            _lPosition          = nPositionIdOrNeg1;
            _guidObject         = objectGuid;
            _nProjectHandle     = nProjectHandle;
        }
        /// <summary>
        /// Every field is assigned by both constructors, so the field defaults above never survive
        /// construction.
        /// </summary>
        internal SCCOutputPosition(int nProjectHandle, Guid objectGuid, long nPositionIdOrNeg1, bool bPosIsDirect)
        {
            _bPosIsDirect       = bPosIsDirect;
            _lPosition          = nPositionIdOrNeg1;
            _guidObject         = objectGuid;
            _nProjectHandle     = nProjectHandle;
        }

        public  int         ProjectHandle           { get { return _nProjectHandle;     } }
        public  Guid        ObjectGuid              { get { return _guidObject;         } }
        /// <summary>
        /// Returned exactly as passed in; the class does not check the value, which may be -1.
        /// </summary>
        public  long        Position                { get { return _lPosition;          } }
    }
}
