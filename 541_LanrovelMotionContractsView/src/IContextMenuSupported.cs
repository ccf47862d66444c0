namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Contract for context menu supported views in CamEditor views
    /// </summary>
    public interface IContextMenuSupported
    {
        /// <summary>
        /// To close the context menu on demand
        /// </summary>
        void CloseContextMenu();
    }
}
