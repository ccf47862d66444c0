using System.Drawing;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualEditor
{
  #region ITransformingRenderer

  /// <summary>
  /// Transforms coordinates and sizes according to the renderer's current transformation.
  /// </summary>
  [ReleasedInterface]
  public interface ITransformingRenderer
  {
    /// <summary>
    /// Transforms a rectangle.
    /// </summary>
    /// <param name="rectOrg">The rectangle to transform.</param>
    /// <returns>The transformed rectangle.</returns>
    Rectangle TransformRectangle(Rectangle rectOrg);

    /// <summary>
    /// Transforms an array of points.
    /// </summary>
    /// <param name="pointsOrg">The points to transform.</param>
    /// <returns>The transformed points.</returns>
    Point[] TransformPoints(Point[] pointsOrg);

    /// <summary>
    /// Transforms an integer value.
    /// </summary>
    /// <param name="iOrg">The value to transform.</param>
    /// <returns>The transformed value.</returns>
    int TransformInt(int iOrg);

    /// <summary>
    /// Transforms a floating point value.
    /// </summary>
    /// <param name="dOrg">The value to transform.</param>
    /// <returns>The transformed value.</returns>
    double TransformDouble(double dOrg);
  }

  #endregion

  #region ITransformingRenderer2

  /// <summary>
  /// Extends the <see cref="ITransformingRenderer"/> by transformations of floating point coordinates.
  /// </summary>
  [ReleasedInterface]
  public interface ITransformingRenderer2 : ITransformingRenderer
  {
    /// <summary>
    /// Transforms a rectangle.
    /// </summary>
    /// <param name="rectOrg">The rectangle to transform.</param>
    /// <returns>The transformed rectangle.</returns>
    RectangleF TransformRectangle(RectangleF rectOrg);

    /// <summary>
    /// Transforms an array of points.
    /// </summary>
    /// <param name="pointsOrg">The points to transform.</param>
    /// <returns>The transformed points.</returns>
    PointF[] TransformPoints(PointF[] pointsOrg);
  }

  #endregion
}
