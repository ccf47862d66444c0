using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Uploads the parameter set of a device by reading its settings (the writable parameters that
    /// a download sends) from the device, block by block.
    /// </summary>
    [StrategyComponent]
    public class ParameterSetUploadDefault : IParameterSetUpload
    {
        /// <summary>Parameters read in one call, so a large set does not hold the device too long.</summary>
        internal const int BlockSize = 32;

        private bool aborted;

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        public IDevice Device { get; set; }

        public bool HasParameterSetUpload
        {
            get { return true; }
        }

        /// <summary>
        /// A parameter that cannot be read is reported and left out; an abort or a failure of the
        /// whole read gives null.
        /// </summary>
        public ReadOnlyCollection<IParameterValue> UploadParameterSet(IParameterSetTransferNotification notification)
        {
            aborted = false;
            var values = new List<IParameterValue>();
            try
            {
                List<IParameter> settings = ParameterManager.GetParameters(Device).Where(parameter => parameter.Attributes.IsSetting()).ToList();
                for (int start = 0; start < settings.Count; start += BlockSize)
                {
                    if (aborted)
                    {
                        return null;
                    }

                    foreach (IParameterResult result in ParameterManager.Read(settings.Skip(start).Take(BlockSize)))
                    {
                        if (result.HasError)
                        {
                            notification.NotifyError(result);
                        }
                        else
                        {
                            values.Add(result.ParameterValue);
                        }
                    }

                    notification.NotifyProgress(Math.Min(start + BlockSize, settings.Count), settings.Count, string.Empty);
                }
            }
            catch (Exception exception)
            {
                notification.NotifyError(exception.Message);
                return null;
            }

            return new ReadOnlyCollection<IParameterValue>(values);
        }

        public void Abort()
        {
            aborted = true;
        }
    }
}
