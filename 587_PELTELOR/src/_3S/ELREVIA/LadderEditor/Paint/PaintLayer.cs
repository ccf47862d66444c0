using System;

namespace _3S.ELREVIA.LadderEditor.Paint
{
	/// <summary>
	/// Bestimmt den Kontext, in welchem gemalt wird.
	/// Kann in einem visuellen Element verwendet werden, um das Zeichnen
	/// je nach Anwendungsfall zu optimieren.
	/// </summary>
	public enum EPaintContext
	{
		/// <summary>
		/// Default value of the enum when no context is given.
		/// </summary>
		None,														// Unbestimmt
		Editor,													// Zeichnen innerhalb des Programmeditors
		Print,														// Zeichnen innerhalb des Programmdruckers
		PaintBuffer
	}

	/// <summary>
	/// Ein PaintLayer gibt an, in welcher "Schicht" beim Zeichnen ein VisualElement gezeichnet wird.
	/// Für jeden Layer gibt es ein Array an VisualElementen. Bei jedem Zeichnen wird zuerst der Shadow-Layer
	/// gezeichnet, worauf danach der Background-Layer usw. folgt.
	/// </summary>
	internal enum PaintLayer
	{
		/// <summary>
		/// Declaration order is paint order: Shadow is drawn first and everything declared later is
		/// painted over it.
		/// </summary>
		Shadow,													// Schatten
		Background,											// normaler Hintergrund (immer)
		SelectionConditional,						// Hintergrund bei selektierten Elementen (conditional)
        MonitoringBackground, // Hintergrund für die Monitoringdaten
		Foreground,											// Normaler Vordergrund, Standard-Stift ist Black-Solid (immer)
        PinModifiers,                   // Definierte Pin-Modifikatoren
        OverlayConditional,							// sonstige Dekorationen beim Tracking (conditional)
        MessageIndication,             // Indikatoren für Meldungen
		/// <summary>
		/// Sentinel after the real layers: members are declared in drawing order, so a per-layer
		/// array sized by this value holds one slot per layer; new layers belong before it.
		/// </summary>
		Max
	}
}
