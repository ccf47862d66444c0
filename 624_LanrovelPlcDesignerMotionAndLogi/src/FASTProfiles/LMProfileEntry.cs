/*
 * Holds one replacement text read from a motion profile, together with a flag for top-level
 * insertion. The debugger view shows the text, with a marker added when the flag is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.FASTProfiles
{
	[DebuggerDisplay("{DebugString}")]
	public class LMProfileEntry
	{
		public String Resolution { get; private set; }
		public ICollection<String> Categories { get; private set; }

		public bool InsertToplevel { get; private set; }

		public string DebugString
		{
			get
			{
				if (InsertToplevel == true)
					return string.Format("{0} (InsertToplevel)", Resolution);
				else
					return Resolution;
			}
		}

		public LMProfileEntry(string stResolution, string stInsertToplevel)
		{
			// Null, empty or whitespace-only text is rejected, so every entry carries some
			// content.
			if (string.IsNullOrWhiteSpace(stResolution))
				throw new ArgumentException();

			Resolution = stResolution;
			
			bool bInsertTopLevel = false;
			// A missing or unparsable value such as "yes" leaves the flag false; only a
			// case-insensitive "true" sets it.
			bool.TryParse(stInsertToplevel, out bInsertTopLevel);
			InsertToplevel = bInsertTopLevel;
		}
	}
}
