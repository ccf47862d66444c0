/*
 * Describes EtherCAT process data objects (PDOs) and the entries mapped into them, and exposes
 * both through the editor interfaces as read-only properties. A PDOITEM owns a list of
 * PDOITEMENTRY objects plus header data such as type, index, sync manager and flags. Cloning
 * copies a PDOITEM field by field and gives it a fresh PDOITEMENTRY for each source entry. The
 * equality checks first compare the excluded indices and each entry in list order, then the PDO
 * header through CompareItem. Optional flags let callers leave name, sync manager, config index or
 * logical-parameter state out of the comparison.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
	/// One mapped object inside a PDO: its object index, subindex, size, offset, name and data
	/// type, plus the variables, comments and IEC addresses attached to it.
	/// </summary>
	public class PDOITEMENTRY : PELTELOR.ElreVia.DeviceEditorEthercat.IECATPdoItemEntry
	{
		/// <summary>
		/// Index as compared and reported; uiIndexWithoutSlot is kept next to it but is not used by
		/// IsEqual.
		/// </summary>
		internal uint uiIndex;
		internal uint uiIndexWithoutSlot;
		internal ushort usSubIndex;
		internal uint uiSize;
		internal uint uiOffs;

		internal string sName = String.Empty;
		internal string sDataType = String.Empty;
		internal Utilities.LDictionary<string, string> _dictMappingVariable = new Utilities.LDictionary<string, string>();
		internal Utilities.LDictionary<string, string> _dictComments = new Utilities.LDictionary<string, string>();
		internal bool bDependOnSlot;
		internal bool bDependOnSlotGroup;
		internal bool bAlwaysMapping;
		internal DeviceObject.AlwaysMappingMode mappingMode;
		internal Utilities.LDictionary<string, string> _dictManualIecAddress = new Utilities.LDictionary<string, string>();
		internal string _stIecAddress = String.Empty;
		internal bool bEntryFromDevDesc;
		internal Utilities.LList<long> liChannelParameterId = new Utilities.LList<long>();
		internal byte SwapData
        {
            get;set;
        }
		internal bool bHiddenChannel;

		public PDOITEMENTRY()
		{
		}

        /// <summary>
        /// Interface implementation.
        /// </summary>
        public uint Index
        {
            get { return uiIndex; }
        }

        /// <summary>
        /// Interface implementation.
        /// </summary>
        public byte SubIndex
        {
            // The subindex is stored as ushort but narrowed to byte here, so only the low 8 bits
            // survive; for example 256 would be reported as 0.
            get { return (byte)usSubIndex; }
        }

        /// <summary>
        /// Interface implementation.
        /// </summary>
		public string Name
		{
			get { return sName; }
		}

        /// <summary>
        /// Interface implementation.
        /// </summary>
        public string DataType
        {
            get { return sDataType; }
        }

        /// <summary>
        /// Interface implementation.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, string> MappedVariable
        {
            // Returns the live dictionary rather than a copy, so changes made through the
            // interface reach this entry.
            get { return _dictMappingVariable; }
        }

        /// <summary>
        /// Interface implementation.
        /// </summary>
        public string IECAddress
        {
            get { return _stIecAddress; }
        }


		/// <summary>
		/// Copies every field from original into this instance except SwapData. The target's
		/// dictionaries are added to rather than cleared, so it is meant to be a newly constructed
		/// entry, as in PDOITEM.Clone.
		/// </summary>
		public void Clone(PDOITEMENTRY original)
		{
			this.uiIndex = original.uiIndex;
			this.uiIndexWithoutSlot = original.uiIndexWithoutSlot;
			this.usSubIndex = original.usSubIndex;
			this.uiSize = original.uiSize;
			this.uiOffs = original.uiOffs;
			this.sName = original.sName;
			this.sDataType = original.sDataType;
			// Mapping variables and manual IEC addresses are copied with Add, while comments below
			// are written through the indexer so a repeated key overwrites the earlier value.
			foreach (KeyValuePair<string,string> kvp in original._dictMappingVariable) {
				this._dictMappingVariable.Add(kvp.Key,kvp.Value);
			}
			foreach (KeyValuePair<string,string> kvp in original._dictComments) {
				this._dictComments[kvp.Key] = kvp.Value; // allow multiple keys with same language
			}
			this.bDependOnSlot = original.bDependOnSlot;
			this.bDependOnSlotGroup = original.bDependOnSlotGroup;
			this.bAlwaysMapping = original.bAlwaysMapping;
			this.mappingMode= original.mappingMode;
			foreach (KeyValuePair<string,string> kvp in original._dictManualIecAddress) {
        		this._dictManualIecAddress.Add(kvp.Key,kvp.Value);	
        	}
       		this._stIecAddress = original._stIecAddress;
       		this.bEntryFromDevDesc = original.bEntryFromDevDesc;
       		this.bHiddenChannel = original.bHiddenChannel;
       		// The channel parameter list is assigned by reference, so the clone and the original
       		// hold the same list object.
       		this.liChannelParameterId = original.liChannelParameterId;
		}
		
		/// <summary>
		/// Treats two entries as equal when index, subindex, size, offset, data type and (unless
		/// bIgnoreName) name match. Mappings, comments, IEC addresses and the slot flags are not
		/// compared.
		/// </summary>
		public bool IsEqual(PDOITEMENTRY compare, bool bIgnoreName)
		{
			if (this.uiIndex != compare.uiIndex) return false;
			if (this.usSubIndex != compare.usSubIndex) return false;
			if (this.uiSize != compare.uiSize) return false;
			if (this.uiOffs != compare.uiOffs) return false;
			if (!bIgnoreName) {
				if (this.sName != compare.sName) return false;
			}
			if (this.sDataType != compare.sDataType) return false;
			
			return true;
		}
	}

    /// <summary>
    /// A single PDO with its header data and the ordered list of mapped entries in Entry.
    /// </summary>
    public class PDOITEM : PELTELOR.ElreVia.DeviceEditorEthercat.IECATPdoItem
    {
        internal int iPdoEntryCount;
        internal List<uint> Exclude = new List<uint>();
        internal List<PDOITEMENTRY> Entry = new List<PDOITEMENTRY>();
        internal PDOTYPE Type;
        internal uint uiIndex;
        internal uint uiIndexWithoutSlot;
        internal string sName;
        internal bool bFixed;
        internal bool bMandatory;
        internal bool bVirtual;
        /// <summary>
        /// The sync manager fields and iConfigIndex start at -1, and lParameterId also starts at
        /// -1, until they are assigned.
        /// </summary>
        internal int iSm = -1;
        internal int iExpectedSm = -1;
        internal int iSyncUnit;
        internal int iConfigIndex = -1;
        internal bool bNoChannels;
        internal bool bDependOnSlot;
        internal bool bDependOnSlotGroup;
        internal bool bIsLogicalParameter;
        internal bool bIsMappingVisable;
        internal bool bOverwrittenByModule;
        internal bool bOverwrittenByModuleDefined;
        internal bool bSafetyPDOTypeMaster;
        internal bool bSafetyPDOTypeSlave;
        internal bool bIsMDPModule;
        internal uint uiModuleNumber;
        internal Guid moduleGuid = Guid.Empty;
        internal long lParameterId = -1;
        internal bool bIsAlignment;
        

        /// <summary>Interface implementation.</summary>
        public uint Index
        {
            get { return uiIndex; }
        }

        /// <summary>Interface implementation.</summary>
        public DeviceEditorEthercat.ECATPdoType PdoType
        {
            // Casts the internal PDOTYPE to the interface enum, so both enums must keep the same
            // underlying values for the result to be meaningful.
            get { return (DeviceEditorEthercat.ECATPdoType)this.Type; }
        }

        /// <summary>Interface implementation.</summary>
        public bool Mandatory
        {
            get { return bMandatory; }
        }

        /// <summary>Interface implementation.</summary>
        public bool Fixed
        {
            get { return bFixed; }
        }

        /// <summary>Interface implementation.</summary>
        public bool Virtual
        {
            get { return bVirtual; }
        }

        /// <summary>Interface implementation.</summary>
        public Guid ModuleGuid
        {
            get { return moduleGuid; }
        }

        /// <summary>Interface implementation.</summary>
        public string Name
        {
            get { return sName; }
        }

        /// <summary>Interface implementation.</summary>
		public IList<DeviceEditorEthercat.IECATPdoItemEntry> MappedItems
		{
        	// Builds a new list on each call, so adding or removing items does not change Entry,
        	// but the items are the same PDOITEMENTRY objects that this PDO holds.
        	get 
        	{ 
        		Utilities.LList<DeviceEditorEthercat.IECATPdoItemEntry> lstTemp = new Utilities.LList<DeviceEditorEthercat.IECATPdoItemEntry>();
				lstTemp.AddRange(this.Entry);
				return lstTemp;
        	}
        }
        
        #region PDO handling
		/// <summary>
		/// Returns an independent copy: a new PDOITEM filled by Clone(PDOITEM), whose entries are
		/// new objects too.
		/// </summary>
		internal PDOITEM Clone()
		{
			PDOITEM stClonePdo = new PDOITEM();
			stClonePdo.Clone(this);
			return stClonePdo;
		}

		/// <summary>
		/// Overwrites this PDO's state with original's. Exclude and Entry are cleared first, so
		/// calling it on an existing PDO replaces rather than appends; a null list on original
		/// leaves the target list empty.
		/// </summary>
		public void Clone(PDOITEM original)
		{
			iPdoEntryCount = original.iPdoEntryCount;
			this.Type = original.Type;
			this.uiIndex = original.uiIndex;
			this.uiIndexWithoutSlot = original.uiIndexWithoutSlot;
			this.sName = original.sName;
			this.Exclude.Clear();
			if (original.Exclude != null) {
				foreach (uint num in original.Exclude) this.Exclude.Add(num);
			}
			this.Entry.Clear();
			if (original.Entry != null) {
				// Each entry is cloned into a new PDOITEMENTRY so later edits to the copy's
				// entries do not reach the original.
				foreach (PDOITEMENTRY stOrig in original.Entry) {
					PDOITEMENTRY stNewEntry = new PDOITEMENTRY();
					stNewEntry.Clone(stOrig);
					this.Entry.Add(stNewEntry);
				}
			}
			this.bFixed = original.bFixed;
			this.bMandatory = original.bMandatory;
			this.bVirtual = original.bVirtual;
			this.iSm = original.iSm;
			this.iExpectedSm = original.iExpectedSm;
			this.iSyncUnit = original.iSyncUnit;
			this.iConfigIndex = original.iConfigIndex;
			this.bNoChannels = original.bNoChannels;
			this.bDependOnSlot = original.bDependOnSlot;
			this.bDependOnSlotGroup = original.bDependOnSlotGroup;
			this.bIsLogicalParameter = original.bIsLogicalParameter;
			this.bOverwrittenByModule = original.bOverwrittenByModule;
			this.bOverwrittenByModuleDefined = original.bOverwrittenByModuleDefined;
			this.bSafetyPDOTypeMaster = original.bSafetyPDOTypeMaster;
			this.bSafetyPDOTypeSlave = original.bSafetyPDOTypeSlave;
			this.bIsMDPModule = original.bIsMDPModule;
			this.uiModuleNumber = original.uiModuleNumber;
			this.moduleGuid = original.moduleGuid;
			this.bIsAlignment = original.bIsAlignment;
			this.lParameterId = original.lParameterId;
		}

		/// <summary>
		/// Compares two objects of this class.
		/// </summary>
		/// <param name="compare">objects to compare this one to</param>
		/// <returns>true if identical</returns>
		public bool IsEqual(PDOITEM compare)
		{
			// Strict comparison: none of the optional fields is ignored.
			return IsEqual(compare, false, false, false, false);
		}

        /// <summary>
        /// Compares to objects of this class. Ignore SM if flag is true.
        /// </summary>
        /// <param name="compare">objects to compare this one to</param>
        /// <param name="bIgnoreSm">true to ignore sm while compare objects</param>
        /// <returns>true if identical</returns>
        public bool IsEqual(PDOITEM compare, bool bIgnoreSm, bool bIgnoreName = false, bool bIgnoreConfigIndex = false, bool bIgnoreLogicalParameter = false)
        {
            // Checks the list-based state before the header. Exclude and Entry must match element
            // by element in the same order, so the same items in a different order count as
            // different.
            if (this.iPdoEntryCount != compare.iPdoEntryCount) return false;

            if (this.Exclude.Count != compare.Exclude.Count) return false;
            for (int i = 0; i < this.Exclude.Count; i++)
            {
                if (this.Exclude[i] != compare.Exclude[i]) return false;
            }
            
            if (this.Entry.Count != compare.Entry.Count) return false;
            for (int i = 0; i < this.Entry.Count; i++)
            {
                // bIgnoreName is passed on to every entry, but bIgnoreSm only affects the PDO
                // header check in CompareItem.
                if (this.Entry[i].IsEqual(compare.Entry[i], bIgnoreName) == false) return false;
            }

            return CompareItem(compare, bIgnoreSm, bIgnoreName, bIgnoreConfigIndex, bIgnoreLogicalParameter);
        }

		/// <summary>
		/// Compares header fields only: type, index, fixed, mandatory, virtual and no-channels
		/// flags, plus name, sync manager, config index and logical-parameter flag unless their
		/// ignore flags are set. Entries, excludes, iExpectedSm, iSyncUnit, slot and module data
		/// are not compared here. For example, two PDOs that differ only in iSm compare equal when
		/// bIgnoreSm is true.
		/// </summary>
		internal bool CompareItem(PDOITEM compare, bool bIgnoreSm, bool bIgnoreName = false, bool bIgnoreConfigIndex = false, bool bIgnoreLogicalParameter = false)
		{
			if (this.Type != compare.Type) return false;
			if (this.uiIndex != compare.uiIndex) return false;
            if (bIgnoreName == false)
            {
                if (this.sName != compare.sName) return false;
            }
			if (this.bFixed != compare.bFixed) return false;
            if (this.bMandatory != compare.bMandatory) return false;
            if (this.bVirtual != compare.bVirtual) return false;
            if (bIgnoreSm == false)
            {
                if (this.iSm != compare.iSm) return false;
            }
            if (bIgnoreConfigIndex == false)
            {
                if (this.iConfigIndex != compare.iConfigIndex) return false;
            }
			if (this.bNoChannels != compare.bNoChannels) return false;
            
            if (bIgnoreLogicalParameter == false)
            {
                if (this.bIsLogicalParameter != compare.bIsLogicalParameter) return false;
            }
            

			return true;
		}
        #endregion

	}
}
