namespace PELTELOR.ElreVia.LibManObject {
	#region Imports

	using System;
	using System.IO;
	using System.Xml;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Utilities;

	#endregion

	/// <summary>
	/// Cache for browser libraries found in the library repository
	/// </summary>
	internal class LocalLibraryBrowser : ILibraryBrowser {

		private readonly AbstractManagedLibraryRepository _repository;
		private LibraryBrowserLibrary[] _libraries;

		#region Cache

		private const string CACHE_FILE = "browsercache";

		/// <summary>
		/// Groups libraries by title and company and keeps the highest version of each; for
		/// versions 1.0 and 1.2 of one title from one company, only 1.2 remains.
		/// </summary>
		private static IManagedLibrary[] GetNewestVersions(IManagedLibrary[] manlibs) {
			LDictionary<System.Collections.Generic.KeyValuePair<string, string>, IManagedLibrary> d = new LDictionary<System.Collections.Generic.KeyValuePair<string, string>, IManagedLibrary>();
			foreach (IManagedLibrary manlib in manlibs) {
				System.Collections.Generic.KeyValuePair<string, string> key = new System.Collections.Generic.KeyValuePair<string, string>(manlib.Title, manlib.Company);
				IManagedLibrary dic;
				// The first library seen for a key is always taken; a later one replaces it only
				// with a strictly higher version, so on equal versions the earlier stays.
				if (d.TryGetValue(key, out dic) == false || dic.Version < manlib.Version) {
					d[key] = manlib;
				}
			}
			return System.Linq.Enumerable.ToArray(d.Values);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="repository">Library repository</param>
		/// <param name="callback">Callback for progress information</param>
		/// <param name="newestVersionsOnly">Take only newest versions to create cache and installedLibraryVersions</param>
		/// <param name="completeIfNecessary">Complete cache if files are outdated or new files have been added</param>
		internal LocalLibraryBrowser(AbstractManagedLibraryRepository repository, IProgressCallback callback, bool newestVersionsOnly,
			bool completeIfNecessary
			) {
			if (repository == null)
				throw new ArgumentNullException("repository");

			_repository = repository;
			// Set only when reducing actually dropped libraries, so an equal length means no older
			// versions exist and the cache may be rewritten.
			bool onlyNewestVersionAvailable = false;

			IManagedLibrary[] manlibs = repository.GetAllLibraries();

			// reduce to newest versions, if requested
			if (newestVersionsOnly) {
				IManagedLibrary[] reduced = LocalLibraryBrowser.GetNewestVersions(manlibs);
				if (manlibs.Length != reduced.Length)
					onlyNewestVersionAvailable = true;

				manlibs = reduced;
			}

			if (completeIfNecessary && callback != null) {
				callback.NextTask(Strings.GeneratingSearchIndex_Text, manlibs.Length, Strings.GeneratingSearchIndex_Unit);
			}

			LList<LibraryBrowserLibrary> libraries;
			// Null libraries means the load was aborted or a library had no cache and could not be
			// created; _libraries then stays null and later add, remove and write calls do
			// nothing.
			bool libraryUpdated = LoadLibraries(callback, completeIfNecessary, manlibs, out libraries);
			
			if (libraries != null) {
				_libraries = libraries.ToArray();

				// if all libraries from the repository are contained in the cache, update the file (if creation of a new file exceptionally was necessary)
				if (libraryUpdated && !onlyNewestVersionAvailable)
					WriteCache();
			}
	    }

		private bool LoadLibraries(IProgressCallback callback, bool completeIfNecessary, IManagedLibrary[] manlibs, out LList<LibraryBrowserLibrary> libraries) {
			libraries = new LList<LibraryBrowserLibrary>();

			bool libraryUpdated = false;
			foreach (IManagedLibrary manlib in manlibs) {
				if (completeIfNecessary && callback != null) {
					callback.TaskProgress(manlib.DisplayName);

					// Aborting is checked only when a callback was given and completion was
					// requested; otherwise the loop cannot be cancelled.
					if (callback.Aborting) {
						libraries = null;
						break;
					}
				}

				LibraryBrowserLibrary library = GetLibrary(manlib);

				// Without completeIfNecessary a single missing cache file makes the whole list
				// null, instead of leaving out that library.
				if (library == null && completeIfNecessary) {
					library = CreateLibrary(manlib);
					libraryUpdated = true;
				}

				if (library == null) {
					libraries = null;
					break;
				}

				libraries.Add(library);
			}

			return libraryUpdated;
		}

		private LibraryBrowserLibrary GetLibrary(IManagedLibrary manlib) {
			string dir = System.IO.Path.GetDirectoryName(_repository.GetFilePath(manlib));

			if (dir == null)
				return null;

			// take browser information from browsercache
			string cachePath = Path.Combine(dir, CACHE_FILE);
			// A missing per-library cache file, like an unreadable or malformed one below, yields
			// null so the caller can decide whether to create it.
			if (!LongPathFile.Exists(cachePath))
				return null;

			try {
				XmlDocument doc = new XmlDocument();
				using (AuthFileStream fstr = LongPathFile.Open(cachePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.None, 1024, System.IO.FileOptions.None)) {
					doc.Load(fstr);
				}

				return new LibraryBrowserLibrary(doc.DocumentElement);
			} catch {
				return null;
			}
		}

		private LibraryBrowserLibrary CreateLibrary(IManagedLibrary manlib) {
			// get file path
			string path = _repository.GetFilePath(manlib);
			if (path == null) return null;

			// get cache path
			string cachePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), LocalLibraryBrowser.CACHE_FILE);

