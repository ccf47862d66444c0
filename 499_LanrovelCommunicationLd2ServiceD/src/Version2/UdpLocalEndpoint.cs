/*
 * Wraps one UDP socket bound to a fixed local address and uses it for sending, single-reply waits
 * and timed collection. The socket is created lazily under a lock and is thrown away after a send
 * failure, a reply timeout or the end of a collection window, so the next call binds a fresh one.
 * A one-slot semaphore lets only one receive operation run at a time, while sends bypass it.
 * Receives are stopped by closing the socket, which ends the pending read; disposal cancels a
 * shared token that makes later receives throw.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Version2
{
    using Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;

    public class UdpLocalEndpoint : IDisposable, IUdpLocalEndpoint
    {
        /// <summary>
        /// Cancelled by Dispose; both receive methods check it on entry, and ReceiveAsync's timeout
        /// delay observes it.
        /// </summary>
        private readonly CancellationTokenSource                        disposeCancellation;
        private readonly EndPoint                                       local;
        /// <summary>
        /// Guards creation and teardown of client, which sends, receives and cancellation callbacks
        /// all touch from different threads.
        /// </summary>
        private readonly object                                         locker;
        private readonly TimeSpan                                       receiveTimeout;
        /// <summary>
        /// Single slot, so a second concurrent receive fails instead of sharing the socket's reads.
        /// </summary>
        private readonly SemaphoreSlim                                  semaphore;
        private readonly TimeSpan                                       sendTimeout;
        /// <summary>
        /// Null until first use and again after KillClient; only read or replaced while holding
        /// locker.
        /// </summary>
        private          UdpClient                                      client;

        public UdpLocalEndpoint(EndPoint local,
                                TimeSpan sendTimeout,
                                TimeSpan receiveTimeout)
        {
            locker              = new ();
            disposeCancellation = new CancellationTokenSource();
            this.local          = local;
            this.sendTimeout    = sendTimeout;
            this.receiveTimeout = receiveTimeout;
            semaphore           = new SemaphoreSlim(1, 1);
        }

        public async Task<DataReceivedArguments[]> CollectFixedTime(TimeSpan time)
        {
            disposeCancellation.Token.ThrowIfCancellationRequested();
            // Cancels itself once time has elapsed, so it bounds both the wait for the slot and
            // the collection loop; time spent waiting for a busy slot shortens the collection.
            var cancelSourceAuto = new CancellationTokenSource(time);
            // Waits at most receiveTimeout for the slot; if the window token fires first, the wait
            // throws OperationCanceledException rather than returning false.
            var ok               = await semaphore.WaitAsync(receiveTimeout, cancelSourceAuto.Token).ConfigureAwait(false);
            if (!ok) throw new InvalidOperationException("Already listening");
            try
            {
                // Returns only after the window's token has closed the socket, so the next
                // operation creates a new client.
                var taskData = await ReceiveUntilCancelAsync(cancelSourceAuto.Token).ConfigureAwait(false);
                return taskData.Select(r => new DataReceivedArguments(r.RemoteEndPoint, r.Buffer)).ToArray();
            }
            finally
            {
                semaphore.Release();
            }
        }

        public void Dispose()
        {
            // Cancelling first makes later receives throw, and ends a pending ReceiveAsync delay
            // early so that call reports TimeoutException.
            disposeCancellation.Cancel();
            KillClient();
            semaphore.Dispose();
        }

        public async Task<DataReceivedArguments> ReceiveAsync(TimeSpan timeout, IPEndPoint remote)
        {
            disposeCancellation.Token.ThrowIfCancellationRequested();
            // Gives up after 100 ms if another receive holds the slot, regardless of the caller's
            // timeout.
            var ok = await semaphore.WaitAsync(100).ConfigureAwait(false);
            if (!ok) throw new InvalidOperationException("Already listening");
            try
            {
                var taskData  = ReceiveUntilRightAnswerAsync(remote);
                var taskDelay = Task.Delay(timeout, disposeCancellation.Token);
                // On timeout the read is still pending on the socket, so closing the socket is
                // what ends it.
                var completedTask = await Task.WhenAny(taskDelay, taskData)
                                              .ConfigureAwait(false);
                if (completedTask == taskDelay)
                {
                    KillClient();
                    throw new TimeoutException();
                }

                // taskData has completed here, so Result does not block; a faulted read rethrows
                // wrapped in AggregateException.
                var endpoint = taskData.Result.RemoteEndPoint;
                var data     = taskData.Result.Buffer;
                return new DataReceivedArguments(endpoint, data);
            }
            finally
            {
                semaphore.Release();
            }
        }

        public async Task SendAsync(IPEndPoint target, byte[] data)
        {
            try
            {
                // Sends take no semaphore slot, so they can run while a receive waits on the same
                // socket, such as sending a request and then awaiting its reply.
                await CheckCreateClient().SendAsync(data, data.Length, target).ConfigureAwait(false);
            }
            catch
            {
                // Any send failure discards the socket so the next call binds a fresh one.
                KillClient();
                throw;
            }
        }

        private UdpClient CheckCreateClient()
        {
            lock (locker)
            {
                if (client != null)
                {
                    return client;
                }

                // Broadcast is enabled so target may be a broadcast address; ExclusiveAddressUse
                // false lets other sockets share the local address.
                client = new UdpClient { EnableBroadcast = true, ExclusiveAddressUse = false };
                // DontRoute restricts datagrams to directly attached networks.
                client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontRoute, 1);
                // Timeouts become whole milliseconds; Convert.ToInt32 throws OverflowException for
                // spans beyond the int range.
                client.Client.SendTimeout    = Convert.ToInt32(sendTimeout.TotalMilliseconds);
                client.Client.ReceiveTimeout = Convert.ToInt32(receiveTimeout.TotalMilliseconds);
                client.Client.Bind(local);
                return client;
            }
        }

        /// <summary>
        /// A remote with address Any matches on port alone, e.g. expected Any:5000 accepts a reply
        /// from any host sending from port 5000; otherwise address and port must both be equal.
        /// </summary>
        private bool IsAnswerMatch(IPEndPoint expected, UdpReceiveResult received)
        {
            if (expected.Address.Equals(IPAddress.Any))
            {
                return received.RemoteEndPoint.Port == expected.Port;
            }
            else
                 return received.RemoteEndPoint.Equals(expected);
        }

        /// <summary>
        /// Idempotent, which lets timeouts, send failures, cancellation callbacks and Dispose all
        /// call it; client ends up null even if closing throws.
        /// </summary>
        private void KillClient()
        {
            lock (locker)
            {
                if (client == null)
                {
                    return;
                }

                try
                {
                    client.Close();
                    client.Dispose();
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    client = null;
                }
            }
        }

        private async Task<UdpReceiveResult[]> ReceiveUntilCancelAsync(CancellationToken cancel)
        {
            var      list = new List<UdpReceiveResult>();
            UdpClient cl  = CheckCreateClient();
            try
            {
                // When the token fires, KillClient closes the socket and the pending read throws;
                // an ObjectDisposedException from that is the normal end, and the datagrams
                // gathered so far are returned.
                using (cancel.Register(KillClient))
                {
                    while (!cancel.IsCancellationRequested)
                    {
                        var r = await cl.ReceiveAsync().ConfigureAwait(false);
                                list.Add(r);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            return list.ToArray();
        }

        private async Task<UdpReceiveResult> ReceiveUntilRightAnswerAsync(IPEndPoint expectedRemote)
        {
            var    cl  = CheckCreateClient();
            while (true)
            {
                // Non-matching datagrams are read and dropped; the loop ends only on a match or
                // when the socket is closed.
                var rec = await cl.ReceiveAsync().ConfigureAwait(false);
                if (IsAnswerMatch(expectedRemote,rec) == false)
                {
                    continue;
                }
                return rec;
            }
        }
    }
}
