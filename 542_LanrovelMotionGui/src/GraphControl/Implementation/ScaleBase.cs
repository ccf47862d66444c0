namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
	/// <remarks>
	/// this class is the base of the scale definitions. Use it to extend the range of possible types
	/// of scales.
	/// </remarks>
	internal abstract class ScaleBase : Contracts.IScaleDefinition
	{
        /// <summary>
        /// ActualRangeMin and ActualRangeMax give the vertical extent segments use for their areas,
        /// boundary lines and hit tests.
        /// </summary>
        public float ActualRangeMin { get; set; }

        public float ActualRangeMax { get; set; }

        public float Interval { get; set; }

        public int MajorTicks { get; set; }

        public int MinorTicks { get; set; }

        public string Unit { get; set; }

        /// <summary>
        /// Do the actual drawing of the scale.
        /// </summary>
        public virtual void DrawScale(Contracts.IScale allowedArea)
        {
            // with this default implementation does nothing. But it is preferred, that derived classes override
            // this method.
        }
    }
}
