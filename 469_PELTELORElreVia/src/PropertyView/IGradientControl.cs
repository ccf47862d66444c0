using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Interface for initializing the gradient control
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IGradientControl
	{
		/// <summary>
		/// Called with the gradient the control should display.
		/// </summary>
		void Initialize(GradientView gradient);
	}

	/// <summary>
	/// Interface to set size on gradient control
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IGradientControl2 : IGradientControl
	{
		/// <summary>
		/// Lets the host pass the size available to the control.
		/// </summary>
		void SetSize(Size rectSize);
	}
}
