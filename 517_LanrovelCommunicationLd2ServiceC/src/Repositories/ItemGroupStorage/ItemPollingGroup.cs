/*
 * Holds one polling group's client, handle, enable flag, interval and start time, plus its set of
 * item handles. Every access to that set is made under a lock on the set itself.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using System.Collections.Generic;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemGroupStorage
{
	public class ItemPollingGroup
	{
		private readonly HashSet<ItemHandle> items = new HashSet<ItemHandle>();

		public ItemPollingGroup(ClientHandle client, ItemGroupHandle handle)
		{
			Handle = handle;
			Client = client;
		}

		public ClientHandle Client { get; }

		public int Count
		{
			get
			{
				lock (items)
				{
					return items.Count;
				}
			}
		}

		public bool Enable { get; set; }

		public ItemGroupHandle Handle { get; }

		public int IntervalMs { get; set; }

		/// <summary>
		/// The lock is held for the whole enumeration, so Add and Remove calls on other threads
		/// wait until the caller finishes or disposes the enumerator.
		/// </summary>
		public IEnumerable<ItemHandle> Items
		{
			get
			{
				lock (items)
				{
					foreach (ItemHandle item in items)
					{
						yield return item;
					}
				}
			}
		}

		public long StartTime { get; set; }

		public bool Add(ItemHandle itemHandle)
		{
			lock (items)
			{
				return items.Add(itemHandle);
			}
		}

		public bool Remove(ItemHandle itemHandle)
		{
			lock (items)
			{
				return items.Remove(itemHandle);
			}
		}

		public override string ToString()
		{
			return Extensions.IsEmpty(Handle) ? TextData.ToStringItemPollingGroupUndefined : string.Format(TextData.ToStringItemPollingGroup, Handle);
		}
	}
}
