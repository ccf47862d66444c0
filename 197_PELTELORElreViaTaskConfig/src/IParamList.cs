/*
 * Declares the parameter list contract: an untyped IList that can also look up a parameter by
 * name.
 */
#region Using
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.TaskConfig 
{
	#region Description of IParamList
    /// <summary>
    ///  Interface that enumerates protperties
    /// </summary>
    [ReleasedInterface]
    public interface IParamList : IList
    {
        /// <summary>
        /// ParamList returns the first entry whose Name equals name, or null if none matches.
        /// </summary>
        IParameterBase FindParameter(string name);
    }
	#endregion
}
