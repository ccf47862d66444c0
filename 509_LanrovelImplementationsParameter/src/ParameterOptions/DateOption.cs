using Lanrovel.Engineering.Parameter.Contracts.Model;
using DorsaVo;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    /// <summary>
    /// Represents a date option
    /// </summary>
    /// <seealso cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterOptionBase" />
    /// <seealso cref="Lanrovel.Engineering.Parameter.Contracts.Model.IDateOption" />
    internal class DateOption : ParameterOptionBase, IDateOption
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DateOption" /> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="lxdElement">The LXD element.</param>
        public DateOption(IParameter parameter, LXDElement lxdElement)
            : base(parameter)
        {
            // get data type
            var lxdDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(lxdElement);

            // get length
            this.Length = lxdDataType.GetByteLength();
        }

        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public int Length { get; }
    }
}
