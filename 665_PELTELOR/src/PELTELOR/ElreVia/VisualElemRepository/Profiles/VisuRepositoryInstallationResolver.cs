using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// Implementation of ILibraryPlaceholderResolution using a user-provided mapping
	/// between placeholders and libraries, rather than the visu profile mechanism.
	/// Note that this class is a singleton.
	/// </summary>
	class VisuRepositoryInstallationResolver : ILibraryPlaceholderResolution3
	{
		/// <summary>
		/// Set by the private constructor; the constructor throws if an instance already exists.
		/// </summary>
		static VisuRepositoryInstallationResolver s_Singleton;

		/// <summary>
		/// Placeholder lookups ignore case.
		/// </summary>
		private Dictionary<string, string> _dictPlaceHolders
			= new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		bool _bResolutionFailed;

		/// <summary>
		/// Stores whether resolution failures shall be 'omitted', e.g. because they will
		/// be received later.
		/// </summary>
		private bool _bOmitResolutionFailures;

		string _stFailedLib;

		private VisuRepositoryInstallationResolver()
		{
			if (s_Singleton != null)
				throw new InvalidOperationException("There must be only one instance of VisuRepositoryInstallationResolver");
			s_Singleton = this;
		}

		/// <summary>
		/// Clears the placeholder definitions as well as any recorded failure;
		/// ResetFailedResolutions keeps the definitions.
		/// </summary>
		public void Reset()
		{
			this._dictPlaceHolders.Clear();
			this._stFailedLib = null;
			this._bResolutionFailed = false;
		}

		public bool AnyResolutionFailed
		{
			get
			{
				return this._bResolutionFailed;
			}
		}

		public string FailedPlaceholderResolution
		{
			get
			{
				return this._stFailedLib;
			}
		}

		public bool OmitResolutionFailures
		{
			set
			{
				_bOmitResolutionFailures = value;
			}
		}

		public static VisuRepositoryInstallationResolver Singleton
		{
			get
			{
				if (s_Singleton != null)
					return s_Singleton;
				return s_Singleton = new VisuRepositoryInstallationResolver();
			}
		}

		/// <summary>
		/// Repeated placeholders overwrite earlier resolutions; existing entries are kept, not
		/// cleared.
		/// </summary>
		public void DefinePlaceholders(LibraryPlaceholderDefinitions placeHolderDefs)
		{
			if (placeHolderDefs == null)
				throw new ArgumentNullException("placeHolderDefs");
			foreach (var item in placeHolderDefs)
			{
				_dictPlaceHolders[item.Placeholder] = item.Resolution;
			}
		}

		#region ILibraryPlaceholderResolution2 Members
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
			var ret = new List<string>(_dictPlaceHolders.Keys);
			return ret.ToArray();
		}

		/// <param name="tarset">The target setting to which the object refers</param>
		/// <param name="appObjectGuid">The application-object (or <code>Guid.Empty</code>, if not supported) 
		/// defining the global namespaces where the placeholder can be used.</param>
		/// <param name="stPlaceholderName">A string referencing the placeholder.</param>
		/// <param name="stDefaultLibrary">A fallback displayname to use when the placeholder is not resolvable.</param>
		/// <param name="bConsiderRedirection">Whether redirection of the library should be considered (if the project has one).</param>
		/// <param name="stDefaultNamespace">The resolved default namespace of the placeholder. Note that this namespace can be different,
		/// when the library was redirected to another one... In this case it will be the default namespace of the redirected one.</param>
		/// <param name="stResolutionInfo">The resolution info as string (typically a friendly or unfriendly display name of a library).</param>
		/// <param name="bHasBeenRedirected">Whether the library given by <paramref name="stPlaceholderName"/> was redirected.</param>
		/// <returns>The display name of the resolved library; or <code>null</code>, if the <paramref name="stPlaceholderName"/> 
		/// is unknown to this placeholder resolution.</returns>
		public string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName,
			string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo,
			out bool bHasBeenRedirected)
		{
			stDefaultNamespace = null;
			stResolutionInfo = null;
			bHasBeenRedirected = false;
			string displayName;
			if (!_dictPlaceHolders.TryGetValue(stPlaceholderName, out displayName))
			{
				// Only the most recent failing placeholder is remembered; while failures are
				// omitted, nothing is recorded.
				if (!_bOmitResolutionFailures)
				{
					this._bResolutionFailed = true;
					this._stFailedLib = stPlaceholderName;
				}
				return null;
			}

			string stTitle;
			string stVersion;
			string vendor;
			// A display name that cannot be parsed gives null, like an unknown placeholder, but is
			// not recorded as a failure.
			if (!APEnvironment.LibraryLoader.ParseDisplayName(displayName, out stTitle, out stVersion, out vendor))
			{
				// parsing der displayName fehlgeschlagen
				return null;
			}

			stDefaultNamespace = Utilities.GetLibraryDefaultNamespace(displayName);
			stResolutionInfo = Strings.ResolutionInfoActiveVisuProfile;
			return displayName;
		}

		#endregion

		internal void ResetFailedResolutions()
		{
			_stFailedLib = null;
			_bResolutionFailed = false;
		}
	}
}
