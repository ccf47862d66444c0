/*
 * Records package installations in a package database and removes them again, using the inherited
 * Connection for SQL and FileStorageFolder for binary data. AddInstallation first stores the
 * package archive, icon and localized texts, because the PACKAGE_INSTALLATIONS row holds their
 * keys. It then inserts that row, reads its key back and writes a set of side tables keyed by it.
 * DeleteInstallation clears the same tables, reading the stored file and string keys from the
 * installation row before deleting it. Other members keep per-item reference counters and
 * checksums keyed by item kind and data id, where a list of alternate kinds lets a caller reach a
 * row stored under another kind. Every statement is built as text with string.Format or
 * concatenation from values passed through ToSql.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
    using System;
    using System.Collections.Generic;
    using System.Data.SQLite;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.PackageManagement;

	/// <summary>
	/// Implements the abstract database operations as SQL text run through Connection, with large
	/// payloads kept as files named by a fresh GUID in FileStorageFolder.
	/// </summary>
	internal class EffectivePackageDatabase : AbstractPackageDatabase
    {
        #region Fields

        /// <summary>
        /// Allocated once for the whole process and reused by every AddFileStorageData copy,
        /// instead of allocating a new buffer for each call.
        /// </summary>
        private static readonly byte[] BUFFER = new byte[1024768]; // Use large buffer since we copy big files

        #endregion
        #region Constructors

        /// <summary>
        /// The root folder is handed unchanged to the base class.
        /// </summary>
        public EffectivePackageDatabase(string stRootFolder) : base(stRootFolder)
        {
        }

        /// <summary>
        /// Passes an empty root folder to the base class.
        /// </summary>
        public EffectivePackageDatabase() : base("")
        {
        }

        #endregion Constructors
        #region Methods

        /// <summary>
        /// Returns the key of the new PACKAGE_INSTALLATIONS row. The package must cast to Package
        /// and IPackage3, and the context to IPackageInstallationContext4 and
        /// IPackageInstallationContext6, or the hard casts below throw InvalidCastException partway
        /// through, after some rows are already written.
        /// </summary>
        internal override string AddInstallation(PackageInstallationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (Connection == null)
            {
                throw new ObjectDisposedException("PackageDatabase");
            }

            // BaseDirectory is only read by AddPackageFile when no existing archive file can be
            // copied.
            string stBaseDir = ((Package)context.Package).BaseDirectory;
            // The archive is stored before the row is inserted because the row holds its storage
            // file name.
            string stPackageFile = AddPackageFile(stBaseDir, context);
            string stTimestamp = ToSql(context.Timestamp);
            string stId = ToSql(context.Package.Id);
            string stVersion = ToSql(context.Package.Version);
            // Each AddString call inserts its own STRINGS row and returns that key, or "0" when
            // the package leaves the string undefined.
            string stName = AddString(context.Package.Name);
            string stVendor = AddString(context.Package.Vendor);
            string stCopyright = AddString(context.Package.Copyright);
            string stDescription = AddString(context.Package.Description);
            string stIcon = AddIcon(context.Package.Icon);
            string stRequiredInstallerVersion = ToSql(context.Package.RequiredInstallerVersion);
            string stId2 = (context.Package as IPackage8)?.Id2;
            // Id2 is the only value left unquoted in the format below, so a missing Id2 becomes
            // SQL null, while for example "abc" becomes 'abc'.
            string stSqlId2 = (stId2 != null) ? "'" + ToSql(stId2) + "'" : "(null)";
            string stQuery = string.Format("INSERT INTO PACKAGE_INSTALLATIONS (package_file, timestamp, cached_id, cached_version, cached_name, cached_vendor, " +
                "cached_copyright, cached_description, cached_icon, cached_required_installer_version, cached_string_id) " +
                "VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}', '{8}', '{9}', {10});", stPackageFile,
                stTimestamp, stId, stVersion, stName, stVendor, stCopyright, stDescription, stIcon, stRequiredInstallerVersion, stSqlId2);
            Connection.ExecuteNonQuery(stQuery);
            // The new key is not returned by the insert; it is looked up again by id and version,
            // and every side table written below is keyed by it.
            stQuery = string.Format("SELECT key FROM PACKAGE_INSTALLATIONS WHERE cached_id='{0}' AND cached_version='{1}';", stId, stVersion);
            string stKey = ExecuteSingleKeyQuery(stQuery);
            Debug.Assert(stKey != null);
            string stUrl = string.Empty;
            if (((IPackage3)context.Package).OriginURL != null)
            {
                stUrl = ((IPackage3)context.Package).OriginURL;
            }
            // Origin URL and SKU default to empty strings, so PACKAGE_ORIGIN always gets a row
            // even for packages without store data.
            string stSku = string.Empty;
            if (((IPackage3)context.Package).StoreInfo != null)
            {
                stSku = ((IPackage3)context.Package).StoreInfo.SKUNumber;

                // The reminder is set only when store data exists and its year still equals
                // DateTime.MaxValue's year. For example, a first store install on day D sets it to
                // D plus 14 days, and later store installs leave it alone.
                if (OptionHelper.ReminderDate.Year == DateTime.MaxValue.Year) // only install via Store is allowed to set the mail remainder
                {
                    OptionHelper.ReminderDate = DateTime.Now.AddDays(14); // 14 days
                }
            }

            // SKUNumber itself may be null, so it is replaced by an empty string here.
            stQuery = string.Format("INSERT INTO PACKAGE_ORIGIN (key, url, sku_number) VALUES ('{0}', '{1}', '{2}');", stKey, ToSql(stUrl), ToSql(stSku ?? string.Empty));

            Connection.ExecuteNonQuery(stQuery);
            // One SELECTED_COMPONENTS row is written per selected component id.
            foreach (int id in context.GetSelectedComponents())
            {
                string stSqlId = ToSql(id);
                stQuery = string.Format("INSERT INTO SELECTED_COMPONENTS (selected_component_id, package_installation_key) VALUES ('{0}', '{1}');", stSqlId, stKey);
                Connection.ExecuteNonQuery(stQuery);
            }
            foreach (string sttarget in context.GetSelectedTargetProfiles())
            {
                AddTargetProfile(stKey, sttarget);
            }
            // A definition is stored only when the context resolves a directory for its id; a null
            // array or a null resolved path writes nothing.
            ITargetDirectoryDefinition[] tdd = context.Package.GetTargetDirectoryDefinitions();
            if (tdd != null)
            {
                foreach (ITargetDirectoryDefinition obj in tdd)
                {
                    string stTargetDirectory = context.GetTargetDirectory(obj.Id);
                    if (stTargetDirectory != null)
                    {
                        stTargetDirectory = ToSql(stTargetDirectory);
                        string stTargetDirectoryId = ToSql(obj.Id);
                        stQuery = string.Format("INSERT INTO TARGET_DIRECTORIES (target_directory_id, target_directory, package_installation_key) VALUES ('{0}', '{1}', '{2}');", stTargetDirectoryId, stTargetDirectory, stKey);
                        Connection.ExecuteNonQuery(stQuery);
                    }
                }
            }
            bool hide = ((IPackageInstallationContext4)context).HideInUI;
            // The bool is formatted by string.Format, so the column receives the text 'True' or
            // 'False'.
            stQuery = string.Format("INSERT INTO PACKAGE_HIDE (package_installation_key, hide_in_ui) VALUES ('{0}', '{1}');", stKey, hide);
            Connection.ExecuteNonQuery(stQuery);
            // Packages that are not IPackage5, or that report a null or empty build, store an
            // empty build string.
            string stBuild = context.Package is IPackage5 ? ((IPackage5)context.Package).Build : string.Empty;
            if (string.IsNullOrEmpty(stBuild))
                stBuild = string.Empty;
            stQuery = string.Format("INSERT INTO PACKAGE_BUILD (package_installation_key, build) VALUES ('{0}', '{1}');", stKey, ToSql(stBuild));
            Connection.ExecuteNonQuery(stQuery);

            // A null or empty hash is stored as an empty string, so PACKAGE_HASH gets one row per
            // installation.
            string stHash = context != null ? ((IPackageInstallationContext6)context).PackageHash : string.Empty;
            if (string.IsNullOrEmpty(stHash))
                stHash = string.Empty;
            stQuery = string.Format("INSERT INTO PACKAGE_HASH (package_installation_key, hash) VALUES ('{0}', '{1}');", stKey, ToSql(stHash));
            Connection.ExecuteNonQuery(stQuery);

            var pkg8 = context.Package as IPackage8;
            if (pkg8 != null)
            {
                // For each reference the row is inserted first, then its key is read back by
                // installation key and referenced id, and that key links the single constraint
                // row.
                foreach (var reference in pkg8.ReferencedPackages)
                {
                    stQuery = string.Format("INSERT INTO PACKAGE_REFERENCES (referencing_package_key, referenced_package_string_id, reference_optional) VALUES ('{0}', '{1}', '{2}');", stKey, ToSql(reference.Id), ToSql(reference.Optional ? 1 : 0));
                    Connection.ExecuteNonQuery(stQuery);
                    string referenceKey = GetReferenceKey(stKey, reference);
                    InsertReferenceConstraint(reference, referenceKey);
                }
            }

            // Compatibility data is written only for IPackage10 packages; AddCompatibilityInfo
            // also skips packages with neither tags nor a language model version.
            IPackage10 pkg10 = context.Package as IPackage10;
            if (pkg10 != null)
                AddCompatibilityInfo(pkg10, stKey);
            
            return stKey;
        }

        /// <summary>
        /// Finds the PACKAGE_REFERENCES row by installation key and referenced id; a null
        /// installation key is matched as an empty string.
        /// </summary>
        internal string GetReferenceKey(string stInstallationKey, IReferenceInformation referenceInformation)
        {
            string stQuery = string.Format("SELECT key FROM PACKAGE_REFERENCES WHERE referencing_package_key='{0}' AND referenced_package_string_id='{1}';", ToSql(stInstallationKey ?? string.Empty), ToSql(referenceInformation.Id));
            return ExecuteSingleOrNoneKeyQuery(stQuery);
        }

        /// <summary>
        /// The INSERT ... SELECT ... WHERE NOT EXISTS form keeps at most one constraint row per
        /// reference key, so a repeated call with the same key writes nothing. A null version is
        /// rendered by string.Format as an empty string.
        /// </summary>
        internal void InsertReferenceConstraint(IReferenceInformation referenceInformation, string referenceKey)
        {
            string stQuery;
            GetVersionsFromConstraint(referenceInformation.VersionConstraint, out Version minVersion, out Version maxVersion);
            stQuery = string.Format("INSERT INTO PACKAGE_REFERENCES_CONSTRAINTS (referencing_package_reference_key, reference_minimum_version, reference_maximum_version) SELECT '{0}', '{1}', '{2}' WHERE NOT EXISTS (SELECT 1 FROM PACKAGE_REFERENCES_CONSTRAINTS WHERE referencing_package_reference_key = '{0}');", ToSql(referenceKey ?? string.Empty), minVersion, maxVersion);
            Connection.ExecuteNonQuery(stQuery);
        }

        private void GetVersionsFromConstraint(PELTELOR.ElreVia.Core.Components.VersionConstraint versionConstraint, out Version minVersion, out Version maxVersion)
        {
            Version minVersionTmp = null;
            maxVersion = null;
            minVersion = minVersionTmp;  // minVersionTmp needed for this undefined value

            if (versionConstraint is NewestVersionConstraint)
            {
                return;
            }

            NewestBetweenVersionConstraint between = versionConstraint as NewestBetweenVersionConstraint;
            if (between != null)
            {
                minVersion = between.FromVersion;
                maxVersion = between.ToVersion;
                return;
            }

            NewestBeforeVersionConstraint before = versionConstraint as NewestBeforeVersionConstraint;
            if (before != null)
            {
                maxVersion = before.Version;
                return;
            }

            ExactVersionConstraint exact = versionConstraint as ExactVersionConstraint;
            if (exact != null)
            {
                minVersion = maxVersion = exact.Version;
                return;
            }

            if (versionConstraint is OldestVersionConstraint)
            {
                minVersion = new Version(0, 0, 0, 0);
                maxVersion = new Version(0, 0, 0, 0);
                return;
            }

            minVersion = new Version(999, 999, 999, 999);
            maxVersion = new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Adds a library name to an installation at most once: it counts matching rows and inserts
        /// only when the count is zero. Null arguments are treated as empty strings in both
        /// queries.
        /// </summary>
        internal override void AddLibraryInfo(string stKey, string displayName)
        {
            string checkQuery = "SELECT count(*) FROM PACKAGE_LIBRARY WHERE package_key='" + ToSql(stKey ?? string.Empty) + "' and display_name='" + ToSql(displayName ?? string.Empty) + "';";
            bool entryFound = false;
            Connection.ExecuteQueryAllRows(checkQuery, reader => 
            { 
                // The count is parsed from its text form, so this works whatever boxed integer
                // type the reader returns.
                int n = int.Parse(reader.GetValue(0).ToString()); 
                entryFound = n > 0;
            });

            if (!entryFound)
            {
                string stQuery = "INSERT INTO PACKAGE_LIBRARY (package_key, display_name) VALUES ('" + ToSql(stKey ?? string.Empty) + "', '" + ToSql(displayName ?? string.Empty) + "');";
                Connection.ExecuteNonQuery(stQuery);
            }
        }

        /// <summary>
        /// Same check-then-insert as AddLibraryInfo, but keyed on installation, GUID and version
        /// together, so another version of the same plugin GUID gets its own row.
        /// </summary>
        internal override void AddPluginInfo(string stKey, string guid, string version)
        {
            string checkQuery = "SELECT count(*) FROM PACKAGE_PLUGIN WHERE package_key='" + ToSql(stKey ?? string.Empty) + "' and plugin_guid='" + ToSql(guid ?? string.Empty) + "' and plugin_version='" + ToSql(version ?? string.Empty) + "';";
            bool entryFound = false;
            Connection.ExecuteQueryAllRows(checkQuery, reader =>
            {
                int n = int.Parse(reader.GetValue(0).ToString());
                entryFound = n > 0;
            });

            if (!entryFound)
            {
                string stQuery = "INSERT INTO PACKAGE_PLUGIN (package_key, plugin_guid, plugin_version) VALUES ('" + ToSql(stKey ?? string.Empty) + "', '" + ToSql(guid ?? string.Empty) + "', '" + ToSql(version ?? string.Empty) + "');";
                Connection.ExecuteNonQuery(stQuery);
            }
        }

        /// <summary>
        /// Writes at most one compatibility row; when only one of tags and language model version
        /// exists, the other is stored as an empty string.
        /// </summary>
        private void AddCompatibilityInfo(IPackage10 package, string stKey)
        {
            if (package.Tags == null && package.LanguageModelVersion == null)
                return;

            string tags = "";
            string languageModelVersion = "";

            if (package.Tags != null)
            {
                // All tags share one column, joined by Environment.NewLine, so tags "a" and "b"
                // become "a", a line break, then "b".
                tags = string.Join(Environment.NewLine, package.Tags);
            }

            if (package.LanguageModelVersion != null)
                languageModelVersion = package.LanguageModelVersion;

            string stQuery = string.Format("INSERT INTO PACKAGE_COMPATIBILITY_INFO (packageKey, tags, languagemodelversion) VALUES ('{0}', '{1}', '{2}');", stKey, ToSql(tags), ToSql(languageModelVersion));
            Connection.ExecuteNonQuery(stQuery);
        }

        /// <summary>
        /// Adds a row on every call with no duplicate check; a null key is stored as an empty
        /// string.
        /// </summary>
        internal override void AddTargetProfile(string stKey, string stProfile)
        {
            string stQuery = string.Format("INSERT INTO SELECTED_TARGET_PROFILES (selected_target_profile, package_installation_key) VALUES ('{0}', '{1}');", ToSql(stProfile), ToSql(stKey ?? string.Empty));
            Connection.ExecuteNonQuery(stQuery);
        }

        /// <summary>
        /// Removes every row tied to one installation key, plus its stored package file, icon file
        /// and strings.
        /// </summary>
        internal override void DeleteInstallation(string stKey)
        {
            if (stKey == null)
            {
                throw new ArgumentNullException("stKey");
            }
            if (Connection == null)
            {
                throw new ObjectDisposedException("PackageDatabase");
            }
            // The key is passed through ToSql once and then reused by every statement below.
            stKey = ToSql(stKey);
            string stQuery;
            stQuery = string.Format("DELETE FROM TARGET_DIRECTORIES WHERE package_installation_key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);
            stQuery = string.Format("DELETE FROM SELECTED_TARGET_PROFILES WHERE package_installation_key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);
            stQuery = string.Format("DELETE FROM SELECTED_COMPONENTS WHERE package_installation_key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);
            stQuery = string.Format("DELETE FROM PACKAGE_COMPATIBILITY_INFO WHERE packageKey='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);

            // This read must come before PACKAGE_INSTALLATIONS is deleted further down, because
            // that row is the only place the file names and string keys are kept.
            stQuery = string.Format("SELECT package_file, cached_name, cached_vendor, cached_copyright, cached_description, cached_icon FROM PACKAGE_INSTALLATIONS WHERE key='{0}';", stKey);
            Connection.ExecuteQueryFirstRow(stQuery, reader =>
            {
                string stFileName = reader.GetString(0);
                // A package without a given string stored "0" for it, so DeleteString then runs
                // its deletes against key 0.
                string stName = reader.GetValue(1).ToString();
                string stVendor = reader.GetValue(2).ToString();
                string stCopyright = reader.GetValue(3).ToString();
                string stDescription = reader.GetValue(4).ToString();
                string stIcon = reader.GetString(5);

                DeleteFileStorageData(stFileName);
                DeleteString(stName);
                DeleteString(stVendor);
                DeleteString(stCopyright);
                DeleteString(stDescription);
                // A package without an icon stored an empty name here.
                DeleteFileStorageData(stIcon);
            });
            stQuery = string.Format("DELETE FROM PACKAGE_ORIGIN WHERE key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);
            stQuery = string.Format("DELETE FROM PACKAGE_PLUGIN WHERE package_key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);
            stQuery = string.Format("DELETE FROM PACKAGE_LIBRARY WHERE package_key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);
            stQuery = string.Format("DELETE FROM PACKAGE_INSTALLATIONS WHERE key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);
            stQuery = string.Format("DELETE FROM PACKAGE_HIDE WHERE package_installation_key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);
            stQuery = string.Format("DELETE FROM PACKAGE_BUILD WHERE package_installation_key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);
            stQuery = string.Format("DELETE FROM PACKAGE_HASH WHERE package_installation_key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);

            // Reference keys are collected before PACKAGE_REFERENCES is cleared, because the
            // constraint rows can only be found through those keys.
            stQuery = string.Format("SELECT key FROM PACKAGE_REFERENCES WHERE referencing_package_key='{0}'", stKey);
            IEnumerable<string> referenceKeys = ExecuteMultipleKeysQuery(stQuery);
            foreach (var key in referenceKeys)
            {
                stQuery = string.Format("DELETE FROM PACKAGE_REFERENCES_CONSTRAINTS WHERE referencing_package_reference_key='{0}';", key);
                Connection.ExecuteNonQuery(stQuery);
            }

            stQuery = string.Format("DELETE FROM PACKAGE_REFERENCES WHERE referencing_package_key='{0}';", stKey);
            Connection.ExecuteNonQuery(stQuery);
        }

        /// <summary>
        /// Inserts a new counter row with the given starting count; it does not check whether a row
        /// for this kind and data id already exists.
        /// </summary>
        internal override void InitializeReferenceCounter(string stItemKind, string stItemDataId, int nRefCount)
        {
            if (Connection == null)
            {
                throw new ObjectDisposedException("PackageDatabase");
            }
            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);
            string stRefCount = ToSql(nRefCount);

            string stQuery = string.Format("INSERT INTO REFERENCE_COUNTERS (item_kind, item_data_id, ref_count) VALUES ('{0}', '{1}', '{2}');", stItemKind, stItemDataId, stRefCount);
            Connection.ExecuteNonQuery(stQuery);
        }

        /// <summary>
        /// Deletes the counter under the given kind and then under each alternate kind for the same
        /// data id. With no alternates the params array is empty and only the first delete runs.
        /// </summary>
        internal override void DeleteReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
        {
            if (Connection == null)
            {
                throw new ObjectDisposedException("PackageDatabase");
            }
            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);

            string stCommandFormat = "DELETE FROM REFERENCE_COUNTERS WHERE item_kind='{0}' AND item_data_id='{1}';";
            string stQuery = string.Format(stCommandFormat, stItemKind, stItemDataId);
            Connection.ExecuteNonQuery(stQuery);
            foreach(var otherItemKind in possibleItemKinds)
            {
                stQuery = string.Format(stCommandFormat, ToSql(otherItemKind), stItemDataId);
                Connection.ExecuteNonQuery(stQuery);
            }
        }

        /// <summary>
        /// Adds one to the stored count. When no row exists under the given kind, the alternates
        /// are tried in order and the first kind that has a row is used for the update. For
        /// example, with a count of 3 stored under kind B, a call with kind A and alternates B
        /// writes 4 to the B row.
        /// </summary>
        internal override void IncrementReferenceCounter(string stItemKind, string stItemDataId,
            params string[] possibleItemKinds)
        {
            if (Connection == null)
            {
                throw new ObjectDisposedException("PackageDatabase");
            }
            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);

            string stCommandFormat = "SELECT ref_count FROM REFERENCE_COUNTERS WHERE item_kind='{0}' AND item_data_id='{1}';";
            string stQuery = string.Format(stCommandFormat, stItemKind, stItemDataId);
            string stRefCount = ExecuteSingleKeyQuery(stQuery);
            if (string.IsNullOrEmpty(stRefCount))
            {
                foreach (var otherItemKind in possibleItemKinds)
                {
                    string stOtherItemKind = ToSql(otherItemKind);
                    stQuery = string.Format(stCommandFormat, stOtherItemKind, stItemDataId);
                    stRefCount = ExecuteSingleKeyQuery(stQuery);
                    if (!string.IsNullOrEmpty(stRefCount))
                    {
                        //ref count belongs to a different item kind -> replace given with actual item kind
                        stItemKind = stOtherItemKind;
                        break;
                    }
                }
            }
            // This assertion only runs in debug builds; if no kind has a row, int.Parse throws on
            // the null or empty text in any build.
            Debug.Assert(stRefCount != null);
            int nRefCount = int.Parse(stRefCount);
            nRefCount++;
            stRefCount = ToSql(nRefCount);
            
            // stItemKind may have been replaced above, so the update reaches the row that was
            // actually read.
            stQuery = string.Format("UPDATE REFERENCE_COUNTERS SET ref_count='{0}' WHERE item_kind='{1}' AND item_data_id='{2}';", stRefCount, stItemKind, stItemDataId);
            Connection.ExecuteNonQuery(stQuery);
        }

        /// <summary>
        /// Mirror of IncrementReferenceCounter that subtracts one, with the same lookup through
        /// alternate kinds. The row is only updated here; removing it is left to
        /// DeleteReferenceCounter.
        /// </summary>
        internal override void DecrementReferenceCounter(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
        {
            if (Connection == null)
            {
                throw new ObjectDisposedException("PackageDatabase");
            }
            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);

            string stCommandFormat = "SELECT ref_count FROM REFERENCE_COUNTERS WHERE item_kind='{0}' AND item_data_id='{1}';";
            string stQuery = string.Format(stCommandFormat, stItemKind, stItemDataId);
            string stRefCount = ExecuteSingleKeyQuery(stQuery);
            if (string.IsNullOrEmpty(stRefCount))
            {
                foreach (var otherItemKind in possibleItemKinds)
                {
                    string stOtherItemKind = ToSql(otherItemKind);
                    stQuery = string.Format(stCommandFormat, stOtherItemKind, stItemDataId);
                    stRefCount = ExecuteSingleKeyQuery(stQuery);
                    if (!string.IsNullOrEmpty(stRefCount))
                    {
                        //ref count belongs to a different item kind -> replace given with actual item kind
                        stItemKind = stOtherItemKind;
                        break;
                    }
                }
            }
            Debug.Assert(stRefCount != null);
            int nRefCount = int.Parse(stRefCount);
            nRefCount--;
            stRefCount = ToSql(nRefCount);
            
            stQuery = string.Format("UPDATE REFERENCE_COUNTERS SET ref_count='{0}' WHERE item_kind='{1}' AND item_data_id='{2}';", stRefCount, stItemKind, stItemDataId);
            Connection.ExecuteNonQuery(stQuery);
        }

        /// <summary>
        /// Keeps one checksum per kind and data id: an existing row is updated, otherwise a new row
        /// is inserted. Unlike the counter methods, no alternate kinds are consulted.
        /// </summary>
        internal override void RememberItemChecksum(string stItemKind, string stItemDataId, string stChecksum)
        {
            if (Connection == null)
            {
                throw new ObjectDisposedException("PackageDatabase");
            }
            Debug.Assert(stItemKind != null);
            Debug.Assert(stItemDataId != null);
            Debug.Assert(stChecksum != null);

            stItemKind = ToSql(stItemKind);
            stItemDataId = ToSql(stItemDataId);
            stChecksum = ToSql(stChecksum);

            string stQuery = string.Format("SELECT key FROM ITEM_CHECKSUMS WHERE item_kind='{0}' AND item_data_id='{1}';", stItemKind, stItemDataId);
            if (ExecuteSingleKeyQuery(stQuery) != null)
            {
                stQuery = string.Format("UPDATE ITEM_CHECKSUMS SET checksum='{0}' WHERE item_kind='{1}' AND item_data_id='{2}';", stChecksum, stItemKind, stItemDataId);
                Connection.ExecuteNonQuery(stQuery);
            }
            else
            {
                stQuery = string.Format("INSERT INTO ITEM_CHECKSUMS (item_kind, item_data_id, checksum) VALUES ('{0}', '{1}', '{2}');", stItemKind, stItemDataId, stChecksum);
                Connection.ExecuteNonQuery(stQuery);
            }
		}

		/// <summary>
		/// Deletes the checksum under the given kind and under each alternate kind, so a checksum
		/// stored under any listed kind is removed.
		/// </summary>
		internal override void ForgetRememberedChecksum(string stItemKind, string stItemDataId, params string[] possibleItemKinds)
		{
			if (Connection == null)
			{
				throw new ObjectDisposedException("PackageDatabase");
			}
			Debug.Assert(stItemKind != null);
			Debug.Assert(stItemDataId != null);

			stItemKind = ToSql(stItemKind);
			stItemDataId = ToSql(stItemDataId);

			string stQuery = string.Format("DELETE FROM ITEM_CHECKSUMS WHERE item_kind='{0}' AND item_data_id='{1}';", stItemKind, stItemDataId);
			Connection.ExecuteNonQuery(stQuery);
			foreach (var otherItemKind in possibleItemKinds)
			{
				stQuery = string.Format("DELETE FROM ITEM_CHECKSUMS WHERE item_kind='{0}' AND item_data_id='{1}';", ToSql(otherItemKind), stItemDataId);
				Connection.ExecuteNonQuery(stQuery);
			}
		}

        /// <summary>
        /// Stores the log text as a file in file storage and writes a LOGS row that points to that
        /// file's name.
        /// </summary>
        internal override void AddLog(string stKey, string stAction, DateTime dtTimestamp, string stLogInformation)
        {
            if (stKey == null)
            {
                throw new ArgumentNullException("stKey");
            }
            if (stAction == null)
            {
                throw new ArgumentNullException("stAction");
            }
            if (stLogInformation == null)
            {
                throw new ArgumentNullException("stLogInformation");
            }
            if (Connection == null)
            {
                throw new ObjectDisposedException("PackageDatabase");
            }
            stKey = ToSql(stKey);
            stAction = ToSql(stAction);
            string stTimestamp = ToSql(dtTimestamp);
            string stLogFile;
            using (MemoryStream stream = new MemoryStream())
            {
                // StreamWriter over a stream writes UTF-8 by default, so the stored file holds the
                // log text in that encoding.
                using (StreamWriter sw = new StreamWriter(stream))
                {
                    sw.Write(stLogInformation);
                    sw.Flush();
                    // Rewinding is required; without it AddFileStorageData would read from the end
                    // of the stream and store an empty file.
                    stream.Position = 0;
                    stLogFile = AddFileStorageData(stream);
                }
            }
            string stQuery = string.Format("INSERT INTO LOGS (package_installation_key, action, timestamp, log_file) " +
                "VALUES ('{0}', '{1}', '{2}', '{3}');", stKey, stAction, stTimestamp, stLogFile);
            Connection.ExecuteNonQuery(stQuery);
        }

        /// <summary>
        /// Returns the storage file name of the saved icon, or an empty name when the package has
        /// no icon.
        /// </summary>
        private string AddIcon(System.Drawing.Icon icon)
        {
            if (icon == null)
            {
                return ToSql(string.Empty);
            }

            using (MemoryStream stream = new MemoryStream())
            {
                icon.Save(stream);
                // The stream is rewound after Save so the copy starts at its first byte.
                stream.Position = 0;
                return AddFileStorageData(stream);
            }
        }
        
        /// <summary>
        /// Copies the stream into a new file named by a fresh GUID in its default hyphenated form
        /// and returns that name. The loop copies chunk by chunk through BUFFER until Read returns
        /// 0.
        /// </summary>
        private string AddFileStorageData(Stream stream)
        {
            Debug.Assert(stream != null);

            string stData = Guid.NewGuid().ToString();
            using (Stream target = 
                LongPathFile.Open(LongPath.Combine(FileStorageFolder, stData),  FileMode.Create, 
                FileAccess.Write, FileShare.None, 1024))
            {
                int n;
                while ((n = stream.Read(BUFFER, 0, BUFFER.Length)) > 0)
                {
                    target.Write(BUFFER, 0, n);
                }
            }
            return ToSql(stData);
        }

        /// <summary>
        /// Does nothing for a null name or a missing file, so removing the same stored file twice
        /// is harmless.
        /// </summary>
        private void DeleteFileStorageData(string st)
        {
            if (st == null)
            {
                return;
            }
            string stFile = LongPath.Combine(FileStorageFolder, st);
            if (!LongPathFile.Exists(stFile))
            {
                return;
            }

            DirectoryOperation.DeleteFileSync(stFile);
        }

        /// <summary>
        /// Returns the STRINGS key of a newly stored string, or "0" for an undefined string.
        /// </summary>
        private string AddString(ILocalizedString lst)
        {
            if (lst == null)
            {
                // It is valid that a package does not define these strings
                return ToSql("0");
            }
            Debug.Assert(Connection != null);

            // The fresh GUID in the dummy column makes the new row findable by the query below,
            // since the neutral text alone might match other rows.
            string stDummy = ToSql(Guid.NewGuid());
            string stNeutral = ToSql(lst.NeutralString);
            string stQuery = string.Format("INSERT INTO STRINGS (dummy, text) VALUES ('{0}', '{1}');", stDummy, stNeutral);
            Connection.ExecuteNonQuery(stQuery);

            stQuery = string.Format("SELECT key FROM STRINGS WHERE dummy='{0}';", stDummy);
            string stKey = ExecuteSingleKeyQuery(stQuery);
            Debug.Assert(stKey != null);

            // One LOCALIZED_STRINGS row is added per defined culture, all linked to the key just
            // read.
            if (lst.DefinedCultures != null)
            {
                foreach (CultureInfo culture in lst.DefinedCultures)
                {
                    string stCulture = ToSql(culture);
                    string stText = ToSql(lst.GetLocalizedString(culture));
                    stQuery = string.Format("INSERT INTO LOCALIZED_STRINGS (string_key, culture, text) VALUES ('{0}', '{1}', '{2}');", stKey, stCulture, stText);
                    Connection.ExecuteNonQuery(stQuery);
                }
            }

            return stKey;
        }

        /// <summary>
        /// Removes the string row and every localized text stored under the same key.
        /// </summary>
        private void DeleteString(string st)
        {
            if (st == null)
            {
                return;
            }
            Debug.Assert(Connection != null);

            string stQuery = string.Format("DELETE FROM STRINGS WHERE key='{0}';", st);
            Connection.ExecuteNonQuery(stQuery);
            stQuery = string.Format("DELETE FROM LOCALIZED_STRINGS WHERE string_key='{0}';", st);
            Connection.ExecuteNonQuery(stQuery);
        }

        /// <summary>
        /// Returns the storage name, a GUID in braced form, of the stored archive. Sources are
        /// tried in order: AbsolutPackagePath if it exists and opens as an archive, then
        /// PackagePath combined with FileName under the same checks, and only then a new archive
        /// packed from stBaseDir.
        /// </summary>
        private string AddPackageFile(string stBaseDir, PackageInstallationContext context)
        {
            string stData = Guid.NewGuid().ToString("B");
            string stOriginal = LongPath.Combine(FileStorageFolder, stData);

            // Try to copy from original NAZ if it is available

            if (context.AbsolutPackagePath != null && LongPathFile.Exists(context.AbsolutPackagePath) && IsZipArchive(context.AbsolutPackagePath))
            {
                // The destination name is a fresh GUID, and overwrite is false.
                LongPathFile.Copy(context.AbsolutPackagePath, stOriginal, false);
                return ToSql(stData);
            }
            if (!string.IsNullOrEmpty(context.PackagePath) && !string.IsNullOrEmpty(context.FileName))
            {
                string checkFile = System.IO.Path.Combine(context.PackagePath, context.FileName);
                if (LongPathFile.Exists(checkFile) && IsZipArchive(checkFile))
                {
                    LongPathFile.Copy(checkFile, stOriginal, false);
                    return ToSql(stData);
                }
            }
            Debug.Assert(stBaseDir != null);

            // If it was not copied from a NAZ, then package or folder is going to be installed.
            // We expect, that the package or folder is valid here

            List<string> names = new List<string>();
            List<string> files = new List<string>();
            // names holds entry paths relative to stBaseDir and files the matching source paths at
            // the same index, for example "sub" joined with "b.txt" for the file b.txt in folder
            // sub of stBaseDir.
            CollectZipContents(string.Empty, stBaseDir, names, files);
            LongPathFile.PackIntoZip(stOriginal, files.ToArray(), names.ToArray(), 0);
            return ToSql(stData);
        }

        /// <summary>
        /// Treats a file as an archive exactly when AuthZipArchive can be built over it; any
        /// exception during construction yields false.
        /// </summary>
        private static bool IsZipArchive(string filePath)
        {
            AuthZipArchive archive = null;

            try
            {
                archive = new AuthZipArchive(new FileStream(filePath, FileMode.Open, FileAccess.Read));
                return true;
            }
            catch
            {
            }
            finally
            {
                // The archive is disposed whether the check succeeded or not, so it is never held
                // open after this call.
                if (archive != null)
                    archive.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Walks a folder depth first: the files of the current folder are added first, then each
        /// subfolder recursively with its name appended to the relative prefix. names and files
        /// stay parallel lists.
        /// </summary>
        private static void CollectZipContents(string stSrcBase, string stSrcCurrent, List<string> names, List<string> files)
        {
            Debug.Assert(stSrcBase != null);
            Debug.Assert(stSrcCurrent != null);
            Debug.Assert(names != null);
            Debug.Assert(files != null);

            foreach (string stFile in LongPathDirectory.GetFiles(stSrcCurrent, "*", SearchOption.TopDirectoryOnly))
            {
                // We do not need to check attributes here, since only known files are added
                names.Add(LongPath.Combine(stSrcBase, LongPath.GetFileName(stFile)));
                files.Add(stFile);
            }
            foreach (string stDir in LongPathDirectory.GetDirectories(stSrcCurrent, "*", SearchOption.TopDirectoryOnly))
            {
                // We do not need to check attributes here, since only known directories are added
                CollectZipContents(LongPath.Combine(stSrcBase, LongPath.GetFileName(stDir)), stDir, names, files);
            }
        }

        /// <summary>
        /// Elevation is needed exactly when the package database folder is not writable.
        /// </summary>
        internal override bool DoesRequireElevation()
        {
            return !Common.WriteAccess(PackageDBFolder);
        }

        /// <summary>
        /// Marks an installation key in RECORDED_SUCCESSFUL_INSTALLATION_STEPS; a null key throws
        /// before any SQL runs.
        /// </summary>
        internal override void SetRecordSuccessfulInstallationSteps(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            string stQuery = string.Format("INSERT INTO RECORDED_SUCCESSFUL_INSTALLATION_STEPS (package_installation_key) VALUES ('{0}');", ToSql(key));
            Connection.ExecuteNonQuery(stQuery);
        }

        /// <summary>
        /// Key, item kind and data id are required. A null target profile or call data value is
        /// stored as an empty string.
        /// </summary>
        internal override void AddSuccessfulInstallationStep(string key, string itemKind, string itemDataId, string targetProfile, string callDataValue)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (itemKind == null)
            {
                throw new ArgumentNullException("itemKind");
            }
            if (itemDataId == null)
            {
                throw new ArgumentNullException("itemDataId");
            }
            if (Connection == null)
            {
                throw new ObjectDisposedException("PackageDatabase");
            }
            key = ToSql(key);
            itemKind = ToSql(itemKind);
            itemDataId = ToSql(itemDataId);
            targetProfile = ToSql(targetProfile ?? string.Empty);
            callDataValue = ToSql(callDataValue ?? string.Empty);
            string stQuery = string.Format(
                "INSERT INTO SUCCESSFUL_INSTALLATION_STEPS (package_installation_key, item_kind, item_data_id, target_profile, call_data_value) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}');",
                key, itemKind, itemDataId, targetProfile, callDataValue);
            Connection.ExecuteNonQuery(stQuery);
        }

        #endregion Methods

    }
}
