using System;
using Lanrovel.Motion.Contracts.EditorFacade;
namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Represents the eventargs for Curve and Tappet dialog operation.
    /// </summary>
    public class DialogOperationEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets curve/tappet view interface.
        /// </summary>
        public IView View
        {
            // The view the curve or tappet dialog runs for; it may be null until a caller assigns
            // it.
            get;
            set;
        }
    }
}
