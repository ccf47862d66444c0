using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common.Validators
{
    /// <summary>
    /// Defines a contract for common bundle package validations.
    /// </summary>
    public interface IPackageValidator
    {
        /// <summary>
        /// Validates the specified content.
        /// </summary>
        /// <param name="content">The content.</param>
        void Validate(IBundle content);
    }
}
