/*
 * Runs one login of a safety application onto a device in three steps that share static state.
 * BeforeApplicationLogin opens two memory buffers. SetCurrentDeviceObjectListChunksCallback
 * appends uploaded device data to them by file name. ApplicationLogin compares that data with the
 * project application, picks a login status, shows the matching dialog and reports whether to
 * download and whether to create a boot application. EndApplicationLogin clears the state and
 * withdraws the dialog confirmation that ApplicationLogin registers on success.
 */
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.IO;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    [ConditionalActivateMessages("AP.Safety")]
    static class SosApplicationLogin
    {
        private const string TWOEMPTYLINES = "\r\n\r\n";

        /// <summary>
        /// Set by BeforeApplicationLogin and cleared by ApplicationLogin and EndApplicationLogin;
        /// chunks arriving while it is false are dropped.
        /// </summary>
        static bool s_bIsLoginInProgress;
        /// <summary>
        /// Collects "BAMeta0" chunks, later compared with entry 2 of the project dictionary; null
        /// whenever no login holds it.
        /// </summary>
        static MemoryStream s_memStreamObjectList;
        /// <summary>
        /// Collects "BAMeta1" chunks, later parsed for the device application name and PIN CRC;
        /// null whenever no login holds it.
        /// </summary>
        static MemoryStream s_memStreamBootApp;

        /// <summary>
        /// Asserts that no earlier login left its flag or streams behind, so a login must be
        /// finished by ApplicationLogin or EndApplicationLogin before the next one starts.
        /// </summary>
        internal static void BeforeApplicationLogin() {
            InternalHelper.AssertArgument( !s_bIsLoginInProgress, "s_bIsLoginInProgress" );
            InternalHelper.AssertArgument( s_memStreamObjectList == null, "s_memStreamObjectList" );
            InternalHelper.AssertArgument( s_memStreamBootApp == null, "s_memStreamBootApp" );
            s_bIsLoginInProgress = true;
            s_memStreamObjectList = new MemoryStream();
            s_memStreamBootApp = new MemoryStream();
        }

        internal static void SetCurrentDeviceObjectListChunksCallback( byte[] abyFileData, string stFileName ) {
            InternalHelper.AssertArgument( abyFileData != null, "Param abyFileData" );
            InternalHelper.AssertArgument( stFileName != null, "Param stFileName" );
            
            // The callback can fire outside a login; then the data is ignored without touching the
            // streams.
            if( !s_bIsLoginInProgress ) return;
            
            InternalHelper.DoNothingButRespectCodingRules();
            InternalHelper.AssertArgument( s_memStreamObjectList != null, "State s_memStreamObjectList" );
            InternalHelper.AssertArgument( s_memStreamBootApp != null, "State s_memStreamBootApp" );

            // Chunks are appended in arrival order, so several chunks with the same name are
            // concatenated; any other file name is ignored.
            if( stFileName == "BAMeta0" ) {
                s_memStreamObjectList.Write( abyFileData, 0, abyFileData.Length );
            }else if ( stFileName == "BAMeta1" ) {
                s_memStreamBootApp.Write( abyFileData, 0, abyFileData.Length );
            }else {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }

        /// <summary>
        /// Returns true when the login is accepted, either confirmed by the user or needing no
        /// dialog. bDoDownload is true only after OK in the new, other or modified cases.
        /// </summary>
        internal static bool ApplicationLogin( Guid guidDeviceObject, string stNodeName, Dictionary<int, byte[]> dictProjectApplication,
            out bool bDoDownload, out bool bDoCreateBootApp ) {
            InternalHelper.AssertArgument( s_bIsLoginInProgress, "State s_bIsLoginInProgress equal false" );
            InternalHelper.AssertArgument( s_memStreamObjectList != null, "State s_memStreamObjectList equal null" );
            InternalHelper.AssertArgument( s_memStreamBootApp != null, "State s_memStreamBootApp equal null" );
            InternalHelper.AssertArgument( guidDeviceObject != Guid.Empty, "Param guidDeviceObjectequal Guid.Empty" );
            InternalHelper.AssertArgument( stNodeName != null, "Param stNodeName equal null" );
            InternalHelper.AssertArgument( stNodeName != string.Empty, "Param stNodeName equal string.empty" );
            InternalHelper.AssertArgument( stNodeName.Length < 80, "Param stNodeName to long" );
            String stNewAppName = string.Empty;
            InternalHelper.AssertArgument( dictProjectApplication != null, "Param dictProjectApplication equal null" );
            // Besides checking the project state, this yields the project application name used
            // below for the comparison with the device.
            InternalHelper.AssertArgument( CheckAppDictionary( dictProjectApplication, out stNewAppName ),
                "Exception check SafetyEditor.PinUtil.GetDownloadProjectState" );
            bDoDownload = false;
            // Cleared before the buffers are read so that chunks arriving from now on are dropped
            // by the callback.
            s_bIsLoginInProgress = false;
            SafetyEditor.IAppInfo appinfodev = null;
            // Shrinking Capacity to Length makes GetBuffer return an array of exactly the written
            // bytes; for example 300 bytes in a 512-byte buffer would otherwise yield 212 trailing
            // zero bytes.
            s_memStreamObjectList.Capacity = Convert.ToInt32( s_memStreamObjectList.Length );
            s_memStreamBootApp.Capacity = Convert.ToInt32( s_memStreamBootApp.Length );
            // The arrays are taken before the streams are closed and nulled, and remain usable
            // afterwards.
            byte[] abyDevObjectList = s_memStreamObjectList.GetBuffer();
            byte[] abyDevApp = s_memStreamBootApp.GetBuffer();
            CloseAndDisposeStreams();

            string stDevAppName = string.Empty;
            // If the device bytes cannot be parsed, an empty array is parsed instead and its
            // result is classified like any other; an empty name then selects LOG_INTO_NEW.
            try {
                SosHelper.PinUtil.GetAppInfoTexts( abyDevApp, out appinfodev );
            } catch {
                SosHelper.PinUtil.GetAppInfoTexts( new byte[0], out appinfodev );
            }
            stDevAppName = appinfodev.ValueAppName;
            // An empty device name gives NEW, a different name gives OTHER, and the same name
            // leads to an object list comparison. An equal list gives UNCHANGED, or
            // UNCHANGED_WITH_PINONDEV when the device holds a PIN. A differing list, or a
            // comparison that throws, gives MODIFIED.
            ApplicationLoginStatus eloginstatus = ApplicationLoginStatus.LOG_INTO_NEW;
            if( stDevAppName == string.Empty ) {
                eloginstatus = ApplicationLoginStatus.LOG_INTO_NEW;
            }else if( stNewAppName != stDevAppName ) {
                eloginstatus = ApplicationLoginStatus.LOG_INTO_OTHER;
            }else {
                bool bCompareResult = false;
                try {
                    // Entry 2 is present and non-empty, as CheckAppDictionary asserts it.
                    bCompareResult = SosHelper.PinUtil.CompareObjectLists( dictProjectApplication[2], abyDevObjectList );
                } catch {
                    bCompareResult = false;
                }
                if( bCompareResult ) {
                    // The device counts as holding a PIN only with non-empty boot application
                    // bytes and a non-empty PIN CRC.
                    bool appPINstateplc = abyDevApp != null && abyDevApp.Length != 0 && appinfodev != null && appinfodev.ValuePinCrc != string.Empty;
                    if( appPINstateplc ) {
                        eloginstatus = ApplicationLoginStatus.LOG_INTO_UNCHANGED_WITH_PINONDEV;
                    } else { 
                        eloginstatus = ApplicationLoginStatus.LOG_INTO_UNCHANGED;
                    }
                }else { 
                    eloginstatus = ApplicationLoginStatus.LOG_INTO_MODIFIED;
                }
            }
            bool bDialogResult = false;
            bDoDownload = false;
            bDoCreateBootApp = false;

            string stDialogLabel = string.Empty;
            string stDialogWarning1 = string.Empty;
            string stDialogWarning2 = string.Empty;
            // The three download cases share both warning texts and differ only in the label; the
            // unchanged cases show no such dialog and need no texts.
            switch( eloginstatus ) {
                case ApplicationLoginStatus.LOG_INTO_NEW:
                    stDialogLabel = ResourcesSK1.DialogLabelLoadAppNew;
                    stDialogWarning1 = ResourcesSK1.DialogAuthWarningUnsafeModeNoStop;
                    stDialogWarning2 = ResourcesSK1.DialogAuthWarningUnsafeModeQuestion;
                    break;
                case ApplicationLoginStatus.LOG_INTO_OTHER:
                    stDialogLabel = ResourcesSK1.DialogLabelLoadAppOther;
                    stDialogWarning1 = ResourcesSK1.DialogAuthWarningUnsafeModeNoStop;
                    stDialogWarning2 = ResourcesSK1.DialogAuthWarningUnsafeModeQuestion;
                    break;
                case ApplicationLoginStatus.LOG_INTO_MODIFIED:
                    stDialogLabel = ResourcesSK1.DialogLabelLoadAppModified;
                    stDialogWarning1 = ResourcesSK1.DialogAuthWarningUnsafeModeNoStop;
                    stDialogWarning2 = ResourcesSK1.DialogAuthWarningUnsafeModeQuestion;
                    break;
                case ApplicationLoginStatus.LOG_INTO_UNCHANGED:
                case ApplicationLoginStatus.LOG_INTO_UNCHANGED_WITH_PINONDEV:
                    break;
                default:
                    InternalHelper.Assert( false, new Exception( "Unexpected internal error switch enum" ) );
                    break;
            }
            DialogResult eDialogResult = DialogResult.Cancel;
            // Download cases ask the user with DialogAppLogin. The PIN case shows the PIN info and
            // lets the user accept or cancel, but never downloads. The plain unchanged case is
            // accepted without a dialog.
            switch( eloginstatus ) {
                case ApplicationLoginStatus.LOG_INTO_OTHER:
                case ApplicationLoginStatus.LOG_INTO_NEW:
                case ApplicationLoginStatus.LOG_INTO_MODIFIED:
                    var newappform = new DialogAppLogin();
                    newappform.Initialize( stNodeName, stDialogLabel, stDialogWarning1, stDialogWarning2 );
                    eDialogResult = newappform.ShowDialog( SosHelper.FrameForm );
                    bDialogResult = eDialogResult == DialogResult.OK;
                    bDoDownload = bDialogResult;
                    // A boot application is requested only when the download was confirmed and the
                    // dialog's option is set.
                    bDoCreateBootApp = bDoDownload && newappform.CreateBootApp;
                    break;
                case ApplicationLoginStatus.LOG_INTO_UNCHANGED_WITH_PINONDEV:
                    var pininfoform = new DialogPinInfo();
                    pininfoform.Initialize( stNodeName, string.Empty, appinfodev, null, true, true, false );
                    eDialogResult = pininfoform.ShowDialog( SosHelper.FrameForm );
                    bDialogResult = eDialogResult == DialogResult.OK;
                    bDoDownload = false;
                    break;
                case ApplicationLoginStatus.LOG_INTO_UNCHANGED:
                    bDialogResult = true;
                    bDoDownload = false;
                    break;
                default:
                    InternalHelper.Assert( false, new Exception( "Unexpected internal error switch enum" ) );
                    break;
            }
            if( bDialogResult ) {
                // Confirmation id 6 is removed again by EndApplicationLogin with the same id, so
                // both places must use one value.
                SosOnlineController.AddDialogConfirmation( guidDeviceObject, 6 );
            } else {
                InternalHelper.DoNothingButRespectCodingRules();
            }
            return bDialogResult;
        }

        /// <summary>
        /// Entries 0 and 2 must be present and non-empty; entries 1 and 3 are optional and are
        /// passed on as null when missing or empty. Returns the download project state and gives
        /// the application name taken from the PIN data.
        /// </summary>
        private static bool CheckAppDictionary( Dictionary<int, byte[]> dictApp, out String stAppName ) {
            bool bResult = false;
            stAppName = string.Empty;
            InternalHelper.AssertArgument( dictApp.ContainsKey( 0 ), "Param dictProjectApplication contains no key Ieccode" );
            InternalHelper.AssertArgument( dictApp[0] != null, "Param dictProjectApplication key Ieccode equal null" );
            InternalHelper.AssertArgument( dictApp[0].Length != 0, "Param dictProjectApplication key Ieccode empty" );
            InternalHelper.AssertArgument( dictApp.ContainsKey( 2 ), "Param dictProjectApplication contains no key objectlist" );
            InternalHelper.AssertArgument( dictApp[2] != null, "Param dictProjectApplication key objectlist equal null" );
            InternalHelper.AssertArgument( dictApp[2].Length != 0, "Param dictProjectApplication key objectlist empty" );
            try {
                byte[] abyProjectAppijc = null;
                if( dictApp.ContainsKey( 3 ) &&
                    dictApp[3] != null &&
                    dictApp[3].Length != 0 ) {
                    abyProjectAppijc = dictApp[3];
                } else {
                    InternalHelper.DoNothingButRespectCodingRules();
                }
                byte[] abyProjectApppin = null;
                if( dictApp.ContainsKey( 1 ) &&
                    dictApp[1] != null &&
                    dictApp[1].Length != 0 ) {
                    abyProjectApppin = dictApp[1];
                } else {
                    InternalHelper.DoNothingButRespectCodingRules();
                }
                byte[] abyIecCode = null;
                byte[] abyObjectList = null;
                // The assertions above already guarantee both keys; TryGetValue is used only to
                // fetch the arrays.
                InternalHelper.Assert( dictApp.TryGetValue( 0, out abyIecCode ), 
                    new Exception( "Unexpected internal error state" ) );
                InternalHelper.Assert( dictApp.TryGetValue( 2, out abyObjectList ), 
                    new Exception( "Unexpected internal error state" ) );
                bResult = SosHelper.PinUtil.GetDownloadProjectState( abyIecCode, abyProjectAppijc, abyObjectList );

                string appdatapin = string.Empty;
                byte[] abyIecPin;
                // The PIN bytes produced here are parsed into app info, and its name becomes
                // stAppName.
                SosHelper.PinUtil.GetDownloadPinState( abyProjectApppin, abyIecCode, abyProjectAppijc, out appdatapin, out abyIecPin );
                SafetyEditor.IAppInfo appinfo;
                SosHelper.PinUtil.GetAppInfoTexts( abyIecPin, out appinfo );
                stAppName = appinfo.ValueAppName;
            } catch (Exception e ) {
                throw new System.ArgumentException("Exception check SafetyEditor.PinUtil calls", e);
            }
            return bResult;
        }

        /// <summary>
        /// Ends a login whatever its result; streams already released by ApplicationLogin are
        /// skipped because CloseAndDisposeStreams checks for null.
        /// </summary>
        internal static void EndApplicationLogin( Guid guidDeviceObject ) {
            InternalHelper.AssertArgument( guidDeviceObject != Guid.Empty, "Param guidDeviceObject equal empty" );
            s_bIsLoginInProgress = false;
            CloseAndDisposeStreams();
            SosOnlineController.RemoveDialogConfirmation( guidDeviceObject, 6 );
        }

        /// <summary>
        /// The null checks let it run more than once, and nulling the fields lets the next
        /// BeforeApplicationLogin pass its assertions.
        /// </summary>
        private static void CloseAndDisposeStreams() {
            if( s_memStreamObjectList != null ) {
                s_memStreamObjectList.Close();
                s_memStreamObjectList.Dispose();
                s_memStreamObjectList = null;
            } else {
                InternalHelper.DoNothingButRespectCodingRules();
            }
            if( s_memStreamBootApp != null ) {
                s_memStreamBootApp.Close();
                s_memStreamBootApp.Dispose();
                s_memStreamBootApp = null;
            } else {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }

        /// <summary>
        /// LOG_INTO_NEW is also the initial status in ApplicationLogin before the classification
        /// runs.
        /// </summary>
        [ConditionalActivateMessages( "AP.Safety" )]
        internal enum ApplicationLoginStatus : int {
            LOG_INTO_OTHER = 0,
            LOG_INTO_NEW = 1,
            LOG_INTO_MODIFIED = 2,
            LOG_INTO_UNCHANGED = 3,
            LOG_INTO_UNCHANGED_WITH_PINONDEV = 4
        }
    }
}
