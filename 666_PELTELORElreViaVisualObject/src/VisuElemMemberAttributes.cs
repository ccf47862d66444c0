#region Using directives

using OM = PELTELOR.ElreVia.Core.Objects;

#endregion

namespace PELTELOR.ElreVia.VisualObject
{
    #region Class VisuElemMemberAttributes
    /// <summary>
    /// Contains names for all member attributes used in visualization element to transport ICDA data.
    /// </summary>
    public abstract class VisuElemMemberAttributes
    {
        /// <summary>
        /// Name of the attribute to store the instance path references in. See
        /// ICDA.Visualization_DataInterface.FrameReferences
        /// </summary>
        public const string FrameReferences = "FrameReferences";
    }
    #endregion

}
