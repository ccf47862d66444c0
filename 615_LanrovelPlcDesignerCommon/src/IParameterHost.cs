using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace Lanrovel.PlcDesigner.Common
{
    /// <summary>
    /// The IParameterHost interface needs to be implemented by the plug-in that wants
    /// ParameterItems to be drag-n-dropped onto it (and should make use of the
    /// ParameterDragHost component). It enables plug-ins to process dropped ParameterItems.
    /// </summary>
    public interface IParameterHost
    {
        /// <summary>
        /// This method is called when  there was any update of an online parameter value.
        /// </summary>
        /// <param name="parameterId">The ID (address) of the parameter that has been received the
        /// online value from.</param>
        /// <param name="value">The online value that was received from PLC, converted to the data
        /// type of the parameter.</param>
        /// <param name="varRef">An OnlineVarRef object that references the online variable
        /// reference the trend is made for.</param>
        void OnlineValueReceived(long parameterId, object value, IOnlineVarRef varRef);

        /// <summary>
        /// This method is called when the online value that was received from PLC for the parameter
        /// is bad.
        /// </summary>
        /// <param name="parameterId">The ID (address) of the parameter the online value is not
        /// available for.</param>
        /// <param name="varRef">An OnlineVarRef object that references the online variable
        /// reference the trend is made for.</param>
        void OnlineValueIsBad(long parameterId, IOnlineVarRef varRef);

        /// <summary>
        /// This method is called  when the state of the PLC has changed to online.
        /// </summary>
        void PLCStateChangedToOnline();

        /// <summary>
        /// This method is called  when the state of the PLC has changed to offline.
        /// </summary>
        void PLCStateChangedToOffline();

        /// <summary>
        /// This method is called  when the PLC is connected/disconnected and might return true if
        /// the plug-in needs the active online connection between PLC and PLC Designer.
        /// </summary>
        bool IsOnlineConnectioneToDo();
    }
}
