/*
 * Declares per-element input handlers for mouse events, dialog closing and capture loss, each
 * selected by an int element number. Handlers that involve the pointer position take the client
 * data and the point. Enter and leave take only the client data. Dialog closing and capture loss
 * take only the element number.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Allows execution of event or action
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IInputDelegate)]
    public interface IInputDelegate
    {		
        void ExecuteMouseUp(IVisuStructClientData pClientData,
            IVisuStructPoint ptMouse,
            int diElemNr);
		
        void ExecuteMouseDblClick(IVisuStructClientData pClientData,
            IVisuStructPoint ptMouse,
            int diElemNr);
		
        void ExecuteDialogClosed(int diElemNr);
		
        void ExecuteMouseClick(IVisuStructClientData pClientData,
            IVisuStructPoint ptMouse,
            int diElemNr);
		
        void ExecuteMouseDown(IVisuStructClientData pClientData,
            IVisuStructPoint ptMouse,
            int diElemNr);
		
        void ExecuteLooseCapture(int diElemNr);
		
        void ExecuteMouseMove(IVisuStructClientData pClientData,
            IVisuStructPoint ptMouse,
            int diElemNr);
		
        void ExecuteMouseEnter(IVisuStructClientData pClientData,
            int diElemNr);
		
        void ExecuteMouseLeave(IVisuStructClientData pClientData,
            int diElemNr);
		
        /// <summary>
        /// This is the only member that returns a result: a long for the given client and element
        /// number.
        /// </summary>
        long GetElementInfo(IVisuStructClientData pClientData,
            int diElemNr);
    }	
}
