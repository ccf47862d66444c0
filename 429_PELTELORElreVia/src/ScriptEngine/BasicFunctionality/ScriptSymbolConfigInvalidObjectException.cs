using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Exception for symbol config data which did not compile.
    /// </summary>
    [ReleasedClass]
    [VersionHint("3.5.10.0")]
    public class ScriptSymbolConfigInvalidObjectException : Exception
    {
        /// <summary>
        /// Constructor, may be empty like in .NET
        /// </summary>
        public ScriptSymbolConfigInvalidObjectException(string stMessage) : base(stMessage)
        { }
    }
}
