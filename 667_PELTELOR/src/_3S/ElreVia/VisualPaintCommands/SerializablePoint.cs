using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.StorageObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
  /// <summary>
  /// Serializable class to save and load Point Objects. This is neccessary because
  /// Point cannot be serialized with ElreVia serilization object.
  /// </summary>
  [TypeGuid("{DE325BE8-AD0A-49FB-8CB2-FD4A38973D2B}")]
  [StorageVersion("3.3.0.0")]
    public class SerializablePoint : GenericObject2
  {
    private Point m_pt;

    /// <summary>
    /// This field is needed because it is impossible to serialize point via sername.
    /// </summary>
    private Int32 m_iX;

    /// <summary>
    /// This field is needed because it is impossible to serialize point via sername.
    /// </summary>
    private Int32 m_iY;

    public SerializablePoint ()
    {}

    public SerializablePoint (Point pt)
    {
      m_pt = pt;
    }

    public Point LoadedPoint
    {
      get { return m_pt; }
    }

    /// <summary>
    /// Saving reads the point and loading writes a separate field. LoadedPoint stays stale until
    /// AfterDeserialize combines the two fields.
    /// </summary>
    [DefaultSerialization ("SafeablePointX")]
    [StorageVersion("3.3.0.0")]
    private Int32 X 
    {
      get { return m_pt.X; }
      set { m_iX = value; }
    }

    [DefaultSerialization ("SafeablePointY")]
    [StorageVersion("3.3.0.0")]
    private Int32 Y
    {
      get { return m_pt.Y; }
      set { m_iY = value; }
    }

    /// <summary>
    /// Is called after Deserialization is done.
    /// </summary>
    public override void AfterDeserialize()
    {
      base.AfterDeserialize ();
      // This runs only after both coordinates have been set. Before that, LoadedPoint keeps its
      // previous value.
      m_pt = new Point (m_iX, m_iY);
    }
  }
}
