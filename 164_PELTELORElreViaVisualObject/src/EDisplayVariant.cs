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
		WebVisuOnly = WebVisu,
		// The visual object's client checks read an HMI client's target visualization under this name (alias: the HMI
		// client runs the visualization on its device as a target client does).
		hmiTarget = HMI,
		// Variants the visual object tests and no producer of the first commit sets: the matrix display, a visual
		// manager without visualization tree, and a manager's overlay and normal display. No file gives their numbers:
		// bits no member uses.
		Matrix = 256, NOT_USE_VISUTREE = 512, eDisplayVariant_Overlay = 1024, eDisplayVariant_Normal = 2048
	}
}
