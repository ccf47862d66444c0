using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	#region ICanEdsFile
	/// <summary>
	/// Reads a device description file and answers object dictionary queries for it and its
	/// modules.
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ICanEdsFile
	{
		/// <summary>
		/// Loads the description from the stream; the path names the source file. All other members
		/// rely on this call having been made first.
		/// </summary>
		void CanEdsFile(System.IO.Stream stream, string stFilePath);

		/// <summary>
		/// Count of modules the description offers; together with HasModules it bounds the module
		/// numbers passed to the module queries.
		/// </summary>
		int GetNrOfSupportedModules();
		bool HasModules {get;}
		string GetProductName();
		string GetProductNameOfModule(int modulnr);		
		int GetNrOfSupportedObjects(int iSubModule);		
		/// <summary>
		/// iEntry runs from zero up to GetNrOfSupportedObjects of the same module.
		/// </summary>
		int GetObjectIndexModule(int iSubModule, int iEntry);
		Hashtable Modules { get; }
				
		/* support of geninfo_bjects nr, greater 0x1000 */
		int GetObjectModuleCount(int iSubModule, int iIndex, out bool	bDataInBit);

		/* access functions for object dictionary */
		bool HasObject(int nIndex, int nSubIndex);
		/// <summary>
		/// pszDefault is returned in its parsed form when the entry or its value is absent, so
		/// callers always get a number.
		/// </summary>
		int ReadIntValue(int nIndex, int nSubIndex, string	pszDefault);
		/// <summary>
		/// Kept only so existing callers still compile; new code reads the data type through
		/// GetDataTypeIndex.
		/// </summary>
		[Obsolete("GetDataType method is obsolete. Use GetDataTypeIndex.")]
		int GetDataType(int nIndex, int nSubIndex);
		/// <summary>
		/// Index into the object dictionary's data type area rather than a type of the editor's
		/// language model.
		/// </summary>
		int GetDataTypeIndex(int nIndex, int nSubIndex);
		/// <summary>
		/// The limits are read as int; for text values use the string limit members of
		/// ICanEdsFile5.
		/// </summary>
		int GetHighLimit(int nIndex, int nSubIndex);
		int GetLowLimit(int nIndex, int nSubIndex);
		string GetDefaultValue(int nIndex, int nSubIndex);
		string GetValue(int nIndex, int nSubIndex);
		int GetAccessType(int nIndex, int nSubIndex);
		string GetAccessTypeString(int nIndex, int nSubIndex);
		/// <summary>
		/// True when the entry may be placed in a process data object mapping.
		/// </summary>
		bool GetPDOMapping(int nIndex, int nSubIndex);
		int GetParameterIntValue(int nIndex, int nSubIndex);
		string GetParameterName(int nIndex, int nSubIndex);
		/// <summary>
		/// With bAllowGaps the count covers gaps in the sub-index range rather than only entries
		/// present.
		/// </summary>
		int GetSubNumber(int nIndex, bool bAllowGaps);

		/* class/section specific functions */
		uint GetNrOfRXPDO();
		uint GetNrOfTXPDO();		
		/// <summary>
		/// Returns the index of the iNum-th object found between the two bounds.
		/// </summary>
		uint GetObjectIndexInRange(int nLowerBound, int nUpperBound, int iNum);
		/// <summary>
		/// str is passed by reference and may be changed while its number base is detected.
		/// </summary>
		int GetBase(ref string str);

		/// <summary>
		/// Property form of the object count for the whole description.
		/// </summary>
		int NbrSupportedObjects { get; }
	}
	#endregion

	#region ICanEdsFile2
	/// <summary>
	/// Each numbered interface extends the previous one, so existing implementations of older
	/// interfaces stay valid.
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ICanEdsFile2 : ICanEdsFile
	{
		/// <summary>
		/// Fixed objects are always present in a module, while the other module objects are
		/// optional.
		/// </summary>
		int GetNrOfFixedObjects(int iSubModule);
		int GetFixedObjectModule(int iSubModule, int iEntry);
		string GetObjectName(int nIndex, int nSubIndex);
		
		/// <summary>
		/// Tells whether the file is a configuration file holding concrete device settings or a
		/// plain description; the DCF members below make sense only for the former.
		/// </summary>
		bool IsCANopenDCF {get;}
		bool IsCANopenEDS {get;}

		/// <summary>
		/// Node address stored in the configuration file; one byte wide.
		/// </summary>
		byte DCFGetNodeId();
		ushort DCFGetBaudrate();
		string DCFGetNodeName();
		bool DCFHasModuleList();
		/// <summary>
		/// Call only when DCFHasModuleList returns true.
		/// </summary>
		List<ushort> DCFGetModuleList();
	}
	#endregion

	#region ICanEdsFile3
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ICanEdsFile3 : ICanEdsFile2
	{
		/// <summary>
		/// One entry per server channel, each holding that channel's access rights.
		/// </summary>
		List<int> GetSDOServerChannelAccessRights();
	}
	#endregion

	#region ICanEdsFile4
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ICanEdsFile4 : ICanEdsFile3
	{
		/// <summary>
		/// Maps a module identification number to the module number used by the module queries.
		/// </summary>
		int GetModuleIdByIdentNr(ushort uiIdentNumber);
	}
	#endregion

	#region ICanEdsFile5
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ICanEdsFile5 : ICanEdsFile4
	{
		//
		//  Versions of the functions GetPDOMapping, GetAccessType, GetDataTypeIndex, GetDefaultValue,
		//  GetParameterName, GetSubNumber, GetValue, HasObject and GetObjectName that contains index and subindex.
		//
		bool GetPDOMapping(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		/// <summary>
		/// Module-aware overloads; iModule picks the module, and bSubExtends tells whether the
		/// sub-index is extended for modules.
		/// </summary>
		int GetAccessType(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		int GetDataTypeIndex(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		string GetDefaultValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		string GetParameterName(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		int GetSubNumber(int nIndex, int iModule, bool bAllowGaps);
		string GetValue(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		bool HasObject(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		string GetObjectName(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		// High and low limit for strings
		string GetHighLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
		/// <summary>
		/// String forms of the limits, for values the int limits cannot hold.
		/// </summary>
		string GetLowLimitString(int nIndex, int nSubIndex, int iModule, bool bSubExtends);
	}
	#endregion

	#region ICanEdsFile6
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ICanEdsFile6 : ICanEdsFile5
	{
		/// <summary>
		/// Unlike GetModuleIdByIdentNr this returns every module with the given identification
		/// number.
		/// </summary>
		IList<ushort> GetModuleIdsByIdentNr(ushort usIdentNumber);

		// ProductRevison Access Function
		// @return true if device has product revision
		bool GetProductRevision(out uint uiProductRevision);

		// FileVersion Access Function
		// @return true if device has file version
		bool GetFileVersion(out byte byFileVersion);
		/// <summary>
		/// Like the members above, the out value is meaningful only when true is returned.
		/// </summary>
		bool GetFileRevision(out byte byFileRevision);
	}
	#endregion

    #region ICanEdsFile7
    [ElreVia.Core.Components.ReleasedInterface]
    public interface ICanEdsFile7 : ICanEdsFile6
	{
        /// <summary>
        /// Returns the extension info byte of an object within a module.
        /// </summary>
        byte GetObjectExtendInfo(int iSubModule, int iIndex);
    }
    #endregion

    #region ICanEdsFile8
    /// <summary>
    /// Adds an unsigned read for values that do not fit into ReadIntValue's int result.
    /// </summary>
    [ElreVia.Core.Components.ReleasedInterface]
    public interface ICanEdsFile8 : ICanEdsFile7
	{
        /// <summary>
        /// returns the optimal data type according to its value
        /// </summary>
        uint ReadUIntValue(int nIndex, int nSubIndex, string pszDefault);
    }
    #endregion

	#region ISDO
	/// <summary>
	/// Class which holds all necessary informationen for an SDO
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ISDO
	{
		/// <summary>
		/// Sets/Gets the SDO-Object-Index
		/// </summary>
		uint Index { get; set;}
		
		/// <summary>
		/// Sets/Gets the SDO-Object-SubIndex
		/// </summary>
		ushort SubIndex { get; set;}
		
		/// <summary>
		/// Sets/Gets the type of the data, which will be transfered in the SDO
		/// </summary>
		TypeClass DataType { get; set; }
		
		/// <summary>
		/// Sets/Gets the SDOType (Implicit related to state during start),
		/// or can be created in every state with manual transferring of the SDO
		/// </summary>
		SDOType	Type { get; set; }

		/// <summary>
		/// Sets/Gets the name of the SDO, which will be shown in mapping dialog
		/// </summary>
		string Name	{ get; set; }

		/// <summary>
		/// Value, which should be written by this SDO
		/// </summary>
		string Value { get; set; }

		/// <summary>
		/// Sets/Gets the comment, which will be shown in the mapping dialog
		/// </summary>
		string Comment { get; set; }

		/// <summary>
		/// Sets/Gets if a error should cause an abort 
		/// if SDO transfering had an error
		/// </summary>
		bool AbortIfError { get; set; }

		/// <summary>
		/// Sets/Gets if a error should cause a jump to a specific line
		/// if SDO transfering had an error
		/// </summary>
		bool JumpToLineIfError { get; set; }

		/// <summary>
		/// Gets the line number to jump to if SDO transfering 
		/// has had an error
		/// </summary>
		uint JumpToLine { get; }
	}
	#endregion

	#region ISDOManager
	/// <summary>
	/// Interface to configure the CANopen device and save/load SDO-configuration
	/// for devices.
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface ISDOManager
	{
		///<summary> Sets/Gets the IMetaObjekt of the device which is configured and where
		/// the SDOs are belong to and are saved.
		///</summary>
		IMetaObject MetaObject { get; set; }

		///<summary>
		/// Creates an ISDO which is needed to save SDO-Configuration 
		/// (for devices) SaveSDOs()
		///</summary>
		///<para name="uiIndex"> index of the SDO</para>
		///<para name="usSubIndex"> subindex of the SDO</para>
		///<para name="stName"> name which should be displayed in SDO configuration dialog</para>
		///<para name="DataType"> 
		///		type of the SDO, will be converted to DataTypeIndex, which will be 
		///		written with the SDO and shown in the CANopen-Mapping dialog
		///</para>
		///<para name="stValue"> value, which should be written with the SDO</para>
		ISDO CreateSDO(uint uiIndex, ushort usSubIndex, 
					   string stName, TypeClass DataType, 
					   string stValue);

		///<summary>
		/// Creates an ISDO which is needed to save SDO-Configuration 
		/// (for devices) SaveSDOs()
		///</summary>
		///<para name="uiIndex"> index of the SDO</para>
		///<para name="usSubIndex"> subindex of the SDO</para>
		///<para name="stName"> name which should be displayed in SDO configuration dialog</para>
		///<para name="DataType"> 
		///		type of the SDO, will be converted to DataTypeIndex, which will be 
		///		written with the SDO and shown in the CANopen-Mapping dialog
		///</para>
		///<para name="stValue"> value, which should be written with the SDO</para>
		///<para name="eType">type of the SDO marks, if it should be sent automatically 
		///     on preop or on operational, or should be transferred manually 
		///     with user interaction</para>
		ISDO CreateSDO(uint uiIndex, ushort usSubIndex, 
					   string stName, TypeClass DataType,
					   string stValue, SDOType eType);

		///<summary>
		/// Loads all SDOs of the object, which is set in Property MetaObject
		///</summary>
		IList<ISDO> LoadSDOs();

		///<summary>
		/// Saves all SDOs of the object, which is set in Property MetaObject
		///</summary>
		///<para name="lSDOs">
		///		list of SDOs, which should be saved for the MetaObject
		///</para>
		void SaveSDOs(IList<ISDO> lSDOs);
	}
	#endregion

	#region IPDO
	/// <summary>
	/// Class which holds all necessary informationen for a PDO with its mapping.
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface IPDO
	{
		/// <summary>
		/// Returns the comm index of the PDO object
		/// </summary>
		uint CommunicationIndex { get; }

		/// <summary>
		/// Returns the name of the PDO which will be shown in mapping dialog
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Returns the COB-ID object of the PDO
		/// </summary>
		IPDOCOBID COBID { get; }
				
		/// <summary>
		/// Sets/Gets the event time of the PDO, which will be set on setting
		/// transmission type to 0xFE
		/// </summary>
		uint EventTime { get; set;}

		/// <summary>
		/// Returns the length of the whole PDO, sum of all PDO mapping lengths
		/// </summary>
		uint Length { get; }

		/// <summary>
		/// Returns the PDO type
		/// </summary>
		PDOType eType { get; }

		/// <summary>
		/// Sets/Gets intervall time of the PDO
		/// </summary>
		uint InhibitTime { get; set;}

		/// <summary>
		/// Sets/Gets the transmission type of the PDO, which will depends on
		/// tasks, on which the PDO should be set and read, with
		/// internal functions in PLC.
		/// </summary>
		ushort TransmissionType { get; set;}

		/// <summary>
		/// Sets/Gets the state if PDO is processing by CANopen Manager or internal via ElreVia
		/// </summary>
		bool ProcessByCANopenManager { get; set;}

		/// <summary>
		/// Returns a list of all PDO mappings of this PDO
		/// </summary>
		IList<IPDOMapping> Mapping { get;}
	}
	#endregion

	#region IPDOCOBID
	/// <summary>
	/// COB-ID of a process data object, split into its parts; the Enabled flag maps to bit 31 of
	/// the stored value.
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface IPDOCOBID
	{
		/// <summary>
		/// Set/Get the custom formula/VarName for the CanMngr
		/// </summary>
		string	COBIDFormula { get; set; }

		/// <summary>
		/// Enables/disables the PDO. If the PDO is disabled, then the bit 31
		/// in COB ID is set, e.g. value read is canid + 0x80000000.
		/// </summary>
		bool Enabled { get; set; }

		/// <summary>
		/// true if PDO can be changed via RTR-frame
		/// </summary>
		bool RTR { get; set;	 }

		/// <summary>
		/// The CAN-ID used as COB-ID
		/// </summary>
		uint CANID { get; set;	  }
	}

	/// <summary>
	/// Extension for IPDOCOBID with informations about the location of the COB-ID in the eds-file
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface IPDOCOBID2 : IPDOCOBID
	{
		/// <summary>
		/// Returns if the COB ID is predefined and can't be changed
		/// </summary>
		bool IsReadOnly { get; }

		/// <summary>
		/// The value as it is defined in the eds-file
		/// </summary>
		uint Value { get; set;	  }
	}
	#endregion

	#region IPDOMapping
	/// <summary>
	/// Class which holds all necessary informationen for the mapping of a PDO.
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface IPDOMapping
	{
		/// <summary>
		/// Returns the name of the mapped object
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Sets/Gets the index of the mapped object
		/// </summary>
		uint Index { get; set; }
		/// <summary>
		/// Sets/Gets the subindex of the mapped object
		/// </summary>
		ushort SubIndex { get; set; }
		/// <summary>
		/// Sets/Gets the length in bit of the mapped object
		/// </summary>
		uint BitLength { get; set; }
	}
	#endregion

	#region IPDOManager
	/// <summary>
	/// Interface which reads and saves PDOs and their mapping of CANopen
	/// devices for e.g. showing the configuration in PDO dialog.
	/// </summary>
	[ElreVia.Core.Components.ReleasedInterface]
	public interface IPDOManager
	{
		///<summary>
		/// Sets/Gets the IMetaObject of the object which contains PDOs and 
		/// their mappings in its subvariables.
		///</summary>
		IMetaObject MetaObject { get; set; }

		///<summary>
		/// Creates an IPDO object with given type on given index in Object
		/// Dictionary can be used for editing/adding a PDO.
		///</summary>
		IPDO CreatePDO(PDOType eType, uint uiIndex);

		///<summary>/// Creates an IPDOMapping object with given object index
		/// subindex and bitlength which can be used for editing/adding a 
		/// PDO mapping.
		///</summary>
		IPDOMapping CreateMapping(uint uiIndex, ushort usSubIndex,
								  uint uiBitLength);

		///<summary>
		/// Load all PDOs and their mapping of given type from the object,
		/// which can be set in the Property MetaObject
		///</summary>
		IList<IPDO> LoadPDOs(PDOType eType);
				
		///<summary>
		/// Save all PDOs and their mapping of given type to the object,
		/// which can be set in the Property MetaObject
		///</summary>
		void SavePDOs(PDOType eType, IList<IPDO> lPDOs);
	}
	#endregion
}
