/*
 * Describes an array bound by a number alone, with an empty identifier.
 * ArrayDefinitionElementInitialization passes these bounds to ChangeBounds2 in its type check.
 */
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    /// <summary>
    /// Array bound given by a plain number.
    /// </summary>
    public class MonoArrayBounds : IArrayBoundDescription
    {
        public MonoArrayBounds(int bound)
        {
            BoundIdentifier = "";
            BoundValue = bound;
        }

        public string BoundIdentifier { get; private set; }

        public int BoundValue { get; private set; }
    }
}
