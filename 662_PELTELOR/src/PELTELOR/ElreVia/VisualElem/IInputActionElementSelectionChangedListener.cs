using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Interface for controls using <see cref="IInputActionEditor"/> to get notified when 
	/// the selected element is changed.
	/// </summary>
	[ReleasedInterface]
	public interface IInputActionElementSelectionChangedListener
	{
		/// <summary>
		/// Will be called when element is changed
		/// </summary>
		/// <param name="elem">The new visual element to edit or <see langword="null"/>
		/// when no visual element is selected</param>
		/// <param name="inputActionControl">
		/// The <see cref="System.Windows.Forms.Control"/> for configuration of input action.
		/// </param>
		void ElementSelectionChanged(IVisualElem elem, Control inputActionControl);
	}
}
