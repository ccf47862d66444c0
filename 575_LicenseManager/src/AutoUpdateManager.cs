/*
 * Runs periodic license auto-updates for workstation containers. Once system instances are
 * available, it picks one provider for dongle containers and one for soft containers, then starts
 * a timer. Each tick walks every container both providers report and skips those that cannot
 * update licenses. Each remaining container goes to the update service with a state built from its
 * serial and a per-kind firmcode and activation id. An error inside one container's update is
 * stored on its state, while an error during enumeration stops the timer for good.
 */
using System;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    [TypeGuid("{66929714-47B9-4054-83D0-1675937560AD}")]
    [SystemInterface("LicenseManager.AutoUpdateManager")]
    public class AutoUpdateManager : ISystemInstanceRequiresInitialization
    {
        #region Members

        /// <summary>
        /// Fixed contexts used both to pick a matching provider and to enumerate that provider's
        /// containers; the same instance serves both purposes.
        /// </summary>
        private readonly ILicenseContext _contextDongle = new LicenseManagementContext(LicenseTarget.Workstation, LicenseContainer.Dongle, null);
        private readonly ILicenseContext _contextSoftContainer = new LicenseManagementContext(LicenseTarget.Workstation, LicenseContainer.SoftContainer, null);

        public AutoUpdateService UpdateService { get; } = new AutoUpdateService();

        public ILicenseProvider ProviderDongle { get; set; }
        public ILicenseProvider ProviderSoftContainer { get; set; }

        /// <summary>
        /// Set for the length of a tick, so a tick that fires while the previous one still runs
        /// returns at once instead of overlapping.
        /// </summary>
        private bool _isUpdating;

        /// <summary>
        /// With these defaults the first tick comes 5 minutes after StartAutoUpdates, then one
        /// every 24 hours (1 day, 0 h, 0 min, 0 s).
        /// </summary>
        private TimeSpan _interval = new TimeSpan(1, 0, 0, 0);
        private TimeSpan _delay = new TimeSpan(0, 5, 0);
        /// <summary>
        /// Kept in a field so the timer stays referenced and keeps firing; the error path in
        /// TimerElapsed stops this instance.
        /// </summary>
        private Timer _timer;

        #endregion

        #region Constructors and Destructors

        public AutoUpdateManager() { }

        /// <summary>
        /// Uses the same span for the first delay and the period, so 10 seconds gives ticks at 10
        /// s, 20 s, 30 s. Only this constructor creates the lock, so only instances made here
        /// record LastAutoUpdateState.
        /// </summary>
        public AutoUpdateManager(TimeSpan interval)
        {
            _unitTestAutoUpdateLock = new object();
            _delay = interval;
            _interval = interval;
            ProviderDongle = new WorkstationLicenseProvider();
            ProviderSoftContainer = new WorkstationLicenseProvider();
        }

        #endregion

        #region For unit tests

        private readonly object _unitTestAutoUpdateLock;

        private AutoUpdateState _lastAutoUpdateState;

        public AutoUpdateState LastAutoUpdateState
        {
            get { lock (_unitTestAutoUpdateLock) return _lastAutoUpdateState; }
            set { lock (_unitTestAutoUpdateLock) _lastAutoUpdateState = value; }
        }

        #endregion

        #region ISystemInstanceRequiresInitialization

        /// <summary>
        /// If CreateLicenseProviders returns null or nothing accepts a context, that provider stays
        /// null; if several accept, the first one wins.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            var providers = APEnvironment.CreateLicenseProviders();

            ProviderDongle = providers?.FirstOrDefault(provider => provider.AcceptsTarget(_contextDongle));
            ProviderSoftContainer = providers?.FirstOrDefault(provider => provider.AcceptsTarget(_contextSoftContainer));

            StartAutoUpdates();
        }

        #endregion

        public void StartAutoUpdates()
        {
            // With neither provider there is nothing to enumerate, so no timer is created and no
            // tick ever runs.
            if (ProviderDongle == null && ProviderSoftContainer == null) { return; }
            _timer = new Timer(TimerElapsed, null, _delay, _interval);
        }

        private void TimerElapsed(object state)
        {
            if (_isUpdating) { return; }
            _isUpdating = true;

            try
            {
                if (ProviderDongle != null)
                {
                    // Dongle containers are handled before soft containers. TimerElapsed_DoUpdate
                    // catches its own exceptions, so one failing container does not end the loop.
                    foreach (var containerDongle in ProviderDongle.GetAllContainer(_contextDongle))
                    {
                        if (!containerDongle.CanUpdateLicenses) { continue; }
                        TimerElapsed_DoUpdate(containerDongle, true);
                    }
                }

                if (ProviderSoftContainer != null)
                {
                    foreach (var containerSoft in ProviderSoftContainer.GetAllContainer(_contextSoftContainer))
                    {
                        if (!containerSoft.CanUpdateLicenses) { continue; }
                        TimerElapsed_DoUpdate(containerSoft, false);
                    }
                }
            }
            catch(Exception)
            {
                // Reached only by failures outside the per-container update, such as enumerating
                // containers; the timer is halted and this class never restarts it.
                _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            }
            finally
            {
                // Cleared in finally so later ticks can still run after an exception.
                _isUpdating = false;
            }
        }

        private void TimerElapsed_DoUpdate(ILicenseContainer container, bool isDongle)
        {
            // Dongle and soft containers differ only in firmcode and activation id; the serial
            // comes from the container itself.
            var updateState = new AutoUpdateState
            {
                Serial = container.SerialNumber,
                Firmcode = (uint)(isDongle ? 101597 : 5000304),
                ActId =  isDongle ? AutoUpdateHelper.ACTID_DONGLE : AutoUpdateHelper.ACTID_SOFT,
                ServerUrl = AutoUpdateServer
            };

            try
            {
                updateState.UpdateInfo = UpdateService.GetAutoUpdateInformation(updateState);
                // A null answer means there is nothing to apply. The return value of
                // ExecuteAutoUpdates is not needed because it fills updateState in place.
                if (updateState.UpdateInfo != null)
                {
                    UpdateService.ExecuteAutoUpdates(updateState);
                }
            }
            catch (Exception ex)
            {
                var exMsg = "[LicenseManager.AutoUpdateService] " + ex.Message + " (" + container.SerialNumber + ")";
                // An exception the service already stored on the state is kept, so that earlier
                // error is not overwritten by this one.
                if (updateState.Exception == null)
                {
                    updateState.Exception = ex;
                    updateState.ResultMessage = exMsg;
                }
            }
            finally
            {
                // The lock exists only with the interval constructor; with the default constructor
                // the state is not recorded.
                if (_unitTestAutoUpdateLock != null)
                {
                    this.LastAutoUpdateState = updateState;
                }
            }
        }

        private const string AUTO_UPDATE_SERVER = "lc.codemeter.com";
        private const string AUTO_UPDATE_PROTOCOL = "https";
        private const string AUTO_UPDATE_PORT = "42503";

        /// <summary>
        /// Currently, hard-coded to the production server.
        /// </summary>
        private string AutoUpdateServer => $"{AUTO_UPDATE_PROTOCOL}://{AUTO_UPDATE_SERVER}/{AUTO_UPDATE_PORT}";
    }
}
