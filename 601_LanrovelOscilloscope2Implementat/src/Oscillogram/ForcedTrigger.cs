using System.Diagnostics.CodeAnalysis;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// An instantiable forced trigger
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1051:DoNotDeclareVisibleInstanceFields",
        Justification = "Fields belong to an isolated data - structure - class.")]
    internal sealed class ForcedTrigger : IForcedTrigger
    {
        #region Properties

        /// <summary>
        ///  Gets the display text
        /// </summary>
        public string DisplayText => Resources.ForcedTrigger;

        /// <summary>
        /// Gets or sets the trigger delay
        /// </summary>
        public int Delay { get; set; }

        /// <summary>
        /// Gets or sets the Trigger index
        /// </summary>
        public int TriggerIndex { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Clones this trigger
        /// </summary>
        /// <returns>The clone</returns>
        public ITrigger Clone()
        {
            // DisplayText is not copied because it always comes from resources. Only Delay and
            // TriggerIndex carry state, so the clone is an independent trigger with the same delay
            // and index.
            return new ForcedTrigger
            {
                Delay = Delay,
                TriggerIndex = TriggerIndex
            };
        }

        #endregion Methods
    }
}
