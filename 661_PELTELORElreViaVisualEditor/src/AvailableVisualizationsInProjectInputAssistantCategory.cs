/*
 * Builds the flat list of visualizations this input assistant category offers for a project.
 * GetItems calls CollectItems, which calls GetItemsUsed. GetItemsUsed gathers a
 * VisualizationCollector's application items and then its project pool items, filters each through
 * CheckForUsage, keeps the first item per name and returns them sorted by name. This category
 * passes no usage filter, so every collected item passes the filter.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Linq;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualEditor
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{B981DCD0-21EC-4768-9C1A-317F4AD7CD6C}")]
	public class AvailableVisualizationsInProjectInputAssistantCategory : PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory
	{
		string m_stName = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "VisualizationsProject");
		
		/// <summary>
		/// The structured-view flag is ignored, and EnableStructuredView reports false.
		/// </summary>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			IInputAssistantItem[] items = CollectItems(nProjectHandle, objectGuid);
			return items;
		}
		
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
		#region private methods
		VisualizationInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
		{
			return GetItemsUsed(nRequestingProjHandle, gdrequestingObj, false, null);
		}
		
		internal static VisualizationInputAssistantItem[] GetItemsUsed(int nRequestingProjHandle, Guid gdrequestingObj, bool include, VisualUsageType[] list)
		{
			var visColl = new VisualizationCollector(nRequestingProjHandle, gdrequestingObj);

			// Application items are added first, so an application item hides a pool item with the
			// same name.
			var map = new Dictionary<string, VisualizationInputAssistantItem>();
			
			foreach (VisualizationInputAssistantItem item in visColl.CollectApplicationItems())
			{
				if (CheckForUsage(item, include, list) == true && !map.ContainsKey(item.Name))
				{
					map.Add(item.Name, item);
				}
			}
			
			foreach (VisualizationInputAssistantItem item in visColl.CollectProjectPoolItems())
			{
				if (CheckForUsage(item, include, list) == true && !map.ContainsKey(item.Name))
				{
					map.Add(item.Name, item);
				}
			}
			
			
			VisualizationInputAssistantItem[] items = new VisualizationInputAssistantItem[map.Count];
			map.Values.CopyTo(items, 0);
			
			// string.Compare without options compares by the current culture.
			Array.Sort(items, (item1, item2) =>
			{
				return string.Compare(item1.Name, item2.Name);
			});
			
			return items;
		}
		
		
		internal static bool CheckForUsage(VisualizationInputAssistantItem item, bool include, VisualUsageType[] list)
		{
			// An item without a visual property counts as VisualUsageType.None.
			VisualUsageType usageType = (item.VisualizationStub.GetProperty(Guids.VisualPropertyGuid) as IVisualProperty)?.UsageType ?? VisualUsageType.None;
			
			// A null or empty list lets every item through when include is false and none when it
			// is true. Otherwise include keeps only the listed usage types, and include false
			// keeps only the unlisted ones.
			if (list == null || list.Length == 0)
				return !include;
			
			if (list.Contains(usageType) == true)
				return include;
			
			return !include;
		}
		#endregion // private methods
	}
}
