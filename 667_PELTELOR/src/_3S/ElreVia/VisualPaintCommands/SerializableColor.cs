/*
 * Stores a Color as one 32-bit ARGB integer. The SafeableColor getter packs m_Color when saving,
 * and loading passes the integer through the setter into m_iColor. AfterDeserialize then unpacks
 * it back into m_Color, so LoadedColor returns the loaded color only after that call has run.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.StorageObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
  /// <summary>
  /// Serializable class to save and load Color Objects.
  /// </summary>
  [TypeGuid("{DE38083D-5AA2-4FFB-8A8F-09D935061D50}")]
  [StorageVersion("3.3.0.0")]
    public class SerializableColor : GenericObject2
  {
    private int m_iColor;
    private Color m_Color;
    
    public SerializableColor ()
    {}

    public SerializableColor (Color col)
    {
      m_Color = col;
    }

    public Color LoadedColor
    {
      get { return m_Color; }
    }

    [DefaultSerialization ("SafeableColorInt")]
    [StorageVersion("3.3.0.0")]
    private Int32 SafeableColor
    {
      get { return m_Color.ToArgb ();}
      set { m_iColor = value;}
    }

    /// <summary>
    /// Method is called after Deserialization is done.
    /// </summary>
    public override void AfterDeserialize()
    {
      base.AfterDeserialize ();
      // The mask drops the sign bits that the arithmetic shift copies in for negative values; for
      // example 0x80FF0000 gives a=128, r=255, g=0, b=0.
      int a = (m_iColor >> (byte)24) & 0xFF;
      int r = (m_iColor >> (byte)16) & 0xFF;
      int g = (m_iColor >> (byte)8) & 0xFF;
      int b = m_iColor & 0xFF;
      m_Color = Color.FromArgb (a, r, g, b);
    }
  }
}
