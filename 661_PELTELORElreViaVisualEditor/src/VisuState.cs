/*
 * Holds the current drawing state that paint commands read and replace: fill brush, pen, font,
 * font brush, string format, corner radii, gradient and two pairs of ushort positions. It also
 * holds the target fonts used to map a font name to a Windows font. The constructor supplies the
 * defaults: a white fill, black pen and text, 12 px Arial and centred text. Setters store the
 * given object as it is and leave the previous one untouched.
 */
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	public class VisuState :
		IVisuState, IVisuState2, IVisuState3, IVisuState4, IVisuState5, IVisuState6
	{
		// current state
		Brush m_curBrush;
		Pen m_curPen;
		Font m_curFont;
		Brush m_curFontBrush;
		StringFormat m_curStringFormat;
        IVisualTargetFonts _fonts;

		int m_radiusX, m_radiusY;
		IGradientInfo m_GradientInfo;
		bool m_currUseGradient;
		ushort m_XPos, m_YPos, m_XPosPrev, m_YPosPrev;

		public VisuState()
		{
			m_curBrush = new SolidBrush(Color.White);
			m_curPen = new Pen(Color.Black);
            m_curFont = new Font("Arial", 12.0f, FontStyle.Regular, GraphicsUnit.Pixel);
			m_curFontBrush = new SolidBrush(Color.Black);
			m_curStringFormat = new StringFormat();
            m_curStringFormat.Alignment = StringAlignment.Center;
			m_curStringFormat.LineAlignment = StringAlignment.Center;

			// Both radii start at -1 and keep that value until a caller sets them.
			m_radiusX = -1;
            m_radiusY = -1;
		}

		public Brush FillState
		{
			get
			{
                Debug.Assert(m_curBrush != null, "VisuState has not been set before");
				return m_curBrush;
			}
			set
			{
				m_curBrush = value;
			}
		}

		public Pen LineState
		{
			get
			{
                Debug.Assert(m_curPen != null, "VisuState has not been set before");
				return m_curPen;
			}
			set
			{
				m_curPen = value;
			}
		}

		public Font FontState
		{
			get
			{
                Debug.Assert(m_curFont != null, "VisuState has not been set before");
				return m_curFont;
			}
			set
			{
				m_curFont = value;
			}
		}

		public Brush FontBrush
		{
			get
			{
                Debug.Assert(m_curFontBrush != null, "VisuState has not been set before");
				return m_curFontBrush;
			}
			set
			{
				m_curFontBrush = value;
			}
		}

		public StringFormat FontFormat
		{
			get
			{
                Debug.Assert(m_curFontBrush != null, "VisuState has not been set before");
				return m_curStringFormat;
			}
			set
			{
				m_curStringFormat = value;
			}
		}

		public int RadiusStateX
		{
			get
			{
				return m_radiusX;
			}
			set
			{
				m_radiusX = value;
			}
		}

        public int RadiusStateY
        {
            get
            {
                return m_radiusY;
            }
            set
            {
                m_radiusY = value;
            }
        }

        /// <summary>
        /// Replaces stTargetFont with the Windows name of the first target font whose name matches
        /// exactly and has a non-empty Windows name; if no font matches, it returns false and
        /// leaves the argument unchanged.
        /// </summary>
        public bool FindWindowsMatchingFont(ref string stTargetFont)
        {
            // With no target fonts assigned, no mapping is possible and the method returns false.
            if (_fonts != null)
            {
                foreach (IVisualTargetFont targetFont in _fonts.TargetFonts)
                {
                    if (targetFont.FontName.Equals(stTargetFont) && !string.IsNullOrEmpty(targetFont.WindowsMatchingFontName))
                    {
                        stTargetFont = targetFont.WindowsMatchingFontName;
                        return true;
                    }
                }
            }
            return false;
        }

        public bool FindWindowsMatchingFont(ref string stTargetFont, ushort fontStyleFlags)
        {
            if (_fonts != null)
            {
                foreach (IVisualTargetFont targetFont in _fonts.TargetFonts)
                {
                    // Light is checked before Medium and Medium before Black, so flags with both
                    // Light and Medium set look only at the Light name of an IVisualTargetFont2
                    // font.
                    FontStyleFlags visuFontFlags = (FontStyleFlags)fontStyleFlags;
                    IVisualTargetFont2 targetFont2 = targetFont as IVisualTargetFont2;
                    if ((visuFontFlags & FontStyleFlags.Light) == FontStyleFlags.Light && targetFont2 != null)
                    {
                        if (targetFont.FontName.Equals(stTargetFont) && !string.IsNullOrEmpty(targetFont2.WindowsMatchingFontNameLight))
                        {
                            stTargetFont = targetFont2.WindowsMatchingFontNameLight;
                            return true;
                        }
                    }
                    else if ((visuFontFlags & FontStyleFlags.Medium) == FontStyleFlags.Medium && targetFont2 != null)
                    {
                        if (targetFont.FontName.Equals(stTargetFont) && !string.IsNullOrEmpty(targetFont2.WindowsMatchingFontNameMedium))
                        {
                            stTargetFont = targetFont2.WindowsMatchingFontNameMedium;
                            return true;
                        }
                    }
                    else if ((visuFontFlags & FontStyleFlags.Black) == FontStyleFlags.Black && targetFont2 != null)
                    {
                        if (targetFont.FontName.Equals(stTargetFont) && !string.IsNullOrEmpty(targetFont2.WindowsMatchingFontNameBlack))
                        {
                            stTargetFont = targetFont2.WindowsMatchingFontNameBlack;
                            return true;
                        }
                    }
                    else
                    {
                        if (targetFont.FontName.Equals(stTargetFont) && !string.IsNullOrEmpty(targetFont.WindowsMatchingFontName))
                        {
                            stTargetFont = targetFont.WindowsMatchingFontName;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Leaving this null makes both FindWindowsMatchingFont overloads return false.
        /// </summary>
        public IVisualTargetFonts TargetFonts
        {
            get { return _fonts; }
            set { _fonts = value; }
        }

		public IGradientInfo CurrentGradient
		{
			get
			{
				return m_GradientInfo;
			}
			set
			{
				m_GradientInfo = value;
			}
		}

		public bool bUseGradient
		{
			get
			{
				return m_currUseGradient;
			}
			set
			{
				m_currUseGradient = value;
			}
		}

        public ushort XPos
        {
            get { return m_XPos; }
            set { m_XPos = value; }
        }

        public ushort YPos
        {
            get { return m_YPos; }
            set { m_YPos = value; }
        }

        /// <summary>
        /// The previous position is stored separately; nothing in this class copies XPos into
        /// XPosPrev.
        /// </summary>
        public ushort XPosPrev
        {
            get { return m_XPosPrev; }
            set { m_XPosPrev = value; }
        }

        public ushort YPosPrev
        {
            get { return m_YPosPrev; }
            set { m_YPosPrev = value; }
        }
	}
}
