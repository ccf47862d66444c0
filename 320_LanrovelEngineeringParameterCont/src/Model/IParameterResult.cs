namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes a result of depicted parameters
    /// </summary>
    public interface IParameterResult
    {
        /// <summary>
        /// Returns the parameter which is described as result.
        /// </summary>
        IParameter Parameter { get; }

        /// <summary>
        /// Returns the described parameter value, in particular in case of a read dependent (read access or rw access)
        /// parameter the last valid parameter value
        /// </summary>
        IParameterValue ParameterValue { get; }

        /// <summary>
        /// Returns the data source of the parameter value.
        /// </summary>
        ParameterValueDataSource DataSource { get; }

        /// <summary>
        /// Returns the error if an error occured; if no error happend then the value will be NULL.
        /// </summary>
        object Error { get; }

        /// <summary>
        /// Returns, if a communcation error occured (true, false)
        /// </summary>
        bool HasError { get; }
    }
}
