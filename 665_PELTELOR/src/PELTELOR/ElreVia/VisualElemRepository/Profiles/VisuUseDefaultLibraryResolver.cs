/*
 * Resolves a placeholder to the default library supplied by the caller, without any lookup of its
 * own, and reports no placeholder names. The newest-version resolver builds on this class by
 * overriding the virtual resolution method.
 */
using System;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// An implementation of ILibraryPlaceholderResolution2 that uses the incoming 'defaultLibrary',
	/// if any, to resolve headers of libraries.
	/// </summary>
	class VisuUseDefaultLibraryResolver : ILibraryPlaceholderResolution3
	{
		#region ILibraryPlaceholderResolution2 Members
		/// <summary>
		/// Short form: no application object and no redirection; the resolution info and the
		/// redirection flag are discarded.
		/// </summary>
		public string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName,
			string stDefaultLibrary, out string stDefaultNamespace)
		{
			string stResolutionInfo;
			bool bHasBeenRedirected;
			return ResolvePlaceholder(tarset, Guid.Empty, stPlaceholderName,
				stDefaultLibrary, false, out stDefaultNamespace, out stResolutionInfo, out bHasBeenRedirected);
		}

		public string[] GetPlaceholderNames(ITargetSettings tarset)
		{
			return new string[] { };
		}

		/// <summary>
		/// Returns null with null info when no default is given. Otherwise it returns the default
		/// unchanged, with its default namespace and the profile-default resolution info. No
		/// redirection is ever reported, whatever bConsiderRedirection says.
		/// </summary>
		public virtual string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName,
			string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo,
			out bool bHasBeenRedirected)
		{
			stDefaultNamespace = String.Empty;
			bHasBeenRedirected = false;

			if (stDefaultLibrary == null)
			{
				stResolutionInfo = null;
				return null;
			}
			stDefaultNamespace = Utilities.GetLibraryDefaultNamespace(stDefaultLibrary);

			stResolutionInfo = Strings.ResolutionInfoVisuProfileDefault;
			return stDefaultLibrary;
		}

		#endregion
	}
}
