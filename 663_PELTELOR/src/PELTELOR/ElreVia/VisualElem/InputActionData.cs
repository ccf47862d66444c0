using System;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// The data object of an input action's row in the element's property view: the action, its
    /// element, the event and the action's place in it, and the project the element is edited in.
    /// </summary>
    /// <remarks>No part held this class; written from its callers (InputEventHelper creates it,
    /// the element's property change, the input action editor and renderer read it).</remarks>
    public class InputActionData : IInputActionData
    {
        public InputActionData(IInputAction inputAction, IVisualElem visualElem, int nOwningProjectHandle, int nEventNr, int nActionNr)
        {
            if (inputAction == null)
                throw new ArgumentNullException("inputAction");
            InputAction = inputAction;
            VisualElem = visualElem;
            OwningProjectHandle = nOwningProjectHandle;
            EventNr = nEventNr;
            ActionNr = nActionNr;
        }

        public IInputAction InputAction { get; set; }

        public IVisualElem VisualElem { get; set; }

        public int EventNr { get; set; }

        public int ActionNr { get; set; }

        /// <summary>
        /// The project in which the element is edited; the input action's controls load with it.
        /// </summary>
        public int OwningProjectHandle { get; private set; }
    }
}
