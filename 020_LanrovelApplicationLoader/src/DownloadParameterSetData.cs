/*
 * Gathers the values of a parameter file data set into three maps keyed by parameter id: valid
 * values, invalid values, and unknown values kept as text. The constructor does all the loading
 * through the three private add methods, so the object is complete once built and is only read
 * afterwards through its properties. When the data set holds exactly five parameter sets, only the
 * set whose Number is 5 is read; otherwise every set is merged in list order. Where an id repeats,
 * the first value seen is the one kept.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.ApplicationLoader
{
    internal class DownloadParameterSetData
    {
        private bool hasDuplicates;
        /// <summary>
        /// Valid values by id; the first occurrence of an id is stored and later ones only raise
        /// hasDuplicates.
        /// </summary>
        private readonly Dictionary<ParameterId, IParameterValue> parameterValues = new Dictionary<ParameterId, IParameterValue>();
        private readonly Dictionary<ParameterId, IParameterValue> invalidParameterValues = new Dictionary<ParameterId, IParameterValue>();
        private readonly Dictionary<ParameterId, string> unknownParameterValues = new Dictionary<ParameterId, string>(); 

        public DownloadParameterSetData(IParameterFileDataSet dataSet)
        {
            DataSet = dataSet;
            // With exactly five sets, values in any set whose Number is not 5 are skipped, so sets
            // numbered 1 to 5 yield only set 5's values. Any other count merges all sets, and zero
            // sets leaves all three maps empty.
            if(dataSet.ParameterSets.Count == 5)
            {
                foreach (var parameterSet in DataSet.ParameterSets)
                {
                    if(parameterSet.Number == 5)
                    {
                        foreach (var value in parameterSet.ParameterValues)
                        {
                            AddParameterValue(value);
                        }
                        foreach (var value in parameterSet.InvalidParameterValues)
                        {
                            AddInvalidParameterValue(value);
                        }
                        foreach (var value in parameterSet.UnknownParameterValues)
                        {
                            // Unknown values are stored as their ToString() text, so the original
                            // value objects are not kept here.
                            AddUnknownParameterValue(value.Key, value.Value.ToString());
                        }
                    }
                }
            }
            else
            {
                foreach (var parameterSet in DataSet.ParameterSets)
                {
                    foreach (var value in parameterSet.ParameterValues)
                    {
                        AddParameterValue(value);
                    }
                    foreach (var value in parameterSet.InvalidParameterValues)
                    {
                        AddInvalidParameterValue(value);
                    }
                    foreach (var value in parameterSet.UnknownParameterValues)
                    {
                        AddUnknownParameterValue(value.Key, value.Value.ToString());
                    }
                }
            }
        }

        public IParameterFileDataSet DataSet { get; private set; }
        public IDevice Device
        {
            get { return DataSet.Device; }
        }
        public IEnumerable<IParameterValue> ParameterValues
        {
            // Dictionary.Values is a live view of the map rather than a snapshot, and its order
            // follows the dictionary's enumeration.
            get { return parameterValues.Values; }
        }

        private void AddParameterValue(IParameterValue value)
        {
            var id = value.Parameter.Id;
            if (parameterValues.ContainsKey(id))
            {
                // Only valid values report repeats; duplicate invalid or unknown ids are dropped
                // without any flag.
                hasDuplicates = true;
                return;
            }
            parameterValues.Add(id, value);
        }

        public bool HasDuplicates
        {
            get { return hasDuplicates; }
        }

        public IEnumerable<IParameterValue> InvalidParameterValues
        {
            get { return invalidParameterValues.Values; }
        }

        private void AddInvalidParameterValue(IParameterValue value)
        {
            var id = value.Parameter.Id;
            if (invalidParameterValues.ContainsKey(id))
            {
                return;
            }
            invalidParameterValues.Add(id, value);
        }

        public bool HasInvalidParameterValues
        {
            get { return invalidParameterValues.Count > 0; }
        }

        public IDictionary<ParameterId, string> UnknownParameterValues
        {
            // The internal dictionary itself is returned, so a caller can change its entries and
            // thereby what HasUnknownParameterValues reports.
            get { return unknownParameterValues; }
        }

        private void AddUnknownParameterValue(ParameterId id, string value)
        {
            if (unknownParameterValues.ContainsKey(id))
            {
                return;
            }
            unknownParameterValues.Add(id, value);
        }

        public bool HasUnknownParameterValues
        {
            get { return unknownParameterValues.Count > 0; }
        }
    }
}
