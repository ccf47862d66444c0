/*
 * Keeps the user-ordered list of repository sources, normally including one system repository
 * marked Internal. When the list is serialized, the system repository is left out and only its
 * index is kept; AssureSystemRepository rebuilds it from the configured location and inserts it
 * again. Add, remove and move raise a "before" event and an "after" event. A "before" handler
 * vetoes the change by setting CancelException, which is thrown before the list is modified. The
 * file also holds an adapter that lets the recursion checker look styles up in a dictionary of
 * meta information.
 */
namespace PELTELOR.ElreVia.VisualStyles {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;    
	using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Diagnostics;
    using PELTELOR.ElreVia.IniFiles;


	#region RepositorySourceCollection


	[TypeGuid("{FEFBA0D7-5418-4e1b-842C-158B6B98042B}")]
    [StorageVersion("3.4.4.0")]

    public class RepositorySourceCollection : GenericObject2, IRepositorySourceCollection, IEnumerable<IRepositorySource>, IEnumerable {

        #region Members

        /// <summary>
        /// The order matters because it is the order exposed through the indexer and enumeration,
        /// and the order that move and insert work on.
        /// </summary>
        private List<RepositorySource> _lstSources = new List<RepositorySource>();

        /// <summary>
        /// Position of the system repository at the last serialization, or -1 if there was none.
        /// Starts at 0.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("SystemIndex")]
        [StorageVersion("3.4.4.0")]
        private int _iSystemIndex = 0;
        #endregion Members

        #region Properties
        /// <summary>
        /// The getter returns a copy of the list without the first Internal entry, so the system
        /// repository is never stored. The setter adopts the deserialized list as is;
        /// AfterDeserialize then removes null entries from it.
        /// </summary>
        [StorageVersion("3.4.4.0")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [DefaultSerialization("Collection")]
        private List<RepositorySource> CollectionForStorage {
            get {
                //don't serialize system styles repository
                var lstReturn = new List<RepositorySource>(_lstSources);
                var iSys = this.FindSystemRepositoryIndex();
                if (iSys >= 0) {
                    lstReturn.RemoveAt(iSys);
                }
                return lstReturn;
            }
            set {
                _lstSources = value; 
            }
        }

         /// <summary>
         /// Returns the index of the first source whose Internal flag is set, or -1.
         /// </summary>
         private int FindSystemRepositoryIndex() {
	        for (int i = 0; i < _lstSources.Count; i++) {
                if (_lstSources[i].Internal) {
                    return i;
                }
            }
            return -1;
        }

         /// <summary>
         /// Captures the current index so that AssureSystemRepository can put a recreated system
         /// repository back at the same position.
         /// </summary>
         public override void BeforeSerialize() {
             base.BeforeSerialize();
             //remember the position of the system repository
             _iSystemIndex = FindSystemRepositoryIndex();
         }

         /// <summary>
         /// The "Collection" value is stored in flat mode. All other values defer to the base
         /// class.
         /// </summary>
         public override System.Nullable<GenericCollectionSerializationMode> GetGenericCollectionSerializationMode(string valueName, IArchiveVersionInfo info, bool forceLegacy, IArchiveReporter reporter) {
             if (valueName == "Collection") {
                 return GenericCollectionSerializationMode.Flat;                
             }
             return base.GetGenericCollectionSerializationMode(valueName, info, forceLegacy, reporter);
         }


        #endregion Properties      




        #region System Repositories

	    /// <summary>
	    /// Each access builds a new collection that holds only a freshly created system repository.
	    /// The initializer adds to the field's existing list instead of replacing it.
	    /// </summary>
	    public static RepositorySourceCollection SourcesWithSystemRepository {            
            get {
                return new RepositorySourceCollection() {
                    _lstSources = {                        
                        CreateSystemRepository()
                    }
                };
            }
        }

        /// <summary>
        /// The folder is created if it is missing. RootFolder is assigned before Internal is set to
        /// true because the setter refuses changes once the repository is internal.
        /// </summary>
        private static RepositorySource CreateSystemRepository() {
            var stSystemRepoPath = GetSystemRepositoryLocation();
            var repoSystem = new RepositorySource("System"); //Harddcoded name only for Informational Purposes
            //if user deleted the styles dir, recreate it
            if (!System.IO.Directory.Exists(stSystemRepoPath)) {
                System.IO.Directory.CreateDirectory(stSystemRepoPath);
            }
            repoSystem.RootFolder = stSystemRepoPath;
            repoSystem.Internal = true;
            return repoSystem;
        }

        /// <summary>
        /// Precedence: an OEM customization value wins, then an "Visualization Styles" entry from
        /// RepositoryLocations.ini, then the default folder. The ini section is chosen by profile
        /// name, falling back to "Default" only when that section is absent. Any exception while
        /// reading the ini file is ignored. The result goes to EnsureAbsolutePath together with the
        /// Settings folder.
        /// </summary>
        private static string GetSystemRepositoryLocation() {
            //use something configured in the settings file
            string stCustomLocation = null;
            var stRootFolder = System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
            try {
                var stIniFile = System.IO.Path.Combine(stRootFolder, "RepositoryLocations.ini");
                if (PELTELOR.ElreVia.Utilities.AuthFile.Exists(stIniFile)) {
                    var iniFile = new IniFile();
                    iniFile.Load(stIniFile);

                    var iniSection = iniFile.ReadSection(APEnvironment.ProfileInformation.ProfileName);
                    if (iniSection == null) {
                        iniSection = iniFile.ReadSection("Default");
                    }

                    if (iniSection != null) {
                        var isEntry = iniSection.GetSectionEntry("Visualization Styles");
                        if (isEntry != null) {
                            stCustomLocation = isEntry.GetValue();
                        }
                    }
                }
            }
            catch {
                //something failed, use default
            }

            if (stCustomLocation == null) {
                stCustomLocation = System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Visualization Styles");
            }

            if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("SystemVisualizationStylesRepository", "RootFolder")) {
                stCustomLocation = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("SystemVisualizationStylesRepository", "RootFolder");
            }
            return VisuUtilities.RepoUtils.EnsureAbsolutePath(stRootFolder, stCustomLocation);
        }
	    
			
        /// <summary>
        /// Does nothing if an internal source is already present. Otherwise a stored index of -1
        /// becomes 0, so a new system repository goes first.
        /// </summary>
        public void AssureSystemRepository() {
            //if system repository is missing restore at previous index or at position 0			
	        if (this.FindSystemRepositoryIndex() < 0) {
                _lstSources.Insert(Math.Max(0, this._iSystemIndex), CreateSystemRepository());
            }
        }
        #endregion System Repositories




