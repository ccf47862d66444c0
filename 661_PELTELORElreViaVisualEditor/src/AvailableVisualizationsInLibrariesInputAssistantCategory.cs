using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Summary description for AvailableVisualizationsInLibrariesInputAssistantCategory.
	/// </summary>
	[TypeGuid("{0CA12F01-4BE6-4D03-92DA-A403EF548192}")]
	public class AvailableVisualizationsInLibrariesInputAssistantCategory : IInputAssistantCategory
	{
		public AvailableVisualizationsInLibrariesInputAssistantCategory()
		{
		}

		#region IInputAssistantCategory implementation

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			IInputAssistantItem[] ret = CollectItems(nProjectHandle, objectGuid);
			return ret;
		}

		private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualizationsLibraries");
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

		/// <summary>
		/// Collects all visualizations
		/// </summary>
		/// <param name="nRequestingProjHandle">Project handle of project from which the visualizations are requested</param>
		/// <param name="gdrequestingObj">Guid of object from which the visualizations are requested</param>
		private VisualizationInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
		{
		    // A null list with include set to false means no usage filter is applied.
		    return GetItemsUsed(nRequestingProjHandle, gdrequestingObj, false, null);
		}

	    /// <summary>
	    /// Collects all visualizations that are used in a certain way
	    /// </summary>
	    /// <param name="nRequestingProjHandle">Property requesting project handle</param>
	    /// <param name="gdrequestingObj">Property requesting object guid</param>
	    /// <param name="include">True if the visualizations must be excatly used in the specified way
	    /// otherwise false if the visualizations are excluded</param>
	    /// <param name="list">Visual usages to check against given visualization</param>
	    internal static VisualizationInputAssistantItem[] GetItemsUsed(int nRequestingProjHandle, Guid gdrequestingObj, bool include, VisualUsageType[] list)
        {
            // Collect all visualizations from libs
            VisualizationCollector vc = new VisualizationCollector(nRequestingProjHandle, gdrequestingObj);
            // Keyed by qualified name, so a screen reached through more than one library appears
            // only once; the first one found is kept.
            Dictionary<string, VisualizationInputAssistantItem> alAllItems = new Dictionary<string, VisualizationInputAssistantItem>();


            // Only projects other than the requesting one are searched, so screens of the project
            // itself never appear here.
            foreach (VisualizationInputAssistantItem item in vc.CollectLibraryPoolItems())
            {
                // The usage check runs before the duplicate check, so a filtered-out copy never
                // blocks a later matching one.
                if (AvailableVisualizationsInProjectInputAssistantCategory.CheckForUsage(item, include, list))
                    if (!alAllItems.ContainsKey(item.QualifiedName))
                        alAllItems.Add(item.QualifiedName, item);
            }

            VisualizationInputAssistantItem[] allLibraryItems = new VisualizationInputAssistantItem[alAllItems.Count];
            alAllItems.Values.CopyTo(allLibraryItems, 0);
            return allLibraryItems;
        }
	}
}
