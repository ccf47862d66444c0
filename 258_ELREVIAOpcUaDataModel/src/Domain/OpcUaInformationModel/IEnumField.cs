using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel {
    /// \defgroup ReleasedInterfaceIEnumField IEnumField
    /// \ingroup ReleasedInterfaces
    /// \{

    /// <summary>Interfaces for Enum Fields.</summary>
    [ReleasedInterface()]
    public interface IEnumField {
        /// <summary>
        /// Gets the enum Name.
        /// Read only.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the value of the enum entry..
        /// Read only.
        /// </summary>
        long Value { get; }
    }
    /// \}
}
