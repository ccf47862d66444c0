namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl
{
    using System;
    using System.Collections.Generic;
    using Engineering.ManualDeviceControl.Strategies.Contracts;
    using Engineering.Parameter.Contracts.Model;

    /// <summary>
    /// A precondition of a manual control strategy that is decided by device parameters: its
    /// condition gets the parameters it was built with and tells whether the check holds.
    /// </summary>
    public class ParameterPrecondition : IPrecondition
    {
        private readonly Func<ParameterId[], bool> condition;

        private readonly ParameterId[] parameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterPrecondition"/> class.
        /// </summary>
        /// <param name="clientId">The identifier of the precondition.</param>
        /// <param name="type">When the precondition is checked.</param>
        /// <param name="condition">The check on the parameters.</param>
        /// <param name="textId">The text shown for the precondition.</param>
        /// <param name="axisNumber">The axis it applies to; 0 for the whole device.</param>
        /// <param name="parameters">The parameters the check reads.</param>
        public ParameterPrecondition(Guid clientId, PreconditionType type, Func<ParameterId[], bool> condition, string textId, int axisNumber, params ParameterId[] parameters)
        {
            this.Id = clientId;
            this.Type = type;
            this.condition = condition;
            this.DisplayTitle = textId;
            this.AxisNumber = axisNumber;
            this.parameters = parameters ?? new ParameterId[0];
        }

        /// <inheritdoc />
        public int AxisNumber { get; }

        /// <inheritdoc />
        public string DisplayTitle { get; }

        /// <inheritdoc />
        public Guid Id { get; }

        /// <inheritdoc />
        public PreconditionType Type { get; }

        /// <summary>
        /// Gets the parameters the check reads.
        /// </summary>
        public IEnumerable<ParameterId> Parameters => this.parameters;

        /// <inheritdoc />
        public bool GetResult()
        {
            return this.condition(this.parameters);
        }
    }
}
