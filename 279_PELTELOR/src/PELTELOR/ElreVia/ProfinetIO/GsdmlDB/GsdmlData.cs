/*
 * Maintains a SQLite database that indexes the device repository's type 81 descriptions against
 * imported GSDML files. CreateInstance lazily builds the one shared instance. Init resolves the
 * path and creates the file and schema if absent. UpdateGsdmlDB installs every repository
 * description and drops rows for descriptions no longer present, and DeleteUnused removes imports
 * no row references. Install finds or imports the description's GSDML file, keyed by vendor,
 * device, DAP id, file name and write time, and points a devdesc row at it. Connections are opened
 * per operation from the stored path.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtManagerInterface;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB {
  #region GsdmlData
  internal class GsdmlData {
    /// <summary>
    /// Orders descriptions by identification type, then Id, then Version.
    /// </summary>
    private class DevdescComp : IComparer<IDeviceDescription> {
      public int Compare(IDeviceDescription dx, IDeviceDescription dy) {
        IDeviceIdentification devIdDX = dx.DeviceIdentification;
        IDeviceIdentification devIdDY = dy.DeviceIdentification;
        int cp = devIdDX.Type.CompareTo(devIdDY.Type);
        if (cp != 0)
          return cp;
        cp = devIdDX.Id.CompareTo(devIdDY.Id);
        if (cp != 0)
          return cp;
        return devIdDX.Version.CompareTo(devIdDY.Version);
      }
    }
    /// <summary>
    /// Private, so instances come only from CreateInstance.
    /// </summary>
    private GsdmlData() {
    }
    /// <summary>
    /// The file has to exist before OpenConnection, because connections are built with
    /// FailIfMissing. The schema script then runs in one serializable transaction, and a failure
    /// rolls it back and rethrows.
    /// </summary>
    public void Init() {
      path = GetDatabaseFile();
      if(!AuthFile.Exists(path))
      {
        string databaseFolder = Path.GetDirectoryName(path);
        if (!AuthFile.Exists(databaseFolder)) {
          Directory.CreateDirectory(databaseFolder);
        }
        SQLiteConnection.CreateFile(path);
        using (SQLiteConnection con = OpenConnection()) {
          using (SQLiteTransaction transaction = con.BeginTransaction(IsolationLevel.Serializable)) {
            using (SQLiteCommand cmd = con.CreateCommand()) {
              try {
                string txt = DB.schema;
                cmd.CommandText = txt;
                int rc = cmd.ExecuteNonQuery();
                transaction.Commit();
              }
              catch(Exception ex) {
                transaction.Rollback();
                throw ex;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Shared instance set by CreateInstance; path is the database file resolved in Init.
    /// </summary>
    static GsdmlData instance;
    string path;

    /// <summary>
    /// Errors from the sync and cleanup are logged, and the instance is stored anyway, so later
    /// calls reuse it without syncing again. Errors from Init are not caught; they reach the caller
    /// with instance still null, so the next call starts over.
    /// </summary>
    internal static GsdmlData CreateInstance() {
      if (instance == null) {
        GsdmlData result = new GsdmlData();
        result.Init();
        try {
          result.UpdateGsdmlDB();
          int unused = result.DeleteUnused();
        }
        catch(Exception ex) {
          Log("Error updating Gsdml-DB: ", ex);
        }
        instance = result;
      }
      return instance;
    }

    /// <summary>
    /// Appends the exception message to the text and adds it as an error under the Profinet message
    /// category, with an empty Guid and position 0.
    /// </summary>
    private static void Log(string txt, Exception ex ) {
      CompileError msg = new CompileError(CompileErrorSource.GsdmlBD, txt + ex.Message, Severity.Error, Guid.Empty, 0);
      APEnvironment.MessageStorage.AddMessage(ProfinetMessageCategory.Instance, msg);
    }

    /// <summary>
    /// Collects the type 81 descriptions, installs each on one connection, then deletes devdesc
    /// rows whose Id and Version match none of them.
    /// </summary>
    private void UpdateGsdmlDB() {
      int descriptionCnt = 0;
      List<IDeviceDescription> ieddList = new List<IDeviceDescription>();

      IDeviceCollection deviceCollection = APEnvironment.DeviceRepository.GetAllDevices();
      foreach (IDeviceDescription devdesc in deviceCollection) {
        if (devdesc.DeviceIdentification.Type == 81) {
          descriptionCnt++;
          ieddList.Add(devdesc);
        }
      }
      using (SQLiteConnection con = OpenConnection()) {
        foreach (IDeviceDescription devdesc in ieddList) {
          // Each failure is logged with the description's Id and Version, so one bad file does not
          // stop the rest.
          try {
            var del = Install(con, devdesc);
          }
          catch (Exception ex) {
            string txt = string.Format("Error adding device {0} {1} to Gsdml-DB: ", devdesc.DeviceIdentification.Id, devdesc.DeviceIdentification.Version);
            Log(txt, ex);
          }
          if (devdesc is IDisposable) {
            (devdesc as IDisposable).Dispose();
          }
        }
        // Stale rows are deleted in a single transaction; any failure rolls back every deletion of
        // this pass without logging.
        using (DevdescDAO dao = new DevdescDAO(con)) {
          List<DevdescEntry> installedDevs = dao.FindAllDevdescs();
          using (SQLiteTransaction transaction = con.BeginTransaction(IsolationLevel.Serializable)) {
            try {
              foreach (var entry in installedDevs) {
                // Matches on exact Id and Version: a row for version 1.0 stays only if the
                // repository still lists that same version.
                var found = ieddList.Find(delegate(IDeviceDescription match) {
                  return match.DeviceIdentification != null
                  && match.DeviceIdentification.Id == entry.devdescID
                  && match.DeviceIdentification.Version == entry.deviceVersion;
                });
                if (found == null) {
                  dao.DeleteDevdesc(entry);
                }
              }
              transaction.Commit();
            }
            catch (Exception) {
              transaction.Rollback();
            }
          }
        }
      }
    }

    /// <summary>
    /// The extended ID format gives the DAP id directly. The plain format gives hex vendor and
    /// device strings, and its description part serves as the DAP id. Returns null for other types,
    /// missing DeviceInfo, or an ID neither parser accepts.
    /// </summary>
    internal DevdescEntry Install(SQLiteConnection con, IDeviceDescription devdesc) {
      IDeviceIdentification devID = devdesc.DeviceIdentification;
      if (81 == devID.Type && devdesc.DeviceInfo != null) {
        string stDevdescID = string.Empty;
        string stVendorID = string.Empty;
        string stDeviceID = string.Empty;

        ushort vendorId, deviceId;
        string dapId, stDAPversion;
        if (DevdescUtil.TrySplitExtDevdescID(devID.Id, out vendorId, out deviceId, out dapId, out stDAPversion)) {
          return Install(con, devdesc, vendorId, deviceId, dapId);
        }
        else if (DevdescUtil.SplitDevdescID(devID.Id, ref stVendorID, ref stDeviceID, ref stDevdescID)) {
          ushort vendorID = Primitives.ReadUInt16Hex(stVendorID);
          ushort deviceID = Primitives.ReadUInt16Hex(stDeviceID);
          return Install(con, devdesc, vendorID, deviceID, stDevdescID);
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the new devdesc row. Returns null when there is no native file reference, the file
    /// is missing, or the existing row already matches the file's write time.
    /// </summary>
    internal DevdescEntry Install(SQLiteConnection con, IDeviceDescription devdesc, ushort vendorID, ushort deviceID, string dapID) {
      IDeviceIdentification devID = devdesc.DeviceIdentification;
      // Only the native-description reference is used. Its file name and UTC write time identify
      // an import, so a rewritten file misses the DAP lookup and is imported again.
      IRepositoryFileReference2 repFile = devdesc.DeviceInfo.AdditionalFiles[GsdmlDeviceDescriptionConverter.NATIVE_DESCRIPTION] as IRepositoryFileReference2;
      if (repFile != null) {
        string filePath = repFile.GetFilePath;
        if (AuthFile.Exists(filePath)) {
          string sGsdmlFilename = Path.GetFileName(filePath);
          DateTime dtLastWriteTime = AuthFile.GetLastWriteTimeUtc(filePath);
          using (DevdescDAO daoDevdesc = new DevdescDAO(con)) {
            using (ImportDAO importDAO = new ImportDAO(con)) {
              DevdescEntry devdbEntry = daoDevdesc.FindDevdesc(devID.Id, devID.Version);

              // A DAP hit means this exact file version was already imported, possibly for another
              // description, so its gsdmlID is reused without parsing.
              DapEntry dapEntry = daoDevdesc.FindDAP(vendorID, deviceID, dapID, sGsdmlFilename, dtLastWriteTime);
              if (dapEntry == null) {
                // The file is parsed before the transaction begins, so a parse error leaves the
                // database untouched.
                ISO15745Profile profGSD = GsdmlBuffer.LoadGsdmlFile(repFile);
                using (SQLiteTransaction transaction = con.BeginTransaction(IsolationLevel.Serializable)) {
                  try {
                    int gsdmlID = importDAO.ImportGSDML(sGsdmlFilename, dtLastWriteTime, profGSD);
                    // The old row is replaced in the same transaction as the import, so a failure
                    // keeps the previous row.
                    if (devdbEntry != null) {
                      daoDevdesc.DeleteDevdesc(devdbEntry);
                    }
                    DevdescEntry devdscEntry = daoDevdesc.InsertDevdesc(devID.Id, devID.Version, gsdmlID, dapID);
                    transaction.Commit();
                    return devdscEntry;
                  }
                  catch (Exception e) {
                    transaction.Rollback();
                    throw e;
                  }
                }
              }
              else if (devdbEntry == null || devdbEntry.fileDate != dtLastWriteTime) {
                using (SQLiteTransaction transaction = con.BeginTransaction(IsolationLevel.Serializable)) {
                  try {
                    if (devdbEntry != null) {
                      daoDevdesc.DeleteDevdesc(devdbEntry);
                    }
                    DevdescEntry devdscEntry = daoDevdesc.InsertDevdesc(devID.Id, devID.Version, dapEntry.gsdmlID, dapEntry.dapID);
                    transaction.Commit();
                    return devdscEntry;
                  }
                  catch (Exception e) {
                    transaction.Rollback();
                    throw e;
                  }
                }
              }
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Deletes gsdml rows that no devdesc row references and returns how many were deleted.
    /// </summary>
    int DeleteUnused() {
      using (SQLiteConnection con = OpenConnection()) {
        SQLiteCommand cmd = new SQLiteCommand(con);
        cmd.CommandText = "delete from gsdml where not exists (select * from devdesc  where gsdml.gsdmlID = devdesc.gsdmlID)";
        cmd.Prepare();
        return cmd.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// The caller owns the returned open connection and must dispose it.
    /// </summary>
    public SQLiteConnection OpenConnection() {
      SQLiteConnection r = CreateConnection(path);
      r.Open();
      return r;
    }

    /// <summary>
    /// FailIfMissing makes Open fail on an absent file instead of creating one. ForeignKeys turns
    /// on SQLite foreign key enforcement, which is off by default and set per connection.
    /// </summary>
    private static SQLiteConnection CreateConnection(string sDatabasePath) {
      SQLiteConnection con = new SQLiteConnection();
      SQLiteConnectionStringBuilder conString = new SQLiteConnectionStringBuilder();
      conString.DataSource = sDatabasePath;
      conString.Pooling = true;
      conString.FailIfMissing = true;
      conString.ForeignKeys = true;
      con.ConnectionString = conString.ConnectionString;
      return con;
    }

    #region GetDatabaseFile
    /// <summary>
    /// Resolves the file in this order: a GSDML_DB entry in Settings\RepositoryLocations.ini under
    /// the current profile's section or else Default, then the OEM SystemRepositoryLocation, then
    /// the first internal repository source with a file URL, and finally the product folder under
    /// common application data. The second and third place gsdmlDB.sqlite in an 81 subfolder.
    /// </summary>
    public static string GetDatabaseFile() {
      string stRootPath = string.Empty;

      stRootPath = Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");

      string stLocationsIni = Path.Combine(stRootPath, "RepositoryLocations.ini");
      if (AuthFile.Exists(stLocationsIni)) {
        IniFiles.IniFile locationsIni = new IniFiles.IniFile();
        locationsIni.Load(stLocationsIni);

        string stProfileName = APEnvironment.ProfileName;
        IniFiles.IniSection profileSection = locationsIni.ReadSection(stProfileName);
        if (profileSection == null)
          profileSection = locationsIni.ReadSection("Default");

        if (profileSection != null) {
          IniFiles.IniSectionEntry entry = profileSection.GetSectionEntry("GSDML_DB");
          if (entry != null) {
            // The INI value names the database file itself and is resolved against the Settings
            // folder.
            return EnsureAbsolutePath(stRootPath, entry.GetValue());
          }
        }
      }
      if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceRepository", "SystemRepositoryLocation")) {
        stRootPath = Path.Combine(APEnvironment.Engine.OEMCustomization.GetStringValue("DeviceRepository", "SystemRepositoryLocation"), "81");
        return Path.Combine(stRootPath, "gsdmlDB.sqlite");
      }

      foreach (IRepositorySource rs in APEnvironment.DeviceRepository.Sources) {
        if (rs.Internal) {
          // Sources whose URL is not a file location are skipped, and the search moves on.
          Uri locationUri = new Uri(rs.LocationUrl);
          if (locationUri.IsFile) {
            stRootPath = Path.Combine(locationUri.LocalPath, "81");
            return Path.Combine(stRootPath, "gsdmlDB.sqlite");
          }
        }
      }
      stRootPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      stRootPath = Path.Combine(stRootPath, ElreVia);
      string r = Path.Combine(stRootPath, "gsdmlDB.sqlite");
      return r;
    }

    /// <summary>
    /// Relative paths, and paths rooted only at a backslash, lose their leading separators and are
    /// combined with stRootPath; drive or UNC paths are kept. GetFullPath then normalizes the
    /// result. With root C:\App\Settings, ..\Db\g.sqlite gives C:\App\Db\g.sqlite, and \Db\g.sqlite
    /// gives C:\App\Settings\Db\g.sqlite.
    /// </summary>
    static string EnsureAbsolutePath(string stRootPath, string stRepoPath) {
      //if not rooted absolute or only "\"
      string absolutePath = "";
      if (!LongPath.IsPathRooted(stRepoPath) || "\\".Equals(Path.GetPathRoot(stRepoPath))) {
        if (stRepoPath.StartsWith(Path.DirectorySeparatorChar.ToString()))
          stRepoPath = stRepoPath.TrimStart(new char[] { Path.DirectorySeparatorChar });
        absolutePath = LongPath.Combine(stRootPath, stRepoPath);
      }
      else
        absolutePath = stRepoPath;
      string r = Path.GetFullPath(absolutePath);
      return r;
    }
    #endregion

    /// <summary>
    /// Product folder name used for the fallback location under common application data.
    /// </summary>
    static string ElreVia {
      get {
        return APEnvironment.Engine.OEMCustomization.ProductPathComponent;
      }
    }
  }
  #endregion

  #region GsdmlEntry
  /// <summary>
  /// Holds a gsdml row's id, vendor and device ids, and file name.
  /// </summary>
  internal class GsdmlEntry {
    internal int gsdmlID;
    internal ushort vendorID, deviceID;
    internal string filename;
  }
  #endregion
}
