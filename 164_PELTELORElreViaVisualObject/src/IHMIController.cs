/*
 * Creates HMI devices from an HMI visualization object. Both calls report errors through an out
 * flag and take an optional message handler.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHMIController
	{
		void CreateOrMergeHMIDevice(IHMIVisualizationObject hmiObject, out bool bErrorsOccurred, IHMIMessageHandler optMsgHandler);
		Guid CreateIndependentHMIDevice(IHMIVisualizationObject hmiObject,out bool bErrorsOccurred, IHMIMessageHandler optMsgHandler);
	}
}
