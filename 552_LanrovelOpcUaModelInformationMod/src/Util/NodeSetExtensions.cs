/*
 * Makes deep copies of a nodeset or a node array by serialising them to JSON with Newtonsoft.Json
 * and reading that JSON back into new objects. Both overloads use TypeNameHandling.Auto. That
 * setting writes a $type entry wherever an object's runtime type differs from its declared type,
 * so derived nodes held in a UANode[] come back as their own type rather than the declared one.
 */
namespace Lanrovel.OpcUaModel.InformationModel.Util
{
    using System;
    using Newtonsoft.Json;
    using OpcInformationModel;

    /// <summary>
    ///     Extensions dealing with nodesets.
    /// </summary>
    public static class NodeSetExtensions
    {
        /// <summary>
        ///     Deep clones the specified source node set.
        /// </summary>
        /// <param name="sourceNodeSet">The source node set.</param>
        /// <exception cref="ArgumentNullException">sourceNodeSet</exception>
        public static UANodeSet DeepClone(this UANodeSet sourceNodeSet)
        {
            // Null is rejected before serialising; passing null to the JSON round trip would not
            // produce a usable copy.
            if (sourceNodeSet == null)
            {
                throw new ArgumentNullException("sourceNodeSet");
            }

            var serializerSettings = new JsonSerializerSettings
                                         {
                                             TypeNameHandling = TypeNameHandling.Auto
                                         };

            return JsonConvert.DeserializeObject<UANodeSet>(JsonConvert.SerializeObject(sourceNodeSet, serializerSettings), serializerSettings);
        }

        /// <summary>
        ///     Deep clones the specified nodes.
        /// </summary>
        /// <param name="nodes">The nodes.</param>
        public static UANode[] DeepClone(this UANode[] nodes)
        {
            if (nodes == null)
            {
                throw new ArgumentNullException(nameof(nodes));
            }

            var serializerSettings = new JsonSerializerSettings
                                         {
                                             TypeNameHandling = TypeNameHandling.Auto
                                         };

            // Only what Json.NET serialises by default, public properties and fields, is carried
            // over. Anything held elsewhere is left at its default in the copy.
            return JsonConvert.DeserializeObject<UANode[]>(JsonConvert.SerializeObject(nodes, serializerSettings), serializerSettings);
        }
    }
}
