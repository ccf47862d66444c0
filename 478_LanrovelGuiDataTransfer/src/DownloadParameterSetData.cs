/*
 * Flattens a parameter file data set into three lookups keyed by parameter id: valid values,
 * invalid values, and unknown values kept as text. When the data set holds exactly five parameter
 * sets, only the set numbered 5 is read; otherwise every set is read in order. For each id the
 * first value encountered is kept; a repeated valid value also sets HasDuplicates, while repeated
 * invalid or unknown values are dropped silently.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.DataTransfer
{
    class DownloadParameterSetData
    {
        #region Fields

        private readonly Dictionary<ParameterId, IParameterValue> parameterValues = new Dictionary<ParameterId, IParameterValue>();
        private readonly Dictionary<ParameterId, IParameterValue> invalidParameterValues = new Dictionary<ParameterId, IParameterValue>();
        private readonly Dictionary<ParameterId, string> unknownParameterValues = new Dictionary<ParameterId, string>();
        private bool hasDuplicates;
        #endregion

        #region Constructors

        public DownloadParameterSetData(IParameterFileDataSet dataSet)
        {
            DataSet = dataSet;
            // Example: a file with sets 1 to 5 contributes only set 5's values; a file with two
            // sets contributes both, and an id present in each keeps the value from whichever set
            // is enumerated first.
            if (dataSet.ParameterSets.Count == 5)// evaluate only parameterstep 5 for programming the device
            {
                foreach (IParameterSetValues parameterSet in DataSet.ParameterSets)
                {
                    if (parameterSet.Number == 5)
                    {
                        foreach (IParameterValue parameterValue in parameterSet.ParameterValues)
                        {
                            AddParameterValue(parameterValue);
                        }

                        foreach (IParameterValue parameterValue in parameterSet.InvalidParameterValues)
                        {
                            AddInvalidParameterValue(parameterValue);
                        }

                        foreach (KeyValuePair<ParameterId, object> parameterValue in parameterSet.UnknownParameterValues)
                        {
                            // Unknown values are stored only as their ToString text; the original
                            // object is not kept.
                            AddUnknownParameterValue(parameterValue.Key, parameterValue.Value.ToString());
                        }
                    }
                }
            }
            else
            {
                foreach (IParameterSetValues parameterSet in DataSet.ParameterSets)
                {
                    foreach (IParameterValue parameterValue in parameterSet.ParameterValues)
                    {
                        AddParameterValue(parameterValue);
                    }
                    foreach (IParameterValue parameterValue in parameterSet.InvalidParameterValues)
                    {
                        AddInvalidParameterValue(parameterValue);
                    }

                    foreach (KeyValuePair<ParameterId, object> parameterValue in parameterSet.UnknownParameterValues)
                    {
                        AddUnknownParameterValue(parameterValue.Key, parameterValue.Value.ToString());
                    }
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The lookups are filled once in the constructor, so later changes to the data set are not
        /// reflected in them; only Device reads through to it.
        /// </summary>
        public IParameterFileDataSet DataSet { get; }

        /// <summary>
        /// Technology device that corresponds to the device data set.
        /// </summary>
        public IDevice Device => this.DataSet.Device;

        #endregion

        #region ParameterValues
        public IEnumerable<IParameterValue> ParameterValues => this.parameterValues.Values;

        /// <summary>
        /// The first value for an id wins. A later value with the same id is not stored; it only
        /// sets hasDuplicates, which is never reset, so one clash in any read set makes
        /// HasDuplicates true for this instance.
        /// </summary>
        private void AddParameterValue(IParameterValue value)
        {
            ParameterId parameterId = value.Parameter.Id;

            if (this.parameterValues.ContainsKey(parameterId))
            {
                this.hasDuplicates = true;
                return;
            }

            this.parameterValues.Add(parameterId, value);
        }

        /// <summary>
        /// Indicates, whether the device data set contains duplicate parameter values or not.
        /// </summary>
        public bool HasDuplicates => this.hasDuplicates;

        /// <summary>
        /// True when at least one valid parameter value was read; invalid and unknown values don't
        /// count.
        /// </summary>
        public bool HasValidValues => this.parameterValues.Count > 0;

        #endregion

        #region InvalidParameterValues
        public IEnumerable<IParameterValue> InvalidParameterValues => this.invalidParameterValues.Values;

        /// <summary>
        /// Unlike AddParameterValue, a repeated id here is ignored without flagging a duplicate.
        /// </summary>
        private void AddInvalidParameterValue(IParameterValue value)
        {
            ParameterId parameterId = value.Parameter.Id;

            if (this.invalidParameterValues.ContainsKey(parameterId))
            {
                return;
            }

            this.invalidParameterValues.Add(parameterId, value);
        }

        public bool HasInvalidParameterValues => this.invalidParameterValues.Count > 0;
        #endregion

        #region UnknowParameterValues

        /// <summary>
        /// Returns the live dictionary, so callers can change its contents.
        /// </summary>
        public IDictionary<ParameterId, string> UnknownParameterValues => this.unknownParameterValues;

        private void AddUnknownParameterValue(ParameterId id, string value)
        {
            if (this.unknownParameterValues.ContainsKey(id))
            {
                return;
            }
            
            this.unknownParameterValues.Add(id, value);
        }

        public bool HasUnknownParameterValues => this.unknownParameterValues.Count > 0;
        #endregion
    }
}
