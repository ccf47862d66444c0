/*
 * Defines an ApplicationException whose only constructor passes the message to its base.
 */
using System;
using PELTELOR.ElreVia.Breakpoints;

namespace PELTELOR.ElreVia.Breakpoints
{
    public class CallstackViewException : ApplicationException
    {
        public CallstackViewException(string stMessage) : base(stMessage)  { }
    }
}
