/*
 * Carries an action name as a settable string along with a standard event notification.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class ActionNameEventArgs : EventArgs
    {
        public string ActionName { get; set; }
        public ActionNameEventArgs() : base()
        {

        }
    }
}
