namespace VisuUtilities
{
	// Source: https://www.w3schools.com/cssref/pr_font_font-family.asp
	internal static class CSS_FontFamily
	{
		// SERIF, SANS_SERIF and MONOSPACE are "Generic family" names.
		// They will just return a default font if CSS is not supported.
		public const string SERIF = @"serif";
		/// <summary>
		/// Values use the CSS spelling with hyphens, since they are written into CSS font-family
		/// text as is.
		/// </summary>
		public const string SANS_SERIF = @"sans-serif";
		public const string MONOSPACE = @"monospace";
		
		// These are from the FontInfoDialog CSS example text.
		public const string SYSTEM_UI = @"system-ui";
		/// <summary>
		/// Newer system font keywords; unlike the generic families above, a renderer may not
		/// recognise them.
		/// </summary>
		public const string UI_SERIF = @"ui-serif";
		public const string UI_SANS_SERIF = @"ui-sans-serif";
		public const string UI_MONOSPACE = @"ui-monospace";
	}
}