			// create library information from library file
			LibraryBrowserLibrary library = new LibraryBrowserLibrary(manlib, path);

			// write cache file
			XmlTextWriter tw = new XmlTextWriter(LongPathFile.Open(cachePath, FileMode.Create, System.IO.FileAccess.Write, FileShare.None, 1024, System.IO.FileOptions.None),
				System.Text.Encoding.UTF8);
			tw.Formatting = Formatting.Indented;
			tw.WriteStartDocument();		// XML declaration <?xml ...?>
			library.Save(tw);
			tw.WriteEndDocument();
			tw.Close();

			// return library information
			return library;
		}
		#endregion

		#region ILibraryBrowser Members

		/// <summary>
		/// Finish library installation or uninstallation
		/// </summary>
		/// <param name="cois">Library installations and uninstallations</param>
		public void FinishInstallation(CompoundOperationItem[] cois) {
	        IProgressCallback callback = APEnvironment.Engine.StartLengthyOperation();

	        callback.NextTask(Strings.FinishInstallation_Generating_search_information, cois.Length, Strings.FinishInstallation_Unit_libraries);

			bool usedTempProject = false;
			foreach (CompoundOperationItem coi in cois) {
				callback.TaskProgress(coi.ManagedLibrary.DisplayName);

				if (coi.Installation) {
					// The temporary primary project is acquired once for the whole batch and only
					// if at least one installation occurs.
					if (!usedTempProject) {
						// ensure that a primary project is available for the library loader
						APEnvironment.LibraryLoader.EnsureTemporaryPrimaryProject();
						usedTempProject = true;
					}

					// Caching is deferred per item; no single write happens here for the batch.
					AddLibrary(coi.ManagedLibrary, false);
				} else {
					RemoveLibrary(coi.ManagedLibrary, false);
				}
			}

			// Release is reached only when no add or remove throws; an exception in the loop
			// leaves the temporary project and the lengthy operation open.
			if (usedTempProject) {
				APEnvironment.LibraryLoader.ReleaseTemporaryPrimaryProject();
			}

			callback.Finish();
		}

		/// <summary>
		/// All libraries
		/// </summary>
		public ILibraryBrowserLibrary[] Libraries {
			get {
				var libraries = _libraries;
				return libraries;
			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Add a library
		/// </summary>
		/// <param name="library">Library</param>
		/// <param name="writeImmediately">Flag if cache file should be written immediately</param>
		internal void AddLibrary(IManagedLibrary library, bool writeImmediately) {
			if (library == null)
				throw new ArgumentNullException("library");

			// create information
			LibraryBrowserLibrary info = CreateLibrary(library);

			// The per-library cache file has already been written even when the in-memory list is
			// null and the entry is not added.
			if (_libraries == null || info == null)
				return;

			// ensure that there is a place where the information can be stored
			int i = System.Array.FindIndex(_libraries, lib => lib.Name == library.DisplayName);
			// Entries are matched by display name; an unknown name grows the array by one and
			// appends the new entry.
			if (i < 0) {
				System.Array.Resize(ref _libraries, _libraries.Length + 1);
				i = _libraries.Length - 1;
			}

			// insert information
			_libraries[i] = info;

			// write cache if requested
			if (writeImmediately)
				WriteCache();
		}

		/// <summary>
		/// Remove a library
		/// </summary>
		/// <param name="library">Library</param>
		/// <param name="writeImmediately">Flag if cache file should be written immediately</param>
		internal void RemoveLibrary(IManagedLibrary library, bool writeImmediately) {
			if (library == null)
				throw new ArgumentNullException("library");

			if (_libraries == null)
				return;

			// find library information
			int i = System.Array.FindIndex(_libraries, lib => lib.Name == library.DisplayName);
			if (i < 0)
				return;			// ok, library is already removed from cache (maybe error in cache)

			// remove library information
			_libraries[i] = _libraries[_libraries.Length - 1];
			System.Array.Resize(ref _libraries, _libraries.Length - 1);

			// write cache if requested
			if (writeImmediately)
				WriteCache();
		}

		/// <summary>
		/// Write cache
		/// </summary>
		internal void WriteCache() {
			if (_libraries == null) 
				return;

			string cachePath = Path.Combine(_repository.RootFolder, LocalLibraryBrowser.CACHE_FILE);

			// The root cache file is only overwritten, never created; if it does not exist nothing
			// is written.
			if (!LongPathFile.Exists(cachePath))
				return;

			using (XmlTextWriter tw = new XmlTextWriter(LongPathFile.Open(cachePath, FileMode.Create, System.IO.FileAccess.Write, FileShare.None, 1024, System.IO.FileOptions.None),
				System.Text.Encoding.UTF8)) {
				tw.Formatting = Formatting.Indented;
				// No XML declaration is written here, unlike the per-library files; the root
				// element wraps every saved library.
				tw.WriteStartElement("LibraryBrowser");
				foreach (LibraryBrowserLibrary libraryCached in _libraries) {
					libraryCached.Save(tw);
				}
				tw.WriteEndElement();
			}
		}
		#endregion
	}
}
