using System;
using OpcInformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.Nodeset
{
    /// <summary>
    /// A table of the server namespaces.
    /// </summary>
    public class NamespaceTable
    {
        private readonly UANodeSet _nodeSet;

        /// <summary>
        /// Initializes the namespace table for the specified nodeset.
        /// </summary>
        public NamespaceTable(UANodeSet nodeSet)
        {
            _nodeSet = nodeSet;
        }

        /// <summary>
        /// Gets the namespace uri for the specified index.
        /// </summary>
        /// <param name="namespaceId">The index.</param>
        /// <returns>The namespace uri.</returns>
        /// <exception cref="IndexOutOfRangeException">The index is outside the range of valid values for the table.</exception>
        public string GetNamespace(int namespaceId)
        {
            // check for base namespace.
            if (namespaceId == 0)
            {
                return BaseNodesetInfo.NamespaceUri;
            }

            // adjusted to zero based values.
            namespaceId--;

            // Index 0 is implicit, so stored URIs sit one slot lower: index 3 reads
            // NamespaceUris[2].
            if (_nodeSet.NamespaceUris == null || _nodeSet.NamespaceUris.GetUpperBound(0) < namespaceId)
            {
                throw new IndexOutOfRangeException("Specified namespaceId is out of range.");
            }

            return _nodeSet.NamespaceUris[namespaceId];
        }

        /// <summary>
        /// Gets the index for a namespace uri.
        /// </summary>
        /// <param name="uri">The uri</param>
        /// <returns>The index.</returns>
        /// <exception cref="IndexOutOfRangeException">The uri is not part of the namespace table.</exception>
        public int GetNamespaceIndex(string uri)
        {
            // check for base namespace.
            if (String.Compare(BaseNodesetInfo.NamespaceUri, uri, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return 0;
            }

            if (_nodeSet.NamespaceUris == null)
            {
                throw new IndexOutOfRangeException("Specified namespace uri is not part of the namespace table.");
            }

            // Matching ignores case; the first hit wins, and one is added to undo the offset, so
            // NamespaceUris[0] gives index 1.
            for (var ii = 0; ii < _nodeSet.NamespaceUris.Length; ii++)
            {
                if (String.Compare(_nodeSet.NamespaceUris[ii], uri, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return ii + 1;
                }
            }

            throw new IndexOutOfRangeException("Specified namespace uri is not part of the namespace table.");
        }
    }
}
