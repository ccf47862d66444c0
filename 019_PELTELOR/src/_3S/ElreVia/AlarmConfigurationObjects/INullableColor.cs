using System;
using System.Drawing;

namespace _3S.ElreVia.AlarmConfigurationObjects
{
	#region Interface

	/// <summary>
	/// Colour wrapper stored as a packed ARGB integer so a colour can be held as an optional object
	/// reference.
	/// </summary>
	public interface INullableColor
	{
		Color Color { get; set; }
	}

	#endregion

	#region Class NullableColor

	/// <summary>
	/// Implements a nullable color
	/// </summary>
	[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
	[_3S.ElreVia.Core.Components.TypeGuidAttribute("{84255286-54EC-4629-81D9-97CE65442B29}")]
	internal sealed class NullableColor : _3S.ElreVia.Core.Objects.GenericObject2, INullableColor
	{
		#region Fields

		//Converted from Color Structure to Int32
		[_3S.ElreVia.Core.Objects.DefaultSerializationAttribute("FontName")]
		[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
		[_3S.ElreVia.Core.Objects.DefaultDuplication(_3S.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private Int32 _iColor;

		#endregion

		#region INullableColor Members

		public System.Drawing.Color Color
		{
			// FromArgb(int) yields an unnamed colour, so a round trip keeps the ARGB value but not
			// the name; Color.Red read back will not equal Color.Red with ==.
			get { return System.Drawing.Color.FromArgb(this._iColor); }
			set { this._iColor = value.ToArgb(); }
		}

		#endregion
	}

	#endregion
}
