/*
 * Provides helpers used by the installer integration. They filter inspection details and GUIDs
 * through an optional OEM filter, classify add-on actions and build the JSON fragments and search
 * criteria strings passed to the installer. Several builders emit escaped quotes (\") so that
 * their output can be nested as a string value inside outer JSON. The deployment server builder
 * writes a JSON array whose fields depend on the installer version.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using _3S.ElreVia.PackageManagement;
using ELREVIA.InstallerIntegration.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ELREVIA.InstallerIntegration
{
    internal static class Extensions
    {
        /// <summary>
        /// Keeps only details that belong to a package, meaning the owning package ID is not empty.
        /// </summary>
        internal static IEnumerable<ProjectInspectionDetail> Packages(this ProjectInspectionDetail[] details)
            => details.Where(pid => pid.OwningPackageID != Guid.Empty);

        /// <summary>
        /// A null detail counts as not excluded. The owning package ID is checked when it is set;
        /// otherwise the detail's own type GUID is checked.
        /// </summary>
        internal static bool IsExcludedFromInspection(this ProjectInspectionDetail detail)
        {
            if (detail == null)
            {
                return false;
            }
            return detail.OwningPackageID != Guid.Empty ? detail.OwningPackageID.IsExcludedFromInspection() : detail.TypeGuid.IsExcludedFromInspection();
        }

        /// <summary>
        /// The OEM value, when it is a Func&lt;Guid, bool&gt;, returns true for GUIDs to keep, and
        /// exclusion is its negation. If the value is missing or has another type, nothing is
        /// excluded.
        /// </summary>
        internal static bool IsExcludedFromInspection(this Guid guidToCheck)
        {
            if (APEnvironment.Engine.OEMCustomization.HasValue(
                "InstallerIntegration",
                "FilterAddOnGuid"))
            {
                Func<Guid, bool> guidFilterFunc = APEnvironment.Engine.OEMCustomization.GetValue(
                    "InstallerIntegration",
                    "FilterAddOnGuid") as Func<Guid, bool>;

                if (guidFilterFunc != null)
                {
                    return !guidFilterFunc(guidToCheck);
                }
            }

            return false;
        }

        /// <summary>
        /// Only IAddOnInformation2 instances carry an action type; any other add-on counts as
        /// neither shadowing nor downgrading.
        /// </summary>
        internal static bool ShadowsOrDowngrades(this IAddOnInformation addonInfo)
        {
            IAddOnInformation2 ai2 = addonInfo as IAddOnInformation2;
            if (ai2 == null)
            {
                return false;
            }
            return (ai2.ActionType == AddOnAction.Overshadow || ai2.ActionType == AddOnAction.Downgrade);
        }

        /// <summary>
        /// Emits escaped quotes for embedding inside a JSON string, for example
        /// {\"Guid\":\"&lt;guid&gt;\"} with no version.
        /// </summary>
        internal static string ToGuidJSON(this GuidAndVersion guidAndVersion) =>
            $"{{\\\"Guid\\\":\\\"{guidAndVersion.Guid}\\\"}}";

        /// <summary>
        /// A null version or one equal to Common.VersionEmpty falls back to the GUID-only form, so
        /// the search is not narrowed to a version.
        /// </summary>
        internal static string ToJSON(this GuidAndVersion guidAndVersion)
        {
            if (guidAndVersion.Version == null || guidAndVersion.Version == Common.VersionEmpty)
            {
                return ToGuidJSON(guidAndVersion);
            }

            return $"{{\\\"Guid\\\":\\\"{guidAndVersion.Guid}\\\", \\\"Version\\\":\\\"{guidAndVersion.Version.ToString()}\\\"}}";
        }

        /// <summary>
        /// Unlike the single-item overloads, this produces plain, unescaped JSON, with versions
        /// written as strings by VersionConverter.
        /// </summary>
        internal static string ToJSON(this IEnumerable<GuidAndVersion> guidAndVersions)
            => JsonConvert.SerializeObject(guidAndVersions, Formatting.None, new VersionConverter());

        /// <summary>
        /// Each type becomes {"plugIn":"{\"Types\":[{\"Guid\":...}]}"}. The entries are joined with
        /// commas but have no surrounding brackets, so the caller supplies the enclosing array.
        /// </summary>
        internal static string ToTypeSearchCriteria(this IEnumerable<GuidAndVersion> guidAndVersions)
        {
            var pluginAndVersionsCriteria = guidAndVersions.Select(p => "{\"plugIn\":\"{\\\"Types\\\":[" + ToGuidJSON(p) + "]}\"}");
            return string.Join(",", pluginAndVersionsCriteria);
        }

        /// <summary>
        /// Like ToTypeSearchCriteria, but each plugIn value holds the GUID and, when known, the
        /// version directly, with no Types array.
        /// </summary>
        internal static string ToPluginSearchCriteria(this IEnumerable<GuidAndVersion> guidAndVersions)
        {
            var pluginAndVersionsCriteria = guidAndVersions.Select(p => "{\"plugIn\":\"" + ToJSON(p) + "\"}");
            return string.Join(",", pluginAndVersionsCriteria);
        }

        /// <summary>
        /// With both IDs set the result is "Id;Id2". Otherwise it is whichever ID is present, and a
        /// null add-on gives string.Empty.
        /// </summary>
        internal static string ToIdString(this IAddOnInformation addon)
        {
            if (addon == null)
            {
                return string.Empty;
            }

            if (addon.Id != Guid.Empty && !string.IsNullOrEmpty(addon.Id2))
            {
                return $"{addon.Id};{addon.Id2}";
            }
            return addon.Id != Guid.Empty ? addon.Id.ToString() : addon.Id2;
        }

        /// <summary>
        /// Builds a JSON array of {"Key":{"Id2":...,"Id":...},"Version":...} objects. A missing Id2
        /// is written as JSON null.
        /// </summary>
        internal static string ToDeploymentServerJSON(this IEnumerable<IAddOnInformation> addons, Version installerVersion)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("[");
            var addonList = new List<string>();
            Func<IAddOnInformation, string> AddAddOn;
            // Installer versions 2.0 and later also get each add-on's Name; older installers get
            // only key and version.
            if (installerVersion >= new Version("2.0"))
            {
                AddAddOn = (addOn) =>
                {
                    string id2 = string.IsNullOrEmpty(addOn.Id2) ? "null" : "\"" + addOn.Id2 + "\"";
                    return $"{{\"Key\":{{\"Id2\":{id2},\"Id\":\"{addOn.Id.ToString()}\"}},\"Version\":\"{addOn.Version.ToString()}\", \"Name\":\"{addOn.Name}\"}}";
                };
            }
            else
            {
                AddAddOn = (addOn) =>
                {
                    string id2 = string.IsNullOrEmpty(addOn.Id2) ? "null" : "\"" + addOn.Id2 + "\"";
                    return $"{{\"Key\":{{\"Id2\":{id2},\"Id\":\"{addOn.Id.ToString()}\"}},\"Version\":\"{addOn.Version.ToString()}\"}}";
                };
            }

            foreach (var addOn in addons)
            {
                addonList.Add(AddAddOn(addOn));
            }

            // With no add-ons the result is "[]".
            if (addonList.Any())
            {
                builder.Append(string.Join(",", addonList));
            }
            builder.Append("]");

            return builder.ToString();
        }
    }
}
