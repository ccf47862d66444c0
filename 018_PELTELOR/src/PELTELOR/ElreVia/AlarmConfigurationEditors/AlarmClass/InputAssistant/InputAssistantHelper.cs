/*
 * Supplies the input assistant categories and variable filters used when editing alarm class
 * notifiables, deactivation variables and additional parameters. InputAssistantHelper builds
 * category arrays whose variables category is wired to one of its private callbacks, and each
 * callback decides for each variable whether it is accepted. VariableNotifiableRValueCategory adds
 * the STATE and ALARM placeholders, built as PlaceholderInputAssistantItem objects. It does so
 * only when the model's selected notifiable is a variable notifiable with an LValue set. The
 * function block instance callback caches all precompiled signatures by name and walks a function
 * block's base chain looking for an IAlarmNotifiable implementation;
 * FunctionblockInstanceLaunchInputAssistant clears that cache.
 */
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.InputAssistant
{
	/// <summary>
	/// Reads the model's current selection on every GetItems call, so the offered items follow the
	/// selection.
	/// </summary>
	internal sealed class VariableNotifiableRValueCategory : IInputAssistantCategory
	{
		private IAlarmClassObjectModel _alarmClassObjectModel;
		internal VariableNotifiableRValueCategory(IAlarmClassObjectModel alarmClassObjectModel)
		{
			_alarmClassObjectModel = alarmClassObjectModel;
		}

		#region IInputAssistantCategory Member
		public string Name
		{
			get
			{
				return Strings.PlaceholderCategory_Name;
			}
			// The value is discarded, so Name always returns the resource string.
			set
			{
			}
		}

		public bool EnableStructuredView
		{
			get
			{
				return false;
			}
		}

		public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
		{
               IInputAssistantItem[] aStaticItems = null;

               // If nothing is selected, the selection is not an IVariableNotifiable, or its
               // LValue is empty, the method returns null rather than an empty array.
               if (_alarmClassObjectModel.SelectedAlarmNotifiable != null)
               {
                   IVariableNotifiable variableNotifiable = _alarmClassObjectModel.SelectedAlarmNotifiable as IVariableNotifiable;
                    if (variableNotifiable != null && !string.IsNullOrEmpty(variableNotifiable.LValue))
                   {
                       aStaticItems = new IInputAssistantItem[]{
									new PlaceholderInputAssistantItem("STATE", Strings.PlaceholderStateDocumentation_Text),
									new PlaceholderInputAssistantItem("ALARM", Strings.PlaceholderAlarmDocumentation_Text)
                       };
                   }
               }
			return aStaticItems;
		}
		#endregion
	}

	/// <summary>
	/// Item that inserts a fixed placeholder word; it has no type, children or comment.
	/// </summary>
	internal sealed class PlaceholderInputAssistantItem : IInputAssistantItem2, IInputAssistantItem, IInputAssistantItemSupportsDocumentation
	{
		private string _stPlaceholder;
		private string _stDocumentation;

		internal PlaceholderInputAssistantItem(string stPlaceholder, string stHtmlDocumentation)
		{
			_stPlaceholder = stPlaceholder;
			_stDocumentation = stHtmlDocumentation;
		}

		#region IInputAssistantItem Member

		public System.Drawing.Icon Icon
		{
			get
			{
				return PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Utils.GetIcon("Placeholder");
			}
		}

		public string Name
		{
			get
			{
				return _stPlaceholder;
			}
		}

		public string QualifiedName
		{
			get
			{
				return Name;
			}
		}

		public string Type
		{
			get
			{
				return null;
			}
		}

		public string HtmlDocumentation
		{
			get
			{
				// The text passed in as HTML documentation is exposed through Documentation, not
				// through this property.
				return null;
			}
		}

		public bool Selectable
		{
			get
			{
				return true;
			}
			// Assignments are ignored; the item stays selectable.
			set
			{
			}
		}

		public IInputAssistantItem[] GetItems()
		{
			return new IInputAssistantItem[0];
		}
		#endregion

        #region IInputAssistantItem2

		public string Comment
		{
			get { return null; }
		}

		public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
		{
			// The first item registered under a name wins; a later item with the same name does
			// not replace it.
			if (!items.ContainsKey(Name))
			{
				items[Name] = this;
			}
		}

		#endregion

		#region IInputAssistantItemSupportsDocumentation Members

		public string Documentation
		{
			get { return _stDocumentation; }
		}

		public System.Collections.Generic.IEnumerable<IDocumentationItem> InputsOutputs
		{
			get { return null; }
		}

		#endregion IInputAssistantItemSupportsDocumentation Members
	}

	internal sealed class InputAssistantHelper : IInputAssistantCategoriesProvider
	{
		private Dictionary<string, ISignature> _signatures = null;

		#region IInputAssistantCategoryProvider Members

		/// <summary>
		/// ICallNotifiable is tested first, so an object that implements both interfaces gets the
		/// function block category; any other object yields null.
		/// </summary>
		public IInputAssistantCategory[] GetCategories(object distingguishingObject)
		{
			IInputAssistantCategory[] aReturn = null;

			if (distingguishingObject is ICallNotifiable)
			{
				aReturn = CallNotifiableFBInstanceCategory;
			}
			else if (distingguishingObject is IVariableNotifiable)
			{
				aReturn = GeneralExpressionRValueCategory;
			}

			return aReturn;
		}
		#endregion

		#region private class members / properties
		/// <summary>
		/// Input assistant categories for variable notifiable left hand sides.
		/// </summary>
		internal static IInputAssistantCategory[] VariableNotifiableLValueCategory
		{
			get
			{
				// The variables category uses the left-hand-side filter, and the second slot lists
				// POUs.
				IInputAssistantCategory[] aReturn = new IInputAssistantCategory[2];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnVariableNotifiableLValueInputAssistantCallback);
				aReturn[0] = variables;

				aReturn[1] = APEnvironment.CreatePOUsInputAssistantCategory();

				return aReturn;
			}
		}
		/// <summary>
		/// Input assistant categories for variable notifiable right hand sides.
		/// </summary>
		internal static IInputAssistantCategory[] GeneralExpressionRValueCategory
		{
			get
			{
				// Holds variables, POUs, ST keywords and conversion operators in that order; the
				// variables category uses the right-hand-side filter.
				IInputAssistantCategory[] aReturn = new IInputAssistantCategory[4];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnVariableNotifiableRValueInputAssistantCallback);
				aReturn[0] = variables;

				aReturn[1] = APEnvironment.CreatePOUsInputAssistantCategory();
				aReturn[2] = APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory();
				aReturn[3] = APEnvironment.CreateConversionOperatorsInputAssistantCategory();

				return aReturn;
			}
		}

        internal static IInputAssistantCategory[] GetVariableNotifiableRValueCategory(IAlarmClassObjectModel alarmClassObjectModel)
        {
            // Holds the same four categories as GeneralExpressionRValueCategory, plus the
            // placeholder category as the fifth entry.
            IInputAssistantCategory[] aReturn = new IInputAssistantCategory[5];

            IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
            variables.CallbackVariable = new AcceptVariableEventHandler(OnVariableNotifiableRValueInputAssistantCallback);
            aReturn[0] = variables;

            aReturn[1] = APEnvironment.CreatePOUsInputAssistantCategory();
            aReturn[2] = APEnvironment.CreateSTImplementationKeywordsInputAssistantCategory();
            aReturn[3] = APEnvironment.CreateConversionOperatorsInputAssistantCategory();
            aReturn[4] = new VariableNotifiableRValueCategory(alarmClassObjectModel);

            return aReturn;
        }
        internal static IInputAssistantCategory[] GetVariableNotifiableIntelliSenseCategory(IAlarmClassObjectModel alarmClassObjectModel)
        {
            return GetVariableNotifiableRValueCategory(alarmClassObjectModel);
        }

		/// <summary>
		/// Input assistant categories for functionblock instance of on-ExpressionBinding.
		/// </summary>
		internal IInputAssistantCategory[] CallNotifiableFBInstanceCategory
		{
			// This is an instance property, unlike the others, because its callback uses this
			// instance's signature cache.
			get
			{
				IInputAssistantCategory[] aReturn = new IInputAssistantCategory[1];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnCallNotifiableFBInstanceInputAssistantCallback);
				aReturn[0] = variables;

				return aReturn;
			}
		}

		internal static IInputAssistantCategory[] CallNotifiableFBInstanceIntelliSenseCategory
		{
			get
			{
                return GeneralExpressionRValueCategory;
			}
		}

		/// <summary>
		/// Input assistant categories for deactivation variable.
		/// </summary>
		internal static IInputAssistantCategory[] DeactivationVariableCategory
		{
			get
			{
				IInputAssistantCategory[] aReturn = new IInputAssistantCategory[1];

				IVariablesInputAssistantCategory variables = APEnvironment.CreateVariablesInputAssistantCategory();
				variables.CallbackVariable = new AcceptVariableEventHandler(OnDeactivationVariableInputAssistantCallback);
				aReturn[0] = variables;

				return aReturn;
			}
		}
		internal static IInputAssistantCategory[] DeactivationVariableIntelliSenseCategory
		{
			get
			{
                return GeneralExpressionRValueCategory;
			}
		}

		/// <summary>
		/// Input assistant categories for AdditionalParameterAssignments which expect an structure to be assigned.
		/// </summary>
		internal static IInputAssistantCategory[] AdditionalParameterStructureAssignmentCategory
		{
			get
			{
				return GeneralExpressionRValueCategory;
			}
		}

		internal static IInputAssistantCategory[] AdditionalParameterStructureAssignmentIntelliSenseCategory
		{
			get
			{
                return GeneralExpressionRValueCategory;
			}
		}
		#endregion

		internal void FunctionblockInstanceLaunchInputAssistant()
		{
			// Clearing the cache makes the next function block callback rebuild it from the
			// current precompiled signatures.
			_signatures = null;
		}

		#region private helper methods for callbacks
		private static bool OnVariableNotifiableLValueInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			#region Check if variable should be shown
			// Applies the shared visibility check, then also rejects internal locals and
			// constants.
			if (!PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Utils.InputAssistantCallbackCheckShowVariable(signature, variable)) return false;
			#endregion
			if (variable.GetFlag(VarFlag.InternalLocal) || variable.GetFlag(VarFlag.Constant)) return false;
			
			return true;
		}

		private static bool OnVariableNotifiableRValueInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			#region Check if variable should be shown
			if (!PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Utils.InputAssistantCallbackCheckShowVariable(signature, variable)) return false;
			#endregion
			// Applies the same shared check as the left-hand side, but constants are accepted and
			// only internal locals are rejected.
			if (variable.GetFlag(VarFlag.InternalLocal)) return false;

			return true;
		}

		private bool OnCallNotifiableFBInstanceInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			int i = 0;

			// Built on first use after construction or after
			// FunctionblockInstanceLaunchInputAssistant, and kept until it is cleared again.
			if (_signatures == null)
			{
				ISignature[] sigs = APEnvironment.LanguageModelMgr.AllPrecompiledSignatures(true,true);

				// Keys compare without regard to case, and only the first signature for each
				// OrgName is kept; for FB_A followed by fb_a, only FB_A's entry remains.
				_signatures = new Dictionary<string, ISignature>(StringComparer.OrdinalIgnoreCase);
				if (sigs != null)
				{
					for (i = 0; i < sigs.Length; i++)  // because of Signature "conflicts"(library project contains FB and Local POU with equal names) we have to filter signature list
					{
						if (!_signatures.ContainsKey(sigs[i].OrgName))  //  we take only first signature and pass the others
							_signatures.Add(sigs[i].OrgName, sigs[i]);
					}
				}
			}

			#region Check if variable should be shown
			// Unlike the other callbacks, the shared visibility check is not applied here; only
			// internal locals and variables with the property attribute are rejected.
			if (variable.GetFlag(VarFlag.InternalLocal) ||
				variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY)) return false;
			#endregion
			IExpression baseExpr=null;

			// Example: a variable of type Lib.FB_B, where FB_B extends FB_A and only FB_A lists
			// IAlarmNotifiable. The first call returns false and sets baseExpr to FB_A. The loop
			// then finds FB_A in the cache, and the second call returns true.
			if (ImplementsIAlarmNotifiable(variable.Type.ToString(), out baseExpr)) return true; //if Fb implements IAlarmNotifiable otherwise check base class
			else
			{ 
				// The walk ends with false when a base name is not a cache key, or when
				// ImplementsIAlarmNotifiable leaves baseExpr null (no base type, or the signature
				// was not found).
				while (baseExpr != null)
				{	
					ISignature baseSignature= null;

					if (_signatures.TryGetValue(baseExpr.ToString() , out baseSignature))
					{
						if (ImplementsIAlarmNotifiable(baseExpr.ToString(), out baseExpr)) return true;
					}
					else
					{
						return false;
					}
				}
			}

			return false;
		}

		private static bool OnDeactivationVariableInputAssistantCallback(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
		{
			#region Check if variable should be shown
			if (!PELTELOR.ElreVia.AlarmConfigurationEditors.Common.Utils.InputAssistantCallbackCheckShowVariable(signature, variable)) return false;
			#endregion
			// Only variables whose type class is Bool are accepted.
			return (variable.Type.Class == TypeClass.Bool);
		}

		/// <summary>
		/// Looks up the type's signature by its last dotted segment, then scans its interface list.
		/// baseExpression is set from the signature before the interface check, so the caller can
		/// continue with the base type even when this returns false.
		/// </summary>
		private bool ImplementsIAlarmNotifiable(string stType, out IExpression baseExpression)
		{
			baseExpression = null;
			ISignature FBSign = null;

			string[] stSegments = stType.Split(new char[] { '.' });
			// "MyLibrary.MyFB" becomes "MyFB", and a name without dots stays as it is.
			stType = stSegments[stSegments.Length - 1];  // type has form MyLibrary.MyFB 

			// For an unknown type the result is false and baseExpression stays null, which ends
			// the caller's base walk.
			if (!_signatures.TryGetValue(stType , out FBSign)) return false;

			ISignature2 signature = FBSign as ISignature2;

			baseExpression = signature.BaseExpression; //get base type of FB

			bool bImplementsIAlarmNotifiable = false;
			if (signature.InterfaceExpressions != null && signature.InterfaceExpressions.Length != 0)
			{
				int i = 0;
				while (!bImplementsIAlarmNotifiable && i < signature.InterfaceExpressions.Length)
				{
					// Interface names are also compared by their last segment without regard to
					// case, so "Lib.IAlarmNotifiable" and "ialarmnotifiable" both match.
					string[] stIFaceName = signature.InterfaceExpressions[i].ToString().Split(new char[] { '.' });
					if ("IAlarmNotifiable".Equals(stIFaceName[stIFaceName.Length - 1], StringComparison.OrdinalIgnoreCase))
					{
						bImplementsIAlarmNotifiable = true;
					}
					else
					{
						i++;
					}
				}
			}
			return bImplementsIAlarmNotifiable;
		}
		#endregion
	}
}
