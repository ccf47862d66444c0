/*
 * Caches parameter values per IndexId for one device and reads them through the index parameter
 * manager obtained when the pool is created. Values enter the cache only from reads that succeeded
 * and returned a device value, and a newer read replaces an older entry. GetParameterValue answers
 * from the cache when it can and otherwise reads that single parameter, so failed reads are tried
 * again on the next request.
 */
#nullable disable

using Lanrovel.Engineering;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using System.Collections.Generic;

namespace Engineering.Implementations.IoLink
{
    public class ParameterValuePool : IParameterValuePool
    {
        private readonly Lanrovel.Model.Device.IDevice device;

        private readonly IIndexParameterManager parameterManager;

        private readonly Dictionary<IndexId, IParameterValue> parameterValues = new Dictionary<IndexId, IParameterValue>();

        public ParameterValuePool(Lanrovel.Model.Device.IDevice device)
        {
            this.device = device;

            this.parameterManager = SystemManager.GetService<IIndexParameterManager>();
        }

        /// <summary>
        /// Ids that the manager cannot resolve for this device are skipped. If none resolve, no
        /// device read is made.
        /// </summary>
        public void Read(IEnumerable<IndexId> indexIdList)
        {
            List<IParameter> parameterList = new List<IParameter>();

            foreach (IndexId indexId in indexIdList)
            {
                IParameter parameter = parameterManager.GetParameter(this.device, indexId);
                if (null != parameter)
                {
                    parameterList.Add(parameter);
                }
            }

            if (parameterList.Count == 0)
            {
                return;
            }

            this.Read(parameterList);
        }

        public void Read(IEnumerable<IParameter> parameters)
        {
            // All resolved parameters go to the manager in one bulk call, and each result is then
            // filtered on its own.
            Lanrovel.Engineering.ReadOnlyCollection<IParameterResult> parameterResultList = parameterManager.Read(parameters);
            if (null == parameterResultList)
            {
                return;
            }

            foreach (var parameterResult in parameterResultList)
            {
                if (null == parameterResult)
                {
                    continue;
                }
                // Results with an error or without a device value are dropped, so any value
                // already cached for that id is kept.
                if (parameterResult.ParameterValue?.DeviceValue == null || parameterResult.HasError)
                {
                    continue;
                }

                // Only results whose parameter id is an IndexId can be cached, since the cache is
                // keyed by IndexId.
                if (!(parameterResult.Parameter?.Id is IndexId indexId))
                {
                    continue;
                }

                if (parameterValues.ContainsKey(indexId))
                {
                    parameterValues.Remove(indexId);
                }
                parameterValues.Add(indexId, parameterResult.ParameterValue);
            }
        }

        public IParameterValue GetParameterValue(IndexId indexId)
        {
            // The null check is made through the ParameterId type.
            if (null == (ParameterId)indexId)
            {
                return null;
            }
            if (parameterValues.ContainsKey(indexId))
            {
                return parameterValues[indexId];
            }

            IParameter parameter = this.parameterManager.GetParameter(this.device, indexId);
            if (null == parameter)
            {
                return null;
            }

            return this.Read(parameter, indexId);
        }

        public IParameterValue GetParameterValue(IParameter parameter)
        {
            if (!(parameter?.Id is IndexId indexId))
            {
                return null;
            }

            if (parameterValues.ContainsKey(indexId))
            {
                return parameterValues[indexId];
            }

            return this.Read(parameter, indexId);
        }

        /// <summary>
        /// The remove-then-add sequence makes a fresh successful read replace a cached value
        /// instead of throwing on a duplicate key.
        /// </summary>
        public IParameterValue Read(IParameter parameter, IndexId indexId)
        {
            IParameterResult parameterResult = this.parameterManager.Read(parameter);
            if (null == parameterResult || parameterResult.ParameterValue?.DeviceValue == null || parameterResult.HasError)
            {
                return null;
            }

            IParameterValue parameterValue = parameterResult.ParameterValue;
            if (parameterValues.ContainsKey(indexId))
            {
                parameterValues.Remove(indexId);
            }
            parameterValues.Add(indexId, parameterValue);
            return parameterValue;
        }
    }
}
