/*
 * Reports exceptions raised while visual elements run: each message goes to the visualization's
 * message manager, and when the failing element supports generic access, the exception is also
 * registered with the visualization's error handling. The returned code is then set on that
 * element as its error state. The constructor reads both collaborators from the create arguments,
 * so VisualizationInstance and its VisualizationData must already be set. The overloads differ
 * only in where the source position comes from: fixed at zero, taken from the element's top-level
 * position, or passed in by the caller.
 */
using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.VisualElement;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
	internal sealed class ExceptionHandler
	{
		private IVisuMessageManager _visuMessageManager;

		private IElementErrorHandling _errorHandling;

		internal ExceptionHandler(VisualisationFactoryCreateArguments createArguments)
		{
			_visuMessageManager = createArguments.VisuMessageManager;
			_errorHandling = createArguments.VisualizationInstance.VisualizationData.ErrorHandling;
		}

		internal void HandleException(Exception exception)
		{
			// Position 0 is used, so the message is not tied to any element.
			HandleException(0L, exception);
		}

		internal void HandleException(HierarchicalVisualElement hierarchicalVisualElement, Exception exception)
		{
			// Only elements that implement IVisualElementIECGenericAccess get an error state;
			// others are only reported as a message.
			if (hierarchicalVisualElement.VisualElementIEC is IVisualElementIECGenericAccess)
			{
				IVisualElementIECGenericAccess onlineCapableVisualElement = (IVisualElementIECGenericAccess)hierarchicalVisualElement.VisualElementIEC;
				uint error = _errorHandling.RegisterException(exception);
				onlineCapableVisualElement.SetErrorState(error);
			}

			// The element's top-level position is turned into the long source position the message
			// manager expects, by way of an IVisualSourcePosition2.
			IVisualSourcePosition2 sourcePosition = APEnvironment.CreateVisualSourcePosition();
			sourcePosition.SetElementNumber((short)hierarchicalVisualElement.TopLevelPosition);
			long lPosition = ((IVisualSourcePosition)sourcePosition).Position;

			HandleException(lPosition, exception);
		}

		internal void HandleException(IVisualElementIEC visualElementIEC, Exception exception, long lSourcePos, String stAdditionalInfo)
		{
			if (visualElementIEC is IVisualElementIECGenericAccess)
			{
				IVisualElementIECGenericAccess onlineCapableVisualElement = (IVisualElementIECGenericAccess)visualElementIEC;
				uint error = _errorHandling.RegisterException(exception);
				onlineCapableVisualElement.SetErrorState(error);
			}
			string stMsg = exception.Message;
			// Extra info follows the message after ". ", so "X" with info "Y" becomes "X. Y"; null
			// or empty info leaves the message as it is.
			if (!String.IsNullOrEmpty(stAdditionalInfo))
			{
				stMsg += ". " + stAdditionalInfo;
			}
			string stError = String.Format(StringsVisuGenerated.ElementException_Error, stMsg);
			_visuMessageManager.AddError(stError, lSourcePos);
		}

		/// <summary>
		/// Adds the raw exception message, without the ElementException_Error format that the
		/// four-argument overload applies.
		/// </summary>
		private void HandleException(long lSourcePos, Exception exception)
		{
			_visuMessageManager.AddError(exception.Message, lSourcePos);
		}
	}
}
