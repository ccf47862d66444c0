/*
 * Shared checked downcast that the diagram and variable collections use to accept interface
 * arguments only when they are of the concrete storable type.
 */
#region Using directives

using System;



#endregion

namespace PELTELOR.ElreVia.TraceObject
{
    static class DiagramUtils
    {
        /// <summary>
        /// When allowNull is false, a null argument throws ArgumentNullException under paramName. A
        /// non-null object that is not a T throws ArgumentException.
        /// </summary>
        internal static T CheckedCast<T, U>(U diagram, bool allowNull, string paramName) where T : class
        {
            if (diagram == null)
            {
                if (!allowNull)
                {
                    throw new ArgumentNullException(paramName);
                }
            }

            T castedDiagram = diagram as T;

            if (castedDiagram == null)
                throw new ArgumentException("No instance of TraceDiagram", paramName);

            return castedDiagram;
        }
    }
}
