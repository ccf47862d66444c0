using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Threading;
using PELTELOR.ElreVia.PackageManagement;

namespace PELTELOR.ElreVia.PackageManagementUI
{
    /// <summary>
    /// The licence states shown in the licence column of the package list.
    /// </summary>
    internal enum LicenseStates
    {
        LicenseSearching,
        LicenseInformationNotAvailable,
        LicenseNotRequired,
        LicenseViaLicenseProviderAddOn,
        LicenseActive,
        LicenseInactive,
        LicenseMissing,
        AlternativeLicenseCheckResult
    }

    /// <summary>
    /// Result of an asynchronous licence state query: a LicenseStates value.
    /// </summary>
    internal class LicenseStateAsyncCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal LicenseStateAsyncCompletedEventArgs(int nResult, object userState)
            : base(null, false, userState)
        {
            this.Result = nResult;
        }

        public int Result { get; private set; }
    }

    /// <summary>
    /// Asks the licence state of a package on a worker thread and reports it on the thread that asked,
    /// so the package list stays responsive while the licences are looked up.
    /// </summary>
    internal class AsyncOperationCallManager
    {
        public event AsyncCompletedEventHandler GetLicenseStateCompleted;

        public void GetLicenseStateAsync(IPackageInstallationInfo2 package)
        {
            AsyncOperation operation = AsyncOperationManager.CreateOperation(package);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                int nResult = (int)LicenseInfoCache.Instance().GetLicenseState(package);
                operation.PostOperationCompleted(args => this.GetLicenseStateCompleted?.Invoke(this, (LicenseStateAsyncCompletedEventArgs)args),
                    new LicenseStateAsyncCompletedEventArgs(nResult, package));
            });
        }
    }

    /// <summary>
    /// Keeps the licence state of each package until the package list is read again.
    /// </summary>
    internal class LicenseInfoCache
    {
        private static readonly LicenseInfoCache s_instance = new LicenseInfoCache();
        private readonly ConcurrentDictionary<Guid, LicenseStates> _states = new ConcurrentDictionary<Guid, LicenseStates>();

        public static LicenseInfoCache Instance()
        {
            return s_instance;
        }

        public void ResetCache()
        {
            _states.Clear();
        }

        /// <summary>
        /// A package that is not sold in the store needs no licence. A store package's licence is
        /// held by the store's licensing, which nothing in this installation answers for, so its
        /// state is not available.
        /// </summary>
        public LicenseStates GetLicenseState(IPackageInstallationInfo2 package)
        {
            return _states.GetOrAdd(package.Id, _ => package.StorePackage ? LicenseStates.LicenseInformationNotAvailable : LicenseStates.LicenseNotRequired);
        }

        /// <summary>
        /// No alternative licence check is installed, so no package has an alternative text.
        /// </summary>
        public string GetAlternativeLicenseText(Guid packageId)
        {
            return null;
        }
    }
}
