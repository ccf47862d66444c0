using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Engineering.Firmware.Contracts.Model
{
    /// <summary>
    /// One read or write step of a device code sequence.
    /// </summary>
    public interface IRawCodeDescription
    {
        /// <summary>
        /// To filter for the generation of the sequence by product family (8400, i900,..)
        /// </summary>
        string ProductFamily { get; }

        int Code { get; }

        int SubCode { get; }

        ItemDataType DataType { get; }

        /// <summary>
        /// If true, it is a write command
        /// </summary>
        bool Direction { get; }

        /// <summary>
        /// Holds the value to write, or the value read back after a read.
        /// </summary>
        object Value { get; set; }

        /// <summary>
        /// Marker for error state
        /// </summary>
        bool Error { get; set; }

        /// <summary>
        /// How the read result is checked.
        /// </summary>
        CheckType CheckTypeReadResult { get; set; }

        /// <summary>
        /// When true, the sequence waits for the device reply before going on.
        /// </summary>
        bool WaitForResult { get; set; }

        /// <summary>
        /// Only used for read field result checks so that code will be hidden
        /// </summary>
        bool Hide { get; set; }

        /// <summary>
        /// Only used to control, if the result will be checked, some commands don't return anything
        /// </summary>
        bool Display { get; set; }     

        bool IsIndex { get; set; }

        /// <summary>
        /// Tag used to map results back to their meaning.
        /// </summary>
        CodeDescriptionTag CodeDescriptionTag { get; set; }

        bool HexadecimalDisplay { get; set; }

        /// <summary>
        /// true - for codes that will be evaluated later
        ///   then, still has the value true, false - fail is not allowed
        ///   to continue the sequence
        /// </summary>
        bool AllowedToFail { get; set; }
    }
}
