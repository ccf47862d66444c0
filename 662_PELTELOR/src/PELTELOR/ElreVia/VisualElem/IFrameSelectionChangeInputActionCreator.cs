using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface supplying properties regarding frame selection change input action.
    /// </summary>
	[ReleasedInterface]
    public interface IFrameSelectionChangeInputActionCreator : IInputActionCreator
    {
        /// <summary>
        /// Gets or sets the the frame selection type i.e., local or global.
        /// </summary>
        /// <value>The frame selection type.</value>
        FrameSelectionType Type{get; set;}

        /// <summary>
        /// Gets or sets the local frame selection.
        /// </summary>
        /// <value>The local frame selection.</value>
        ILocalFrameSelectionChange LocalConfiguration{ get; set;}
       
        /// <summary>
        /// Gets or sets the global frame selection.
        /// </summary>
        /// <value>The global frame selection.</value>
        IGlobalFrameSelectionChange GlobalConfiguration{ get; set;}
    }

    /// <summary>
    /// Interface supplying properties regarding frame selection change input action.
    /// </summary>
	[ReleasedInterface]
    public interface IFrameSelectionChangeInputActionCreator2 : IFrameSelectionChangeInputActionCreator
    {
        /// <summary>
        /// Gets or sets the step local frame selection.
        /// </summary>
        /// <value>The step local frame selection.</value>
        IStepLocalFrameSelectionChange StepLocalConfiguration { get; set; }
    }
}
