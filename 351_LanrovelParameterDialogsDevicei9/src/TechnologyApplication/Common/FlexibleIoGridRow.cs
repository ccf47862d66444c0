using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.Common
{
    /// <summary>
    /// Plain data for one signal row. Setting a property neither reads nor writes the referenced
    /// parameters, so InvertState, LedState and Warning keep whatever was last set until the caller
    /// updates them. LedBit selects one bit within LedParameter's word.
    /// </summary>
    public class FlexibleIoGridRow
    {
        #region public properties

        /// <summary>
        /// Source Parameter
        /// </summary>
        public IParameter SourceParameter { get; set; }

        /// <summary>
        /// Source Parameter Value
        /// </summary>
        public IParameterValue SourceParameterValue { get; set; }

        /// <summary>
        /// True if value not fits to normalized connection, false otherwise
        /// </summary>
        public bool Warning { get; set; }

        /// <summary>
        /// Link to invert digital signal
        /// </summary>
        public IParameter InvertParameter { get; set; }

        /// <summary>
        /// True if signal is inverted
        /// </summary>
        public bool InvertState { get; set; }

        /// <summary>
        /// Link to led driver
        /// </summary>
        public IParameter LedParameter { get; set; }

        /// <summary>
        /// bit-position within led driver word
        /// </summary>
        public int LedBit { get; set; }

        /// <summary>
        /// True if led driver is on, false otherwise
        /// </summary>
        public bool LedState { get; set; }

        /// <summary>
        /// Parameter Display Name 
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Parameter's link source Display Name 
        /// </summary>
        public string Link { get; set; }
        #endregion
    }
}
