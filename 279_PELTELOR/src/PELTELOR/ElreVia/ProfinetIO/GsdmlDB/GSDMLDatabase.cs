using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SQLite;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;

namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB {
	#region DB

	/// <summary>
	/// DevdescEntry objects are used by the DevdescDAO class and represent records of the devdesc
	/// table with all values that are available for this device version
	/// </summary>
	internal class DevdescEntry {
		internal string devdescID;
		internal string deviceVersion;
		internal string filename;
		internal System.DateTime fileDate;
		internal int	gsdmlID;
		internal string dapID;
		internal UInt16 instanceNr = 0;
        internal ValueList<UInt16> physicalSubslots;
   }

	/// <summary>
	/// DapEntry objects are used by the DevdescDAO class and represent records of the DAP
	/// table with all values that are available for this DAP
	/// </summary>
	internal class DapEntry {
		internal int	gsdmlID;
		internal string dapID;
		internal UInt32	moduleIdentNr;
	}

	internal class DevdescDAO : IDisposable {
		internal SQLiteConnection con;
		private SQLiteCommand findDAP;
		private SQLiteCommand insertDevdesc;
		private SQLiteCommand findDevdesc;
		private SQLiteCommand findAllDevdesc;
		private SQLiteCommand deleteDevdesc;

		internal DevdescDAO(SQLiteConnection con) {
			this.con = con;
		}

		public void Dispose() {
			if (deleteDevdesc != null) {
				deleteDevdesc.Dispose();
				deleteDevdesc = null;
			}
			if (findDevdesc != null) {
				findDevdesc.Dispose();
				findDevdesc = null;
			}
			if (findAllDevdesc != null) {
				findAllDevdesc.Dispose();
				findAllDevdesc = null;
			}
			if (insertDevdesc != null) {
				insertDevdesc.Dispose();
				insertDevdesc = null;
			}
			if (findDAP != null) {
				findDAP.Dispose();
				findDAP = null;
			}
		}

		/// <summary>
		/// Retrieves a DAP from GSDML according to given parameters.
		/// Uses table DAP and GSDML since primary key for both tables is GSDML because on GSDML ID
		/// occurs foreign key of DAP
		/// </summary>
		/// <param name="vendorID">vendor ID</param>
		/// <param name="deviceID">device ID</param>
		/// <param name="dapID">ID of DAP to find</param>
		/// <param name="filename">filename of GSDML file so that the corresponding DAP can be retrieved</param>
		/// <param name="filedate">file date of GSDML file</param>
		/// <returns>corresponding DAP if available, else null</returns>
		internal DapEntry FindDAP(UInt16 vendorID, UInt16 deviceID, string dapID, string filename, DateTime filedate) {
			const string nameStr = "SELECT dap.gsdmlID, dap.dapID, dap.moduleIdentNr, gsdml.filename, gsdml.filedate " +
								   "   from gsdml, dap    " +
								   "where gsdml.vendorID = :vendorID and gsdml.deviceID = :deviceID and gsdml.filename = :filename and gsdml.filedate = :filedate " +
								   "        and gsdml.gsdmlID = dap.gsdmlID and dap.dapID = :dapID";
			// Each command is built and prepared once per DAO and then reused; only the parameter
			// values change on each call.
			if (findDAP == null) {
				findDAP = new SQLiteCommand(con);
				findDAP.CommandText = nameStr;
				findDAP.Prepare();
				// Parameters are added by name to match the :name placeholders in the SQL text.
				findDAP.Parameters.Add("vendorID", DbType.UInt16);
				findDAP.Parameters.Add("deviceID", DbType.UInt16);
				findDAP.Parameters.Add("dapID", DbType.String);
				findDAP.Parameters.Add("filename", DbType.String);
				findDAP.Parameters.Add("filedate", DbType.DateTime);
			}
			findDAP.Parameters["vendorID"].Value = vendorID;
			findDAP.Parameters["deviceID"].Value = deviceID;
			findDAP.Parameters["dapID"].Value = dapID;
			findDAP.Parameters["filename"].Value = filename;
			findDAP.Parameters["filedate"].Value = filedate;
			DapEntry result = null;
			// The row must match vendor, device, file name, file date and DAP together, and only
			// the first matching row is read.
			SQLiteDataReader reader = findDAP.ExecuteReader();
			if (reader.Read()) {
				result = new DapEntry();
				result.gsdmlID = reader.GetInt32(0);
				result.dapID = reader.GetString(1);
				// The identity number is read as Int64 and then cast to uint so it keeps the full
				// unsigned 32-bit range.
				result.moduleIdentNr = (uint)reader.GetInt64(2);
				// The file name and date are read from the row but are not stored in the result.
				string dbFilename = reader.GetString(3);
				DateTime dbFiledate = reader.GetDateTime(4).ToUniversalTime();
			}
			reader.Close();
			return result;
		}
		
		/// <summary>
		/// Inserts a record to table devdesc using clause insert with given parameters.
		/// </summary>
		/// <param name="deviceID">ID of device represented by inserted devdesc</param>
		/// <param name="deviceVersion">version of device represented by inserted devdesc</param>
		/// <param name="gsdmlID">ID of GSDML file table</param>
		/// <param name="dapID">ID of DAP</param>
		/// <returns>devdesc which has been inserted</returns>
		internal DevdescEntry InsertDevdesc(string deviceID, string deviceVersion, int gsdmlID, string dapID) {
			if (insertDevdesc == null) {
				insertDevdesc = new SQLiteCommand(con);
				insertDevdesc.CommandText = "insert into devdesc (devdescID, deviceVersion, gsdmlID, dapID) values (:devdescID, :deviceVersion, :gsdmlID, :dapID)";
				insertDevdesc.Prepare();
				insertDevdesc.Parameters.Add("devdescID", DbType.String);
				insertDevdesc.Parameters.Add("deviceVersion", DbType.String);
				insertDevdesc.Parameters.Add("gsdmlID", DbType.Int32);
				insertDevdesc.Parameters.Add("dapID", DbType.String);
			}
			// devdescID is filled from the deviceID argument, and the returned entry holds only
			// the four values that were inserted, not the file name or date.
			insertDevdesc.Parameters["devdescID"].Value = deviceID;
			insertDevdesc.Parameters["deviceVersion"].Value = deviceVersion;
			insertDevdesc.Parameters["gsdmlID"].Value = gsdmlID;
			insertDevdesc.Parameters["dapID"].Value = dapID;
			insertDevdesc.ExecuteNonQuery();

			DevdescEntry devdesc = new DevdescEntry();
			devdesc.devdescID = deviceID;
			devdesc.deviceVersion = deviceVersion;
			devdesc.gsdmlID = gsdmlID;
			devdesc.dapID = dapID;

			return devdesc;
		}

		/// <summary>
		/// Finds devdesc by devicID and vendorID. Uses multiple tables to get all data of devdesc because
		/// devdesc-records are useless without knowing gsdml filename or date. 
		/// </summary>
		/// <param name="devdescID">ID of device represented by devdesc to find</param>
		/// <param name="deviceVersion">version of device represented by devdesc to find</param>
		/// <returns>devdesc if found, else null</returns>
		internal DevdescEntry FindDevdesc(string devdescID, string deviceVersion) {
			const string nameStr = "SELECT d.devdescID, d.deviceVersion, d.gsdmlID, gsdml.filename, gsdml.fileDate, dap.dapID " +
								   "   from devdesc d, dap, gsdml  " +
								   "where d.devdescID = :devdescID and d.deviceVersion = :deviceVersion " +
								   "    and d.gsdmlID = dap.gsdmlID and d.dapID = dap.dapID " +
								   "    and d.gsdmlID = gsdml.gsdmlID";
			if (findDevdesc == null) {
				findDevdesc = new SQLiteCommand(con);
				findDevdesc.CommandText = nameStr;
				findDevdesc.Prepare();
				findDevdesc.Parameters.Add("devdescID", DbType.String);
				findDevdesc.Parameters.Add("deviceVersion", DbType.String);
			}
			findDevdesc.Parameters["devdescID"].Value = devdescID;
			findDevdesc.Parameters["deviceVersion"].Value = deviceVersion;
			// Inner joins drop any devdesc whose DAP or GSDML row is missing, so the lookup then
			// returns null.
			SQLiteDataReader reader = findDevdesc.ExecuteReader();
			DevdescEntry result = null;
			if (reader.Read()) {
				result = new DevdescEntry();
				result.devdescID = reader.GetString(0);
				result.deviceVersion = reader.GetString(1);
				result.gsdmlID = reader.GetInt32(2);
				result.filename = reader.GetString(3);
				// Dates come back converted to UTC, so callers compare them against UTC values.
				result.fileDate = reader.GetDateTime(4).ToUniversalTime();
				result.dapID = reader.GetString(5);
			}
			reader.Close();
			return result;
		}

		internal List<DevdescEntry> FindAllDevdescs() {
			const string nameStr = "SELECT d.devdescID, d.deviceVersion, d.gsdmlID, gsdml.filename, gsdml.fileDate, dap.dapID " +
								   "   from devdesc d, dap, gsdml  " +
								   "where d.gsdmlID = dap.gsdmlID and d.dapID = dap.dapID " +
								   "    and d.gsdmlID = gsdml.gsdmlID";
			if (findAllDevdesc == null) {
				findAllDevdesc = new SQLiteCommand(con);
				findAllDevdesc.CommandText = nameStr;
				findAllDevdesc.Prepare();
			}
			SQLiteDataReader reader = findAllDevdesc.ExecuteReader();
			List<DevdescEntry> result = new List<DevdescEntry>();
			// A new entry is made for each row, so every item in the list is a distinct object.
			DevdescEntry devdesc = null;
			while (reader.Read()) {
				devdesc = new DevdescEntry();
                devdesc.devdescID = reader.GetString(0);
				devdesc.deviceVersion = reader.GetString(1);
				devdesc.gsdmlID = reader.GetInt32(2);
				devdesc.filename = reader.GetString(3);
				devdesc.fileDate = reader.GetDateTime(4).ToUniversalTime();
				devdesc.dapID = reader.GetString(5);
				result.Add(devdesc);
			}
			reader.Close();
			return result;
		}

		internal void DeleteDevdesc(DevdescEntry currentEntry) {
			DeleteDevdesc(currentEntry.devdescID, currentEntry.deviceVersion);
		}

		/// <summary>
		/// The record is identified by ID and version together, and nothing happens if no such
		/// record exists.
		/// </summary>
		internal void DeleteDevdesc(string deviceID, string deviceVersion) {
			if (deleteDevdesc == null) {
				deleteDevdesc = new SQLiteCommand(con);
				deleteDevdesc.CommandText = "delete from devdesc where devdescID = :devdescID and deviceVersion = :deviceVersion";
				deleteDevdesc.Prepare();
				deleteDevdesc.Parameters.Add("devdescID", DbType.String);
				deleteDevdesc.Parameters.Add("deviceVersion", DbType.String);
			}
			deleteDevdesc.Parameters["devdescID"].Value = deviceID;
			deleteDevdesc.Parameters["deviceVersion"].Value = deviceVersion;
			deleteDevdesc.ExecuteNonQuery();
		}
	}
	#endregion
}
