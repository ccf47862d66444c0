/*
 * Checks the GSDML database through its data access classes, against a real SQLite file built from
 * the schema. Each test gets its own temp file: the constructor creates it and loads the schema,
 * and Dispose deletes it, since xUnit makes a new instance for every test. ImportGsdml writes the
 * gsdml and dap rows an import would. DevdescDAO then adds device descriptions pointing to them,
 * and ScanDAO finds them again by vendor, device and access point ident.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.GsdmlDB;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>279: the GSDML database, made from its schema, gives the device descriptions a scanned device matches.</summary>
    public class GsdmlDatabaseTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each test's file apart.
        /// </summary>
        private readonly string _path = Path.Combine(Path.GetTempPath(), "gsdmlDB-" + Guid.NewGuid().ToString("N") + ".sqlite");
        private readonly SQLiteConnection _con;

        public GsdmlDatabaseTests()
        {
            SQLiteConnection.CreateFile(_path);
            // ForeignKeys turns on SQLite's foreign key checks, which the refused-insert test
            // depends on. FailIfMissing makes opening fail rather than create a new file.
            _con = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = _path, FailIfMissing = true, ForeignKeys = true }.ConnectionString);
            _con.Open();
            using (SQLiteCommand cmd = _con.CreateCommand())
            {
                // The whole schema text runs as one command.
                cmd.CommandText = DB.schema;
                cmd.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            _con.Dispose();
            // Pooled connections may keep the file open, so the pools are cleared before the file
            // is deleted.
            SQLiteConnection.ClearAllPools();
            File.Delete(_path);
        }

        /// <summary>An imported GSDML file with one access point, as the import writes them.</summary>
        private int ImportGsdml(string filename, DateTime fileDate, uint dapIdent, string physicalSubslots)
        {
            // Every imported file shares vendor 0x2A and device 0x0101; only the file name, date
            // and access point ident differ.
            using (SQLiteCommand cmd = _con.CreateCommand())
            {
                cmd.CommandText = "insert into gsdml (vendorID, deviceID, filename, fileDate) values (:vendorID, :deviceID, :filename, :fileDate)";
                cmd.Parameters.AddWithValue("vendorID", 0x2A);
                cmd.Parameters.AddWithValue("deviceID", 0x0101);
                cmd.Parameters.AddWithValue("filename", filename);
                cmd.Parameters.AddWithValue("fileDate", fileDate);
                cmd.ExecuteNonQuery();
                // The new gsdml row's ID links the dap row to it. LastInsertRowId is a long and is
                // cast to int here.
                int gsdmlID = (int)_con.LastInsertRowId;
                // The parameters are cleared because the next statement uses different names.
                cmd.Parameters.Clear();
                cmd.CommandText = "insert into dap (gsdmlID, dapID, moduleIdentNr, instanceNr, physicalSubslots) values (:gsdmlID, 'DAP 1', :ident, 1, :slots)";
                cmd.Parameters.AddWithValue("gsdmlID", gsdmlID);
                cmd.Parameters.AddWithValue("ident", dapIdent);
                cmd.Parameters.AddWithValue("slots", physicalSubslots);
                cmd.ExecuteNonQuery();
                return gsdmlID;
            }
        }

        [Fact]
        public void ScannedDeviceFindsItsDeviceDescriptionsNewestFileFirst()
        {
            // '1 32768..32770' lists subslot 1 and the range 32768 to 32770; null gives no list.
            int older = ImportGsdml("GSDML-V2.3-Small-20190101.xml", new DateTime(2019, 1, 1), 1, "1 32768..32770");
            int newer = ImportGsdml("GSDML-V2.4-Small-20230101.xml", new DateTime(2023, 1, 1), 1, null);
            int other = ImportGsdml("GSDML-V2.4-Other-20230101.xml", new DateTime(2023, 1, 1), 7, null);
            using (var devdescs = new DevdescDAO(_con))
            {
                devdescs.InsertDevdesc("0000 002A 0101 DAP 1", "2.3", older, "DAP 1");
                devdescs.InsertDevdesc("0000 002A 0101 DAP 1", "2.4", newer, "DAP 1");
                devdescs.InsertDevdesc("0000 002A 0101 DAP 7", "2.4", other, "DAP 1");

                // A lookup by description ID and version returns the older file's entry.
                DevdescEntry found = devdescs.FindDevdesc("0000 002A 0101 DAP 1", "2.3");
                Assert.Equal("GSDML-V2.3-Small-20190101.xml", found.filename);
                Assert.Equal(older, found.gsdmlID);
            }

            using (var scan = new ScanDAO(_con))
            {
                // Only the two files with access point ident 1 match, and the newest file date
                // comes first; ident 7 is left out.
                var matches = scan.FindDevdesc(0x2A, 0x0101, 1);

                Assert.Equal(new[] { "2.4", "2.3" }, matches.Select(m => m.deviceVersion));
                Assert.True(matches[0].physicalSubslots.Empty);
                // 32769 lies in 32768..32770, while 2 is neither 1 nor in the range.
                Assert.True(matches[1].physicalSubslots.Contains(32769));
                Assert.False(matches[1].physicalSubslots.Contains(2));
                Assert.Empty(scan.FindDevdesc(0x2A, 0x0102, 1));
            }
        }

        [Fact]
        public void DeviceDescriptionOfAGsdmlFileNotImportedIsRefused()
        {
            using (var devdescs = new DevdescDAO(_con))
            {
                // There is no gsdml row with ID 99, so with foreign keys on the insert fails.
                Assert.Throws<SQLiteException>(() => devdescs.InsertDevdesc("0000 002A 0101 DAP 1", "2.3", 99, "DAP 1"));
            }
        }
    }
}