        #region Interface: IRepositorySourceCollection

        public int Count {
            get {
                return _lstSources.Count;
            }
        }

        public IRepositorySource this[int nIndex] {
            get {
                return _lstSources[nIndex];
            }
        }

        /// <summary>
        /// Duplicate names are refused ignoring case, before the Adding event runs. Name and
        /// RootFolder are validated only after that event. Internal is set last so that the
        /// RootFolder setter still accepts the value. New sources are appended at the end.
        /// </summary>
        public IRepositorySource AddRepositorySource(string stName, string stRootfolder, bool bInternal) {
            if (ContainsName(stName)) {
                throw new VisualStylesRepositoryException(Resources.Strings.NameCollisionException);
            }

            RaiseSourceAdding(stName);
            RepositorySource src = new RepositorySource(stName);
            src.RootFolder = stRootfolder;
            src.Internal = bInternal;
            _lstSources.Add(src);
            RaiseSourceAdded(src);
            return src;
        }

        /// <summary>
        /// A source that is not in the list is silently ignored. The argument is cast to
        /// RepositorySource, so other implementations throw InvalidCastException. The folder is
        /// deleted only after the source has left the list, and the Removed event is raised after
        /// that.
        /// </summary>
        public void RemoveRepositorySource(IRepositorySource src, bool bDestroy) {
            var srcToRemove = (RepositorySource)src;
            if (_lstSources.Contains(srcToRemove)) {
                RaiseSourceRemoving(src);
                _lstSources.Remove(srcToRemove);
                if (bDestroy) {
                    srcToRemove.Destroy();
                }
                RaiseSourceRemoved(src);
            }
        }

        /// <summary>
        /// The source ends up at iNewIndex. Example with [a,b,c,d]: moving a to 3 gives [b,c,d,a].
        /// Moving a to 1 gives [b,a,c,d].
        /// </summary>
        public void MoveRepositorySource(IRepositorySource src, int iNewIndex) {
            if (src == null) throw new ArgumentNullException("src");
            if (iNewIndex < 0 || iNewIndex >= _lstSources.Count) {
                throw new ArgumentOutOfRangeException("iNewIndex");
            }

            var srcToRemove = (RepositorySource)src;
            if (!_lstSources.Contains(srcToRemove)) {
                throw new ArgumentException("Repository source not in Collection", "src");
            }
            // The index is taken before any event, so the Moving event reports the real old and
            // new positions. A move to the same index raises no events.
            var iOldIndex = _lstSources.IndexOf(srcToRemove);

            //move to same index -> no move
            if (iOldIndex == iNewIndex) {
                return;
            }
            RaiseSourceMoving(src, iOldIndex, iNewIndex);
            _lstSources.RemoveAt(iOldIndex);

            _lstSources.Insert(iNewIndex, srcToRemove);
            RaiseSourceMoved(src, iNewIndex);
        }

        /// <summary>
        /// Enumerates the live list, and it yields RepositorySource instances.
        /// </summary>
        public IEnumerator GetEnumerator() {
            return _lstSources.GetEnumerator(); ;
        }
        #endregion



        #region Internal Functions

        /// <summary>
        /// Exposes the live list without copying it, so a change to the collection during
        /// enumeration breaks the enumerator.
        /// </summary>
        internal IEnumerable<RepositorySource> _Sources {
            get {
                return _lstSources;
            }
        }



