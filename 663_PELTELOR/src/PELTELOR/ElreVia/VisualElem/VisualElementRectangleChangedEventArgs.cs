using System;
using System.Drawing;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Event parameter for rectangle changed to store the old and new position
	/// </summary>
	public class VisualElementRectangleChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// Rectangle is a value type, so these fields hold snapshots that later changes to the
		/// element's bounds do not affect.
		/// </summary>
		private Rectangle _rOld, _rNew;		

		/// <summary>
		/// Erstellt eine neue Instanz der Klasse <see cref="VisualElementRectangleChangedEventArgs">VisualElementRectangleChangedEventArgs</see>.
		/// </summary>
		/// <param name="rOld">The old rectangle.</param>
		/// <param name="rNew">The new rectangle.</param>
		public VisualElementRectangleChangedEventArgs( Rectangle rOld, Rectangle rNew )
		{
			_rOld = rOld;
			_rNew = rNew;
		}

		/// <summary>
		/// access to rectangle of the elementcollection before Event occured
		/// </summary>
		public Rectangle OldRectangle
		{
			get { return _rOld; }
		}

		/// <summary>
		/// access to  rectangle of the elementcollection
		/// </summary>
		public Rectangle NewRectangle
		{
			get { return _rNew; }
		}
	}
}
