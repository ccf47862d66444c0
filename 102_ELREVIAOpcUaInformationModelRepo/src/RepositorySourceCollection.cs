using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia;
using UtilitiesAuthFile = PELTELOR.ElreVia.Utilities.AuthFile;

namespace ELREVIA.OpcUaInformationModelRepository
{
    /// <summary>
    ///     A collection that contains repository sources. There is only one instance of this class which can be accessed by
    ///     the Collection property of the IRepositorySourceCollectionProvider singleton component.
    /// </summary>
    /// <seealso cref="IRepositorySourceCollectionProvider.Collection" />
    [TypeGuid("{463BA04B-8DE4-4F9C-B717-75EEE61E64D7}")]
    [StorageVersion("4.0.0.0")]
    public class RepositorySourceCollection : GenericObject2, IRepositorySourceCollection
    {
        #region Serialization

        [DefaultDuplication(DuplicationMethod.Never)]
        [DefaultSerialization("SystemIndex")]
        [StorageVersion("3.4.4.0")]
        private int _iSystemIndex;

        [DefaultDuplication(DuplicationMethod.Never)]
        [DefaultSerialization("Collection")]
        [StorageVersion("3.4.4.0")]
        private List<RepositorySource> CollectionForStorage
        {
            // The internal system repository is left out when the collection is stored, and its
            // position goes into _iSystemIndex instead. On load, AssureSystemRepository recreates
            // it at that position with the current location.
            get
            {
                var lstSources = new List<RepositorySource>(_lstSources);
                var iSystemIndex = FindSystemRepositoryIndex();
                if (iSystemIndex >= 0)
                {
                    lstSources.RemoveAt(iSystemIndex);
                }

                return lstSources;
            }
            set
            {
                _lstSources = value;
            }
        }

        /// <summary>
        /// The first internal source counts as the system repository.
        /// </summary>
        private int FindSystemRepositoryIndex()
        {
            for (var i = 0; i < _lstSources.Count; i++)
            {
                if (_lstSources[i].Internal)
                    return i;
            }

            return -1;
        }

        public override void BeforeSerialize()
        {
            base.BeforeSerialize();

            _iSystemIndex = FindSystemRepositoryIndex();
        }

        public override GenericCollectionSerializationMode? GetGenericCollectionSerializationMode(string valueName, IArchiveVersionInfo info, bool forceLegacy, IArchiveReporter reporter)
        {
            if (valueName == "Collection")
            {
                // The stored collection keeps the legacy format so archives stay readable with the
                // declared storage version.
                return GenericCollectionSerializationMode.Legacy;
            }

            return base.GetGenericCollectionSerializationMode(valueName, info, forceLegacy, reporter);
        }

        #endregion

        #region Public API

        /// <summary>
        ///     Gets a repository source collection with a hidden internal default repository source.
        /// </summary>
        /// <value>
        ///     An instance of RepositorySourceCollection
        /// </value>
        public static RepositorySourceCollection SourcesWithSystemRepository
        {
            get
            {
                var collection = new RepositorySourceCollection();
                collection._lstSources.Add(CreateSystemRepository());
                return collection;
            }
        }

        /// <summary>
        /// Creates the internal source named System. Its folder is recreated if it was removed.
        /// Internal is set last, because the RootFolder setter throws once a source is internal.
        /// </summary>
        private static RepositorySource CreateSystemRepository()
        {
            var stSystemRepositoryPath = GetSystemRepositoryLocation();
            var systemRepository = new RepositorySource("System");
            // user may have deleted the internal source
            if (!Directory.Exists(stSystemRepositoryPath))
                Directory.CreateDirectory(stSystemRepositoryPath);
            systemRepository.RootFolder = stSystemRepositoryPath;
            systemRepository.Internal = true;
            return systemRepository;
        }

