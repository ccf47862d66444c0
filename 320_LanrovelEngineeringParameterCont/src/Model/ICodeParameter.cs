using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a parameter addressable by a code.
    /// <remark>This interface extends <see cref="IParameter"/>.</remark>
    /// </summary>
    public interface ICodeParameter : IParameter
    {
        /// <summary>
        /// Gets the code.
        /// </summary>
        int Code { get; }

        /// <summary>
        /// Gets the sub code.
        /// </summary>
        int SubCode { get; }

        /// <summary>
        /// The textual representation of this parameter e.g. "C00001:000".
        /// </summary>
        string CodeText { get; }
    }
}
