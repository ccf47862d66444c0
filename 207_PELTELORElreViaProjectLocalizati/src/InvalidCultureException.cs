/*
 * Exception that carries only a message, with no inner exception or extra data.
 */
using System;

namespace PELTELOR.ElreVia.ProjectLocalization
{
        class InvalidCultureException : Exception
        {
            public InvalidCultureException(string stMessage)
                : base(stMessage)
            {
            }
        }
}
