using System;
using System.ComponentModel;

namespace Lanrovel.Engineering.Action.Contracts.Model
{
    /// <summary>
    /// Generic user interface action, the only visible methods act on the name parameter.
    /// </summary>
    public interface IGenericAction : IAction, INotifyPropertyChanged
    {
        /// <summary>
        /// Defines an implementation for the execution of an action. The composite actions
        /// support only one execution implementation. Not multiple implementations.
        /// <remarks>
        /// When a composite action defines an implementation then the composite action has
        /// the same methods of an action. Therefore when an implementation is executed then
        /// all actions on the composite action will be executed first.
        /// </remarks>
        /// </summary>
        Action<IAction> ExecuteImplementation { get; set; }
    }
}
