using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ProfinetIO.Online;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// Both methods share devdescIDs, so cached and unique IDs never collide with each other.
	/// </summary>
	internal class StringRefIDFactory
	{
		private readonly Dictionary<string, string> gsdmlIDs = new Dictionary<string, string>();
		private readonly Dictionary<string, string> devdescIDs = new Dictionary<string, string>();
		/// <summary>
		/// Stands in for an empty text ID so it can be cached and mapped like any other.
		/// </summary>
		internal readonly string EMPTY_TEXTID = string.Concat("Empty", string.Empty.GetHashCode().ToString());

		/// <summary>
		/// Maps a GSDML text ID to a unique IEC identifier that is used as StringRef ID.
		/// The same GSDML text ID always yields the same StringRef ID.
		/// </summary>
		public string CreateStringRefID(string id)
		{
            if (id == string.Empty)
            {
                id = EMPTY_TEXTID;
            }

            string cached = string.Empty;
            if (gsdmlIDs.TryGetValue(id, out cached))
            {
                return cached;
            }

            // Different text IDs can map to the same IEC form; the loop below adds "_1", "_2", ...
            // until the ID is free.
            string iecID = PNScanInfo.BuildIecIdentifier(id);

            cached = iecID;
            UInt32 counter = 1;
            while (devdescIDs.ContainsKey(cached))
            {
                cached = string.Format("{0}_{1}", iecID, counter++);
            }

            gsdmlIDs[id] = cached;
            devdescIDs[cached] = id;
            return cached;
		}

		/// <summary>
		/// Not cached: every call reserves a new ID, e.g. "x", then "x_1", "x_2".
		/// </summary>
		public string CreateUniqueStringRefID(string id)
		{
			string cached = id;
			UInt32 counter = 1;
			while (devdescIDs.ContainsKey(cached))
			{
				cached = string.Format("{0}_{1}", id, counter++);
			}

			devdescIDs[cached] = id;
			return cached;
		}
	}
}