        /// <summary>
        /// The profile's section in RepositoryLocations.ini is used first, then the Default
        /// section. Any error reading the file, or no entry found, falls back to the common
        /// application data folder.
        /// </summary>
        private static string GetSystemRepositoryLocation()
        {
            // read system repository from settings
            string stSystemRepositoryPath = null;
            try
            {
                var stIniPath = Path.Combine(Path.Combine(ComponentManager.Singleton.RootFolder, "Settings"), "RepositoryLocations.ini");
                if (UtilitiesAuthFile.Exists(stIniPath))
                {
                    var iniFile = new IniFile();
                    iniFile.Load(stIniPath);
                    var iniSection = iniFile.ReadSection(APEnvironment.ProfileInformation.ProfileName);
                    if (iniSection == null)
                        iniSection = iniFile.ReadSection("Default");
                    if (iniSection != null)
                    {
                        var iniSectionEntry = iniSection.GetSectionEntry("OPC UA Information Models");
                        if (iniSectionEntry != null)
                            stSystemRepositoryPath = iniSectionEntry.GetValue();
                    }
                }
            }
            catch
            {
            }
            // maybe the ini file does not exist or does not contain the lib repository -> use default path
            if (stSystemRepositoryPath == null)
                stSystemRepositoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ELREVIA", "OPC UA Information Models");
            return stSystemRepositoryPath;
        }

        #endregion

        /// <summary>
        ///     Ensures the internal system repository.
        /// </summary>
        /// <remarks>
        ///     This method ensures that a repository source with <see cref="RepositorySource.Internal" /> set to
        ///     <c>true</c>
        ///     is in the collection. This is used to assign a user defined position to the system repository. The
        ///     system repository is initially added to the first position.
        /// </remarks>
        public void AssureSystemRepository()
        {
            var iSystemIndex = FindSystemRepositoryIndex();
            if (iSystemIndex < 0)
            {
                // _iSystemIndex is -1 when nothing was stored, so Math.Max puts the system
                // repository first. A stored index larger than the loaded list would make Insert
                // throw.
                _lstSources.Insert(Math.Max(0, _iSystemIndex), CreateSystemRepository());
            }
        }

        #region IRepositorySourceCollection implementation

