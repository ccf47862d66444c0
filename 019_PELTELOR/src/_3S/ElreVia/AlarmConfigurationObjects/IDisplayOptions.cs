using System;
using System.Drawing;
using _3S.ElreVia.Core.Storage;

namespace _3S.ElreVia.AlarmConfigurationObjects
{
	#region interface

	/// <summary>
	/// Font, colour and bitmap settings for an alarm's display; the two INullableColor members may
	/// be null where no colour is set.
	/// </summary>
	public interface IDisplayOptions
	{
		string FontName { get; set; }
		float FontSize { get; set; }
		FontStyleFlags Style { get; set; }

		Color FontColor { get; set; }
		INullableColor BackgroundColor { get; set; }

		string BitmapID { get; set; }
		bool Transparent { get; set; }
		INullableColor TransparentColor { get; set; }
	}

	#endregion

	#region class

	/// <summary>
	/// Colours are persisted as Int32 ARGB values rather than Color structures.
	/// </summary>
	[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
	[_3S.ElreVia.Core.Components.TypeGuidAttribute("{74597755-018F-4257-A457-2C597F62CF72}")]
	internal sealed class DisplayOptions : _3S.ElreVia.Core.Objects.GenericObject2, IDisplayOptions
	{
		#region Fields

		[_3S.ElreVia.Core.Objects.DefaultSerializationAttribute("FontName")]
		[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
		[_3S.ElreVia.Core.Objects.DefaultDuplication(_3S.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private string _stFontName;
		[_3S.ElreVia.Core.Objects.DefaultSerializationAttribute("FontSize")]
		[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
		[_3S.ElreVia.Core.Objects.DefaultDuplication(_3S.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private float _fFontSize;

		//Converted from System.FontStyle to _3S_ElreVia_Core.FontStyleFlags
		[_3S.ElreVia.Core.Objects.DefaultSerializationAttribute("FontStyleFlags")]
		[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
		[_3S.ElreVia.Core.Objects.DefaultDuplication(_3S.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private FontStyleFlags _fontStyleFlags;//Converted from System.FontStyle to _3S_ElreVia_Core.FontStyleFlags

		//Converted from Color Structure to Int32
		[_3S.ElreVia.Core.Objects.DefaultSerializationAttribute("FontColor")]
		[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
		[_3S.ElreVia.Core.Objects.DefaultDuplication(_3S.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private Int32 _iFontColor = System.Drawing.Color.Black.ToArgb();

		/// <summary>
		/// Stays null until assigned; callers must check before reading Color.
		/// </summary>
		[_3S.ElreVia.Core.Objects.DefaultSerializationAttribute("BackgroundColor")]
		[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
		[_3S.ElreVia.Core.Objects.DefaultDuplication(_3S.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private INullableColor _backgroundColor;

		[_3S.ElreVia.Core.Objects.DefaultSerializationAttribute("Bitmap")]
		[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
		[_3S.ElreVia.Core.Objects.DefaultDuplication(_3S.ElreVia.Core.Objects.DuplicationMethod.Clone)]
		private string _stBitmapID;
		[_3S.ElreVia.Core.Objects.DefaultSerializationAttribute("Transparent")]
		[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
		[_3S.ElreVia.Core.Objects.DefaultDuplication(_3S.ElreVia.Core.Objects.DuplicationMethod.Asign)]
		private Boolean _bTransparent;
		[_3S.ElreVia.Core.Objects.DefaultSerializationAttribute("TransparentColor")]
		[_3S.ElreVia.Core.StorageVersion("3.4.3.0")]
		[_3S.ElreVia.Core.Objects.DefaultDuplication(_3S.ElreVia.Core.Objects.DuplicationMethod.Asign)]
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

		public System.Drawing.Color FontColor
		{
			// As with NullableColor, the colour read back is unnamed and compares equal only by
			// ARGB value, not to a named Color.
			get { return System.Drawing.Color.FromArgb(this._iFontColor); }
			set { this._iFontColor = value.ToArgb(); }
		}

		public INullableColor BackgroundColor
		{
			get { return this._backgroundColor; }
			set { _backgroundColor = value; }
		}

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
