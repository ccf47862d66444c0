using System;

namespace PELTELOR.ElreVia.VisualPaintCommands.Shapes
{
    /// <summary>
    /// Provides the implementation of a polygon shape
    /// </summary>
    public sealed class PolygonShape : AbstractShape, IShape
    {
        /// <summary>
        /// Holds all the points of the polygon
        /// </summary>
        private System.Drawing.Point[] _points;

        /// <summary>
        /// Initializes a new instance of <see cref="PolygonShape"/> class.
        /// </summary>
        /// <param name="points">The points which form the polygon</param>
        internal PolygonShape(System.Drawing.Point[] points)
        {
            // The array reference is kept as given, not copied, so later changes by the caller
            // show up in the generated declarations; null is accepted here.
            _points = points;
        }

        /// <summary>
        /// Gets the name of the ST array variable that holds all the polygon points
        /// </summary>
        private string PointArrayVariable
        {
            get
            {
                // The array name uses the unique index plus one while the polygon variable uses
                // the index itself, so index 0 gives "s_points1" beside "s_poly0"; both must
                // follow this offset to stay paired.
                return string.Format("s_points{0}", _iUniqueIndex+1);
            }
        }
        
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.VisualPaintCommands.IShape"/>
        /// </summary>
        public override int CountVariablesToDeclare
        {
            get
            {
                // A polygon declares two variables, the point array from OptionalHelperVariable
                // and the polygon block from Variable.
                return 2;
            }
        }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.VisualPaintCommands.IShape"/>
        /// </summary>
        public override IShapeVariableToDeclare OptionalHelperVariable
        {
            get
            {
                // Stays 0 when there are no points, which leaves the initialization string empty.
                int nPointCount = 0;
                System.Text.StringBuilder polygonInitializationBuilder = new System.Text.StringBuilder();

                // A null or empty point array produces no initializer text instead of an empty
                // "[]" list.
                if ((_points != null) && (_points.Length != 0))
                {
                    nPointCount = _points.Length;

                    polygonInitializationBuilder.Append("[");
                    for (int i = 0; i < nPointCount; ++i)
                    {
                        // Commas go only between elements, so three points give
                        // "[(...),(...),(...)]" with no trailing comma.
                        if (i > 0)
                            polygonInitializationBuilder.Append(",");
                        polygonInitializationBuilder.AppendFormat("(iX := {0}, iY := {1})", _points[i].X, _points[i].Y);
                    }
                    polygonInitializationBuilder.Append("]");
                }

                string stInitialization = polygonInitializationBuilder.ToString();

                // The array bound is never allowed to go below zero: with no points the type
                // becomes "ARRAY [0..0]", one element with no initializer.
                if (nPointCount == 0)
                    nPointCount = 1;

                // The upper bound is count minus one, so four points give "ARRAY [0..3] OF
                // VisuElems.VisuStructPoint".
                string stType = string.Format("ARRAY [0..{0}] OF VisuElems.VisuStructPoint", nPointCount - 1);

                // The helper array must be declared before the polygon variable, whose initializer
                // takes its address by this same name.
                return new VariableToDeclare(PointArrayVariable, stType, stInitialization);
            }
        }
        
        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.VisualPaintCommands.IShape"/>
        /// </summary>
        public override IShapeVariableToDeclare Variable
        {
            get
            {
                // This name uses the unique index unchanged, while the point array name adds one
                // to it.
                string stName = string.Format("s_poly{0}", _iUniqueIndex);
                // Reads _points.Length directly, so this throws if the shape was built with a null
                // array; an empty array gives a count of 0 although the declared array has one
                // element.
                string stInitialization = string.Format("(m_Polygon := (pPoints := ADR({0}), iPointCount := {1}));", PointArrayVariable, _points.Length);

                return new VariableToDeclare(stName, "VisuElems.VisuFbPolygonShape", stInitialization);
            }
        }
    }

    /// <summary>
    /// Holds the information about a variable which must be generated
    /// </summary>
    internal sealed class VariableToDeclare : IShapeVariableToDeclare
    {
        /// <summary>
        /// The name of the variable
        /// </summary>
        private string _stVariableName;

        /// <summary>
        /// The type of the variable
        /// </summary>
        private string _stType;

        /// <summary>
        /// The initialization of the variable
        /// </summary>
        private string _stInitialization;

        /// <summary>
        /// Initializes a new instance of <see cref="VariableToDeclare"/> class.
        /// </summary>
        /// <param name="stVariableName">The name of the variable</param>
        /// <param name="stType">The type of the variable</param>
        /// <param name="stInitialization">The initialization of the variable</param>
        internal VariableToDeclare(string stVariableName, string stType, string stInitialization)
        {
            // The strings are stored as given and returned unchanged by the properties; nothing is
            // checked for null or empty.
            _stVariableName = stVariableName;
            _stType = stType;
            _stInitialization = stInitialization;
        }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.VisualPaintCommands.IShapeVariableToDeclare"/>
        /// </summary>
        public string VariableName
        {
            get
            {
                return _stVariableName;
            }
        }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.VisualPaintCommands.IShapeVariableToDeclare"/>
        /// </summary>
        public string Type
        {
            get
            {
                return _stType;
            }
        }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.VisualPaintCommands.IShapeVariableToDeclare"/>
        /// </summary>
        public string Initialization
        {
            get
            {
                return _stInitialization;
            }
        }
    }
}
