/*
 * Declares how a cell takes part in drops: finding a Pos for an object at a point, accepting it
 * there, a hidden insertion position, painting drop targets and hit testing.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor {
	using System.Drawing;
	using System.Windows.Forms;

	internal interface INWLDropCell {
		Pos GetDropPosition(object o, Point p);
		bool AcceptDropAt(object o, Pos pos);

		Pos HiddenInsertion { get; set; }

		void PaintDropPositions(PaintEventArgs e, object dropObj, Point dropPoint);

		/// <summary>
		/// Besides the Boolean result, hands back the rectangle that was tested through r.
		/// </summary>
		bool Contains(Pos position, Point p, out Rectangle r);
	}
}
