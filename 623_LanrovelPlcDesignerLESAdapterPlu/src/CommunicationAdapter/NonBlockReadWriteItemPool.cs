/*
 * Matches non-blocking read and write requests with results that arrive later, using one static
 * dictionary. Its string keys combine the device GUID, channel handle, runtime item ID and access.
 * AddItem registers a request and counts repeats of the same key. InsertValue rebuilds the key
 * from an incoming result and stores the result only if that entry exists, and GetValue hands the
 * result back. RemoveItem releases one request, while RemoveAllItemsFromChannel drops a whole
 * device channel. Every access locks the dictionary itself.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Online;

using Lanrovel.Engineering.Communication.Contracts.Model;


namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.CommunicationAdapter
{
	internal class NonBlockReadWriteItemPool
	{
		/// <summary>
		/// Static, so all threads and callers share it; keep every access inside a lock on this
		/// same object.
		/// </summary>
		private static readonly Dictionary<string, ReadItemPoolEntry> ItemPoolNonBlockReadWriteItems = new Dictionary<string, ReadItemPoolEntry>();

		internal class ReadItemPoolEntry
		{
			public ReadItemPoolEntry(Guid deviceGuidPlc, uint channelHandle, IItemDefinition itemDefinition)
			{
				DeviceGuidPlc = deviceGuidPlc;
				ChannelHandle = channelHandle;
				ItemDefinition = itemDefinition;
				// The creating request counts as the first one, and AddItem adds one for each
				// later duplicate.
				CountOfRequests = 1;
			}

			public Guid DeviceGuidPlc { get; }
			public uint ChannelHandle { get; }
			public IItemDefinition ItemDefinition { get; }
			public bool ResultReceived { get; set; }
			public ItemRuntimeResult ItemRuntimeResult { get; set; }
			public int CountOfRequests { get; set; }
		}

		public enum AddItemResult : int
		{
			NewAdded = 0,       /// write value for the new added itembecause it is the first request for this item
			AlreadyExist = 1    /// don't write value for the existing item because the first has already written the value
		}

		public enum Access : int
		{
			Read = 0,
			Write = 1
		}

		/// <summary>
		/// The top bit of an incoming error code marks a write result. For example, 0x80000005
		/// means access Write, and masking with 0x7FFFFFFF leaves error code 5.
		/// </summary>
		private const uint WriteAccessErrorCodeMask = 0x80000000;

		/// <summary>
		/// Returns the key that GetValue and RemoveItem expect, and addItemResult reports whether
		/// this call created the entry. The itemDefinition must be a concrete ItemDefinition, or
		/// the cast throws.
		/// </summary>
		public static string AddItem(IOnlineDevice onlineDevice, uint channelHandle, IItemDefinition itemDefinition, Access access, out AddItemResult addItemResult)
		{
			var deviceGuidPlc = ((IOnlineDevice10)onlineDevice).DeviceObjectGuid;
			var nonBlockReadWriteItemId = CreateNonBlockReadWriteItemId(deviceGuidPlc, channelHandle, (ItemDefinition)itemDefinition, access);

			lock (ItemPoolNonBlockReadWriteItems)
			{
				if (ItemPoolNonBlockReadWriteItems.TryGetValue(nonBlockReadWriteItemId, out var entry))
				{
					entry.CountOfRequests++;
					addItemResult = AddItemResult.AlreadyExist;
				}
				else
				{
					ItemPoolNonBlockReadWriteItems.Add(nonBlockReadWriteItemId, new ReadItemPoolEntry(deviceGuidPlc, channelHandle, itemDefinition));
					addItemResult = AddItemResult.NewAdded;
				}
			}
			return nonBlockReadWriteItemId;
		}

		/// <summary>
		/// The fields are not zero-padded, so 9:05:03 comes out as 9:5:3.
		/// </summary>
		internal static string GetTimeForDebugging()
		{
			var now = DateTime.Now;
			return $"{now.Hour}:{now.Minute}:{now.Second}";
		}

		/// <summary>
		/// An unknown key is ignored. An entry added twice survives the first call and is deleted
		/// on the second.
		/// </summary>
		public static void RemoveItem(string nonBlockReadWriteItemId)
		{
			lock (ItemPoolNonBlockReadWriteItems)
			{

				if (ItemPoolNonBlockReadWriteItems.TryGetValue(nonBlockReadWriteItemId, out var entry))
				{
					entry.CountOfRequests--;
					if (entry.CountOfRequests == 0)
					{
						ItemPoolNonBlockReadWriteItems.Remove(nonBlockReadWriteItemId);
					}
				}
			}
		}

		public static void InsertValue(IOnlineDevice onlineDevice, uint channelHandle, uint runtimeConnectionHandle, uint indexKey, ItemRuntimeResult itemRuntimeResult)
		{

			// Because nothing is stored here, GetValue keeps returning null for that item.
			if (itemRuntimeResult.ErrorCode == 0 && itemRuntimeResult.RuntimeValue is byte[] buffer && buffer.Length == 0)
			{
				// ignore success results without data
				return;
			}

			var access = Access.Read;
			if ((itemRuntimeResult.ErrorCode & WriteAccessErrorCodeMask) != 0)
			{
				// error code with appended write flag
				access = Access.Write;
				itemRuntimeResult.ErrorCode = itemRuntimeResult.ErrorCode & (WriteAccessErrorCodeMask - 1);
			}

			// The key must equal the one built from the item definition in AddItem; both forms
			// include access in the string, so read and write results for the same item are kept
			// in separate entries.
			var nonBlockReadWriteItemId = CreateNonBlockReadWriteItemId(onlineDevice, channelHandle, runtimeConnectionHandle, indexKey, access);
			lock (ItemPoolNonBlockReadWriteItems)
			{
				if (ItemPoolNonBlockReadWriteItems.TryGetValue(nonBlockReadWriteItemId, out var entry))
				{
					// A result with no registered entry is dropped, and a later result for the
					// same key replaces an earlier one.
					entry.ItemRuntimeResult = itemRuntimeResult;
					entry.ResultReceived = true;
				}
			}
		}

		/// <summary>
		/// Null means either that there is no entry or that no result has arrived yet; callers
		/// cannot tell these two apart.
		/// </summary>
		public static ItemRuntimeResult GetValue(string nonBlockReadWriteItemId)
		{
			lock (ItemPoolNonBlockReadWriteItems)
			{
				if (ItemPoolNonBlockReadWriteItems.TryGetValue(nonBlockReadWriteItemId, out var entry))
				{
					var resultReceived = entry.ResultReceived;
					if (resultReceived)
					{
						return entry.ItemRuntimeResult;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Removes matching entries whatever their request count, so later RemoveItem calls for
		/// those keys do nothing. The keys are collected first because removing from a Dictionary
		/// while enumerating it throws.
		/// </summary>
		public static void RemoveAllItemsFromChannel(IOnlineDevice onlineDevice, uint channelHandle)
		{
			var deviceGuidPlc = ((IOnlineDevice10)onlineDevice).DeviceObjectGuid;
			lock (ItemPoolNonBlockReadWriteItems)
			{
				var removeList = new List<string>();
				foreach (var key in ItemPoolNonBlockReadWriteItems)
				{
					if (key.Value.DeviceGuidPlc == deviceGuidPlc &&
						 key.Value.ChannelHandle == channelHandle)
					{
						removeList.Add(key.Key);
					}
				}
				foreach (var key in removeList)
				{
					ItemPoolNonBlockReadWriteItems.Remove(key);
				}
			}
		}

		public static string CreateNonBlockReadWriteItemId(Guid deviceGuidPlc, uint channelId, ItemDefinition itemDefinition, Access access)
		{
			return $"{deviceGuidPlc},{channelId},{Item.CreateRuntimeItemID(itemDefinition)},{access}";
		}

		public static string CreateNonBlockReadWriteItemId(IOnlineDevice onlineDevice, uint channelId, uint runtimeConnectionHandle, uint indexKey, Access access)
		{
			// The value is cast to ulong before the shift, so connection 1 and index 2 give (1 <<
			// 32) | 2 = 4294967298.
			var runtimeItemHandle = ((ulong)runtimeConnectionHandle) << 32 | indexKey;
			return $"{((IOnlineDevice10)onlineDevice).DeviceObjectGuid},{channelId},{runtimeItemHandle},{access}";
		}
	}
}
