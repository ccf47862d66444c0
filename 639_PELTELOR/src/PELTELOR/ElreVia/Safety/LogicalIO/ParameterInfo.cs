using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    //With this class, set parameter info (extracted from XML) can be stored - both for protocol
    //and device parameters.
    public class ParameterInfo
    {
        /// <summary>
        /// Identifies the parameter inside its parameter set.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int nParameterId;
        /// <summary>
        /// The path to the parameter's component, as it was read from the XML.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public string stComponentPath;
        /// <summary>
        /// The offset and the length are counted in bits, not bytes.
        /// </summary>
        [SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int nBitOffset;
        [SuppressMessage("AP.Naming", "PublicInstanceFieldName")]
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        public int nBitLength;
    }
}
