using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    /// <summary>
    /// Lets a host query and run select-all and delete on the active editor.
    /// </summary>
    public interface ICommands
    {
        bool CanDelete { get; }
        bool CanSelectAll { get; }
        void SelectAll();
        void DeleteSelectedItems();
    }

    public enum CipEditorType
    {
        /// <summary>
        /// Browsable(false) hides these values from property grids.
        /// </summary>
        [Browsable(false)]
        ETHERNETIP,
        [Browsable(false)]
        DEVICENET
    }
    public enum CipDeviceType
    {
        /// <summary>
        /// NONE is ordinal 0, so an unset CipDeviceType field reads as NONE.
        /// </summary>
        NONE,
        ETHERNETIPSCANNER,
        ETHERNETIPTARGET,
        ETHERNETIPMODULE,
        ETHERNETIPADAPTER,
        DEVICENETSCANNER,
        DEVICENETTARGET
    }
    /// <summary>
    /// Values are fixed type codes, not ordinals; renumbering changes the code for each type. NONE
    /// = 0 is the default of an unset field.
    /// </summary>
    public enum CipDataType
    {
        NONE = 0x00,
        /// <summary>
        /// BOOL: Boolean
        /// </summary>
        BOOL = 0xC1,
        /// <summary>
        /// SINT: Signed 8-bit integer
        /// </summary>
        SINT = 0xC2,
        /// <summary>
        /// INT: Signed 16-bit integer
        /// </summary>
        INT = 0xC3,
        /// <summary>
        /// DINT: Signed 32-bit integer
        /// </summary>
        DINT = 0xC4,
        /// <summary>
        /// LINT: Signed 64-bit integer
        /// </summary>
        LINT = 0xC5,
        /// <summary>
        /// USINT: Unsigned 8-bit integer
        /// </summary>
        USINT = 0xC6,
        /// <summary>
        /// UINT: Unsigned 16-bit integer
        /// </summary>
        UINT = 0xC7,
        /// <summary>
        /// UDINT: Unsigned 32-bit integer
        /// </summary>
        UDINT = 0xC8,
        /// <summary>
        /// ULINT: Unsigned 64-bit integer
        /// </summary>
        ULINT = 0xC9,
        /// <summary>
        /// REAL: 32-bit floating point (1 sign bit,  8 exponent bits, 23 mantissa bits)
        /// </summary>
        REAL = 0xCA,
        /// <summary>
        /// LREAL: 64-bit floating point (1 sign bit, 11 exponent bits, 52 mantissa bits)
        /// </summary>
        LREAL = 0xCB,
        /// <summary>
        /// STRING: STRING with 1 byte per character and 2-byte length indicator
        /// </summary>
        STRING = 0xD0,
        /// <summary>
        /// BYTE: Bit string - 8 bits 
        /// </summary>
        BYTE = 0xD1,
        /// <summary>
        /// WORD: Bit string - 16 bits
        /// </summary>
        WORD = 0xD2,
        /// <summary>
        /// DWORD: Bit string - 32 bits
        /// </summary>
        DWORD = 0xD3,
        /// <summary>
        /// LWORD: Bit string - 64 bits
        /// </summary>
        LWORD = 0xD4,
        /// <summary>
        /// WSTRING: STRING with 2-byte length indicator
        /// </summary>
        WSTRING = 0xD5,
        SSTRING = 0xDA,
        ENGUNIT = 0xDD,
        /// <summary>The IEC bit types GetIecType gives a BOOL member of one and of more bits; no CIP type code.</summary>
        BIT = 0x1C1,
        BITS = 0x2C1,
    }


    public enum TransmissionTriggerType
    {
        /// <summary>
        /// The Description text is for display; the explicit numbers are the stored values.
        /// </summary>
        [Description("Cyclic")]
        CYCLIC = 0,
        [Description("Change of State")]
        CHANGEOFSTATE = 1,
        [Description("Application Trigger")]
        APPLICATION = 2
    }

    public enum RealTimeFormatType
    {
        [Description("Run/Idle 32-Bit")]
        RUN_IDLE_32BIT = 0,
        [Description("Idle With Zero Length Packet")]
        IDLE_WITH_ZERO_LENGTH_PACKET = 1,
        [Description("Pure Data")]
        PURE_DATA = 2,
        [Description("Heartbeat")]
        HEARTBEAT = 3,
        [Description("Safety")]
        SAFETY = 4
    }

    /// <summary>
    /// Members take ordinals 0 to 4 in declaration order; inserting a member shifts every later
    /// one.
    /// </summary>
    public enum ParamNColumnIndex
    {
        NAME,
        DATA_TYPE,
        BIT_SIZE,
        UNIT,
        DESCRIPTION
    }

    public enum ParameterType
    {
        Param,
        ProxyParam,
        ProxiedParam
    }
    public enum AssemblyType
    {
        Assem,
        /// <summary>The EDS export's name for a main assembly (neither proxy nor proxied).</summary>
        MainAssem = Assem,
        ProxyAssem,
        ProxiedAssem
    }

    public enum ApplicationType
    {
        /// <summary>
        /// EXCLUSIVEOWNER is ordinal 0 and so is the default value.
        /// </summary>
        EXCLUSIVEOWNER,
        LISTENONLY,
        INPUTONLY,
        REDUNDANTOWNER,
        /// <summary>A connection without I/O data (the connection form lets its O->T size be edited).</summary>
        NULL,
    }

    public enum TransmissionType
    {
        FIXED,
        VARIABLE,
    }

    public enum ConnectionType
    {
        /// <summary>
        /// NULL is ordinal 0, so an unset ConnectionType reads as NULL.
        /// </summary>
        NULL,
        MULTICAST,
        POINT2POINT
    }


    public enum ConnectionDirection
    {
        CLIENT,
        SERVER
    }


    public enum ConnectionPriority
    {
        LOW_PRIORITY,
        HIGH_PRIORITY,
        SCHEDULED,
        URGENT
    }

    public enum IndirectParameterNullHandling
    {
        IGNORE,
        IGNORE_ALL,
        PAD,
    }

    interface IUsrPrmContainer
    {
        /// <summary>
        /// Byte images keyed by int; SetToDefault restores the current image from the default one.
        /// </summary>
        System.Collections.Generic.Dictionary<int, byte[]> DataImage { get; set; }
        System.Collections.Generic.Dictionary<int, byte[]> DefDataImage { get; set; }
        void SetToDefault();

        bool ShowRawValue { get; set; }
    }
}
