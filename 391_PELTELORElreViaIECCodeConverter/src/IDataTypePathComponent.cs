using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IDataTypePathComponent
    {
        /// <summary>
        /// Returns the accumulated path components from the first variable that is dereferenced until the according identifier in the path.
        /// </summary>
        string Path
        {
            // Grows along the dereference chain, so each component holds the path up to its own
            // identifier.
            get;
        }

        /// <summary>
        /// Gets the Identifier that corresponds to the DataType represented by this interface.
        /// </summary>
        string Identifier
        {
            get;
        }

        /// <summary>
        /// Gets the variable that corresponds to the dereferencing represented by this interface.
        /// </summary>
        IVariable Variable
        {
            get;
        }

        /// <summary>
        /// Gets the datatype that corresponds to the variable of the dereferencing represented by this interface.
        /// </summary>
        IDataType DataType
        {
            get;
        }

        /// <summary>
        /// Gets the string that reproduces the type of the dereferencing represented by this interface.
        /// </summary>
        string DataTypeString
        {
            get;
        }

        /// <summary>
        /// Gets the replaced datatype that corresponds to the variable of the dereferencing represented by this interface. This property is only defined for non structure dereferencings.
        /// </summary>
        string ReplacedDataType
        {
            // Only meaningful for non-structure dereferences.
            get;
        }
    }
}
