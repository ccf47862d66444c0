/*
 * Manages visualization styles across an ordered collection of repository sources. It parses style
 * files or streams, installs and uninstalls them in a chosen source, and looks styles up either
 * raw ("unchecked") or only when usable, meaning not partial and with base styles that resolve.
 * The source collection is loaded from options once the engine reports it is initialized, and
 * changes to it are written back to options and re-raised to subscribers. Installs and uninstalls
 * run in a fixed order: a before-event whose handlers can cancel by supplying an exception, then
 * the change in the source, then an after-event and a general InstallationChanged notification.
 * Only one instance may exist, and internal code reaches it through a static property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Implements both repository interfaces and the system-instance initialization hook;
    /// constructing a second instance throws, so other internal code reaches this one through
    /// Singleton.
    /// </summary>
    [TypeGuid("{5ABC7198-6AD6-44cf-9798-53ED3172A54A}")]
    [SystemInterface("PELTELOR.ElreVia.VisualStyles.IVisualizationStylesRepository")]
    public class Repository : IVisualizationStylesRepository2, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Set by the constructor and not cleared anywhere here, so a second Repository in the same
        /// process throws.
        /// </summary>
        static Repository s_Singleton;
        /// <summary>
        /// Null from construction until Initialize runs after engine initialization, and empty,
        /// with no forwarded events, after a failed load; lookups and listings dereference it, so
        /// they require initialization to have run.
        /// </summary>
        RepositorySourceCollection _repSources;
        StylesPreview _preview;

        /// <summary>
        /// Subscriber lists for the six source-collection events; the raise paths check each for
        /// null before invoking, and the collection's own sender is passed on.
        /// </summary>
        WeakMulticastDelegate   _ehRepSourceAdding;
        WeakMulticastDelegate   _ehRepSourceAdded;
        WeakMulticastDelegate   _ehRepSourceRemoving;
        WeakMulticastDelegate   _ehRepSourceRemoved;
        WeakMulticastDelegate   _ehRepSourceMoving;
        WeakMulticastDelegate   _ehRepSourceMoved;

        /// <summary>
        /// Subscriber lists for the style install and uninstall events, which this class raises
        /// itself with this as sender.
        /// </summary>
        WeakMulticastDelegate   _ehStyleInstalling;
        WeakMulticastDelegate   _ehStyleInstalled;
        WeakMulticastDelegate   _ehStyleUninstalling;
        WeakMulticastDelegate   _ehStyleUninstalled;

        /// <summary>
        /// Raised after every completed style install or uninstall and after each added, removed or
        /// moved source.
        /// </summary>
        WeakMulticastDelegate _ehInstallationChanged;

        /// <summary>
        /// Static, so the inconsistency message in GetAllStylesFilterStylesForUsable appears at
        /// most once per process, across all calls and repositories.
        /// </summary>
        static bool s_bUnexpectedExceptionBoxShown;

        public Repository()
        {
            // The single-instance check runs before anything else is set up; the preview is
            // created afterwards with a reference back to this repository.
            if (s_Singleton != null)
                throw new InvalidOperationException("Only one instance of PELTELOR.ElreVia.VisualStyles.Repository allowed");
            s_Singleton = this;
            _preview = new StylesPreview(this);
        }

        /// <summary>
        /// Only subscribes here; OnEngineInitialized removes the subscription again, so the sources
        /// are loaded once.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // initial reading from options have to be delayed,
            // because otherwise VisualBasicStyle is not yet registered as device interface        
            APEnvironment.Engine.Initialized += OnEngineInitialized;
        }

        /// <summary>
        /// Returns the live collection itself, which is null until initialization has run.
        /// </summary>
        public IRepositorySourceCollection Sources
        {
            get
            {
                return _repSources;
            }
        }

        /// <summary>
        /// Parses the file into a style object without installing it anywhere; checkImages is
        /// passed as true.
        /// </summary>
        public IVisualizationStyle CreateVisualizationStyle(string stFile)
        {
            if (stFile == null)
                throw new ArgumentNullException(nameof(stFile));

            return StylesParser.ParseFile(stFile, checkImages: true);
        }

        /// <summary>
        /// Parses from an open stream with stLocation as the location; no seek to the start happens
        /// on this path, unlike in InstallVisualizationStyle.
        /// </summary>
        public IVisualizationStyle CreateVisualizationStyle(Stream stream, string stLocation)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            if (stLocation == null)
                throw new ArgumentNullException(nameof(stLocation));

            return CreateVisualizationStyleIntern(stream, stLocation);
        }

        /// <summary>
        /// Unlike CheckedParseDisplayName, a malformed name does not throw: the success result of
        /// TryParseDisplayName is ignored and whatever it wrote to the out value is returned.
        /// </summary>
        public IVisualizationStyleIdentification ParseDisplayName(string stDisplayName)
        {
            if (stDisplayName == null)
                throw new ArgumentNullException(nameof(stDisplayName));

            IVisualizationStyleIdentification res;
            DisplayNameHelper.TryParseDisplayName(stDisplayName, out res);
            return res;
        }

        /// <summary>
        /// Opens the file through AuthFile and installs from that stream, using the file's
        /// directory as location; the stream is disposed once installation returns or throws.
        /// </summary>
        public IVisualizationStyle InstallVisualizationStyle(IRepositorySource repository, string stFile)
        {
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));

            using (AuthFileStream fs = AuthFile.OpenRead(stFile))
            {
                return InstallVisualizationStyle(repository, fs, System.IO.Path.GetDirectoryName(stFile));
            }
        }

        /// <summary>
        /// As we cannot seek a GZipStream, the stream has to be seekable; to be cheap, it should
        /// be a MemoryStream
        /// </summary>
        public IVisualizationStyle InstallVisualizationStyle(IRepositorySource repository, Stream stream, string stLocation)
        {
            // Arguments are checked in the order repository, stream, stLocation, so the first
            // invalid one decides which exception is thrown.
            RepositorySource repo = CheckedCastRepository(repository);
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            if (!stream.CanRead || !stream.CanSeek)
                throw new ArgumentException("A readable stream that can be seeked to the start position is necessary", nameof(stream));

            if (stLocation == null)
                throw new ArgumentNullException(nameof(stLocation));

            // Parsing starts at the beginning regardless of where the caller left the stream.
            stream.Seek(0, SeekOrigin.Begin);
            // The style is parsed before anything is written, so the Installing handlers see its
            // identification and content.
            VisualizationStyle styleTmp = CreateVisualizationStyleIntern(stream, stLocation);

            // A handler that sets CancelException makes this call throw, so repo.Install is
            // skipped and no Installed event is raised.
            RaiseStyleInstalling(repository, styleTmp);

            // The same stream, already read once by the parser, is handed to the source together
            // with the location.
            repo.Install(styleTmp, stream, stLocation);

            // The installed style is looked up again by identification across all sources in their
            // order, so if an earlier source holds the same identification, that source's style is
            // returned and reported in the Installed event.
            IVisualizationStyle2 res = FindStyleUnchecked(styleTmp.Identification);

            RaiseStyleInstalled(repository, res);

            return res;
        }

        /// <summary>
        /// Only validates the arguments here; the lookup and the events happen in the
        /// identification overload.
        /// </summary>
        public void UninstallVisualizationStyle(IRepositorySource repository, IVisualizationStyle style)
        {
            CheckedCastRepository(repository);

            if (style == null)
                throw new ArgumentNullException(nameof(style));

            if (style.Identification == null)
                throw new ArgumentException("Identification missing", nameof(style));

            UninstallVisualizationStyle(repository, style.Identification);
        }

        /// <summary>
        /// A display name that does not parse throws VisualStylesRepositoryException before the
        /// repository argument is checked.
        /// </summary>
        public void UninstallVisualizationStyle(IRepositorySource repository, string stDisplayName)
        {
            IVisualizationStyleIdentification styleIdent = CheckedParseDisplayName(stDisplayName);
            UninstallVisualizationStyle(repository, styleIdent);
        }

        public void UninstallVisualizationStyle(IRepositorySource repository, IVisualizationStyleIdentification ident)
        {
            RepositorySource repo = CheckedCastRepository(repository);

            if (ident == null)
                throw new ArgumentNullException(nameof(ident));

            // Searches only the given source; a style that is not there makes the call a silent
            // no-op with no events raised.
            IVisualizationStyle style = repo.FindStyleByIdentUnchecked(ident);
            if (style == null)
                return;

            // As with install, a CancelException set by a handler stops the uninstall before the
            // source changes.
            RaiseStyleUninstalling(repository, style);

            // Uninstalls by the found style's identification rather than by the ident the caller
            // passed.
            repo.Uninstall(style.Identification);

            RaiseStyleUninstalled(repository, style);
        }

        /// <summary>
        /// Works on a folder and repository name given directly, independent of the loaded source
        /// collection; messages receives what the checker reports.
        /// </summary>
        public bool CheckConsistency(string stRootfolder, string stReposName, out IEnumerable<string> messages)
        {
            RepositoryConsistencyChecker checker = new RepositoryConsistencyChecker(stRootfolder, stReposName);
            return checker.Check(out messages);
        }

        /// <summary>
        /// Lists only the usable styles of one source, dropping partial styles and styles whose
        /// base chain fails the hierarchy check. Evaluation is deferred, so an invalid repository
        /// argument only throws when the result is enumerated.
        /// </summary>
        public IEnumerable<IVisualizationStyleIdentification> GetAllStyles(IRepositorySource repository)
        {
            return GetAllStylesFilterStylesForUsable(repository);
        }

        /// <summary>
        /// Merges usable styles of every source by display name; when two sources hold the same
        /// display name, the source enumerated first wins. For example, sources A then B both
        /// containing "X" yield only A's entry.
        /// </summary>
        public IEnumerable<IVisualizationStyleIdentification> GetAllStyles()
        {
            return GetAllStylesFromAllRepositories<IVisualizationStyleIdentification>
                (GetAllStyles, ident => ident.DisplayName);
        }

        /// <summary>
        /// Filters the merged list lazily; a null vendor, name or version matches anything, so
        /// ("V", null, null) returns every merged style whose Company is "V".
        /// </summary>
        public IEnumerable<IVisualizationStyleIdentification> GetAllStyles(string stVendor, string stName, Version version)
        {
            return GetAllStylesFromAllRepositoriesFiltered<IVisualizationStyleIdentification>(stVendor, stName, version,
                GetAllStyles, ident => ident);
        }

        /// <summary>
        /// Takes the first source whose raw lookup matches; if that match is partial or its bases
        /// fail to resolve, null is returned and later sources are not tried, while repository
        /// still names the source where it was found.
        /// </summary>
        public IVisualizationStyle FindStyle(string stDisplayName, out IRepositorySource repository)
        {
            return UsableStyleFromUncheckedIf(FindStyleUnchecked(stDisplayName, out repository), repository);
        }

        public IVisualizationStyle FindStyle(IVisualizationStyleIdentification ident, out IRepositorySource repository)
        {
            return UsableStyleFromUncheckedIf(FindStyleUnchecked(ident, out repository), repository);
        }

        /// <summary>
        /// Searches only the given source and resolves base styles against that same source.
        /// </summary>
        public IVisualizationStyle FindStyle(string stDisplayName, IRepositorySource repository)
        {
            return UsableStyleFromUncheckedIf(FindStyleUnchecked(stDisplayName, repository), repository);
        }

        public IVisualizationStyle FindStyle(IVisualizationStyleIdentification ident, IRepositorySource repository)
        {
            return UsableStyleFromUncheckedIf(FindStyleUnchecked(ident, repository), repository);
        }

        /// <summary>
        /// A malformed display name throws here, unlike with ParseDisplayName.
        /// </summary>
        public IVisualizationStyle FindStyle(string stDisplayName)
        {
            IVisualizationStyleIdentification ident = CheckedParseDisplayName(stDisplayName);
            return FindStyle(ident);
        }

        /// <summary>
        /// Discards which source held the style.
        /// </summary>
        public IVisualizationStyle FindStyle(IVisualizationStyleIdentification ident)
        {
            IRepositorySource foo;
            return FindStyle(ident, out foo);
        }

        /// <summary>
        /// Each accessor replaces the field with the list returned by CombineUnique or Remove, so
        /// the field is the only place subscriptions are kept; the same pattern repeats for every
        /// event below.
        /// </summary>
        public event EventHandler<RepositorySourceAddingEventArgs> RepositorySourceAdding
        {
            add
            {
                _ehRepSourceAdding = WeakMulticastDelegate.CombineUnique(_ehRepSourceAdding, value);
            }
            remove
            {
                _ehRepSourceAdding = WeakMulticastDelegate.Remove(_ehRepSourceAdding, value);
            }
        }

        public event EventHandler<RepositorySourceEventArgs> RepositorySourceAdded
        {
            add
            {
                _ehRepSourceAdded = WeakMulticastDelegate.CombineUnique(_ehRepSourceAdded, value);
            }
            remove
            {
                _ehRepSourceAdded = WeakMulticastDelegate.Remove(_ehRepSourceAdded, value);
            }
        }

        public event EventHandler<RepositorySourceRemovingEventArgs> RepositorySourceRemoving
        {
            add
            {
                _ehRepSourceRemoving = WeakMulticastDelegate.CombineUnique(_ehRepSourceRemoving, value);
            }
            remove
            {
                _ehRepSourceRemoving = WeakMulticastDelegate.Remove(_ehRepSourceRemoving, value);
            }
        }

        public event EventHandler<RepositorySourceEventArgs> RepositorySourceRemoved
        {
            add
            {
                _ehRepSourceRemoved = WeakMulticastDelegate.CombineUnique(_ehRepSourceRemoved, value);
            }
            remove
            {
                _ehRepSourceRemoved = WeakMulticastDelegate.Remove(_ehRepSourceRemoved, value);
            }
        }

        public event EventHandler<RepositorySourceMovingEventArgs> RepositorySourceMoving
        {
            add
            {
                _ehRepSourceMoving = WeakMulticastDelegate.CombineUnique(_ehRepSourceMoving, value);
            }
            remove
            {
                _ehRepSourceMoving = WeakMulticastDelegate.Remove(_ehRepSourceMoving, value);
            }
        }

        public event EventHandler<RepositorySourceMovedEventArgs> RepositorySourceMoved
        {
            add
            {
                _ehRepSourceMoved = WeakMulticastDelegate.CombineUnique(_ehRepSourceMoved, value);
            }
            remove
            {
                _ehRepSourceMoved = WeakMulticastDelegate.Remove(_ehRepSourceMoved, value);
            }
        }

        /// <summary>
        /// Handlers receive args carrying the source and the parsed, not yet installed style;
        /// setting CancelException on them aborts the installation.
        /// </summary>
        public event EventHandler<RepositorySourceStyleInstallationChangingEventArgs> StyleInstalling
        {
            add
            {
                _ehStyleInstalling = WeakMulticastDelegate.CombineUnique(_ehStyleInstalling, value);
            }
            remove
            {
                _ehStyleInstalling = WeakMulticastDelegate.Remove(_ehStyleInstalling, value);
            }
        }

        public event EventHandler<RepositorySourceStyleEventArgs> StyleInstalled
        {
            add
            {
                _ehStyleInstalled = WeakMulticastDelegate.CombineUnique(_ehStyleInstalled, value);
            }
            remove
            {
                _ehStyleInstalled = WeakMulticastDelegate.Remove(_ehStyleInstalled, value);
            }
        }

        /// <summary>
        /// Setting CancelException on the args aborts the uninstall before the source is changed.
        /// </summary>
        public event EventHandler<RepositorySourceStyleInstallationChangingEventArgs> StyleUninstalling
        {
            add
            {
                _ehStyleUninstalling = WeakMulticastDelegate.CombineUnique(_ehStyleUninstalling, value);
            }
            remove
            {
                _ehStyleUninstalling = WeakMulticastDelegate.Remove(_ehStyleUninstalling, value);
            }
        }

        public event EventHandler<RepositorySourceStyleEventArgs> StyleUninstalled
        {
            add
            {
                _ehStyleUninstalled = WeakMulticastDelegate.CombineUnique(_ehStyleUninstalled, value);
            }
            remove
            {
                _ehStyleUninstalled = WeakMulticastDelegate.Remove(_ehStyleUninstalled, value);
            }
        }

        /// <summary>
        /// Raised with this as sender and empty arguments after each style or source change.
        /// </summary>
        public event EventHandler InstallationChanged
        {
            add
            {
                _ehInstallationChanged = WeakMulticastDelegate.CombineUnique(_ehInstallationChanged, value);
            }
            remove
            {
                _ehInstallationChanged = WeakMulticastDelegate.Remove(_ehInstallationChanged, value);
            }
        }

        /// <summary>
        /// Raw lookup: a style is returned even if it is partial or its base styles are unresolved.
        /// </summary>
        public IVisualizationStyle2 FindStyleUnchecked(string stDisplayName, out IRepositorySource repository)
        {
            IVisualizationStyleIdentification ident = CheckedParseDisplayName(stDisplayName);
            return FindStyleUnchecked(ident, out repository);
        }

        /// <summary>
        /// Walks the sources in collection order and stops at the first hit; repository is set to
        /// null when no source holds the identification.
        /// </summary>
        public IVisualizationStyle2 FindStyleUnchecked(IVisualizationStyleIdentification styleIdent, out IRepositorySource repository)
        {
            if (styleIdent == null)
                throw new ArgumentNullException(nameof(styleIdent));

            // Iterates the inner _Sources list, whose elements are the concrete RepositorySource
            // type needed for the unchecked lookup.
            foreach (RepositorySource repo in _repSources._Sources)
            {
                VisualizationStyle style = repo.FindStyleByIdentUnchecked(styleIdent);
                if (style != null)
                {
                    repository = repo;
                    return style;
                }
            }

            repository = null;
            return null;
        }

        public IVisualizationStyle2 FindStyleUnchecked(string stDisplayName, IRepositorySource repository)
        {
            IVisualizationStyleIdentification ident = CheckedParseDisplayName(stDisplayName);
            return FindStyleUnchecked(ident, repository);
        }

        /// <summary>
        /// Checks the identification before the repository, then searches only that source.
        /// </summary>
        public IVisualizationStyle2 FindStyleUnchecked(IVisualizationStyleIdentification styleIdent, IRepositorySource repository)
        {
            if (styleIdent == null)
                throw new ArgumentNullException("ident");

            return CheckedCastRepository(repository).FindStyleByIdentUnchecked(styleIdent);
        }

        public IVisualizationStyle2 FindStyleUnchecked(IVisualizationStyleIdentification styleIdent)
        {
            IRepositorySource foo;
            return FindStyleUnchecked(styleIdent, out foo);
        }

        /// <summary>
        /// Returns metadata for every style in the source without any usability filtering.
        /// </summary>
        public IEnumerable<IVisualizationStyleMetaInformation> GetAllStylesUnchecked(IRepositorySource repository)
        {
            return CheckedCastRepository(repository).GetAllStylesUncheckedMeta();
        }

        /// <summary>
        /// Merged like GetAllStyles(), with the first source winning on duplicate display names,
        /// keyed through Identification.DisplayName.
        /// </summary>
        public IEnumerable<IVisualizationStyleMetaInformation> GetAllStylesUnchecked()
        {
            return GetAllStylesFromAllRepositories<IVisualizationStyleMetaInformation>
                (GetAllStylesUnchecked, metaInfo => metaInfo.Identification.DisplayName);
        }

        /// <summary>
        /// Same null-means-any filter as the usable variant, applied to each metadata's
        /// Identification.
        /// </summary>
        public IEnumerable<IVisualizationStyleMetaInformation> GetAllStylesUnchecked(string stVendor, string stName, Version version)
        {
            return GetAllStylesFromAllRepositoriesFiltered<IVisualizationStyleMetaInformation>(stVendor, stName, version,
                GetAllStylesUnchecked, meta => meta.Identification);
        }

        public IVisualizationStylesPreview Preview
        {
            get { return _preview; }
        }

        /// <summary>
        /// Shared by the stream-based create and install paths; it only parses, and nothing is
        /// stored.
        /// </summary>
        private VisualizationStyle CreateVisualizationStyleIntern(Stream stream, string stLocation)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            if (stLocation == null)
                throw new ArgumentNullException(nameof(stLocation));

            StylesParser parser = new StylesParser(stream, stLocation, true);
            return parser.ParseStyle();
        }

        /// <summary>
        /// Builds a dictionary keyed by display name and adds a style only if its name is not yet
        /// present, so source enumeration order decides which duplicate survives. Unlike the
        /// filtered variant, the result is built fully before returning the dictionary's Values.
        /// </summary>
        IEnumerable<T> GetAllStylesFromAllRepositories<T>
            (GetAllStylesDelegate<T> stylesFromRepos, RetrieveDisplayNameDelegate<T> displayName)
        {
            Dictionary<string, T> allStyles = new Dictionary<string, T>();

            foreach (IRepositorySource repo in _repSources)
            {
                foreach (T style in stylesFromRepos(repo))
                {
                    if (!allStyles.ContainsKey(displayName(style)))
                        allStyles.Add(displayName(style), style);
                }
            }

            return allStyles.Values;
        }

        /// <summary>
        /// Iterator, so nothing runs until the caller enumerates. A style passes when each non-null
        /// criterion equals the corresponding identification value; Version is compared by value
        /// through its inequality operator.
        /// </summary>
        IEnumerable<T> GetAllStylesFromAllRepositoriesFiltered<T>
            (string stVendor, string stName, Version version,
            GetAllStylesGlobalDelegate<T> getAllStyles, RetrieveIdentDelegate<T> getIdent)
        {
            foreach (T repo in getAllStyles())
            {
                IVisualizationStyleIdentification ident = getIdent(repo);

                if (stVendor != null && ident.Company != stVendor)
                    continue;

                if (stName != null && ident.Name != stName)
                    continue;

                if (version != null && ident.Version != version)
                    continue;

                yield return repo;
            }
        }

        /// <summary>
        /// Being an iterator, the whole body, including the repository check inside
        /// GetAllStylesUnchecked, runs only on enumeration, and metaInfos is enumerated twice.
        /// </summary>
        IEnumerable<IVisualizationStyleIdentification> GetAllStylesFilterStylesForUsable(IRepositorySource repos)
        {
            IEnumerable<IVisualizationStyleMetaInformation> metaInfos = GetAllStylesUnchecked(repos);
            Dictionary<string, IVisualizationStyleMetaInformation> allStyles = new Dictionary<string, IVisualizationStyleMetaInformation>();
            // Maps display names to metadata of this source only, so HasValidStyleHierarchy
            // resolves base styles within the same source.
            try
            {
                foreach (IVisualizationStyleMetaInformation meta in metaInfos)
                {

                    // Dictionary.Add throws on a repeated display name; that ends the filling loop
                    // with only the entries added before the duplicate, and control moves to the
                    // catch below.
                    allStyles.Add(meta.Identification.DisplayName, meta);
                }
            }
            catch (Exception ex)
            {
                // The error is shown once per process; later failures are swallowed, and listing
                // continues with the partially filled dictionary.
                if (!s_bUnexpectedExceptionBoxShown)
                {
                    APEnvironment.MessageService.Error("Internal error, inconsistent visualization style repository. Please check the messages of the according repository dialog:\n" + ex.Message, "VisualStylesRepo_GetAllStylesFilterStylesForUsable");
                    s_bUnexpectedExceptionBoxShown = true;
                }
            }

            foreach (IVisualizationStyleMetaInformation metaStyle in metaInfos)
            {
                // Partial styles are never listed as usable on their own.
                if (metaStyle.IsPartialStyle)
                    continue;

                // there might be a derivation relationship where the base-style is in the same repository,
                // but (most probably, because why else derive from style in same repository?) nothing else,
                // but to reuse resources.
                if (metaStyle.BaseStyleDisplayName == null
                    // where the other must exist, because this is (even) visible in this repository
                    || (HasValidStyleHierarchy(metaStyle, allStyles)))
                {
                    yield return metaStyle.Identification;
                }
            }
        }

        /// <summary>
        /// Runs the recursion checker over the dictionary through the adapter; the style counts as
        /// valid only when the checker finds no recursion and also reports its base as valid, so a
        /// style in a cycle fails even if its base exists.
        /// </summary>
        bool HasValidStyleHierarchy(IVisualizationStyleMetaInformation styleMeta, Dictionary<String, IVisualizationStyleMetaInformation> allStyles)
        {
            StylesRecursionChecker<IVisualizationStyleMetaInformation> checker = new StylesRecursionChecker<IVisualizationStyleMetaInformation>(new StylesRecursionMetaAndDictionaryAdapter(allStyles));
            bool bValidBase;
            return (!checker.CausesRecursions(styleMeta, out bValidBase) && bValidBase);
        }

        /// <summary>
        /// Turns a raw lookup into a usable one: null stays null, a partial style yields null, and
        /// base styles are resolved against src, with any state other than
        /// BaseStyleResolutionInfo.Success yielding null. In the out-parameter callers, src is null
        /// only when style is null, which returns before src is used.
        /// </summary>
        IVisualizationStyle UsableStyleFromUncheckedIf(IVisualizationStyle style, IRepositorySource src)
        {
            if (style == null)
                return null;

            VisualizationStyle impl = style as VisualizationStyle;
            if (impl.IsPartialStyle)
                return null;

            impl.ResolveBaseStyles(src);
            if (impl.BaseStyleInfo.State != BaseStyleResolutionInfo.Success)
                return null;

            return impl;
        }

        /// <summary>
        /// Throwing counterpart of ParseDisplayName: null gives ArgumentNullException, and bad
        /// syntax gives VisualStylesRepositoryException with the offending name in the message.
        /// </summary>
        IVisualizationStyleIdentification CheckedParseDisplayName(string stDisplayName)
        {
            if (stDisplayName == null)
                throw new ArgumentNullException(nameof(stDisplayName));

            IVisualizationStyleIdentification foo;
            if (!DisplayNameHelper.TryParseDisplayName(stDisplayName, out foo))
                throw new VisualStylesRepositoryException("Invalid syntax for a displayname: " + stDisplayName);

            return foo;
        }

        /// <summary>
        /// Only the concrete RepositorySource is accepted because the callers use members of that
        /// type; null gives ArgumentNullException and any other implementation ArgumentException.
        /// </summary>
        RepositorySource CheckedCastRepository(IRepositorySource repository)
        {
            if (repository == null)
                throw new ArgumentNullException(nameof(repository));

            RepositorySource src = repository as RepositorySource;
            if (!(repository is RepositorySource))
                throw new ArgumentException("Unexpected type", nameof(repository));

            return src;
        }

        /// <summary>
        /// Null until the constructor has run once.
        /// </summary>
        internal static Repository Singleton
        {
            get { return s_Singleton; }
        }

        /// <summary>
        /// Unsubscribes before initializing, so a later Initialized event does not reload the
        /// sources.
        /// </summary>
        void OnEngineInitialized()
        {
            APEnvironment.Engine.Initialized -= OnEngineInitialized;

            Initialize();
        }

        /// <summary>
        /// Load errors are not thrown to the engine; they are queued as a message shown once the UI
        /// or console is ready.
        /// </summary>
        void Initialize()
        {
            try
            {
                InitReadFromOptions();
            }
            catch (Exception ex)
            {
                // The object registers itself with the engine events in its constructor, so no
                // variable is needed here.
                new UIReadyDelayedErrorMessage(String.Format(PELTELOR.ElreVia.VisualStyles.Resources.Strings.ExceptionDuringRepositoryInit, ex.Message));
            }
        }

        /// <summary>
        /// Detaches from the previous collection first, so a reload leaves no handlers forwarding
        /// events from it.
        /// </summary>
        void InitReadFromOptions()
        {
            try
            {
                DetachFromSourcesCollection();

                _repSources = OptionsHelper.LoadRepositorySources();
                // Null or empty stored sources fall back to the default collection containing the
                // system repository.
                if (_repSources == null || _repSources.Count == 0) // e.g. empty first time init
                    _repSources = RepositorySourceCollection.SourcesWithSystemRepository;

                // if _repSources was deserialized AssureSystemRepository has a meaning,
                // if not all nothing happens
                _repSources.AssureSystemRepository();
            }
            catch
            {
                // On any failure the field becomes an empty collection instead of a partly loaded
                // or null one, and the error is rethrown to Initialize; AttachToSourcesCollection
                // is then skipped, so changes to this empty collection are neither stored nor
                // forwarded.
                _repSources = new RepositorySourceCollection();
                throw;
            }

            AttachToSourcesCollection();
        }

        /// <summary>
        /// Writes the whole current source collection to options; called after each completed add,
        /// remove or move.
        /// </summary>
        void StoreOptions()
        {
            OptionsHelper.StoreRepositorySources(_repSources);
        }

        /// <summary>
        /// Connects the six collection events to the forwarding handlers; reached only after a
        /// successful load.
        /// </summary>
        void AttachToSourcesCollection()
        {
            _repSources.RepositorySourceAdding += OnRepositorySourceAdding;
            _repSources.RepositorySourceAdded += OnRepositorySourceAdded;
            _repSources.RepositorySourceRemoving += OnRepositorySourceRemoving;
            _repSources.RepositorySourceRemoved += OnRepositorySourceRemoved;
            _repSources.RepositorySourceMoving += OnRepositorySourceMoving;
            _repSources.RepositorySourceMoved += OnRepositorySourceMoved;
        }

        void DetachFromSourcesCollection()
        {
            if (_repSources != null)
            {
                _repSources.RepositorySourceAdding -= OnRepositorySourceAdding;
                _repSources.RepositorySourceAdded -= OnRepositorySourceAdded;
                _repSources.RepositorySourceRemoving -= OnRepositorySourceRemoving;
                _repSources.RepositorySourceRemoved -= OnRepositorySourceRemoved;
                _repSources.RepositorySourceMoving -= OnRepositorySourceMoving;
                _repSources.RepositorySourceMoved -= OnRepositorySourceMoved;
            }
        }

        /// <summary>
        /// Completed changes store options first, then forward the collection's sender and args
        /// unchanged, then raise InstallationChanged; removed and moved follow the same order.
        /// </summary>
        void OnRepositorySourceAdded(object sender, RepositorySourceEventArgs e)
        {
            StoreOptions();
            if (_ehRepSourceAdded != null)
                _ehRepSourceAdded.Invoke(new object[] { sender, e });

            RaiseInstallationChanged();
        }

        void OnRepositorySourceRemoved(object sender, RepositorySourceEventArgs e)
        {
            StoreOptions();
            if (_ehRepSourceRemoved != null)
                _ehRepSourceRemoved.Invoke(new object[] { sender, e });

            RaiseInstallationChanged();
        }

        void OnRepositorySourceMoved(object sender, RepositorySourceMovedEventArgs e)
        {
            StoreOptions();
            if (_ehRepSourceMoved != null)
                _ehRepSourceMoved.Invoke(new object[] { sender, e });

            RaiseInstallationChanged();
        }

        /// <summary>
        /// The before-events are only forwarded: nothing is stored and InstallationChanged is not
        /// raised.
        /// </summary>
        void OnRepositorySourceAdding(object sender, RepositorySourceAddingEventArgs e)
        {
            if (_ehRepSourceAdding != null)
                _ehRepSourceAdding.Invoke(new object[] { sender, e });
        }

        void OnRepositorySourceRemoving(object sender, RepositorySourceRemovingEventArgs e)
        {
            if (_ehRepSourceRemoving != null)
                _ehRepSourceRemoving.Invoke(new object[] { sender, e });
        }

        void OnRepositorySourceMoving(object sender, RepositorySourceMovingEventArgs e)
        {
            if (_ehRepSourceMoving != null)
                _ehRepSourceMoving.Invoke(new object[] { sender, e });
        }

        /// <summary>
        /// Args are created only when someone subscribes, so without subscribers nothing can
        /// cancel; CancelException is checked and thrown only after Invoke returns.
        /// </summary>
        void RaiseStyleInstalling(IRepositorySource repository, IVisualizationStyle style)
        {
            if (_ehStyleInstalling != null)
            {
                RepositorySourceStyleInstallationChangingEventArgs eArgs = new RepositorySourceStyleInstallationChangingEventArgs(repository, style);
                _ehStyleInstalling.Invoke(new object[] { this, eArgs });

                if (eArgs.CancelException != null)
                    throw eArgs.CancelException;
            }
        }

        /// <summary>
        /// InstallationChanged is raised even when nobody listens to StyleInstalled.
        /// </summary>
        void RaiseStyleInstalled(IRepositorySource repository, IVisualizationStyle style)
        {
            if (_ehStyleInstalled != null)
            {
                RepositorySourceStyleEventArgs eArgs = new RepositorySourceStyleEventArgs(repository, style);
                _ehStyleInstalled.Invoke(new object[] { this, eArgs });
            }
            RaiseInstallationChanged();
        }

        /// <summary>
        /// Same cancel rule as for installing: a CancelException left on the args is thrown after
        /// Invoke returns.
        /// </summary>
        void RaiseStyleUninstalling(IRepositorySource repository, IVisualizationStyle style)
        {
            if (_ehStyleUninstalling != null)
            {
                RepositorySourceStyleInstallationChangingEventArgs eArgs = new RepositorySourceStyleInstallationChangingEventArgs(repository, style);
                _ehStyleUninstalling.Invoke(new object[] { this, eArgs });

                if (eArgs.CancelException != null)
                    throw eArgs.CancelException;
            }
        }

        /// <summary>
        /// InstallationChanged follows even without StyleUninstalled subscribers.
        /// </summary>
        void RaiseStyleUninstalled(IRepositorySource repository, IVisualizationStyle style)
        {
            if (_ehStyleUninstalled != null)
            {
                RepositorySourceStyleEventArgs eArgs = new RepositorySourceStyleEventArgs(repository, style);
                _ehStyleUninstalled.Invoke(new object[] { this, eArgs });
            }
            RaiseInstallationChanged();
        }

        void RaiseInstallationChanged()
        {
            if (_ehInstallationChanged != null)
                _ehInstallationChanged.Invoke(new object[] { this, EventArgs.Empty });
        }

        /// <summary>
        /// Holds an error text until the engine reports the UI or the console as ready, then shows
        /// it through the message service.
        /// </summary>
        class UIReadyDelayedErrorMessage
        {
            string _stMsg;
            /// <summary>
            /// Refers to the most recent instance until its message is shown; a newer instance
            /// replaces it.
            /// </summary>
            static UIReadyDelayedErrorMessage s_msg;

            public UIReadyDelayedErrorMessage(string st)
            {
                _stMsg = st;
                // Subscribes to both readiness events, so whichever fires first shows the message.
                APEnvironment.Engine.UIReady += ShowMessage;
                ((IEngine7)APEnvironment.Engine).ConsoleReady += ShowMessage;

                s_msg = this;
            }

            void ShowMessage()
            {
                // Shows the message, then unsubscribes from both events, so it appears once even
                // if the other event fires later.
                APEnvironment.MessageService.Error(_stMsg, "VisualStyles_UIReady_Error");

                APEnvironment.Engine.UIReady -= ShowMessage;
                ((IEngine7)APEnvironment.Engine).ConsoleReady -= ShowMessage;

                s_msg = null;
            }
        }

        /// <summary>
        /// Delegate signatures for the generic merge and filter helpers: per-source listing,
        /// whole-collection listing, display-name key and identification extractor.
        /// </summary>
        delegate IEnumerable<T> GetAllStylesDelegate<T>(IRepositorySource repos);

        delegate IEnumerable<T> GetAllStylesGlobalDelegate<T>();

        delegate string RetrieveDisplayNameDelegate<T>(T styleIdent);

        delegate IVisualizationStyleIdentification RetrieveIdentDelegate<T>(T styleIdent);
    }
}
