namespace PELTELOR.ElreVia.PropertyView
{
    /// <summary>
    /// Interface to query option optionHelper. It must be implemented by a parent of a node.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IOptionHelperAccessRights
    {
        /// <summary>
        /// The parent of a node implements this so the view can ask whether group hierarchy is in
        /// use.
        /// </summary>
        bool IsGroupHierarchyUsed { get;}
    }
}
