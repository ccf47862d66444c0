using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.StorageObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
  /// <summary>
  /// Serializable class to save and load Size Objects. This is neccessary because
  /// Size cannot be serialized with ElreVia serilization object.
  /// </summary>
  [TypeGuid("{1CEEB891-09DA-4842-A38F-56774FB84159}")]
  [StorageVersion("3.3.0.0")]
    public class SerializableSize : GenericObject2
  {
    private Size m_Size;

    /// <summary>
    /// This field is needed because it is impossible to serialize size via sername.
    /// </summary>
    private Int32 m_sizeX;

    /// <summary>
    /// This field is needed because it is impossible to serialize size via sername.
    /// </summary>
    private Int32 m_sizeY;

    public SerializableSize ()
    {}

    public SerializableSize (Size size)
    {
      m_Size = size;
    }

    public Size LoadedSize
    {
      get { return m_Size; }
    }

    /// <summary>
    /// As with the point, the values are written to the separate fields and become a Size only in
    /// AfterDeserialize.
    /// </summary>
    [DefaultSerialization ("SafeableSizeX")]
    [StorageVersion("3.3.0.0")]
    private Int32 SizeX 
    {
      get { return m_Size.Width; }
      set { m_sizeX = value; }
    }

    [DefaultSerialization ("SafeableSizeY")]
    [StorageVersion("3.3.0.0")]
    private Int32 Y
    {
      get { return m_Size.Height; }
      set { m_sizeY = value; }
    }

    /// <summary>
    /// Is called after Deserialization is done.
    /// </summary>
    public override void AfterDeserialize()
    {
      base.AfterDeserialize ();
      // Negative values are accepted as they are, because Size does not validate its dimensions.
      m_Size = new Size (m_sizeX, m_sizeY);
    }
  }
}
