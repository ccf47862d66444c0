/*
 * Schedules item polling groups on a time line and raises PollRequest with the items that are due.
 * Create, Rebase and the remove methods keep the groups dictionary, the time line and the shared
 * handle factory in step. When the earliest entry changes, a one-shot timer is re-armed. On each
 * tick every group due within the grab span moves to its next slot, the timer is re-armed, and
 * then the event fires. Times are kept in clock generations.
 */
using Lanrovel.Common.Tools.Contracts.Schedule;
using Lanrovel.Common.Tools.Contracts.Timing;
using Lanrovel.Common.Tools.Schedule;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemGroupStorage
{
	public class ItemGroupScheduler : IDisposable
	{
		private const int FutureGrabSpanMsDefault = 100;

		private readonly IClock clock;

		private readonly int futureGrabSpanMs;

		private readonly ConcurrentDictionary<ItemGroupHandle, ItemPollingGroup> groups;

		private readonly IHandleFactory handleFactory;

		private readonly TimeLine<ItemPollingGroup, long> timeLine;

		private readonly System.Timers.Timer timer;

		private readonly SemaphoreSlim timerBusy;

		public ItemGroupScheduler(IHandleFactory handleFactory, IClock clock)
			: this(handleFactory, clock, -1)
		{
		}

		public ItemGroupScheduler(IHandleFactory handleFactory, IClock clock, int futureGrabSpanMs)
		{
			this.handleFactory = handleFactory;
			this.clock = clock;
			this.timerBusy = new SemaphoreSlim(1, 1);
			// A negative span, as passed by the shorter constructor, falls back to 100 ms.
			this.futureGrabSpanMs = ((futureGrabSpanMs < 0) ? 100 : futureGrabSpanMs);
			this.groups = new ConcurrentDictionary<ItemGroupHandle, ItemPollingGroup>();
			this.timeLine = new TimeLine<ItemPollingGroup, long>();
			this.timeLine.FirstTimeChanged += TimeLine_FirstTimeChanged;
			// AutoReset is off, so the timer fires once and must be re-armed by SetTimerFromNext.
			this.timer = new System.Timers.Timer
			{
				AutoReset = false
			};
			this.timer.Elapsed += Timer_Elapsed;
		}

		public event EventHandler<PollRequestEventArguments> PollRequest;

		/// <summary>
		/// Moves a past start to the next slot on its interval grid strictly after now, and keeps a
		/// start at or after now unchanged. For example, start 3, now 10 and interval 4 give 10 + 4
		/// - 3 = 11, while start 2 gives 14.
		/// </summary>
		public static long NormalizeStartTime(long startTime, long now, long interval)
		{
			return (!(startTime < now)) ? startTime : (now + interval - (now - startTime) % interval);
		}

		public bool Contains(ItemGroupHandle handle)
		{
			return groups.ContainsKey(handle);
		}

		public ItemPollingGroup Create(ClientHandle client, DateTime start, TimeSpan interval, bool enabled)
		{
			// The interval is rounded to whole milliseconds and the start is converted to clock
			// generations.
			ItemPollingGroup itemPollingGroup = new ItemPollingGroup(client, new ItemGroupHandle(handleFactory.GetNext()))
			{
				Enable = enabled,
				IntervalMs = Convert.ToInt32(interval.TotalMilliseconds),
				StartTime = clock.TimestampToGeneration(start)
			};
			if (!groups.TryAdd(itemPollingGroup.Handle, itemPollingGroup))
			{
				throw new InvalidOperationException(string.Format(TextData.ErrorFailedToCreateItemGroupDuplicateHandle, itemPollingGroup.Handle));
			}
			timeLine.Set(itemPollingGroup, GetFirstStartTimestamp(itemPollingGroup));
			return itemPollingGroup;
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Elapsed -= Timer_Elapsed;
			timer.Dispose();
			timeLine.FirstTimeChanged -= TimeLine_FirstTimeChanged;
		}

		public void DoEmergencyBreak(TimeSpan span)
		{
			timer.Interval = span.TotalMilliseconds;
		}

		public bool Rebase(ItemGroupHandle handle, DateTime timestamp)
		{
			if (!groups.TryGetValue(handle, out var value))
			{
				return false;
			}
			timeLine.Set(value, clock.TimestampToGeneration(timestamp));
			return true;
		}

		public void RemoveByClient(ClientHandle c)
		{
			// Matching keys are collected first. Each removal then also drops the group from the
			// time line and returns its handle to the factory.
			ItemGroupHandle[] array = (from p in groups
				where p.Value.Client.Equals(c)
				select p.Key).ToArray();
			foreach (ItemGroupHandle handle in array)
			{
				if (groups.TryRemove(handle, out var group))
				{
					timeLine.Remove(group);
					handleFactory.Release(handle.Value);
				}
			}
		}

		public int RemoveItems(ItemHandle[] handles)
		{
			// Removals are counted per group, so an item held by two groups counts twice.
			return groups.Sum((KeyValuePair<ItemGroupHandle, ItemPollingGroup> g) => handles.Sum((ItemHandle h) => g.Value.Remove(h) ? 1 : 0));
		}

		public bool TryGet(ItemGroupHandle handle, out ItemPollingGroup group)
		{
			return groups.TryGetValue(handle, out group);
		}

		public bool TryRemove(ItemGroupHandle handle, out ItemPollingGroup group)
		{
			if (!groups.TryRemove(handle, out group))
			{
				return false;
			}
			timeLine.Remove(group);
			handleFactory.Release(group.Handle.Value);
			return true;
		}

		private void FireEvent(ItemPollingGroup[] itemGroups)
		{
			// Only enabled groups contribute, items shared by several groups are sent once, and no
			// event is raised when nothing remains.
			ItemHandle[] array = itemGroups.Where((ItemPollingGroup g) => g.Enable).SelectMany((ItemPollingGroup g) => g.Items).Distinct()
				.ToArray();
			if (array.Any())
			{
				this.PollRequest?.Invoke(this, new PollRequestEventArguments(array));
			}
		}

		private long GetFirstStartTimestamp(ItemPollingGroup group)
		{
			long num = clock.Generation;
			// With a span of 100 ms or more, now is rounded up to the next whole second. At 10
			// generations per second, now 37 gives 40 and now 40 gives 50.
			if (futureGrabSpanMs >= 100)
			{
				long generations = clock.GetGenerations(1000);
				long num2 = num % generations;
				num = num - num2 + generations;
			}
			return NormalizeStartTime(group.StartTime, num, clock.GetGenerations(group.IntervalMs));
		}

		private long GetNextTimestamp(long now, ITimedEvent<ItemPollingGroup, long> ev)
		{
			long generations = clock.GetGenerations(ev.Value.IntervalMs);
			long num = ev.Timestamp + generations;
			// Missed slots are skipped. A previous timestamp of 20, interval 5 and now 30 give 25,
			// which is behind now, so 35 is used.
			return (!(num < now)) ? num : (now + generations);
		}

		private void SetTimerFromNext(long now)
		{
			if (timeLine.PeekTimestamp(out var timestamp))
			{
				// Generations are converted to milliseconds through the clock's interval. The 10
				// ms floor keeps an overdue entry from producing a zero or negative interval.
				long val = (timestamp - now) * clock.IntervalMs;
				timer.Interval = Math.Max(10L, val);
				timer.Enabled = true;
			}
			else
			{
				timer.Enabled = false;
			}
		}

		private void TimeLine_FirstTimeChanged(object sender, FirstTimeChangedEventArgs<ItemPollingGroup, long> e)
		{
			switch (e.Change)
			{
			case FirstEventChangeType.Changed:
			case FirstEventChangeType.Added:
				SetTimerFromNext(clock.Generation);
				break;
			case FirstEventChangeType.Removed:
				timer.Stop();
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
		}

		private void Timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// If the previous tick is still running after 10 ms of waiting, this tick retries in
			// 100 ms instead of overlapping it.
			if (!timerBusy.Wait(10))
			{
				timer.Interval = 100.0;
				timer.Start();
				return;
			}
			try
			{
				long now = clock.Generation;
				long nearFuture = now + clock.GetGenerations(futureGrabSpanMs);
				// Every entry due at or before now plus the grab span moves to its next timestamp,
				// so groups that are almost due are polled in this tick.
				ItemPollingGroup[] itemGroups = timeLine.SetWhile((ITimedEvent<ItemPollingGroup, long> x) => x.Timestamp <= nearFuture, (ITimedEvent<ItemPollingGroup, long> x) => GetNextTimestamp(now, x)).Select((ITimedEvent<ItemPollingGroup, long> x) => x.Value)
					.ToArray();
				SetTimerFromNext(now);
				FireEvent(itemGroups);
			}
			finally
			{
				timerBusy.Release();
			}
		}
	}
}
