/*
 * Polls once a second on its own thread whether a CodeMeter dongle can be found for each
 * registered set of firm and product codes. When a result flips, it raises Changed on the engine's
 * primary thread. StartWatching and StopWatchingAll change a shared dictionary under a lock. The
 * loop copies that dictionary, probes each entry outside the lock, and writes the results back
 * through InitializeOrFlagAChange. An entry's first probe only records its state, so no event
 * reports initial presence. The thread stops once the engine's Exiting event sets the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Class that monitors a list of dongle changes and reports them
	/// </summary>
	/// <remarks>
	/// It is assumed that there are only about a handful of dongles in use, so no O() complexity is 
	/// taken into account.
	/// </remarks>
	internal class DongleWatcher
	{
		bool _exiting;
		/// <summary>
		/// Maps each watched item to null while it has not been probed, then to the last probe
		/// result; the dictionary also serves as the lock object.
		/// </summary>
		readonly Dictionary<Item, bool?> _licensePresent = new Dictionary<Item, bool?>();

		#region Construction
		internal DongleWatcher()
		{
			APEnvironment.Engine.Exiting += OnEngineExiting;
			var t = new Thread(WatchLoop);
			t.Start();
		}

		void OnEngineExiting()
		{
			_exiting = true;
		}
		#endregion

		#region Watching
		internal void StartWatching(uint firmCode, uint productCode, IEnumerable<uint> alternativeFirmCodes)
		{
			lock (_licensePresent)
			{
				var item = new Item(firmCode, productCode, alternativeFirmCodes);
				// Items are compared by value, so registering the same codes twice keeps one entry
				// and does not reset its known state.
				if (!_licensePresent.ContainsKey(item))
					_licensePresent.Add(item, null);						// Initialize to "unknown"
			}
		}

		internal void StopWatchingAll()
		{
			lock (_licensePresent)
			{
				_licensePresent.Clear();
			}
		}
		#endregion

		#region Events
		internal event EventHandler<DongleWatcherEventArgs> Changed;

		void WatchLoop()
		{
			while (!_exiting)
			{
				Thread.Sleep(1000);
				Dictionary<Item, bool?> dic;
				lock (_licensePresent)
				{
					// The snapshot lets slow dongle probing run without holding the lock while
					// other threads add or clear entries.
					dic = new Dictionary<Item, bool?>(_licensePresent);
				}
				foreach (KeyValuePair<Item, bool?> kvp in dic)
				{
					bool licenseFound = false;
					IList<uint> firmCodes = new List<uint>{kvp.Key.FirmCode};
					try
					{
						if (kvp.Key.AlternativeFirmCodes != null)
							firmCodes.AddRange(kvp.Key.AlternativeFirmCodes);

						// Only whether the lookup succeeds matters; the dongle is disposed at
						// once, and any exception leaves licenseFound false.
						using (CodeMeterDongle.FindByProductCode(firmCodes, kvp.Key.ProductCode))
						{
							licenseFound = true;
						}
					}
					catch
					{
					}

					InitializeOrFlagAChange(kvp, licenseFound);
				}
			}
		}

		void InitializeOrFlagAChange(KeyValuePair<Item, bool?> kvp, bool licenseFound)
		{
			// kvp holds the snapshot value, so the new result is compared with the state seen at
			// the start of this pass.
			if (kvp.Value.HasValue)
			{
				if (kvp.Value.Value != licenseFound)
				{
					lock (_licensePresent)
					{
						_licensePresent[kvp.Key] = licenseFound;						// This change is new
					}
					// The event args carry the codes but not the new presence state.
					APEnvironment.Engine.InvokeInPrimaryThread(new Action<DongleWatcherEventArgs>(RaiseEvent), new object[] { new DongleWatcherEventArgs(kvp.Key.FirmCode, kvp.Key.ProductCode, kvp.Key.AlternativeFirmCodes) }, false);
				}
			}
			else
			{
				lock (_licensePresent)
				{
					_licensePresent[kvp.Key] = licenseFound;							// Inital (state unknown)
				}
			}
		}

		void RaiseEvent(DongleWatcherEventArgs e)
		{
			EventHandler<DongleWatcherEventArgs> evt = Changed;
			if (evt != null)
				evt(this, e);
		}
		#endregion

		#region Class Item

		class Item
		{
			internal Item(uint firmCode, uint productCode, IEnumerable<uint> alternativeFirmCodes)
			{
				FirmCode = firmCode;
				ProductCode = productCode;
				AlternativeFirmCodes = alternativeFirmCodes ?? System.Linq.Enumerable.Empty<uint>();
			}

			internal uint FirmCode { get; private set; }
			internal uint ProductCode { get; private set; }
			internal IEnumerable<uint> AlternativeFirmCodes { get; private set; }

			public override bool Equals(object obj)
			{
				var other = obj as Item;
				return other != null && FirmCode == other.FirmCode && ProductCode == other.ProductCode
					&& AlternativeFirmCodes.SequenceEqual(other.AlternativeFirmCodes);
			}

			public override int GetHashCode()
			{
				// Equal items hash alike, since Equals compares the same codes in the same order.
				return (int)(FirmCode ^ ProductCode ^  GetHashCode(AlternativeFirmCodes.ToList()));	// Does not have to have a good distribution
			}

			static int GetHashCode<T>(IList<T> list)
			{
			    int hashcode = 19 * list.Count;
				// Only the elements at indices 0, 1, 3, 7 and so on are mixed in; for example, a
				// 5-element list starts at 95 and folds in indices 0, 1 and 3.
				for (int i = 1; i <= list.Count; i *= 2)
				{
					hashcode = hashcode * 31 + list[i - 1].GetHashCode();
				}
				return hashcode;
			}
		}

		#endregion
	}

	/// <summary>
	/// EventArgs that report a dongle change
	/// </summary>
	internal class DongleWatcherEventArgs : EventArgs
	{
		internal DongleWatcherEventArgs(uint firmCode, uint productCode, IEnumerable<uint> alternativeFirmCodes)
		{
			FirmCode = firmCode;
			ProductCode = productCode;
			AlternativeFirmCodes = alternativeFirmCodes;
		}

		internal uint FirmCode { get; private set; }
		internal uint ProductCode { get; private set; }
		internal IEnumerable<uint> AlternativeFirmCodes { get; private set; }
	}
}
