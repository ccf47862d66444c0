/*
 * Describes drawable shapes as variable declarations. Each has a name built from a prefix plus a
 * unique index, a type name, and an initializer text built from a System.Drawing rectangle.
 * Initialize must be called before Variable is read; otherwise the index is still the int default
 * 0 and several shapes would share a name.
 */
using System.Drawing;

namespace PELTELOR.ElreVia.VisualPaintCommands.Shapes
{
    /// <summary>
    /// Shared base that stores the index and supplies defaults: one variable to declare and no
    /// helper variable. Subclasses supply only Variable.
    /// </summary>
    public abstract class AbstractShape : IShape
    {
        #region IShape Members

        public abstract IShapeVariableToDeclare Variable { get; }

        /// <summary>
        /// Set only by Initialize and read when the subclasses build their variable names.
        /// </summary>
        protected int _iUniqueIndex;

        /// <summary>
        /// Default of one declaration per shape; subclasses may override it to report more.
        /// </summary>
        public virtual int CountVariablesToDeclare
        {
            get { return 1; }
        }

        public void Initialize(int iUniqueIndex)
        {
            _iUniqueIndex = iUniqueIndex; 
        }
 
        /// <summary>
        /// Returns null, meaning no helper variable, unless a subclass overrides it.
        /// </summary>
        public virtual IShapeVariableToDeclare OptionalHelperVariable
        {
            get
            {
                return null;
            }
        }    

        #endregion
    }

    /// <summary>
    /// Pie shape
    /// </summary>
    public sealed class PieShape : AbstractShape, IShape
    {
        private Rectangle _rectangle;
        private int _iAngleBegin;
        private int _iAngleEnd;

        internal PieShape(Rectangle rectangle, int iAngleBegin, int iAngleEnd)
        {
            _rectangle = rectangle;
            _iAngleBegin = iAngleBegin;
            _iAngleEnd = iAngleEnd;
        }

        /// <summary>
        /// Gets the variable shape.
        /// </summary>
        public override IShapeVariableToDeclare Variable
        {
            get
            {
                // With index 3, the name is "s_pie3".
                string stName = string.Format("s_pie{0}", _iUniqueIndex);
                // Right and Bottom are X+Width and Y+Height. A rectangle at (10,20) of size 30×40
                // gives top-left (10,20) and bottom-right (40,60), followed by the begin and end
                // angles exactly as stored.
                string initializer = string.Format(
@"(m_ptTopLeft := (iX := {0}, iY := {1}), m_ptBottomRight := (iX := {2}, iY := {3}), m_AngleBegin := {4}, m_AngleEnd := {5});", 
                _rectangle.Left,
                _rectangle.Top,
                _rectangle.Right,
                _rectangle.Bottom,
                _iAngleBegin,
                _iAngleEnd);
                return new VariableToDeclare(stName, "VisuElems.VisuFbPieShape", initializer);
                
            }
        }
    }
    /// <summary>
    /// Ellipse shape
    /// </summary>
    public sealed class EllipseShape : AbstractShape, IShape
    {
        private Rectangle _rectangle;

        internal EllipseShape(Rectangle rectangle)
        {
            _rectangle = rectangle;
        }

        /// <summary>
        /// Gets the variable shape.
        /// </summary>
        public override IShapeVariableToDeclare Variable
        {
            get
            {
                // Built the same way as the pie, but the initializer has only the two corner
                // points and no angles.
                string stName = string.Format("s_ellipse{0}", _iUniqueIndex);
                string initializer = string.Format(
@"(m_ptTopLeft := (iX := {0}, iY := {1}), m_ptBottomRight := (iX := {2}, iY := {3}));",
                _rectangle.Left,
                _rectangle.Top,
                _rectangle.Right,
                _rectangle.Bottom);
                return new VariableToDeclare(stName, "VisuElems.VisuFbEllipseShape", initializer);

            }
        }
    }

}
