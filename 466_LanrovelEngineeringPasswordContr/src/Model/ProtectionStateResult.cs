/*
 * Pairs a protection state with an optional error object behind a read-only interface. The error
 * flag is derived from that object, never set separately.
 */
namespace Lanrovel.Engineering.Password.Contracts.Model
{
    public class ProtectionStateResult : IProtectionStateResult
    {
        #region Constructors

        /// <summary>
        /// Chains to the two-argument constructor with a null error, so HasError ends up false.
        /// </summary>
        public ProtectionStateResult(ProtectionState result) : this(result, null)
        {
        }

        public ProtectionStateResult(ProtectionState result, object errorInstance)
        {
            Result = result;
            // HasError is true exactly when errorInstance is non-null; the error object's type is
            // not constrained.
            HasError = errorInstance != null;
            ErrorInstance = errorInstance;
        }

        #endregion

        #region Properties

        public ProtectionState Result { get; private set; }

        public bool HasError { get; private set; }

        public object ErrorInstance { get; private set; }

        #endregion
    }

    public interface IProtectionStateResult
    {
        #region Properties

        ProtectionState Result { get; }
        bool HasError { get; }
        object ErrorInstance { get; }

        #endregion
    }

    /// <summary>
    /// Includes both Enabled/Disabled and Protected/NotProtected pairs, plus Error and Unknown.
    /// </summary>
    public enum ProtectionState
    {
        Disabled,
        Enabled,
        Unknown,
        None,
        Permanent,
        Protected,
        NotProtected,
        Error
    }
}
