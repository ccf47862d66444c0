using System;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Event parameter for Visual element changed to specify the kind of change
	/// </summary>
	public class VisualElementDescriptionChangedEventArgs : System.EventArgs
	{
				
		/// <summary>
		/// Erstellt eine neue Instanz der Klasse <see cref="VisualElementDescriptionChangedEventArgs">VisualElementDescriptionChangedEventArgs</see>.
		/// </summary>
		public VisualElementDescriptionChangedEventArgs()
			: this(false, false)
		{

		}

		/// <summary>
		/// Erstellt eine neue Instanz der Klasse <see cref="VisualElementDescriptionChangedEventArgs">VisualElementDescriptionChangedEventArgs</see>.
		/// </summary>
		public VisualElementDescriptionChangedEventArgs(bool resizeOnly, bool positionOnly)
		{
			// Both flags may be true at once; the constructor does not check them against each
			// other.
			this.ResizeOnly = resizeOnly;
			this.PositionOnly = positionOnly;
		}

		/// <summary>
		/// Debug only: was it a resize only changing of the genericvisuallelem
		/// </summary>
		public bool ResizeOnly
		{
			get;
			private set;
		}

		/// <summary>
		/// Debug only: was it a position only changing of the genericvisuallelem
		/// </summary>
		public bool PositionOnly
		{
			get;
			private set;
		}
	}
}
