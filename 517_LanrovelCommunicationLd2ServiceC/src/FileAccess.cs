/*
 * Gives one client at a time exclusive, time-limited use of a device file access. A request made
 * while another client owns the access waits on the switch, which is off while the access is owned
 * and on once it is released. A one-shot timer releases ownership after ReservationTime passes
 * without activity. Each busy pulse from the device, and each repeated request by the owner,
 * restarts that timer. Dispose cancels pending and later requests and turns the switch on so
 * waiters resume.
 */
namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy;

using Common.Tools.AsyncHelper;
using Contracts.Cache;
using Contracts.Devices.FileAccess;
using Ld2.Service.Contracts.Handles;
using System.Timers;
using Timer = System.Timers.Timer;

public class FileAccess : IFileAccess
{
    #region Fields

    private readonly IDeviceFileAccess access;
    /// <summary>
    /// Its token makes requests throw after Dispose, and the object itself is the lock that guards
    /// CurrentOwner.
    /// </summary>
    private readonly CancellationTokenSource cancel;
    private readonly Timer timer;
    private readonly WaitSwitch waitSwitch;

    #endregion

    #region Constructors and Destructors

    public FileAccess(IDeviceFileAccess access)
    {
        this.ReservationTime = TimeSpan.FromSeconds(1);

        this.waitSwitch = new WaitSwitch();
        this.waitSwitch.On();

        this.cancel = new CancellationTokenSource();
        this.access = access;
        this.access.BusyPulse += this.OnAccessBusyPulse;
        // AutoReset is false, so the timer fires once per restart and then releases ownership.
        this.timer = new Timer
        {
            AutoReset = false,
            Interval = this.ReservationTime.TotalMilliseconds
        };

        this.timer.Elapsed += this.OnTimerElapsed;
    }

    #endregion

    #region Properties

    public ClientHandle CurrentOwner { get; private set; }

    public TimeSpan ReservationTime { get; set; }

    #endregion

    #region Public Methods and Operators

    public void Dispose()
    {
        this.cancel.Cancel();
        this.waitSwitch.On();
        this.timer.Stop();
        this.timer.Dispose();
        this.timer.Elapsed -= this.OnTimerElapsed;
        this.access.BusyPulse -= this.OnAccessBusyPulse;
    }

    /// <summary>
    /// Returns the access at once if the client already owns it or it is free. Otherwise it waits
    /// up to ReservationTime for a release and tries once more. If the access is still taken, it
    /// throws TimeoutException naming the current owner.
    /// </summary>
    public async Task<IDeviceFileAccess> RequestByClient(ClientHandle client)
    {
        this.cancel.Token.ThrowIfCancellationRequested();

        // Try to take the ownership immediately
        if (this.TryTakeOwnership(client, out _))
        {
            // -> DONE
            return this.access;
        }

        // Wait until the access is available or until a timeout occurs
        bool noTimeout = await this.waitSwitch.WaitAsync(this.ReservationTime).ConfigureAwait(false);

        this.cancel.Token.ThrowIfCancellationRequested();

        // After a timed-out wait the retry is delayed by 100 ms, and the timer's release may still
        // complete during that delay.
        if (!noTimeout)
        {
            // The lock timed out.
            await Task.Delay(100).ConfigureAwait(false);
            this.cancel.Token.ThrowIfCancellationRequested();
        }

        // After waiting -> Assume ownership
        if (this.TryTakeOwnership(client, out ClientHandle alreadyTakenBy))
        {
            // -> DONE
            return this.access;
        }

        // The wait was not successful because of a timeout -> Fail
        throw new TimeoutException(string.Format(TextData.ErrorFileAccessTimeout, client, this.ReservationTime.TotalMilliseconds, alreadyTakenBy));
    }

    #endregion

    #region Methods

    private void OnAccessBusyPulse(object sender, EventArgs e) { this.ResetTimer(); }

    private void OnTimerElapsed(object sender, ElapsedEventArgs e) { this.ReleaseOwnership(); }

    /// <summary>
    /// Clears the owner under the lock, then turns the switch on so a waiting request can continue.
    /// </summary>
    private void ReleaseOwnership()
    {
        lock (this.cancel)
        {
            this.CurrentOwner = default;
        }

        this.waitSwitch.On();
    }

    /// <summary>
    /// Restarts the countdown from zero with the current ReservationTime, so a changed
    /// ReservationTime takes effect at the next restart.
    /// </summary>
    private void ResetTimer()
    {
        this.timer.Enabled = false;
        this.timer.Enabled = true;
        this.timer.Interval = this.ReservationTime.TotalMilliseconds;
        this.timer.Enabled = false;
        this.timer.Enabled = true;
    }

    /// <summary>
    /// Returns true and restarts the timer when the client already owns the access or the access is
    /// free. The out value holds the owner seen before the call, or the new owner on success, and
    /// feeds the timeout message.
    /// </summary>
    private bool TryTakeOwnership(ClientHandle client, out ClientHandle clientHandle)
    {
        lock (this.cancel)
        {
            clientHandle = this.CurrentOwner;

            // Check, if currently taken
            if (client.Equals(this.CurrentOwner))
            {
                //already taken by the current client
                // => This must be no error at first.
                this.ResetTimer();
                return true;
            }

            // Check, if someone else took it
            if (!this.CurrentOwner.IsEmpty)
            {
                //Already taken by somebody else
                return false;
            }

            // Make the requesting client the owner
            this.CurrentOwner = client;
            clientHandle = this.CurrentOwner;
        }

        // The switch is turned off outside the lock, so later requesters wait until the owner is
        // released.
        this.waitSwitch.Off();
        this.ResetTimer();
        return true;
    }

    #endregion
}
