using System;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.StorageObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
  /// <summary>
  /// Serializable class to save and load Font Objects. This is neccessary because
  /// Font cannot be serialized with ElreVia serilization object.
  /// </summary>
  [TypeGuid("{6732F842-BAB8-47FC-823E-82DB1334F69B}")]
  [StorageVersion("3.3.0.0")]
    public class SerializableFont : GenericObject2
  {
    /// <summary>
    /// Loaded font.
    /// </summary>
    private Font m_Font;

    /// <summary>
    /// Font name.
    /// </summary>
    private String m_stFontName;

    /// <summary>
    /// Font height.
    /// </summary>
    private Int32 m_iFontHeight;

    /// <summary>
    /// Font style.
    /// </summary>
    private FontStyle m_FontStyle;

    public SerializableFont()
    {}

    public SerializableFont(Font ft)
    {
      m_Font = ft;
    }

    public Font LoadedFont
    {
      get
      {
        // The font exists only when it was passed to the constructor or AfterDeserialize has run.
        // Saving an instance built with the default constructor fails the assert.
        Debug.Assert (m_Font != null);
        return m_Font; 
      }
    }

    /// <summary>
    /// Gets and sets the font family name.
    /// </summary>
    [DefaultSerialization("SafeableFontName")]
    [StorageVersion("3.3.0.0")]
    private String FontName
    {
      get
      {
        Debug.Assert(m_Font != null);
        return m_Font.Name;
      }
      set { m_stFontName = value; }
    }

    /// <summary>
    /// Gets and sets the font height.
    /// </summary>
    [DefaultSerialization("SafeableFontHeight")]
    [StorageVersion("3.3.0.0")]
    private Int32 FontHeight
    {
      get
      {
        Debug.Assert (m_Font != null);
        // The fractional part of the font size is truncated. Example: 10.5 is saved as 10.
        return (int)m_Font.Size;
      }
      set { m_iFontHeight = value; }
    }

    /// <summary>
    /// Gets and sets the font style.
    /// </summary>
    [DefaultSerialization("SafeableFontStyle")]
    [StorageVersion("3.3.0.0")]
    private Int32 FontStyle
    {
      get
      {
        Debug.Assert (m_Font != null);
        return (int)m_Font.Style;
      }
      set { m_FontStyle = (FontStyle)value; }
    }

    /// <summary>
    /// Method is called after Deserialization is done.
    /// </summary>
    public override void AfterDeserialize()
    {
      base.AfterDeserialize();
      // The stored number is always used as pixels, whatever unit the original font had, so a font
      // saved in points reloads at a different size.
      m_Font = new Font (m_stFontName, m_iFontHeight, m_FontStyle, GraphicsUnit.Pixel);
    }
  }
}
