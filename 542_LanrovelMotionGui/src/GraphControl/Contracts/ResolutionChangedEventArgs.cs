using System;

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    public class ResolutionChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Precision is for x-axis and Resolution is for y-axis
        /// </summary>
        public ScaleType Scaletype { get; set; }
        /// <summary>
        /// Precision is for x-axis and Resolution is for y-axis
        /// </summary>
        public float MinResolution { get; set; }
        /// <summary>
        /// Precision is for x-axis and Resolution is for y-axis
        /// </summary>
        public float MaxResolution { get; set; }
        /// <summary>
        /// Ctor
        /// </summary>
        public ResolutionChangedEventArgs() : base()
        {
        }
    }
}
