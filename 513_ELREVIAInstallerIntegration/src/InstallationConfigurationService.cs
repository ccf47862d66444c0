/*
 * Builds an InstallationConfiguration from a product version string and the installed package
 * list, and can return it as indented JSON with Version values written by Json.NET's
 * VersionConverter. The version text comes from an OEM-supplied function when one is registered,
 * otherwise from the product name, bitness and frame version. Any exception there leaves Version
 * null while the package list is still filled.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.PackageManagement;

namespace ELREVIA.InstallerIntegration
{
    [TypeGuid("096AA32C-D0F6-404A-9B72-71885449040E")]
    public class InstallationConfigurationService : IInstallationConfigurationService
    {
        private const string GUID_FRAME_PLUGIN = "55DA38AF-E78A-46ae-915B-7686657F6FAC";
        private readonly Profile _profile;

        /// <summary>
        /// Takes the profile from APEnvironment, which creates the dependency bag on first use; the
        /// other constructor lets the caller supply the profile.
        /// </summary>
        public InstallationConfigurationService()
        {
            _profile = APEnvironment.Profile;
        }

        public InstallationConfigurationService(Profile profile)
        {
            _profile = profile;
        }

        public InstallationConfiguration GetInstallationConfiguration()
        {
            var result = new InstallationConfiguration();
            try
            {
                var frameVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(new Guid(GUID_FRAME_PLUGIN));
                // The profile's version constraint for the same plug-in GUID picks the frame
                // version from those the plug-in cache reports.
                var frameVersion = _profile.GetVersionConstraint(new Guid(GUID_FRAME_PLUGIN)).FindVersionFast(frameVersions);

                if (APEnvironment.Engine.OEMCustomization.HasValue("InstallerIntegration", "ProductId"))
                {
                    // If the registered value is not a Func of that exact shape, Version is left
                    // unset and no fallback runs.
                    if (APEnvironment.Engine.OEMCustomization.GetValue("InstallerIntegration", "ProductId") is Func<string, string, Version, string> productFunction)
                    {
                        result.Version = productFunction(APEnvironment.Engine.OEMCustomization.ProductName, ComponentManager.Singleton.Is64BitProcess ? "x64" : "x86", frameVersion);
                    }
                }
                else // fallback
                {
                    var versionBuilder = new StringBuilder();
                    versionBuilder.Append(APEnvironment.Engine.OEMCustomization.ProductName);
                    versionBuilder.Append(" ");
                    if (ComponentManager.Singleton.Is64BitProcess)
                    {
                        versionBuilder.Append("64 ");
                    }

                    versionBuilder.Append(frameVersion);
                    result.Version = versionBuilder.ToString();
                }
            }
            catch
            {
                result.Version = null;
            }

            var packages = new List<PackageId>();
            var installedPackages = APEnvironment.PackageEngine.GetInstalledPackages();
            if (installedPackages != null)
            {
                foreach (var installedPackage in installedPackages)
                {
                    // Each installed package becomes a PackageId with its version and id; Id2 is
                    // copied only when the package also implements IPackageInstallationInfo6. A
                    // null package collection yields an empty list.
                    var packageId = new PackageId {Version = installedPackage.Version, Key = new PackageKey {Id = installedPackage.Id}};
                    var installationInfo6 = installedPackage as IPackageInstallationInfo6;
                    if (installationInfo6 != null)
                    {
                        packageId.Key.Id2 = installationInfo6.Id2;
                    }

                    packages.Add(packageId);
                }
            }

            result.Packages = packages;

            return result;
        }

        /// <summary>
        /// Get <see cref="InstallationConfiguration"/> as serialized string.
        /// </summary>
        /// <returns>Serialized <see cref="InstallationConfiguration"/></returns>
        public string GetSerializedInstallationConfiguration()
        {
            var installationConfiguration = GetInstallationConfiguration();

            var serializerSettings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter> {new Newtonsoft.Json.Converters.VersionConverter()},
                Formatting = Formatting.Indented
            };

            return JsonConvert.SerializeObject(installationConfiguration, serializerSettings);
        }
    }
}
