using System;
using System.Linq;
using Lanrovel.Motion.Gui.GraphControl.Contracts;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    /// <summary>
    /// Class to create objects of the type <see cref="GraphicalObject"/>.
    /// </summary>
    public static class GraphicalObjectFactory
    {
        /// <summary>
        /// Create a derived object of class <see cref="GraphicalObject"/> based on the given <see cref="GraphDrawMode"/>.
        /// </summary>
        /// <param name="graphDrawMode">Draw mode that defines the type of the object to be created.</param>
        /// <param name="objectId">Object ID of the new object.</param>
        /// <param name="horizontalAxis">Horizontal axis of the objects paper coordinates, given as <see cref="Scale"/> object.</param>
        /// <param name="verticalAxis">Vertical axis of the objects paper coordinates, given as <see cref="Scale"/> object.</param>
        public static IGraphicalObject CreateGraphicalObject(GraphDrawMode graphDrawMode, UniqueId objectId, IScale horizontalAxis, IScale verticalAxis)
        {
            // Resolves the draw mode to a full type name, then resolves that name to a Type
            // through the string overload.
            return CreateGraphicalObject(GetTypeFromDrawMode(graphDrawMode), objectId, horizontalAxis, verticalAxis);
        }

        /// <summary>
        /// Create a derived object of class <see cref="GraphicalObject"/> based on the given class type
        /// </summary>
        /// <param name="className">Class name of the object as <see cref="String"/></param>
        /// <param name="objectId">Object ID of the new object.</param>
        /// <param name="horizontalAxis">Horizontal axis of the objects paper coordinates, given as <see cref="Scale"/> object.</param>
        /// <param name="verticalAxis">Vertical axis of the objects paper coordinates, given as <see cref="Scale"/> object.</param>
        public static IGraphicalObject CreateGraphicalObject(string className, UniqueId objectId, IScale horizontalAxis, IScale verticalAxis)
        {
            // Type.GetType finds a type from a name without an assembly qualifier only in the
            // calling assembly or mscorlib. For any other name it returns null, and
            // Activator.CreateInstance then throws.
            return CreateGraphicalObject(Type.GetType(className), objectId, horizontalAxis, verticalAxis);
        }

        /// <summary>
        /// Create a derived object of class <see cref="GraphicalObject"/> based on the given class type <see cref="Type"/>
        /// </summary>
        /// <param name="type">Type of the object to create derived from <see cref="GraphicalObject"/>.</param>
        /// <param name="objectId">Object ID of the new object.</param>
        /// <param name="horizontalAxis">Horizontal axis of the objects paper coordinates, given as <see cref="Scale"/> object.</param>
        /// <param name="verticalAxis">Vertical axis of the objects paper coordinates, given as <see cref="Scale"/> object.</param>
		public static IGraphicalObject CreateGraphicalObject(Type type, UniqueId objectId, IScale horizontalAxis, IScale verticalAxis)
        {
            // The target type needs a constructor that takes (UniqueId, IScale, IScale) in that
            // order, or creation throws. A type that does not implement IGraphicalObject yields
            // null here rather than an exception.
            return Activator.CreateInstance(type, new object[] { objectId, horizontalAxis, verticalAxis }) as IGraphicalObject;
        }

        /// <summary>
        /// Gets the type name of the graphical object to create for the given draw mode.
        /// </summary>
        /// <param name="graphDrawMode">Draw mode that defines the type of the object.</param>
        /// <returns>The full type name of the object class.</returns>
        public static string GetTypeFromDrawMode(GraphDrawMode graphDrawMode)
        {
            int modeId = graphDrawMode.ModeId;
            // Mode 2 creates a displacement line. Any mode that matches neither test, selection
            // mode 0 included, falls through to CurveObject.
            if (modeId == 2)
                return typeof(DisplacementLine).ToString();
            if (modeId == NumericConstants.GetInt(13))
                return typeof(Tappet).ToString();
            return typeof(CurveObject).ToString();
        }
    }
}
