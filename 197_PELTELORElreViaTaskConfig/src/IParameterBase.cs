#region Using
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
#endregion

namespace PELTELOR.ElreVia.TaskConfig 
{
    #region Description of IParameterBase
    /// <summary>
    /// Interface name: IParameterBase
    /// This interface provides basic functionality of a parameter.
    /// </summary>
    [ReleasedInterface]
    public interface IParameterBase
    {
		#region Properties
        /// <summary>
        /// Gets or sets the name of the parameter.
        /// </summary>
        /// <value>name</value>
        string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the description of the parameter from the target configuration.
        /// </summary>
        /// <value>description</value>
        string Description
        {
            get;
            set;
        }
        /// <summary>
        /// Gets the XML id of the parameter.
        /// </summary>
        /// <value>id</value>
        int XMLId
        {
            // This is the id read from the target XML, separate from Id.
            get;
            set;
        }
        /// <summary>
        /// Gets the  id of the parameter.
        /// </summary>
        /// <value>id</value>
        long Id
        {
            // Read-only through this interface, while implementations may still allow it to be
            // set.
            get;
        }
       #endregion
    }
	#endregion
}
