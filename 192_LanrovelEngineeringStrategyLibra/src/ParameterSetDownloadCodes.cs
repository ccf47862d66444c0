using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceStrategies.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Complete parameter set download of a code-based device (8200, 9300): the codes the device
    /// description writes first go first, the configuration codes named in the strategy's name are
    /// cleared before their values come, and code 358 is left out where named. These devices hold
    /// no safety data.
    /// </summary>
    public abstract class ParameterSetDownloadCodes : ICompleteParameterSetDownload
    {
        private bool aborted;

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        public IDevice Device { get; set; }

        public bool HasParameterSetDownload
        {
            get { return true; }
        }

        public abstract int NumberOfParameterSets { get; }

        protected abstract ParameterSetDownloadHelper CreateHelper();

        public bool DownloadParameterSet(int parameterSetNumber, IDictionary<int, ReadOnlyCollection<IParameterValue>> values, IDictionary<AbstractFile, string> safetyData, IParameterSetTransferNotification notification)
        {
            aborted = false;
            if (parameterSetNumber >= NumberOfParameterSets)
            {
                return false;
            }

            ParameterSetDownloadHelper helper = CreateHelper();
            helper.Device = Device;
            ReadOnlyCollection<IParameterValue> ordered = helper.BuildTransferList(parameterSetNumber, values, LxdDescriptionManager, ParameterManager);
            return ordered != null && ParameterSetDownloadDefault.Write(ParameterManager, ordered, notification, () => aborted);
        }

        public bool LoadSafetyData(IDictionary<AbstractFile, string> safetyData)
        {
            return false;
        }

        public void Abort()
        {
            aborted = true;
        }
    }

    /// <summary>One parameter set; the device configuration C455 is cleared first.</summary>
    [StrategyComponent]
    public class ParameterSetDownload455OnePs : ParameterSetDownloadCodes
    {
        public override int NumberOfParameterSets
        {
            get { return 1; }
        }

        protected override ParameterSetDownloadHelper CreateHelper()
        {
            return new ParameterSetDownloadHelper { HandleC455 = true };
        }
    }

    /// <summary>One parameter set; C465 is cleared first and C358 left out.</summary>
    [StrategyComponent]
    public class ParameterSetDownloadC465C358OnePs : ParameterSetDownloadCodes
    {
        public override int NumberOfParameterSets
        {
            get { return 1; }
        }

        protected override ParameterSetDownloadHelper CreateHelper()
        {
            return new ParameterSetDownloadHelper { HandleC465 = true, HandleC358 = true };
        }
    }

    /// <summary>Four parameter sets; C465 is cleared first and C358 left out.</summary>
    [StrategyComponent]
    public class ParameterSetDownloadC465C358FourPs : ParameterSetDownloadCodes
    {
        public override int NumberOfParameterSets
        {
            get { return 4; }
        }

        protected override ParameterSetDownloadHelper CreateHelper()
        {
            return new ParameterSetDownloadHelper { HandleC465 = true, HandleC358 = true };
        }
    }
}
