/*
 * Helpers for a profile switch that decide which library entries count for insertion, find or
 * create a library manager under a given parent in a project, and add libraries to it. A library
 * can be added as a placeholder entry resolved by the visualization resolver, or as a managed
 * entry. AssureLibraryManager scans all project objects first and creates a new library manager
 * only when none with that parent exists. The placeholder path falls back to a managed entry when
 * the manager cannot create placeholders, and both paths run the entry through
 * SetLibraryAttributes before adding it. A last helper turns library titles into identifiers.
 */
using System;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles {

	/// <summary>
	/// Library-Utils für Profilumschaltung
	/// </summary>
	public static class LibraryUtils {

		#region Konvertierung von Data*-Bibliotheken

		/// <summary>
		/// Welche Bibliotheken müssen bei der Konvertierung hinzugefügt und entfernt werden?
		/// </summary>
		/// <returns>Gibt es irgendein Update?</returns>
		public static bool LibraryToInsert(SingleLibraryInformation lib) {
			Debug.Assert(lib != null);
			// True only for the additional, element and main element usage kinds; any other usage
			// type gives false.
			return lib.UsageType == VisuLibraryUsage.AdditionalLibrary ||
				lib.UsageType == VisuLibraryUsage.ElementLibrary ||
				lib.UsageType == VisuLibraryUsage.MainElementLibrary;
		}

		#endregion

		#region LibMan-Verwaltung

		/// <summary>
		/// LibaryManager besorgen oder erzeugen.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="gdPoolLibMan"></param>
		public static void AssurePoolLibraryManager(int nProjectHandle, out Guid gdPoolLibMan) {
			// Passes Guid.Empty as the parent, so only a library manager whose parent guid is
			// empty is found or created.
			AssureLibraryManager(nProjectHandle, Guid.Empty, out gdPoolLibMan);
		}


		/// <summary>
		/// LibaryManager besorgen oder erzeugen.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="gdParent"></param>
		/// <param name="gdLibMan"></param>
		public static void AssureLibraryManager(int nProjectHandle, Guid gdParent, out Guid gdLibMan) {
			// Reusing an existing manager keeps repeated calls from adding a second one under the
			// same parent; both branches assign the out guid.
			IMetaObjectStub foLibraryObj = FindLibMan(nProjectHandle, gdParent);
			if(foLibraryObj != null) {
				gdLibMan = foLibraryObj.ObjectGuid;
				return;
			}
			gdLibMan = CreateLibMan(nProjectHandle, gdParent);
		}

		private static Guid CreateLibMan(int nProjectHandle, Guid gdParentApp) {
			IObjectFactory objFactory = APEnvironment.CreateLibManObjectFactory();
			// Adds a newly created library manager object with a fresh guid and a fixed name under
			// the given parent, and returns the guid the object manager reports for it.
			return APEnvironment.ObjectMgr.AddObject(nProjectHandle, gdParentApp, Guid.NewGuid(), objFactory.Create(), "Library Manager", -1);
		}

		private static IMetaObjectStub FindLibMan(int nProjectHandle, Guid gdParent) {
			// Check ob es schon einen LM gibt, der dem Parent zugeordnet ist. Dann nehmen wir den gleich.
			Guid[] aGuids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
			// Linear scan over every object in the project. The first library manager with a
			// matching parent wins, so with several matches the order of GetAllObjects decides.
			foreach(Guid theGuid in aGuids) {
				IMetaObjectStub currentMetaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, theGuid);
				if(typeof(ILibManObject).IsAssignableFrom(currentMetaStub.ObjectType) &&
					currentMetaStub.ParentObjectGuid == gdParent) {
					return currentMetaStub;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true when the entry was added as a placeholder and false when it fell back to a
		/// managed library entry; itemId receives the new entry's Id in both cases. stOptNamespace
		/// may be null, and then no namespace is set.
		/// </summary>
		private static bool AddLibraryAsPlaceholder(ILibManObject lmo, string stPlaceholderName, string stDisplayName, string stOptNamespace, out long itemId) {
			if(lmo == null)
				throw new ArgumentNullException("lmo");
			if(stPlaceholderName == null)
				throw new ArgumentNullException("stPlaceholderName");
			if(stDisplayName == null)
				throw new ArgumentNullException("stDisplayName");

			ILibManObject3 lmo3 = lmo as ILibManObject3;
			if(lmo3 != null) {
				// als Platzhalter hinzufügen
				IPlaceholderLibManItem2 ph = lmo3.CreatePlaceholderLibManItem(stPlaceholderName, stDisplayName, -1) as IPlaceholderLibManItem2;
				// If the manager lacks ILibManObject3 or the created item lacks
				// IPlaceholderLibManItem2, execution continues with the managed fallback below.
				if(ph != null) {
					SetLibraryAttributes(ph, true);
					ph.ResolverGuid = VisuLibraryResolver.Guid;
					// The display name becomes the default resolution, for example "Lib, * (Co)"
					// when the public overload asked for the newest version.
					ph.DefaultResolution = stDisplayName;
					if(stOptNamespace != null) {
						ph.Namespace = stOptNamespace;
					}
					lmo.Add(ph);
					itemId = ph.Id;
					return true;
				}
			}

			// In the fallback the display name must name an available managed library, otherwise
			// an exception with the formatted message is thrown before anything is added.
			IManagedLibraryRepository rep;
			IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out rep);
			if(lib == null) {
				throw new Exception(string.Format(Strings.LibraryNotAvailable_Pattern, stDisplayName));
			}
			IManagedLibManItem newLibrary = (IManagedLibManItem)lmo.CreateManagedLibManItem(lib);
			SetLibraryAttributes(newLibrary, true);
			lmo.Add(newLibrary);
			itemId = newLibrary.Id;
			return false;
		}

		/// <summary>
		/// Fügt eine managed Library hinzu.
		/// </summary>
		/// <param name="lmo"></param>
		/// <param name="stDisplayName"></param>
		/// <param name="bSystemLibrary"></param>
		/// <returns></returns>
		/// <exception cref="Exception">Wirft <see cref="Exception"/>, wenn Bibliothek nicht existiert</exception>
		public static void AddManagedLibrary(ILibManObject lmo, string stDisplayName, bool bSystemLibrary) {
			IManagedLibraryRepository rep;
			IManagedLibrary lib = APEnvironment.ManagedLibraryMgr.FindLibrary(stDisplayName, out rep);
			if(lib == null) {
				throw new Exception(string.Format(Strings.LibraryNotAvailable_Pattern, stDisplayName));
			}
			IManagedLibManItem newLibrary = (IManagedLibManItem)lmo.CreateManagedLibManItem(lib);
			// Unlike the placeholder path, which always marks the entry as a system library, here
			// the caller decides.
			SetLibraryAttributes(newLibrary, bSystemLibrary);
			lmo.Add(newLibrary);
		}

		/// <summary>
		/// Clears symbol publishing and dependency hiding on items that support the extended
		/// attributes. SystemLibrary is only ever set to true here and never cleared, so passing
		/// false leaves the item's existing value.
		/// </summary>
		private static void SetLibraryAttributes(ILibManItem lmi, bool bSystemLibrary) {
			IExtendedLibManItemAttributes attributes = lmi as IExtendedLibManItemAttributes;
			IExtendedLibManItemAttributes2 attributes2 = lmi as IExtendedLibManItemAttributes2;
			if(attributes != null) {
				attributes.PublishSymbolsInContainer = false;
				attributes.HideWhenReferencedAsDependency = false;
			}
			if(attributes2 != null && bSystemLibrary) {
				attributes2.SystemLibrary = true;
			}
		}

		/// <summary>
		/// Erzeugt den DisplayName einer Bibliothek.
		/// </summary>
		/// <param name="title"></param>
		/// <param name="version"></param>
		/// <param name="company"></param>
		/// <returns></returns>
		internal static string BuildLibraryDisplayName(string title, string version, string company) {
			// Example: title "Lib", version "*" and company "Co" give "Lib, * (Co)".
			return string.Format("{0}, {1} ({2})", title, version, company);
		}

		/// <summary>
		/// Fügt ein Bibliothek an eine gegebene LM Instanz an.
		/// </summary>
		/// <param name="newestVersionAsDefault">Wenn gesetzt, wird als Standardauflösung die neueste Version ("*") verwendet</param>
		public static bool AddLibraryAsPlaceholder(ILibManObject lmo, SingleLibraryInformation libInfo, bool newestVersionAsDefault, out long itemId) {
			if(lmo == null) {
				throw new ArgumentNullException("lmo");
			} if(libInfo == null) {
				throw new ArgumentNullException("libInfo");
			}

			string stDisplayName = libInfo.DisplayName;

			string stOutLibTitle, stOutVersion, stOutCompany;
			// If the display name cannot be parsed, the original name is kept even when
			// newestVersionAsDefault is set.
			if(newestVersionAsDefault && APEnvironment.LibraryLoader.ParseDisplayName(stDisplayName, out stOutLibTitle, out stOutVersion, out stOutCompany)) {
				stDisplayName = BuildLibraryDisplayName(stOutLibTitle, "*", stOutCompany);
			}

			string stOptNamespace = libInfo.Namespace;
			return AddLibraryAsPlaceholder(lmo, libInfo.PlaceholderName, stDisplayName, stOptNamespace, out itemId);
		}

		#endregion
		#region Namespaces

		internal static string LibraryNamespaceFromLibTitle(string stLibTitle) {
			return MakeValidIdentifier(stLibTitle);
		}

		/// <summary>
		/// Every character that is not a letter or digit becomes '_', and '_' is prefixed when the
		/// result starts with a digit; for example "3D Shapes" becomes "_3D_Shapes". Null input
		/// returns null.
		/// </summary>
		private static string MakeValidIdentifier(string st) {
			if(st == null) {
				return null;
			}

			StringBuilder buff = new StringBuilder();
			foreach(char ch in st) {
				if(char.IsLetterOrDigit(ch)) {
					buff.Append(ch);
				} else {
					buff.Append('_');
				}
			}
			if(buff.Length > 0 && char.IsDigit(buff[0])) {
				buff.Insert(0, "_");
			}

			return buff.ToString();
		}
		#endregion
	}
}
