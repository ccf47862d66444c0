namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	[PELTELOR.ElreVia.Core.Components.ReleasedEnum()]
	[System.FlagsAttribute()]
	public enum EDisplayVariant : int
	{
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		None = 0,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		TargetVisu = 1,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		WebVisu = 2,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		HMI = 4,
		/// <exclude/>
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		IntegratedVisualization = 8,
		// The element model (663) names the web visualization's browser client Browser (alias).
		[PELTELOR.ElreVia.Core.Components.ReleasedEnumMember]
		Browser = WebVisu,
		// The element model (663) reads the web visualization under its other name (alias), the web visualization server on
		// the target, and the anyX display variants (the plain one, the text one, which includes it, and the 32 bit GPU one).
		CEDV_WEBVISU = WebVisu, CEDV_TARGET_WEBVISUSERVER = 16, CDV_ANYX = 32, CDV_ANYXTEXT = 96, CDV_ANYX32GPU = 128,
		// The visual object's client checks name the target and the web visualization so (aliases).
		Target = TargetVisu, Web = WebVisu,
		// The utilities compare the display variants with the web visualization alone under this name (alias).
		WebVisuOnly = WebVisu
	}
}
