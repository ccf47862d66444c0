namespace Lanrovel.ParameterDialogs.Devicei900.TechnologyApplication.WinderTension.FrictionCurve
{
    using Lanrovel.Engineering.Parameter.Contracts.Model;

    /// <summary>
    /// Class providing information about the rows of the parameter grid.
    /// </summary>
    public class GridRow
    {
        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        /// <value>
        /// The number.
        /// </value>
        public int Number { get; set; }

        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        /// <value>
        /// The parameter.
        /// </value>
        public IParameter Parameter { get; set; }

        /// <summary>
        /// Gets or sets the parameter value.
        /// </summary>
        /// <value>
        /// The parameter value.
        /// </value>
        public IParameterValue ParameterValue { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>
        /// The unit.
        /// </value>
        public string Unit { get; set; }
    }
}
