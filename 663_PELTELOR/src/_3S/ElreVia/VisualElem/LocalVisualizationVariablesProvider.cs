/*
 * Adds a visualization's own variables to the input assistant. GetItems and GetAdditionalItems
 * both return the variables of the object given at construction, read through the open editor if
 * there is one. When a variable type was given, only variables whose type matches it are kept.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem
{
	internal class LocalVisualizationVariablesProvider : IAdditionalInputAssistantItemsProvider
	{
		private int _projectHandle;
		private Guid _objectGuid;
		private readonly string _stVariableType;
		private readonly bool _bVarInOut;

		/// <summary>
		/// Leaves the type null, so GetAdditionalItems adds every variable without filtering.
		/// </summary>
		public LocalVisualizationVariablesProvider(int projectHandle, Guid objectGuid)
		{
			_projectHandle = projectHandle;
			_objectGuid = objectGuid;
		}
		public LocalVisualizationVariablesProvider(int projectHandle, Guid objectGuid,
			string stVariableType, bool bVarInOut)
		{
			_projectHandle = projectHandle;
			_objectGuid = objectGuid;
			_stVariableType = stVariableType;
			_bVarInOut = bVarInOut;
		}

		/// <summary>The same items: the provider's project and visualization are its own, not the asking category's.</summary>
		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
			return GetAdditionalItems();
		}

		public IInputAssistantItem[] GetAdditionalItems()
		{
			IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _objectGuid);
			// Objects that are not visualizations yield an empty array, not null.
			if (typeof(IVisualObject).IsAssignableFrom(objStub.ObjectType))
			{
				IVisualInterfaceService2 visibilityService = APEnvironment.CreateVisualInterfaceService();
				IVisualObject visual = FindVisualObject(_projectHandle, _objectGuid);
				visibilityService.Initialize(visual);
				// Asks for the variables as currently edited, so unsaved changes in an open editor
				// are included.
				var vars = visibilityService.GetVariables(GetVariablesRequest.PreferCurrentEditorContent);
				List<IInputAssistantItem> items = new List<IInputAssistantItem>();
				if (string.IsNullOrEmpty(_stVariableType))
				{
					foreach (var var in vars)
						items.Add(new VisualizationVariableInputAssistantItem(var, _projectHandle, _objectGuid));
				}
				else
				{
					ICallbackHelper callbackHelper = APEnvironment.CreateCallbackHelper();
					// Set up once from the requested type and in/out flag; each variable is then
					// tested against that type.
					callbackHelper.InitAndResetFromLastCallback(_stVariableType, _bVarInOut);
					
					foreach (var var in vars)
					{
						if (callbackHelper.TypeMatchesUsedType(var.Type))
							items.Add(new VisualizationVariableInputAssistantItem(var, _projectHandle, _objectGuid, _stVariableType, _bVarInOut));
					}
				}
				return items.ToArray();
			}
			return new IInputAssistantItem[0];
		}

		/// <summary>
		/// Prefers the object held by the first open editor. It falls back to the stored object
		/// when no editor is open or reading the editor's object throws, and returns null if the
		/// object is not a visualization.
		/// </summary>
		private static IVisualObject FindVisualObject(int projectHandle, Guid objectGuid)
		{
			IVisualObject visual = null;
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
			IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(metaObject);
			if (editors.Length > 0)
			{
				try
				{
					visual = editors[0].GetObjectToRead().Object as IVisualObject;
				}
				catch
				{
					visual = metaObject.Object as IVisualObject;
				}
			}
			else
				visual = metaObject.Object as IVisualObject;
			return visual;
		}
	}
}
