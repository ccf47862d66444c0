/*
 * Lists the ActiveX controls registered on the machine as one tree for the input assistant.
 * GetItems hands off to CollectItems, which asks the COM category information for every class
 * registered under the controls category. It turns each class id into its ProgID and wraps each
 * named control in a leaf item. All leaves go under one root node labelled "Controls", so the
 * returned array always has exactly one element, even when no control is found.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.Utilities;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Summary description for AvailableActiveXInputAssistantCategory.
	/// </summary>
	[TypeGuid("{72904BDF-D9AF-44e1-8434-BFA9FCB29345}")]
	public class AvailableActiveXInputAssistantCategory : IInputAssistantCategory
	{
		public AvailableActiveXInputAssistantCategory()
		{
		}

		#region IInputAssistantCategory implementation

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			IInputAssistantItem[] ret = CollectItems(nProjectHandle, objectGuid);
			return ret;
		}

        private string m_stName = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ActiveXControls");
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

		private ActiveXInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
		{
			ActiveXInputAssistantItem[] rootNodes = new ActiveXInputAssistantItem[1];
		
			Com.CatInformation cii = new Com.CatInformation();
			Com.CatRegister cri = new Com.CatRegister();
		
			ArrayList alControls = new ArrayList();
		
			Guid[] arrControlGuids = new Guid[] { Com.Ole32.IID_IControls};
			Guid[] arrGuids = cii.GetClassesofImplCategories(arrControlGuids);
		
			foreach(Guid gd in arrGuids)
			{
				String name = Com.Ole32.ProgIDFromCLSID(gd);
				// Classes with no ProgID are skipped, and the ProgID serves as both the display
				// name and the qualified name of the leaf.
				if (!String.IsNullOrEmpty(name))
				{
					alControls.Add(new ActiveXInputAssistantItem(name, name, "", null));
				}
			}

			ActiveXInputAssistantItem[] allControls = new ActiveXInputAssistantItem[alControls.Count];
			alControls.CopyTo(allControls);
			rootNodes[0] = new ActiveXInputAssistantItem("Controls", "Controls", "", allControls);
		
			return rootNodes;
		}
	}
}
