/*
 * Connects the POU wizard controller to the running environment. It finds the application that
 * owns the current selection, reads and writes the wizard's remembered defaults through
 * OptionsHelper and MethodOptionsHelper, and lists the implementation-language factories. It also
 * opens the input assistant so the user can pick a return type, a function block to extend or an
 * interface to implement. Each assistant launch builds its own categories, then passes the primary
 * project's handle and the guid from ApplicationGuid, so the lookup is made for the application
 * that holds the selection.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.InputAssistant;

using PELTELOR.ElreVia.Utilities.Diagnostics;


using Debug = System.Diagnostics.Debug;

namespace PELTELOR.ElreVia.POUObject
{
	class APEnvironmentFacade : IAPEnvironmentFacade
	{
		#region IAPEnvironmentFacade Members

		/// <summary>
		/// Resolves the application that the selection lies in by walking up from the selected tree
		/// node to the first ancestor whose object is an application object; Guid.Empty means none
		/// was found.
		/// </summary>
		public Guid ApplicationGuid
		{
			get
			{
				IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
				Debug.Assert(proj != null);

				ISVNode[] aSelected = proj.SelectedSVNodes;
				// Only a single selection is resolved; a null array, no selection or several
				// selected nodes all yield Guid.Empty.
				if (aSelected != null && aSelected.Length == 1)
				{
					// Climbs parent by parent, so a node selected below an application still maps
					// to that application; the loop ends at the root, where Parent is null.
					for (ISVNode node = aSelected[0]; node != null; node = node.Parent)
					{
						// Nodes without an object guid are not looked up, and the walk continues
						// with their parent.
						if (node.ObjectGuid != Guid.Empty)
						{
							IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(proj.Handle, node.ObjectGuid);
							// The first ancestor whose stub type can be assigned to
							// IApplicationObject wins, so with nested applications the innermost
							// one is returned.
							if (mos != null && typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
								return mos.ObjectGuid;
						}
					}
				}
				return Guid.Empty;
			}
		}

		/// <summary>
		/// These properties hold the wizard's defaults; the controller reads them in Initialize and
		/// writes them back only after a successful Validate.
		/// </summary>
		public ObjectType DefaultObjectType
		{
			get { return OptionsHelper.ObjectType; }
			set { OptionsHelper.ObjectType = value; }
		}

		public bool FBExtends
		{
			get { return OptionsHelper.FBExtends; }
			set { OptionsHelper.FBExtends = value; }
		}

		public string FBExtendsType
		{
			get { return OptionsHelper.FBExtendsType; }
			set { OptionsHelper.FBExtendsType = value; }
		}

		public bool Implements
		{
			get { return OptionsHelper.Implements; }
			set { OptionsHelper.Implements = value; }
		}

		public string ImplementsTypes
		{
			get { return OptionsHelper.ImplementsTypes; }
			set { OptionsHelper.ImplementsTypes = value; }
		}

		public string LanguagePOU
		{
			get { return OptionsHelper.Language; }
			set { OptionsHelper.Language = value; }
		}

		/// <summary>
		/// The method language is stored in MethodOptionsHelper, apart from the POU language, so
		/// each is remembered separately.
		/// </summary>
		public string LanguageMethod
		{
			get { return MethodOptionsHelper.Language; }
			set { MethodOptionsHelper.Language = value; }
		}


		public IEnumerable<IImplementationObjectFactory> CreateImplementationObjectFactories()
		{
			return APEnvironment.CreateImplementationObjectFactories();
		}

		public string LaunchInputAssistantToSelectReturnType(System.Windows.Forms.IWin32Window owner)
		{
			IInputAssistantService service = APEnvironment.CreateInputAssistantService();
			Debug.Assert(service != null);

			IInputAssistantCategory[] internalCategories;
			// Offers both standard and structured types as candidates for a function's return
			// type.
			internalCategories = new IInputAssistantCategory[] 
									{ 
										APEnvironment.CreateStandardTypesInputAssistantCategory(),
										APEnvironment.CreateStructuredTypesInputAssistantCategory()
									};

			// The application guid is taken from the selection at the moment the assistant opens.
			Guid appGuid = this.ApplicationGuid;
			int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			string stRetType = service.Invoke(internalCategories,
												null, // arg format
												null, // desc format
												null, // par deco
												null, // refer
												null, // addinfo
												projHandle, // hProject
												appGuid, 
												owner);
			// The chosen text is returned as is; the controller treats null as nothing chosen and
			// leaves its model unchanged.
			return stRetType;
		}

		public string LaunchInputAssistantToSelectTypeToExtend(System.Windows.Forms.IWin32Window owner)
		{
			IInputAssistantService service = APEnvironment.CreateInputAssistantService();
			Debug.Assert(service != null);

			IInputAssistantCategory[] internalCategories;
			IStructuredTypesInputAssistantCategory iac = APEnvironment.CreateStructuredTypesInputAssistantCategory();
			// Narrows the structured-types category to function blocks, the only kind offered as a
			// base type here.
			iac.POUTypes = new Operator[] { Operator.function_block };
			iac.SetFlag(CategoryFlags.ShowItemOnlyInto, false);
			// The category caption is looked up in the resources of the Strings type under the
			// given key.
			iac.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Functionblocks");
			internalCategories = new IInputAssistantCategory[] { iac };

			Guid appGuid = this.ApplicationGuid;
			int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			string stExtends = service.Invoke(internalCategories,
												null, // arg format
												null, // desc format
												null, // par deco
												null, // refer
												null, // addinfo
												projHandle, // hProject
												appGuid,
												owner);
			return stExtends;
		}

		public string LaunchInputAssistantToSelectInterfaceToImplement(System.Windows.Forms.IWin32Window owner)
		{
			IInputAssistantService service = APEnvironment.CreateInputAssistantService();
			Debug.Assert(service != null);

			IInputAssistantCategory[] internalCategories;
			IStructuredTypesInputAssistantCategory iac = APEnvironment.CreateStructuredTypesInputAssistantCategory();
			// Same setup as for EXTENDS but narrowed to interfaces; the result is one name, which
			// the controller appends to any existing list.
			iac.POUTypes = new Operator[] { Operator.Interface };
			iac.SetFlag(CategoryFlags.ShowItemOnlyInto, false);
			iac.Name = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Interfaces");
			internalCategories = new IInputAssistantCategory[] { iac };

			Guid appGuid = this.ApplicationGuid;
			int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			string stInterface = service.Invoke(internalCategories,
												null, // arg format
												null, // desc format
												null, // par deco
												null, // refer
												null, // addinfo
												projHandle, // hProject
												appGuid,
												owner);
			return stInterface;
		}

		#endregion
	}
}
