using System.Diagnostics.CodeAnalysis;

namespace _3S.ElreVia.Safety
{
    #region common
    /// <summary>
    /// Level of safety checker code
    /// </summary>
    public enum SafetyCodeLevel
    {
        /// <summary>
        /// Object's code hasn't been generated yet
        /// </summary>
        None = 0,
        /// <summary>
        /// Basic code level: no CRC coverage, contains no declaration table, reserved for tasks
        /// </summary>
        Basic,
        /// <summary>
        /// Extended code level: contains function and function block declarations with CRCs
        /// </summary>
        Extended,
        /// <summary>
        /// Implicit code level: contains no info, CRCs are covered by parent object (programs etc.)
        /// </summary>
        Implicit,
        /// <summary>
        /// External code level: contains no info, CRCs are provided by system (library functions)
        /// </summary>
        External,
        // The names the safety checker (637) gives: the PLCopen basic level, and no level read yet.
        PlcopenXml = Basic,
        MASK = 0x0F
    };

    /// <summary>
    /// Useage of safety checker code 
    /// </summary>
    public enum SafetyUseage
    {
        /// <summary>
        /// Not called, e.g. program added as task call after its code generation
        /// </summary>
        NoCall = 0,
        /// <summary>
        /// May be called arbitrarily at program POU
        /// </summary>
        Unlimited,
        /// <summary>
        /// May be called only once, e.g. called by tasks
        /// </summary>
        Callonce,
        /// <summary>
        /// May be called only by IO driver modules (task API)
        /// </summary>
        Ioapi,
        // The names the safety checker (637) gives: a POU for the I/O API only, and no usage read yet.
        IoapiOnly = Ioapi,
        MASK = 0x0F
    };

    /// <summary>
    /// Reserved value ids of safety checker code 
    /// </summary>
    internal enum ReservedValueIds
    {
        /// <summary>
        /// value type flag indicating a CRC code
        /// </summary>
        SddCrc = 0x00800000
    }

    /// <summary>
    /// Usage of a constant value
    /// </summary>
    public enum ConstantUsage
    {
        /// <summary>
        /// Normal constant
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Input offset
        /// </summary>
        InputOffset = 1,
        /// <summary>
        /// Output offset
        /// </summary>
        OutputOffset = 2,
        /// <summary>
        /// Parameter CRC
        /// </summary>
        ParameterCrc = 3
    }

    /// <summary>
    /// Flags for the units of a time literal
    /// </summary>
    internal enum TimeFlags
    {
        /// <summary>
        /// Milliseconds
        /// </summary>
        MSecs = 0x01,
        /// <summary>
        /// Seconds
        /// </summary>
        Secs = 0x02,
        /// <summary>
        /// Minutes
        /// </summary>
        Mins = 0x04,
        /// <summary>
        /// Hours
        /// </summary>
        Hours = 0x08,
        /// <summary>
        /// Days
        /// </summary>
        Days = 0x10
    }
    #endregion

    #region code properties

    /// <summary>
    /// Defines offsets for the SafetyProperties part of the object's code header
    /// </summary>
    public enum SafetyPropertiesOffset2
    {
        /// <summary>
        /// Offset for safety level
        /// </summary>
        Level =  8,
        /// <summary>
        /// Offset for code usage
        /// </summary>
        Useage = 12,
        /// <summary>
        /// Offset for code type
        /// </summary>
        Type = 16,
        /// <summary>
        /// Offset for implementation mode
        /// </summary>
        ImplementationMode = 24
    }

    /// <summary>
    /// Mode for calling code of a POU, i.e. level extended ("in object") or basic ("in firmware")
    /// </summary>
    public enum ImplementationMode
    {
        /// <summary>
        /// Extended mode for POUs, applies to POUs with declaration tables
        /// </summary>
        InObject = 0,

        /// <summary>
        /// Basic mode for tasks and function blocks calling tasks, applies to POUs without declaration tables
        /// </summary>
        InFirmware = 16,

        // The names ObjectMetaInfo gives the two modes.
        Internal = InObject,
        External = InFirmware
    }

    /// <summary>
    /// Masks for the common flags of the object's code header
    /// </summary>
    internal enum CommonFlags
    {
        /// <summary>
        /// Used by SCU2SCT (ignored by system)
        /// </summary>
        Invalid = unchecked((int)0xFFFFFFFF),
        /// <summary>
        /// Initial value to be sent to system for "no value"
        /// </summary>
        NoInitVal = unchecked((int)0xFFFFFFFF)
    }

    /// <summary>
    /// Base scope values of a declaration
    /// </summary>
    public enum ScopeBase2
    {
        /// <summary>
        /// Mask for the base scope
        /// </summary>
        MASK = 0x0FE00000,
        /// <summary>
        /// VAR_STATIC
        /// </summary>
        VAR_STATIC = 0x01200000,
        /// <summary>
        /// VAR_GLOBAL
        /// </summary>
        VAR_GLOBAL = 0x09A00000,
        /// <summary>
        /// VAR_GLOBAL, out-compiled
        /// </summary>
        [SuppressMessage("AP.Naming", "EnumValueName")]
        VAR_GLOBAL_outcmp = 0x0DA00000,
        /// <summary>
        /// VAR_EXTERNAL
        /// </summary>
        VAR_EXTERNAL = 0x02200000,
        /// <summary>
        /// VAR
        /// </summary>
        VAR = 0x03200000,
        /// <summary>
        /// VAR_INPUT
        /// </summary>
        VAR_INPUT = 0x03400000,
        /// <summary>
        /// VAR_OUTPUT
        /// </summary>
        VAR_OUTPUT = 0x03600000,
        /// <summary>
        /// VAR_IN_OUT
        /// </summary>
        VAR_IN_OUT = 0x03800000,
        /// <summary>
        /// VAR of a sub element
        /// </summary>
        VAR_SUB = 0x04200000,
        /// <summary>
        /// Input of a sub element
        /// </summary>
        SUB_INPUT = 0x04400000,
        /// <summary>
        /// Output of a sub element
        /// </summary>
        SUB_OUTPUT = 0x04600000,
        /// <summary>
        /// In/out of a sub element
        /// </summary>
        SUB_IN_OUT = 0x04800000
    }

    /// <summary>
    /// Scope extension values of a declaration
    /// </summary>
    public enum ScopeExt2
    {
        /// <summary>
        /// Mask for the scope extension
        /// </summary>
        MASK = 0x001C0000,
        /// <summary>
        /// Normal variable
        /// </summary>
        NORMAL = 0x00040000,
        /// <summary>
        /// Constant
        /// </summary>
        CONSTANT = 0x00080000,
        /// <summary>
        /// IO input
        /// </summary>
        IOIN = 0x000C0000,
        /// <summary>
        /// IO output
        /// </summary>
        IOOUT = 0x00100000,
        /// <summary>
        /// IO API
        /// </summary>
        IOAPI = 0x00140000,
        /// <summary>
        /// System only
        /// </summary>
        SYSONLY = 0x00180000
    }
    #endregion
}
