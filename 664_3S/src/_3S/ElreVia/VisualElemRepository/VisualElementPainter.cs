#region Using directives
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.Core.LanguageModel;
#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Interface IVisualElementPainter

	/// <summary>Interface defining a typical visual element painter with single method
	/// logic implementation. Each visual element implementing its repository will
	/// create at least one implementation of this interface, and create an association 
	/// between the element and this implementation within IVisuElement.GetPainterTypeName()</summary>
	[ReleasedInterface]
	public interface IVisualElementPainter
	{
		/// <summary>Constructs a paint command stream given the element's data</summary>
		/// <param name="stElementType">element's 'element type'. This may be
		/// 'element type' element, where element == "RECTANGLE", and type == elem.Type == ""
		/// or whatever the element calls itself, this depends on the visual element's implementation
		/// of IVisuElement.GetPainterTypeName()</param>
		/// <param name="elemDesc">identifies to which element visual element class this call shall be redirected before drawing</param>
		[Obsolete("This method is obsolete. Use IVisualElementPainter2.DrawElement instead")]
		IOfflinePaintCommandStream DrawElement(string stElementType, ITypeNodeTree elemDesc);
	}
	#endregion
	#region Interface IVisualElementPainter2

	/// <summary>Interface defining a typical visual element painter, following a
	/// single method logic implementation. Each visual element implementing its repository will
	/// create at least one implementation of this interface, and create an association 
	/// between the element and this implementation within IVisuElement.GetPainterTypeName()</summary>
	[ReleasedInterface]
	public interface IVisualElementPainter2 : IVisualElementPainter
	{
		/// <summary>Constructs a paint command stream given the element's data</summary>
		/// <param name="elem">visu element consisting of element type (which calls element
		/// visu element class) and ITypeNodeTree which holds the current value/realtime data</param>
		/// <returns>paint command stream to be drawn, for doing prepainting of images or such</returns>
		IOfflinePaintCommandStream DrawElement(IVisualElem elem);
	}
	#endregion
	#region Interface IVisualElementPainter3

	/// <summary>Interface defining a typical visual element painter, following a
	/// single method logic implementation. Each visual element implementing its repository will
	/// create at least one implementation of this interface, and create an association 
	/// between the element and this implementation within IVisuElement.GetPainterTypeName()</summary>
	[ReleasedInterface]
	public interface IVisualElementPainter3 : IVisualElementPainter2
	{
		/// <summary>Initializes the painter.</summary>
		/// <param name="nProjectHandle">Project handle that shall be used for this painter. Returns VisuElement.INVALID_HANDLE if not available.</param>
		/// <param name="gdVisu">Visualization that shall be used for this painter, Guid.Empty if not available.</param>
		void Initialize(int nProjectHandle, Guid gdVisu);

		/// <summary>
		/// Draws the element and reports whether the result may be treated as static. The caller
		/// must assign bStatic before the call because it is passed by ref, and after the call it
		/// must read the value back, since the implementation may change it. bForStaticElements and
		/// staticElementBuffer go together: the buffer is the place where static parts can be kept
		/// between calls. byteOrder is passed so the command stream is built for the byte order the
		/// caller names, not one the painter picks for itself. This overload adds to the
		/// single-argument DrawElement from IVisualElementPainter2 and does not replace it, so
		/// implementers still have to supply both. Initialize on this interface may be given
		/// VisuElement.INVALID_HANDLE and Guid.Empty when no project or visualization is available,
		/// so drawing code must not assume these are valid.
		/// </summary>
		IOfflinePaintCommandStream DrawElement(IVisualElem elem, bool bForStaticElements, IStaticElementBuffer staticElementBuffer, ByteOrder byteOrder, ref bool bStatic);
	}
	#endregion

	#region Interface IVisualElementPainter4

	/// <summary>Interface defining a typical visual element painter, following a
	/// single method logic implementation. Each visual element implementing its repository will
	/// create at least one implementation of this interface, and create an association 
	/// between the element and this implementation within IVisuElement.GetPainterTypeName()</summary>
	[ReleasedInterface]
	public interface IVisualElementPainter4 : IVisualElementPainter3
	{
		/// <summary>Initializes the painter.</summary>
		/// <param name="projectHandle">Handle of the current project, or invalid handle if not available.</param>
		/// <param name="visuObjectGuid">Visualization that shall be used for this painter, Guid.Empty if not available.</param>
		/// <param name="stNamespace">The namespace of the element that refers to this painter. Useful for host painters for libraries that are shipped with many painters.</param>
		void Initialize(int projectHandle, Guid visuObjectGuid, string stNamespace);
	}
	#endregion

	#region Interface IVisualElementPainter5

	/// <summary>Interface defining a typical visual element painter, following a
	/// single method logic implementation. Each visual element implementing its repository will
	/// create at least one implementation of this interface, and create an association 
	/// between the element and this implementation within IVisuElement.GetPainterTypeName()</summary>
	[ReleasedInterface]
	public interface IVisualElementPainter5 : IVisualElementPainter4
	{
		/// <summary>Constructs a paint command stream given the element's data and scaling factors</summary>
		/// <param name="elem">visu element consisting of element type (which calls element
		/// visu element class) and ITypeNodeTree which holds the current value/realtime data</param>
		/// <param name="scalingFactors">scaling factors of the view/entire scene</param>
		/// <returns>paint command stream to be drawn, for doing prepainting of images or such</returns>
		IOfflinePaintCommandStream DrawElement(IVisualElem elem, SizeF scalingFactors);
	}
	#endregion

	#region Interface IVisualElementPainter6
	/// <summary>Interface defining a typical visual element painter, following a
	/// single method logic implementation. Each visual element implementing its repository will
	/// create at least one implementation of this interface, and create an association 
	/// between the element and this implementation within IVisuElement.GetPainterTypeName()</summary>
	[ReleasedInterface]
	public interface IVisualElementPainter6 : IVisualElementPainter5
	{
		/// <summary>Initializes the painter.</summary>
		/// <param name="projectHandle">Handle of the current project, or invalid handle if not available.</param>
		/// <param name="visuObjectGuid">Visualization that shall be used for this painter, Guid.Empty if not available.</param>
		/// <param name="stNamespace">The namespace of the element that refers to this painter. Useful for host painters for libraries that are shipped with many painters.</param>
		/// <param name="bUsePainterForOnline">A flag indicating if the plain painter shall be used for the online state of elements.</param>
		/// <param name="applicationGuid">The guid of the application (or Guid.Empty if unavailable/unimportant) - should</param>
		[Obsolete("Use IVisualElementPainter7.Initialize(int projectHandle, Guid visuObjectGuid, string stNamespace, bool bUsePainterForOnline, Guid applicationGuid, int applicationProjectHandle) instead")]
		void Initialize(int projectHandle, Guid visuObjectGuid, string stNamespace, bool bUsePainterForOnline, Guid applicationGuid);
	}
	#endregion

	#region Interface IVisualElementPainter7
	/// <summary>Interface defining a typical visual element painter, following a
	/// single method logic implementation. Each visual element implementing its repository will
	/// create at least one implementation of this interface, and create an association 
	/// between the element and this implementation within IVisuElement.GetPainterTypeName()</summary>
	[ReleasedInterface]
	public interface IVisualElementPainter7 : IVisualElementPainter5
	{
		/// <summary>Initializes the painter.</summary>
		/// <param name="projectHandle">Handle of the current project, or invalid handle if not available.</param>
		/// <param name="visuObjectGuid">Visualization that shall be used for this painter, Guid.Empty if not available.</param>
		/// <param name="stNamespace">The namespace of the element that refers to this painter. Useful for host painters for libraries that are shipped with many painters.</param>
		/// <param name="bUsePainterForOnline">A flag indicating if the plain painter shall be used for the online state of elements.</param>
		/// <param name="applicationProjectHandle">The application project handle (or invalid handle if unavailable/unimportant) - must be used to get the correct application instance from the librarymanager between BeginAccessApplication and EndAccessApplication.</param>
		/// <param name="applicationGuid">The guid of the application (or Guid.Empty if unavailable/unimportant) - should be used to get the correct application handle from _3S.ElreVia.LibraryManagement.SystemManagement if a single project is selected</param>
		void Initialize(int projectHandle, Guid visuObjectGuid, string stNamespace, bool bUsePainterForOnline, int applicationProjectHandle, Guid applicationGuid);
	}
	#endregion

	#region Interface IVisualElementPainterIecElemCaller
	/// <summary>Interface defining all enhancements of the interface <see cref="IVisualElementPainter3"/>.</summary>
	[ReleasedInterface]
	public interface IVisualElementPainterIecElemCaller : IVisualElementPainter3
	{
		/// <summary>Calls the IEC implementation of the element to get the rectangle around the element.</summary>
		/// <param name="elem">The repository representation of the element that shall be used.</param>
		IVisuStructSimpleRectangle CallGetCompleteSurroundingRect(IVisualElem elem);
	}
	#endregion
	#region Interface IVisualElementPainterIecElemCaller2
	/// <summary>Interface defining all enhancements of the interface <see cref="IVisualElementPainter3"/>.</summary>
	[ReleasedInterface]
	public interface IVisualElementPainterIecElemCaller2 : IVisualElementPainterIecElemCaller
	{
		/// <summary>Calls the IEC implementation of the element to get the rectangle around the element.</summary>
		/// <param name="elem">The repository representation of the element that shall be used.</param>
		IVisuStructSimpleRectangle CallGetCompleteSurroundingRect(IVisualElem elem, int version);
	}
	#endregion
}
