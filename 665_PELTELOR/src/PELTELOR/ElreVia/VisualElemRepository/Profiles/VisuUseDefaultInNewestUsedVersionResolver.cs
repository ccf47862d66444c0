/*
 * Extends the default-library resolver so that, across calls on the same instance, a library
 * identified by title and vendor resolves to the newest version seen so far. Each base result is
 * parsed, keyed by lowercased title and vendor, and compared with the version stored for that key.
 * A version containing "*" is stored as no version. The map lives as long as the resolver, so the
 * answer for a placeholder depends on which libraries were resolved earlier.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// Unlike the <see cref="VisuUseDefaultLibraryResolver"/>, this resolver picks the
	/// most recent version if there is more than one.
	/// </summary>
	class VisuUseDefaultInNewestUsedVersionResolver: VisuUseDefaultLibraryResolver, ILibraryPlaceholderResolution3
    {
		/// <summary>
		/// A null from the base passes through unchanged. The out values always come from the base
		/// call, even when a different display name is returned.
		/// </summary>
		public override string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName,
			string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo,
			out bool bHasBeenRedirected)
		{
			string defaultLib = base.ResolvePlaceholder(tarset, appObjectGuid, stPlaceholderName, stDefaultLibrary, bConsiderRedirection,
				out stDefaultNamespace, out stResolutionInfo, out bHasBeenRedirected);

			if (defaultLib == null)
				return null;
			return DeriveOptimalVersion(defaultLib);
		}

		private String DeriveOptimalVersion(String defaultLib)
		{
			Debug.Assert(defaultLib != null, "defaultLib != null");
			Version ver;
			Key key = GetKeyAndVersion(defaultLib, out ver);

			Tuple<Version, String> entry;
			if (!_dictUnversionedLibIdent2VersionAndDisplayname.TryGetValue(key, out entry))
			{
				_dictUnversionedLibIdent2VersionAndDisplayname.Add(key, new Tuple<Version, String>(ver, defaultLib));
				return defaultLib;
			}

			if (entry.Item1 == null)
				return defaultLib;
			if (ver == null || entry.Item1 < ver)
			{
				_dictUnversionedLibIdent2VersionAndDisplayname[key] = new Tuple<Version, string>(ver, defaultLib);
				return defaultLib;
			}

			return entry.Item2;
		}

		/// <summary>
		/// Parsing the display name and its version is asserted to succeed; a version containing
		/// "*" yields a null version.
		/// </summary>
		private Key GetKeyAndVersion(string displayName, out Version ver)
		{
			string title, version, vendor;
			Trace.Assert(APEnvironment.LibraryLoader.ParseDisplayName(displayName, out title, out version, out vendor),
				"APEnvironment.LibraryLoader.ParseDisplayName(displayName, out title, out version, out vendor)");

			if (version.Contains("*"))
				ver = null;
			else
				Trace.Assert(Version.TryParse(version, out ver), "Version.TryParse(version, out ver)");

			return new Key(title, vendor);
		}

		Dictionary<Key, Tuple<Version, String> > _dictUnversionedLibIdent2VersionAndDisplayname
			= new Dictionary<Key, Tuple<Version, string>>();

		/// <summary>
		/// Key comparison ignores case because both parts are lowercased in the constructor; the
		/// hash combines both parts with XOR.
		/// </summary>
		private class Key
		{
			private readonly String _title;
			private readonly String _vendor;

			internal Key(String title, String vendor)
			{
				Debug.Assert(title != null, "title != null");
				Debug.Assert(vendor != null, "vendor != null");
				this._title = title.ToLowerInvariant();
				this._vendor = vendor.ToLowerInvariant();
			}

			public override int GetHashCode()
			{
				return _title.GetHashCode() ^ _vendor.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				Key other = obj as Key;
				return other._vendor == this._vendor && other._title == this._title;
			}
		}
	}
}
