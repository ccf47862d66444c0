namespace Lanrovel.Motion.Contracts.View
{
    /// <summary>
    /// Interface to get the bitmap of the curve and tappet views
    /// </summary>
	public interface IGraphBitmap
	{
        /// <summary>
        /// returns the bitmap in bytes after the control has been drawn.
        /// </summary>
        /// <param name="scaleIndex">Scale Index to indicate which scale has to be drawn  </param>
        /// <param name="subIds">Track sub ids whose bitmaps are required </param>
        /// <param name="aspectRatio"> Width / Height for the resulting picture </param>
        /// <param name="maxYScaleWidth">Maximum width of Y-Scale field</param>
        /// <param name="unit">The unit that has to be displayed in the bitmap.</param>
        /// <returns></returns>
		byte[] GetGraphBitmap(byte scaleIndex, byte[] subIds, float aspectRatio, int maxYScaleWidth, string unit);
		
		/// <summary>
        /// Gets or sets the flag which is used to determine whether the ruler are visible or not.
		/// </summary>
		bool ControlVisible { get; set; }
	}
}
