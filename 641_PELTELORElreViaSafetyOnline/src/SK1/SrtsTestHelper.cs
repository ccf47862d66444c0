/*
 * Provides a test hook that lets subscribers replace incoming telegrams, data, objects and file
 * downloads before the safety code uses them. SrtsTestHelper holds one process-wide
 * SrtsDataManipulationMgr, which the first constructed manager installs. Each Manipulate method
 * wraps its input in an event-args object and raises the matching event. It returns whatever the
 * handlers left in the args, or the input unchanged when nobody subscribed.
 * SosSrtsServiceHandler.CheckReplyTelegram routes reply bytes through ManipulateIncomingTelegram
 * only while a manager is installed and its ModulTestObject is null. Every method and property of
 * the manager except its constructor first calls InternalHelper.VerifyCallingPlugin(true).
 */
using System;

using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    static class SrtsTestHelper
    {
        private static SrtsDataManipulationMgr s_dataManipulationManager = null;

        /// <summary>
        /// The first non-null value wins: assigning a second manager while one is installed is
        /// ignored. Only assigning null clears the slot so that a new one can be installed.
        /// </summary>
        internal static SrtsDataManipulationMgr DataManipulationManager
        {
            get
            {
                return s_dataManipulationManager;
            }
            set
            {
                if (s_dataManipulationManager == null)
                {
                    s_dataManipulationManager = value;
                }
                else if (value == null)
                {
                    s_dataManipulationManager = null;
                }
                else
                {
                    // blind
                    InternalHelper.DoNothingButRespectCodingRules();
                }
            }
        }
    }

    [ConditionalActivateMessages("AP.Safety")]
    public class SrtsDataManipulationMgr
    {
        /// <summary>
        /// An event's handlers share one args object per call, so a later handler sees, and can
        /// overwrite, an earlier handler's change; the last assignment is what the Manipulate
        /// method returns.
        /// </summary>
        public event IncomingObjectEventHandler IncomingObject = null;
        public event IncomingTelegramEventHandler IncomingTelegram = null;
        public event IncomingDataEventHandler IncomingData = null;
        public event BeforeSrtsFileDownloadEventHandler BeforeSrtsFileDownload = null;

        /// <summary>
        /// While this is non-null, CheckReplyTelegram does not pass reply telegrams to
        /// ManipulateIncomingTelegram.
        /// </summary>
        private object _objModulTestObject = null;
        private bool _bDisableSafetyOnlineKeepAlive = false;

        public object ModulTestObject
        {
            get 
            {
                InternalHelper.VerifyCallingPlugin(true);
                 return _objModulTestObject; 
            }
            set 
            {
                InternalHelper.VerifyCallingPlugin(true);
                _objModulTestObject = value;
            }
        }

        /// <summary>
        /// Typed as object but backed by a bool. Assigning a non-bool throws InvalidCastException,
        /// and assigning null throws NullReferenceException on unboxing; the getter returns a boxed
        /// bool.
        /// </summary>
        public object SuppressSrtsKeepAlive
        {
            get
            {
                InternalHelper.VerifyCallingPlugin(true);
                return _bDisableSafetyOnlineKeepAlive;
            }
            set
            {
                InternalHelper.VerifyCallingPlugin(true);
                _bDisableSafetyOnlineKeepAlive = (bool)value;
            }
        }

        #region Api

        /// <summary>
        /// Only the first manager created while the slot is empty installs itself; later instances
        /// are never reached through SrtsTestHelper, so their events do not fire from
        /// CheckReplyTelegram.
        /// </summary>
        public SrtsDataManipulationMgr()
        {
            if (SrtsTestHelper.DataManipulationManager == null)
            {
                SrtsTestHelper.DataManipulationManager = this;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            _bDisableSafetyOnlineKeepAlive = false;
        }

        /// <summary>
        /// Returns ObjectData as the handlers left it, so a handler that sets it to null makes the
        /// caller receive null.
        /// </summary>
        public object ManipulateIncomingObject(object objectData, string stDataIdentifier)
        {
            InternalHelper.VerifyCallingPlugin(true);
            if (IncomingObject != null)
            {
                var incomingObjectEventArgs = new IncomingObjectEventArgs(objectData, stDataIdentifier);

                IncomingObject(this, incomingObjectEventArgs);

                return incomingObjectEventArgs.ObjectData;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            return objectData;
        }

        /// <summary>
        /// Raises IncomingObject with caller-supplied args; the caller reads any change back from
        /// e.
        /// </summary>
        protected virtual void OnIncomingObject(IncomingObjectEventArgs e)
        {
            InternalHelper.VerifyCallingPlugin(true);
            if (IncomingObject != null)
            {
                IncomingObject(this, e);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }

        /// <summary>
        /// Same pattern as ManipulateIncomingObject, but for byte data; DataIdentifier is read-only
        /// to handlers, so only the bytes can be replaced.
        /// </summary>
        public byte[] ManipulateIncomingData(byte[] byData, string stDataIdentifier)
        {
            InternalHelper.VerifyCallingPlugin(true);
            if (IncomingData != null)
            {
                var incomingDataEventArgs = new IncomingDataEventArgs(byData, stDataIdentifier);

                IncomingData(this, incomingDataEventArgs);

                return incomingDataEventArgs.Data;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            return byData;
        }

        protected virtual void OnIncomingData(IncomingDataEventArgs e)
        {
            InternalHelper.VerifyCallingPlugin(true);
            if (IncomingData != null)
            {
                IncomingData(this, e);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }

        /// <summary>
        /// Handlers receive the active service along with the raw reply bytes and may replace the
        /// bytes; CheckReplyTelegram then validates the returned array as if it came from the
        /// device.
        /// </summary>
        public byte[] ManipulateIncomingTelegram(byte[] byData, SosActiveService service)
        {
            InternalHelper.VerifyCallingPlugin(true);
            if (IncomingTelegram != null)
            {
                var incomingTelegramEventArgs = new IncomingTelegramEventArgs(byData, service);

                IncomingTelegram(this, incomingTelegramEventArgs);

                return incomingTelegramEventArgs.Data;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            return byData;
        }

        protected virtual void OnIncomingTelegram(IncomingTelegramEventArgs e)
        {
            InternalHelper.VerifyCallingPlugin(true);
            if (IncomingTelegram != null)
            {
                IncomingTelegram(this, e);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }

        /// <summary>
        /// uiCrcManipulated starts as uiCrc, so it is set even without subscribers. With
        /// subscribers, both the CRC and the stream come from the args, and a changed file name is
        /// not returned.
        /// </summary>
        internal System.IO.Stream ManipulateSrtsFileDownload(uint uiCrc, System.IO.Stream fileStream,
                                                                string stFileName, out uint uiCrcManipulated)
        {
            InternalHelper.VerifyCallingPlugin(true);

            uiCrcManipulated = uiCrc;
            if (BeforeSrtsFileDownload != null)
            {
                var beforeSrtsFileDownloadEventArgs = new BeforeSrtsFileDownloadEventArgs(uiCrc, fileStream, stFileName);

                BeforeSrtsFileDownload(this, beforeSrtsFileDownloadEventArgs);

                uiCrcManipulated = beforeSrtsFileDownloadEventArgs.Crc;
                return beforeSrtsFileDownloadEventArgs.FileStream;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            return fileStream;
        }

        protected virtual void OnBeforeSrtsFileDownload(BeforeSrtsFileDownloadEventArgs e)
        {
            InternalHelper.VerifyCallingPlugin(true);
            if (BeforeSrtsFileDownload != null)
            {
                BeforeSrtsFileDownload(this, e);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }

        #endregion
    }

    /// <summary>
    /// Carries the CRC, file stream and file name of a download. All three are writable, but
    /// ManipulateSrtsFileDownload reads back only Crc and FileStream.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class BeforeSrtsFileDownloadEventArgs : EventArgs
    {
        private uint _uiCrc;
        private string _stFilename = string.Empty;
        private System.IO.Stream _streamFile = null;

        public uint Crc
        {
            get { return _uiCrc; }
            set { _uiCrc = value; }
        }

        public string Filename
        {
            get { return _stFilename; }
            set { _stFilename = value; }
        }

        public System.IO.Stream FileStream
        {
            get { return _streamFile; }
            set { _streamFile = value; }
        }

        public BeforeSrtsFileDownloadEventArgs(uint uiCrc, System.IO.Stream streamFile, string stFilename)
        {
            _uiCrc = uiCrc;
            _stFilename = stFilename;
            _streamFile = streamFile;

        }
    }

    /// <summary>
    /// Both the bytes and the service are writable, yet ManipulateIncomingTelegram returns only
    /// Data.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class IncomingTelegramEventArgs : EventArgs
    {
        private byte[] _byData = null;
        private SosActiveService _service = null;
 
        public IncomingTelegramEventArgs(byte[] byData, SosActiveService service)
        {
            _byData = byData;
            _service = service;
        }

        public byte[] Data
        {
            get { return _byData; }
            set { _byData = value; }
        }

        public SosActiveService Service
        {
            get { return _service; }
            set { _service = value; }
        }
    }

    /// <summary>
    /// Args for ManipulateIncomingData; DataIdentifier has no setter.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class IncomingDataEventArgs : EventArgs
    {
        private byte[] _byData = null;
        private string _stDataIdentifier = string.Empty;

        public IncomingDataEventArgs(byte[] byData, string stDataIdentifier)
        {
            _byData = byData;
            _stDataIdentifier = stDataIdentifier;
        }

        public string DataIdentifier
        {
            get { return _stDataIdentifier; }
        }

        public byte[] Data
        {
            get { return _byData; }
             set { _byData = value; }
        }
    }

    /// <summary>
    /// Args for ManipulateIncomingObject; only ObjectData is writable.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class IncomingObjectEventArgs : EventArgs
    {
        private object _objectData = null;
        private string _stDataIdentifier = string.Empty;

        public IncomingObjectEventArgs(object objectData, string stDataIdentifier)
        {
            _objectData = objectData;
            _stDataIdentifier = stDataIdentifier;
        }

        public string DataIdentifier
        {
            get { return _stDataIdentifier; }
        }

        public object ObjectData
        {
            get { return _objectData; }
            set { _objectData = value; }
        }
    }
}
