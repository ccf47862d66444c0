namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a parameter option.
    /// </summary>
    public interface IParameterOption
    {
        /// <summary>
        /// The parameter that refers to this option.
        /// </summary>
        IParameter Parameter { get; }
    }
}
