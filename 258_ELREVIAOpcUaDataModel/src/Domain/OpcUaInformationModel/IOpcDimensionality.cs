using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel {
    /// <summary>Interface that contains information on the node dimensionality.</summary>
    [ReleasedInterface()]
    public interface IOpcDimensionality {
        /// <summary>Gets the value of the Dimension attribute.</summary>
        IEnumerable<uint> Dimensions { get; }

        /// <summary>Gets a value indicating whether the node is an array.</summary>
        bool IsArray { get; }

        /// <summary>Gets a value indicating whether the node is a scalar attribute.</summary>
        bool IsScalar { get; }

        /// <summary>Gets the value of the ValueRank attribute.</summary>
        int ValueRank { get; }
    }
}
