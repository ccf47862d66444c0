using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel {
    /// \defgroup ReleasedInterfaceIMethodArgument IMethodArgument
    /// \ingroup ReleasedInterfaces
    /// \{

    /// <summary>Interfaces for Method Arguments.</summary>
    [ReleasedInterface()]
    public interface IMethodArgument {
        /// <summary>
        /// The argument name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// DataType of the argument.
        /// </summary>
        string DataTypeIdFormatted { get; }
    }
    /// \}
}
