using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.Engineering.Action.Contracts.Model
{
    ///<summary>
    ///Action interface defining the basic operations that an action definition may
    ///support. Global instances of action are registered by the host window manager 
    ///by name, so that other components and editors have the opportunity to acces to
    ///the corrrect action implementation, bringing the user interface with consistence.
    ///</summary>
    public interface IAction : INotifyPropertyChanged
    {
        /// <summary>
        /// Action name
        /// </summary>
        string Text { get; set; }
        /// <summary>
        /// Action description
        /// </summary>
        string Description { get; set; }

        #region API: Action enabled/visibility
        /// <summary>
        /// Action name
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Indicates if the current action can be executed or not
        /// </summary>
        bool Enabled { get; set; }
        /// <summary>
        /// Indicates whether or not this action should present itself
        /// on the user interface.
        /// </summary>
        bool Visible { get; set; }
        /// <summary>
        /// Indicates whether or not this action is in some way checked.
        /// </summary>
        bool Checked { get; set; }
        /// <summary>
        /// Indicates the action execution level.
        /// </summary>
        ActionExecutionLevel ExecutionLevel { get; set; }
        #endregion

        #region API: Presenter - Report
        /// <summary>
        /// Exposes the action image for user interaction.
        /// </summary>
        System.Drawing.Image Image { get; set; }
        /// <summary>
        /// Indicates the action shortcut.
        /// </summary>
        Shortcut Shortcut { get; set; }
        #endregion

        /// <summary>
        /// Allows associating custom data with this action.
        /// </summary>
        object Tag { get; set; }

        /// <summary>
        /// Executes the current action
        /// </summary>
        void Execute();
        /// <summary>
        /// Indicates if it is possible to execute the action.
        /// </summary>
        /// <value>True if the action can be executed, false otherwise.</value>
        bool IsExecuteDefined { get; }
    }
}
