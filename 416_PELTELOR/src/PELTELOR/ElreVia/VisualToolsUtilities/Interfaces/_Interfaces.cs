/*
 * Declares two enums: the kinds of value an entry can hold, and the page types of a host control,
 * where several page names share one value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;


namespace PELTELOR.ElreVia.VisualToolsUtilities.Interfaces
{
	public enum EntryType
	{
		String,
		UDInt,
		DInt,
		Color,
		Font,
		Image,
		FontColor
	}

	public enum ControlPageType
	{
		General,
		Hierarchical,
		Strings,
		// The style editor's (668) names of its pages.
		Style = Hierarchical,
		/// <summary>
		/// Like Style above, Entries and StyleEntries share Hierarchical's value and Localization
		/// shares Strings', so they compare equal and cannot appear as separate switch cases.
		/// </summary>
		Entries = Hierarchical,
		StyleEntries = Hierarchical,
		Localization = Strings
	}
}
