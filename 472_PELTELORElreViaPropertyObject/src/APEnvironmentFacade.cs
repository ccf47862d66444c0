/*
 * Answers the property object's questions about its surroundings: which application and which POU
 * are selected, which implementation languages exist, which language was chosen last, and a type
 * picker for return types. The selection-based answers need exactly one selected node.
 * LaunchInputAssistantToSelectReturnType reuses ApplicationGuid, so the picker works in the scope
 * of the selected application.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Workspace;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.References;
using PELTELOR.ElreVia.Core.References.Operations;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyObject
{
	internal class APEnvironmentFacade : IAPEnvironmentFacade
	{
		public Guid ApplicationGuid
		{
			get
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				Debug.Assert(project != null);
				var selectedSVNodes = project.SelectedSVNodes;
				if (selectedSVNodes != null && selectedSVNodes.Length == 1)
				{
					// Walks from the selected node up through its parents and returns the first
					// node, itself included, whose object type implements IApplicationObject;
					// nodes with an empty object GUID are passed over, but the walk goes on past
					// them.
					for (var node = selectedSVNodes[0]; node != null; node = node.Parent)
					{
						if (node.ObjectGuid != Guid.Empty)
						{
							var obj = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, node.ObjectGuid);
							if (obj != null && typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(obj.ObjectType))
							{
								return obj.ObjectGuid;
							}
						}
					}
				}
				// Reached when nothing is selected, when several nodes are selected, or when no
				// ancestor is an application.
				return Guid.Empty;
			}
		}

		public string SelectedPou
		{
			get
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project == null)
				{
					return null;
				}
				var selectedSVNodes = project.SelectedSVNodes;
				// Null instead of a name when there is no primary project or the selection is not
				// exactly one node.
				if (selectedSVNodes == null || selectedSVNodes.Length != 1)
				{
					return null;
				}
				return selectedSVNodes[0].GetMetaObjectStub().Name;
			}
		}

		public IEnumerable<IImplementationObjectFactory> CreateImplementationObjectFactories()
		{
			return APEnvironment.CreateImplementationObjectFactories();
		}

		public string Language
		{
			get
			{
				return OptionsHelper.Language;
			}
			set
			{
				OptionsHelper.Language = value;
			}
		}

		public string LaunchInputAssistantToSelectReturnType(IWin32Window owner)
		{
			var iis = APEnvironment.CreateInputAssistantService();
			Debug.Assert(iis != null);
			var iic = new IInputAssistantCategory[]
			{
				APEnvironment.CreateStandardTypesInputAssistantCategory(),
				APEnvironment.CreateStructuredTypesInputAssistantCategory()
			};

			int project = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			// The two categories limit the choice to standard and structured types; the string
			// that Invoke gives back is returned unchanged.
			return iis.Invoke(iic, null, null, null, null, null, project, ApplicationGuid, owner);
		}
	}
}
