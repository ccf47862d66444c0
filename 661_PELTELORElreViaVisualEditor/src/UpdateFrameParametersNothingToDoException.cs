/*
 * Carries no message or data; only its type distinguishes it.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class UpdateFrameParametersNothingToDoException : Exception
    {
        public UpdateFrameParametersNothingToDoException()
        { }
    }
}
