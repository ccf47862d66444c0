using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a parameter addressable by an index.
    /// <remark>This interface extends <see cref="IParameter"/>.</remark>
    /// </summary>
    public interface IIndexParameter : IParameter
    {
        /// <summary>
        /// Gets the index.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Gets the sub index.
        /// </summary>
        int SubIndex { get; }

        /// <summary>
        /// The textual representation of this parameter e.g. "0x2610:010".
        /// </summary>
        string IndexText { get; }

        /// <summary>
        /// An additional text in the "Decimal hex" profile (that is included for CANopen compatibility).
        /// </summary>
        string DisplayCode { get; }

        /// <summary>
        /// The translation (TID) for this parameter.
        /// </summary>
        string TId { get; }
    }
}
