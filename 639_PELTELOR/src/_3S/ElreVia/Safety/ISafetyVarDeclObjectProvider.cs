using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    /// Placeholder to avoid cast from ITreeNode to SafetyVarDeclNode
    public interface ISafetyVarDeclObjectProvider
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        /// <param name="obj">the object</param>
        /// <returns>the interface object</returns>
        ISafetyVarDeclObject GetInterfaceObject( IObject obj );
    }
}
