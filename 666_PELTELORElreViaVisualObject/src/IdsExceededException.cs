/*
 * Thrown by IdCalculationHelper.NextId when the next ID would reach the range maximum.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class IdsExceededException : Exception
    {
        public IdsExceededException()
        {
        }

    } // Class
} // Namespace