        IEnumerator<IRepositorySource> IEnumerable<IRepositorySource>.GetEnumerator() {
            foreach (var src in _lstSources) {
                yield return src;
            }
        }
        #endregion Internal Functions


        #region private functions
        /// <summary>
        /// Compares ignoring case, so "Styles" and "styles" count as the same name.
        /// </summary>
        private bool ContainsName(string stName) {
            foreach (RepositorySource src in _lstSources) {
                if (string.Compare(src.Name, stName, StringComparison.OrdinalIgnoreCase) == 0) {
                    return true;
                }
            }
            return false;
        }

        #endregion private functions



        #region Raise Events

        internal event EventHandler<RepositorySourceAddingEventArgs> RepositorySourceAdding;
        /// <summary>
        /// Runs before the source is created. A handler's CancelException is thrown here, so
        /// nothing has been added yet.
        /// </summary>
        private void RaiseSourceAdding(string stName) {
            if (RepositorySourceAdding != null) {
                RepositorySourceAddingEventArgs ev = new RepositorySourceAddingEventArgs(stName);
                RepositorySourceAdding(this, ev);
                if (ev.CancelException != null) {
                    throw ev.CancelException;
                }
            }
        }


        internal event EventHandler<RepositorySourceEventArgs> RepositorySourceAdded;
        private void RaiseSourceAdded(IRepositorySource src) {
            if (RepositorySourceAdded != null) {
                RepositorySourceEventArgs ev = new RepositorySourceEventArgs(src);
                RepositorySourceAdded(this, ev);
            }
        }

        internal event EventHandler<RepositorySourceRemovingEventArgs> RepositorySourceRemoving;
        private void RaiseSourceRemoved(IRepositorySource src) {
            if (RepositorySourceRemoved != null) {
                RepositorySourceEventArgs ev = new RepositorySourceEventArgs(src);
                RepositorySourceRemoved(this, ev);
            }
        }

        internal event EventHandler<RepositorySourceEventArgs> RepositorySourceRemoved;
        private void RaiseSourceRemoving(IRepositorySource src) {
            if (RepositorySourceRemoving != null) {
                RepositorySourceRemovingEventArgs ev = new RepositorySourceRemovingEventArgs(src);
                RepositorySourceRemoving(this, ev);
                if (ev.CancelException != null) {
                    throw ev.CancelException;
                }
            }
        }

        internal event EventHandler<RepositorySourceMovingEventArgs> RepositorySourceMoving;
        private void RaiseSourceMoving(IRepositorySource src, int iOldIndex, int iNewIndex) {
            if (RepositorySourceMoving != null) {
                var ev = new RepositorySourceMovingEventArgs(src, iOldIndex, iNewIndex);
                RepositorySourceMoving(this, ev);
                if (ev.CancelException != null) {
                    throw ev.CancelException;
                }
            }
        }
        
        internal event EventHandler<RepositorySourceMovedEventArgs> RepositorySourceMoved;
        private void RaiseSourceMoved(IRepositorySource src, int iNewIndex) {
            if (RepositorySourceMoved != null) {
                var ev = new RepositorySourceMovedEventArgs(src, iNewIndex);
                RepositorySourceMoved(this, ev);
            }
        }
        #endregion Raise Events

        /// <summary>
        /// List.Remove drops only the first null per call, so the loop repeats until the count
        /// stops changing and every null is gone.
        /// </summary>
        public override void AfterDeserialize() {
            //remove null entries!
            int count;
            do {
                count = _lstSources.Count;
                _lstSources.Remove(null);
            } while(count != _lstSources.Count);
        }
    }
    #endregion RepositorySourceCollection

    /// <summary>
    /// Looks styles up by display name in a dictionary supplied by the caller, so case sensitivity
    /// depends on that dictionary's comparer. An unknown name gives null.
    /// </summary>
    internal class StylesRecursionMetaAndDictionaryAdapter : IStylesRecursionCheckAdapter<IVisualizationStyleMetaInformation> {
        private readonly Dictionary<string, IVisualizationStyleMetaInformation> _allStyles;

        internal StylesRecursionMetaAndDictionaryAdapter(Dictionary<string, IVisualizationStyleMetaInformation> allStyles) {
            _allStyles = allStyles;
        }

        public IVisualizationStyleMetaInformation FindStyleFromIdent(IVisualizationStyleIdentification ident) {
            IVisualizationStyleMetaInformation ret;
            //all known styles must include the parent style
            if (!this._allStyles.TryGetValue(ident.DisplayName, out ret)) {
                return null;
            }
            return ret;
        }

        public string DisplayName(IVisualizationStyleMetaInformation arg) {
            return arg.Identification.DisplayName;            
        }

        public string BaseDisplayName(IVisualizationStyleMetaInformation arg) {
            return arg.BaseStyleDisplayName;
        }
    }


}
