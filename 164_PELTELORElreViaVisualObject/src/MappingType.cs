using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// How a variable of a visual input is mapped. Values are stored, so keep the numbers
    /// unchanged.
    /// </summary>
    public enum MappingType
    {
        /// <summary> 
        /// The variable does not yet exist. Create a new one in Local: ("UNKNOWN")."
        /// This is a default setting. 
        /// </summary> 
        [ReleasedEnumMember]
        CreateNew = 0,

        /// <summary> 
        /// The variable is part of an existing POU. Create a mapping to this variable.
        /// </summary> 
        [ReleasedEnumMember]
        MapToExisting = 1,

        /// <summary> 
        /// Like create new, but pointer variables are made VAR_IN_OUT (e.g. for lists and arrays)
        /// </summary> 
        [ReleasedEnumMember]
        CreateNewVarInOut = 2,

        // The kinds of a frame parameter's mapping the element model (663) reads: a single mapping, and a mapping to
        // a variable of the frame's interface.
        [ReleasedEnumMember]
        SingleMapping = 3,

        [ReleasedEnumMember]
        InterfaceVariable = 4,

        // The mappings the element model's hierarchical properties type tree (663) reads: derived from the interface,
        // to an input, to an output.
        [ReleasedEnumMember]
        DeriveFromInterface = 5,

        [ReleasedEnumMember]
        Input = 6,

        [ReleasedEnumMember]
        Output = 7,

        // The visual object's names (of another version) for the same mappings: to an input (VAR_INPUT), and to an
        // in/out variable the frame writes (VAR_IN_OUT), which the element model flags as written.
        VAR_INPUT = Input,
        VAR_IN_OUT = Output,
        InOut = Output,

        // The visual object's (666) mappings of a property to a string and to a multi-line string value, whose initial
        // value the code generator checks; no file gives their number: the next free ones.
        String = 8,

        MultiLineString = 9
    }
}
