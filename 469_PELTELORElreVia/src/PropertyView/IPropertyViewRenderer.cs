/*
 * Declares per-cell rendering for a node description and column index. It draws into a Graphics,
 * reports the editable rectangle and preferred width, and gives a text form that needs no
 * Graphics.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewRenderer
	{
		void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g);
		Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g);
		int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g);
		string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex);
	}
}
