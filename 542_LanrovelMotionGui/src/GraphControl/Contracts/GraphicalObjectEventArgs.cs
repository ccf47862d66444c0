/*
 * Carries the UniqueId of one graphical object, which can be set after construction.
 */
using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class GraphicalObjectEventArgs: EventArgs
    {
        public UniqueId Id { get; set; }
        public GraphicalObjectEventArgs()
        {
        }
    }
}
