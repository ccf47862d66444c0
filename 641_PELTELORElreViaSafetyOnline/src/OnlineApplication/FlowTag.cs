namespace PELTELOR.ElreVia.SafetyOnline.OnlineApplication
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Safety;

    /// <summary>
    /// Internal runtime class to save a value for a safety flow tag
    /// </summary>
    [TypeGuid("{A1FDF86F-6F27-465E-BEBA-7ADBE0A8363F}")]
    public class FlowTag : ISafetyFlowTag
    {
        private object _value;
        /// <summary>
        /// Parameterless constructor kept private so outside code cannot create an empty tag, yet
        /// it remains reachable by reflection.
        /// </summary>
        private FlowTag()
        {
        }

        /// <summary>
        /// The value is stored as given; null is accepted and Value then returns null.
        /// </summary>
        internal FlowTag(object value)
        {
            _value = value;
        }

        /// <summary>
        /// The value information
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
        }
    }    
}
