using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// IRequiredExternalMethods extender.
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IRequiredExternalMethods6)]
    public interface IRequiredExternalMethods6 : IRequiredExternalMethods5
    {
        /// <summary>
        /// Gets number of text list entries of the given text list name.
        /// </summary>
        /// <param name="stTextlistName">Text list name.</param>
        /// <returns>Number of text list entries.</returns>
        short GetNumberOfEntriesOfTextlist(string stTextlistName);

        /// <summary>
        /// Gets the used text ids of a text list.
        /// </summary>
        /// <param name="stTextlistName">Text list name.</param>
        /// <returns>Used ids of the given text list.</returns>
        int[] GetUsedTextids(string stTextlistName);
    }
}
