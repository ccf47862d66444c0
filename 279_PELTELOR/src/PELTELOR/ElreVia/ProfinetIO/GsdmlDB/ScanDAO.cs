/*
 * Looks up device descriptions, modules and submodules in an SQLite database of GSDML data by
 * matching vendor, device and ident numbers. FindDevdesc and FindDevdescs return the gsdmlID and
 * dapID values that FindModules, FindDapBuiltInSubmodules and FindDapSubmodules take as keys, and
 * FindModules returns moduleID values of the kind FindSubmodules takes. All queries share one
 * connection. Each query's command is created and prepared on its first use, kept in a field for
 * reuse, and released by Dispose. Slot filtering follows one pattern: an empty allowed-slot list
 * accepts any slot, and a fixed-slot match narrows the result to a single entry.
 */
using System;
using System.Data.SQLite;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB
{
	/// <summary>
	/// One module found by FindModules. Its slot lists are parsed by ValueList&lt;ushort&gt;.Create
	/// from database strings, and it carries the submodules attached to its subslots, gathered from
	/// the joined rows.
	/// </summary>
	class ModuleEntry
	{
		/// <summary>
		/// Copied from the moduleIdentNr argument of FindModules, not read from the row.
		/// </summary>
		internal uint moduleIdentNr;
		internal string moduleID;
		/// <summary>
		/// Parsed from the module's physicalSubslots column; a NULL column gives an empty list.
		/// </summary>
		internal ValueList<ushort> physicalSubslots;
		/// <summary>
		/// Decides whether the module is kept for the requested slot; an empty list means any slot
		/// is accepted.
		/// </summary>
		internal ValueList<ushort> allowedSlots;
		internal ValueList<ushort> usedSlots;
		/// <summary>
		/// Checked after all rows are read; a kept module whose list holds the requested slot
		/// becomes the only result.
		/// </summary>
		internal ValueList<ushort> fixedSlots;
		/// <summary>
		/// Initialized here so FindModules can append without a null check; it stays empty when the
		/// module has no module_submodule rows.
		/// </summary>
		internal List<VirtualSubmoduleEntry> virtualSubmodules = new List<VirtualSubmoduleEntry>();
	}

	class SubmoduleEntry
	{
		/// <summary>
		/// Read with GetInt64 and cast to uint. In FindModules and FindDapBuiltInSubmodules it
		/// stays 0 when the join to the submodule table finds no row.
		/// </summary>
		internal uint submoduleIdentNr;
		internal string submoduleID;
	}

	class VirtualSubmoduleEntry : SubmoduleEntry
	{
		/// <summary>
		/// Comes from a column read with GetInt32 and narrowed to ushort.
		/// </summary>
		internal ushort subslot;
	}

	class ScanDAO : IDisposable
	{
		/// <summary>
		/// Every command is created on this connection. Dispose releases the commands but does not
		/// close or dispose this connection, so the caller keeps ownership of it.
		/// </summary>
		internal SQLiteConnection con;

		/// <summary>
		/// Each command field starts as null, is built and prepared on the first call of its
		/// method, and on later calls is reused with new parameter values. Dispose sets it back to
		/// null, so a later call builds it again.
		/// </summary>
		SQLiteCommand findDevdesc = null; 
		SQLiteCommand findDevdescsNoIdent = null; 
		
		SQLiteCommand findModule = null; 
		SQLiteCommand findSubmodule = null; 
		SQLiteCommand findDapSubmodule = null; 
		SQLiteCommand findDapBuiltInSubmodule = null; 
		
		internal ScanDAO(SQLiteConnection con)
		{
			this.con = con;
		}

		#region IDisposable Members

		/// <summary>
		///   Executes application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// 	Canceling pending sql statements, at least on one option, seems
		/// 	to prevent e.g. the database file from not beeing deleteable.
		/// </summary>
		public void Dispose()
		{
			if (findDevdesc != null)
			{
				findDevdesc.Dispose();
				findDevdesc = null;
			}
			if (findDevdescsNoIdent != null)
			{
				findDevdescsNoIdent.Dispose();
				findDevdescsNoIdent = null;
			}
			
			if (findModule != null)
			{
				findModule.Dispose();
				findModule = null;
			}
			if (findSubmodule != null)
			{
				findSubmodule.Dispose();
				findSubmodule = null;
			}
			if (findDapSubmodule != null)
			{
				findDapSubmodule.Dispose();
				findDapSubmodule = null;
			}
			if (findDapBuiltInSubmodule != null)
			{
				findDapBuiltInSubmodule.Dispose();
				findDapBuiltInSubmodule = null;
			}
		}

		#endregion

		#region internal methods
		
		/// <summary>
		/// Joins gsdml, dap and devdesc on gsdmlID and dapID and keeps only the DAPs whose
		/// moduleIdentNr matches. Results are ordered by GSDML file date, newest first, and the
		/// list is empty when nothing matches.
		/// </summary>
		internal LList<DevdescEntry> FindDevdesc(ushort vendorID, ushort deviceID, uint moduleIdentNr)
		{
			LList<DevdescEntry> result = new LList<DevdescEntry>();
			
			string sql = @"SELECT d.devdescID, d.deviceVersion, gsdml.filename, d.gsdmlID, dap.dapID, dap.instanceNr, dap.physicalSubslots
   from gsdml, dap, devdesc d
   where gsdml.vendorID = :vendorID and gsdml.deviceID = :deviceID
         and gsdml.gsdmlID = dap.gsdmlID and dap.moduleIdentNr = :moduleIdentNr
         and gsdml.gsdmlID = d.gsdmlID and dap.dapID = d.dapID
   order by gsdml.filedate desc";

			if (findDevdesc == null)
			{
				findDevdesc = new SQLiteCommand(con);
				findDevdesc.CommandText = sql;
				findDevdesc.Prepare();
				
				// Parameters are registered once, under names matching the :vendorID style
				// placeholders; each later call only sets their Value.
				findDevdesc.Parameters.Add("vendorID", System.Data.DbType.UInt16);
				findDevdesc.Parameters.Add("deviceID", System.Data.DbType.UInt16);
				findDevdesc.Parameters.Add("moduleIdentNr", System.Data.DbType.UInt32);
			}

			findDevdesc.Parameters["vendorID"].Value = vendorID;
			findDevdesc.Parameters["deviceID"].Value = deviceID;
			findDevdesc.Parameters["moduleIdentNr"].Value = moduleIdentNr;
			
			DevdescEntry candidate = null;
			
			SQLiteDataReader reader = findDevdesc.ExecuteReader();
			while (reader.Read())
			{
				candidate = new DevdescEntry();
				
				candidate.devdescID = reader.GetString(0);
				candidate.deviceVersion = reader.GetString(1);
				candidate.filename = reader.GetString(2);
				candidate.gsdmlID = reader.GetInt32(3);
				candidate.dapID = reader.GetString(4);
				// The instance number is read as a 32-bit int and narrowed to ushort.
				candidate.instanceNr = (ushort)reader.GetInt32(5);
				// A NULL physicalSubslots column becomes an empty string, so ValueList.Create
				// always receives a string.
				string slots = string.Empty;
				if (!reader.IsDBNull(6))
				{
					slots = reader.GetString(6);
				}
				candidate.physicalSubslots = ValueList<ushort>.Create(slots, System.TypeCode.UInt16);
				result.Add(candidate);
			}
			
			reader.Close();

			return result;
		}
		
		/// <summary>
		/// Runs the same join as FindDevdesc without the moduleIdentNr filter, so every DAP of the
		/// device that has a devdesc row is returned. instanceNr and physicalSubslots are not read
		/// and keep their default values.
		/// </summary>
		internal List<DevdescEntry> FindDevdescs(ushort vendorID, ushort deviceID)
		{
			string sql = @"SELECT d.devdescID, d.deviceVersion, gsdml.filename, d.gsdmlID, dap.dapID
   from gsdml, dap, devdesc d
   where gsdml.vendorID = :vendorID and gsdml.deviceID = :deviceID
         and gsdml.gsdmlID = dap.gsdmlID
         and gsdml.gsdmlID = d.gsdmlID and dap.dapID = d.dapID
   order by gsdml.filedate desc";

			if (findDevdescsNoIdent == null)
			{
				findDevdescsNoIdent = new SQLiteCommand(con);
				findDevdescsNoIdent.CommandText = sql;
				findDevdescsNoIdent.Prepare();
				
				findDevdescsNoIdent.Parameters.Add("vendorID", System.Data.DbType.UInt16);
				findDevdescsNoIdent.Parameters.Add("deviceID", System.Data.DbType.UInt16);
			}

			findDevdescsNoIdent.Parameters["vendorID"].Value = vendorID;
			findDevdescsNoIdent.Parameters["deviceID"].Value = deviceID;
			
			List<DevdescEntry> resultList = new List<DevdescEntry>();
			SQLiteDataReader reader = findDevdescsNoIdent.ExecuteReader();
			while (reader.Read())
			{
				DevdescEntry entry = new DevdescEntry();
				
				entry.devdescID = reader.GetString(0);
				entry.deviceVersion = reader.GetString(1);
				entry.filename = reader.GetString(2);
				entry.gsdmlID = reader.GetInt32(3);
				entry.dapID = reader.GetString(4);
				
				resultList.Add(entry);
			}
			
			reader.Close();

			return resultList;
		}

		/// <summary>
		/// Returns the modules usable with the given DAP that have the given ident number and
		/// accept the given slot. Rows are grouped by moduleID into ModuleEntry objects. A module
		/// with an empty allowed list is also kept, and a fixed-slot match among the kept modules
		/// reduces the list to that one module.
		/// </summary>
		internal List<ModuleEntry> FindModules(int gsdmlID, string dapID, ushort slot, uint moduleIdentNr)
		{
			// The left outer joins keep a usable module that has no submodules; columns 1 to 3 are
			// then NULL. Ordering by moduleID puts all rows of one module next to each other,
			// which the grouping loop depends on.
			string sql = @"select m.moduleID, ms.submoduleID, s.submoduleIdentNr, ms.subslot, use.AllowedInSubslots, use.UsedInSubslots, use.FixedInSubslots, m.physicalSubslots
     from module m, dap_useableModule use
    left outer join  module_submodule ms 
       on m.gsdmlID = ms.gsdmlID and m.moduleID = ms.moduleID
    left outer join submodule s        
       on ms.gsdmlID = s.gsdmlID and ms.submoduleID = s.submoduleID
    where m.gsdmlID = :gsdmlID and m.moduleIdentNr = :moduleIdentNr
          and m.gsdmlID = use.gsdmlID and m.moduleID = use.moduleID and use.dapID = :dapID
    order by m.moduleID, ms.subslot"; 
			 
			if (findModule == null)
			{
				findModule = new SQLiteCommand(con);
				findModule.CommandText = sql;
				findModule.Prepare();
				
				findModule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				findModule.Parameters.Add("dapID", System.Data.DbType.String);
				findModule.Parameters.Add("moduleIdentNr", System.Data.DbType.UInt32);
			}

			findModule.Parameters["gsdmlID"].Value = gsdmlID;
			findModule.Parameters["dapID"].Value = dapID;
			findModule.Parameters["moduleIdentNr"].Value = moduleIdentNr;
			
			SQLiteDataReader reader = findModule.ExecuteReader();
			
			List<ModuleEntry> result = new List<ModuleEntry>();
			ModuleEntry candidate = null;
			
			while (reader.Read())
			{
				string moduleID = reader.GetString(0);
				// A new group starts whenever moduleID differs from the previous row, so rows of
				// one module must be consecutive.
				if (candidate == null || candidate.moduleID != moduleID)
				{
					candidate = new ModuleEntry();
					candidate.moduleIdentNr = moduleIdentNr;
					candidate.moduleID = moduleID;
					
					// The first row of a group can already carry a submodule; it is handled the
					// same way as in the else branch.
					if (!reader.IsDBNull(1))
					{
						VirtualSubmoduleEntry virtualSubmodule = new VirtualSubmoduleEntry();
						virtualSubmodule.submoduleID = reader.GetString(1);
						if (!reader.IsDBNull(2))
						{
							virtualSubmodule.submoduleIdentNr = (uint)reader.GetInt64(2);
						}
						virtualSubmodule.subslot = (ushort)reader.GetInt32(3);
						candidate.virtualSubmodules.Add(virtualSubmodule);
					}
					
					// The slot columns are read only from the first row of each group; later rows
					// of the same module do not change them.
					string allowedInSubslots = string.Empty;
					if (!reader.IsDBNull(4))
					{
						allowedInSubslots = reader.GetString(4);
					}
					string usedInSubslots = string.Empty;
					if (!reader.IsDBNull(5))
					{
						usedInSubslots = reader.GetString(5);
					}
					string fixedInSubslots = string.Empty;
					if (!reader.IsDBNull(6))
					{
						fixedInSubslots = reader.GetString(6);
					}
					
					candidate.allowedSlots = ValueList<ushort>.Create(allowedInSubslots, System.TypeCode.UInt16);
					candidate.usedSlots = ValueList<ushort>.Create(usedInSubslots, System.TypeCode.UInt16);
					candidate.fixedSlots = ValueList<ushort>.Create(fixedInSubslots, System.TypeCode.UInt16);
					
					//test slot
					if (!candidate.allowedSlots.Empty)
					{
						if (candidate.allowedSlots.Contains(slot))
						{
							result.Add(candidate);
						}
					}
					else //if nothing defined, take all, later search for fixed slot
					{
						result.Add(candidate);
					}
					
					string moduleSlots = string.Empty;
					if (!reader.IsDBNull(7))
					{
						moduleSlots = reader.GetString(7);
					}
					
					// The candidate may already be in result by this point; because it is the same
					// object, the parsed physical subslots appear there too.
					candidate.physicalSubslots = ValueList<ushort>.Create(moduleSlots, System.TypeCode.UInt16);
				}
				else
				{
					// Later rows of the same module only add submodules. A module rejected by the
					// slot test still collects them, but it is not in result.
					if (!reader.IsDBNull(1))
					{
						VirtualSubmoduleEntry virtualSubmodule = new VirtualSubmoduleEntry();
						virtualSubmodule.submoduleID = reader.GetString(1);
						if (!reader.IsDBNull(2))
						{
							virtualSubmodule.submoduleIdentNr = (uint)reader.GetInt64(2);
						}
						virtualSubmodule.subslot = (ushort)reader.GetInt32(3);
						candidate.virtualSubmodules.Add(virtualSubmodule);
					}
				}
			}
			
			reader.Close();
			
			// find fix slot (must be also inside allowed slot)
			foreach (ModuleEntry item in result)
			{
				// Example: slot 3, module A with allowed {1,2,3} and fixed {3}, module B with an
				// empty allowed list. Both are kept, and A's fixed list holds 3, so only [A] is
				// returned. For slot 2 the result is [A, B].
				if (!item.fixedSlots.Empty && item.fixedSlots.Contains(slot))
				{
					List<ModuleEntry> fixResult = new List<ModuleEntry>();
					fixResult.Add(item);
					return fixResult;
				}
			}
			
			return result;
		}
		
		internal List<VirtualSubmoduleEntry> FindDapBuiltInSubmodules(int gsdmlID, string dapID)
		{
			// The submodule table is left-joined, so the result does not depend on a matching
			// submodule row. Rows come back ordered by subslot, and no slot filtering is applied.
			string sql = @"select ds.submoduleID, ds.subslot, s.submoduleIdentNr
   from dap_submodule ds
   left outer join submodule s
       on ds.gsdmlID = s.gsdmlID and ds.submoduleID = s.submoduleID
   where ds.gsdmlID = :gsdmlID and ds.dapID = :dapID
   order by ds.subslot"; 
			
			if (findDapBuiltInSubmodule == null)
			{
				findDapBuiltInSubmodule = new SQLiteCommand(con);
				findDapBuiltInSubmodule.CommandText = sql;
				findDapBuiltInSubmodule.Prepare();
				
				findDapBuiltInSubmodule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				findDapBuiltInSubmodule.Parameters.Add("dapID", System.Data.DbType.String);
			}

			findDapBuiltInSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
			findDapBuiltInSubmodule.Parameters["dapID"].Value = dapID;
			
			SQLiteDataReader reader = findDapBuiltInSubmodule.ExecuteReader();
			
			List<VirtualSubmoduleEntry> result = new List<VirtualSubmoduleEntry>();
			
			while (reader.Read())
			{
				// Rows without a subslot are skipped. A submodule whose submodule row is missing
				// from the join still comes through, with its ident number left unset.
				if (!reader.IsDBNull(1))
				{
					VirtualSubmoduleEntry virtualSubmodule = new VirtualSubmoduleEntry();
					virtualSubmodule.submoduleID = reader.GetString(0);
					virtualSubmodule.subslot = (ushort)reader.GetInt32(1);
					if (!reader.IsDBNull(2))
					{
						virtualSubmodule.submoduleIdentNr = (uint)reader.GetInt64(2);
					}
					result.Add(virtualSubmodule);
				}
			}
			
			reader.Close();
			
			return result;
		}
			
		//For modules
		internal List<SubmoduleEntry> FindSubmodules(int gsdmlID, string moduleID, ushort subslot, uint submoduleIdentNr)
		{      
			// Inner joins on a submoduleIdentNr equal to the parameter mean column 3 is never
			// NULL, so it is read without a null check.
			string sql = @"select  use.gsdmlID, use.moduleID, use.submoduleID,  s.submoduleIdentNr, use.AllowedInSubslots, use.UsedInSubslots, use.FixedInSubslots
     from submodule s, module_useableSubmodule use
    where use.gsdmlID = :gsdmlID and use.moduleID = :moduleID 
       and use.gsdmlID = s.gsdmlID and s.submoduleID = use.submoduleID and s.submoduleIdentNr = :submoduleIdentNr";
			
			
			if (findSubmodule == null)
			{
				findSubmodule = new SQLiteCommand(con);
				findSubmodule.CommandText = sql;
				findSubmodule.Prepare();
				
				findSubmodule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				findSubmodule.Parameters.Add("moduleID", System.Data.DbType.String);
				findSubmodule.Parameters.Add("submoduleIdentNr", System.Data.DbType.UInt32);
			}

			findSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
			findSubmodule.Parameters["moduleID"].Value = moduleID;
			findSubmodule.Parameters["submoduleIdentNr"].Value = submoduleIdentNr;
			
			List<SubmoduleEntry> result = new List<SubmoduleEntry>();
			SQLiteDataReader reader = findSubmodule.ExecuteReader();
			
			// Holds the submodule whose fixed list contains the requested subslot. If several rows
			// match, the last one read replaces the earlier ones.
			SubmoduleEntry fixSubmodule = null;
			
			while (reader.Read()) 
            {
				int gsdmlIDDatabase = reader.GetInt32(0);
				string moduleIDDatabase = reader.GetString(1);
				
				SubmoduleEntry newSubmodule = new SubmoduleEntry();
				newSubmodule.submoduleID = reader.GetString(2);
				newSubmodule.submoduleIdentNr = (uint)reader.GetInt64(3);

				string allowedInSubslots = string.Empty;
				if (!reader.IsDBNull(4))
				{
					allowedInSubslots = reader.GetString(4);
				}
				string fixedInSubslots = string.Empty;
				if (!reader.IsDBNull(6))
				{
					fixedInSubslots = reader.GetString(6);
				}

				ValueList<ushort> allowedSlots = ValueList<ushort>.Create(allowedInSubslots, System.TypeCode.UInt16);
				ValueList<ushort> fixedSlots = ValueList<ushort>.Create(fixedInSubslots, System.TypeCode.UInt16);
					
				// The fixed list is checked before the allowed list, so a fixed match wins even
				// when the subslot is missing from the allowed list. This order differs from
				// FindModules. Example: subslot 1, fixed {1}, allowed {2} gives that submodule
				// alone.
				if (!fixedSlots.Empty && fixedSlots.Contains(subslot))
				{
					fixSubmodule = newSubmodule;//only one should found here
				}
				else if (!allowedSlots.Empty)
				{				
					if (allowedSlots.Contains(subslot))
					{
						result.Add(newSubmodule);
					}
				}
				else //if nothing defined, take all, later search for fixed slot
				{
					result.Add(newSubmodule);
				}
			}
			
			reader.Close();
			
			// A fixed match discards all allowed-slot matches gathered in result.
			if (fixSubmodule != null)
			{
				List<SubmoduleEntry> fixResult = new List<SubmoduleEntry>();
				fixResult.Add(fixSubmodule);
				return fixResult;
			}
			
			return result;
		}
		
		//For DAP modules
		internal List<SubmoduleEntry> FindDapSubmodules(int gsdmlID, string moduleID, ushort subslot, uint submoduleIdentNr)
		{      
			// Mirrors FindSubmodules, but reads dap_useableSubmodule and matches on dapID instead
			// of moduleID.
			string sql = @"select  use.gsdmlID, use.dapID, use.submoduleID,  s.submoduleIdentNr, use.AllowedInSubslots, use.UsedInSubslots, use.FixedInSubslots
     from submodule s, dap_useableSubmodule use
    where use.gsdmlID = :gsdmlID and use.dapID = :dapID
       and use.gsdmlID = s.gsdmlID and s.submoduleID = use.submoduleID and s.submoduleIdentNr = :submoduleIdentNr";
			
			
			if (findDapSubmodule == null)
			{
				findDapSubmodule = new SQLiteCommand(con);
				findDapSubmodule.CommandText = sql;
				findDapSubmodule.Prepare();
				
				findDapSubmodule.Parameters.Add("gsdmlID", System.Data.DbType.Int32);
				findDapSubmodule.Parameters.Add("dapID", System.Data.DbType.String);
				findDapSubmodule.Parameters.Add("submoduleIdentNr", System.Data.DbType.UInt32);
			}

			findDapSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
			// The argument named moduleID is bound to the :dapID parameter, so callers pass a DAP
			// identifier here.
			findDapSubmodule.Parameters["dapID"].Value = moduleID;
			findDapSubmodule.Parameters["submoduleIdentNr"].Value = submoduleIdentNr;
			
			List<SubmoduleEntry> result = new List<SubmoduleEntry>();
			SQLiteDataReader reader = findDapSubmodule.ExecuteReader();
			
			SubmoduleEntry fixSubmodule = null;
			
			while (reader.Read()) 
            {
				int gsdmlIDDatabase = reader.GetInt32(0);
				string moduleIDDatabase = reader.GetString(1);
				
				SubmoduleEntry newSubmodule = new SubmoduleEntry();
				newSubmodule.submoduleID = reader.GetString(2);
				newSubmodule.submoduleIdentNr = (uint)reader.GetInt64(3);

				string allowedInSubslots = string.Empty;
				if (!reader.IsDBNull(4))
				{
					allowedInSubslots = reader.GetString(4);
				}
				string fixedInSubslots = string.Empty;
				if (!reader.IsDBNull(6))
				{
					fixedInSubslots = reader.GetString(6);
				}

				ValueList<ushort> allowedSlots = ValueList<ushort>.Create(allowedInSubslots, System.TypeCode.UInt16);
				ValueList<ushort> fixedSlots = ValueList<ushort>.Create(fixedInSubslots, System.TypeCode.UInt16);
					
				// Same precedence as FindSubmodules: a fixed match is kept apart and replaces the
				// whole result after the loop.
				if (!fixedSlots.Empty && fixedSlots.Contains(subslot))
				{
					fixSubmodule = newSubmodule;//only one should found here
				}
				else if (!allowedSlots.Empty)
				{				
					if (allowedSlots.Contains(subslot))
					{
						result.Add(newSubmodule);
					}
				}
				else //if nothing defined, take all, later search for fixed slot
				{
					result.Add(newSubmodule);
				}
			}
			
			reader.Close();
			
			if (fixSubmodule != null)
			{
				List<SubmoduleEntry> fixResult = new List<SubmoduleEntry>();
				fixResult.Add(fixSubmodule);
				return fixResult;
			}
			
			return result;
		}
		
		#endregion
	}
}
