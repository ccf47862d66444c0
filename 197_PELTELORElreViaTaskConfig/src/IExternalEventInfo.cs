#region Using...
using PELTELOR.ElreVia.Core.Components;
#endregion
namespace PELTELOR.ElreVia.TaskConfig
{
	#region Description of IExternalEventInfo
    /// <summary>
    /// Interface name: IExternalEventInfo
    /// This interface provides specific external event information from the target configuration.
    /// </summary>
	[ReleasedInterface]
	public interface IExternalEventInfo
    {
        #region Properties
        /// <summary>
        /// Gets the name of the event 
        /// </summary>
        /// <value>the event name</value>
        string Name
        {
            get;
        }

        /// <summary>
        /// Gets the descriptive text of the related external event object in the target configuration.
        /// </summary>
        /// <value>description of the event</value>
        string Description
        {
            get;
        }
        
        /// <summary>
        /// Gets a unique ID of the external event object to which the task is bound.
        /// </summary>
        /// <value>id of the event source configuration instance</value>
        int ID
        {
            // Identifies the event source configuration instance the task is bound to, so it
            // should be unique per target.
            get;
        }

        /// <summary>
        /// Gets the parameters of this external event object.
        /// </summary>
        /// <value>parameters of the event source task interface</value>
        IParamList Parameters
        {
            // Describes what a task bound to this event must supply.
            get;
        }
        #endregion
    }
	#endregion
}
