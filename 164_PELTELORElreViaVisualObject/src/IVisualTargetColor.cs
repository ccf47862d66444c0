using PELTELOR.ElreVia.Core.Components;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Provides interface to a device defined color
    /// </summary>
    [ReleasedInterface]
	public interface IVisualTargetColor
	{
		/// <summary>
		/// Gets the color name.
		/// </summary>
		/// <value>The color name.</value>
		string ColorName { get;}

		/// <summary>
		/// Gets the color value.
		/// </summary>
		/// <value>The color value.</value>
		uint ColorValue { get;}
    }


    /// <exclude/>
    /// <summary>
    /// Provides interface to a group of device defined colors
    /// </summary>
    [ReleasedInterface]
	public interface IVisualTargetColors
    {
        /// <summary>
        /// Gets the target colors.
        /// </summary>
        /// <value>The target colors.</value>
        IVisualTargetColor[] TargetColors { get;}

        /// <summary>
        /// Gets the colors.
        /// </summary>
        /// <value>The colors.</value>
        Color[] Colors { get; }
    }
}
