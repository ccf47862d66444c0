using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	/// <summary>
	/// Allows a winform to proxy another winform (i.e. returns another winform from which the dialog should inherit).
	/// </summary>
	/// <see cref="IWinFormWrapper"/>
[ReleasedInterface]
    public interface IWinFormWrapperProxy
    {
		/// <summary>
		/// Return the actual root window the main application is running under.
		/// </summary>
		IWinFormWrapper FrameForm { get; }
	}
}
