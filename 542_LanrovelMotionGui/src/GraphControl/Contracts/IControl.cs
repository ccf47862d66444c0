#region Using Directives

using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Lanrovel.Motion.Gui.GraphControl.Implementation;
using System.Windows.Forms.Design;

#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// Declares methods signatures of a ControlModule.
    /// </summary>
    public interface IControl
    {
        /// <summary>
        /// The Control Access Type of the control module
        /// </summary>
        Type ControlAccessType { get; }
    }
}
