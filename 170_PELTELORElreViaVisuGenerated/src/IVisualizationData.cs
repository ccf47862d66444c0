namespace PELTELOR.ElreVia.VisuGenerated
{
	using System;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.IECCodeConverter;
	using PELTELOR.ElreVia.VisualElem;

	/// <summary>
	/// Interface for visualization data managemnent
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	[PELTELOR.ElreVia.IECCodeConverter.RegisterIdentifiers((IECCodeConverter.RegisterIdentifiersOrdinal)6000)]
	public interface IVisualizationData
	{
		/// <summary>
		/// Add element mapping
		/// </summary>
		/// <param name="visualElementIEC">The element object</param>
		/// <param name="visualisationIEC">The visualization object</param>
		void AddMapping(VisuGenerated.IVisualElementIEC visualElementIEC, IVisualisationIEC visualisationIEC);

		/// <summary>
		/// Get the top level position for an element
		/// </summary>
		/// <param name="visualElementIEC">The element object</param>
		/// <returns>Top level position</returns>
		int GetTopLevelPosition(VisuGenerated.IVisualElementIEC visualElementIEC);
		
		/// <summary>
		/// Get the visualization conatining the element
		/// </summary>
		/// <param name="visualElementIEC">The element object</param>
		/// <returns>The visualization object</returns>
		IVisualisationIEC GetVisualization(VisuGenerated.IVisualElementIEC visualElementIEC);

		/// <summary>
		/// Get the visual element for an element
		/// </summary>
		/// <param name="visualElementIEC">The element object</param>
		/// <returns>The visual element object</returns>
		IVisualElem GetVisualElem(VisuGenerated.IVisualElementIEC visualElementIEC);
		
		/// <summary>
		/// Gets the client data
		/// </summary>
		IVisuStructClientData ClientData {get;}

		/// <summary>
		/// Get an error message text for a specific error code
		/// </summary>
		/// <param name="lErrorCode">The error code</param>
		/// <returns>The according error message</returns>
		string GetErrorMessage(Int64 lErrorCode);

		/// <summary>
		/// Get the error code for a specific error message
		/// </summary>
		/// <param name="stErrorMessage">The error message of type "Project.Element.Property"</param>
		/// <returns>The according error code</returns>
		Int64 GetErrorCode(string stErrorMessage);

		/// <summary>
		/// Gets the error handling object if available
		/// </summary>
		IElementErrorHandling ErrorHandling {get;}

		/// <summary>
		/// Gets the input variables checker
		/// </summary>
		IInputVariablesChecker InputVariablesChecker {get;}

		/// <summary>
		/// Gets the assignment tools
		/// </summary>
		IAssignmentTools AssignmentTools {get;}
	}
}
