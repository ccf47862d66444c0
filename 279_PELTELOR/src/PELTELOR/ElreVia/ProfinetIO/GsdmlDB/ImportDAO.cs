/*
 * Writes one parsed GSDML device description into a SQLite database through a set of insert
 * commands that all share one connection. ImportGSDML drives the import. It first inserts the
 * gsdml row and reads back its row id, then passes that id to every later insert so that all rows
 * of the file are tied to it. It walks the device access points with their fixed submodules, then
 * the free submodule list, then the modules with their fixed and usable submodules, and finally
 * the usable modules and submodules of each access point. Each Insert method prepares its command
 * on first use and reuses it afterwards, setting only the parameter values for each row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using PELTELOR.ElreVia.MessageServiceAddOn;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using PELTELOR.ElreVia.ProfinetIO.RecordDataEditor;
using PELTELOR.ElreVia.ProfinetIO.Text;

namespace PELTELOR.ElreVia.ProfinetIO.GsdmlDB {
    /// <summary>
    /// Holds the connection and a cached insert command per table. One instance is meant to import
    /// a file through ImportGSDML and is then disposed to free the cached commands.
    /// </summary>
    internal class ImportDAO : IDisposable {
        /// <summary>
        /// Every command built by this class is attached to this connection, so it must be open
        /// before the first insert runs. Dispose leaves it untouched, so closing it stays with the
        /// caller.
        /// </summary>
        internal SQLiteConnection con;

        #region Insert SqlCommands
        /// <summary>
        /// Each command field starts as null and is set by its Insert method on the first call.
        /// After that its SQL text and parameter list stay fixed, and only the parameter values
        /// change from row to row.
        /// </summary>
        private SQLiteCommand insertModuleSubmodule;
        private SQLiteCommand insertDAPSubmodule;
        private SQLiteCommand insertUsableModule;
        private SQLiteCommand insertUsableSubmodule;
        private SQLiteCommand insertDapUsableSubmodule;
        private SQLiteCommand insertSubmodule;
        private SQLiteCommand insertModule;
        private SQLiteCommand insertDap;
        private SQLiteCommand insertGsdml;
        private SQLiteCommand insertParameter;
        private SQLiteCommand insertParameterRef;
        private SQLiteCommand insertValueItem;
        private SQLiteCommand insertValueItemAssignment;
        #endregion

        /// <summary>
        /// Only stores the connection. No command is created or prepared until the matching Insert
        /// method first runs.
        /// </summary>
        internal ImportDAO(SQLiteConnection con) {
            this.con = con;
        }

        /// <summary>
        /// Frees cached commands one by one and sets each freed field back to null. If an insert is
        /// called after this, it builds a fresh command instead of reusing a disposed one.
        /// </summary>
        public void Dispose() {
            if (insertModuleSubmodule != null) {
                insertModuleSubmodule.Dispose();
                insertModuleSubmodule = null;
            }
            if (insertDAPSubmodule != null) {
                insertDAPSubmodule.Dispose();
                insertDAPSubmodule = null;
            }
            if (insertUsableModule != null) {
                insertUsableModule.Dispose();
                insertUsableModule = null;
            }
            if (insertUsableSubmodule != null) {
                insertUsableSubmodule.Dispose();
                insertUsableSubmodule = null;
            }
            if (insertSubmodule != null) {
                insertSubmodule.Dispose();
                insertSubmodule = null;
            }
            if (insertModule != null) {
                insertModule.Dispose();
                insertModule = null;
            }
            if (insertDap != null) {
                insertDap.Dispose();
                insertDap = null;
            }
            if (insertGsdml != null) {
                insertGsdml.Dispose();
                insertGsdml = null;
            }
        }

        /// <summary>
        /// Returns the row id of the new gsdml row, which keys every other row written for this
        /// file. If any insert throws, the rows written before it stay in the database, because
        /// this method opens no transaction of its own.
        /// </summary>
        internal int ImportGSDML(string filename, DateTime fileDate, ISO15745Profile gsd) {            
            // Vendor and device ids come from the device identity and are stored as 16-bit values
            // in the gsdml row. They are not otherwise used during the import.
            ushort vendorID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.VendorID);
            ushort deviceID = Primitives.ReadUInt16Hex(gsd.ProfileBody.DeviceIdentity.DeviceID);

            // The gsdml row must come first, because its row id is read back from the connection
            // and becomes the gsdmlID of every later row.
            GsdmlEntry entry = InsertGsdml(vendorID, deviceID, filename, fileDate);
            int gsdmlID = entry.gsdmlID;
            
            foreach (DeviceAccessPointItemT dap in gsd.ProfileBody.ApplicationProcess.DeviceAccessPointList) {
                // The module ident number of the access point goes into the dap row together with
                // its instance number from ObjectUUID_LocalIndex and its physical subslot string.
                uint dapIdentNr = Primitives.ReadIdentNr(dap.ModuleIdentNumber);
                string versionString = GsdmlDeviceDescriptionConverter.CreateVersionString(dap.ModuleInfo);
                InsertDAP(gsdmlID, dap.ID, dapIdentNr, dap.ObjectUUID_LocalIndex, dap.PhysicalSubslots);

                // ÜbermodulConfig
                List<GsdSubmodule> submodules = RecordDataFactory.GetDAPConfig(gsd, dap, false);
                // The access point's fixed configuration lists one entry per subslot. Each entry
                // carries a plain, an interface or a port submodule item, and the branch below
                // picks the ID from whichever one is set.
                foreach (GsdSubmodule sub in submodules) {
                    // If none of the three items is set, the ID stays an empty string, and the
                    // rows are still written with that empty ID.
                    string submoduleID = string.Empty;

                    if (sub.submoduleItem != null) {
                        submoduleID = sub.submoduleItem.ID;
                    } else if (sub.interfaceSubmoduleItem != null) {
                        submoduleID = sub.interfaceSubmoduleItem.ID;
                        // Interface items may lack an ID, so one is made from the access point ID,
                        // the subslot in four hex digits and a new GUID. For example, DAP1 at
                        // subslot 32769 becomes "DAP1 Interface 8001 <guid>". Because of the GUID,
                        // the generated ID differs on every import of the same file.
                        if (string.IsNullOrEmpty(submoduleID))
                            submoduleID = string.Format("{0} Interface {1:X4} {2}", dap.ID, sub.subslotNumber, Guid.NewGuid());
                    } else if (sub.portSubmoduleItem != null) {
                        submoduleID = sub.portSubmoduleItem.ID;
                        // The same fallback applies to port items. For example, subslot 32770 of
                        // DAP1 yields "DAP1 Port 8002 <guid>".
                        if (string.IsNullOrEmpty(submoduleID))
                            submoduleID = string.Format("{0} Port {1:X4} {2}", dap.ID, sub.subslotNumber, Guid.NewGuid());
                    }

                    // Writes the submodule row and the link between the access point and the
                    // submodule at its subslot.
                    InsertDAP_Submodule(gsdmlID, dap.ID, submoduleID, sub.identNr, sub.subslotNumber);
                }
            }

            // Submodule
            if (gsd.ProfileBody.ApplicationProcess.SubmoduleList != null) {
                // The list holds untyped objects, so each entry is tested by type. Only plain and
                // port submodule items are written, and entries of any other type are skipped
                // without notice.
                foreach (object objSubmodule in gsd.ProfileBody.ApplicationProcess.SubmoduleList) {
                    if (objSubmodule is SubmoduleItemT) {
                        SubmoduleItemT subModuleItem = objSubmodule as SubmoduleItemT;
                        // Plain submodule items are resolved with the whole profile passed in.
                        // Port items below use an overload that takes only the item. In both cases
                        // only the resulting ident number and the item's own ID are stored.
                        GsdSubmodule sub = RecordDataFactory.GetSubmodule(gsd, subModuleItem, 0);
                        InsertSubmodule(gsdmlID, subModuleItem.ID, sub.identNr);
                    }

                    if (objSubmodule is PortSubmoduleItemT) {
                        PortSubmoduleItemT subModuleItem = objSubmodule as PortSubmoduleItemT;
                        GsdSubmodule sub = RecordDataFactory.GetSubmodule(subModuleItem, 0);
                        InsertSubmodule(gsdmlID, subModuleItem.ID, sub.identNr);
                    }
                }
            }

            // Module
            if (gsd.ProfileBody.ApplicationProcess.ModuleList != null) {
                // For each module, the module row is written first and then the links to its fixed
                // submodules and its usable submodule references.
                foreach (ModuleItemT module in gsd.ProfileBody.ApplicationProcess.ModuleList) {
                    uint moduleIdentNr = Primitives.ReadIdentNr(module.ModuleIdentNumber);
                    InsertModule(gsdmlID, module.ID, moduleIdentNr, module.PhysicalSubslots);
                    List<GsdSubmodule> submodules = RecordDataFactory.GetModuleConfig(gsd, module);
                    foreach (GsdSubmodule gsdSubmodule in submodules) {
                        string submoduleID = string.Empty;
                        // Only entries that carry a plain submodule item are linked to the module.
                        // Interface and port entries in a module's configuration produce no rows
                        // here.
                        if (gsdSubmodule.submoduleItem != null) {
                            submoduleID = gsdSubmodule.submoduleItem.ID;
                            InsertModule_Submodule(gsdmlID, module.ID, submoduleID, gsdSubmodule.identNr, gsdSubmodule.subslotNumber);
                        }
                    }

                    // The allowed, used and fixed subslot lists are stored as the raw strings from
                    // the reference, without parsing. The target is stored as given, whether or
                    // not a matching submodule row was written above.
                    if (module.UseableSubmodules != null)
                        foreach (UseableSubmodulesTSubmoduleItemRef submodule in module.UseableSubmodules)
                            InsertUsableSubmodule(gsdmlID, module.ID, submodule.SubmoduleItemTarget, submodule.AllowedInSubslots, submodule.UsedInSubslots, submodule.FixedInSubslots);
                }
            }

            // A second pass over the access points writes their usable module and submodule
            // references. By this point every module row of the file has been inserted.
            foreach (DeviceAccessPointItemT dap in gsd.ProfileBody.ApplicationProcess.DeviceAccessPointList) {
                if (dap.UseableModules != null)
                    foreach (UseableModulesTModuleItemRef module in dap.UseableModules)
                        InsertUsableModule(gsdmlID, dap.ID, module.ModuleItemTarget, module.AllowedInSlots, module.UsedInSlots, module.FixedInSlots);
                if (dap.UseableSubmodules != null)
                    foreach (UseableSubmodulesTSubmoduleItemRef submodule in dap.UseableSubmodules)
                        InsertDapUsableSubmodule(gsdmlID, dap.ID, submodule.SubmoduleItemTarget, submodule.AllowedInSubslots, submodule.UsedInSubslots, submodule.FixedInSubslots);
            }

            // This is the same id that InsertGsdml read from the connection right after the gsdml
            // insert.
            return gsdmlID;
        }

        #region Insert<Table>

        /// <summary>
        /// Also adds a submodule row for the given ID before the link row, so callers need not
        /// insert the submodule separately.
        /// </summary>
        private void InsertModule_Submodule(int gsdmlID, string moduleID, string submoduleID, uint submoduleIdentNr, ushort subslot) {
            InsertSubmodule(gsdmlID, submoduleID, submoduleIdentNr);
            if (insertModuleSubmodule == null) {
                insertModuleSubmodule = new SQLiteCommand(con);
                this.insertModuleSubmodule.CommandText = "insert into module_submodule (gsdmlID, moduleID, submoduleID, subslot) values (:gsdmlID, :moduleID, :submoduleID, :subslot)";
                this.insertModuleSubmodule.Prepare();
                // Parameter names match the placeholders without the colon, and values are bound
                // by name rather than by position.
                this.insertModuleSubmodule.Parameters.Add("gsdmlID", DbType.Int32);
                this.insertModuleSubmodule.Parameters.Add("moduleID", DbType.String);
                this.insertModuleSubmodule.Parameters.Add("submoduleID", DbType.String);
                this.insertModuleSubmodule.Parameters.Add("subslot", DbType.UInt16);
            }
            // Because the command is reused, every parameter is set again on each call. A value
            // left unset would keep the previous row's value.
            this.insertModuleSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertModuleSubmodule.Parameters["moduleID"].Value = moduleID;
            this.insertModuleSubmodule.Parameters["submoduleID"].Value = submoduleID;
            this.insertModuleSubmodule.Parameters["subslot"].Value = subslot;
            insertModuleSubmodule.ExecuteNonQuery();
        }

        /// <summary>
        /// Works like InsertModule_Submodule. It writes a submodule row, then a dap_submodule row
        /// that links the access point ID to that submodule at the given subslot.
        /// </summary>
        private void InsertDAP_Submodule(int gsdmlID, string dapID, string submoduleID, uint submoduleIdentNr, ushort subslot) {
            InsertSubmodule(gsdmlID, submoduleID, submoduleIdentNr);
            if (insertDAPSubmodule == null) {
                insertDAPSubmodule = new SQLiteCommand(con);
                this.insertDAPSubmodule.CommandText = "insert into dap_submodule (gsdmlID, dapID, submoduleID, subslot) values (:gsdmlID, :dapID, :submoduleID, :subslot)";
                this.insertDAPSubmodule.Prepare();
                this.insertDAPSubmodule.Parameters.Add("gsdmlID", DbType.Int32);
                this.insertDAPSubmodule.Parameters.Add("dapID", DbType.String);
                this.insertDAPSubmodule.Parameters.Add("submoduleID", DbType.String);
                this.insertDAPSubmodule.Parameters.Add("subslot", DbType.UInt16);
            }
            this.insertDAPSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertDAPSubmodule.Parameters["dapID"].Value = dapID;
            this.insertDAPSubmodule.Parameters["submoduleID"].Value = submoduleID;
            this.insertDAPSubmodule.Parameters["subslot"].Value = subslot;
            insertDAPSubmodule.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes one usable-module reference of an access point. The three slot strings are stored
        /// unchanged, and null strings are passed through as they are.
        /// </summary>
        private void InsertUsableModule(int gsdmlID, string dapID, string moduleID, string allowedSubslots, string usedSubslots, string fixedSubslots) {
            if (insertUsableModule == null) {
                insertUsableModule = new SQLiteCommand(con);
                this.insertUsableModule.CommandText = "insert into dap_useableModule (gsdmlID, dapID, moduleID, AllowedInSubslots, UsedInSubslots, FixedInSubslots) "
                                                          + "   values (:gsdmlID, :dapID, :moduleID, :AllowedInSubslots, :UsedInSubslots, :FixedInSubslots)";
                this.insertUsableModule.Prepare();
                this.insertUsableModule.Parameters.Add("gsdmlID", DbType.Int32);
                this.insertUsableModule.Parameters.Add("dapID", DbType.String);
                this.insertUsableModule.Parameters.Add("moduleID", DbType.String);
                this.insertUsableModule.Parameters.Add("AllowedInSubslots", DbType.String);
                this.insertUsableModule.Parameters.Add("UsedInSubslots", DbType.String);
                this.insertUsableModule.Parameters.Add("FixedInSubslots", DbType.String);
            }
            this.insertUsableModule.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertUsableModule.Parameters["dapID"].Value = dapID;
            this.insertUsableModule.Parameters["moduleID"].Value = moduleID;
            this.insertUsableModule.Parameters["AllowedInSubslots"].Value = allowedSubslots;
            this.insertUsableModule.Parameters["UsedInSubslots"].Value = usedSubslots;
            this.insertUsableModule.Parameters["FixedInSubslots"].Value = fixedSubslots;
            insertUsableModule.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes one usable-submodule reference of a module into module_useableSubmodule, with the
        /// subslot strings unchanged.
        /// </summary>
        private void InsertUsableSubmodule(int gsdmlID, string moduleID, string submoduleID, string allowedSubslots, string usedSubslots, string fixedSubslots) {
            if (insertUsableSubmodule == null) {
                insertUsableSubmodule = new SQLiteCommand(con);
                this.insertUsableSubmodule.CommandText = "insert into module_useableSubmodule (gsdmlID, moduleID, submoduleID, AllowedInSubslots, UsedInSubslots, FixedInSubslots) "
                                                             + "   values (:gsdmlID, :moduleID, :submoduleID, :AllowedInSubslots, :UsedInSubslots, :FixedInSubslots)";
                this.insertUsableSubmodule.Prepare();
                this.insertUsableSubmodule.Parameters.Add("gsdmlID", DbType.Int32);
                this.insertUsableSubmodule.Parameters.Add("moduleID", DbType.String);
                this.insertUsableSubmodule.Parameters.Add("submoduleID", DbType.String);
                this.insertUsableSubmodule.Parameters.Add("AllowedInSubslots", DbType.String);
                this.insertUsableSubmodule.Parameters.Add("UsedInSubslots", DbType.String);
                this.insertUsableSubmodule.Parameters.Add("FixedInSubslots", DbType.String);
            }
            this.insertUsableSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertUsableSubmodule.Parameters["moduleID"].Value = moduleID;
            this.insertUsableSubmodule.Parameters["submoduleID"].Value = submoduleID;
            this.insertUsableSubmodule.Parameters["AllowedInSubslots"].Value = allowedSubslots;
            this.insertUsableSubmodule.Parameters["UsedInSubslots"].Value = usedSubslots;
            this.insertUsableSubmodule.Parameters["FixedInSubslots"].Value = fixedSubslots;
            insertUsableSubmodule.ExecuteNonQuery();
        }

        /// <summary>
        /// Same as InsertUsableSubmodule, but keyed by the access point ID and written to
        /// dap_useableSubmodule.
        /// </summary>
        private void InsertDapUsableSubmodule(int gsdmlID, string dapID, string submoduleID, string allowedSubslots, string usedSubslots, string fixedSubslots) {
            if (insertDapUsableSubmodule == null) {
                insertDapUsableSubmodule = new SQLiteCommand(con);
                this.insertDapUsableSubmodule.CommandText = "insert into dap_useableSubmodule (gsdmlID, dapID, submoduleID, AllowedInSubslots, UsedInSubslots, FixedInSubslots) "
                                                            + "   values (:gsdmlID, :dapID, :submoduleID, :AllowedInSubslots, :UsedInSubslots, :FixedInSubslots)";
                this.insertDapUsableSubmodule.Prepare();
                this.insertDapUsableSubmodule.Parameters.Add("gsdmlID", DbType.Int32);
                this.insertDapUsableSubmodule.Parameters.Add("dapID", DbType.String);
                this.insertDapUsableSubmodule.Parameters.Add("submoduleID", DbType.String);
                this.insertDapUsableSubmodule.Parameters.Add("AllowedInSubslots", DbType.String);
                this.insertDapUsableSubmodule.Parameters.Add("UsedInSubslots", DbType.String);
                this.insertDapUsableSubmodule.Parameters.Add("FixedInSubslots", DbType.String);
            }
            this.insertDapUsableSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertDapUsableSubmodule.Parameters["dapID"].Value = dapID;
            this.insertDapUsableSubmodule.Parameters["submoduleID"].Value = submoduleID;
            this.insertDapUsableSubmodule.Parameters["AllowedInSubslots"].Value = allowedSubslots;
            this.insertDapUsableSubmodule.Parameters["UsedInSubslots"].Value = usedSubslots;
            this.insertDapUsableSubmodule.Parameters["FixedInSubslots"].Value = fixedSubslots;
            int count = insertDapUsableSubmodule.ExecuteNonQuery();
        }

        /// <summary>
        /// Adds one submodule row with its ident number. InsertDAP_Submodule and
        /// InsertModule_Submodule call this too, so a submodule ID can be inserted more than once
        /// for one gsdmlID.
        /// </summary>
        private void InsertSubmodule(int gsdmlID, string submoduleID, uint submoduleIdentNr) {
            if (insertSubmodule == null) {
                insertSubmodule = new SQLiteCommand(con);
                this.insertSubmodule.CommandText = "insert into submodule (gsdmlID, submoduleID, submoduleIdentNr) values (:gsdmlID, :submoduleID, :submoduleIdentNr)";
                this.insertSubmodule.Prepare();
                this.insertSubmodule.Parameters.Add("gsdmlID", DbType.Int32);
                this.insertSubmodule.Parameters.Add("submoduleID", DbType.String);
                this.insertSubmodule.Parameters.Add("submoduleIdentNr", DbType.UInt32);
            }
            this.insertSubmodule.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertSubmodule.Parameters["submoduleID"].Value = submoduleID;
            this.insertSubmodule.Parameters["submoduleIdentNr"].Value = submoduleIdentNr;
            int count = insertSubmodule.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes one parameter record of a submodule: its index, transfer sequence and length in
        /// bytes, each as a 16-bit value.
        /// </summary>
        private void InsertParameter(int gsdmlID, string submoduleID, ushort index, ushort transferSequence, ushort length) {
            if (insertParameter == null) {
                insertParameter = new SQLiteCommand(con);
                this.insertParameter.CommandText = "insert into parameter (gsdmlID, submoduleID, paramIndex, transferSequence, length) values (:gsdmlID, :submoduleID, :paramIndex, :transferSequence, :length)";
                this.insertParameter.Prepare();
                this.insertParameter.Parameters.Add("gsdmlID", DbType.Int32);
                this.insertParameter.Parameters.Add("submoduleID", DbType.String);
                this.insertParameter.Parameters.Add("paramIndex", DbType.UInt16);
                this.insertParameter.Parameters.Add("transferSequence", DbType.UInt16);
                this.insertParameter.Parameters.Add("length", DbType.UInt16);
            }
            this.insertParameter.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertParameter.Parameters["submoduleID"].Value = submoduleID;
            this.insertParameter.Parameters["paramIndex"].Value = index;
            this.insertParameter.Parameters["transferSequence"].Value = transferSequence;
            this.insertParameter.Parameters["length"].Value = length;
            int count = insertParameter.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes one reference inside a parameter record. The record is identified by its
        /// submodule ID and index, and refNr tells the references apart. Offsets and bit length
        /// locate the value, and the default, allowed values and value item ID are stored as
        /// strings.
        /// </summary>
        private void InsertParameterRef(int gsdmlID, string submoduleID, ushort index, ushort refNr, ushort byteOffset, ushort bitOffset,
                                    ushort bitLength, string defaultValue, string allowedValues, string valueItemID) {
            if (insertParameterRef == null) {
                insertParameterRef = new SQLiteCommand(con);
                this.insertParameterRef.CommandText = "insert into parameterRef (gsdmlID, submoduleID, paramIndex, refNr, bitOffset, byteOffset, bitLength, defaultValue, allowedValues, valueItemID) values (:gsdmlID, :submoduleID, :paramIndex, :refNr, :bitOffset, :byteOffset, :bitLength, :defaultValue, :allowedValues, :valueItemID)";
                this.insertParameterRef.Prepare();
                this.insertParameterRef.Parameters.Add("gsdmlID", DbType.Int32);
                this.insertParameterRef.Parameters.Add("submoduleID", DbType.String);
                this.insertParameterRef.Parameters.Add("paramIndex", DbType.UInt16);
                this.insertParameterRef.Parameters.Add("refNr", DbType.UInt16);
                // Parameters are added byteOffset first, while the SQL lists bitOffset first.
                // Binding goes by name, so this order has no effect.
                this.insertParameterRef.Parameters.Add("byteOffset", DbType.UInt16);
                this.insertParameterRef.Parameters.Add("bitOffset", DbType.UInt16);
                this.insertParameterRef.Parameters.Add("bitLength", DbType.UInt16);
                this.insertParameterRef.Parameters.Add("defaultValue", DbType.String);
                this.insertParameterRef.Parameters.Add("allowedValues", DbType.String);
                this.insertParameterRef.Parameters.Add("valueItemID", DbType.String);
            }
            this.insertParameterRef.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertParameterRef.Parameters["submoduleID"].Value = submoduleID;
            this.insertParameterRef.Parameters["paramIndex"].Value = index;
            this.insertParameterRef.Parameters["refNr"].Value = refNr;
            this.insertParameterRef.Parameters["byteOffset"].Value = byteOffset;
            this.insertParameterRef.Parameters["bitOffset"].Value = bitOffset;
            this.insertParameterRef.Parameters["bitLength"].Value = bitLength;
            this.insertParameterRef.Parameters["defaultValue"].Value = defaultValue;
            this.insertParameterRef.Parameters["allowedValues"].Value = allowedValues;
            this.insertParameterRef.Parameters["valueItemID"].Value = valueItemID;
            int count = insertParameterRef.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes a value item header with its help text ID. Its assignments go in through
        /// InsertValueItemAssignment under the same valueItemID.
        /// </summary>
        private void InsertValueItem(int gsdmlID, string valueItemID, string helpTextID) {
            if (insertValueItem == null) {
                insertValueItem = new SQLiteCommand(con);
                this.insertValueItem.CommandText = "insert into valueItem (gsdmlID, valueItemID, helpTextID) values (:gsdmlID, :valueItemID, :helpTextID)";
                this.insertValueItem.Prepare();
                this.insertValueItem.Parameters.Add("gsdmlID", DbType.Int32);
                this.insertValueItem.Parameters.Add("valueItemID", DbType.String);
                this.insertValueItem.Parameters.Add("helpTextID", DbType.String);
            }
            this.insertValueItem.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertValueItem.Parameters["valueItemID"].Value = valueItemID;
            this.insertValueItem.Parameters["helpTextID"].Value = helpTextID;
            int count = insertValueItem.ExecuteNonQuery();
        }

        /// <summary>
        /// Content is taken as an object and bound to a parameter declared as VarNumeric. What gets
        /// stored depends on how the provider converts the value passed in.
        /// </summary>
        private void InsertValueItemAssignment(int gsdmlID, string valueItemID, object content, string textID) {
            if (insertValueItemAssignment == null) {
                insertValueItemAssignment = new SQLiteCommand(con);
                this.insertValueItemAssignment.CommandText = "insert into valueItemAssignment (gsdmlID, valueItemID, content, textID) values (:gsdmlID, :valueItemID, :content, :textID)";
                this.insertValueItemAssignment.Prepare();
                this.insertValueItemAssignment.Parameters.Add("gsdmlID", DbType.Int32);
                this.insertValueItemAssignment.Parameters.Add("valueItemID", DbType.String);
                this.insertValueItemAssignment.Parameters.Add("content", DbType.VarNumeric);
                this.insertValueItemAssignment.Parameters.Add("textID", DbType.String);
            }
            this.insertValueItemAssignment.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertValueItemAssignment.Parameters["valueItemID"].Value = valueItemID;
            this.insertValueItemAssignment.Parameters["content"].Value = content;
            this.insertValueItemAssignment.Parameters["textID"].Value = textID;
            int count = insertValueItemAssignment.ExecuteNonQuery();
        }

        private void InsertExternalText(int gsdmlID, string lang, string textID, string text) {
            // Unlike the other inserts, this command lives in a local variable. A new command is
            // built and prepared on every call and is not kept for reuse across calls.
            SQLiteCommand insertExternalText = null;
            if (insertExternalText == null) {
                insertExternalText = new SQLiteCommand(con);
                insertExternalText.CommandText = "insert into externalText (gsdmlID, lang, textID, text) values (:gsdmlID, :lang, :textID, :text)";
                insertExternalText.Prepare();
                insertExternalText.Parameters.Add("gsdmlID", DbType.Int32);
                insertExternalText.Parameters.Add("lang", DbType.String);
                insertExternalText.Parameters.Add("textID", DbType.String);
                insertExternalText.Parameters.Add("text", DbType.String);
            }
            insertExternalText.Parameters["gsdmlID"].Value = gsdmlID;
            insertExternalText.Parameters["lang"].Value = lang;
            insertExternalText.Parameters["textID"].Value = textID;
            insertExternalText.Parameters["text"].Value = text;
            int count = insertExternalText.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes one module row with its ident number and its physical subslot string, stored
        /// unchanged.
        /// </summary>
        private void InsertModule(int gsdmlID, string moduleID, uint moduleIdentNr, string physicalSubslots) {
            if (insertModule == null) {
                insertModule = new SQLiteCommand(con);
                insertModule.CommandText = "insert into module (gsdmlID, moduleID, moduleIdentNr, physicalSubslots) values (:gsdmlID, :moduleID, :moduleIdentNr, :physicalSubslots)";
                insertModule.Prepare();
                insertModule.Parameters.Add("gsdmlID", DbType.Int32);
                insertModule.Parameters.Add("moduleID", DbType.String);
                insertModule.Parameters.Add("moduleIdentNr", DbType.UInt32);
                insertModule.Parameters.Add("physicalSubslots", DbType.String);
            }
            this.insertModule.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertModule.Parameters["moduleID"].Value = moduleID;
            this.insertModule.Parameters["moduleIdentNr"].Value = moduleIdentNr;
            this.insertModule.Parameters["physicalSubslots"].Value = physicalSubslots;
            int count = insertModule.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes one access point row. instanceNr comes from the access point's
        /// ObjectUUID_LocalIndex in ImportGSDML.
        /// </summary>
        private void InsertDAP(int gsdmlID, string dapID, uint moduleIdentNr, ushort instanceNr, string physicalSubslots) {
            if (insertDap == null) {
                insertDap = new SQLiteCommand(con);
                insertDap.CommandText = "insert into dap (gsdmlID, dapID, moduleIdentNr, instanceNr, physicalSubslots) values (:gsdmlID, :dapID, :moduleIdentNr, :instanceNr, :physicalSubslots)";
                insertDap.Prepare();
                insertDap.Parameters.Add("gsdmlID", DbType.Int32);
                insertDap.Parameters.Add("dapID", DbType.String);
                insertDap.Parameters.Add("moduleIdentNr", DbType.UInt32);
                insertDap.Parameters.Add("instanceNr", DbType.UInt16);
                insertDap.Parameters.Add("physicalSubslots", DbType.String);
            }
            this.insertDap.Parameters["gsdmlID"].Value = gsdmlID;
            this.insertDap.Parameters["dapID"].Value = dapID;
            this.insertDap.Parameters["moduleIdentNr"].Value = moduleIdentNr;
            this.insertDap.Parameters["instanceNr"].Value = instanceNr;
            this.insertDap.Parameters["physicalSubslots"].Value = physicalSubslots;
            int count = insertDap.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts the file's header row and builds a GsdmlEntry from the values just written plus
        /// the new row id. The file date is stored in the table but not copied into the returned
        /// entry.
        /// </summary>
        private GsdmlEntry InsertGsdml(ushort vendorID, ushort deviceID, string filename, DateTime fileDate) {
            if (insertGsdml == null) {
                insertGsdml = new SQLiteCommand(con);
                insertGsdml.CommandText = "insert into gsdml (vendorID, deviceID, filename, fileDate) values (:vendorID, :deviceID, :filename, :fileDate)";
                insertGsdml.Prepare();
                insertGsdml.Parameters.Add("vendorID", DbType.UInt16);
                insertGsdml.Parameters.Add("deviceID", DbType.UInt16);
                insertGsdml.Parameters.Add("filename", DbType.String);
                insertGsdml.Parameters.Add("fileDate", DbType.DateTime);
            }
            this.insertGsdml.Parameters["vendorID"].Value = vendorID;
            this.insertGsdml.Parameters["deviceID"].Value = deviceID;
            this.insertGsdml.Parameters["filename"].Value = filename;
            this.insertGsdml.Parameters["fileDate"].Value = fileDate;
            int count = insertGsdml.ExecuteNonQuery();
            GsdmlEntry newEntry = new GsdmlEntry();
            // LastInsertRowId belongs to the connection, so it must be read right after this
            // insert and before any other insert on the same connection. If SQLite assigned row id
            // 7, gsdmlID becomes 7.
            newEntry.gsdmlID = (int) con.LastInsertRowId;
            newEntry.deviceID = deviceID;
            newEntry.vendorID = vendorID;
            newEntry.filename = filename;
            return newEntry;
        }
        #endregion
    }
}
