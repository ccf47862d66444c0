/*
 * Exception that carries only a message, passed unchanged to the base Exception.
 */
using System;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
    public class InternalErrorException : Exception
    {
        public InternalErrorException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
