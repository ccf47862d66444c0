/*
 * Two enums. Diagnosis severity levels are numbered upward from Undefined at 0 to Fault at 5.
 * Alarm type codes run from 0x00 to 0x16, plus 0x1e and 0x1f, and are placed in the OnlineStatus
 * namespace rather than PNStructures.
 */
namespace _3S.ElreVia.ProfinetIO.PNStructures
{
    internal enum DiagnosisSeverity
    {
        /// <summary>
        /// Undefined is 0, so it is the default value of any unassigned DiagnosisSeverity field.
        /// </summary>
        Undefined           = 0x00,
	    Normal				= 1,
	    Advice				= 2,
	    MaintenanceRequired	= 3,
	    MaintenanceDemanded	= 4,
        Fault               = 5
    }
}

namespace _3S.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// Codes 0x17 to 0x1d have no member, so casting such a raw value gives an unnamed value
    /// instead of failing; check Enum.IsDefined before relying on its name.
    /// </summary>
    internal enum PNAlarmType
    {
        RESERVED                      = 0,
        DIAGNOSIS                     = 0x1,
        PROCESS                       = 0x2,
        PULL                          = 0x3,
        PLUG                          = 0x4,
        STATUS                        = 0x5,
        UPDATE                        = 0x6,
        REDUNDANCY                    = 0x7,
        CONTROLLED_BY_SUPERVISOR      = 0x8,
        RELEASED                      = 0x9,
        PLUG_WRONG_MODULE             = 0xa,
        RETURN_OF_SUBMODULE           = 0xb,
        DIAGNOSIS_DISAPPEARS          = 0xc,
	    MULTICAST_MISMATCH			  = 0xd,
	    PORT_DATA_CHANGED			  = 0xe,
	    SYNC_DATA_CHANGED			  = 0xf,
	    ISOCHRONOUS_MODE_PROBLEM	  = 0x10,
	    NETWORK_COMPONENT_PROBLEM	  = 0x11,
	    TIME_DATA_CHANGED			  = 0x12,
	    DFP_PROBLEM_NOTIFICATION	  = 0x13,
	    MRDP_PROBLEM_NOTIFICATION	  = 0x14,
	    SYSTEM_REDUNDANCY_NOTIFICATION = 0x15,
	    MULTIPLE_INTERFACE_MISMATCH_NOTIFICATION = 0x16,
        UPLOAD_RETRIEVAL			  = 0x1e,
        PULL_MODULE                   = 0x1f
    }
}
