/*
 * Registers one trend recording target setting, remove_notvisible_handle in the trendrecording
 * section, once all system instances are available. Registration happens only when the language
 * model manager plug-in resolves to version 3.5.18 or newer. The manager and provider methods are
 * found by reflection, by name and parameter count. The setting carries add-on information made of
 * the package id, the package name and the minimum package version 4.5.0.0.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Linq;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using System.Reflection;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    [TypeGuid("{BE5A8283-5039-4F5D-8D1C-A07EABF41632}")]
    [SystemInterface("PELTELOR.ElreVia.TrendRecordingObjects.TargetSettingsProvider")]
    public class TargetSettingsProvider : ISystemInstanceRequiresInitialization
    {
        private readonly Guid LanguageModelMgrId = new Guid("{F0B1693D-58CA-4ef3-A79F-D3CB923FF030}");

        private readonly Guid PackageId = new Guid("{3328F7BD-A81C-4F41-8EE9-4D5A588A4882}");
        private readonly string PACKAGE_NAME = "ELREVIA Visualization";

        private readonly Version NO_VERSION = new Version(0, 0, 0, 0);

        private const string DOC_RemoveHandle = "With this setting it is possible to close the Trend DB handles when it is no longer displayed on a Visualization.";

        public void OnAllSystemInstancesAvailable()
        {
            // string.Format has no placeholders here, so the result is the plain concatenation
            // trendrecording\remove_notvisible_handle.
            string path = string.Format(Targetsettings.PATH_BASE + "\\" + Targetsettings.KEY_REMOVEHANDLE);
            // The default 0 equals what Targetsettings.RemoveHandle returns when the setting can't
            // be read. NO_VERSION is passed as the required runtime version, and an empty string
            // as the runtime component requirements.
            this.AddTargetSettingForAddon(PackageId, new Version("4.5.0.0"), path, Targetsettings.DEFAULT_REMOVEHANDLE, DOC_RemoveHandle, "", NO_VERSION);
        }

        private void AddTargetSettingForAddon(Guid gdPackageId, Version minimumPackageVersion, string stPath, object defaultValue, string stDocumentation, string stRtlCmpRequirements, Version requiredRtsVersion)
        {

            // The profile's version constraint picks one of the installed plug-in versions, and
            // nothing is registered below 3.5.18.
            IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(LanguageModelMgrId);

            if (APEnvironment.Profile.GetVersionConstraint(LanguageModelMgrId).FindVersionFast(versions) >= new Version(3, 5, 18, 0)) //>=3.5.18
            {
                var targetSettingsProvider = APEnvironment.TargetSettingsProvider;
                var targetSettingsManager = APEnvironment.TargetSettingsMgr;

                var addOnInformationCreationMethod = targetSettingsManager.GetType().GetMethod("CreateAddOnInformation", BindingFlags.Public | BindingFlags.Instance);
                // Among the public six-parameter CreateSetting methods, this picks the one not
                // returning IRegisteredTargetSetting; First throws InvalidOperationException when
                // no such method exists.
                var settingsCreateionMethod = targetSettingsManager.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .Where(m => m.Name == "CreateSetting" && m.GetParameters().Length == 6)
                    .First(m => m.ReturnType != typeof(IRegisteredTargetSetting));

                var addSettingsMethod = targetSettingsProvider.GetType().GetMethod("AddSetting", BindingFlags.Public | BindingFlags.Instance);

                // If the add-on or AddSetting method is missing, nothing is registered and no
                // error is reported.
                if (addOnInformationCreationMethod != null && settingsCreateionMethod != null && addSettingsMethod != null)
                {
                    // Argument arrays must match the reflected signatures: add-on info takes the
                    // package guid, name and minimum version; the setting takes path, default,
                    // documentation, runtime requirements, runtime version and the add-on info;
                    // AddSetting takes the setting and null.
                    var addOnInformation = addOnInformationCreationMethod.Invoke(targetSettingsManager, new object[] { gdPackageId, PACKAGE_NAME, minimumPackageVersion });

                    var setting = settingsCreateionMethod.Invoke(targetSettingsManager, new object[] { stPath, defaultValue, stDocumentation, stRtlCmpRequirements, requiredRtsVersion, addOnInformation });
                    addSettingsMethod.Invoke(targetSettingsProvider, new object[] { setting, null });
                }

            }
        }
    }
}
