/*
 * Holds the data contracts for a library documentation manifest, the argument and message types
 * used while documentation is compiled, and the library download pipeline. A LibraryDownloadItem's
 * DownloadInfo asks LibraryDownloadUrlProvider.Singleton, which merges the results of every
 * registered provider, drops null entries and entries without a URL, and removes duplicates by URL
 * plus library type. OurDownloadUrlProvider implements the provider interface: for each available
 * server it builds a base/vendor/title[/version] URL, keeps it only if that server is active, and
 * in secure-server mode also drops URLs that fail the license check. LibraryDownloadOptionsHelper
 * reads and writes download server settings under one fixed subkey in user and machine option
 * storage, with defaults when nothing is stored.
 */
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManObject.LibraryDownload;
using ELREVIA.Security.SecurityManager;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Represents the manifest file for the library documentation
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	class LibDocManifest
	{
		/// <summary>
		/// Private setters leave these properties to the data contract serializer, which fills each
		/// one from the JSON key named in its DataMember attribute.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "header")]
		public Dictionary<string, string> Header { get; private set; }
		[System.Runtime.Serialization.DataMember(Name = "inventory")]
		public Inventory Inventory { get; private set; }
		[System.Runtime.Serialization.DataMember(Name = "library")]
		public Dictionary<string, string> Library { get; private set; }
		[System.Runtime.Serialization.DataMember(Name = "mapping")]
		public Dictionary<string, string> Mapping { get; private set; }
		[System.Runtime.Serialization.DataMember(Name = "extensions")]
		public Dictionary<string, Extension> Extensions { get; private set; }
	}

	/// <summary>
	/// The inventory information
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	class Inventory
	{
		/// <summary>
		/// The key "std:label" contains a colon and cannot be a C# identifier, so the attribute
		/// maps it; each outer key leads to its own string dictionary.
		/// </summary>
		[System.Runtime.Serialization.DataMember(Name = "std:label")]
		public Dictionary<string, Dictionary<string, string>> Label { get; private set; }
	}

	/// <summary>
	/// A custom extension added to the documentation model
	/// </summary>
	[System.Runtime.Serialization.DataContract]
	class Extension : ILibDocExtension
	{
		/// <summary>The name</summary>
		[System.Runtime.Serialization.DataMember(Name = "name")]
		public string Name { get; set; }

        /// <summary>The description</summary>
        [System.Runtime.Serialization.DataMember(Name = "description")]
        public string Description { get; set; }

        /// <summary>The data</summary>
        [System.Runtime.Serialization.DataMember(Name = "data")]
        public IList<IDictionary<string, IList<IDictionary<string, string>>>> Data { get; set; }
	}

    /// <summary>
    /// Bundles the inputs for one documentation build; every value is fixed at construction except
    /// Status, which can be updated while the build runs.
    /// </summary>
    class DocCreationArguments
    {
        string _stLibraryRootPath;
        string _stDisplayName;
        string _stLibTitle;
        string _stLibCompany;
        Version _versionLib;
        int _nProjectHandle;
        IProgressCallback _progressCallback;
        DocumentationCreationStatus _docCreationStatus;

        /// <summary>
        /// Company comes before title in the parameter list, the reverse of the field order, so
        /// callers must pass them in this order or the two values end up swapped.
        /// </summary>
        public DocCreationArguments(string stLibraryRootPath, string stDisplayName, string stLibCompany, string stLibTitle, Version versionLib, int nProjectHandle, IProgressCallback progressCallback, DocumentationCreationStatus docCreationStatus)
        {
            _stLibraryRootPath = stLibraryRootPath;
            _stDisplayName = stDisplayName;
            _stLibCompany = stLibCompany;
            _stLibTitle = stLibTitle;
            _versionLib = versionLib;
            _nProjectHandle = nProjectHandle;
            _progressCallback = progressCallback;
            _docCreationStatus = docCreationStatus;
        }

        public string LibraryRootPath { get { return _stLibraryRootPath; } }

        public string DisplayName { get { return _stDisplayName; } }

        public string LibraryTitle { get { return _stLibTitle; } }

        public string LibraryCompany { get { return _stLibCompany; } }

        public Version LibraryVersion { get { return _versionLib; } }

        public int ProjectHandle { get { return _nProjectHandle; } }

        public IProgressCallback ProgressCallback { get { return _progressCallback; } }

        /// <summary>
        /// Status is the only writable member, so progress of the build is recorded on the same
        /// arguments object that is passed around.
        /// </summary>
        public DocumentationCreationStatus Status { get { return _docCreationStatus; } set { _docCreationStatus = value; } }
    }

	/// <summary>
	/// Message category for library documentation compilation messages
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{263CF0A0-8037-40F6-A48C-F9C8B38FFD6F}")]
	public class LibDocMessageCategory : IMessageCategory
    {
		/// <summary>
		/// The text is fetched from the resources on every read rather than cached; Icon returning
		/// null gives the category no icon.
		/// </summary>
		public string Text => APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DocScriptingMessageCategory");

		public Icon Icon => null;
	}

    /// <summary>
	/// Library documentation compilation messages
	/// </summary>
	public class LibDocMessage : IMessage
	{
        readonly String _stText;
        readonly Severity _severity;
        readonly int _nProjectHandle;
        readonly Guid _objectGuid;
        readonly Int16 _sPositionOffset;
        readonly Int16 _sLength;
        /// <summary>
        /// Starts at -1 so messages built with the first constructor report no position; the offset
        /// then stays 0.
        /// </summary>
        readonly Int32 _iPosition = -1;

		/// <summary>
		/// Builds a message without a source position, so Position reads -1 and PositionOffset
		/// reads 0.
		/// </summary>
		public LibDocMessage(int nProjectHandle, Guid objectGuid, string stText, Severity severity)
		{
			this._nProjectHandle = nProjectHandle;
            this._objectGuid = objectGuid;
			this._stText = stText;
			this._severity = severity;
        }

        public LibDocMessage(int nProjectHandle, Guid objectGuid, string stText, int iPosition, Int16 sPositionOffset, Severity severity)
        {
            this._nProjectHandle = nProjectHandle;
            this._objectGuid = objectGuid;
            this._stText = stText;
            this._severity = severity;
            this._iPosition = iPosition;
            this._sPositionOffset = sPositionOffset;
        }

		public int ProjectHandle { get { return _nProjectHandle; } }
        public Guid ObjectGuid { get { return _objectGuid; } }
        /// <summary>
        /// The stored int is widened to long for the interface.
        /// </summary>
        public long Position { get { return _iPosition; } }
        public short PositionOffset { get { return _sPositionOffset; } }
        public short Length { get { return _sLength; } }
		public string Text { get { return _stText; } }
		public Severity Severity { get { return _severity; } }
	}

    /// <summary>
    /// Immutable pair of a download URL and a library type, returned by the URL providers.
    /// </summary>
    public class LibraryDownloadInfo : ILibraryDownloadInfo, IDownloadFromServerInfo
    {
        public LibraryDownloadInfo(Uri downloadUrl, LibraryType libraryType)
        {
            DownloadUrl = downloadUrl;
            LibraryType = libraryType;
        }

        public Uri DownloadUrl { get; }

        public LibraryType LibraryType { get; }
    }

    class LibraryDownloadInfoComparer : IEqualityComparer<ILibraryDownloadInfo>
    {
        /// <summary>
        /// Equality requires both the URL and the type to match; a null argument would throw here,
        /// which is why the provider removes null entries before calling Distinct.
        /// </summary>
        public bool Equals(ILibraryDownloadInfo x, ILibraryDownloadInfo y)
        {
            return x.DownloadUrl.Equals(y.DownloadUrl)
                && (x.LibraryType == y.LibraryType);
        }

        public int GetHashCode(ILibraryDownloadInfo obj)
        {
            // XOR of the two hashes keeps equal pairs at equal hash codes, as Equals requires.
            return obj.DownloadUrl.GetHashCode() ^ obj.LibraryType.GetHashCode();
        }
    }

    [PELTELOR.ElreVia.Core.Components.TypeGuid("{7C59A01C-A219-42E8-A516-16D73BA35E8A}")]
    public class LibraryDownloadItem : ILibraryDownloadItem
    {
        public event EventHandler DownloadStateChanged;

        /// <summary>
        /// Backing field for DownloadState; write it only through the property so the change event
        /// fires.
        /// </summary>
        ELibraryDownloadState _downloadState;

        public string Title { get; set; }
        public string Version { get; set; }
        public string Company { get; set; }

        /// <summary>
        /// Recomputed on every read by asking all providers again; nothing is cached, so each
        /// access can reach every configured server check.
        /// </summary>
        public ILibraryDownloadInfo[] DownloadInfo => LibraryDownloadUrlProvider.Singleton.GetDownloadUrls(Title, Version, Company);
        public ELibraryDownloadState DownloadState
        {
            get => _downloadState;
            set
            {
                // Assigning the current state again raises no event, so listeners see only real
                // transitions.
                if (value != _downloadState)
                {
                    _downloadState = value;
                    OnDownloadStateChanged(EventArgs.Empty);
                }
            }
        }

        public IManagedLibrary Library { get; set; }
        public IManagedLibraryRepository Repository { get; set; }

        protected virtual void OnDownloadStateChanged(EventArgs e)
        {
            DownloadStateChanged?.Invoke(this, e);
        }

        public override bool Equals(object obj)
        {
            // Any ILibraryDownloadItem can match, not only this class; anything else, including
            // null, compares unequal.
            var item = obj as ILibraryDownloadItem;
            if (item == null)
                return false;

            // Title, version and company are compared ignoring case, so "Lib, 1.0 (V)" equals
            // "LIB, 1.0 (v)".
            return string.Equals(Title, item.Title, StringComparison.OrdinalIgnoreCase)
                && string.Equals(Version, item.Version, StringComparison.OrdinalIgnoreCase)
                && string.Equals(Company, item.Company, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Hashing the ToString text case-insensitively uses the same three fields and the same
            // case rule as Equals, so items that compare equal always get the same hash.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(ToString());
        }

        public override string ToString()
        {
            return string.Format("{0}, {1} ({2})", Title, Version, Company);
        }
    }

    class LibraryDownloadUrlProvider
    {
        public static LibraryDownloadUrlProvider Singleton
        {
            get
            {
                // The instance is created lazily on first access and reused afterwards.
                if (_instance == null)
                    _instance = new LibraryDownloadUrlProvider();

                return _instance;
            }
        }

        #region Download urls

        /// <summary>
        /// Walks every registered provider in order; providers that return null are skipped.
        /// </summary>
        public ILibraryDownloadInfo[] GetDownloadUrls(string stTitle, string stVersion, string stVendor)
        {
            var urls = new LList<ILibraryDownloadInfo>();
            var providers = APEnvironment.LibraryDownloadUrlProviders;
            foreach (var provider in providers)
            {
                var url = provider.GetDownloadUrls(stTitle, stVersion, stVendor);
                if (url != null)
                {
                    urls.AddRange(url);
                }
            }

            // Remove empty entries
            urls.RemoveAll(x => x == null);

            // Remove entries without a valid download url
            urls.RemoveAll(x => x.DownloadUrl == null);

            // Distinct keeps the first occurrence in order, so when two providers yield the same
            // URL and type, the earlier provider's entry is kept.
            return urls.Distinct(new LibraryDownloadInfoComparer()).ToArray();
        }

        #endregion

        #region implementation

        /// <summary>
        /// The private constructor leaves Singleton as the only way to obtain an instance.
        /// </summary>
        private LibraryDownloadUrlProvider()
        {
        }

        static LibraryDownloadUrlProvider _instance;

        #endregion

    }

    /// <summary>
    /// Wraps the download settings stored under SUB_KEY; server lists live in the user root, while
    /// the not-supported flag and the default server come from the machine root.
    /// </summary>
    static class LibraryDownloadOptionsHelper
    {
        const string LIBRARY_DOWNLOAD_NOT_SUPPORTED = "LibraryDownloadNotSupported";
        const string LIBRARY_DOWNLOAD_DEFAULT_SERVER = "LibraryDownloadDefaultServer";
        const string LIBRARY_DOWNLOAD_SERVERS = "LibraryDownloadServers";
        const string LIBRARY_DOWNLOAD_DISABLED_SERVERS = "LibraryDownloadDisabledServers";
        const string SUB_KEY = "{816F0281-00D5-4d94-AF82-41F3F6A77C51}";
        const string DEFAULT_URL = "https://library-store.example/Libs/";

        #region Public API

        /// <summary>
        /// True only when the machine key holds a bool value set to true; a missing value or a
        /// value of another type counts as supported.
        /// </summary>
        public static bool LibraryDownloadNotSupported => MachineOptionKey.HasValue(LIBRARY_DOWNLOAD_NOT_SUPPORTED, typeof(bool))
                                                          && (bool)MachineOptionKey[LIBRARY_DOWNLOAD_NOT_SUPPORTED];

        /// <summary>
        /// Falls back to DEFAULT_URL when the machine options hold no string under this name.
        /// </summary>
        public static string LibraryDownloadDefaultServer
        {
            get
            {
                if (MachineOptionKey.HasValue(LIBRARY_DOWNLOAD_DEFAULT_SERVER, typeof(string)))
                {
                    return (string)MachineOptionKey[LIBRARY_DOWNLOAD_DEFAULT_SERVER];
                }
                return DEFAULT_URL;
            }
        }

        /// <summary>
        /// A stored user list wins outright; otherwise a one-entry list with the default server is
        /// returned, or an empty list if that default is blank.
        /// </summary>
        public static ArrayList LibraryDownloadServers
        {
            get
            {
                if (OptionKey.HasValue(LIBRARY_DOWNLOAD_SERVERS, typeof(ArrayList)))
                {
                    return (ArrayList)OptionKey[LIBRARY_DOWNLOAD_SERVERS];
                }
                var servers = new ArrayList();
                var defaultServer = LibraryDownloadDefaultServer;
                if (string.IsNullOrWhiteSpace(defaultServer) == false)
                    servers.Add(defaultServer);
                return servers;
            }
            // Writes the list to the user options, after which the getter returns it instead of
            // the default.
            set => OptionKey[LIBRARY_DOWNLOAD_SERVERS] = value;
        }

        public static ArrayList LibraryDownloadDisabledServers
        {
            get
            {
                // When nothing is stored, a new empty list is returned, meaning no server is
                // disabled.
                if (OptionKey.HasValue(LIBRARY_DOWNLOAD_DISABLED_SERVERS, typeof(ArrayList)))
                {
                    return (ArrayList)OptionKey[LIBRARY_DOWNLOAD_DISABLED_SERVERS];
                }
                return new ArrayList();
            }
            set => OptionKey[LIBRARY_DOWNLOAD_DISABLED_SERVERS] = value;
        }

        #endregion

        #region Global options

        /// <summary>
        /// The subkey is created or opened again on each access under the current user's root.
        /// </summary>
        static IOptionKey OptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(SUB_KEY);

        /// <summary>
        /// Same subkey name, but under the machine root, so machine-wide values are read separately
        /// from per-user ones.
        /// </summary>
        static IOptionKey MachineOptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.CurrentMachine).CreateSubKey(SUB_KEY);
        #endregion
    }

    [PELTELOR.ElreVia.Core.Components.TypeGuid("{FE95DA4A-04D3-4BB6-AF85-C944731A6836}")]
    public class OurDownloadUrlProvider : ILibraryDownloadUrlProvider
    {
        #region ILibraryDownloadUrlProvider interface

        /// <summary>
        /// One candidate URL is added per available server; duplicates are then removed, and in
        /// secure-server mode each remaining URL must also pass the license check.
        /// </summary>
        public ILibraryDownloadInfo[] GetDownloadUrls(string stTitle, string stVersion, string stVendor)
        {
            var urls = new LList<ILibraryDownloadInfo>();

            var serverList = LibraryDownloadServerHelper.GetAvailableLibraryDownloadServers();
            for (int i = 0; i < serverList.Count; i++)
            {
                AddUrl(stTitle, stVersion, stVendor, urls, serverList[i]);
            }

            // Make urls unique
            var uniqueUrls = urls.Distinct(new LibraryDownloadInfoComparer()).ToList();

            // Check url in customized license
            if (LibraryDownloadServerHelper.IsUsingSecureServer())
            {
                // The loop enumerates urls while removing from uniqueUrls, so the list being
                // changed is never the one being enumerated.
                foreach (var urlEntry in urls)
                {
                    // Entries built by AddUrl are LibraryDownloadInfo instances, which implement
                    // IDownloadFromServerInfo, so the cast yields a value for them.
                    if (!LibraryDownloadServerHelper.CheckLibraryDownloadUri(urlEntry as IDownloadFromServerInfo))
                    {
                        uniqueUrls.Remove(urlEntry);
                    }
                }
            }
            return uniqueUrls.ToArray();
        }

        #endregion

        #region implementation

        /// <summary>
        /// Example: base "srv/Libs/", vendor "V", title "T", version "1.2" gives
        /// "srv/Libs/V/T/1.2"; with version "*" it gives "srv/Libs/V/T".
        /// </summary>
        private static void AddUrl(string stTitle, string stVersion, string stVendor, LList<ILibraryDownloadInfo> urls, string stBaseUrl)
        {
            // Blank server entries contribute nothing.
            if (String.IsNullOrWhiteSpace(stBaseUrl))
                return;

            // s_htHardcodedTitleReplacements contains businesslogic which can only
            // exist in a realy repository for a library
            var stMappedTitle = TryMapTitleToHardcodedTitle(stTitle, stVendor);

            // Trimming trailing slashes and backslashes leaves exactly one "/" between the base
            // and the vendor.
            var stUrl = stBaseUrl.TrimEnd('\\', '/') + "/" + stVendor + "/" + stMappedTitle;
            // don't append the request version if it is "any version" 
            if (stVersion != "*")
            {
                // The version segment is appended only for a concrete version; "*" asks for any
                // version.
                stUrl += "/" + stVersion;
            }

            // A malformed or relative URL makes the Uri constructor throw, and any failure from
            // the server check is also swallowed, so that server just adds no entry.
            try
            {
                var uri = new Uri(stUrl);
                if (LibraryDownloadServerHelper.IsServerActive(stBaseUrl))
                {
                    // Every entry gets the default value of LibraryType; the comparer still
                    // includes the type when matching duplicates.
                    var ttype = default(LibraryType);
                    // The null-conditional call skips adding when no list was passed.
                    urls?.Add(new LibraryDownloadInfo(uri, ttype));
                }
            }
            catch
            {
                // invalid url in customer license configuration; or no connection
            }
        }

        /// <summary>
        /// Looks up the vendor first and then the title, both with exact, case-sensitive keys; on
        /// any miss the title is returned unchanged. A null vendor would make TryGetValue throw
        /// ArgumentNullException.
        /// </summary>
        static string TryMapTitleToHardcodedTitle(string stTitle, string stVendor)
        {
            if (s_htHardcodedTitleReplacements.TryGetValue(stVendor, out var titles) &&
                titles.TryGetValue(stTitle, out string mappedTitle))
                return mappedTitle;
            return stTitle;
        }

        /// <summary>
        /// Holds a single vendor with one title whose mapped spelling differs only in letter case;
        /// the URL path uses the mapped spelling.
        /// </summary>
        static readonly Dictionary<string, Dictionary<string, string>> s_htHardcodedTitleReplacements = new Dictionary<string, Dictionary<string, string>>
        {
            { "PELTELOR - Smart Software Solutions GmbH", new Dictionary<string, string>
            {
                { "IoDrvCifXBase", "IoDrvCIFXBase"}
            }},
        };

        #endregion

    }
}
