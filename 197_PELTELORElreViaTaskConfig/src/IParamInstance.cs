#region Using...
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.TaskConfig 
{
    #region Description of IParamInstance
    /// <summary>
    /// Interface name: IParamInstance
    /// This interface provides specific paramter instance information from the target configuration.
    /// </summary>
    [ReleasedInterface]
    public interface IParamInstance : IParameterBase 
    {
        #region Properties
        /// <summary>
        /// Gets or sets the value of the parameter.
        /// </summary>
        /// <value>value</value>
        string Value
        {
            // Held as a string whatever kind of parameter this instance is.
            get;
            set;
        }
        #endregion
    }
	#endregion
}
