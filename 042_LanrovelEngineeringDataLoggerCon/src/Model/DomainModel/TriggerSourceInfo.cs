namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    /// <summary>
    /// Trigger Source Info.
    /// </summary>
    public class TriggerSourceInfo
    {
        /// <summary>
        /// Gets or sets code.
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Gets or sets subCode.
        /// </summary>
        public uint SubCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is BitMeaning.
        /// </summary>
        public bool IsBitMeaning { get; set; }

        /// <summary>
        /// Gets or sets BitNumber.
        /// </summary>
        public int BitNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it's variable trigger.
        /// </summary>
        public bool IsVariableTrigger { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it's a code variable.
        /// </summary>
        public bool IsCodeVariable { get; set; }
    }
}
