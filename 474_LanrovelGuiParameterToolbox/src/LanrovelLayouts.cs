namespace Lanrovel.Gui.ParameterToolbox
{
	// Written for the build: the named layouts the dialogs' designers give ParameterControl.LanrovelLayout.
	// No part holds their values; each is the set of LanrovelLayoutOption bits it shows: the
	// parameter's name and unit beside the value, the small value area for the short and small ones.

	/// <summary>Layouts of the parameter fields in the newer dialogs.</summary>
	public static class ControlLayout
	{
		public const int Layout = LanrovelLayouts.TextAndUnit;
		public const int Layout02 = LanrovelLayouts.TextAndUnit;
		public const int Layout03 = LanrovelLayouts.TextAndUnit;
		public const int DropdownControlStandardLayout = LanrovelLayouts.TextAndUnit;
		public const int RadioButtonStandardLayout = LanrovelLayouts.TextAndUnit;
		public const int DecimalRightUnitRight = LanrovelLayouts.TextAndUnit;
	}

	/// <summary>Layouts by the weight of the name's font.</summary>
	public static class LanrovelLayoutEnum
	{
		public const int Bold = LanrovelLayouts.TextAndUnit;
		public const int Regular = LanrovelLayouts.TextAndUnit;
		// The ixxx fieldbus diagnosis pages' (118) value fields.
		public const int LanrovelLayoutSingleRight = LanrovelLayouts.TextAndUnit;
		public const int LanrovelLayoutTripleRight = LanrovelLayouts.TextAndUnit;
	}

	/// <summary>Layouts of parameter fields shown as buttons and option boxes.</summary>
	public static class Layout
	{
		public const int Button = LanrovelLayouts.TextAndUnit;
		public const int OptionBox = LanrovelLayouts.TextAndUnit;
	}

	/// <summary>Layouts by the shape of the value field.</summary>
	public static class ParameterControlLayout
	{
		public const int Hexadecimal = LanrovelLayouts.TextAndUnit;
		public const int ShortControl = LanrovelLayouts.TextUnitAndSmallValue;
		public const int ModuleDiag = LanrovelLayouts.TextUnitAndSmallValue;
		public const int ModuleDiagBitPattern = LanrovelLayouts.TextUnitAndSmallValue;
		public const int Ether = LanrovelLayouts.TextAndUnit;
	}

	/// <summary>Holds the layouts of the fields whose value the plausibility check marks.</summary>
	public static class PlausibilityCheckLabel
	{
		public static class PlausibilityCheckLabelLayout
		{
			public const int Lanrovel = LanrovelLayouts.TextAndUnit;
			public const int LanrovelTransparent = LanrovelLayouts.TextAndUnit;
			public const int LanrovelTransparentSmall = LanrovelLayouts.TextUnitAndSmallValue;
			public const int ChangedByIndex = LanrovelLayouts.TextAndUnit;
			public const int ChangedByValueLine = LanrovelLayouts.TextAndUnit;
			public const int ChangedByValueLine2 = LanrovelLayouts.TextAndUnit;
		}
	}

	/// <summary>Layouts by the kind of value field (the i900 pages' designers).</summary>
	public static class LanrovelLayout
	{
		public const int Checkbox = LanrovelLayouts.TextAndUnit;
		public const int Combo = LanrovelLayouts.TextAndUnit;
		public const int Selection = LanrovelLayouts.TextAndUnit;
		public const int UnitText = LanrovelLayouts.TextAndUnit;
	}

	/// <summary>Layouts by where the name stands beside the value (the i900 motor feedback page's designer).</summary>
	public static class LabelPosition
	{
		public const int Left = LanrovelLayouts.TextAndUnit;
		public const int LeftWide = LanrovelLayouts.TextAndUnit;
		public const int Above = LanrovelLayouts.TextAndUnit;
		public const int Top = LanrovelLayouts.TextAndUnit;
		public const int Hidden = 1 << (int)LanrovelLayoutOption.UnitVisible;
	}

	public static class LanrovelLayouts
	{
		// The i750 diagnosis page's designer names (the i900 page's designer gives the same fields 1 and 17).
		public const int IndexWithName = 1 << (int)LanrovelLayoutOption.TextVisible;
		public const int LanrovelLayout3 = IndexWithName | (1 << (int)LanrovelLayoutOption.EditorVisible);

		internal const int TextAndUnit = (1 << (int)LanrovelLayoutOption.TextVisible) | (1 << (int)LanrovelLayoutOption.UnitVisible);
		internal const int TextUnitAndSmallValue = TextAndUnit | (1 << (int)LanrovelLayoutOption.ValueAreaSmall);
	}
}
