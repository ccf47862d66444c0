using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PropertyView2
{
    /// <summary>
    /// interface for editing events
    /// </summary>
    [ReleasedInterface]
    public interface ITreeTableViewEventListener
    {
        /// <summary>
        /// something has been started to edit
        /// </summary>
        void OnBeginEdit(object sender);

        /// <summary>
        /// something has been edited
        /// </summary>
        void OnEndEdit(object sender);

        ///<summary>
        /// decides, if the callee wants to have a tooltip in the case, it is requested
        /// by the framework; this method asks if opening a tooltip window shall be
        /// allowed
        /// </summary>
        bool ShallOpenToolTip();
    }
}
