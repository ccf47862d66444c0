/*
 * Exception that carries only a message, which is passed to the base Exception.
 */
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    public class VisualObjectException : Exception
    {
        public VisualObjectException(string stMsg)
            : base(stMsg)
        {
        }

    } // Class
} // Namespace
