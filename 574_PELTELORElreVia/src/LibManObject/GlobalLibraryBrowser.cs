using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	[AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/core_double_dialog.htm")]
	internal class GlobalLibraryBrowser : ILibraryBrowser2
	{
		private readonly ILibraryBrowserLibrary[] _libraries;

		/// <summary>
		/// Collects the libraries of every file-based repository, keyed by name.
		/// </summary>
		internal GlobalLibraryBrowser(IManagedLibraryManager mlm, IProgressCallback callback, bool newestVersionsOnly)
		{
			if (mlm == null)
				throw new ArgumentNullException("mlm");

			// Keying by library name means a library found in a later repository replaces one with
			// the same name from an earlier repository.
			var libraries = new LDictionary<string, ILibraryBrowserLibrary>();

			foreach (var repository in mlm.GetAllRepositories()) {
				// Only file-based repositories provide a browser; other repository kinds are
				// skipped.
				if (repository is AbstractFileBasedManagedLibraryRepository afbmlr) {
					try {
						var libraryBrowser = afbmlr.GetLibraryBrowser(callback, newestVersionsOnly, true);
						var browserLibraries = libraryBrowser.Libraries;
						// A null list means the search was cancelled, so no further repositories
						// are searched, but libraries already gathered are kept.
						if (browserLibraries == null) {
							// abort libraries search due to the user has selected 'Cancel' in the progress dialog   
							break;
						}
						foreach (var library in browserLibraries)
							libraries[library.Name] = library;
					}
					catch {
					}
				}
			}

			_libraries = new LList<ILibraryBrowserLibrary>(libraries.Values).ToArray();
		}

		public ILibraryBrowserLibrary[] Libraries
        {
			get {
				return this._libraries;
			}
		}

		/// <summary>
		/// Gets all found libraries. Libraries which are rebranded
		/// are listed with the title maintained by the product owner.
		/// </summary>
		/// <returns>A list of libraries.</returns>
		public IEnumerable<ILibraryBrowserLibrary> GetLibrariesIgnoreRebranded()
		{
			return GlobalLibraryBrowserRebrandingHandler.GetLibrariesIgnoreRebranded(this._libraries);
		}
	}
}