        /// <summary>
        ///     Gets the number of package sources in the collection.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                return _lstSources.Count;
            }
        }

        /// <summary>
        ///     Gets the repository source at the specified index.
        /// </summary>
        /// <value>The repository source at the specified index.</value>
        public IRepositorySource this[int nIndex]
        {
            get
            {
                return _lstSources[nIndex];
            }
        }

        /// <summary>
        ///     Adds a new repositorysource to the collection.
        /// </summary>
        /// <param name="stName">The description of the repository source</param>
        /// <param name="stRootFolder">The root folder of the repository source</param>
        /// <param name="bInternal">Indicates whether the package source is an internal one</param>
        /// <returns>Returns the new repositorysource</returns>
        /// <exception cref="OpcUaInformationModelRepositoryException" />
        public IRepositorySource AddRepositorySource(string stName, string stRootFolder, bool bInternal)
        {
            // Names are compared case-insensitively, so two sources can never differ only in case.
            if (ContainsName(stName))
                throw new
                    OpcUaInformationModelRepositoryException(Resources.Strings.NameCollisionException);

            // A handler can cancel adding by setting CancelException. It is thrown here, before
            // anything changes.
            RaiseSourceAdding(stName);
            var src = new RepositorySource(stName);
            src.RootFolder = stRootFolder;
            src.Internal = bInternal;
            _lstSources.Add(src);
            RaiseSourceAdded(src);

            return src;
        }

        /// <summary>
        ///     Removes the repository source.
        /// </summary>
        /// <param name="src">The package source.</param>
        /// <param name="bDestroy">if set to <c>true</c> the corresponding physical repository is also destroyed</param>
        public void RemoveRepositorySource(IRepositorySource src, bool bDestroy)
        {
            // A source that is not a RepositorySource makes this cast throw. A source not in the
            // collection is ignored without raising events.
            var _src = (RepositorySource)src;
            if (!_lstSources.Contains(_src))
                return;
            RaiseSourceRemoving(src);
            _lstSources.Remove(_src);
            if (bDestroy)
                _src.Destroy();
            RaiseSourceRemoved(src);
        }

        /// <summary>
        ///     Moves the specified repository source to the specified index
        /// </summary>
        /// <param name="src">The repository source to be moved.</param>
        /// <param name="iNewIndex">Index of the new.</param>
        public void MoveRepositorySource(IRepositorySource src, int iNewIndex)
        {
            if (src == null)
                throw new ArgumentNullException("src");
            if (iNewIndex < 0 || iNewIndex >= _lstSources.Count)
                throw new ArgumentOutOfRangeException("iNewIndex");

            var _src = (RepositorySource)src;
            if (!_lstSources.Contains(_src))
            {
                throw new
                    ArgumentException("Repository source not in Collection", "src");
            }

            var iOldIndex = _lstSources.IndexOf(_src);
            if (iOldIndex == iNewIndex)
                return;

            RaiseSourceMoving(src, iOldIndex, iNewIndex);
            // After removing the old package at index iOldIndex, every package behind iOldIndex moves one index forward
            _lstSources.RemoveAt(iOldIndex);
            _lstSources.Insert(iNewIndex, _src);
            RaiseSourceMoved(src, iNewIndex);
        }

        /// <summary>
        ///     Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        ///     An <see cref="System.Collections.IEnumerator" /> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator GetEnumerator()
        {
            return _lstSources.GetEnumerator();
        }

        #endregion

        #region Display local members

        private List<RepositorySource> _lstSources =
            new List<RepositorySource>();

        #endregion

        #region Private members

        internal IEnumerable<RepositorySource> _Sources
        {
            get
            {
                return _lstSources;
            }
        }

        IEnumerator<IRepositorySource> IEnumerable<IRepositorySource>.GetEnumerator()
        {
            using (var enumerator = _lstSources.GetEnumerator())
            {
                while (enumerator.MoveNext())
                    yield return enumerator.Current;
            }
        }

        private bool ContainsName(string stName)
        {
            foreach (var src in _lstSources)
            {
                if (
                    string.Compare(src.Name, stName, StringComparison.OrdinalIgnoreCase) == 0
                    )
                    return true;
            }
            return false;
        }

        private void RaiseSourceAdding(string stName)
        {
            if (RepositorySourceAdding != null)
            {
                var args = new
                    RepositorySourceAddingEventArgs(stName);
                RepositorySourceAdding(this, args);
                if (args.CancelException != null)
                    throw args.CancelException;
            }
        }

        private void RaiseSourceAdded(IRepositorySource src)
        {
            if (RepositorySourceAdded != null)
            {
                var args = new RepositorySourceEventArgs(src);
                RepositorySourceAdded(this, args);
            }
        }

        private void RaiseSourceRemoved(IRepositorySource src)
        {
            if (RepositorySourceRemoved != null)
            {
                var args = new RepositorySourceEventArgs(src);
                RepositorySourceRemoved(this, args);
            }
        }

        private void RaiseSourceRemoving(IRepositorySource src)
        {
            if (RepositorySourceRemoving != null)
            {
                var args = new RepositorySourceRemovingEventArgs(src);
                RepositorySourceRemoving(this, args);
                if (args.CancelException != null)
                    throw args.CancelException;
            }
        }

        private void RaiseSourceMoving(IRepositorySource src, int iOldIndex, int iNewIndex)
        {
            if (RepositorySourceMoving != null)
            {
                var args = new
                    RepositorySourceMovingEventArgs(src, iOldIndex, iNewIndex);
                RepositorySourceMoving(this, args);
                if (args.CancelException != null)
                    throw args.CancelException;
            }
        }

        private void RaiseSourceMoved(IRepositorySource src, int iNewIndex)
        {
            if (RepositorySourceMoved != null)
            {
                var args = new RepositorySourceMovedEventArgs(src, iNewIndex);
                RepositorySourceMoved(this, args);
            }
        }

        #endregion

        /// <summary>
        /// List.Remove drops one null per call, so the loop repeats until the count stops
        /// shrinking.
        /// </summary>
        public override void AfterDeserialize()
        {
            // Remove all null entries
            int iPrevCount;
            do
            {
                iPrevCount = _lstSources.Count;
                _lstSources.Remove(null);
            } while (iPrevCount != _lstSources.Count);
        }

        internal event EventHandler<RepositorySourceAddingEventArgs> RepositorySourceAdding;
        internal event EventHandler<RepositorySourceEventArgs> RepositorySourceAdded;
        internal event EventHandler<RepositorySourceRemovingEventArgs> RepositorySourceRemoving;
        internal event EventHandler<RepositorySourceEventArgs> RepositorySourceRemoved;
        internal event EventHandler<RepositorySourceMovingEventArgs> RepositorySourceMoving;
        internal event EventHandler<RepositorySourceMovedEventArgs> RepositorySourceMoved;
    }
}
