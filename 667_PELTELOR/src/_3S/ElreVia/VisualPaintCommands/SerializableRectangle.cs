using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.StorageObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
  /// <summary>
  /// Serializable class to save and load Rectangle Objects. This is neccessary because
  /// Rectangle cannot be serialized with ElreVia serilization object.
  /// </summary>
  [TypeGuid("{AA272F68-E1C0-45D5-90BB-B460F9D5ABB5}")]
  [StorageVersion("3.3.0.0")]
    public class SerializableRectangle : GenericObject2
  {
    private Rectangle m_Rect;

    /// <summary>
    /// This field is needed because it is impossible to serialize rectangle via sername.
    /// </summary>
    private Point m_Location;

    /// <summary>
    /// This field is needed because it is impossible to serialize rectangle via sername.
    /// </summary>
    private Size m_Size;

    public SerializableRectangle ()
    {}

    public SerializableRectangle (Rectangle rect)
    {
      m_Rect = rect;
    }

    public Rectangle LoadedRect
    {
      get { return m_Rect; }
    }

    /// <summary>
    /// The getter creates a new SerializablePoint on every read. The setter needs a value that has
    /// already finished deserializing, since it reads LoadedPoint right away.
    /// </summary>
    [DefaultSerialization ("SafeableRectLocation")]
    [StorageVersion("3.3.0.0")]
    private SerializablePoint Location 
    {
      get { return new SerializablePoint (m_Rect.Location); }
      // A null value throws here.
      set { m_Location = value.LoadedPoint; }
    }

    [DefaultSerialization ("SafeableRectSize")]
    [StorageVersion("3.3.0.0")]
    private SerializableSize Size
    {
      get { return new SerializableSize (m_Rect.Size); }
      set { m_Size = value.LoadedSize; }
    }

    /// <summary>
    /// Is called after Deserialization is done.
    /// </summary>
    public override void AfterDeserialize()
    {
      base.AfterDeserialize ();
      // Location and Size must both be set before this runs, or their defaults (0,0) are used.
      m_Rect = new Rectangle (m_Location, m_Size);
    }
  }
}
