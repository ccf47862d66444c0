using System.Collections.Generic;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Interface for the GVLCodeReader
    /// </summary>
    public interface ISafetyGVLCodeReader : ISafetyCodeReader
    {
        /// <summary>
        /// Gets the declaration table data.
        /// </summary>
        /// <returns>a list of <see cref="ISafetyDeclarationTableNode" />, which is read from the code.</returns>
        List<ISafetyDeclarationTableNode> GetDeclarationTableData();
    }
}
