using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands.Shapes
{
    /// <summary>
    /// Provides the implementation of the rectangle shape
    /// </summary>
    [TypeGuidAttribute("{76977435-65DE-41D9-86CB-800B7FE1B37D}")]
    public sealed class RectangleShape : AbstractShape, IShape, IRectangularShape
    {
        /// <summary>
        /// Holds the rectangle
        /// </summary>
        private System.Drawing.Rectangle _rectangle;

        /// <summary>
        /// Parameterless constructor, leaving the rectangle empty until Rectangle is set.
        /// </summary>
        public RectangleShape()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="RectangleShape"/> class.
        /// </summary>
        /// <param name="rectangle">The rectangle</param>
        internal RectangleShape(System.Drawing.Rectangle rectangle)
            : base()
        {
            // Rectangle is a value type, so later changes by the caller do not reach this shape.
            _rectangle = rectangle;
        }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.VisualPaintCommands.IShape"/>
        /// </summary>
        public override IShapeVariableToDeclare Variable
        {
            get
            {
                string stName = string.Format("s_rect{0}", _iUniqueIndex);
                // Right and Bottom are Left+Width and Top+Height, one past the last pixel; for
                // (10,20,30,40) the corners are (10,20) and (40,60).
                string stInitialization = string.Format("(m_ptTopLeft := (iX := {0}, iY := {1}), m_ptBottomRight := (iX := {2}, iY := {3}));", _rectangle.Left, _rectangle.Top, _rectangle.Right, _rectangle.Bottom);

                return new VariableToDeclare(stName, "VisuElems.VisuFbRectangleShape", stInitialization);
            }
        }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.VisualPaintCommands.IRectangularShape"/>
        /// </summary>
        public System.Drawing.Rectangle Rectangle
        {
            get
            {
                return _rectangle;
            }
            set
            {
                // A new value is used the next time Variable is read; declarations already
                // produced keep the old coordinates.
                _rectangle = value;
            }
        }
    }
}
