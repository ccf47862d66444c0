/*
 * Keeps an ordered list of visual element repository sources, one of which may be the internal
 * "System" source whose folder is found from an ini file, a default path and an OEM override.
 * Adding, removing and moving each raise a "-ing" event first, and a listener can veto the change
 * by setting CancelException, which is thrown before the list is touched. A matching "-ed" event
 * follows each completed change. For storage, the system entry is left out of the saved list and
 * its position is kept in _iSystemIndex by BeforeSerialize. After loading, AssureSystemRepository
 * can rebuild the system source and put it back at that position.
 */
using System;
using System.IO;
using System.Collections;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.IniFiles;
using VisuUtilities;

namespace PELTELOR.ElreVia.VisualElemRepository {
	[TypeGuid("{4C92A7E0-49EB-4244-B3EE-C29CC0A57DCD}")]
	[StorageVersion("3.3.0.0")]
	public class RepositorySourceCollection : GenericObject2, IRepositorySourceCollection, ICollection, IEnumerable {

		#region Private Data

        /// <summary>
        /// Position the internal source had at the last serialization, or -1 if there was none.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("SystemIndex")]
        [StorageVersion("3.3.0.0")]
        private Int32 _iSystemIndex;

        /// <summary>
        /// Every element is cast to RepositorySource by FindSystemRepositoryIndex, so only that
        /// type belongs here.
        /// </summary>
        private ArrayList _alCollection = new ArrayList();

