using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.DataTransfer
{
    /// <summary>
    /// Holds the values to be downloaded to one device, keyed by parameter id so each parameter is
    /// sent at most once.
    /// </summary>
    public class DownloadParameterSetPreparationData
    {
        #region Fields

        private readonly Dictionary<ParameterId, IParameterValue> _parameterValues =
            new Dictionary<ParameterId, IParameterValue>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets the technology device that is the target of the parameter download.
        /// </summary>
        public IDevice Device { get; private set; }

        /// <summary>
        /// Gets the values of the parameters to be downloaded to the device.
        /// </summary>
        public IEnumerable<IParameterValue> ParameterValues => this._parameterValues.Values;

        #endregion

        #region Initialize

        /// <summary>
        /// Load the operating parameters of a device data set to the device.
        /// </summary>
        /// <param name="device">Technology device that should receive the parameter set.</param>
        /// <param name="parameterFileDataSet">Device data set that contains the parameter set.</param>
        public void Initialize(IDevice device, IParameterFileDataSet parameterFileDataSet)
        {
            this.Device = device;

            // Same rule as for the data set: exactly five sets means only set 5, otherwise all
            // sets are merged.
            if (parameterFileDataSet.ParameterSets.Count == 5)
            {
                // evaluate only parameterstep 5 for programming the device
                foreach (var parameterSet in parameterFileDataSet.ParameterSets)
                {
                    if (parameterSet.Number == 5)
                    {
                        foreach (var parameterValue in parameterSet.ParameterValues)
                        {
                            this.AddParameterValue(parameterValue);
                        }
                    }
                }
            }
            else
            {
                foreach (var parameterSet in parameterFileDataSet.ParameterSets)
                {
                    foreach (var parameterValue in parameterSet.ParameterValues)
                    {
                        this.AddParameterValue(parameterValue);
                    }
                }
            }
        }

        /// <summary>
        /// Load operating parameters to the device.
        /// </summary>
        /// <param name="device">Technology device that should receive the parameter values.</param>
        /// <param name="parameterValues">Parameter values to be loaded to the device.</param>
        public void Initialize(IDevice device, IEnumerable<IParameterValue> parameterValues)
        {
            this.Device = device;

            foreach (var parameterValue in parameterValues)
            {
                this.AddParameterValue(parameterValue);
            }
        }

        private void AddParameterValue(IParameterValue value)
        {
            ParameterId parameterId = value.Parameter.Id;

            // The first value for an id wins; later duplicates are ignored without a flag.
            if (this._parameterValues.ContainsKey(parameterId))
            {
                return;
            }

            this._parameterValues.Add(parameterId, value);
        }

        #endregion

        #region Analyze

        internal IEnumerable<IParameterValue> GetParameterValuesForDownload(bool excludePcCommunicationParameters,
            bool excludeMotorParameters)
        {
            // With no exclusions the live dictionary values are returned rather than a copy.
            if (!excludePcCommunicationParameters && !excludeMotorParameters)
            {
                return this._parameterValues.Values;
            }

            List<IParameterValue> parameterValuesForDownload = new List<IParameterValue>();
            foreach (var curParValue in this._parameterValues.Values)
            {
                // A value that is both a communication and a motor parameter is dropped when
                // either flag is set.
                if (excludePcCommunicationParameters && curParValue.Parameter.Attributes.IsCommunicationParameter())
                {
                    continue;
                }

                if (excludeMotorParameters && curParValue.Parameter.Attributes.IsMotorParameter())
                {
                    continue;
                }

                parameterValuesForDownload.Add(curParValue);
            }

            return parameterValuesForDownload;
        }

        /// <summary>
        /// Joins the full names of all communication parameters, each followed by a newline;
        /// returns an empty string when there are none.
        /// </summary>
        internal string GetFullNameOfPcCommunicationParameters()
        {
            string res = string.Empty;
            foreach (var curParValue in this._parameterValues.Values)
            {
                if (curParValue.Parameter.Attributes.IsCommunicationParameter())
                {
                    res += curParValue.Parameter.FullName + "\n";
                }
            }

            return res;
        }

        #endregion
    }
}
