#region Using Directives



#endregion

namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// An object that whose specific behavior may be queried.
    /// The associated behavior is defined by the object's implementer.
    /// An operatable may also return itself, which means that it does not
    /// have any additional operatable capabilies. Thus it can be used as
    /// the operatable that holds the main behavior (like resizing, movement,
    /// selection etc.).
    /// </summary>
    public interface IOperatable
    {
        /// <summary>
        /// Name of the operation denoted by this operatable.
        /// This operation is defined by the implementer of this interface.
        /// </summary>
        string OperationName { get; }
    }
}
