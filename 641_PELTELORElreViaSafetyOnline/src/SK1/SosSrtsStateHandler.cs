/*
 * Decodes the device's application status reply into device state, application state, mode flags
 * and log entry numbers, and builds a short operation mode text for display.
 * ParseApplicationStatusReply reads the fields in a fixed order from the reply data. It then joins
 * the mode text from GetUserOpMode with the state text from GetOpState, which appends a spinner
 * character from GetAnimationString. The spinner index and last update time are static, so every
 * call in the process advances the same animation.
 */
namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    using System;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.CompilerUtilities;

    using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;

    [ConditionalActivateMessages("AP.Safety")]
    internal static class SosSrtsStateHandler
    {
        /// <summary>
        /// Eight spinner frames: the same four characters twice.
        /// </summary>
        private static readonly char[] s_validStateAnimationItems = new char[] { '-', '\\', '|', '/', '-', '\\', '|', '/' };
        private static int s_nValidStateAnimationIndex = 0;
        private static long s_nLastUpdateTicks = 0L;


        /// <summary>
        /// Throws ArgumentException when the reply is null, is not service 0x0502, has a reply code
        /// other than 1, or the blob id read under head 0xA000 is not 12.
        /// </summary>
        internal static void ParseApplicationStatusReply(SosSrtsReply srReply, out SrtsOnlineDeviceState onlineDeviceState,
                                                         out SrtsOnlineApplicationState onlineApplicationState,
                                                         out bool bOnlineForceActive, out bool bOnlineDebugMode, out bool bOnlineTeleAccess,
                                                         out bool bDebugBootApplication, out string stOperationMode,
                                                         out UInt32 uiLastDevLogEntry, out UInt32 uiLastAppLogEntry)
        {
            onlineDeviceState = SrtsOnlineDeviceState.UNDEFINED;
            onlineApplicationState = SrtsOnlineApplicationState.INVALID;
            bOnlineForceActive = false;
            bOnlineDebugMode = true;
            bOnlineTeleAccess = false;
            bDebugBootApplication = false;
            stOperationMode = string.Empty;

            uiLastDevLogEntry = 0;
            uiLastAppLogEntry = 0;

            // check input parameter
            if ((srReply == null) || (srReply.ServiceCode != 0x0502))
            {
                throw new ArgumentException();
            }

            InternalHelper.DoNothingButRespectCodingRules();

            // analyze reply code and process result
            if (1 == srReply.ReplyCode)
            {
                SrtsSafetyReader data = new SrtsSafetyReader(srReply.GetData());

                // The expected blob id 40960 refers 0xA000
                ushort usBlobId = data.ReadBlobHead(0xA000);

                if (12 != usBlobId)
                {
                    throw new ArgumentException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
                }

                InternalHelper.DoNothingButRespectCodingRules();

                // Field order in the data: a 32-bit checksum, then 16-bit device state, user
                // operation mode, application state and force flag, then the device and
                // application log entry numbers as 32-bit values.
                uint iVarchecksum = data.ReadUInt32();

                // check device state
                onlineDeviceState = (SrtsOnlineDeviceState)data.ReadUInt16();

                SrtsUserOperationMode onlineUserOpMode = (SrtsUserOperationMode)data.ReadUInt16();
                // Every mode except SAFE and SAFE_UNCONFIRMED counts as debug, including
                // DEBUG_BOOT_APP and unknown values; tele access is SAFE_UNCONFIRMED only.
                bOnlineDebugMode = ((onlineUserOpMode != SrtsUserOperationMode.SAFE) && (onlineUserOpMode != SrtsUserOperationMode.SAFE_UNCONFIRMED));
                bOnlineTeleAccess = (onlineUserOpMode == SrtsUserOperationMode.SAFE_UNCONFIRMED);

                // check application state
                onlineApplicationState = (SrtsOnlineApplicationState)data.ReadUInt16();
                // Any non-zero value means force active.
                bOnlineForceActive = data.ReadUInt16() > 0;

                // Remote Diagnosis Backoffice data
                uiLastDevLogEntry = data.ReadUInt32();
                uiLastAppLogEntry = data.ReadUInt32();

                bDebugBootApplication = (onlineUserOpMode == SrtsUserOperationMode.DEBUG_BOOT_APP);

                stOperationMode = GetUserOpMode(onlineUserOpMode) + GetOpState(onlineDeviceState, bOnlineForceActive, bOnlineTeleAccess);
            }
            else
            {
                throw new ArgumentException(ResourcesSK1.FeedbackErrOnlineOperationAborted);
            }
        }

        /// <summary>
        /// IDLE and SYSTEMERROR give a mode word, LOADING and both OPERATION states give none, and
        /// any other state returns an empty string. Example: IDLE, not forced, without tele access
        /// gives " - " plus the idle text, a space and " x" with x the spinner frame. With tele
        /// access the frame part drops, leaving a trailing space.
        /// </summary>
        private static string GetOpState(SrtsOnlineDeviceState state, bool bForceActive, bool bTeleAccess)
        {
            string stMode = string.Empty;
            // Called before the state check, so the spinner advances even when the result is
            // discarded or tele access blanks it.
            string strAnimate = GetAnimationString();
            if (state == SrtsOnlineDeviceState.IDLE)
            {
                stMode = ResourcesSK1.OpStateIdle;
            }
            else if (state == SrtsOnlineDeviceState.LOADING)
            {
                stMode = string.Empty;
            }
            else if (state == SrtsOnlineDeviceState.SYSTEMERROR)
            {
                stMode = ResourcesSK1.OpStateSysError;
            }
            else if ((state == SrtsOnlineDeviceState.OPERATION_BA) || (state == SrtsOnlineDeviceState.OPERATION_DL))
            {
                stMode = string.Empty;
            }
            else
            {
                return string.Empty;
            }


            if (bTeleAccess)
            {
                // no animation in case of tele access
                strAnimate = string.Empty;
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }

            string strResult;
            // append text if not empty
            if (stMode == string.Empty)
            {
                if (bForceActive)
                {
                    strResult = " " + ResourcesSK1.OpStateForceActive + " " + strAnimate;
                }
                else
                {
                    strResult = strAnimate;
                }
            }
            else
            {
                if (bForceActive)
                {
                    strResult = " - " + stMode + " " + ResourcesSK1.OpStateForceActive + " " + strAnimate;
                }
                else
                {
                    strResult = " - " + stMode + " " + strAnimate;
                }
            }
            return strResult;
        }

        /// <summary>
        /// Unknown modes give an empty string.
        /// </summary>
        private static string GetUserOpMode(SrtsUserOperationMode onlineUserOpMode)
        {
            string stMode = string.Empty;
            switch (onlineUserOpMode)
            {
                case SrtsUserOperationMode.SAFE: stMode = ResourcesSK1.OpModeSafety; break;                  // S
                case SrtsUserOperationMode.SAFE_UNCONFIRMED: stMode = ResourcesSK1.OpModeTeleAccess; break;      // T
                case SrtsUserOperationMode.DEBUG: stMode = ResourcesSK1.OpModeDebug; break;              // M
                case SrtsUserOperationMode.DEBUG_BOOT_APP: stMode = ResourcesSK1.OpModeDebugBootApp; break;      // B
                default: break;
            }
            return stMode;
        }

        /// <summary>
        /// DateTime ticks are 100 ns, so 1,200,000 ticks is 120 ms. Calls more than 120 ms apart
        /// return the current frame and step the index, while closer calls repeat it. Example:
        /// index 7 after 150 ms returns " /" and wraps the index to 0.
        /// </summary>
        private static string GetAnimationString()
        {
            string result = " ";

            long ticks = DateTime.Now.Ticks;

            // Get the ticks
            if (ticks - s_nLastUpdateTicks > 1200000)
            {
                // Get the next valid animation item
                result += s_validStateAnimationItems[s_nValidStateAnimationIndex];

                ++s_nValidStateAnimationIndex;

                s_nLastUpdateTicks = DateTime.Now.Ticks;

                if (s_nValidStateAnimationIndex == s_validStateAnimationItems.Length)
                {
                    s_nValidStateAnimationIndex = 0;
                }
                else
                {
                    InternalHelper.DoNothingButRespectCodingRules();
                }
            }
            else
            {
                // Show the current animation item
                result += s_validStateAnimationItems[s_nValidStateAnimationIndex];
            }

            return result;
        }
    }
}
