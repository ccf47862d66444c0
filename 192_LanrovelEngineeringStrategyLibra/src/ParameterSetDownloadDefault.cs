/*
 * Writes one parameter set to a device through the parameter manager, in blocks of
 * ParameterSetUploadDefault.BlockSize values. DownloadParameterSet picks the set from the
 * dictionary and hands it to the static Write, which the code-based download also calls with its
 * own flag. Abort sets a flag that Write reads through a delegate before each block.
 */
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
    /// Downloads the one parameter set of a device: its values are written in the order given,
    /// block by block.
    /// </summary>
    [StrategyComponent]
    public class ParameterSetDownloadDefault : IParameterSetDownload
    {
        private bool aborted;

        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        public IDevice Device { get; set; }

        public bool HasParameterSetDownload
        {
            get { return true; }
        }

        public int NumberOfParameterSets
        {
            get { return 1; }
        }

        public bool DownloadParameterSet(int parameterSetNumber, Dictionary<int, ReadOnlyCollection<IParameterValue>> values, IParameterSetTransferNotification notification)
        {
            // The flag is cleared first, so an abort left over from an earlier download does not
            // end this one.
            aborted = false;
            ReadOnlyCollection<IParameterValue> parameterSet;
            // Only set 0 exists. A missing key also returns false, and no notification is sent.
            if (parameterSetNumber >= NumberOfParameterSets || !values.TryGetValue(parameterSetNumber, out parameterSet))
            {
                return false;
            }

            // The lambda lets Write see an Abort that arrives while the download is running.
            return Write(ParameterManager, parameterSet, notification, () => aborted);
        }

        public void Abort()
        {
            aborted = true;
        }

        /// <summary>
        /// Writes the values in blocks; a value the device refuses is reported and the rest still
        /// goes. False when aborted or when the writing itself fails.
        /// </summary>
        internal static bool Write(IParameterManager parameterManager, ReadOnlyCollection<IParameterValue> values, IParameterSetTransferNotification notification, Func<bool> aborted)
        {
            try
            {
                // With 70 values and a block size of 32, blocks start at 0, 32 and 64. An empty
                // collection writes nothing and returns true.
                for (int start = 0; start < values.Count; start += ParameterSetUploadDefault.BlockSize)
                {
                    // The flag is checked only between blocks, and blocks already sent stay
                    // written.
                    if (aborted())
                    {
                        return false;
                    }

                    foreach (IParameterResult result in parameterManager.Write(values.Skip(start).Take(ParameterSetUploadDefault.BlockSize)))
                    {
                        if (result.HasError)
                        {
                            notification.NotifyError(result);
                        }
                    }

                    // Math.Min caps the last report, so progress reads 32, 64, then 70 of 70.
                    notification.NotifyProgress(Math.Min(start + ParameterSetUploadDefault.BlockSize, values.Count), values.Count, string.Empty);
                }
            }
            catch (Exception exception)
            {
                // Any exception ends the download, and the blocks written before it stay written.
                notification.NotifyError(exception.Message);
                return false;
            }

            // The result is true even if single values were reported as errors.
            return true;
        }
    }
}
