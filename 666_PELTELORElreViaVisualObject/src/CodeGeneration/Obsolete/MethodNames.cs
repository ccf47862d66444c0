/*
 * Holds the method name InitializeInterface as a constant string.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
    static class MethodNames
    {
        public const String InitializeInterface = "InitializeInterface"; 
    }
}
