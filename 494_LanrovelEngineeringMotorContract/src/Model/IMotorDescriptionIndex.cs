namespace Lanrovel.Engineering.Motor.Contracts.Model {
    using System.Collections.ObjectModel;

    /// <summary>
    /// Abstraction of the Lanrovel motor database.
    /// </summary>
    public interface IMotorDescriptionIndex {
        /// <summary>
        /// Gets a collection of all available Entries (motors) within this index.
        /// </summary>
        ReadOnlyCollection<IMotorDescriptionIndexEntry> Entries { get; }
    }
}
