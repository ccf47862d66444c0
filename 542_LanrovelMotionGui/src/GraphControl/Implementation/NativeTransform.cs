using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    /// <summary>
    /// Holds coordinate transformation from real paper coordinate to device coordinate.
    /// </summary>
    public class NativeTransform : IDisposable
    {
        // To detect redundant calls
        private bool _disposed;

        // "paperToScreenTransform" is the transform matrix to convert paper to screen
        private Matrix _paperToScreenTransform = new Matrix();
        // "screenToPaperTransform" is the inversed transform matrix of "paperToScreenTransform"
        // to convert screen to paper
        private Matrix _screenToPaperTransform = new Matrix();

        /// <summary>
        /// The constructor argument is not used, and both matrices start as identity.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        public NativeTransform(bool isPaperToScreenMapping)
        {
        }

        /// <summary>
        /// Recalculates the field "_screenToPaperTransform" as the inverse of "_paperToScreenTransform".
        /// </summary>
        private void InitTransformation()
        {
            // Cloning keeps the two matrices separate, so inverting this one leaves the
            // paper-to-screen matrix as it was. Invert throws if the source is singular, for
            // example after a zero scale.
            _screenToPaperTransform = _paperToScreenTransform.Clone();
            _screenToPaperTransform.Invert();
        }

        /// <summary>
        /// Elements[0] and Elements[3] are the X and Y scale terms when there is no rotation or
        /// shear. Abs hides any axis flip, such as a negative Y scale.
        /// </summary>
        public float HorizontalPaperToScreenFactor
        {
            get { return Math.Abs(_paperToScreenTransform.Elements[0]); }
        }

        public float VerticalPaperToScreenFactor
        {
            get { return Math.Abs(_paperToScreenTransform.Elements[3]); }
        }

        public float HorizontalScreenToPaperFactor
        {
            get { return Math.Abs(_screenToPaperTransform.Elements[0]); }
        }

        /// <summary>
        /// Elements[5] is the Y translation term.
        /// </summary>
        public float VerticalScreenToPaperTranslateFactor
        {
            get { return Math.Abs(_screenToPaperTransform.Elements[5]); }
        }

        /// <summary>
        /// Elements[4] is the X translation term.
        /// </summary>
        public float HorizontalScreenToPaperTranslateFactor
        {
            get { return Math.Abs(_screenToPaperTransform.Elements[4]); }
        }

        public float VerticalScreenToPaperFactor
        {
            get { return Math.Abs(_screenToPaperTransform.Elements[3]); }
        }

        /// <summary>
        /// Transform a screen point to real point
        /// </summary>
        /// <param name="screenPoint">Screen point</param>
        /// <returns>Real point</returns>
        public PointF ConvertScreenToReal(PointF screenPoint)
        {
            var points = new[] { screenPoint };
            _screenToPaperTransform.TransformPoints(points);
            return points[0];
        }

        /// <summary>
        /// Transform a real point to screen point
        /// </summary>
        /// <param name="paperPoint">Real point</param>
        /// <returns>Screen point</returns>
        public PointF ConvertRealToScreen(PointF paperPoint)
        {
            var points = new[] { paperPoint };
            _paperToScreenTransform.TransformPoints(points);
            return points[0];
        }

        /// <summary>
        /// Reset the transformation to identity matrix.
        /// </summary>
        public void Reset()
        {
            // Every change to the forward matrix must be followed by InitTransformation so the
            // inverse stays in step.
            _paperToScreenTransform.Reset();
            InitTransformation();
        }

        internal void ApplyTranslation(float offsetX, float offsetY, MatrixOrder order)
        {
            // The order argument decides whether the translation applies before or after the
            // existing scale. For example, scale 2 then translate 10 maps x=1 to 12, while the
            // reverse order maps it to 22.
            _paperToScreenTransform.Translate(offsetX, offsetY, order);
            InitTransformation();
        }

        internal void ApplyScale(float xScaleFactor, float yScaleFactor, MatrixOrder order)
        {
            _paperToScreenTransform.Scale(xScaleFactor, yScaleFactor, order);
            InitTransformation();
        }

        /// <summary>
        /// Affect the transformation on the device environment
        /// </summary>
        /// <param name="graphics"></param>
        public void ApplyToGraphics(Graphics graphics)
        {
            // The Graphics.Transform setter copies the matrix, so later changes here do not affect
            // graphics that already hold it.
            graphics.Transform = _paperToScreenTransform;
        }

        /// <summary>
        /// Affect the transformation on the region (especially hit test region).
        /// </summary>
        /// <remarks>
        /// It maps the region from real coordinate to local hit test coordinate.
        /// </remarks>
        /// <param name="inputRegion"></param>
        internal void TransformRegion(Region inputRegion)
        {
            inputRegion.Transform(_paperToScreenTransform);
        }

        /// <summary>
        /// Affect the transformation on the path (especially hit test path).
        /// </summary>
        /// <param name="directReal">set to true if path is in real coordinate, false in screen coordinate.</param>
        /// <param name="path"></param>
        internal void TransformPath(bool directReal, GraphicsPath path)
        {
            // directReal selects the inverse matrix, which maps screen to paper, despite the
            // parameter description.
            path.Transform(directReal ? _screenToPaperTransform : _paperToScreenTransform);
        }

        /// <summary>
        /// Affect transform on pen (especially hit test pen).
        /// </summary>
        /// <param name="pen"></param>
        /// <param name="directReal">set to true if pen is in real coordinate, false in screen coordinate.</param>
        internal void SetPenTransform(Pen pen, bool directReal)
        {
            // Same mapping as TransformPath: true selects the screen-to-paper matrix.
            pen.Transform = directReal ? _screenToPaperTransform : _paperToScreenTransform;
        }

        /// <summary>
        /// Affect the transformation on points
        /// </summary>
        /// <param name="directReal">set to true if points are in real coordinate, false in screen coordinate.</param>
        /// <param name="points"></param>
        internal void TransformPointArray(bool directReal, PointF[] points)
        {
            if (directReal)
            {
                // True maps screen points to paper with the inverse matrix, and the points are
                // changed in place.
                _screenToPaperTransform.TransformPoints(points);
            }
            else
            {
                _paperToScreenTransform.TransformPoints(points);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer, so this call only follows the standard dispose pattern.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _paperToScreenTransform.Dispose();
                    _screenToPaperTransform.Dispose();
                }

                _disposed = true;
            }
        }
    }
}
