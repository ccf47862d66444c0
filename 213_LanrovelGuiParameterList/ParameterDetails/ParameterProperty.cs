using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.Parameters.Gui.Wpf.Controls.ParameterDetails
{
    /// <summary>
    /// What the parameter details view shows of one parameter: its name and address, the value and
    /// its limits, and a hint (the read or write error, or a text the caller sets).
    /// </summary>
    public class ParameterProperty
    {
        /// <summary>An empty property set: the view shows nothing.</summary>
        public ParameterProperty()
        {
        }

        public ParameterProperty(IParameter parameter, IParameterValue parameterValue)
            : this(parameter, parameterValue, null)
        {
        }

        public ParameterProperty(IParameter parameter, IParameterValue parameterValue, IParameterResult parameterResult)
        {
            if (parameter == null)
            {
                return;
            }

            this.Name = parameter.FullName;
            this.Address = parameter.Id == null ? null : parameter.Id.IdString;
            this.Unit = parameter.Unit;
            this.Value = parameterValue == null ? null : parameterValue.ValueText;
            this.DefaultValue = parameter.DefaultValue == null ? null : parameter.DefaultValue.ValueText;
            ILinearValue linearValue = parameter.Option as ILinearValue;
            if (linearValue != null)
            {
                this.LowLimit = linearValue.LowLimit == null ? null : linearValue.LowLimit.ValueText;
                this.HighLimit = linearValue.HighLimit == null ? null : linearValue.HighLimit.ValueText;
            }

            if (parameterResult != null && parameterResult.HasError)
            {
                this.Hint = parameterResult.Error == null ? null : parameterResult.Error.ToString();
            }
        }

        public string DeviceName { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string Value { get; set; }

        public string Unit { get; set; }

        public string DefaultValue { get; set; }

        public string LowLimit { get; set; }

        public string HighLimit { get; set; }

        public string Hint { get; set; }

        /// <summary>The value shown is the factory setting, not a device or project value.</summary>
        public bool FactorySettingDisplayMode { get; set; }
    }
}
