using System;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Interface for the gradient dialog
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IGradientDialog
	{
        /// <summary>
        /// Initializes the dialog.
        /// facade for forwards comparibilty. Use Initialize from interface IGradientDialog2 instead.
        /// </summary>
		[Obsolete("Initialize from interface IGradientDialog should not be used anymore. Use Initialize from interface IGradientDialog2!")]
		void Initialize(GradientView gradient);
		
        /// <summary>
        /// Gets the <see cref="GradientView"/>..
        /// </summary>
        GradientView Gradient{get;}
		
	}

    /// <summary>
    /// Interface for the gradient dialog (extended plugin API) 
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
    public interface IGradientDialog2 : IGradientDialog
    {
        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        /// <param name="gradient">Init this gradient.</param>
        /// <param name="bUseTransparency">true, if the transparency value of the colors shall be taken into account, otherwise false.</param>
        void Initialize(GradientView gradient, bool bUseTransparency);
    }
}
