/*
 * Routes safety prompts and holds the data types that go with them. When there is no frame form or
 * messages are suppressed, ShowMessage never opens a dialog: it returns a PromptResult preset on
 * the test data manipulation manager, or else writes to debug output and returns the default
 * result. Otherwise it asks the override handler if one is set, or shows a modal
 * SafetyMessageForm, and a preset PromptResult still wins over what the user chose. BootAppDesc
 * keeps a count, total length and running CRC for meta and aux files and a single length and CRC
 * for the code file, filled through its Add methods. The file also holds help topic paths and an
 * immutable holder of four string values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Variables;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Outline;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.LibraryManagement;
using PELTELOR.ElreVia.UserAdministrationControl;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
using PELTELOR.ElreVia.Core.IntegratedHelp;


namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    #region static safety message service
    /// <summary>
    /// StaticSafetyMessageService: Shows safety messages, either through an overriding handler, through the safety message form,
    /// or - without frame form or with suppressed messages - through the test manipulation manager and the debug output.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public static class StaticSafetyMessageService
    {
        /// <summary>
        /// Process-wide flag: when true, ShowMessage takes the no-dialog path even if a frame form
        /// exists.
        /// </summary>
        private static bool s_bSuppressMessages;
        /// <summary>
        /// Used only when a frame form exists and messages are not suppressed; it then replaces the
        /// SafetyMessageForm entirely.
        /// </summary>
        private static Safety.ISafetyMessageServiceHandler s_overrideMessageServiceObject;

        /// <summary>
        /// Used in order to disable the showing of the common blueMB.
        /// </summary>
        static public bool SuppressMessages
        {
            get { return s_bSuppressMessages; }
            set { s_bSuppressMessages = value; }
        }

        /// <summary>
        /// Used in order to use customer own MB 
        /// </summary>
        static public Safety.ISafetyMessageServiceHandler OverrideMessageServiceObject
        {
            get { return s_overrideMessageServiceObject; }
            set { s_overrideMessageServiceObject = value; }
        }

        #region ShowMessage
        /// <summary>
        /// The headless check comes first, so with no frame form or suppressed messages neither the
        /// override handler nor the form is ever reached.
        /// </summary>
        static public PromptResult ShowMessage(string stNodeName, string stMessage, string stMessageKey, Severity severity, bool bIsFromYellowCode,
            PromptChoice choice, PromptResult defaultResult)
        {
            PromptResult prompt;

            //we have no frame form
            if ((SosHelper.FrameForm == null) || (s_bSuppressMessages == true))
            {
                //Test manipulation possible
                if (SrtsTestHelper.DataManipulationManager != null)
                {
                    //test manipulation result available
                    if ((SrtsTestHelper.DataManipulationManager.ModulTestObject != null) &&
                        (SrtsTestHelper.DataManipulationManager.ModulTestObject is PromptResult))
                    {
                        // A PromptResult stored as the test object short-circuits everything, so
                        // this path writes nothing to debug output.
                        prompt = (PromptResult)SrtsTestHelper.DataManipulationManager.ModulTestObject;
                        //return
                        return prompt;
                    }
                    else
                    {
                        // Without a preset result, node name, message and key are passed to the
                        // manager under the "StoreShowMessageConfiguration" tag before falling
                        // through to the default result.
                        IList<string> animations = new List<string> { stNodeName, stMessage, stMessageKey };

                        SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject(animations, "StoreShowMessageConfiguration");
                    }
                }
                // Output has the form "[" + severity name + "] " + message; severity, choice and
                // yellow-code flag do not otherwise affect the headless result.
                Debug.WriteLine("[" + severity.ToString() + "] " + stMessage);
                return defaultResult;
            }

            //use overriden object (by customer) to show the MB
            if ((s_overrideMessageServiceObject != null) && (s_overrideMessageServiceObject != null))
            {
                // The node name is not passed on, so a custom handler only sees message, key,
                // severity, yellow-code flag, choice and default.
                prompt = s_overrideMessageServiceObject.HandleMessage(stMessage, stMessageKey, severity, bIsFromYellowCode, choice, defaultResult);
            }
            else
            {
                // Set to true whenever the manager holds any test object, even one that is not a
                // PromptResult.
                bool isAutomationRelease = false;

                if ((SrtsTestHelper.DataManipulationManager != null) &&
                    (SrtsTestHelper.DataManipulationManager.ModulTestObject != null))
                {
                    isAutomationRelease = true;
                }

                SafetyMessageForm form = new SafetyMessageForm(stNodeName, stMessage, severity, bIsFromYellowCode,
                    choice, defaultResult, isAutomationRelease);
                // Blocks until the form closes, with the frame form as its owner.
                form.ShowDialog(SosHelper.FrameForm);

                //Test manipulation possible
                if ((SrtsTestHelper.DataManipulationManager != null) &&
                    (SrtsTestHelper.DataManipulationManager.ModulTestObject != null) &&
                    (SrtsTestHelper.DataManipulationManager.ModulTestObject is PromptResult))
                {
                    // After the dialog closes, a preset PromptResult replaces whatever the user
                    // picked in the form.
                    prompt = (PromptResult)SrtsTestHelper.DataManipulationManager.ModulTestObject;
                }
                else
                {
                    prompt = form.SafetyMessageFormResult;
                }
            }

            //return
            return prompt;
        }
        #endregion
    }
    #endregion

    #region online help topics
    /// <summary>
    /// Each value names a help file and a page inside it, joined by "::/".
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal static class SrtsOnlineHelpTopics
    {
        #region Fields

        internal static readonly string DIALOG_AUTHENTICATION = "ELREVIA_Safety.chm::/sil3_online_ba_setpw.htm";
        internal static readonly string DIALOG_PIN_INFO = "ELREVIA_Safety.chm::/sil3_pinning.htm";
        internal static readonly string DIALOG_RENAME = "ELREVIA_Safety.chm::/sil3_cmd_change_device_name.htm";
        internal static readonly string DIALOG_CONNECT = "ELREVIA_Safety.chm::/sil3_online_connect_ack.htm";
        internal static readonly string DIALOG_DISCONNECT = "ELREVIA_Safety.chm::/sil3_online_logout.htm";
        /// <summary>
        /// Points to the same page as DIALOG_AUTHENTICATION.
        /// </summary>
        internal static readonly string DIALOG_CREATE_PASSWORD = "ELREVIA_Safety.chm::/sil3_online_ba_setpw.htm";

        #endregion
    }
    #endregion

    #region BootAppDescr
    /// <summary>
    /// Summarises the files of a boot application: the meta and aux groups each collect a count, a
    /// summed length and a chained CRC, while code holds exactly one file's length and CRC.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    public class BootAppDesc
    {
        /// <summary>
        /// All eight fields are uint, so lengths summed by AddMetaFile and AddAuxFile are limited
        /// to the uint range.
        /// </summary>
        private uint _uiNumMetaFiles;
        private uint _uiTotalMetaFilesLen;
        private uint _uiMetaCRC32;

        private uint _uiCodeLen;
        private uint _uiCodeCRC32;

        private uint _uiNumAuxFiles;
        private uint _uiTotalAuxFilesLen;
        private uint _uiAuxCRC32;

        #region public
        /// <summary>
        /// Starts every counter, length and CRC at zero; each running CRC is seeded from this zero.
        /// </summary>
        public BootAppDesc()
        {
            _uiNumMetaFiles = 0;
            _uiTotalMetaFilesLen = 0;
            _uiMetaCRC32 = 0;
            _uiCodeLen = 0;
            _uiCodeCRC32 = 0;
            _uiNumAuxFiles = 0;
            _uiTotalAuxFilesLen = 0;
            _uiAuxCRC32 = 0;
        }

        /// <summary>
        /// Each call increments the count, adds the size and passes the previous running CRC
        /// together with the file CRC to Helper.CalcCrcFromUInt; for example, sizes 100 and 200
        /// give NumMetaFiles 2 and MetaLength 300.
        /// </summary>
        public void AddMetaFile(uint uiFileSize, uint uiFileCRC32)
        {
            ++_uiNumMetaFiles;
            _uiTotalMetaFilesLen += uiFileSize;
            _uiMetaCRC32 = Helper.CalcCrcFromUInt(_uiMetaCRC32, uiFileCRC32);
        }

        /// <summary>
        /// Meant to be called once: the assert only runs in debug builds, and a second call simply
        /// overwrites length and CRC.
        /// </summary>
        public void AddSourceFile(uint uiFileSize, uint uiFileCRC32)
        {
            // A first file whose size and CRC are both zero leaves the fields at zero, so a later
            // call still passes this check.
            Debug.Assert(_uiCodeLen == 0 && _uiCodeCRC32 == 0);
            _uiCodeLen = uiFileSize;
            _uiCodeCRC32 = uiFileCRC32;
        }

        /// <summary>
        /// Works like AddMetaFile but updates the separate aux count, length and CRC.
        /// </summary>
        public void AddAuxFile(uint uiFileSize, uint uiFileCRC32)
        {
            ++_uiNumAuxFiles;
            _uiTotalAuxFilesLen += uiFileSize;
            _uiAuxCRC32 = Helper.CalcCrcFromUInt(_uiAuxCRC32, uiFileCRC32);
        }

        /// <summary>
        /// This and the other getters return the current totals, which stay zero until the matching
        /// Add method has run.
        /// </summary>
        public uint NumMetaFiles
        {
            get
            {
                return _uiNumMetaFiles;
            }
        }

        public uint MetaLength
        {
            get
            {
                return _uiTotalMetaFilesLen;
            }
        }

        public uint MetaCRC
        {
            get
            {
                return _uiMetaCRC32;
            }
        }

        public uint CodeLength
        {
            get
            {
                return _uiCodeLen;
            }
        }

        public uint CodeCRC
        {
            get
            {
                return _uiCodeCRC32;
            }
        }

        public uint NumAuxFiles
        {
            get
            {
                return _uiNumAuxFiles;
            }
        }

        public uint AuxLength
        {
            get
            {
                return _uiTotalAuxFilesLen;
            }
        }

        public uint AuxCRC
        {
            get
            {
                return _uiAuxCRC32;
            }
        }
        #endregion
    }
    #endregion

    
    /// <summary>
    /// Helper class watch value
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class InternalApplicationInfoValues
    {
        /// <summary>
        /// Each value is fixed by the constructor and has no setter; the empty-string initialisers
        /// are replaced there.
        /// </summary>
        private string _stPinName = string.Empty;
        /// <summary>
        /// Is the PinName
        /// </summary>
        internal string ValuePinName
        {
            get { return this._stPinName; }
        }

        private string _stPinRevision = string.Empty;
        /// <summary>
        /// Is the PinRevison
        /// </summary>
        internal string ValuePinRevision
        {
            get { return this._stPinRevision; }
        }

        private string _stPinCrc = string.Empty;
        /// <summary>
        /// Is the PinCrc
        /// </summary>
        internal string ValuePinCrc
        {
            get { return this._stPinCrc; }
        }

        private string _stLastChange = string.Empty;
        /// <summary>
        /// Is the last Check-In
        /// </summary>
        internal string ValueLastChange
        {
            get { return this._stLastChange; }
        }

        /// <summary>
        /// Constructor get all values
        /// </summary>
        /// <param name="stPinName">The pin name</param>
        /// <param name="stPinRevision">The pin revision</param>
        /// <param name="stPinCrc">The crc</param>
        /// <param name="stPinLastChange">The last change</param>
        public InternalApplicationInfoValues(string stPinName, string stPinRevision, string stPinCrc, string stPinLastChange)
        {
            // Arguments are stored as given without checks, so a null argument leaves that
            // property null.
            this._stPinName = stPinName;
            this._stPinRevision = stPinRevision;
            this._stPinCrc = stPinCrc;
            this._stLastChange = stPinLastChange;
        }
    }
    
}
