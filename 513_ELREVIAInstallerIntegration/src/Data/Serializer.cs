/*
 * Builds a ProjectInspectionData record for a project and stores it as XML in the project's
 * auxiliary file entry, or reads it back from there. The record holds the profile name and the
 * engine version chosen for the profile. It has one mandatory entry per collected type guid whose
 * owning component is a plug-in, and one optional entry per remaining installed package.
 * CalculateProjectInspectionData passes the packages it matched to mandatory types into
 * CalculateOptionalPackages, so a package counted as mandatory is not also listed as optional.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.InstallerIntegration;
using _3S.ElreVia.PackageManagement;

namespace ELREVIA.InstallerIntegration.Data
{
	/// <summary>
	/// Serialize to and deserialize from auxiliary file 
	/// </summary>
	public class Serializer
	{
		/// <summary>
		/// Both writing and reading use this entry name, so data is only found again under the same
		/// name.
		/// </summary>
		private const string auxiliaryFileEntry = "ProjectInspectionData";

		public void SerializeToAuxiliary(int projectHandle)
		{
			ProjectInspectionData data = CalculateProjectInspectionData(projectHandle);
			var serializer = new XmlSerializer(typeof(ProjectInspectionData));
			using (var stream = new ChunkedMemoryStream())
			{
				serializer.Serialize(stream, data);
				// Serializing leaves the stream at its end, so it is rewound before the XML is
				// handed on.
				stream.Position = 0;
				APEnvironment.ObjectMgr.PutAuxiliaryFileEntry(projectHandle, auxiliaryFileEntry, stream);
			}
		}

		public ProjectInspectionData DeserializeFromAuxiliary(int projectHandle)
		{
			// Returns null when the project has no such entry, and also when the stored XML does
			// not deserialize to a ProjectInspectionData.
			if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, auxiliaryFileEntry))
			{
				var serializer = new XmlSerializer(typeof(ProjectInspectionData));
				using (var stream = new ChunkedMemoryStream())
				{
					APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, auxiliaryFileEntry, stream);
					// GetAuxiliaryFileEntry fills the stream, so it is rewound before the XML is
					// read back.
					stream.Position = 0;
					return serializer.Deserialize(stream) as ProjectInspectionData;
				}
			}
			return null;
		}


		/// <summary>
		/// Matches the installed engine plug-in versions against the profile's engine version
		/// constraint and returns the version that FindVersionFast picks. It returns null when the
		/// version list is null, when the profile has no such constraint, or when no version
		/// matches.
		/// </summary>
		static Version GetVersionFromProfile(Profile profile)
		{
			IEnumerable<Version> engineVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(Common.s_GUID_ENGINE);
			VersionConstraint requiredEngine = Common.GetVersionConstraint(profile, Common.s_GUID_ENGINE);
			if (engineVersions == null || requiredEngine == null)
			{
				return null;
			}
			Version version = requiredEngine.FindVersionFast(engineVersions);
			if (version == null)
			{
				return null;
			}
			else
			{
				return version;
			}
		}

		static ProjectInspectionData CalculateProjectInspectionData(int projectHandle)
		{
			LHashSet<Guid> handled = new LHashSet<Guid>();
			LHashSet<Guid> typeGuids = new LHashSet<Guid>();
			Common.CollectTypeGuids(projectHandle, handled, typeGuids, null);
			// Every collected type guid without type information, or whose owner is not a plug-in,
			// is skipped and gets no entry.
			Data.ProjectInspectionData data = new Data.ProjectInspectionData()
			{
				ProfileName = APEnvironment.ProfileName,
				ProfileVersion = (VersionXml)GetVersionFromProfile(APEnvironment.Profile),
			};
			List<IPackageInstallationInfo2> handledPackages = new List<IPackageInstallationInfo2>();
			List<ProjectInspectionDetail> mandatoryTypes = new List<ProjectInspectionDetail>();
			// collect data for mandatory packages
			foreach (Guid typeGuid in typeGuids)
			{
				ProjectInspectionDetail pr = new ProjectInspectionDetail();
				pr.TypeGuid = typeGuid;
				TypeInformation ti = APEnvironment.TryGetTypeInformation(typeGuid);
				if (ti != null)
				{
					OwningComponent owningComponent = ti.OwningComponent;
					OwningPlugInComponent owningPlugIn = owningComponent as OwningPlugInComponent;
					if (owningPlugIn != null)
					{
						pr.OwningPluginGuid = owningPlugIn.PlugInName.Guid;
						pr.OwningPluginVersion = new VersionXml(owningPlugIn.PlugInName.Version);
						pr.OwningPluginName = owningPlugIn.PlugInInfo.Title;
						// Find the corresponding package to this PiPlug
						IPackageInstallationInfo2 owningPackage = Common.AllInstalledPackagesFiltered.LastOrDefault(
							p => p.PluginInfos.Any(
								plugin => plugin.PluginGuid == owningPlugIn.PlugInName.Guid
								&& plugin.PluginVersion == owningPlugIn.PlugInName.Version));
						// A type whose plug-in version is in no filtered installed package still
						// gets an entry, with its package fields left unset. When several packages
						// contain that exact plug-in guid and version, the last one is used.
						if (owningPackage != null)
						{
							handledPackages.Add(owningPackage);
							pr.OwningPackageID = owningPackage.Id;
							pr.OwningPackageName = owningPackage.Name.NeutralString;
							pr.OwningPackageVersion = new VersionXml(owningPackage.Version);
							// The language model version is only recorded for packages that
							// implement IPackageInstallationInfo7.
							if (owningPackage is IPackageInstallationInfo7 p7)
							{
								pr.OwningPackageLanguageModelVersion = (VersionXml)p7.LanguageModelVersion;
							}
						}
						mandatoryTypes.Add(pr);
					}
				}
			}
			data.MandatoryTypes = mandatoryTypes.ToArray();
			// find optional packages, only one type guid since there is no need for more 
			// optionPluginGuid -> optionPluginVersion
			data.OptionalPackages = CalculateOptionalPackages(handledPackages);
			return data;
		}

		/// <summary>
		/// Groups the installed packages that no mandatory type used by id and neutral name, and
		/// keeps the highest version of each group. For example, a package installed as 1.0 and 1.2
		/// yields one entry for 1.2. For that version, the plug-in guid, plug-in version and type
		/// guid come from the first plug-in whose plug-in information lists any types. If no
		/// plug-in has types, only the package fields are filled.
		/// </summary>
		static ProjectInspectionDetail[] CalculateOptionalPackages(List<IPackageInstallationInfo2> handledPackages)
		{
			List<ProjectInspectionDetail> returnValue = new List<ProjectInspectionDetail>();
			var distinctOptionalPackages = Common.AllInstalledPackagesFiltered
				.Where(p => !handledPackages.Contains(p))
				.GroupBy(p => new { Id = p.Id, NeutralString = p.Name.NeutralString })
				.Select(sel => new
				{
					Id = sel.Key.Id,
					NeutralString = sel.Key.NeutralString,
					Version = sel.Max(row => row.Version)
				});
			foreach (var distinctOptionalPackage in distinctOptionalPackages)
			{
				IPackageInstallationInfo2 package = 
					Common.AllInstalledPackagesFiltered.FirstOrDefault(p => p.Id == distinctOptionalPackage.Id && p.Version == distinctOptionalPackage.Version);
				ProjectInspectionDetail ppr = new ProjectInspectionDetail()
				{
					OwningPackageID = distinctOptionalPackage.Id,
					OwningPackageName = distinctOptionalPackage.NeutralString,
					OwningPackageVersion = new VersionXml(distinctOptionalPackage.Version),
				};
				// optionplugindata is irrelevent since the package shall be installed as a whole	
				if (package != null)
				{
					if (package.PluginInfos.Any())
					{
						foreach (IPluginInfo pluginInfo in package.PluginInfos)
						{
							PlugInInformation optionPlugIn = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(
								new PlugInName(pluginInfo.PluginGuid, pluginInfo.PluginVersion));
							if (optionPlugIn.TypeInfosFast.Any())
							{
								TypeInformation typeInformation = optionPlugIn.TypeInfosFast.First();
								ppr.OwningPluginGuid = pluginInfo.PluginGuid;
								ppr.OwningPluginVersion = (VersionXml)pluginInfo.PluginVersion;
								ppr.TypeGuid = typeInformation.TypeGuid;
								break;
							}
						}
					}
				}
				returnValue.Add(ppr);
			}
			return returnValue.ToArray();
		}
	}
}
