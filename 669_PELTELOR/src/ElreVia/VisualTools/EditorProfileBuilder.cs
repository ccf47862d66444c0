/*
 * Builds a reduced copy of an existing profile that keeps only the version constraints an editor
 * needs. CreateProfile copies constraints for a fixed set of plugins and for a caller-supplied
 * set, throwing if the source profile lacks any of them. It then adds one compiler plugin. That
 * compiler is found by scanning the global plugin cache for plugins that the source profile
 * resolves to a cached version and that expose an _ICompilerVersionsProvider type. When several
 * qualify, the one with the highest dotted version in its title wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.VisualToolsUtilities.Properties;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.VisualTools
{
	internal class EditorProfileBuilder
	{
		/// <summary>
		/// Looks the profile up by name in the global profile list and then delegates to the
		/// Profile constructor.
		/// </summary>
		internal EditorProfileBuilder(string profileName, Dictionary<Guid, string> additionalRequiredPlugins)
			: this(ComponentManager.Singleton.ProfileList.GetProfile(profileName), additionalRequiredPlugins)
		{
			System.Diagnostics.Debug.Assert(!String.IsNullOrEmpty(profileName), "!string.IsNullOrEmpty(profileName)");
		}

		internal EditorProfileBuilder(Profile profile, Dictionary<Guid, string> additionalRequiredPlugins)
		{
			System.Diagnostics.Debug.Assert(profile != null, "profile != null");
			// The source profile is only read; every constraint in the built profile is taken from
			// it.
			_orgProfile = profile;
			_additionalRequiredPlugins = additionalRequiredPlugins;
		}

		/// <summary>
		/// Copies constraints in this order: fixed plugins, then the additional plugins, then the
		/// compiler. The first failing step throws, and no profile is returned.
		/// </summary>
		internal Profile CreateProfile()
		{
			Profile profile = new Profile();
			AddPluginsToProfile(profile, s_requiredPlugins);
			AddPluginsToProfile(profile, _additionalRequiredPlugins);
			Guid compilerPluginGuid = GetCompilerPluginGuid(_orgProfile);
			// The assert only documents expectations, because GetCompilerPluginGuid throws instead
			// of returning an empty Guid.
			System.Diagnostics.Debug.Assert(compilerPluginGuid != Guid.Empty, "compilerPluginGuid != Guid.Empty");
			VersionConstraint compilerConstraint = _orgProfile.GetVersionConstraint(compilerPluginGuid);
			System.Diagnostics.Debug.Assert(compilerConstraint != null, "versionConstraint != null");
			profile.SetVersionConstraint(compilerPluginGuid, compilerConstraint);
			return profile;
		}

		/// <summary>
		/// Keys are plugin GUIDs and values are display names; a value is used only to build the
		/// error message. The loop stops at the first plugin without a constraint.
		/// </summary>
		private void AddPluginsToProfile(Profile ourProfile, Dictionary<Guid, string> requiredPlugins)
		{
			foreach (Guid requiredPlugin in requiredPlugins.Keys)
			{
				VersionConstraint constraint = _orgProfile.GetVersionConstraint(requiredPlugin);
				if (constraint != null)
				{
					ourProfile.SetVersionConstraint(requiredPlugin, constraint);
				}
				else
				{
					throw new System.InvalidOperationException(String.Format(Resources.PluginMissingInProfile, requiredPlugins[requiredPlugin]));
				}
			}
		}

		/// <summary>
		/// CollectCompilerPlugins is lazy, so each of Any, TryChooseNewest and First walks the
		/// plugin cache again.
		/// </summary>
		private Guid GetCompilerPluginGuid(Profile orgProfile)
		{
			IEnumerable<PlugInInformation> compilerPlugins = CollectCompilerPlugins(orgProfile);
			if (!compilerPlugins.Any())
				throw new InvalidOperationException(Resources.CompilerPluginNotFound);
			// Falls back to the first collected plugin when no title contains a parsable four-part
			// version.
			PlugInInformation newestCompiler = TryChooseNewest(compilerPlugins);
			if (newestCompiler != null)
				return newestCompiler.Name.Guid;
			return compilerPlugins.First().Name.Guid;
		}
		
		private PlugInInformation TryChooseNewest(IEnumerable<PlugInInformation> compilerPlugins)
		{
			return compilerPlugins
				.Where(plugin => TryExtractVersion(plugin) != null)
				.OrderByDescending(plugin => TryExtractVersion(plugin))
				.FirstOrDefault();
		}

		private Version TryExtractVersion(PlugInInformation plugin)
		{
			System.Diagnostics.Debug.Assert(plugin != null, "plugin != null");
			Regex versionInfoReg = new Regex(@".*(\d+\.\d+\.\d+\.\d+).*");
			Match titleMatch = versionInfoReg.Match(plugin.Title);
			if (titleMatch == null)
				return null;
			if (titleMatch.Groups.Count < 2)
				return null;
			Version version;
			Version.TryParse(titleMatch.Groups[1].Value, out version);
			return version;
		}

		/// <summary>
		/// Plugins without a constraint in the source profile, or whose constraint matches none of
		/// the cached versions, are skipped.
		/// </summary>
		private IEnumerable<PlugInInformation> CollectCompilerPlugins(Profile orgProfile)
		{
			PlugInCache plugInCache = ComponentManager.Singleton.PlugInCache;
			foreach (Guid pluginGuid in plugInCache.GetPlugInsFast())
			{
				IEnumerable<Version> cachedVersions = plugInCache.GetPlugInVersionsFast(pluginGuid);
				VersionConstraint orgProfileVersionConstraints = orgProfile.GetVersionConstraint(pluginGuid);
				if (orgProfileVersionConstraints == null)
					continue;
				// Picks which of the locally cached versions satisfies the source profile's
				// constraint, or null if none does.
				Version profileVersion = orgProfileVersionConstraints.FindVersionFast(cachedVersions);
				if (profileVersion == null)
					continue;
				// Version equality here compares values, so the cache entry for exactly the
				// resolved version is loaded.
				foreach (PlugInInformation info in cachedVersions.Where(version => { return version == profileVersion; }).Select(version => { return plugInCache.GetPlugInInformation(new PlugInName(pluginGuid, version)); }))
				{
					// Interface types are compared by full name string, so the check reads only
					// cached type information.
					bool hasProvider = info.TypeInfosFast.Any(ti => ti.ItfTypesFast.Contains(typeof(_ICompilerVersionsProvider).FullName));
					if (hasProvider)
						yield return info;
				}
			}
		}

		private readonly Profile _orgProfile;
		private readonly Dictionary<Guid, string> _additionalRequiredPlugins;

		/// <summary>
		/// Fixed set of plugins that every built profile must carry. The names appear only in the
		/// missing-plugin exception.
		/// </summary>
		private static readonly Dictionary<Guid, string> s_requiredPlugins = new Dictionary<Guid, string>()
		{
			//Online Manager
			{ new Guid("06F73429-A723-4F3C-9B49-1B8CE52A0486"), "Online Manager" },
			//UndoManager
			{ new Guid("107b569d-c9c3-4ee0-a26b-f5b5b72ca878"), "Undo Manager" },
			//Image pool
			{ new Guid("26D33842-24F3-4C11-A54F-7238896EE99B"), "Image pool" },
			//Device Object
			{ new Guid("2a785a6d-f546-47d1-9107-6bcaa0f232cf"), "Device Object" },
			//MessageService
			{ new Guid("2E2AFE5C-2034-4888-8939-1DE7EEDA0839"), "MessageService" },
			//Visualization Styles
			{ new Guid("30FBD6BB-13D1-407C-985E-DF09DD731941"), "Visualization Styles" },
			//Language Model Manager
			{ new Guid("4E5BFA8E-D548-4012-B62E-739FBFB4B9E7"), "Language Model Manager Legacy" },
			//Object Manager
			{ new Guid("56184F7C-712C-49ca-B23C-CB85F35E8C54"), "Object Manager" },
			//Online commands
			{ new Guid("56719006-da81-45dd-8edb-c0db99178f38"), "Online Commands" },
			//Binary Archive
			{ new Guid("5D6CB671-A13F-45EE-83AF-637912133704"), "Binary Archive" },
			//XML Archive
			{ new Guid("63CC50C1-AABF-4CA8-9654-B3822C231126"), "XML Archive" },
			//Library Manager Object
			{ new Guid("66F42804-6B4F-4457-9BC3-DCE709C2FB72"), "Library Manager Object" },
			//Message Storage
			{ new Guid("8F33458B-B754-4AE7-B805-7E841C23781A"), "Message Storage" },
			//Option Storages
			{ new Guid("AF94EC5A-FD92-418e-A791-B97B58A72A07"), "Option Storage" },
			//Visu editor
			{ new Guid("01BCDB4A-CA85-4787-A389-8185653DB706"), "Visualization editor" },
			//Visu object
			{ new Guid("AFCD5446-4914-4fe7-BB78-9BFFEB70FD17"), "Visualization object" },
			//Visu element repository
			{ new Guid("C0C95D25-7D59-431E-A9F4-2CAEB961F812"), "Visualelement Repository" },
			//Visu element model
			{ new Guid("D1A72F78-4813-48a1-86D0-91334865F04F"), "Visualization element" },
			//Engine
			{ new Guid("D4407F2E-9379-4C1B-8884-BBA7A5E8185F"), "Engine" },
			//Component model win
			{ new Guid("D958E5E6-9F53-4236-870F-48CBBC13FD48"), "ComponentModelWin" },
			//Component model
			{ new Guid("ECD4C69A-8FA6-43B0-89BA-9225D5D8354C"), "ComponentModel" },
			//Language Model Manager
			{ new Guid("F0B1693D-58CA-4EF3-A79F-D3CB923FF030"), "Language Model Manager" },
			//Environment
			{ new Guid("63d6ec35-36ac-42c6-b7cd-e465aed24c51"), "Environment" },
			//Project LM provider
			{ new Guid("10f97ace-1db8-473a-9dd2-b664cf48920a"), "ProjectLanguageModelProvider" },
			//Variable Declarations
			{ new Guid("0ff7f246-3b78-4a0c-9dc1-94105ddd563b"), "VarDeclObject" },
			//Text List
			{ new Guid("d291c27a-a794-4a0c-9580-d4d3afa4d73d"), "TextList" },
			//UserManagement
			{ new Guid("81652516-4967-4f8a-9ff5-36e3150c622d"), "UserManagement" },
			//OnlineHelpService
			{ new Guid("d63725c5-bcb3-4bf9-b2d0-f38d4d524085"), "OnlineHelpService" },
			//Device repository
			{ new Guid("F5D619BA-9237-4535-9E8F-6E5CE61F259B"), "Device Repository" },

		};
	}
}