        /// <summary>
        /// The getter returns a shallow copy without the first internal source, so the system entry
        /// is never persisted. The setter takes the loaded list as it is.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("Collection")]
        [StorageVersion("3.3.0.0")]
        private ArrayList CollectionForStorage {
            get {
                ArrayList clone = (ArrayList)_alCollection.Clone();
                int indexOfSystemRepository = FindSystemRepositoryIndex();
                if (indexOfSystemRepository >= 0) {
                    clone.RemoveAt(indexOfSystemRepository);
                }

                return clone;
            }
            set
            {
                _alCollection = value;
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Returns the index of the first source with Internal set, or -1. For example, [User,
        /// System, Other] gives 1.
        /// </summary>
        private int FindSystemRepositoryIndex()
        {
            for (int i = 0; i < _alCollection.Count; i++)
            {
                if (((RepositorySource)_alCollection[i]).Internal)
                    return i;
            }
            return -1;
        }

        public override void BeforeSerialize()
        {
            base.BeforeSerialize();

            // This is recorded here because CollectionForStorage drops the system entry, so its
            // position would otherwise be lost.
            _iSystemIndex = FindSystemRepositoryIndex();
        }

        /// <summary>
        /// Each read builds a new collection holding only a freshly created system source, creating
        /// its folder on disk if needed.
        /// </summary>
        public static RepositorySourceCollection SourcesWithSystemRepository
        {
            get
            {
                RepositorySourceCollection result = new RepositorySourceCollection();
                result._alCollection.Add(CreateSystemRepository());
                return result;
            }
        }

        /// <summary>
        /// The root folder is created when missing before it is assigned, and the source is marked
        /// Internal so that storage and lookups treat it as the system entry.
        /// </summary>
        private static RepositorySource CreateSystemRepository()
        {
            string rootfolder = GetSystemRepositoryLocation();
            System.Diagnostics.Debug.Assert(rootfolder != null, "Invalid folder for visual element repository");

            RepositorySource source = new RepositorySource("System");
            if (!Directory.Exists(rootfolder))
                Directory.CreateDirectory(rootfolder);

            source.RootFolder = rootfolder;
            source.Internal = true;
            return source;
        }

        /// <summary>
        /// Resolution order: the ini section named after the current profile, then the "Default"
        /// section, then "Visual Elements" under the component root. An OEM customization value
        /// overrides all of these.
        /// </summary>
        private static string GetSystemRepositoryLocation()
        {
            string result = null;

            string settingsFolder = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
            try
            {
                string profilepath = Path.Combine(settingsFolder, @"RepositoryLocations.ini");
                if (AuthFile.Exists(profilepath))
                {
                    IniFile iniFile = new IniFile();
                    iniFile.Load(profilepath);

                    IniSection section = iniFile.ReadSection(APEnvironment.ProfileName);
                    if (section == null)
                        section = iniFile.ReadSection("Default");
                    if (section != null)
                    {
                        IniSectionEntry entry = section.GetSectionEntry("Visual Elements");
                        if (entry != null)
                            result = entry.GetValue();
                    }
                }
            }
            catch // just do nothing; we use default values in that case
            { }
            // Still null when the ini file is absent, has no matching section or entry, or loading
            // it threw.
            if (result == null)
                result = Path.Combine(ComponentManager.Singleton.RootFolder, "Visual Elements");

            // The OEM value wins even over a path read from the ini file.
            if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("SystemVisualElementRepository", "RootFolder"))
                result = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("SystemVisualElementRepository", "RootFolder");

            // The settings folder is passed as the base for the returned path.
            return RepoUtils.EnsureAbsolutePath(settingsFolder, result);
        }

        /// <summary>
        /// Does nothing while an internal source exists. Otherwise a new one is inserted at the
        /// saved index, with -1 becoming 0, which puts it at the front.
        /// </summary>
        public void AssureSystemRepository()
        {
            if (FindSystemRepositoryIndex() < 0)
                _alCollection.Insert(Math.Max(0, _iSystemIndex), CreateSystemRepository());
        }

		#endregion

		#region IRepositorySourceCollection Members

		public IRepositorySource this[int nIndex] {
			get { return (IRepositorySource)_alCollection[nIndex]; }
		}


		/// <summary>
		/// Names are compared ignoring case, so "Lib" collides with "lib". A veto from an Adding
		/// listener is thrown before the source is created. An accepted source is appended at the
		/// end.
		/// </summary>
		public IRepositorySource AddRepositorySource(string stName, string stRootfolder, bool bInternal) {
			if (ContainsName(stName))
				throw new VisualElementRepositoryNameCollisionException();

			RepositorySourceAddingEventArgs aea = new RepositorySourceAddingEventArgs(stName);
			RaiseSourceAdding(aea);
			if (aea.CancelException != null)
				throw aea.CancelException;

			RepositorySource src = new RepositorySource(stName);
			src.RootFolder = stRootfolder;
			src.Internal = bInternal;
			_alCollection.Add(src);

			RaiseSourceAdded(src);

			return src;
		}

		/// <summary>
		/// A source not in the list is ignored without raising any event. A Removing veto leaves
		/// the list unchanged. Removed fires only after removal and the optional destroy.
		/// </summary>
		public void RemoveRepositorySource(IRepositorySource src, bool bDestroy) {
			if (!_alCollection.Contains(src)) return;

			RepositorySourceRemovingEventArgs aea = new RepositorySourceRemovingEventArgs(src);
			RaiseSourceRemoving(aea);
			if (aea.CancelException != null)
				throw aea.CancelException;

			_alCollection.Remove(src);
			
			if(bDestroy)
				DestroyRepositorySource(src);

			RaiseSourceRemoved(src);
		}

		/// <summary>
		/// All argument checks run before any event, and moving to the current index returns
		/// without events.
		/// </summary>
		public void MoveRepositorySource(IRepositorySource src, int iNewIndex) {
			if (src == null)
				throw new ArgumentNullException("src");

			// An index below Count before removal stays valid for Insert after removal. For
			// example, with 4 items the index is at most 3, and the shrunken list of 3 accepts an
			// insert at 3.
			if (iNewIndex < 0 || iNewIndex >= _alCollection.Count)
				throw new ArgumentOutOfRangeException("iNewIndex");

			if (!_alCollection.Contains(src))
				throw new ArgumentException("Repository source not in Collection", "src");

			int iOldIndex = _alCollection.IndexOf(src);
			System.Diagnostics.Debug.Assert(iOldIndex >= 0);

			if (iOldIndex == iNewIndex)
				return;

			RepositorySourceMovingEventArgs aea = new RepositorySourceMovingEventArgs(src, iOldIndex, iNewIndex);
			RaiseSourceMoving(aea);
			if (aea.CancelException != null)
				throw aea.CancelException;

			_alCollection.RemoveAt(iOldIndex);
			// Removing first shifts later items down by one, so inserting at the requested index
			// places the source exactly there. With A,B,C,D, moving A to 3 removes it, giving B,C,D,
			// then inserts at 3 to give B,C,D,A. A move of exactly one step forward (old 1, new 2)
			// inserts at 2 after removal, landing after the next item.
			_alCollection.Insert(iNewIndex, src);

			// Listeners receive the requested index, which is the position the source ends up at.
			RaiseSourceMoved(new RepositorySourceMovedEventArgs(src, iNewIndex));
		}

		#endregion

		#region ICollection Members

		public bool IsSynchronized {
			get { return _alCollection.IsSynchronized; }
		}

		public int Count {
			get { return _alCollection.Count; }
		}

		public void CopyTo(Array array, int index) {
			_alCollection.CopyTo(array, index);
		}

		#endregion

		#region ISyncronizable Members

		public object SyncRoot {
			get { return _alCollection.SyncRoot; }
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator() {
			return _alCollection.GetEnumerator();
		}

		#endregion

		#region Private Services

		/// <summary>
		/// Uses an ordinal, case-insensitive comparison, so the match does not depend on culture.
		/// </summary>
		private bool ContainsName(string stName) {
			foreach (IRepositorySource src in _alCollection) {
				if (String.Compare(src.Name, stName, StringComparison.OrdinalIgnoreCase) == 0)
					return true;
			}

			return false;
		}

		internal int IndexOf(RepositorySource src) {
			return _alCollection.IndexOf(src);
		}


		/// <summary>
		/// Only RepositorySource instances are destroyed; other IRepositorySource implementations
		/// are removed but left as they are.
		/// </summary>
		private void DestroyRepositorySource(IRepositorySource src) {
			if (src is RepositorySource)
				((RepositorySource)src).Destroy();
		}

		#endregion

		#region Events

		
		/// <summary>
		/// The Adding, Removing and Moving events fire before the change and can cancel it; the
		/// other three report a finished change.
		/// </summary>
		internal event RepositorySourceAddingEventHandler RepositorySourceAdding;
		internal event RepositorySourceEventHandler RepositorySourceAdded;		
		internal event RepositorySourceRemovingEventHandler RepositorySourceRemoving;
		internal event RepositorySourceEventHandler RepositorySourceRemoved;
		internal event RepositorySourceMovingEventHandler RepositorySourceMoving;		
		internal event RepositorySourceMovedEventHandler RepositorySourceMoved;

		/// <summary>
		/// Each raise helper checks for subscribers first. The Added and Removed helpers allocate
		/// their event arguments only when someone is listening.
		/// </summary>
		private void RaiseSourceAdding(RepositorySourceAddingEventArgs e) {
			if (RepositorySourceAdding != null)
				RepositorySourceAdding(this, e);
		}

		private void RaiseSourceAdded(IRepositorySource src) {
			if (RepositorySourceAdded != null) {
				RepositorySourceEventArgs rsea = new RepositorySourceEventArgs(src);
				RepositorySourceAdded(this, rsea);
			}
		}

		private void RaiseSourceRemoved(IRepositorySource src) {
			if (RepositorySourceRemoved != null) {
				RepositorySourceEventArgs rsea = new RepositorySourceEventArgs(src);
				RepositorySourceRemoved(this, rsea);
			}
		}

		private void RaiseSourceRemoving(RepositorySourceRemovingEventArgs e) {
			if (RepositorySourceRemoving != null)
				RepositorySourceRemoving(this, e);
		}

		private void RaiseSourceMoving(RepositorySourceMovingEventArgs e) {
			if (RepositorySourceMoving != null)
				RepositorySourceMoving(this, e);
		}

		private void RaiseSourceMoved(RepositorySourceMovedEventArgs e) {
			if (RepositorySourceMoved != null)
				RepositorySourceMoved(this, e);
		}
		#endregion

        /// <summary>
        /// Remove drops only the first null, so the loop repeats until Count stops changing. For
        /// example, [A,null,B,null] goes 4→3, 3→2, 2→2 and stops after three passes.
        /// </summary>
        public override void AfterDeserialize()
        {
            int iCount;
            do
            {
                iCount = _alCollection.Count;
                _alCollection.Remove(null);
            } while (iCount != _alCollection.Count);
        }
    }
}
