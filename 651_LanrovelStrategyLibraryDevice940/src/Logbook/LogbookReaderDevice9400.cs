/*
 * Reads a device's logbook line by line over a GCI connection and reports progress to an observer.
 * Read clears the abort flag and calls Initialize to pick the text language and open the
 * connection. It then loops over ReadValue until an empty line, a failed read or an Abort request
 * ends it, moving currentState through SetState so the observer sees each change. ReadValue
 * fetches one raw line and caches its error text. On first use it calls IdentifyDeviceType, which
 * decides from a device parameter whether counters are kept or forced to 1.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies;
using Microsoft.Practices.Unity;
using Lanrovel.Model.Device;
using System.Threading;

namespace Lanrovel.StrategyLibrary.Device9400.Logbook {
    #region Klasse: LogbookReaderDevice9400
    [StrategyComponent]
    public class LogbookReaderDevice9400 : ILogbookStrategy, IDeviceStrategy {
        /// <summary>
        /// Unknown until IdentifyDeviceType sees a non-empty name. After that it stays set for the
        /// rest of this reader's life.
        /// </summary>
        private enum DeviceType {
            Unknown,
            WithEventTypeCounter,
            WithoutEventTypeCounter
        }
        #region Felder
        /// <summary>
        /// Used only as the progress total while reading; the loop itself is not bounded by it.
        /// </summary>
        private const int LogbookMaxLines = 400;

        private readonly ITracing tracing;
        private IGciConnection gciConnection;
        /// <summary>
        /// Language code sent with log text requests. It stays 255 when the UI culture is none of
        /// the three handled by Initialize.
        /// </summary>
        private byte currentLanguage = (byte) 255;
        /// <summary>
        /// Cache of trimmed texts keyed by the full error code. It is kept across Read calls and
        /// not cleared when the language changes.
        /// </summary>
        private readonly Dictionary<uint, string> errorTexts = new Dictionary<uint, string>();

        private DeviceType deviceType = DeviceType.Unknown;

        private LogbookReaderState currentState;
        private bool abortPending;
        private readonly object logbookLock = new object();
        #endregion

        #region Konstruktor/Destruktor
        public LogbookReaderDevice9400() {
            tracing = SystemManager.GetTracing(this);
        }
        #endregion

        #region Properties
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        [Dependency]
        public IGciManager GCIManager { get; set; }

        public IDevice Device { get; set; }
        #endregion

        #region Implementierung von ILogbookStrategy

        #region Methoden
        public ILogbook Read(ILogbookReaderObserver subscriber) {
            uint lineNumber = 0;

            var logbook = new LogbookDevice9400();
            // Cleared on each run so an Abort from an earlier read does not stop this one.
            abortPending = false;

            subscriber.OnStateChanged(LogbookReaderState.Starting, null, null);

            Initialize();
            SetState(LogbookReaderState.Reading, subscriber);

            // Only SetState changes the state here, and each exit path sets a final state before
            // it breaks.
            while(currentState == LogbookReaderState.Reading) {
                if(abortPending) {
                    SetState(LogbookReaderState.Aborting, subscriber);
                    break;
                }

                // Post-increment means lineNumber already counts the lines requested, so after
                // reading index 0 it is 1, and the progress calls use that count.
                var readValue = ReadValue(lineNumber++);
                if(readValue == null) {
                    SetState(LogbookReaderState.Faulted, subscriber);
                    break;
                }

                // A line whose error code and seconds are both 0 marks the end of the recorded
                // entries.
                if(readValue.ErrorCode == 0 && readValue.TimeStampSeconds == 0) {
                    SetState(LogbookReaderState.Completed, subscriber);
                    break;
                }
                // Entries the logbook already contains are neither added nor reported, and
                // progress is not updated for them.
                if(!logbook.Contains(readValue)) {
                    lock(logbookLock) {
                        logbook.AddItem(readValue);
                    }
                    subscriber.OnItemRead(readValue);
                    subscriber.OnProgressChanged(LogbookMaxLines, Convert.ToInt32(lineNumber));
                }
            }
            // Reports the lines requested as both done and total, so progress ends full however
            // the loop ended.
            subscriber.OnProgressChanged(Convert.ToInt32(lineNumber), Convert.ToInt32(lineNumber));

            return logbook;
        }
        #endregion

        #region Properties
        public ReadOnlyCollection<LogbookColumn> LogbookColumns {
            get {
                // Builds a throwaway logbook only to reuse its column definitions.
                return new LogbookDevice9400().Columns;
            }
        }
        #endregion

        #region Methoden
        public void Abort() {
            // Only sets a flag. Read sees it at the start of its next loop pass, after the line in
            // progress has been handled.
            abortPending = true;
        }
        #endregion

        #region Implementierung von ILogbookConversionStrategy

        #region Methoden
        public ILogbookItem ConvertToLogbookItem(object data) {
            return null;
        }
        #endregion

        #endregion

        #region Deletion logbook 
        #region Properties
        public bool CanDeleteLogbook {
            get {
                return true;
            }
        }
        #endregion

        #region Methoden
        public IResult<bool> DeleteLogbook() {
            throw new NotImplementedException();
        }
        #endregion
        #endregion

        #endregion

        #region Methoden
        private void Initialize() {
            // Maps three UI culture LCIDs to language codes 0, 2 and 1. Any other culture keeps
            // the earlier value.
            switch(Thread.CurrentThread.CurrentUICulture.LCID) {
                case 0x0409:
                    currentLanguage = 0;
                    break;
                case 0x040c:
                    currentLanguage = 2;
                    break;
                case 0x0407:
                    currentLanguage = 1;
                    break;
            }
            // ReadValue uses this connection, so Initialize has to run before the first line is
            // read.
            gciConnection = GCIManager.GetGciConnection(Device);
        }

        private LogbookItemDevice9400 ReadValue(uint line) {
            try {
                uint errorCode;
                uint powerUpTime;
                ushort rtcTimeStampMS;
                uint rtcTimeStampS;
                byte eventTypeCounter;

                // The index is cast to ushort, so an index past 65535 would wrap around to a low
                // line.
                var logLine = GCIManager.GetLogLineByIndex(gciConnection, (ushort) line);
                if(logLine != null) {
                    errorCode = logLine.ErrorCode;
                    powerUpTime = logLine.PowerUpTime;
                    rtcTimeStampMS = logLine.RtcTimestampMS;
                    rtcTimeStampS = logLine.RtcTimestampS;
                    eventTypeCounter = logLine.EventTypeCounter;
                }
                else {
                    return null;
                }

                string text = null;
                // Texts are looked up only when both the error code and the seconds are non-zero.
                if(errorCode != 0 && rtcTimeStampS != 0) {
                    if(errorTexts.ContainsKey(errorCode)) {
                        text = errorTexts[errorCode];
                        text = text.TrimEnd('\0');
                    }
                    else {
                        var logText = GCIManager.GetLogText(gciConnection, errorCode, currentLanguage);
                        if(logText != null) {
                            // Stored with trailing NUL characters trimmed. The text variable is
                            // filled from the cache further down.
                            errorTexts.Add(errorCode, logText.LogText.TrimEnd('\0'));
                        }
                        else {
                            // Somehow the device is not able to return the text for the error - this may occur sometimes and has to be handled, 
                            // so let the first part of the uploader work correctly
                            // otherwise it will return null and the whole uploading process breaks up
                            return new LogbookItemDevice9400(lineNumber: line, errorCode: errorCode, powerUpTime: powerUpTime, timeStampSeconds: rtcTimeStampS, timeStampMilliSeconds: rtcTimeStampMS, eventTypeCounter: eventTypeCounter, text: "Unknown error text");
                        }
                    }
                }

                // A failed attempt leaves the type Unknown, so identification is retried on every
                // line until it succeeds. The early return for a missing text skips this step, so
                // that item keeps its raw counter.
                if(deviceType == DeviceType.Unknown) {
                    IdentifyDeviceType();
                }
                if(deviceType == DeviceType.WithoutEventTypeCounter) {
                    // Counters from such devices are replaced with 1, so duplicate detection and
                    // ordering then rest on error code and timestamps alone.
                    eventTypeCounter = 1;
                }

                // Picks up a text cached in this call or an earlier one. Codes with no lookup,
                // such as zero, end up as an empty string below.
                if(errorTexts.ContainsKey(errorCode)) {
                    text = errorTexts[errorCode];
                }

                if(text == null) {
                    text = string.Empty;
                }

                return new LogbookItemDevice9400(lineNumber: line, errorCode: errorCode, powerUpTime: powerUpTime, timeStampSeconds: rtcTimeStampS, timeStampMilliSeconds: rtcTimeStampMS, eventTypeCounter: eventTypeCounter, text: text);
            }
            catch {
                return null;
            }
        }

        private void IdentifyDeviceType() {
            var name = string.Empty;
            try {
                // Writes 0 to one parameter before reading another. If the write reports an error
                // the type stays Unknown, but an exception here is only traced and the read still
                // follows.
                var result = ParameterCommunication.WriteUInt(Device, new CodeId(171, 0), 0);
                if(result.HasError) {
                    return;
                }
            } catch (Exception e) {
                tracing.Exception(e);
            }

            try {
                var nameResult = ParameterCommunication.ReadString(Device, new CodeId(167, 0));
                if(nameResult.HasError) {
                    return;
                }
                name = nameResult.ResultObject;
            } catch (Exception e) {
                tracing.Exception(e);
            }

            try {
                if(!string.IsNullOrEmpty(name)) {
                    // Names with fewer than six '$'-separated parts mark a device without
                    // counters; for example, 'a$b$c' splits into three parts. An empty or unread
                    // name leaves the type Unknown.
                    if(name.Split(new char[] {'$'}).Length < 6) {
                        deviceType = DeviceType.WithoutEventTypeCounter;
                    }
                    else {
                        deviceType = DeviceType.WithEventTypeCounter;
                    }
                }
            } catch (Exception e) {
                tracing.Exception(e);
            }
        }

        private void SetState(LogbookReaderState value, ILogbookReaderObserver observer) {
            // Notifies only on a real change, so repeated calls with the same state send nothing.
            if(currentState != value) {
                currentState = value;
                observer.OnStateChanged(currentState, null, null);
            }
        }
        #endregion
    }
    #endregion
}
