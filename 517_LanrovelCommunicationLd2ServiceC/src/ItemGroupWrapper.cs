/*
 * Manages item groups for one owner channel on top of an ItemGroupScheduler. It creates, enables,
 * rebases, retimes and closes groups, and assigns items to groups or unassigns them. Every
 * operation writes a debug log entry prefixed with this wrapper's owner text. Assign, UnAssign,
 * Enable, Rebase and SetTime throw InvalidOperationException for an unknown group handle. Close
 * and CountItems accept unknown handles without throwing.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Logging.Contracts;
using System;
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemGroupStorage;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy
{
    /// <summary>
    /// Wrapper class to manage the item group bookkeeping.
    /// </summary>
    /// <seealso cref="IItemGroupWrapper" />
    public class ItemGroupWrapper : IItemGroupWrapper
    {
        #region Fields

        private readonly ILog log;

        private readonly ChannelHandle owner;

        private readonly ItemGroupScheduler scheduler;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemGroupWrapper" /> class.
        /// </summary>
        /// <param name="scheduler">The item group <paramref name="scheduler" />.</param>
        /// <param name="log">The <paramref name="log" />.</param>
        /// <param name="owner">The <paramref name="owner" /> channel.</param>
        public ItemGroupWrapper(ItemGroupScheduler scheduler, ILog log, ChannelHandle owner)
        {
            this.scheduler = scheduler;
            this.log = log;
            this.owner = owner;
        }

        #endregion

        #region Public Methods and Operators

        /// <inheritdoc />
        public void Assign(ItemGroupHandle handle, ItemHandle[] handles)
        {
            if (!this.scheduler.TryGet(handle, out var gr))
            {
                // The helper always throws, so gr is used below only when the lookup succeeded.
                this.ThrowMissingGroupHandleException(handle);
            }

            // Counts only the handles whose Add call returns true. Example: for three handles
            // where Add returns true twice, c is 2 and the log shows 2 against a length of 3.
            var c = handles.Sum(i => gr.Add(i) ? 1 : 0);
            // The owner text is passed as a delegate, so ToString runs only when the entry is
            // actually built.
            this.log.Create()
                .Level(LogLevel.Debug)
                .Text(() => this.ToString())
                .Text(TextData.LogItemGroupAssignedItems, c, handles.Length, gr)
                .Write();
        }

        /// <inheritdoc />
        public void Close(ItemGroupHandle handle)
        {
            // No exception is thrown for an unknown handle; the success flag and the removed group
            // are only logged.
            var res = this.scheduler.TryRemove(handle, out var removed);
            this.log.Create()
                .Level(LogLevel.Debug)
                .Text(() => this.ToString())
                .Text(TextData.LogItemGroupRemoveItems, removed, res)
                .Write();
        }

        /// <inheritdoc />
        public int CountItems(ItemGroupHandle handle)
        {
            // An unknown handle gives 0, the same result as an existing empty group.
            return this.scheduler.TryGet(handle, out var gr) ? gr.Count : 0;
        }

        /// <inheritdoc />
        public ItemGroupHandle Create(ClientHandle client, DateTime start, TimeSpan interval, bool enabled)
        {
            var gr = this.scheduler.Create(client, start, interval, enabled);
            this.log.Create()
                .Level(LogLevel.Debug)
                .Text(() => this.ToString())
                .Text(TextData.LogItemGroupCreateGroup, gr, client, start, interval, enabled)
                .Write();
            return gr.Handle;
        }

        /// <inheritdoc />
        public void Enable(ItemGroupHandle handle, bool isEnabled)
        {
            if (!this.scheduler.TryGet(handle, out var gr))
            {
                this.ThrowMissingGroupHandleException(handle);
            }

            // The entry is logged before the flag is set, so it records the request rather than a
            // confirmed change.
            this.log.Create()
                .Level(LogLevel.Debug)
                .Text(() => this.ToString())
                .Text(TextData.LogItemGroupEnableGroup, gr, isEnabled)
                .Write();

            gr.Enable = isEnabled;
        }

        /// <inheritdoc />
        public void Rebase(ItemGroupHandle handle, DateTime time)
        {
            if (!this.scheduler.TryGet(handle, out var gr))
            {
                this.ThrowMissingGroupHandleException(handle);
            }

            this.log.Create()
                .Level(LogLevel.Debug)
                .Text(() => this.ToString())
                .Text(TextData.LogItemGroupRebase, gr, time)
                .Write();

            // The group is looked up only to validate the handle and to log it; the rebase itself
            // goes through the scheduler by handle.
            this.scheduler.Rebase(handle, time);
        }

        /// <inheritdoc />
        public void SetTime(ItemGroupHandle handle, TimeSpan time)
        {
            if (!this.scheduler.TryGet(handle, out var gr))
            {
                this.ThrowMissingGroupHandleException(handle);
            }

            this.log.Create()
                .Level(LogLevel.Debug)
                .Text(() => this.ToString())
                .Text(TextData.LogItemGroupSetTime, gr, time)
                .Write();

            // Convert.ToInt32 rounds a fractional millisecond count to the nearest even value, so
            // 2.5 ms becomes 2 and 3.5 ms becomes 4. Intervals above int.MaxValue milliseconds,
            // about 24.8 days, throw OverflowException after the log entry has been written.
            gr.IntervalMs = Convert.ToInt32(time.TotalMilliseconds);
        }

        /// <inheritdoc />
        public override string ToString() => string.Format(TextData.ToStringItemGroupWrapper, this.owner);

        /// <inheritdoc />
        public void UnAssign(ItemGroupHandle handle, ItemHandle[] handles)
        {
            if (!this.scheduler.TryGet(handle, out var gr))
            {
                this.ThrowMissingGroupHandleException(handle);
            }

            // Counts only the handles whose Remove call returns true.
            var c = handles.Sum(i => gr.Remove(i) ? 1 : 0);
            this.log.Create()
                .Level(LogLevel.Debug)
                .Text(() => this.ToString())
                .Text(TextData.LogItemGroupUnAssignedItems, c, handles.Length, gr)
                .Write();
        }

        #endregion

        #region methods

        /// <summary>
        /// Written as an expression body with a throw expression, so it always throws and never
        /// returns.
        /// </summary>
        private void ThrowMissingGroupHandleException(ItemGroupHandle handle) =>
            throw new InvalidOperationException(string.Format(TextData.ErrorInvalidItemGroupHandle, handle));

        #endregion
    }
}
