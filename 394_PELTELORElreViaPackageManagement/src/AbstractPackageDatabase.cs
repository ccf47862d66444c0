using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Wrapper for the SQL database that keeps track of packages that have been installed.
	/// </summary>
	/// <remarks>
	/// Do not dispose this class or let it be disposed by the garbage collector while database objects are referenced.
	/// The garbage collector can dispose this object before the database objects even though in theory they should be collected before this one.
	/// This might occur after an exception so you MUST ALWAYS dispose this object spliently!
	/// See http://msdn.microsoft.com/de-de/library/eek5534a.aspx for details.
	/// </remarks>
	abstract class AbstractPackageDatabase : IDisposable
	{
		/// <summary>
		/// DB connection. Null if disposed.
		/// </summary>
		SQLiteConnection _conn;

		/// <summary>
		/// Folder where .ico files, .pkg files, can be stored.
		/// </summary>
		string _stFileStorageFolder;

		abstract internal string AddInstallation(PackageInstallationContext context);


		/// <summary>
		/// Removes a previously added package installation information.
		/// </summary>
		/// <param name="stKey">String key of the package.</param>
		abstract internal void DeleteInstallation(string stKey);

		/// <summary>
		/// Initializes the reference counter for the item with the given kind and id.
		/// </summary>
		/// <param name="stItemKind">The item kind.</param>
		/// <param name="stItemDataId">The item data ID.</param>
		/// <param name="nRefCount">The reference count.</param>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		abstract internal void InitializeReferenceCounter(string stItemKind, string stItemDataId, int nRefCount);
		abstract internal void DeleteReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds);

		/// <summary>
		/// Increments the reference counter for the item with the given kind and id.
		/// </summary>
		/// <param name="stItemKind">The item kind.</param>
		/// <param name="stItemDataId">The item data ID.</param>
		abstract internal void IncrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds);

		/// <summary>
		/// Decrements the reference counter for the item with the given kind and id.
		/// </summary>
		/// <param name="stItemKind">The item kind.</param>
		/// <param name="stItemDataId">The item data ID.</param>
		abstract internal void DecrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds);

		/// <summary>
		/// Remembers the checksum for the given item kind and ID.
		/// </summary>
		/// <param name="stItemKind">The item kind.</param>
		/// <param name="stItemDataId">The item data ID.</param>
		/// <param name="stChecksum">Checksum of the item.</param>
		abstract internal void RememberItemChecksum(string stItemKind, string stItemDataId, string stChecksum);
		abstract internal void ForgetRememberedChecksum(string stItemKind, string stItemDataId, params string[] possibleItemKinds);

		/// <summary>
		/// Add the given log file to the package
		/// </summary>
		/// <param name="stKey">Key of the package installation.</param>
		/// <param name="stAction">Installation action</param>
		/// <param name="dtTimestamp">Timestamp of the action</param>
		/// <param name="stLogInformation">Log information that needs to be stored</param>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		abstract internal void AddLog(string stKey, string stAction, DateTime dtTimestamp, string stLogInformation);

		/// <summary>
		/// Adds the given target profile to the package installation information.
		/// </summary>
		/// <param name="stKey">Key of the package installation.</param>
		/// <param name="stProfile">Profile of the target.</param>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		abstract internal void AddTargetProfile(string stKey, string stProfile);

		abstract internal void AddLibraryInfo(string key, string displayName);

		abstract internal void AddPluginInfo(string key, string guid, string version);

		/// <summary>
		/// Gets the flag that indicates whether a package installation for this database requires elevation.
		/// </summary>
		/// <returns>True for a global package database (ie one that requires elevation), false otherwise.</returns>
		abstract internal bool DoesRequireElevation();

		abstract internal void SetRecordSuccessfulInstallationSteps(string key);

		abstract internal void AddSuccessfulInstallationStep(string key, string itemKind, string itemDataId, string targetProfile, string callDataValue);

		/// <summary>
		/// Initializes a new instance of the <see cref="PackageDatabase"/> class.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Thrown if the database has already been opened using another instance.</exception>
		/// <exception cref="System.Data.SQLite.SQLiteException">Thrown if another error occured when opening or initializing the package database.</exception>
		protected AbstractPackageDatabase(string stRootFolder = "")
		{
			if (string.IsNullOrEmpty(stRootFolder))
			{
				stRootFolder = ComponentManager.Singleton.AdditionalRootFolder;
			}

			if (string.IsNullOrEmpty(stRootFolder))
			{
				stRootFolder = ComponentManager.Singleton.RootFolder;
			}
			PackageDBFolder = LongPath.Combine(stRootFolder, "PackageDB");
			if (!LongPathDirectory.Exists(PackageDBFolder))
				LongPathDirectory.CreateDirectory(PackageDBFolder, true, false);

			_stFileStorageFolder = LongPath.Combine(PackageDBFolder, "FileStorage");
			if (!LongPathDirectory.Exists(_stFileStorageFolder))
				LongPathDirectory.CreateDirectory(_stFileStorageFolder, true, false);

			// Both the store file and its folder are named PackageDB, so the file ends up at
			// <root>/PackageDB/PackageDB; ";Version=3" selects the SQLite 3 file format.
			var stConnectionString = "Data Source=" + LongPath.Combine(PackageDBFolder, "PackageDB") + ";Version=3";

			// The schema script is run on a short-lived connection that is closed again before the
			// long-lived connection is opened, so the data definition is committed on its own and
			// is never part of the transaction that stays open on _conn.
			using (var conn = new SQLiteConnection(stConnectionString))
			{
				conn.Open();
				conn.ExecuteBatch(GetDataDefinition());
				conn.Close();
			}
			_conn = new SQLiteConnection(stConnectionString);
			_conn.Open();
			// From here on the connection always holds an open transaction; every write made
			// through this instance stays pending until EndTransaction commits it, which Dispose
			// and CloseConnection do.
			BeginTransaction();

			// The schema update runs inside the transaction just begun, so the added column and
			// table are committed together with the first batch of writes.
			UpdateDBIfNecessary();
		}


		private string GetDataDefinition()
		{
			var stDataDefinition = string.Empty;

			using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("PELTELOR.ElreVia.PackageManagement.Resources.SqlCreateDb.sql")))
			{
				stDataDefinition = reader.ReadToEnd();
			}

			return stDataDefinition;
		}

		public void Dispose()
		{
			if (_conn != null)
			{
				if (_conn.State != System.Data.ConnectionState.Closed)
				{
					// The pending transaction is committed before the connection closes, so work
					// done since the last BEGIN is kept; EndTransaction runs while _conn is still
					// set, which is why _conn is cleared only afterwards.
					EndTransaction();
					_conn.Close();
				} // if ((m_conn.State != ConnectionState.Closed)
				// Clearing the field is what makes later calls throw ObjectDisposedException and
				// makes the transaction helpers return without doing anything; a second Dispose is
				// a no-op.
				_conn = null;
			} // if (m_conn != null)
		} //  Dispose()


		/// <summary>
		/// Gets the file storage folder.
		/// </summary>
		/// <value>The file storage folder.</value>
		internal string FileStorageFolder { get { return _stFileStorageFolder; } }

		internal void BeginTransaction()
		{
			var conn = this.Connection;
			if (conn == null)
				return;

			conn.ExecuteNonQuery("BEGIN;");
		}

		internal void RollbackTransaction()
		{
			var conn = this.Connection;
			if (conn == null)
				return;

			conn.ExecuteNonQuery("Rollback;");
		}

		internal void EndTransaction()
		{
			var conn = this.Connection;
			if (conn == null)
				return;

			conn.ExecuteNonQuery("Commit;");
		}

		/// <summary>
		/// Opens the connection.
		/// </summary>
		internal void OpenConnection()
		{
			// When the connection was disposed, the null-conditional skips Open and
			// BeginTransaction returns without effect, because both read the same Connection
			// property.
			Connection?.Open();
			BeginTransaction();
		}

		/// <summary>
		/// Closes the connection.
		/// </summary>
		internal void CloseConnection()
		{
			// Commit has to come before Close, otherwise SQLite discards the pending transaction
			// when the connection closes.
			EndTransaction();
			Connection.Close();
		}

		/// <summary>
		/// Gets the reference counter for the item with the given kind and id.
		/// </summary>
		/// <remarks>
		/// If there is no reference counter for the type/item then null is returned as no reference counter means the item might not be used or is not tracked, which is the same.
		/// </remarks>
		/// <param name="stItemKind">The item kind.</param>
		/// <param name="stItemDataId">The item data ID.</param>
		/// <returns>The reference count or null if the item is not tracked.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		internal int? GetReferenceCount(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
		{
			if (_conn == null)
				throw new ObjectDisposedException("PackageDatabase");
			Debug.Assert(stItemKind != null);
			Debug.Assert(stItemDataId != null);

			stItemKind = ToSql(stItemKind);
			stItemDataId = ToSql(stItemDataId);

			var stBaseSql = "SELECT ref_count FROM REFERENCE_COUNTERS WHERE item_kind = '{0}' AND item_data_id = '{1}'; ";
			var stSql = string.Format(stBaseSql, stItemKind, stItemDataId);
			var stResult = ExecuteSingleKeyQuery(stSql);

			// Only an empty result starts the fallback search, and the kinds in possibleItemKinds
			// are tried in the given order; the first one that has a row wins, and its count is
			// returned rather than a sum.
			if (string.IsNullOrEmpty(stResult))
			{
				// no entries found for the passed ItemKind, so search also for other ItemKinds to return the combined reference counter
				foreach (var stPossibleKind in possibleItemKinds)
				{
					// A null entry in possibleItemKinds is queried as the empty kind, because
					// ToSql does not accept null.
					stSql = string.Format(stBaseSql, ToSql(stPossibleKind ?? string.Empty), stItemDataId);
					stResult = ExecuteSingleKeyQuery(stSql);
					if (!string.IsNullOrEmpty(stResult))
					{
						break;
					} // if (stResult != null)
				}
			}

			// The caller gets null only when neither the given kind nor any of the possible kinds
			// has a row; an empty string stops the search but would fail in int.Parse.
			if (stResult != null)
			{
				return int.Parse(stResult);
			} // if (stResult != null)
			else
			{
				return null;
			} // if (stResult != null) ... else
		}

		/// <summary>
		/// Gets the installation key for the installation of the library with the given guid and version.
		/// </summary>
		/// <param name="guid">Guid of the package manifest.</param>
		/// <param name="version">The version of the package manifest.</param>
		/// <returns>Installation key. might be null if there is no such installation.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		internal string GetInstallationKey(Guid guid, Version version)
		{
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");
			if (version == null)
				throw new ArgumentNullException("version");

			var stGuid = ToSql(guid);
			var stVersion = ToSql(version);

			var stSql = string.Format("SELECT key FROM PACKAGE_INSTALLATIONS WHERE cached_id='{0}' AND cached_version='{1}';", stGuid, stVersion);

			return ExecuteSingleKeyQuery(stSql);
		}


		/// <summary>
		/// Gets the installation key for the installation of the library with the given string identifier and version.
		/// </summary>
		/// <param name="stId">String id of the package manifest.</param>
		/// <param name="version">The version of the package manifest.</param>
		/// <returns>Installation key. might be null if there is no such installation.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		internal string GetInstallationKey(string stId, Version version)
		{
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");
			if (stId == null)
				throw new ArgumentNullException("stId");
			if (version == null)
				throw new ArgumentNullException("version");

			var stStringId = ToSql(stId);
			var stVersion = ToSql(version);

			var stSql = string.Format("SELECT key FROM PACKAGE_INSTALLATIONS WHERE cached_string_id='{0}' AND cached_version='{1}';", stStringId, stVersion);

			return ExecuteSingleKeyQuery(stSql);
		}

		/// <summary>
		/// Gets all versions of libraries, that are installed with the given string identifier.
		/// </summary>
		/// <param name="stId">String identifier.</param>
		/// <returns>All versions of the installed packages. May be an empty array.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		internal IEnumerable<Version> GetInstalledVersions(string stId)
		{
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");
			if (stId == null)
				throw new ArgumentNullException("stId");

			var stStringId = ToSql(stId);

			var stSql = string.Format("SELECT cached_version FROM PACKAGE_INSTALLATIONS WHERE cached_string_id='{0}';", stStringId);

			var stResults = ExecuteMultipleKeysQuery(stSql);
			if (stResults == null)
			{
				return new Version[0];
			} // if (stResults == null)

			var versions = new Version[stResults.Length];
			for (int i = 0; i < stResults.Length; ++i)
				versions[i] = Version.Parse(stResults[i]);
			return versions;
		}


		/// <summary>
		/// Gets all versions of libraries, that are installed with the given guid.
		/// </summary>
		/// <param name="guid">Guid of the library.</param>
		/// <returns>All versions of the installed packages. May be an empty array.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		internal IEnumerable<Version> GetInstalledVersions(Guid guid)
		{
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			var stGuid = ToSql(guid);

			var stSql = string.Format("SELECT cached_version FROM PACKAGE_INSTALLATIONS WHERE cached_id='{0}';", stGuid);

			var stResults = ExecuteMultipleKeysQuery(stSql);
			if (stResults == null)
			{
				return new Version[0];
			} // if (stResults == null)

			var versions = new Version[stResults.Length];
			for (int i = 0; i < stResults.Length; ++i)
				versions[i] = Version.Parse(stResults[i]);
			return versions;
		}

		internal Guid GetPackageGuidForStringId(string stId, Version version)
		{
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");
			if (stId == null)
				throw new ArgumentNullException("stId");
			if (version == null)
				throw new ArgumentNullException("version");
			var stStringId = ToSql(stId);
			var stVersion = ToSql(version);
			var stSql = string.Format("SELECT cached_id FROM PACKAGE_INSTALLATIONS WHERE cached_string_id='{0}' AND cached_version='{1}';", stStringId, stVersion);
			// When no matching installation exists, ExecuteSingleKeyQuery returns null and new
			// Guid(null) throws ArgumentNullException; an empty cached_id makes the Guid
			// constructor throw FormatException.
			return new Guid(ExecuteSingleKeyQuery(stSql));
		}

		/// <summary>
		/// Gets the ids of the selected components.
		/// </summary>
		/// <remarks>
		/// The element should be different from null but might be an empty enumeration.
		/// </remarks>
		/// <param name="stKey">String key of the package.</param>
		/// <returns>IDs of the selected components.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		internal int[] GetSelectedComponentIds(string stKey)
		{
			if (stKey == null)
				throw new ArgumentNullException("stKey");
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			var stSql = string.Format("SELECT selected_component_id FROM SELECTED_COMPONENTS WHERE package_installation_key='{0}';", ToSql(stKey));

			var stResults = ExecuteMultipleKeysQuery(stSql);

			// ExecuteMultipleKeysQuery never returns null, so this branch is never taken and an
			// installation with no selected components yields an empty array.
			if (stResults == null)
			{
				return null;
			} // if (stResults = null)

			var ids = new int[stResults.Length];
			for (int i = 0; i < stResults.Length; ++i)
				ids[i] = int.Parse(stResults[i]);
			return ids;
		}

		/// <summary>
		/// Gets the remembered checksum for the given item kind and ID.
		/// </summary>
		/// <param name="stItemKind">The item kind.</param>
		/// <param name="stItemDataId">The item data ID.</param>
		/// <returns>The remebered checksum or null if none.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		internal string GetRememberedItemChecksum(string stItemKind, string stItemDataId)
		{
			if (this.Connection == null)
				throw new ObjectDisposedException("PackageDatabase");
			Debug.Assert(stItemKind != null);
			Debug.Assert(stItemDataId != null);

			stItemKind = ToSql(stItemKind);
			stItemDataId = ToSql(stItemDataId);

			var stSql = string.Format("SELECT checksum FROM ITEM_CHECKSUMS WHERE item_kind='{0}' AND item_data_id='{1}';", stItemKind, stItemDataId);

			return ExecuteSingleKeyQuery(stSql);
		}

		/// <summary>
		/// Gets the string keys of the package.
		/// </summary>
		/// <returns>String keys of all packages.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		internal string[] GetInstallationKeys()
		{
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			var stSql = string.Format("SELECT key FROM PACKAGE_INSTALLATIONS;");

			var keys = ExecuteMultipleKeysQuery(stSql);
			return keys;
		}

		/// <summary>
		/// Gets the last installed store installation key.
		/// </summary>
		///  <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		internal string GetLastInstalledStoreInstallationKey()
		{
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			// The inner query finds the newest timestamp among installations that have a non-empty
			// sku_number, and the outer query returns the key that carries that timestamp. When
			// several store installations share the newest timestamp, the first row SQLite returns
			// is used.
			var stSql =
				   "SELECT pi.key" +
				   " FROM PACKAGE_INSTALLATIONS pi, PACKAGE_ORIGIN po" +
				   " WHERE pi.timestamp = (SELECT max(pi1.timestamp)" +
				   " FROM PACKAGE_INSTALLATIONS pi1, PACKAGE_ORIGIN po1" +
				   " WHERE pi1.key = po1.key and po1.sku_number is not null and po1.sku_number != '')" +
				   " and pi.key = po.key and po.sku_number is not null and po.sku_number != '';";
			var key = ExecuteSingleKeyQuery(stSql);

			return key;
		}

		/// <summary>
		/// Gets the hash of the electrion of the package with the specified installation key.
		/// </summary>
		/// <param name="stKey">String key of the package installation.</param>
		/// <returns>Hash of the selection.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.InvalidOperationException">Thrown if the specified package is not installed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		internal string GetHash(string stKey)
		{
			if (stKey == null)
				throw new ArgumentNullException("stKey");
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			// Stays empty when no hash row exists; when several rows exist, the last one read
			// wins.
			string stHash = string.Empty;
			string query = "SELECT hash FROM PACKAGE_HASH WHERE package_installation_key='" + ToSql(stKey) + "';";
			this.Connection.ExecuteQueryAllRows(query, reader =>
			{
				stHash = reader.GetString(0);
			});

			return stHash;
		}

		internal int[] GetReferencingPackageKeys(string stringId, Version version)
		{
			if (stringId == null)
				throw new ArgumentNullException("stringId");
			if (version == null)
				throw new ArgumentNullException("version");
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			// Rows are matched by the referenced string id alone, so references to every version
			// of that package are returned, not only the version passed in.
			var stSql = string.Format(
					"SELECT referencing_package_key" +
					" FROM PACKAGE_REFERENCES" +
					" WHERE referenced_package_string_id='{0}';"
					, ToSql(stringId)
				);

			IList<int> keys = new List<int>();
			this.Connection.ExecuteQueryAllRows(stSql, reader =>
			{
				// The value goes through ToString and int.Parse, so this works whether SQLite
				// hands back a long or a string for the key.
				keys.Add((int.Parse(reader.GetValue(0).ToString())));
			});

			return keys.ToArray();
		}

		/// <summary>
		/// Gets additional info of a managed package installation, that was not cached in the database.
		/// </summary>
		/// <param name="stKey">Installation key of the package ie its primary key.</param>
		/// <returns>PackageInstallationInfo for the specified installation or null if there is no such installation.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		internal IPackageInstallationInfo GetInstallationInfo(string stKey)
		{
			if (stKey == null)
				throw new ArgumentNullException("stKey");
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			// get the plugins
			IList<IPluginInfo> pluginInfos = new List<IPluginInfo>();
			var query = "SELECT plugin_guid, plugin_version FROM PACKAGE_PLUGIN WHERE package_key='" + ToSql(stKey) + "';";
			this.Connection.ExecuteQueryAllRows(query, reader =>
			{
				var pluginGuid = new Guid(reader.GetString(0));
				var pluginVersion = new Version(reader.GetString(1));
				var pluginInfo = new PluginInfo()
				{
					PluginGuid = pluginGuid,
					PluginVersion = pluginVersion
				};
				pluginInfos.Add(pluginInfo);
			});

			// get the libraries
			IList<ILibraryInfo> libraryInfos = new List<ILibraryInfo>();
			query = "SELECT display_name FROM PACKAGE_LIBRARY WHERE package_key='" + ToSql(stKey) + "';";
			this.Connection.ExecuteQueryAllRows(query, reader =>
			{
				var displayName = reader.GetString(0);
				var libraryInfo = new LibraryInfo()
				{
					DisplayName = displayName
				};
				libraryInfos.Add(libraryInfo);
			});

			// get hideUI value
			bool bHideInUI = false;
			query = "SELECT hide_in_ui FROM PACKAGE_HIDE WHERE package_installation_key='" + ToSql(stKey) + "';";
			this.Connection.ExecuteQueryAllRows(query, reader =>
			{
				// A value that does not parse as a boolean leaves the flag false; only the text
				// "True" or "False" (case-insensitive) is accepted.
				bool.TryParse(reader.GetString(0), out bHideInUI);
			});

			// get build value
			string stBuild = string.Empty;
			query = "SELECT build " +
					" FROM PACKAGE_BUILD" +
					" WHERE package_installation_key='" + ToSql(stKey) + "';";
			this.Connection.ExecuteQueryAllRows(query, reader =>
			{
				stBuild = reader.GetString(0);
			});

			// get the dependencies
			query =
				string.Format("SELECT referenced_package_string_id, reference_optional, PACKAGE_REFERENCES_CONSTRAINTS.key, reference_minimum_version, " +
					" reference_maximum_version" +
					" FROM PACKAGE_REFERENCES" +
					" LEFT join PACKAGE_REFERENCES_CONSTRAINTS on PACKAGE_REFERENCES.key = PACKAGE_REFERENCES_CONSTRAINTS.referencing_package_reference_key" +
					" WHERE PACKAGE_REFERENCES.referencing_package_key = '{0}';"
					, ToSql(stKey));

			IList<ReferenceInformation> referenceInfos = new List<ReferenceInformation>();
			this.Connection.ExecuteQueryAllRows(query, reader =>
			{

				var stringId = reader.GetString(0);
				var optional = reader.GetBoolean(1);
				// A LEFT JOIN leaves the constraint key NULL when a reference has no constraint
				// row, and in that case the reference is stored without a version constraint.
				object constraintId = (reader.IsDBNull(2))
					? null
					: reader.GetValue(2);
				var stMinVer = (reader.IsDBNull(3))
					? null
					: reader.GetString(3);
				var stMaxVer = (reader.IsDBNull(4))
					? null
					: reader.GetString(4);

				VersionConstraint vc = null;
				if (constraintId != null)
				{
					vc = GetConstraint(stMinVer, stMaxVer);
				}
				var reference = new ReferenceInformation(stringId, vc, optional);
				referenceInfos.Add(reference);
			});

			// get the manifest info
			query = "SELECT pi.timestamp, pi.cached_id, pi.cached_version, pi.cached_name, pi.cached_vendor, pi.cached_copyright, pi.cached_description, pi.cached_icon, pi.cached_required_installer_version, po.url, po.sku_number, pi.package_file, pi.cached_string_id, pci.tags, pci.languagemodelversion" +
				" FROM PACKAGE_INSTALLATIONS pi" +
					" LEFT OUTER JOIN PACKAGE_ORIGIN po" +
					" ON pi.key = po.key" +
					" LEFT OUTER JOIN PACKAGE_COMPATIBILITY_INFO pci" +
					" ON pi.key = pci.packageKey" +
				" WHERE pi.key='" + ToSql(stKey) + "';";

			// The update dictionary is looked up by the package guid in its default string form,
			// for example "d3b07384-d9a0-4c9f-8b0e-3f1a2c5e6d7f", which has no braces, while
			// ToSql(Guid) writes the braced "B" format.
			var updateInfos = UpdateManager.Instance().GetUpdateDictionary();
			PackageInstallationInfo result = null;

			// Only the first row is used, so result stays null when no installation has the key;
			// the plug-in, library and dependency lists are read before this and are discarded in
			// that case.
			this.Connection.ExecuteQueryFirstRow(query, reader =>
			{
				var installationTimestamp = reader.GetDateTime(0);
				var guid = ToGuid(reader.GetString(1));
				var version = ToVersion(reader.GetString(2));
				// Columns 3 to 6 hold keys into STRINGS, not the text itself; GetString resolves
				// each key into a localized string.
				var packageName = GetString(reader.GetValue(3).ToString());
				var vendor = GetString(reader.GetValue(4).ToString());
				var copyright = GetString(reader.GetValue(5).ToString());
				var description = GetString(reader.GetValue(6).ToString());
				var icon = GetIcon(reader.GetString(7));
				var requiredInstallerVersion = ToVersion(reader.GetString(8));
				// The origin columns come from a LEFT OUTER JOIN, so an installation without a
				// PACKAGE_ORIGIN row has NULL here and GetString would throw; the origin row is
				// expected to exist.
				var stUrl = reader.GetString(9);
				var stSkuNumber = reader.GetString(10);
				var stPackageFile = LongPath.Combine(_stFileStorageFolder, reader.GetString(11));
				var stStringId = (reader.GetValue(12) is DBNull) ? null : reader.GetString(12);
				var stTags = (reader.GetValue(13) is DBNull) ? null : reader.GetString(13);
				var languageModelVersion = (reader.GetValue(14) is DBNull) ? null : ToVersion(reader.GetString(14));

				IStoreInfo storeInfo = null;
				bool isInstalledFromStore = false;
				// when the SKU number is not empty, it is installed from store
				if (!string.IsNullOrEmpty(stSkuNumber))
				{
					storeInfo = new StoreInfo(stSkuNumber);
					isInstalledFromStore = true;
				}

				// update information
				IUpdateInfo updateInfo;
				// The update dictionary is consulted only for packages that have an origin URL;
				// local installs always get the default update type.
				if (!string.IsNullOrEmpty(stUrl))
				{
					var stStoreInstallationKey = guid.ToString();
					if (updateInfos.ContainsKey(stStoreInstallationKey))
						updateInfo = updateInfos[stStoreInstallationKey];
					else
						updateInfo = new UpdateInfo(UpdateType.None);
				}
				else
				{
					updateInfo = new UpdateInfo(UpdateType.None);
				}

				result = new PackageInstallationInfo(guid, version, packageName, vendor, copyright,
					description, icon, requiredInstallerVersion, installationTimestamp, stUrl,
					storeInfo, isInstalledFromStore, updateInfo, pluginInfos, libraryInfos, bHideInUI,
					stBuild, stPackageFile, stStringId, referenceInfos, stTags, languageModelVersion);
			});

			return result;
		}


		private static VersionConstraint GetConstraint(string minVersion, string maxVersion)
		{
			if (string.IsNullOrEmpty(minVersion) && string.IsNullOrEmpty(maxVersion))
			{
				// any version
				return new NewestVersionConstraint();
			}
			if (string.IsNullOrEmpty(minVersion) && !string.IsNullOrEmpty(maxVersion))
			{
				// only maxVersion available
				return new NewestBeforeVersionConstraint(new Version(maxVersion));
			}
			if (!string.IsNullOrEmpty(minVersion) && !string.IsNullOrEmpty(maxVersion))
			{
				if (minVersion.Equals(maxVersion, StringComparison.InvariantCultureIgnoreCase) &&
					minVersion.Equals("0.0.0.0", StringComparison.InvariantCultureIgnoreCase))
				{
					// oldest
					return new OldestVersionConstraint();
				}
				if (minVersion.Equals(maxVersion, StringComparison.InvariantCultureIgnoreCase))
				{
					// exact version
					return new ExactVersionConstraint(new Version(minVersion));
				}
				// is between minVersion and maxVersion
				return new NewestBetweenVersionConstraint(new Version(minVersion), new Version(maxVersion));
			}

			// Reached only when a minimum is given without a maximum, and that combination has no
			// constraint type here.
			return null;
		}


		/// <summary>
		/// Gets the full path to the package file of the package with the given key.
		/// </summary>
		/// <remarks>
		/// The file does not necessarily exist, if the package was installed from a published store.
		/// </remarks>
		/// <param name="stKey">String key that identifies the package.</param>
		/// <returns>The full path to the package file or null if there is no package with the given key.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		internal string GetPackageFile(string stKey)
		{
			if (stKey == null)
				throw new ArgumentNullException("stKey");
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			var stSql = string.Format("SELECT package_file FROM PACKAGE_INSTALLATIONS WHERE key='{0}';", ToSql(stKey));

			var stFile = ExecuteSingleKeyQuery(stSql);
			if (stFile == null)
			{
				return null;
			} // if (stFile == null)
			else
			{
				return LongPath.Combine(this.FileStorageFolder, stFile);
			} // if (stFile == null) ... else
		}

		/// <summary>
		/// Gets the target profiles that have been selected for the library with the given string key.
		/// </summary>
		/// <param name="stKey">String key that identifies the package.</param>
		/// <returns>The target profiles, empty if none have been selected. Must not be null.</returns>
		/// <exception cref="System.ObjectDisposedException">Thrown if the object was already disposed.</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if any argument is null.</exception>
		internal string[] GetSelectedTargetProfiles(string stKey)
		{
			if (stKey == null)
				throw new ArgumentNullException("stKey");
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			var stSql = string.Format("SELECT selected_target_profile FROM SELECTED_TARGET_PROFILES WHERE package_installation_key='{0}';", ToSql(stKey));

			return ExecuteMultipleKeysQuery(stSql);
		}

		internal IDictionary<int, string> GetTargetDirectories(string stKey)
		{
			if (stKey == null)
				throw new ArgumentNullException("stKey");
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			var map = new Dictionary<int, string>();

			var sql = "SELECT target_directory_id, target_directory " +
					  " FROM TARGET_DIRECTORIES" +
					  " WHERE package_installation_key='" + ToSql(stKey) + "';";

			this.Connection.ExecuteQueryAllRows(sql, reader =>
			{
				int id = ToInt(reader.GetValue(0).ToString());
				string path = reader.GetString(1);
				map[id] = path;
			});

			return map;
		}

		internal Tuple<IEnumerable<string>, Version> GetCompatibilityInfo(string stKey)
		{
			if (stKey == null)
				throw new ArgumentNullException("stKey");
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			Tuple<IEnumerable<string>, Version> result = null;

			var sql = "SELECT tags, languagemodelversion " +
					  "FROM PACKAGE_COMPATIBILITY_INFO " +
					  "WHERE packageKey='" + ToSql(stKey) + "';";

			this.Connection.ExecuteQueryFirstRow(sql, reader =>
			{
				// Tags are stored as one text joined by Environment.NewLine; an empty or NULL
				// column gives an array with one empty string, not an empty array.
				var tags = reader.GetValue(0).ToString().Split(new[] { System.Environment.NewLine }, StringSplitOptions.None);
				// GetString throws when languagemodelversion is NULL, so the empty/unparsable
				// fallback only covers an empty or malformed string.
				var stLanguageModelVersion = reader.GetString(1);
				Version languageModelVersion;
				if (!string.IsNullOrEmpty(stLanguageModelVersion) && Version.TryParse(stLanguageModelVersion, out languageModelVersion))
				{
					result = new Tuple<IEnumerable<string>, Version>(tags, languageModelVersion);
				}
				else
				{
					result = new Tuple<IEnumerable<string>, Version>(tags, null);
				}

			});

			// Stays null when there is no compatibility row for the key.
			return result;
		}

		/// <summary>
		/// Gets the log file for the given installation action
		/// </summary>
		/// <param name="stKey">String key that identifies the package.</param>
		/// <param name="stAction">The installation action, f.e. "Add" or "Remove"</param>
		internal string GetLog(string stKey, string stAction)
		{
			// stKey and stAction go straight to ToSql, which asserts they are not null and calls
			// Replace on them, so null arguments throw NullReferenceException.
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			stKey = ToSql(stKey);
			stAction = ToSql(stAction);

			var stSql = "SELECT log_file FROM LOGS" +
						" WHERE package_installation_key='" + stKey + "'" +
						" AND action='" + stAction + "';";

			var stFile = ExecuteSingleKeyQuery(stSql);
			// A missing log row returns an empty string rather than null; a row whose file was
			// removed from FileStorage makes ReadAllText throw.
			if (stFile == null)
				return string.Empty;

			stFile = LongPath.Combine(this.FileStorageFolder, stFile);
			return LongPathFile.ReadAllText(stFile, Encoding.UTF8);
		}

		internal bool GetHideInUI(string stKey)
		{
			if ((stKey == null))
				throw new ArgumentNullException("stKey");
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");
			var stSql = "SELECT hide_in_ui FROM PACKAGE_HIDE WHERE package_installation_key='" + ToSql(stKey) + "';";

			// read value from database, if it doesn't exist return false
			var stHideUI = ExecuteSingleKeyQuery(stSql);
			if (stHideUI == null)
				return false;

			bool bHideUI = false;
			if (!bool.TryParse(stHideUI, out bHideUI))
				return false;

			return bHideUI;
		}

		internal bool WasInstallationStepSuccessful(string key, string itemKind, string itemDataId,
																   string targetProfile, string callDataValue)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (itemKind == null)
				throw new ArgumentNullException("itemKind");
			if (itemDataId == null)
				throw new ArgumentNullException("itemDataId");
			if (Connection == null)
				throw new ObjectDisposedException("PackageDatabase");

			itemKind = ToSql(itemKind);
			itemDataId = ToSql(itemDataId);
			// Null profile and call data are stored and compared as empty strings, so null and ""
			// match each other.
			targetProfile = ToSql(targetProfile ?? string.Empty);
			callDataValue = ToSql(callDataValue ?? string.Empty);

			var recordStepsSql = "SELECT key" +
								 " FROM RECORDED_SUCCESSFUL_INSTALLATION_STEPS" +
								 " WHERE package_installation_key='" + ToSql(key) + "';";

			bool entryFound = false;
			this.Connection.ExecuteQueryFirstRow(recordStepsSql, reader =>
			{
				entryFound = true;
			});
			// Having no RECORDED_SUCCESSFUL_INSTALLATION_STEPS row for the key means steps were
			// not recorded for this installation, so every step counts as successful.
			if (entryFound == false)
			{
				// stting to remember successful installation steps was off when the package was installed,
				// so the installation step is succesful by default
				return true;
			}

			var sql = string.Format("SELECT key" +
									" FROM SUCCESSFUL_INSTALLATION_STEPS" +
									" WHERE package_installation_key='{0}'" +
									" AND item_kind='{1}'" +
									" AND item_data_id='{2}'" +
									" AND target_profile='{3}'" +
									" AND call_data_value='{4}';"
				, ToSql(key), itemKind, itemDataId, targetProfile, callDataValue);

			bool bResult = false;
			this.Connection.ExecuteQueryFirstRow(sql, reader =>
			{
				bResult = true;
			});

			return bResult;
		}

		/// <summary>
		/// Gets the plugin guids with the corresponding package key
		/// </summary>
		internal IList<Tuple<Guid, string>> GetAllPlugInGuidsWithInstallationKey()
		{
			// There is no disposed check here; after Dispose the null Connection throws
			// NullReferenceException rather than ObjectDisposedException.
			var result = new List<Tuple<Guid, string>>();
			var query = "SELECT DISTINCT package_key, plugin_guid FROM PACKAGE_PLUGIN;";
			this.Connection.ExecuteQueryAllRows(query, reader =>
			{
				var guid = ToGuid(reader.GetValue(1).ToString());
				result.Add(new Tuple<Guid, string>(guid, reader.GetValue(0).ToString()));
			});
			return result;
		}

		/// <summary>
		/// Gets the connection to the SQLite database. Null if disposed or closed.
		/// </summary>
		/// <value>The SQL connection or null.</value>
		protected SQLiteConnection Connection { get { return _conn; } }

		/// <summary>
		/// The folder where all information concerning the package database is located (FileStorage, PackageDB)
		/// </summary>
		protected string PackageDBFolder { get; private set; }

		/// <summary>
		/// Executes the query and retrieves a single key that is possibly null from it.
		/// </summary>
		/// <remarks>
		/// The query need not return any result.
		/// </remarks>
		/// <param name="stQuery">The query that retrieves the single key from the first row.</param>
		/// <returns>The requested key. Might be null.</returns>
		protected string ExecuteSingleOrNoneKeyQuery(string stQuery)
		{
			Debug.Assert(_conn != null);
			Debug.Assert(stQuery != null);

			string stResult = null;

			_conn.ExecuteQueryFirstRow(stQuery, reader =>
			{
				// Unlike ExecuteSingleKeyQuery, a NULL column becomes null, so with this helper a
				// missing row and a NULL value look the same.
				stResult = reader.IsDBNull(0) ? null : reader.GetValue(0).ToString();
			});

			return stResult;
		}

		/// <summary>
		/// Executes the query and retrieves a single key from it.
		/// </summary>
		/// <remarks>
		/// If no result is retrieved then null is returned.
		/// </remarks>
		/// <param name="stQuery">The query that retrieves the single key from the first row.</param>
		/// <returns>The requested key or null if none found.</returns>
		protected string ExecuteSingleKeyQuery(string stQuery)
		{
			Debug.Assert(_conn != null);
			Debug.Assert(stQuery != null);

			string stResult = null;

			_conn.ExecuteQueryFirstRow(stQuery, reader =>
			{
				// A NULL column turns into an empty string here, because DBNull.ToString() returns
				// string.Empty, so callers can tell "no row" (null) apart from "NULL value"
				// (empty).
				stResult = reader.GetValue(0).ToString();
			});

			return stResult;
		}

		/// <summary>
		/// Executes the query and retrieves a multiple keys from all rows.
		/// </summary>
		/// <param name="stQuery">The query that retrieves the keys for all matching rows.</param>
		/// <returns>The requested keys. The element is never null, but may be an empty array.</returns>
		protected string[] ExecuteMultipleKeysQuery(string stQuery)
		{
			Debug.Assert(_conn != null);
			Debug.Assert(stQuery != null);

			var result = new List<string>();

			_conn.ExecuteQueryAllRows(stQuery, reader =>
			{
				result.Add(reader.GetValue(0).ToString());
			});

			return result.ToArray();
		}

		protected ILocalizedString GetString(string stKey)
		{
			Debug.Assert(stKey != null);

			// Whether the string exists is decided by the STRINGS row; without it the localized
			// texts are not read at all and an empty string is returned.
			var stSql = "SELECT text FROM STRINGS WHERE key='" + ToSql(stKey ?? string.Empty) + "';";

			var stText = ExecuteSingleKeyQuery(stSql);
			if (stText == null)
			{
				return new LocalizedStringFromDatabase(string.Empty, new Dictionary<System.Globalization.CultureInfo, string>());
			}

			stSql = "SELECT culture, text FROM LOCALIZED_STRINGS WHERE string_key='" + ToSql(stKey ?? string.Empty) + "';";
			var localizedStrings = new Dictionary<System.Globalization.CultureInfo, string>();

			_conn.ExecuteQueryAllRows(stSql, reader =>
			{
				var culture = reader.GetString(0);
				var text = reader.GetString(1);
				// An empty culture name maps to InvariantCulture; when a culture appears twice,
				// the last row read replaces the earlier one.
				System.Globalization.CultureInfo cultureInfo = ToCultureInfo(culture);

				localizedStrings[cultureInfo] = text;
			});

			return new LocalizedStringFromDatabase(stText, localizedStrings);
		}

		protected byte[] GetIcon(string stFile)
		{
			var dataStream = CreateFileStorageDataStream(stFile);
			if (dataStream == null)
			{
				return null;
			}

			// The Icon is disposed by the using block and the stream is closed in finally, even
			// when the Icon constructor throws on a file that is not an icon.
			try
			{
				using (Icon icon = new Icon(dataStream))
				{
					return icon.ToBytes();
				}
			}
			finally
			{
				dataStream.Close();
			} // try
		}

		/// <summary>
		/// Creates a data stream for reading from the file in the package database FileStorage folder.
		/// </summary>
		/// <remarks>
		/// Avoids possible exceptions and returns null instead if:
		///   the file name is null or empty and
		///   the file does not exist.
		/// Otherwise exceptions or types other than Stream may be returned.
		/// </remarks>
		/// <param name="stFile">The file name.</param>
		/// <returns>The data stream or null if the file does not exist or the file name is invalid.</returns>
		protected Stream CreateFileStorageDataStream(string stFile)
		{
			// avoid FileNotFoundException
			if ((stFile == null) || (stFile.Length == 0))
			{
				return null;
			}

			string fullPath = LongPath.Combine(this.FileStorageFolder, stFile);

			// avoid FileNotFoundException
			if (!LongPathFile.Exists(fullPath))
			{
				return null;
			}

			// FileShare.Read lets other readers open the same stored file at the same time but
			// keeps writers out while it is open.
			return LongPathFile.Open(fullPath, FileMode.Open, FileAccess.Read, FileShare.Read, 1024, FileOptions.None);
		}

		/// <summary>
		/// Prepares the string for SQL use.
		/// </summary>
		/// <remarks>
		/// Replaces "'" with "''".
		/// </remarks>
		/// <param name="st">The original string.</param>
		/// <returns>The SQL-ready string.</returns>
		protected static string ToSql(string st)
		{
			Debug.Assert(st != null);

			// Doubling single quotes is the only escaping applied; every query builds its
			// statements by string concatenation inside '...' literals, so each value has to go
			// through ToSql before it is inserted.
			return st.Replace("'", "''");
		}

		/// <summary>
		/// Prepares the given GUID for SQL use.
		/// </summary>
		/// <param name="guid">The original GUID.</param>
		/// <returns>The SQL-ready string.</returns>
		protected static string ToSql(Guid guid)
		{
			// The "B" format writes the guid in braces, for example
			// "{d3b07384-d9a0-4c9f-8b0e-3f1a2c5e6d7f}", and the guid lookups compare stored values
			// in exactly this form.
			return ToSql(guid.ToString("B"));
		}

		/// <summary>
		/// Prepares the given version for SQL use.
		/// </summary>
		/// <param name="version">The original version. May not be null.</param>
		/// <returns>The SQL-ready string.</returns>
		protected static string ToSql(Version version)
		{
			Debug.Assert(version != null);
			return ToSql(version.ToString());
		}

		/// <summary>
		/// Prepares the given time for SQL use.
		/// </summary>
		/// <param name="dt">The original number.</param>
		/// <returns>The SQL-ready string.</returns>
		protected static string ToSql(DateTime dt)
		{
			// If the length of the time separator is not one, modify the timezone info.
			if (System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator != ":")
			{
				System.Globalization.DateTimeFormatInfo dtfi = (System.Globalization.DateTimeFormatInfo)System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.Clone();

				// Set the timezone info appropriate for en-us culture.
				dtfi.TimeSeparator = ":";

				return ToSql(dt.ToString("yyyy-MM-ddTHH:mm:sszzz", dtfi));
			}
			else
			{
				return ToSql(dt.ToString("yyyy-MM-ddTHH:mm:sszzz"));
			}
		}

		/// <summary>
		/// Prepares the given number for SQL use.
		/// </summary>
		/// <param name="n">The original number.</param>
		/// <returns>The SQL-ready string.</returns>
		protected static string ToSql(int n)
		{
			// The invariant culture keeps negative numbers in the "-5" form instead of a
			// culture-specific minus sign.
			return ToSql(n.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Prepares the given cultureInfo for SQL use.
		/// </summary>
		/// <param name="culture">The original cultureInfo. May not be null.</param>
		/// <returns>The SQL-ready string.</returns>
		protected static string ToSql(System.Globalization.CultureInfo culture)
		{
			Debug.Assert(culture != null);
			return ToSql(culture.Name);
		}

		/// <summary>
		/// Parses the given string into a GUID.
		/// </summary>
		/// <param name="st">The source string, might be empty or null.</param>
		/// <returns>The GUID or Guid.Empty if st is empty or null.</returns>
		protected static Guid ToGuid(string st)
		{
			if (string.IsNullOrEmpty(st))
			{
				return Guid.Empty;
			}
			else
			{
				return new Guid(st);
			}
		}

		/// <summary>
		/// Parses the given string into a version.
		/// </summary>
		/// <param name="st">The source string, might be empty.</param>
		/// <returns>The version or "0.0.0.0" if st is empty.</returns>
		protected static Version ToVersion(string st)
		{
			if (string.IsNullOrEmpty(st))
			{
				return new Version(0, 0, 0, 0);
			}
			else
			{
				return new Version(st);
			}
		}

		/// <summary>
		/// Parses the given string into an int.
		/// </summary>
		/// <param name="st">The source string, might be empty.</param>
		/// <returns>The int or -1 if st is empty.</returns>
		protected static int ToInt(string st)
		{
			if (string.IsNullOrEmpty(st))
			{
				// -1 marks an empty value and so cannot be told apart from an id that is stored as
				// -1.
				return -1;
			}
			else
			{
				return int.Parse(st);
			}
		}


		/// <summary>
		/// Parses the given string into a cultureinfo.
		/// </summary>
		/// <param name="st">The source string, might be empty.</param>
		/// <returns>The cultureinfo or InvariantCulture if st is empty.</returns>
		protected static System.Globalization.CultureInfo ToCultureInfo(string st)
		{
			if (string.IsNullOrEmpty(st))
			{
				return System.Globalization.CultureInfo.InvariantCulture;
			}
			else
			{
				// An unknown culture name throws CultureNotFoundException, which then escapes
				// through GetString.
				return new System.Globalization.CultureInfo(st);
			}
		}

		/// <summary>
		/// Update the database
		/// </summary>
		private void UpdateDBIfNecessary()
		{
			// Counting cached_string_id works only as a probe for the column: when the store was
			// created without it, SQLite rejects the statement with a SQLiteException, and the
			// catch branch adds the column.
			string columnsQuery = "SELECT COUNT(cached_string_id) FROM PACKAGE_INSTALLATIONS;";

			try
			{
				this.Connection.ExecuteQueryFirstRow(columnsQuery, reader => { });
			}
			catch (SQLiteException)
			{
				// the column cached_string_id doesn't exist, add column and fill with empty string of every row
				columnsQuery = "ALTER TABLE PACKAGE_INSTALLATIONS ADD COLUMN cached_string_id VARCHAR;";
				this.Connection.ExecuteNonQuery(columnsQuery);
			}

			// "if not exists" lets this statement run on every open without failing on a store
			// that already holds the table.
			columnsQuery = "CREATE TABLE if not exists PACKAGE_REFERENCES ( " +
				"key INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, " +
				"referencing_package_key INTEGER NOT NULL, " +
				"referenced_package_string_id VARCHAR NOT NULL, " +
				"reference_optional INTEGER NOT NULL " +
				"); ";
			this.Connection.ExecuteNonQuery(columnsQuery);
		}
	}
}
