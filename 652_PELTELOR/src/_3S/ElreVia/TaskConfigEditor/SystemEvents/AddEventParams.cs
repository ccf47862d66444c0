using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents
{

    /// <summary>
    /// parameter object for AddEvent / Undo Add Event
    /// </summary>
    public class AddEventParams
    {
        /// <summary>
        /// new syssevent to add
        /// </summary>
        internal ISysEvent _syseventNew;

        /// <summary>
        /// factory , if not null a new FB will be created for the syseventhandler
        /// </summary>
        internal IImplementationObjectFactory _factory;

        /// <summary>
        /// the new fb for syssevent will be created as subordinate to Application, and not to TaskConfiguration
        /// </summary>
        internal bool _bAddToApplication;

        /// <summary>
        /// the recreated FB F_SysEvent..., ReplacedObject for recreated sub Element at position  _syseventNew.Position
        /// </summary>
        internal IObject _deletedObject;


        /// <summary>
        /// The position and deleted object are not set here; the position is taken from
        /// _syseventNew.Position.
        /// </summary>
        internal AddEventParams(ISysEvent syseventNew, IImplementationObjectFactory factory, bool bAddToApplication) 
        {
            _syseventNew = syseventNew;
            _factory = factory;
            _bAddToApplication = bAddToApplication;
        }
    }


}
