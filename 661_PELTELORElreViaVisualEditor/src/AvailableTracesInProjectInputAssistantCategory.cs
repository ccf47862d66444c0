/*
 * Lists the traces of the requesting project as a flat input assistant list. GetItems passes the
 * project handle and object guid to a VisualizationCollector, whose CollectTraceItems finds the
 * traces, and CollectItems copies them into a typed array. With an empty object guid the collector
 * returns no traces, so the list is empty.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.Utilities;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Summary description for AvailableTracesInProjectInputAssistantCategory.
	/// </summary>
	[TypeGuid("{A0FA4CC4-7AF2-4ebd-84B6-711670BBF143}")]
	public class AvailableTracesInProjectInputAssistantCategory : IInputAssistantCategory
	{
		public AvailableTracesInProjectInputAssistantCategory()
		{
		}

		#region IInputAssistantCategory implementation

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			IInputAssistantItem[] ret = CollectItems(nProjectHandle, objectGuid);
			return ret;
		}

        private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TracesProject");
		public string Name
		{
			get
			{
				return m_stName;
			}
			set
			{
				m_stName = value;
			}
		}

		public bool EnableStructuredView
		{
			get
			{
				return false;
			}
		}
		
		#endregion

		private TraceInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
		{
			VisualizationCollector vc = new VisualizationCollector(nRequestingProjHandle, gdrequestingObj);
			ArrayList alTraces = new ArrayList();
			// Copying through an ArrayList yields a TraceInputAssistantItem[], which array
			// covariance lets GetItems return as IInputAssistantItem[].
			alTraces.AddRange(vc.CollectTraceItems());
			TraceInputAssistantItem[] allTraces = new TraceInputAssistantItem[alTraces.Count];
			alTraces.CopyTo(allTraces);
			return allTraces;
		}
	}
}
