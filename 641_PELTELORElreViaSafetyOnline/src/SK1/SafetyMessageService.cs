/*
 * Exposes the safety message API as an instance while keeping every piece of state in
 * StaticSafetyMessageService, so the suppression flag and the override handler are shared by all
 * instances. ShowMessage and SetOverrideMessageServiceHandler first call
 * InternalHelper.VerifyCallingPlugin(false). The two getters and the SuppressMessages setter skip
 * that check.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.DataObjects;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyOnline.SK1.Internal;

namespace PELTELOR.ElreVia.SafetyOnline.SK1
{
    [TypeGuid("{F573966E-A065-46F8-BCD6-AE635AA8ADD8}")]
    [ConditionalActivateMessages("AP.Safety")]
    public class SafetyMessageService : Safety.ISafetyMessageService
    {
        #region Api

        public SafetyMessageService()
        {
        }

        public PromptResult ShowMessage(string stNodeName, string stMessage, string stMessageKey, Severity severity,
                                        bool bIsFromYellowCode, PromptChoice choice, PromptResult defaultResult)
        {
            InternalHelper.VerifyCallingPlugin(false);

            PromptResult result = StaticSafetyMessageService.ShowMessage(string.Empty, stMessage, stMessageKey, severity, bIsFromYellowCode,
                                                                         choice, defaultResult);

            return result;
        }

        /// <summary>
        /// Reads and writes the static flag directly, so setting it through one instance changes it
        /// for every caller.
        /// </summary>
        public bool SuppressMessages
        {
            get { return StaticSafetyMessageService.SuppressMessages; }
            set { StaticSafetyMessageService.SuppressMessages = value; }
        }

        public void SetOverrideMessageServiceHandler(ISafetyMessageServiceHandler overrideMesssageServiceObject)
        {
            InternalHelper.VerifyCallingPlugin(false);

            // Replaces any previous override for all instances, and
            // GetOverrideMessageServiceHandler then returns this same object.
            StaticSafetyMessageService.OverrideMessageServiceObject = overrideMesssageServiceObject;
        }

        public ISafetyMessageServiceHandler GetOverrideMessageServiceHandler()
        {
            ISafetyMessageServiceHandler handler = StaticSafetyMessageService.OverrideMessageServiceObject;
            return handler;
        }

        #endregion
    }
}
