using System;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	#region Interface

	/// <summary>
	/// Colour wrapper stored as a packed ARGB integer so a colour can be held as an optional object
	/// reference.
	/// </summary>
	// The contract INullableColor is 116's (the same members); this copy is not built twice.

	#endregion

	#region Class NullableColor

	/// <summary>
	/// Implements a nullable color
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{84255286-54EC-4629-81D9-97CE65442B29}")]
	internal sealed class NullableColor : PELTELOR.ElreVia.Core.Objects.GenericObject2, INullableColor
	{
		#region Fields

		//Converted from Color Structure to Int32
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("FontName")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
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
