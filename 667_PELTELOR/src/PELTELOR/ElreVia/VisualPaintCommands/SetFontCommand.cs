/*
 * Reads a text style (color, flag word, pixel height, raw font name) from the command stream and,
 * when executed, builds a Font and SolidBrush and stores them in the renderer's VisuState for
 * later text drawing. Font creation is delayed until Execute because decoding the name needs the
 * renderer. The lookup in TransformedFont then swaps in a matching system font and scales the
 * height for transforming renderers.
 */
namespace PELTELOR.ElreVia.VisualPaintCommands
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.VisualEditor;

	[TypeGuid("{C358B13D-FB23-4DF7-8BAF-BCECF5F6F343}")]
	[StorageVersion("3.3.0.0")]
	public class SetFontCommand : CommandBase
	{
		#region Member Variables
		[DefaultDuplication(DuplicationMethod.Default)]
		private SolidBrush m_FontBrush = null;
		[DefaultDuplication(DuplicationMethod.Default)]
		private Font m_Font = null;

		private readonly RawStringHelper m_rawStFontName = null;
		private ushort m_usFontHeight = 0;
		private readonly uint m_dwFlags = 0;
		
		[DefaultSerializationAttribute("SetFontCommandFontName")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValue(null)]
		[DefaultDuplication(DuplicationMethod.Default)]
		private string m_stFontName;

		[DefaultSerializationAttribute("AdditionalFontStyle")]
		[StorageVersion("3.5.11.0")]
		[StorageDefaultValue(FontStyleFlags.None)]
		[DefaultDuplication(DuplicationMethod.Default)]
		private FontStyleFlags m_additionalFontStyle;
		#endregion
		public SetFontCommand()
		{
		}
		/// <summary>
		/// Fields are read in this order: color word, flag word, height word, name length word,
		/// then that many raw name bytes. The name stays raw until Execute.
		/// </summary>
		public SetFontCommand(ReadHelper rh)
		{
			uint dwColor = rh.ReadDWord();
			m_dwFlags = rh.ReadDWord();
			m_usFontHeight = rh.ReadWord();

			ushort usNameLen = rh.ReadWord();
			m_rawStFontName = rh.ReadRawString(usNameLen, false);

			if (!CompilerVersions.GE_V35_6)
			{
				// Sets the color's top byte when CompilerVersions.GE_V35_6 is false; if building
				// the brush throws, a brush from color word 0 is used instead.
				dwColor |= UInt32.MaxValue << 24;
			}

			try
			{
				m_FontBrush = new SolidBrush(ReadHelper.FromDWord(dwColor));
			}
			catch
			{
				m_FontBrush = new SolidBrush(ReadHelper.FromDWord(0));
			}
		}
		
		
		/// <summary>
		/// Execute requires m_rawStFontName, which only the ReadHelper constructor assigns.
		/// </summary>
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			m_rawStFontName.convertByteToString(rend);

			try
			{
				// A height of 0 becomes 12 pixels. The field keeps the new value, and the Arial
				// fallback below also uses it.
				if (m_usFontHeight == 0)
				{
					m_usFontHeight = 12;
				}
	
				// GetFontFlags receives m_additionalFontStyle by ref; TransformedFont later passes
				// the field on to the font lookup.
				m_Font = new Font(m_rawStFontName.String, m_usFontHeight, FontCommandHelper.GetFontFlags(m_dwFlags, ref m_additionalFontStyle), GraphicsUnit.Pixel);
			}
			catch
			{
				// Invalid Font or height Value
				m_Font = new Font("Arial", m_usFontHeight, FontCommandHelper.GetFontFlags(0, ref m_additionalFontStyle), GraphicsUnit.Pixel);
			}

			// When the renderer draws without semitransparency, the brush is rebuilt with alpha
			// 255, and the new brush replaces the stored one.
			if (rend is IRendererExtension2 && !((IRendererExtension2)rend).SemiTransparentDrawing)
			{
				Color col = Color.FromArgb(0xFF, m_FontBrush.Color);
				m_FontBrush = new SolidBrush(col);
			}

			rend.VisuState.FontState = TransformedFont(rend);
			rend.VisuState.FontBrush = m_FontBrush; 
		}

		[DefaultSerialization("SetFontCommandFont")]
		[StorageVersion("3.3.0.0")]
		protected SerializableFont Font
		{
			get
			{
				return new SerializableFont(m_Font);
			}
			set
			{
				m_Font = value.LoadedFont;
			}
		}
		[DefaultSerialization("SetFontCommandBrush")]
		[StorageVersion("3.3.0.0")]
		protected SerializableBrush FontBrush
		{
			get
			{
				return new SerializableBrush(m_FontBrush);
			}
			set
			{
				// The cast throws if a stored brush is not a SolidBrush; the assert only reports
				// it in debug builds.
				Debug.Assert(value.LoadedBrush is SolidBrush);
				m_FontBrush = (SolidBrush) value.LoadedBrush;
			}
		}

		public override string ToString()
		{
			return string.Format("SetFontCommand:\r\n\tFontName: {0}, FontColor: {1}, FontHeight: {2}, FontStyle: {3}",
				m_rawStFontName.String, m_FontBrush.Color, m_Font.Height, m_Font.Style);
		}

		/// <summary>
		/// Returns the stored m_Font itself when there is no transforming renderer and no match was
		/// found.
		/// </summary>
		private Font TransformedFont(IVisualEditorRenderer renderer)
		{					
			string fn = m_Font.Name;
			bool found = false;
			if (renderer.VisuState is IVisuState2 && !string.IsNullOrEmpty(m_rawStFontName.String))
			{
				IVisuState2 visuState = (IVisuState2)renderer.VisuState;
				
				fn = m_rawStFontName.String;
				
				if (renderer.VisuState is IVisuState5 visuState5 && visuState5.FindWindowsMatchingFont(ref fn, (UInt16)m_additionalFontStyle))
				{
					found = true;
				}
				else if(visuState.FindWindowsMatchingFont(ref fn))
				{
					found = true;
				}
			}
			FontStyle fs = m_Font.Style;
			// The "|bold" suffix is honoured only after a successful match. For example,
			// "Tahoma|bold" becomes "Tahoma" with Bold added to the style.
			if (fn.EndsWith("|bold") && found)
			{
				fs |= FontStyle.Bold;
				fn = fn.Substring(0, fn.Length - "|bold".Length);
			}

			if (renderer is ITransformingRenderer)
			{
				// Rounds the size before transforming: 12.4 becomes (int)12.9 = 12. The result is
				// kept at least 1.
				int height = Math.Max(((ITransformingRenderer)renderer).TransformInt((int)(m_Font.Size + 0.5)), 1);
				return new Font(fn, height, fs, m_Font.Unit);
			}
			else if (found)
			{
				return new Font(fn, m_Font.Size, fs, m_Font.Unit);
			}
			else
				return m_Font;
		}
		
	}
}
