/*
 * Supplies the input assistant category used when a visualization asks for a variable, and picks
 * icons for identifiers. Each call to GetCategoriesForVariableMatchType builds one variables
 * category whose callback goes through a fresh ContextInfo. On first use, that ContextInfo works
 * out whether the calling object sits under an application with integrated or target
 * visualization, then filters property variables to match. If the category accepts an extra items
 * provider, a LocalVisualizationVariablesProvider adds the calling visualization's own variables.
 * IconHelper maps a variable's declaration flags, or a signature's object, to an icon.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using _3S.ElreVia.TargetSettings;

namespace PELTELOR.ElreVia.VisualElem
{
	[TypeGuid("{B1C40643-6DCB-4CE6-9473-3FA8185F25F3}")]
	public class CommonInputAssistantCategories : ICommonInputAssistantCategories2
	{

		/// <summary>
		/// Returns the instance built by the static initializer of s_singleton. The class has no
		/// instance fields, so one instance serves every caller.
		/// </summary>
		public static CommonInputAssistantCategories Singleton
		{
			get { return s_singleton; }
		}


		/// <summary>
		/// An empty type and false mean no type filter, so the local provider lists every
		/// visualization variable.
		/// </summary>
		public IInputAssistantCategory[] GetExpressionCategoriesWithContext(int projectHandle, Guid callingObject)
		{
			return GetCategoriesForVariableMatchType(projectHandle, callingObject, String.Empty, false);
		}

		public IInputAssistantCategory[] GetCategoriesForVariableMatchType(int projectHandle, Guid callingObject, string stVariableType, bool bVarInOut)
		{
			// A new context per call means the application lookup in AssureContextKnown runs at
			// most once per returned category, not once per variable.
			ContextInfo ctxInfo = new ContextInfo(projectHandle, callingObject);

			// The result always holds exactly this one category.
			IInputAssistantCategory[] ret = new IInputAssistantCategory[1];
			
			IVariablesInputAssistantCategory prov = APEnvironment.CreateVariablesInputAssistantCategory();
			prov.CallbackVariable = new AcceptVariableEventHandler(ctxInfo.OnVariableInputAssistantCallback);

			// Only providers that accept extra item sources get the local visualization variables;
			// other providers offer just the variables the callback admits.
			if(prov is IRegisterAdditionalInputAssistantItemsProvider)
				((IRegisterAdditionalInputAssistantItemsProvider)prov).SetProvider(new LocalVisualizationVariablesProvider(projectHandle, callingObject, stVariableType, bVarInOut));

			ret[0] = prov;
			return ret;
		}

		
		private class ContextInfo
		{
			private int _projectHandle;
			private Guid _callingObject;

			/// <summary>
			/// False until AssureContextKnown runs; after that the two visualization flags are
			/// fixed for this context. Both stay false when no parent application is found.
			/// </summary>
			private bool _contextKnown = false;
			private bool _integratedVisu = false;
			private bool _targetVisu = false;
			private bool _targetVisuPropertiesEnabled = false;

			public ContextInfo(int projectHandle, Guid callingObject)
			{
				_projectHandle = projectHandle;
				_callingObject = callingObject;
				// Read once at construction, so a change to the option affects only contexts
				// created afterwards.
				_targetVisuPropertiesEnabled = OptionHelper.GeneralPropertySupport;
			}

			/// <summary>
			/// Decides, per variable, whether the assistant shows it. Temporaries and hidden
			/// variables are rejected, and other non-property variables are accepted. A property is
			/// accepted under integrated visualization only with the monitoring attribute, under
			/// target visualization only when property support is enabled, and with no known
			/// application when either condition holds.
			/// </summary>
			public bool OnVariableInputAssistantCallback(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.IVariable variable, PELTELOR.ElreVia.Core.LanguageModel.ISignature signTopLevel, PELTELOR.ElreVia.Core.LanguageModel.ISignature signCurrent)
			{
				// Checked before AssureContextKnown, so rejected temporaries never trigger the
				// object lookup.
				if (variable.GetFlag(VarFlag.DECLARATION_TEMP))
					return false;

				AssureContextKnown();

				ISignature my = Utilities.GetSignatureForVariable(signature, variable);
				if (APEnvironment.LanguageModelMgr.IsHiddenVariable((ISignature6)my, variable, GUIHidingFlags.IgnoreCaller))
				{
					return false;
				}

				if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
				{
					// only monitored variables of type properties
					if (_integratedVisu)
						return variable.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING);
					else if (_targetVisu)
						return _targetVisuPropertiesEnabled;
					else
						// visu context not existent, visu in user lib
						return _targetVisuPropertiesEnabled || variable.HasAttribute(CompileAttributes.ATTRIBUTE_MONITORING);
				}
				return true;
			}

			/// <summary>
			/// Walks from the calling object to its parent, and only a parent of application type
			/// sets the flags. A missing calling object, an empty parent guid or another parent
			/// type leaves both flags false. That selects the branch in the callback that accepts a
			/// property under either condition.
			/// </summary>
			private void AssureContextKnown()
			{
				if (_contextKnown)
					return;

				if (APEnvironment.ObjectMgr.ExistsObject(_projectHandle, _callingObject))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, _callingObject);
					if (mos.ParentObjectGuid != Guid.Empty)
					{
						IMetaObjectStub mosParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectHandle, mos.ParentObjectGuid);
						if (typeof(IApplicationObject).IsAssignableFrom(mosParent.ObjectType))
						{
							IVisualInformationService visuInfoService = APEnvironment.CreateVisualizationInformationService();
							try
							{
								_integratedVisu = visuInfoService.UsesIntegratedVisualization(_projectHandle, mosParent.ObjectGuid);
							}
							catch(ArgumentException)
							{
								// An ArgumentException from the service counts as integrated
								// visualization, so properties then need the monitoring attribute.
								_integratedVisu = true;
							}
							_targetVisu = !_integratedVisu;
						}
					}
				}
				_contextKnown = true;
			}
		}

		internal static CommonInputAssistantCategories s_singleton = new CommonInputAssistantCategories();
	}
	
	#region private helper
	
	// This is just an internal helper for CommonInputAssistantCategories.
	internal static class IconHelper
	{
		/// <summary>
		/// Variables are checked before signatures; an identifier that is neither gets no icon.
		/// </summary>
		internal static System.Drawing.Icon GetIcon(IIdentifierInfo iii)
		{
			if (iii == null)
				throw new ArgumentNullException("iii");

			if (iii.IsVariable)
				return ResolveVariableIcon(iii.Variable);
			else if (iii.IsSignature)
				return ResolveSignatureIcon(iii.Signature);

			return null;
		}

		private static System.Drawing.Icon ResolveSignatureIcon(ISignature signature)
		{
			if (signature == null)
				return null;
			IPreCompileContext pcc;
			APEnvironment.LanguageModelMgr.FindSignature(signature.ObjectGuid, out pcc);
			if (pcc == null)
				return null;
			// Stays -1 when no open project id matches the library path, and -1 is then passed to
			// the lookup. Any exception there yields null.
			int projHandle = -1;
			string stLibPath = pcc.LibraryPath;
			// An empty library path means the primary project. Otherwise the project is the one
			// whose id equals the path, ignoring case.
			if (stLibPath == null || stLibPath.Length == 0)
				projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			else
			{
				IProject[] projects = APEnvironment.Engine.Projects.Projects;
				System.Diagnostics.Debug.Assert(projects != null);
				foreach (IProject proj in projects)
				{
					if (String.Compare(proj.Id, stLibPath, StringComparison.OrdinalIgnoreCase) == 0)
					{
						projHandle = proj.Handle;
						break;
					}
				}
			}
			try
			{
				IMetaObjectStub m = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, signature.ObjectGuid);
				Debug.Assert(m != null);
				System.Drawing.Icon iconLib = APEnvironment.Engine.Frame.GetIconForObject(m, false);
				// Asks again with the flag set when the first request returns no icon.
				if (iconLib == null)
					iconLib = APEnvironment.Engine.Frame.GetIconForObject(m , true);
				return iconLib;
			}
			catch
			{
				return null;
			}
		}
		
		/// <summary>
		/// The first matching flag wins, in this order: input, output, in-out, static, temp, enum
		/// value, then property. A variable flagged both input and static gets the input icon. A
		/// property with the transition attribute gets its own icon; anything else gets the plain
		/// variable icon.
		/// </summary>
		private static System.Drawing.Icon ResolveVariableIcon(IVariable variable)
		{
			if (variable == null)
				return null;
			if (variable.GetFlag(VarFlag.DECLARATION_INPUT))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof (IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarInputSmall.ico");
			else if (variable.GetFlag(VarFlag.DECLARATION_OUTPUT))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof (IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarOutputSmall.ico");
			else if (variable.GetFlag(VarFlag.DECLARATION_IN_OUT))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof (IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarInOutSmall.ico");
			else if (variable.GetFlag(VarFlag.DECLARATION_STATIC))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof (IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarStatSmall.ico");
			else if (variable.GetFlag(VarFlag.DECLARATION_TEMP))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof (IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarTempSmall.ico");
			else if (variable.GetFlag(VarFlag.DESCRIBES_ENUM_VALUE))
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof (IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.EnumSmall.ico");
			else if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
			{
				if (variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
					return APEnvironment.Engine.ResourceManager.GetIcon(typeof (IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.TransitionSmall.ico");
				else
					return APEnvironment.Engine.ResourceManager.GetIcon(typeof (IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.PropertySmall.ico");
			}
			else
				return APEnvironment.Engine.ResourceManager.GetIcon(typeof (IconHelper), "PELTELOR.ElreVia.VisualElem.Resources.VarSmall.ico");
		}
	}

	#endregion

}
