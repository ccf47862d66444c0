/*
 * Resolves library placeholders by delegating every request to one of four resolvers, picked from
 * static state on each call. In order of priority these are an active check-only resolver, the
 * default-library resolver when that flag is set, the repository installation resolver while an
 * installation scope is open, and otherwise the active profile resolver. DuringInstallationHelper
 * opens such a scope, optionally defines placeholders for it, and on disposal resets the
 * installation resolver once the last nested scope ends. All of this state is static and so shared
 * by every instance.
 */
using System;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	[TypeGuid("{2717EB6A-DD07-4c66-8D8D-CACEBD7B18AE}")]
	public class VisuLibraryResolver :  ILibraryPlaceholderResolution3, ISecondLevelPlaceholderResolution2
	{
		/// <summary>
		/// The resolvers are shared static instances; the check-only resolver stays null except
		/// between ActivateCheckOnlyResolution and DeactivateCheckOnlyResolution.
		/// </summary>
		private static ILibraryPlaceholderResolution s_profileResolution = new VisuActiveProfileResolver();
		private static ILibraryPlaceholderResolution s_defaultResolution = new VisuUseDefaultLibraryResolver();
		private static ILibraryPlaceholderResolution s_repositoryInstallationResolution = VisuRepositoryInstallationResolver.Singleton;
		private static ILibraryPlaceholderResolution s_checkResolver = null;
		/// <summary>
		/// A nesting counter rather than a flag, so overlapping installation scopes keep
		/// installation mode active until all have ended.
		/// </summary>
		private static int s_iDuringInstallation;
		private static bool s_bUseDefaultResolution = false;

		/// <summary>
		/// Reads the GUID from this class's TypeGuid attribute by reflection on each access.
		/// </summary>
		internal static Guid Guid
		{
			get
			{
				return ((TypeGuidAttribute)(typeof(VisuLibraryResolver).GetCustomAttributes(typeof(TypeGuidAttribute), false))[0]).Guid;
			}
		}


		// ILibraryPlaceholderResolution
		//
		public string ResolvePlaceholder(ITargetSettings tarset,
			System.Guid typeGuidFirstLevelResolver,
			string stPlaceholderName,
			string stDefaultLibrary,
			out string stDefaultNamespace,
			out string stResolutionInfo)
		{
			// Only the three placeholder names below are answered; null or any other name returns
			// null with both outputs null. The caller's first-level resolver GUID is not
			// forwarded: Guid.Empty is passed, and redirection is off.
			stDefaultNamespace = null;
			stResolutionInfo = null;
			if (stPlaceholderName == null)
			{
				return null;
			}

			if (stPlaceholderName.Equals("System_VisuElems", StringComparison.OrdinalIgnoreCase)
				||
				stPlaceholderName.Equals("System_VisuElemBase", StringComparison.OrdinalIgnoreCase)
                ||
				stPlaceholderName.Equals("System_VisuInputs", StringComparison.OrdinalIgnoreCase))
			{
				bool bHasBeenRedirected;
				return ResolvePlaceholder(tarset, Guid.Empty, stPlaceholderName, stDefaultLibrary, false,
										out stDefaultNamespace, out stResolutionInfo, out bHasBeenRedirected);
			}
			return null;
		}

		// ILibraryPlaceholderResolution
		//
		public string ResolvePlaceholder(ITargetSettings tarset,
			System.Guid typeGuidFirstLevelResolver,
			string stPlaceholderName,
			string stDefaultLibrary,
			out string stDefaultNamespace)
		{
			// Resolution info is computed but discarded.
			string stResolutionInfo;
			return ResolvePlaceholder(tarset, typeGuidFirstLevelResolver, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out stResolutionInfo);
		}


		// ILibraryPlaceholderResolution
		//
		public string ResolvePlaceholder(ITargetSettings tarset,
			string stPlaceholderName,
			string stDefaultLibrary,
			out string stDefaultNamespace)
		{
			return (EffectiveResolution.ResolvePlaceholder(tarset, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace));
		}

		// ILibraryPlaceholderResolution3
		//
		public string ResolvePlaceholder(ITargetSettings tarset,
										 Guid appObjectGuid,
									     string stPlaceholderName,
									     string stDefaultLibrary,
										 bool bConsiderRedirection,
									     out string stDefaultNamespace,
									     out string stResolutionInfo,
									     out bool bHasBeenRedirected)
		{
			// A resolver that supports the extended interface receives every argument. Otherwise
			// the basic call is used, the info reports an unknown visualization profile, and no
			// redirection is claimed.
			if (EffectiveResolution is ILibraryPlaceholderResolution3)
			{
				return ((ILibraryPlaceholderResolution3)EffectiveResolution).ResolvePlaceholder(tarset, appObjectGuid, stPlaceholderName, stDefaultLibrary,
																	bConsiderRedirection, out stDefaultNamespace, out stResolutionInfo,
																	out bHasBeenRedirected);
			}
			else
			{
				stResolutionInfo = Strings.ResolutionInfoVisuProfileUnknown;
				bHasBeenRedirected = false;
				return EffectiveResolution.ResolvePlaceholder(tarset, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace);
			}
		}

		public string[] GetPlaceholderNames(ITargetSettings tarset)
		{
			if (EffectiveResolution is ILibraryPlaceholderResolution2)
			{
				return ((ILibraryPlaceholderResolution2)EffectiveResolution).GetPlaceholderNames(tarset);
			}
			// Resolvers without name listing yield an empty array, not null.
			return new string[0];
		}

		private bool DuringInstallation
		{
			get
			{
				return s_iDuringInstallation > 0;
			}
		}

		internal static void EnableDuringInstallation()
		{
			s_iDuringInstallation++;
		}

		/// <summary>
		/// Returns true only when the count returns to zero. With two nested helpers the count goes
		/// 1, 2, 1, 0, so only the outer Dispose sees true.
		/// </summary>
		internal static bool DisableDuringInstallation()
		{
			s_iDuringInstallation--;
			return s_iDuringInstallation == 0;
		}

		internal static bool UseDefaultLibraryResolution
		{
			get
			{
				return s_bUseDefaultResolution;
			}
			set
			{
				s_bUseDefaultResolution = value;
			}
		}

		internal static void ActivateCheckOnlyResolution()
		{
			// Each activation creates a new resolver; it overrides every other mode until
			// deactivated.
			s_checkResolver = new VisuUseDefaultInNewestUsedVersionResolver();
		}

		internal static void DeactivateCheckOnlyResolution()
		{
			s_checkResolver = null;
		}

		/// <summary>
		/// Evaluated on every call, so flag and counter changes take effect on the next resolution.
		/// </summary>
		private ILibraryPlaceholderResolution EffectiveResolution
		{
			get
			{
				if (s_checkResolver != null)
				{
					return s_checkResolver;
				}
				if (s_bUseDefaultResolution)
				{
					return s_defaultResolution;
				}
				if (DuringInstallation)
				{
					return s_repositoryInstallationResolution;
				}
				return s_profileResolution;
			}
		}
	}



	/// <summary>
	/// Meant to be used in a using block: construction opens an installation scope, and Dispose
	/// closes it.
	/// </summary>
	internal class DuringInstallationHelper : IDisposable
	{
		internal DuringInstallationHelper(LibraryPlaceholderDefinitions optPlaceholders)
		{
			VisuLibraryResolver.EnableDuringInstallation();
			if (optPlaceholders != null)
			{
				VisuRepositoryInstallationResolver.Singleton.DefinePlaceholders(optPlaceholders);
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Placeholders are reset only when the outermost scope ends, so inner scopes keep
			// those defined by outer ones.
			if (VisuLibraryResolver.DisableDuringInstallation())
			{
				VisuRepositoryInstallationResolver.Singleton.Reset();
			}
		}

		#endregion
	}
}
