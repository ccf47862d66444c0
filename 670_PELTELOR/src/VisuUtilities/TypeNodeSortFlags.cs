using System;

namespace VisuUtilities
{
	// The constants in this class are the real source of truth for the sort flags.
	// The old values are elements 1 to 7, with the oldest flag having the highest priority
	// and the newest flag having the lowest priority.
	internal static class TypeNodeSortFlags
	{
		/// <summary>
		/// Values are spaced by ten so new flags can be placed between existing ones without
		/// renumbering.
		/// </summary>
		public const int SORT_FLAG_ELEMENT_NAME = 10;
		public const int SORT_FLAG_ELEMENT_TYPE = 20;
		// Keep same value as SORT_FLAG_ELEMENT_NAME/TYPE if new flag is added. 
		public const int SORT_FLAG_FRAME_REFERENCES = 80;
		// 90-99 reserved for Flags that are only in elrevia.webvisu.activex

		// 200-300 in use by elrevia.webvisu.server
	}
}
