/*
 * Reads a device's runtime password policy into a RuntimePasswordPolicy and writes one back,
 * through the IOnlineDeviceSecurity given to Initialize or to the internal constructor. A device
 * that exposes a runtime version is gated on it. A failed read falls back to the device's volatile
 * policy copy when there is one.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.PasswordPolicy
{
    [TypeGuid("{F1361FDC-4460-4A44-BED6-72B3A9CDCB58}")]
    public class RuntimePasswordPolicyService : IRuntimePasswordPolicyService
    {
        private IOnlineDeviceSecurity _onlDevSec;
        readonly Version MINIMUM_VERSION = new Version("3.5.16.0");

        public RuntimePasswordPolicyService() { }

        internal RuntimePasswordPolicyService(IOnlineDeviceSecurity onlDevSec)
        {
            Initialize(onlDevSec);
        }

        public void Initialize(IOnlineDeviceSecurity onlDevSec)
        {
            // Null is refused here. Without this call the field stays null, and reading then
            // returns a default policy that is off.
            _onlDevSec = onlDevSec ?? throw new ArgumentNullException("onlDevSec");
        }

        public IRuntimePasswordPolicy ReadPasswordPolicySettings()
        {
            var isVersionNecessary = false;
            if (_onlDevSec is IOnlineDevice17 onlDev)
            {
                var version = onlDev.RuntimeSystemVersion;
                if (version == null || version < MINIMUM_VERSION)
                {
                    return null;
                }

                isVersionNecessary = version >= new Version(3, 5, 19, 0);
            }

            var rpPolicy = new RuntimePasswordPolicy();
            try
            {
                rpPolicy.PasswordPolicyActive = isVersionNecessary;
                rpPolicy.InitializeFromSecuritySettings(_onlDevSec?.ReadSecuritySettings());
            }
            catch
            {
                // Any exception while reading lands here; the fallback policy carries only the
                // eight password-rule fields.
                if (_onlDevSec is IOnlineDeviceWithVolatilePasswordPolicy onlDevWithVolatilePasswordPolicy
                    && onlDevWithVolatilePasswordPolicy.HasRuntimePasswordPolicySettings)
                {
                    return new RuntimePasswordPolicy(onlDevWithVolatilePasswordPolicy.RuntimePasswordPolicySettings);
                }

                return null;
            }

            return rpPolicy;
        }

        public bool WritePasswordPolicySettings(IRuntimePasswordPolicy pwpolsettings)
        {
            if (_onlDevSec == null || pwpolsettings == null)
            {
                return false;
            }

            // Reads the current list first, so only differing entries are changed and flagged
            // before the whole list is sent.
            var settings = _onlDevSec.ReadSecuritySettings();
            pwpolsettings.UpdateSecuritySettings(settings);
            _onlDevSec.SendSecuritySettings(settings, true);
            return true;
        }
    }
}
