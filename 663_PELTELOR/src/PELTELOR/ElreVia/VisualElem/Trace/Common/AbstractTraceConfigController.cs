using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualElem.Trace.Common
{
    #region AbstractTraceConfigController

    /// <summary>
    /// Shared implementations of controllers which want to implement <cref name="ITraceConfigController" /> and <cref name="IControllerResizeContainer2" />.
    /// </summary>
    internal abstract class AbstractTraceConfigController
    {
        protected int _iProjectHandle;
        protected Guid _gdApplication;
        protected Guid _gdVisualization;
        protected IVisualizationStyle _visualizationStyle;
        bool _bAllowPointers;
        ElreVia.Core.Objects.IEditor _owningEditor;
        protected ElreVia.DataSourcesObject.IDataSourceObject _dataSource; // can be null
        string _stDataSourceName;

        /// <summary>
        /// Contains Pointer, so a category built from this list reports pointers as allowed.
        /// </summary>
        protected static readonly TypeClass[] s_PrimitiveTypeClasses = new TypeClass[] { 
            TypeClass.Bool,   TypeClass.Bit,     TypeClass.Byte,     TypeClass.Word,      TypeClass.DWord,     TypeClass.LWord,  TypeClass.SInt,
            TypeClass.Int,    TypeClass.DInt,    TypeClass.LInt,     TypeClass.USInt,     TypeClass.UInt,      TypeClass.UDInt,  
            TypeClass.ULInt,  TypeClass.Real,    TypeClass.LReal,    TypeClass.Time,      TypeClass.Date,      TypeClass.DateAndTime,
            TypeClass.TimeOfDay, TypeClass.Pointer, TypeClass.Reference, TypeClass.Subrange, TypeClass.Enum, TypeClass.LTime,
            TypeClass.LDate,  TypeClass.LDateAndTime, TypeClass.LTimeOfDay
        };

        /// <summary>
        /// Bool plus the integral types. Bit and the floating, time and date types are not accepted
        /// as conditions.
        /// </summary>
        protected static readonly TypeClass[] s_AllowedConditionTypeClasses = new TypeClass[] {
            TypeClass.Bool,   TypeClass.Byte,   TypeClass.Word,    TypeClass.DWord, TypeClass.LWord, TypeClass.SInt,  TypeClass.Int,
            TypeClass.DInt,   TypeClass.LInt,   TypeClass.USInt,   TypeClass.UInt,  TypeClass.UDInt, TypeClass.ULInt
        };

        /// <summary>
        /// Integral types only. Bool and Bit are excluded.
        /// </summary>
        protected static readonly TypeClass[] s_IntegralPrimitiveTypes = new TypeClass[] {
            TypeClass.Byte,   TypeClass.Word,    TypeClass.DWord, TypeClass.LWord, TypeClass.SInt,  TypeClass.Int,
            TypeClass.DInt,   TypeClass.LInt,    TypeClass.USInt, TypeClass.UInt,  TypeClass.UDInt, TypeClass.ULInt
        };

        internal AbstractTraceConfigController(int iProjectHandle, Guid gdApplication, Guid gdVisualization, ElreVia.DataSourcesObject.IDataSourceObject dataSource)
        {
            _iProjectHandle = iProjectHandle;
            _gdApplication = gdApplication;
            _gdVisualization = gdVisualization;
            _dataSource = dataSource;
            string stVisualizationName = null;
            // Only the style is kept. The visualization name is not used.
            _visualizationStyle = Utils.GetVisualizationStyle(iProjectHandle, gdVisualization, out stVisualizationName);
        }

        internal void SetOwningEditor(ElreVia.Core.Objects.IEditor editor)
        {
            _owningEditor = editor;
        }

        /// <summary>
        /// Does nothing until SetOwningEditor has been given an editor. The returned object is not
        /// used.
        /// </summary>
        protected void RetrieveModifiableObjectOfOwningEditor()
        {
            if (_owningEditor != null)
            {
                _owningEditor.GetObjectToModify();
            }
        }

        protected abstract IInputAssistantCategory[] IntellisenseCategories { get; }

        /// <summary>
        /// Creates a new input category which is setup to show variables.
        /// </summary>
        /// <param name="stCategoryName">The name which should be displayed for this category in the combobox that allows to switch input categories.</param>
        /// <param name="allowedTypeClasses">Primitive types which should be displayed in our own category. Pointers and Complex types are handled separately.</param>
        /// <param name="eventHandler">The event to which we need to subscribe to determine which variables are user selectable.</param>
        /// <param name="bAllowPointers">True if pointers are allowed for <paramref name="allowedTypeClasses"/>.</param>
        /// <returns>The custom input category.</returns>
        protected IVariablesInputAssistantCategory CreateVarInputCategory(string stCategoryName, TypeClass[] allowedTypeClasses, AcceptVariableEventHandler eventHandler, out bool bAllowPointers)
        {
            // -1 means Pointer is not in the list. This only reports the result, so the caller
            // must pass it to AllowPointers for OnInputAssistantVariable to use it.
            bAllowPointers = (-1 != Fun.FindFirstEqIdx(TypeClass.Pointer, allowedTypeClasses));

            // create a category to filter some variables
            IVariablesInputAssistantCategory category = APEnvironment.CreateVariablesInputAssistantCategory();
            category.Name = stCategoryName;
            category.CallbackVariable = eventHandler;
            category.typeClasses = allowedTypeClasses;
            category.SetFlag(CategoryFlags.NoItemsIfNoVariables, false);

            return category;
        }

        /// <summary>
        /// Creates an empty input category that shows only parameters.
        /// </summary>
        /// <returns>The custom input category.</returns>
        protected IInputAssistantCategory CreateParamInputCategory()
        {
            // create a category to filter trace parameters
            INamedInputAssistantCategory category = (INamedInputAssistantCategory)APEnvironment.CreateParameterInputAssistantCategory();
            category.Name = Strings.TraceParameterCategory;
            return category;
        }

        /// <summary>
        /// Indicates if pointers are allowed to be traced.
        /// This might be set by calling code.
        /// </summary>
        protected bool AllowPointers
        {
            set { _bAllowPointers = value; }
        }

        /// <summary>
        /// This handles AcceptVariableEventHandler events since _allowPointers can be checked directly.
        /// </summary>
        /// <param name="pcc">The precompile context that identifies the object on which the input assistant was triggered.</param>
        /// <param name="signature">the variable list signature that contains the variable. This is mostly the same as signTopLevel.GetEntry(variable.Id).</param>
        /// <param name="variable">The variable to which this event is applicable.</param>
        /// <param name="signTopLevel">the signature of the object identified by pcc. That is, all variables you can reach from there.</param>
        /// <param name="signCurrent">The signature of the current context (acc) that leads to the variable.</param>
        /// <returns>True if <paramref name="variable"/> is eligible, false if traces can't be attached to variables of the type <paramref name="variable"/> is declared with.</returns>
        protected bool OnInputAssistantVariable(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            // _stDataSourceName is captured in LauchInputAssistant. When set, only variables whose
            // top-level signature has that name, compared case-insensitively, are offered. Null
            // means no data source filter.
            if (_stDataSourceName != null && !_stDataSourceName.Equals(signTopLevel.OrgName, StringComparison.OrdinalIgnoreCase))
                return false;

            ISignature sign4Hiding = Utilities.GetSignatureForVariable(signature, variable);
            if (APEnvironment.LanguageModelMgr.IsHiddenVariable((ISignature6)sign4Hiding, variable, GUIHidingFlags.HightLevelFblInst))
            {
                // We don't want to see pragmas or variables hidden by pragmas.
                return false;
            }

            // _bAllowPointers is set by the calling method and indicates which filter is to be used: primitve only or primitve and one-level pointers.
            return _bAllowPointers || !(variable.Type is IPointerType);
        }

        /// <summary>
        /// This method provides the items to generate an input assistant.
        /// </summary>
        /// <param name="stAccessPath">access path to item</param>
        /// <param name="icons">OUT parameter: item icons</param>
        /// <param name="texts">OUT parameter: texts</param>
        /// <param name="descriptions">OUT parameter: descriptions</param>
        /// <param name="bIncludeKeywordsIfAppropriate">OUT parameter: include keywords?</param>
        protected void IntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // create a list of items with icons and texts and descriptions:
            bIncludeKeywordsIfAppropriate = false; // we don't want to see Types or other uninteresting stuff, just our primitive types.

            IIntelliSenseBuilder isb = APEnvironment.CreateIntelliSenseBuilder();
            isb.Categories = IntellisenseCategories;
            // Unselectable items without subitems are dropped before the arrays are sized, so all
            // three arrays have the filtered count.
            IList<IInputAssistantItem> items = GetSelectable(isb.GetItems(stAccessPath, _iProjectHandle, _gdApplication));
            int iItemCount = items.Count;
            icons        = new System.Drawing.Icon[iItemCount];
            texts        = new string[iItemCount];
            descriptions = new string[iItemCount];
            for (int i = 0; i != iItemCount; ++i)
            {
                IInputAssistantItem2 item = items[i] as IInputAssistantItem2;
                icons[i] = item.Icon;
                texts[i] = item.Name;
                // A null comment becomes an empty string, so descriptions never hold null.
                if (item.Comment == null)
                    descriptions[i] = string.Empty;
                else
                    descriptions[i] = item.Comment;
            }
        }

        protected string LauchInputAssistant(System.Windows.Forms.IWin32Window owner, IInputAssistantCategory[] inputAssistantCategories)
        {
            // The name must be captured before Invoke, because OnInputAssistantVariable reads it
            // while the assistant is open.
            if (_dataSource == null)
            {
                _stDataSourceName = null;
            }
            else
            {
                _stDataSourceName = ((ElreVia.Core.Objects.IObject)_dataSource).MetaObject.Name;
            }

            return APEnvironment.CreateInputAssistantService().Invoke(inputAssistantCategories, null, null, null, null, null, _iProjectHandle, _gdApplication, owner);
        }

        /// <summary>
        /// Filteres a list to remove all unselectable items unless the item has subitems.
        /// </summary>
        /// <param name="items">Item to filter.</param>
        /// <returns>List containg only items the user is allowed to select or that have subitems.</returns>
        static IList<IInputAssistantItem> GetSelectable(IEnumerable<IInputAssistantItem> items)
        {
            List<IInputAssistantItem> filteredItems = new List<IInputAssistantItem>();

            foreach (IInputAssistantItem item in items)
            {
                // Items with subitems stay even when not selectable, so the user can still expand
                // into them.
                if(item.Selectable || item.GetItems().Length > 0)
                    filteredItems.Add(item);
            }

            return filteredItems;
        }

        /// <summary>
        /// Checks if a variable can be traced.
        /// This cares about errors like unknown variables, the use of pointers or references, unicode identifiers
        /// and properties without a suitable monitoring attribute.
        /// </summary>
        /// <param name="stVarName">The variable which has to be checked.</param>
        /// <param name="t">OutParam. Type of the variable.</param>
        /// <param name="stErrorMsg">OutParam. Error message. You may show this to the user.</param>
        /// <param name="bUnicodeIdentifier">OutParam. true if the failure is because the variable has a unicode identifier.</param>
        /// <returns>True if traces are allowed to be used on the variable.</returns>
        protected bool IsTraceVariable(string stVarName, out IType t, out string stErrorMsg, out bool bUnicodeIdentifier)
        {
            t = null;
            bUnicodeIdentifier = false;

            // Only the exact empty string is caught here. Any other text goes on to resolution.
            if (stVarName == string.Empty)
            {
                stErrorMsg = Strings.Trace_EmptyTriggerVariable;
                return false;
            }

            IIECExprInfo ieci = APEnvironment.TypeHelper.GetIECExprInfo(stVarName, _gdApplication);
            // Checks run in this order: unresolved name, pointer or reference, unicode identifier,
            // property attribute. t stays null on every failure.
            if (ieci == null || ieci.Var == null || ieci.Type is IPointerType || ieci.Type is IReferenceType) // only resolved variables, no pointers or references
            {
                stErrorMsg = Strings.NotATraceVariable;
                return false;
            }

            if(ieci.Var.GetFlag(VarFlag.Unicode))
            {
                stErrorMsg = Strings.NotATraceVariableUnicode;
                bUnicodeIdentifier = true;
                return false;
            }

            string stMonitorAttrType  = CompileAttributes.ATTRIBUTE_MONITORING;
            string stMonitorAttrValue = CompileAttributes.ATTRIBUTEVALUE_VARIABLE;
            string stMonitorAttrCall  = CompileAttributes.ATTRIBUTEVALUE_CALL;
            if (ieci.IsProperty) // properties need a monitoring attribute
            { 
                // A property passes only if its monitoring attribute is present and set to the
                // variable or call value.
                if(!ieci.Var.HasAttribute(stMonitorAttrType) || (ieci.Var.GetAttributeValue(stMonitorAttrType) != stMonitorAttrValue && ieci.Var.GetAttributeValue(stMonitorAttrType) != stMonitorAttrCall))
                {
                    stErrorMsg = Strings.MonitoringAttributeMissing;
                    return false;
                }
            }

            // t and an empty message are set only on success.
            t = ieci.Type;
            stErrorMsg = string.Empty;
            return true;
        }

        protected ESignal DetermineSignal(string stItem)
        {
            ESignal eSignal = ESignal.Variable;
            // Parameter locations map to Parameter. Everything else, including unknown names, is
            // treated as Variable.
            if(APEnvironment.ParamHelper.IsParamLoc(stItem))
            {
                eSignal = ESignal.Parameter;
            }

            return eSignal;
        }
    }

    #endregion
}
