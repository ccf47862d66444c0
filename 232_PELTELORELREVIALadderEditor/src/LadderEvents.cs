using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ELREVIA.LadderEditor
{
    /// <summary>
    /// EventArgs of a LadderEvent
    /// </summary>
    [ReleasedClass]
    public class LadderEventArgs : EventArgs
    {
        /// <summary>
        /// Carries no data; handlers learn only that the event fired and must query the sender for
        /// details.
        /// </summary>
        public LadderEventArgs()
        {
        }
    }
    /// <summary>
    /// Event Handler
    /// </summary>
    [ReleasedDelegate]
    public delegate void LadderEventHandler(object sender, LadderEventArgs e);
}
