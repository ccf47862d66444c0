/*
 * Lists library visualizations for the input assistant, filtered by usage type. SetList stores
 * whether the given usage types are required or excluded. Each GetItems call passes that filter to
 * the library category's shared GetItemsUsed, which gathers visualizations from the other open
 * projects and drops duplicate qualified names.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Summary description for AvailableVisualizationsSelectedInLibrariesInputAssistantCategory.
	/// </summary>
	[TypeGuid("{D0D96448-EE41-42B8-B355-6F6EDF0424E0}")]
	public class AvailableVisualizationsSelectedInLibrariesInputAssistantCategory : IInputAssistantCategoryVisuInLibrarySelect
	{
		public AvailableVisualizationsSelectedInLibrariesInputAssistantCategory()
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
	    /// Until SetList is called these hold null and false, the same arguments the unfiltered
	    /// library category passes.
	    /// </summary>
	    private VisualUsageType[] _list;
	    private bool              _include;

	    public void SetList(bool include, VisualUsageType[] list)
	    {
	        _include = include;
	        _list    = list;
	    }

		private VisualizationInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
		{
            return AvailableVisualizationsInLibrariesInputAssistantCategory.GetItemsUsed(nRequestingProjHandle, gdrequestingObj, _include, _list);
		}		
	}
}
