using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Lanrovel.OpcUaModel.InformationModel.Util;
using OpcInformationModel;

namespace Lanrovel.OpcUaModel.InformationModel.Nodeset
{
    /// <summary>
    /// Loads and manages the server <see cref="UANodeSet">UANodeSet</see> object.
    /// </summary>
    internal class NodeSetCollection
    {
        private readonly List<UANodeSet> _nodeSets;

        /// <summary>
        /// Initializes the collection with the base nodeset.
        /// </summary>
        public NodeSetCollection()
        {
            // The base nodeset is always loaded first from the embedded resource, so it is
            // searched ahead of any nodeset added later.
            _nodeSets = new List<UANodeSet>();

            // load uanodeset

            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                typeof(UaNodeSetLoader).Namespace + ".Opc.Ua.NodeSet2.xml"))
            using (var streamReader = new StreamReader(stream))
            {
                var uaNodeSet = UaNodeSetLoader.LoadNodeSetFromXml(streamReader.ReadToEnd());
                _nodeSets.Add(uaNodeSet);
            }
        }

        /// <summary>
        /// Adds a new NodeSet to the collection.
        /// </summary>
        public void Add(UANodeSet nodeSet)
        {
            _nodeSets.Add(nodeSet);
        }

        /// <summary>
        /// Returns the nodeset for the specified uri and version.
        /// </summary>
        public UANodeSet Get(string uri, Version version)
        {
            foreach (var nodeSet in _nodeSets)
            {
                if (nodeSet.Models != null)
                {
                    foreach (var modelTableEntry in nodeSet.Models)
                    {
                        var modelUri = modelTableEntry.ModelUri;
                        // Version.Parse throws if a model carries a version string it cannot read,
                        // which aborts the whole search.
                        var modelVersion = Version.Parse(modelTableEntry.GetVersion());

                        // Any model with the same URI and an equal or newer version matches, so
                        // the first such nodeset in insertion order is returned, not the closest
                        // version.
                        if (String.Compare(modelUri, uri, StringComparison.InvariantCultureIgnoreCase) == 0
                            && modelVersion >= version)
                        {
                            return nodeSet;
                        }
                    }
                }
            }

            // Null means no loaded nodeset provides the URI at the requested version or above.
            return null;
        }
    }
}
