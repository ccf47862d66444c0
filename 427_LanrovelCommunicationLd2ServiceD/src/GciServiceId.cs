namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;

/// <summary>
/// Values are the service bytes sent in the header. Services without GciSupport have no capability
/// bit and cannot be found through the supported-services masks.
/// </summary>
public enum GciServiceId : byte
{
	/// <summary>
	/// No service id defined or valid
	/// </summary>
	None = 0,
	
	/// <summary>
	/// Sets or removes the gci-2 idx flag that the corresponding gci bit is a byte only
	/// </summary>
	[GciSupport(GciParameterSlot.P4, 0x01)]
	IsIdxDevice = 0xE7,

	/// <summary>
	/// Logon to device
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x01)]
	DevLogin = 0x80,

	/// <summary>
	/// Logoff from device
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x02)]
	DevLogout = 0x81,

	/// <summary>
	/// Reads a parameter
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x04)]
	ParameterRead = 0x82,

	/// <summary>
	/// Writes a parameter
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x08)]
	ParameterWrite = 0x83,

	/// <summary>
	/// Read parameter information dynamically by name or index
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x10)]
	ParameterGetInfo = 0x84,

	/// <summary>
	/// Restore the default value for a single parameter (also directory element) at the device-internal RAM
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x20)]
	ParameterSetDef = 0x85,

	/// <summary>
	/// Restore to the default value all parameters at the device-internal RAM
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x40)]
	ParameterSetDefAll = 0x86,

	/// <summary>
	/// Stores all parameters in the flash-memory
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x80)]
	ParameterSaveAll = 0x87,

	/// <summary>
	/// Reloads all parameters from flash-memory into the device RAM memory
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x100)]
	ParameterLoadAll = 0x88,

	/// <summary>
	/// Reads information about the memory blocks of the device
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x200)]
	ParameterBlockActive = 0x89,

	/// <summary>
	/// Locks a specific memory block to avoid write access
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x400)]
	ParameterLock = 0x8A,

	/// <summary>
	/// Unlocks the specific memory block for write access
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x800)]
	ParameterUnlock = 0x8B,

	/// <summary>
	/// Disables the write access to the selected memory block for a limited time
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x1000)]
	ParameterWriteDisable = 0x8C,

	/// <summary>
	/// Enables the write access to the selected memory block
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x2000)]
	ParameterWriteEnable = 0x8D,

	/// <summary>
	/// The file services take P1 bits 0x4000 through 0x100000 in turn.
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x4000)]
	FileOpen = 0x8E,

	[GciSupport(GciParameterSlot.P1, 0x8000)]
	FileClose = 0x8F,

	[GciSupport(GciParameterSlot.P1, 0x10000)]
	FileRead = 0x90,

	[GciSupport(GciParameterSlot.P1, 0x20000)]
	FileWrite = 0x91,

	[GciSupport(GciParameterSlot.P1, 0x40000)]
	FileDelete = 0x92,

	[GciSupport(GciParameterSlot.P1, 0x80000)]
	FileStart = 0x93,

	[GciSupport(GciParameterSlot.P1, 0x100000)]
	FileFSeek = 0x94,

	/// <summary>
	/// Gets the date and time of day synchronization from the device
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x200000)]
	TimeGet = 0x95,

	/// <summary>
	/// Sets the date and time of day synchronization to the device
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x400000)]
	TimeSet = 0x96,

	/// <summary>
	/// Inhibits the triggering of the specific device function (ParameterRead, ParameterWrite only)
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x800000)]
	ErrSetFail = 0x97,

	/// <summary>
	/// Gets the current setting of failure inhibition from the device
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x1000000)]
	ErrGetFail = 0x98,

	/// <summary>
	/// P1 bits continue one per service up to 0x80000000 on GetLogText, which fills all 32 bits of
	/// slot P1.
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x2000000)]
	Maintenance = 0x99,

	[GciSupport(GciParameterSlot.P1, 0x4000000)]
	FileGetSize = 0x9A,

	/// <summary>
	/// Before ParameterGetFirstIndex can be used, the server needs to create a list of all existing parameters in GDC
	/// Once this is filled after the FirstIndex, it is updated on further reads
	/// </summary>
	[GciSupport(GciParameterSlot.P1, 0x8000000)]
	ParameterGetFirstIndex = 0x9B,

	[GciSupport(GciParameterSlot.P1, 0x10000000)]
	ParameterGetLastIndex = 0x9C,

	[GciSupport(GciParameterSlot.P1, 0x20000000)]
	ParameterGetNextIndex = 0x9D,

	[GciSupport(GciParameterSlot.P1, 0x40000000)]
	ParameterGetPrevIndex = 0x9E,

	[GciSupport(GciParameterSlot.P1, 0x80000000)]
	GetLogText = 0x9F,

	/// <summary>
	/// Numbering starts again at bit 0x01 in slot P2.
	/// </summary>
	[GciSupport(GciParameterSlot.P2, 0x01)]
	GetLogLineByIndex = 0xA0,

	[GciSupport(GciParameterSlot.P2, 0x02)]
	Gateway = 0xA1,

	[GciSupport(GciParameterSlot.P2, 0x04)]
	GatewayEnableChannel = 0xA2,

	[GciSupport(GciParameterSlot.P2, 0x08)]
	GatewayDisableChannel = 0xA3,
	
	/// <summary>
	/// Gets the file path for the requested application handle and file type
	/// </summary>
	[GciSupport(GciParameterSlot.P2, 0x10)]
	FileGetPath = 0xA4,

	/// <summary>
	/// Converts a CANopen profile index to the corresponding menu entry's CANopen code number
	/// </summary>
	[GciSupport(GciParameterSlot.P2, 0x20)]
	ProfileIndexToCodeNumber = 0xA5,

	/// <summary>
	/// PDO mapping has changed, settings must be re-read before next PDO communication
	/// </summary>
	[GciSupport(GciParameterSlot.P2, 0x40)]
	PdoMapChanged = 0xA6,

	/// <summary>
	/// No GciSupport attribute, so this service has no capability bit.
	/// </summary>
	GetMenuFile = 0xA7,

	GetCommandStatus = 0xA8,

	[GciSupport(GciParameterSlot.P2, 0x80)]
	FileMakeDir = 0xA9,

	[GciSupport(GciParameterSlot.P2, 0x100)]
	FileRemoveDir = 0xAA,

	[GciSupport(GciParameterSlot.P2, 0x200)]
	FileChangeDir = 0xAB,

	[GciSupport(GciParameterSlot.P2, 0x400)]
	FileReadDirStart = 0xAC,

	[GciSupport(GciParameterSlot.P2, 0x800)]
	FileReadDirNext = 0xAD,

	[GciSupport(GciParameterSlot.P2, 0x1000)]
	FileCloseDir = 0xAE,

	[GciSupport(GciParameterSlot.P2, 0x2000)]
	MemUsage = 0xAF,

	[GciSupport(GciParameterSlot.P2, 0x4000)]
	GetSizeDir = 0xB0,

	[GciSupport(GciParameterSlot.P2, 0x8000)]
	ParameterWriteProtected = 0xB1,

	[GciSupport(GciParameterSlot.P2, 0x10000)]
	LoginExclusiveAccess = 0xB2,

	[GciSupport(GciParameterSlot.P2, 0x20000)]
	LogoutExclusiveAccess = 0xB3,

	/// <summary>
	/// Sets the device into low consumption mode
	/// </summary>
	EnterEnergySaving = 0xB8,

	/// <summary>
	/// Resets the device into high consumption mode
	/// </summary>
	ExitEnergySaving = 0xB9,

	/// <summary>
	/// Reads a block of multiple parameters
	/// </summary>
	[GciSupport(GciParameterSlot.P2, 0x40000)]
	ParameterReadBlock = 0xD0,

	/// <summary>
	/// Gets the segment size for relative parameter addressing from the server
	/// </summary>
	[GciSupport(GciParameterSlot.P2, 0x80000)]
	GetSegmentSize = 0xD1,

	/// <summary>
	/// Writes a block of multiple parameters
	/// </summary>
	[GciSupport(GciParameterSlot.P2, 0x100000)]
	ParameterWriteBlock = 0xD2,

	/// <summary>
	/// Gets a list of supported services from the server
	/// </summary>
	[GciSupport(GciParameterSlot.P2, 0x200000)]
	GetSupportedServices = 0xD3,

	/// <summary>
	/// Reads a block of multiple parameters with given indexes
	/// </summary>
	[GciSupport(GciParameterSlot.P2, 0x400000)]
	ParameterReadBlockVar = 0xD4,

	/// <summary>
	/// Write a block of multiple parameters with given indexes
	/// </summary>
	[GciSupport(GciParameterSlot.P2, 0x800000)]
	ParameterWriteBlockVar = 0xD5,

	/// <summary>
	/// The services from here down to InternalDataWrite carry no GciSupport attribute and so no
	/// capability bit.
	/// </summary>
	GetMenuEntryInfo = 0xE0,

	ParameterGetSelList = 0xE1,

	ParameterGetSelListEntry = 0xE2,

	GetLogbookEntry = 0xE3,

	ParameterGetMciCrc = 0xE4,

	InternalDataRead = 0xE5,

	InternalDataWrite = 0xE6,

	/// <summary>
	/// Ping test (no effect)
	/// </summary>
	KeepAlive = 0xFF
}
