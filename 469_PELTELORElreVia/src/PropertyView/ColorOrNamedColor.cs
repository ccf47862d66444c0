using System.Drawing;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Holds either a plain color or a named color array; each constructor sets only one side and
	/// leaves the other null.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public class ColorOrNamedColor
	{
		private Color? _Color;
		private object[] _NamedColor;
	
		/// <summary>
		/// Constructor with the parameter color.
		/// </summary>
		/// <param name="color">a Color object</param>
		public ColorOrNamedColor(Color color)
		{
			_Color = color;
		}

		/// <summary>
		/// Constructor with the parameter namedColor.
		/// </summary>
		/// <param name="namedColor">a object array containing color and brightness</param>
		public ColorOrNamedColor(object[] namedColor)
		{
			// The array is stored by reference, so later changes by the caller show through this
			// object.
			_NamedColor = namedColor;
		}


		/// <summary>
		/// Null when the object was built from a named color array.
		/// </summary>
		public Color? Color
		{
			get
			{
				return _Color;
			}
			set
			{
				_Color = value;
			}
		}
		
		
		public object[] NamedColor
		{
			get
			{
				return _NamedColor;
			}
			set
			{
				_NamedColor = value;
			}
		}
	}
}
