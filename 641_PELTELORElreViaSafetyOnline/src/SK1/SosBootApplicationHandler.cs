/*
 * Runs the host side of creating a boot application on a safety device as three calls on one
 * handler instance. BeginCreateBootApplication checks the downloaded file dictionary and asks the
 * user to confirm in a pin info dialog. On OK it builds the activate-boot-application service
 * bytes and remembers the device, project, node and parsed app info. ParseActivateBootApplication
 * checks the device's reply against that remembered state and builds a SosBootApplicationInfo.
 * EndCreateBootApplication reports success or failure and clears the state. SosPinInfo and
 * SosBootApplicationInfo are plain holders for that result, and a later Begin expects the same
 * values back as the previous info.
 */
namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    #region [....] 
    using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Compression;
    using PELTELOR.ElreVia.SafetyEditor;
    #endregion [....]

    /// <summary>
    /// Holds state between the three calls of one creation. Begin resets the state and sets it only
    /// when the user confirms, Parse checks against it and sets the parse flag, and End always
    /// resets it in its finally block. So Parse and End throw ArgumentException unless they name
    /// the same device and node as the last confirmed Begin.
    /// </summary>
    [ConditionalActivateMessages("AP.Safety")]
    internal class SosBootApplicationHandler
    {
        #region [....] 
        /// <summary>
        /// Device, project, node and app info of the creation the user last confirmed; Guid.Empty,
        /// empty strings and null mean no creation is pending.
        /// </summary>
        private Guid _guidDeviceObject;
        private string _stProjectName;
        private string _stNodeName;
        private IAppInfo _appInfoText;
        /// <summary>
        /// Set only when ParseActivateBootApplication accepts the reply; EndCreateBootApplication
        /// treats false as an error.
        /// </summary>
        private bool _bParseOk;
        #endregion [....] 

        #region [....] 
        internal SosBootApplicationHandler()
        {
            _guidDeviceObject = Guid.Empty;
            _stProjectName = string.Empty;
            _stNodeName = string.Empty;
            _appInfoText = null;
            _bParseOk = false;
        }
        #endregion [....] 

        #region [....] 
        /// <summary>
        /// Returns true only when the dictionary passes CheckBootAppDictionary and the dialog
        /// result is OK; then abyActivateBootApp holds the service to send and
        /// abyDownloadBootAppInfo the app info bytes. A failed check shows an error message and
        /// returns false without activation bytes. Any other dialog result clears all outputs, and
        /// bUserCancel is true only for Cancel, not for other results such as No.
        /// </summary>
        internal bool BeginCreateBootApplication(Guid guidDeviceObject, string stProjectName, string stNodeName, Dictionary<int, byte[]> dictBootApplication,
                                                 SosBootApplicationInfo baiOldCreateBootApplicationInfo, out byte[] abyActivateBootApp, out byte[] abyDownloadBootAppInfo,
                                                 out bool bIsValidPin, out bool bUserCancel)
        {
            abyActivateBootApp = null;
            abyDownloadBootAppInfo = null;
            bIsValidPin = false;
            bUserCancel = false;

            // Clears anything left from an earlier creation, so Parse or End for that creation
            // fails unless this call is confirmed.
            _guidDeviceObject = Guid.Empty;
            _stProjectName = string.Empty;
            _stNodeName = string.Empty;
            _appInfoText = null;
            _bParseOk = false;

            string stOsVersion = string.Empty;
            IAppInfo appInfoText = null;

            // check input parameter (internal exception in case of wrong code)
            InternalHelper.AssertArgument((guidDeviceObject != Guid.Empty), "guidDeviceObject");
            InternalHelper.AssertArgument((stProjectName != null) && (stProjectName != string.Empty), "stProjectName");
            InternalHelper.AssertArgument((stNodeName != null) && (stNodeName != string.Empty) && (stNodeName.Length < 80), stNodeName);
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo != null, "baiOldCreateBootApplicationInfo");
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.HostName != null, "baiOldCreateBootApplicationInfo.HostName");
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.ProjectName != null, "baiOldCreateBootApplicationInfo.ProjectName");
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.UserName != null, "baiOldCreateBootApplicationInfo.UserName");
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.PinInfo != null, "baiOldCreateBootApplicationInfo.PinInfo");
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.PinInfo.PinCrc != null, "baiOldCreateBootApplicationInfo.PinInfo.PinCrc");
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.PinInfo.PinCreateDate != null, "baiOldCreateBootApplicationInfo.PinInfo.PinCreateDate");
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.PinInfo.PinName != null, "baiOldCreateBootApplicationInfo.PinInfo.PinName");
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.PinInfo.PinRevision != null, "baiOldCreateBootApplicationInfo.PinInfo.PinRevision");
            // The previous info must belong to this device and project and to this host and
            // Windows user, which is exactly what ParseActivateBootApplication writes into the
            // info it returns.
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.DeviceObjectGuid == guidDeviceObject);
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.ProjectName == stProjectName);
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.HostName == InternalHelper.GetUniqueHostID());
            InternalHelper.AssertArgument(baiOldCreateBootApplicationInfo.UserName == InternalHelper.GetWindowsUserName());

            // Either the previous pin belongs to an application object or all four pin strings are
            // empty, as in a freshly constructed SosPinInfo.
            bool bPinNameAndRestEmpty = (baiOldCreateBootApplicationInfo.PinInfo.PinName == string.Empty);
            bPinNameAndRestEmpty = bPinNameAndRestEmpty && (baiOldCreateBootApplicationInfo.PinInfo.PinRevision == string.Empty);
            bPinNameAndRestEmpty = bPinNameAndRestEmpty && (baiOldCreateBootApplicationInfo.PinInfo.PinCrc == string.Empty);
            bPinNameAndRestEmpty = bPinNameAndRestEmpty && (baiOldCreateBootApplicationInfo.PinInfo.PinCreateDate == string.Empty);
            InternalHelper.AssertArgument((baiOldCreateBootApplicationInfo.PinInfo.ApplicationObjectGuid != Guid.Empty) | bPinNameAndRestEmpty);

            InternalHelper.AssertArgument(dictBootApplication != null, "dictBootApplication");

            // check boot app dictionary for completeness, integrity and validity
            if (!CheckBootAppDictionary(dictBootApplication, out bIsValidPin, out stOsVersion, out abyDownloadBootAppInfo, out appInfoText))
            {
                // deny downloading boot app
                SosMessageService.ShowMessage(
                    stNodeName,                                                             // Target name
                    ResourcesSK1.FeedbackInvalidObjectList,
                    "BootApp_DownloadDenied_InvalidObjectList",
                    ElreVia.Core.Messages.Severity.Error,
                    ElreVia.Core.PromptChoice.OK,
                    true);
                return false;
            }

            InternalHelper.DoNothingButRespectCodingRules();

            // ask for user confirmation -> show message box
            InternalApplicationInfoValues internalAppInfo =
                new InternalApplicationInfoValues(baiOldCreateBootApplicationInfo.PinInfo.PinName, baiOldCreateBootApplicationInfo.PinInfo.PinRevision,
                                                   baiOldCreateBootApplicationInfo.PinInfo.PinCrc, baiOldCreateBootApplicationInfo.PinInfo.PinCreateDate);

            DialogResult nResult = DialogResult.Cancel;

            bool bLastDownloadSuccessfull = false;
            // The dialog is told the last download succeeded only when a test manipulation object
            // is set; otherwise false is passed.
            if (SrtsTestHelper.DataManipulationManager != null && SrtsTestHelper.DataManipulationManager.ModulTestObject != null)
            {
                bLastDownloadSuccessfull = true;
            }

            DialogPinInfo dpi = new DialogPinInfo();
            dpi.Initialize(stNodeName, stOsVersion, appInfoText, internalAppInfo, bIsValidPin, false, bLastDownloadSuccessfull);
            nResult = dpi.ShowDialog(SosHelper.FrameForm);

            // When a test manipulation object is set, it replaces the dialog result, cast to a
            // DialogResult, and so decides which branch below runs.
            if (SrtsTestHelper.DataManipulationManager != null && SrtsTestHelper.DataManipulationManager.ModulTestObject != null)
            {
                nResult = (DialogResult)SrtsTestHelper.DataManipulationManager.ModulTestObject;
            }

            if (nResult == DialogResult.OK)
            {
                // user confirmed - create activate boot app service 
                abyActivateBootApp = this.CreateBootAppIndex(abyDownloadBootAppInfo, dictBootApplication, bIsValidPin);

                // Dialog confirmations 3 and 2 are registered for this device;
                // EndCreateBootApplication clears all confirmations for it again.
                SosOnlineController.AddDialogConfirmation(guidDeviceObject, 3);
                SosOnlineController.AddDialogConfirmation(guidDeviceObject, 2);

                // State is stored only on OK, and that stored state is what lets Parse and End
                // accept this device and node.
                _guidDeviceObject = guidDeviceObject;
                _stProjectName = stProjectName;
                _stNodeName = stNodeName;
                _appInfoText = appInfoText;
            }
            else
            {
                // cancel download
                abyActivateBootApp = null;
                abyDownloadBootAppInfo = null;
                bIsValidPin = false;
                bUserCancel = (nResult == DialogResult.Cancel);      // user cancel - not just dialog end with user decline
            }

            return (nResult == DialogResult.OK);
        }

        /// <summary>
        /// Builds the activate boot application service from length and CRC32 (seed 0) entries of
        /// the dictionary files. Meta files are key 2, the app info bytes and, with a valid pin,
        /// key 1. The source file is keys 6 and 0 joined. Aux files are keys 4 and 5 when non-empty
        /// and key 3 when present and non-empty. Relies on CheckBootAppDictionary having confirmed
        /// that keys 0, 2, 4, 5 and 6 are present and non-null.
        /// </summary>
        private byte[] CreateBootAppIndex(byte[] abyBootAppInfo, Dictionary<int, byte[]> dictBootApp, bool bIsValidPin)
        {
            BootAppDesc bootAppDesc = new BootAppDesc();


            uint uiCrc32 = SosHelper.CrcCalculator.CalculateEther32Crc(0, dictBootApp[2]);
            bootAppDesc.AddMetaFile((uint)dictBootApp[2].Length, uiCrc32);

            uiCrc32 = SosHelper.CrcCalculator.CalculateEther32Crc(0, abyBootAppInfo);
            bootAppDesc.AddMetaFile((uint)abyBootAppInfo.Length, uiCrc32);

            // Key 1 is read only with a valid pin, because the dictionary check lets it be absent.
            if (bIsValidPin)
            {
                uiCrc32 = SosHelper.CrcCalculator.CalculateEther32Crc(0, dictBootApp[1]);
                bootAppDesc.AddMetaFile((uint)dictBootApp[1].Length, uiCrc32);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            // join two files and calculate crc as one
            byte[] abyFirstFile = dictBootApp[6];
            byte[] abySecondFile = dictBootApp[0];
            int iTotalLength = abyFirstFile.Length + abySecondFile.Length;
            byte[] abyBootApp = new byte[iTotalLength];
            abyFirstFile.CopyTo(abyBootApp, 0);
            abySecondFile.CopyTo(abyBootApp, abyFirstFile.Length);
            uiCrc32 = SosHelper.CrcCalculator.CalculateEther32Crc(0, abyBootApp);

            bootAppDesc.AddSourceFile((uint)iTotalLength, uiCrc32);

            // Keys 4 and 5 may be empty, and an empty file adds no aux entry, so the aux count
            // covers only non-empty files.
            if (dictBootApp[4].Length != 0)
            {
                uiCrc32 = SosHelper.CrcCalculator.CalculateEther32Crc(0, dictBootApp[4]);
                bootAppDesc.AddAuxFile((uint)dictBootApp[4].Length, uiCrc32);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            if (dictBootApp[5].Length != 0)
            {
                uiCrc32 = SosHelper.CrcCalculator.CalculateEther32Crc(0, dictBootApp[5]);
                bootAppDesc.AddAuxFile((uint)dictBootApp[5].Length, uiCrc32);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            // Key 3 is optional, so unlike keys 4 and 5 its presence and non-null value are
            // checked before reading.
            if (dictBootApp.ContainsKey(3) && dictBootApp[3] != null && dictBootApp[3].Length != 0)
            {
                uiCrc32 = SosHelper.CrcCalculator.CalculateEther32Crc(0, dictBootApp[3]);
                bootAppDesc.AddAuxFile((uint)dictBootApp[3].Length, uiCrc32);
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            // Layout written here: a 16-bit service code 0x9040 and a 16-bit value 36, then eight
            // 32-bit totals from BootAppDesc in exactly this order.
            SrtsServiceWriter srtsService = new SrtsServiceWriter();
            unchecked
            {
                srtsService.WriteUInt16((ushort)0x9040);          // activate boot application 
                srtsService.WriteUInt16((ushort)36);
            }

            srtsService.WriteUInt32((uint)bootAppDesc.NumMetaFiles);
            srtsService.WriteUInt32((uint)bootAppDesc.MetaLength);
            srtsService.WriteUInt32((uint)bootAppDesc.MetaCRC);
            srtsService.WriteUInt32((uint)bootAppDesc.CodeLength);
            srtsService.WriteUInt32((uint)bootAppDesc.CodeCRC);
            srtsService.WriteUInt32((uint)bootAppDesc.NumAuxFiles);
            srtsService.WriteUInt32((uint)bootAppDesc.AuxLength);
            srtsService.WriteUInt32((uint)bootAppDesc.AuxCRC);

            return srtsService.GetBuffer();
        }
        #endregion [....] 

        #region [....] 
        /// <summary>
        /// Accepts the device's reply to the activate service and builds the info of the new boot
        /// application. Throws ArgumentException when an argument is empty or null, or the node
        /// name has 80 or more characters. It also throws when the arguments differ from what the
        /// last confirmed Begin stored or the stored app info lacks a value. A reply that is not
        /// service 0x4001 with reply code 0 and non-null empty data throws as well. _bParseOk is
        /// cleared first, so any throw leaves it false for End.
        /// </summary>
        internal void ParseActivateBootApplication(SosSrtsReply srReply, Guid guidDeviceObject, Guid guidApplication, string stProjectName, string stNodeName, out SosBootApplicationInfo baiBootApplicationInfo)
        {
            baiBootApplicationInfo = null;

            // check input parameter (internal exception in case of wrong code)
            _bParseOk = false;

            if (srReply == null || guidDeviceObject == Guid.Empty || guidApplication == Guid.Empty || string.IsNullOrEmpty(stProjectName) || string.IsNullOrEmpty(stNodeName) || !(stNodeName.Length < 80))
            {
                throw new ArgumentException();
            }

            InternalHelper.DoNothingButRespectCodingRules();

            // check correct input parameter
            if (guidDeviceObject != _guidDeviceObject || stProjectName != _stProjectName || stNodeName != _stNodeName)
            {
                throw new ArgumentException();
            }

            InternalHelper.DoNothingButRespectCodingRules();

            // check internal state
            if ((_appInfoText == null) || (_appInfoText.ValuePinCrc == null) || (_appInfoText.ValueLastChange == null) || (_appInfoText.ValuePinName == null) || (_appInfoText.ValuePinRevision == null))
            {
                throw new ArgumentException();
            }

            InternalHelper.DoNothingButRespectCodingRules();

            if ((srReply.ServiceCode != 0x4001) || (srReply.ReplyCode != 0) || (srReply.GetData() == null) || (srReply.GetData().Length != 0))
            {
                throw new ArgumentException();
            }

            InternalHelper.DoNothingButRespectCodingRules();

            // Host and user are read fresh here and the pin values come from the app info parsed
            // in Begin, so passing this info to a later Begin satisfies its assertions for the
            // same host, user, device and project.
            baiBootApplicationInfo = new SosBootApplicationInfo();
            baiBootApplicationInfo.DeviceObjectGuid = guidDeviceObject;
            baiBootApplicationInfo.HostName = InternalHelper.GetUniqueHostID();
            baiBootApplicationInfo.ProjectName = stProjectName;
            baiBootApplicationInfo.UserName = InternalHelper.GetWindowsUserName();
            baiBootApplicationInfo.PinInfo.ApplicationObjectGuid = guidApplication;
            baiBootApplicationInfo.PinInfo.PinCrc = _appInfoText.ValuePinCrc;
            baiBootApplicationInfo.PinInfo.PinCreateDate = _appInfoText.ValueLastChange;
            baiBootApplicationInfo.PinInfo.PinName = _appInfoText.ValuePinName;
            baiBootApplicationInfo.PinInfo.PinRevision = _appInfoText.ValuePinRevision;
            // Set last, so it is true only when every check above passed.
            _bParseOk = true;
        }

        /// <summary>
        /// Reports failure when bError is set, when Parse did not succeed or when the feedback
        /// check for reply 0x4001 fails. The finally block always returns the handler to the idle
        /// state, even when the argument checks here throw.
        /// </summary>
        internal void EndCreateBootApplication(Guid guidDeviceObject, string stNodeName, bool bError)
        {
            try
            {
                // Confirmations are cleared before the argument checks, so they are removed even
                // when those checks throw.
                SosOnlineController.ClearDialogConfirmations(guidDeviceObject);

                // check input parameter (internal exception in case of wrong code)
                if (guidDeviceObject == Guid.Empty || stNodeName == null || stNodeName == string.Empty || stNodeName.Length >= 80)
                {
                    throw new ArgumentException();
                }

                InternalHelper.DoNothingButRespectCodingRules();

                // check correct input parameter
                if (guidDeviceObject != _guidDeviceObject || stNodeName != _stNodeName)
                {
                    throw new ArgumentException();
                }

                InternalHelper.DoNothingButRespectCodingRules();

                // bError is a value parameter, so widening it here does not change the caller's
                // flag.
                bError = bError || !_bParseOk || !SosOnlineController.CheckReplyFeedback(guidDeviceObject, 0x4001);

                InternalDialogHelper.FeedbackCreateBootApp(bError, stNodeName);
            }
            finally
            {
                _bParseOk = false;
                _guidDeviceObject = Guid.Empty;
                _stProjectName = string.Empty;
                _stNodeName = string.Empty;
                _appInfoText = null;
            }
        }
        #endregion [....] 

        #region [....] 

        ///------------------------------------------------------------------------------
        /// <summary>
        /// Check downloadable content for valid boot application.
        /// Check if dictionary contains all required files.
        /// As a result return pin info text, application info
        /// and whether the pin info is valid.
        /// In case of wrong Pin Info pass empty string.
        /// Return false if some check fails otherwise true.
        /// </summary>
        ///------------------------------------------------------------------------------
        private bool CheckBootAppDictionary(Dictionary<int, byte[]> dictBootApp, out bool bIsValidPin, out string stPinInfo, out byte[] abyAppInfo, out IAppInfo appInfoText)
        {
            bool bResult = false;

            // return values
            bIsValidPin = false;
            stPinInfo = string.Empty;
            abyAppInfo = null;
            appInfoText = null;

            // check input parameter (internal exception in case of wrong code)
            InternalHelper.AssertArgument(dictBootApp != null);

            // Keys 0 and 2 must be non-empty, keys 4, 5 and 6 only need to be present and non-null
            // (empty aux files pass), and keys 1 and 3 are optional.
            if (!dictBootApp.ContainsKey(0) || dictBootApp[0] == null || dictBootApp[0].Length == 0)
            {
                // missing required file
                return false;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            if (!dictBootApp.ContainsKey(2) || dictBootApp[2] == null || dictBootApp[2].Length == 0)
            {
                // missing required file
                return false;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            if (!dictBootApp.ContainsKey(4) || dictBootApp[4] == null)
            {
                // missing required file
                return false;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            if (!dictBootApp.ContainsKey(5) || dictBootApp[5] == null)
            {
                // missing required file
                return false;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            if (!dictBootApp.ContainsKey(6) || dictBootApp[6] == null)
            {
                // missing required file
                return false;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }



            try
            {
                // optional file
                byte[] abyOptionalPinLic = null;
                // An absent or empty key 3 is passed on as null.
                if (dictBootApp.ContainsKey(3) && dictBootApp[3] != null && dictBootApp[3].Length != 0)
                {
                    abyOptionalPinLic = dictBootApp[3];
                }
                else
                {
                    InternalHelper.DoNothingButRespectCodingRules();
                }

                byte[] abyModuleTable = null;
                byte[] abyDeviceOs = null;
                // These lookups cannot fail after the checks above; the asserts only guard that
                // rule.
                InternalHelper.Assert(dictBootApp.TryGetValue(0, out abyModuleTable), new Exception("Unexpected internal error state"));
                InternalHelper.Assert(dictBootApp.TryGetValue(2, out abyDeviceOs), new Exception("Unexpected internal error state"));

                // Only this project state becomes the result; an invalid pin below does not make
                // the check fail.
                bResult = SosHelper.PinUtil.GetDownloadProjectState(abyModuleTable, abyOptionalPinLic, abyDeviceOs);

                if (bResult)
                {
                    // optional file
                    byte[] abyObjectList = null;
                    if (dictBootApp.ContainsKey(1) && dictBootApp[1] != null && dictBootApp[1].Length != 0)
                    {
                        abyObjectList = dictBootApp[1];
                    }
                    else
                    {
                        InternalHelper.DoNothingButRespectCodingRules();
                    }

                    // pin info parsed and decrypted
                    bIsValidPin = SosHelper.PinUtil.GetDownloadPinState(abyObjectList, abyModuleTable, abyOptionalPinLic, out stPinInfo, out abyAppInfo);
                    // With an invalid pin the text is blanked, but abyAppInfo keeps whatever
                    // GetDownloadPinState returned and is still parsed below and handed back to
                    // Begin.
                    if (!bIsValidPin)
                    {
                        stPinInfo = string.Empty;
                    }
                    else
                    {
                        InternalHelper.DoNothingButRespectCodingRules();
                    }

                    // parse and compare content of app info
                    SosHelper.PinUtil.GetAppInfoTexts(abyAppInfo, out appInfoText);
                }
                else
                {
                    InternalHelper.DoNothingButRespectCodingRules();
                }
            }
            catch (Exception exc)
            {
                // Any exception from the pin utilities goes to debug output and turns into a false
                // result with every output reset, so Begin sees only a failed check.
                Debug.WriteLine(exc.Message + " " + exc.StackTrace);
                bResult = false;
                bIsValidPin = false;
                stPinInfo = string.Empty;
                abyAppInfo = null;
                appInfoText = null;
            }

            return bResult;
        }
        #endregion [....] 
    }


    // Pin identity of an application: its object guid and four text values. Each value starts as
    // Guid.Empty or an empty string, the all-empty state that Begin accepts as no previous pin.
    [ConditionalActivateMessages("AP.Safety")]
    #region [....] 
    internal class SosPinInfo
    {
        private Guid _guidApplicationObject = Guid.Empty;
        private string _stPinName = string.Empty;
        private string _stPinRevision = string.Empty;
        private string _stPinCrc = string.Empty;
        private string _stPinCreateDate = string.Empty;

        internal SosPinInfo()
        {
        }


        internal Guid ApplicationObjectGuid
        {
            get
            {
                Guid result = _guidApplicationObject;
                return result;
            }

            set
            {
                _guidApplicationObject = value;
            }
        }


        internal string PinName
        {
            get
            {
                string result = _stPinName;
                return result;
            }

            set
            {
                _stPinName = value;
            }
        }


        internal string PinRevision
        {
            get
            {
                string result = _stPinRevision;
                return result;
            }

            set
            {
                _stPinRevision = value;
            }
        }


        internal string PinCrc
        {
            get
            {
                string result = _stPinCrc;
                return result;
            }

            set
            {
                _stPinCrc = value;
            }
        }


        internal string PinCreateDate
        {
            get
            {
                string result = _stPinCreateDate;
                return result;
            }

            set
            {
                _stPinCreateDate = value;
            }
        }
    }
    #endregion [....] 


    // Record of a created boot application that ties the pin info to device, project, host and
    // Windows user. The constructor creates a SosPinInfo, so PinInfo is non-null unless it is
    // later set to null.
    [ConditionalActivateMessages("AP.Safety")]
    #region [....] 
    internal class SosBootApplicationInfo
    {
        private SosPinInfo _pininfo = null;
        private string _stProjectName = string.Empty;
        private Guid _guidDeviceObject = Guid.Empty;
        private string _stHostName = string.Empty;
        private string _stUserName = string.Empty;


        internal SosBootApplicationInfo()
        {
            _pininfo = new SosPinInfo();
        }


        internal SosPinInfo PinInfo
        {
            get
            {
                SosPinInfo result = _pininfo;
                return result;
            }

            set
            {
                _pininfo = value;
            }
        }


        internal string ProjectName
        {
            get
            {
                string result = _stProjectName;
                return result;
            }

            set
            {
                _stProjectName = value;
            }
        }


        internal Guid DeviceObjectGuid
        {
            get
            {
                Guid result = _guidDeviceObject;
                return result;
            }

            set
            {
                _guidDeviceObject = value;
            }
        }


        internal string HostName
        {
            get
            {
                string result = _stHostName;
                return result;
            }

            set
            {
                _stHostName = value;
            }
        }


        internal string UserName
        {
            get
            {
                string result = _stUserName;
                return result;
            }

            set
            {
                _stUserName = value;
            }
        }
    }
    #endregion [....] 
}
