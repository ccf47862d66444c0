using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Data of an input action together with its element, event and action number.
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionData
    {
        /// <summary>
        /// Gets or sets the input action.
        /// </summary>
        IInputAction InputAction
        {
            // Together with EventNr and ActionNr this locates the action on its element.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the visual element.
        /// </summary>
        IVisualElem VisualElem
        {
            // The element that owns the event which holds this action.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the event number.
        /// </summary>
        int EventNr
        {
            // Index of the event on the element that holds the action.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the action number.
        /// </summary>
        int ActionNr
        {
            // Position of the action inside its event; consistency checks use -1 to mean all
            // actions of the event.
            get;
            set;
        }
    }
}
