using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia.VisualPaintCommands;

// ReSharper disable once CheckNamespace

namespace PELTELOR.ElreVia.VisualPaintCommands
{
  /// <summary>
  /// Implements helper class to restore graphics context state on scope exit.
  /// Use when implementing IVisualPaintCommand.
  /// </summary>
  /// <example>
  /// <code>
  /// using(new GraphicsContextStateSaver (g)) {}
  /// </code>
  /// </example>
  public class GraphicsContextStateSaver : IDisposable
  {
    internal GraphicsContextStateSaver (Graphics g, bool saveNecessary)
    {
      Debug.Assert(g != null, "g != null");
      _g = g;
      // When saving is not needed, Dispose does nothing. This avoids a Save/Restore pair for
      // commands without a transform.
      if (saveNecessary)
      {
	      _state = _g.Save ();
      }
    }

    public void Dispose ()
    {
      // Restore also discards any transform or clip set after the Save.
      if (_state != null)
        _g.Restore (_state);
    }

    private readonly Graphics _g;
    private readonly GraphicsState _state;
  }
}
