using System.Drawing;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region IVisualizationRenderer
  /// <summary>
  /// An interface for rendering visualizations.
  /// </summary>
  [ReleasedInterface]
  public interface IVisualizationRenderer
  {
    /// <summary>
    /// Initializes the renderer with the object to render
    /// </summary>
    /// <param name="metaObjectToVisual">The object of the visualization to render</param>
    void Initialize(IMetaObject metaObjectToVisual);

    /// <summary>
    /// Allows the user of the renderer to overwrite the background color which by default is taken from the visualisation per specification.
    /// </summary>
    /// <param name="c">The color to use during rendering or null which causes the renderer to rely on visualisation's background color.</param>
    void SetOverrideBackgroundColor(Color? c);

    /// <summary>
    /// Renders the visualization content into a given <see cref="Graphics"/> object at current scaling of the plc device.
    /// </summary>
    /// <param name="g"><see cref="Graphics"/> object to render to.</param>
    void Paint(Graphics g);

    /// <summary>
    /// Renders the visualization content into a given <see cref="Graphics"/> object so it fits the specified dimensions.
    /// </summary>
    /// <param name="g">The <see cref="Graphics"/> object to render to.</param>
    /// <param name="rect">The target rectangle.</param>
    void PaintScaled(Graphics g, Rectangle rect);
  }
  #endregion
}
