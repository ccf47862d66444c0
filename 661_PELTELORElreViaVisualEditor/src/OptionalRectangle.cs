using System;

using System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Represents a Rectangle that might be valid or invalid.
	/// </summary>
	public class OptionalRectangle
	{
		/// <summary>
		/// Only meaningful while _bValid is true; the getter refuses to hand it out otherwise.
		/// </summary>
		private Rectangle _r;
		private bool _bValid;

		/// <summary>
		/// Initialize the instance with the specified <paramref name="r"/>.
		/// </summary>
		/// <param name="r">the rectangle</param>
		public OptionalRectangle(Rectangle r)
		{
			// Set before the rectangle so a constructed instance is always readable.
			_bValid = true;
			_r = r;
		}

		/// <summary>
		/// Initialize the instance as invalid.
		/// </summary>
		public OptionalRectangle()
		{
			// _r keeps its default value, but Rectangle throws until a value is assigned.
			_bValid = false;
		}

		/// <summary>
		/// Gets a boolean value indicating if this instance is valid.
		/// </summary>
		public bool Valid
		{
			get
			{
				return _bValid;
			}
		}

		/// <summary>
		/// Sets this instance to be invalid.
		/// </summary>
		public void Invalidate()
		{
			// The stored rectangle is kept, yet it stays unreadable until the setter runs again.
			_bValid = false;
		}

		/// <summary>
		/// Gets or sets the <see cref="System.Drawing.Rectangle"/> this instance represents.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">This instance was not valid.</exception>
		public Rectangle Rectangle
		{
			get
			{
				if (!_bValid)
					throw new InvalidOperationException("OptionalRectangle.Rectangle accessed while rectangle was not valid");

				return _r;
			}
			set
			{
				// Assigning always makes the instance valid again, even after Invalidate.
				_r = value;
				_bValid = true;
			}
		}
	}
}
