/*
 * Holds the font, colour, bitmap and transparency settings for an alarm's display as a storable
 * object whose fields are marked for the storage layer's serialization and duplication. Each
 * property reads or writes one backing field directly with no validation, so a value set through
 * the interface is exactly what gets stored. The font colour is kept as a packed ARGB integer,
 * while the background and transparent colours are optional object references that stay null until
 * assigned.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Storage;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	#region interface

	/// <summary>
	/// Font, colour and bitmap settings for an alarm's display; the two INullableColor members may
	/// be null where no colour is set.
	/// </summary>
	// The contract IDisplayOptions is 116's (the same members); this copy is not built twice.

	#endregion

	#region class

	[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{74597755-018F-4257-A457-2C597F62CF72}")]
	internal sealed class DisplayOptions : PELTELOR.ElreVia.Core.Objects.GenericObject2, IDisplayOptions
	{
		#region Fields

		/// <summary>
		/// Serialized under the key FontName; null until set, since no default is assigned.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("FontName")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private string _stFontName;
		/// <summary>
		/// Defaults to 0 when never assigned; nothing here checks that the size is positive.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("FontSize")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private float _fFontSize;

		//Converted from System.FontStyle to _3S_ElreVia_Core.FontStyleFlags
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("FontStyleFlags")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private FontStyleFlags _fontStyleFlags;//Converted from System.FontStyle to _3S_ElreVia_Core.FontStyleFlags

		//Converted from Color Structure to Int32
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("FontColor")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private Int32 _iFontColor = System.Drawing.Color.Black.ToArgb();

		/// <summary>
		/// Null means no background colour has been chosen, so callers must check before reading
		/// its Color.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("BackgroundColor")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private INullableColor _backgroundColor;

		/// <summary>
		/// Serialized under the key Bitmap and, unlike the other fields, duplicated with Clone
		/// rather than Asign.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("Bitmap")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Clone)]
		private string _stBitmapID;
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("Transparent")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private Boolean _bTransparent;
		/// <summary>
		/// Null when no transparent colour is set, independently of the Transparent flag.
		/// </summary>
		[PELTELOR.ElreVia.Core.Objects.DefaultSerializationAttribute("TransparentColor")]
		[PELTELOR.ElreVia.Core.Components.StorageVersion("3.4.3.0")]
		[PELTELOR.ElreVia.Core.Objects.DefaultDuplication(PELTELOR.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private INullableColor _transparentColor;

		#endregion

		#region IDisplayOptions Members

		public string FontName
		{
			get { return this._stFontName; }
			set { this._stFontName = value; }
		}

		public float FontSize
		{
			get { return _fFontSize; }
			set { _fFontSize = value; }
		}

		public FontStyleFlags Style
		{
			get { return this._fontStyleFlags; }
			set { this._fontStyleFlags = value; }
		}

		/// <summary>
		/// Round-trips through ToArgb and FromArgb, so the returned Color carries only the ARGB
		/// value: a colour set as Color.Black reads back with the same ARGB value but is not a
		/// named colour and does not compare equal to Color.Black with ==.
		/// </summary>
		public System.Drawing.Color FontColor
		{
			get { return System.Drawing.Color.FromArgb(this._iFontColor); }
			set { this._iFontColor = value.ToArgb(); }
		}

		public INullableColor BackgroundColor
		{
			get { return this._backgroundColor; }
			set { _backgroundColor = value; }
		}

		/// <summary>
		/// Holds an identifier string rather than bitmap data; nothing here checks that the
		/// identifier refers to an existing bitmap.
		/// </summary>
		public string BitmapID
		{
			get { return this._stBitmapID; }
			set { _stBitmapID = value; }
		}

		public bool Transparent
		{
			get { return this._bTransparent; }
			set { _bTransparent = value; }
		}

		public INullableColor TransparentColor
		{
			get { return this._transparentColor; }
			set { _transparentColor = value; }
		}

		#endregion
	}

	#endregion
}
