/*
 * Lists project visualizations for the input assistant, filtered by usage type. SetList stores
 * whether the given usage types are to be included or excluded. Every GetItems call forwards the
 * requesting project handle, the object guid and that stored filter to the project category's
 * GetItemsUsed.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Summary description for AvailableVisualizationsSelectedInProjectInputAssistantCategory.
	/// </summary>
	[TypeGuid("{DBB72E83-CAE8-433E-B407-A3AF895F49F9}")]
	public class AvailableVisualizationsSelectedInProjectInputAssistantCategory : IInputAssistantCategoryVisuInProjectSelect
	{
		public AvailableVisualizationsSelectedInProjectInputAssistantCategory()
		{
		}

		#region IInputAssistantCategory implementation

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			IInputAssistantItem[] ret = CollectItems(nProjectHandle, objectGuid);
			return ret;
		}

        private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualizationsProject");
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
        /// Set only by SetList, so until then they keep their defaults of null and false, and those
        /// are what GetItems passes on.
        /// </summary>
        private VisualUsageType[] _list;
	    private bool _include;

	    /// <summary>
	    /// The array is kept by reference, so later changes the caller makes to it are seen by the
	    /// next GetItems call.
	    /// </summary>
	    public void SetList(bool include, VisualUsageType[] list)
	    {
	        _include = include;
	        _list = list;
	    }

		private VisualizationInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
		{
            return AvailableVisualizationsInProjectInputAssistantCategory.GetItemsUsed(nRequestingProjHandle, gdrequestingObj, _include, _list);
		}
	}
}
