using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// Wraps a PELTELOR.ElreVia.Core.LibMan.ILibraryReferences object
    /// </summary>
	[ReleasedInterface]
    public interface IScriptLibraryReferences : IEnumerable<IScriptLibraryReference>
    {
	    /// <summary>
	    /// Returns the count of contained library references.
	    /// </summary>
        int __len__();

        /// <summary>
	    /// Returns a IScriptLibraryReference object by name.
	    /// </summary>
		/// <param name="name">Name (with prefix '#' or '##') of library reference entry</param>
		/// <returns><c>null</c> if library reference does not exist, else library reference</returns>
        IScriptLibraryReference this[string name] { get; }

        /// <summary>
	    /// Returns a IScriptLibraryReference object by id.
	    /// </summary>
		/// <param name="id">Id of library reference entry</param>
		/// <returns><c>null</c> if library reference does not exist, else library reference</returns>
        IScriptLibraryReference this[long id] { get; }
    }
}
