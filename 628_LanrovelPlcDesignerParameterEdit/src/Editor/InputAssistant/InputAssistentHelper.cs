/*
 * Builds input-assistant categories for choosing variables, opens the assistant dialog, and
 * connects a single-line IEC editor to an IntelliSense callback. Each category provider sets
 * flags, the shared type-class list and the base-variable filter on one category. The result goes
 * either to CallElreviaBaseVariableInputAssistant, which opens the assistant service on the
 * primary project, or to CreateIECEditor, which stores it in an IntelliSenseCB. The FB/DUT
 * instance selector builds its own category with signature and variable filters. IntelliSenseCB
 * turns the typed access path into parallel icon, name and description arrays for the editor's
 * completion list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant
{
    partial class InputAssistentHelper
    {
        /// <summary>
        /// Uses the platform's standard variables category with multi-element items and the
        /// only-data-sources restriction switched off. A variable is listed only when
        /// AcceptEventHandlerBaseVariableMethod accepts it. The casts assume the created category
        /// also implements IInputAssistantCategory2.
        /// </summary>
        static public IInputAssistantCategory[] InputBaseVariableCategoryProvider()
        {
            IVariablesInputAssistantCategory category = APEnvironment.CreateVariablesInputAssistantCategory();
            ((IInputAssistantCategory2)category).SetFlag(CategoryFlags.cfWithMultiElementItems, false);
            category.CallbackVariable = AcceptEventHandlerBaseVariableMethod;
            category.typeClasses = arrayTypeClassesBaseVariable;
            ((IInputAssistantCategory2)category).SetFlag(CategoryFlags.cfOnlyDataSources, false);

            return new IInputAssistantCategory[] { category };
        }

        /// <summary>
        /// These are the type classes a base variable may have. All three providers use this array
        /// as the category's typeClasses, and AcceptEventHandlerBaseVariableMethod uses it as its
        /// filter list.
        /// </summary>
        private static TypeClass[] arrayTypeClassesBaseVariable = { TypeClass.Bool, TypeClass.Byte, TypeClass.Word,
            TypeClass.DWord, TypeClass.LWord, TypeClass.SInt, TypeClass.Int, TypeClass.DInt, TypeClass.LInt,
            TypeClass.USInt, TypeClass.UInt, TypeClass.UDInt, TypeClass.ULInt, TypeClass.Real, TypeClass.LReal,
            TypeClass.String, TypeClass.Array};

        /// <summary>
        /// Same configuration as InputBaseVariableCategoryProvider, but with
        /// LanrovelDutVariableInputAssistantCategory. Its items are the variables of the signature
        /// that declares the edited object's name, and it needs no cast because it has SetFlag
        /// itself.
        /// </summary>
        static public IInputAssistantCategory[] InputDutVariableCategoryProvider()
        {
            LanrovelDutVariableInputAssistantCategory category = new LanrovelDutVariableInputAssistantCategory();
            category.SetFlag(CategoryFlags.cfWithMultiElementItems, false);
            category.CallbackVariable = AcceptEventHandlerBaseVariableMethod;
            category.typeClasses = arrayTypeClassesBaseVariable;
            category.SetFlag(CategoryFlags.cfOnlyDataSources, false);

            return new IInputAssistantCategory[] { category };
        }

        /// <summary>
        /// Variant of InputDutVariableCategoryProvider: the DUT variables category with the same
        /// flags, callback and type classes.
        /// </summary>
        static public IInputAssistantCategory[] InputDutVariableCategoryProvider2()
        {
            var category = new LanrovelDutVariableInputAssistantCategory();
            category.SetFlag(CategoryFlags.cfWithMultiElementItems, false);
            category.CallbackVariable = AcceptEventHandlerBaseVariableMethod;
            category.typeClasses = arrayTypeClassesBaseVariable;
            category.SetFlag(CategoryFlags.cfOnlyDataSources, false);

            return new IInputAssistantCategory[] { category };
        }

        /// <summary>
        /// Opens the input assistant with the given categories for the primary project and the
        /// given object, passing null for every other argument. It returns whatever string the
        /// service's Invoke returns.
        /// </summary>
        static public string CallElreviaBaseVariableInputAssistant(Guid objectGuid, IInputAssistantCategory[] categories)
        {    
            var inputAssistantService = APEnvironment.CreateInputAssistantService();

            int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            return inputAssistantService.Invoke(categories,
                null, null, null, null, null, handle, objectGuid, null);
        }
        
        /// <summary>
        /// Lets the user pick a program or function-block variable whose original type is
        /// user-defined. The two callbacks assigned below decide which signatures and variables are
        /// listed, and guidAppl is passed as the object Guid on the primary project.
        /// </summary>
        static public string SelectFbOrDutInstanceFromInputAssistant(Guid guidAppl)
        {
                IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
                IVariablesInputAssistantCategory cat1 = APEnvironment.CreateVariablesInputAssistantCategory();
                cat1.CallbackSignature = AcceptSignatureEventHandlerSelectDbOrDutInstance;
                cat1.CallbackVariable = AcceptVariableEventHandlerSelectDbOrDutInstance;

                int handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                return inputAssistantService.Invoke(new IInputAssistantCategory[] { cat1 }, null, null, null, null, null, handle, guidAppl, null);
        }

        /// <summary>
        /// Offers a variable as a parameter's base variable when its type is one of the elementary
        /// type classes a parameter can have (arrayTypeClassesBaseVariable).
        /// </summary>
        static private bool AcceptEventHandlerBaseVariableMethod(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
            => variable?.Type != null && Array.IndexOf(arrayTypeClassesBaseVariable, variable.Type.Class) >= 0;

        /// <summary>
        /// Only programs and function blocks are offered, the places where an instance of a
        /// function block or structure can be declared.
        /// </summary>
        static private bool AcceptSignatureEventHandlerSelectDbOrDutInstance(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent)
            => signature != null && (signature.POUType == Operator.Program || signature.POUType == Operator.FunctionBlock);

        /// <summary>
        /// A variable is offered only when it passes every check below in order; the first failing
        /// check returns false.
        /// </summary>
        static private bool AcceptVariableEventHandlerSelectDbOrDutInstance(IPreCompileContext pcc, ISignature signature, IVariable variable, ISignature signTopLevel, ISignature signCurrent)
        {
            // Variables reached through a top-level signature named IOCONFIG_GLOBALS are never
            // offered; the name is compared in upper case, so any letter case matches. When
            // signTopLevel is null the comparison is false and the checks continue.
            if (signTopLevel?.Name.ToUpper() == "IOCONFIG_GLOBALS")
                return false;

            // Rejects variables not declared in a program or function block. It also rejects
            // variables whose original type is not user-defined, such as INT or BOOL.
            if (((signature.POUType != Operator.Program) && (signature.POUType != Operator.FunctionBlock)) || (!(variable.OriginalType is IUserdefType)))
                return false;

            // Rejects the variable when the type-info lookup for it in its declaring signature
            // yields no entries.
            if (Model.SignatureHelper.GetTypeInfo(null, pcc, signature.ObjectGuid, signature.OrgName, variable.OrgName).Count == 0)
                return false;

            // Any attribute containing "LanrovelParamInst" (case-sensitive) excludes the variable.
            foreach (string attr in variable.Attributes)
            {
                if (attr.IndexOf("LanrovelParamInst", StringComparison.Ordinal) != -1)
                    return false;
            }

            // Reached only when no attribute of the variable contained the marker text.
            return true;
        }

        /// <summary>
        /// Builds a single-line IEC editor that fills the given panel and reports text changes
        /// through the textChanged handler.
        /// </summary>
        public static ISingleLineIECTextEditor6 CreateIECEditor(IMetaObject mo, Panel panel, EventHandler textChanged, 
            bool bEnableIntelliSense, IInputAssistantCategory[] getIntelliSenseCategories)
        {
            ISingleLineIECTextEditor8 imecTextEditor = APEnvironment.CreateSingleLineIecTextEditor();
            imecTextEditor.ConsiderIntelliSenseOptions = true;
            // The editor takes none of Enter, Tab or Escape.
            imecTextEditor.AcceptsEnter = false;
            imecTextEditor.AcceptsTab = false;
            imecTextEditor.AcceptsEscape = false;
            // No categories are set on the editor itself. When IntelliSense is enabled, completion
            // items come only from the callback registered below.
            imecTextEditor.InputAssistantCategories = new IInputAssistantCategory[0];

            imecTextEditor.Font = panel.Font;
            imecTextEditor.BackColor = panel.BackColor;
            imecTextEditor.ForeColor = panel.ForeColor;
            imecTextEditor.Text = "";

            if (bEnableIntelliSense)
            {
                // The third argument is always true, so the callback prefixes every non-empty
                // access path with the object's name before resolving it.
                IntelliSenseCB cb = new IntelliSenseCB(mo, getIntelliSenseCategories, true);
                imecTextEditor.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(cb.Callback));
            }

            imecTextEditor.Control.Dock = DockStyle.Fill;

            imecTextEditor.TextChanged += textChanged;

            // The panel turns white and gets one pixel of top padding, so a one-pixel strip of
            // panel stays visible above the docked editor.
            panel.BackColor = Color.White;
            panel.DockPadding.Top = 1;
            panel.Controls.Add(imecTextEditor.Control);

            return imecTextEditor;
        }

        /// <summary>
        /// Holds the object, the categories and the structured-type flag for one editor, and
        /// answers that editor's IntelliSense requests.
        /// </summary>
        private class IntelliSenseCB
        {
            IMetaObject m_mo;
            IInputAssistantCategory[] m_getCategories;
            bool m_objectIsStructuredType;

            public IntelliSenseCB(IMetaObject mo, IInputAssistantCategory[] getCategories, bool objectIsStructuredType)
            {
                this.m_mo = mo;
                this.m_getCategories = getCategories;
                this.m_objectIsStructuredType = objectIsStructuredType;
            }

            /// <summary>
            /// Fills the three output arrays in parallel, so index i of each array describes the
            /// same item. Keywords are never requested.
            /// </summary>
            public void Callback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions,
                     out bool bIncludeKeywordsIfAppropriate)
            {
                bIncludeKeywordsIfAppropriate = false;

                IInputAssistantItem[] items = new IInputAssistantItem[0];

                // When nothing is typed, or only a dot, the builder's items for the whole object
                // are used without matching against sub-elements.
                if (stAccessPath == null || stAccessPath.Trim().Length == 0 || stAccessPath == ".")
                {
                    IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
                    builder.Categories = this.m_getCategories;

                    items = builder.GetItems(stAccessPath, m_mo.ProjectHandle, m_mo.ObjectGuid);
                }
                else
                {
                    IPreCompileContext preCompileContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
                    FindSubelementsFlags flags = FindSubelementsFlags.valueNoMultielement;
                    flags = FindSubelementsFlags.valueNoMultielement | FindSubelementsFlags.MEOnlyDataSources;

                    // A leading dot is dropped, so ".speed" becomes "speed"; the builder receives
                    // this trimmed path.
                    string stSearchPath = stAccessPath;
                    if (stSearchPath.StartsWith("."))
                        stSearchPath = stSearchPath.Substring(1);


                    Guid applGuid = Helper.GetApplicationGuid(m_mo.ProjectHandle, m_mo.ObjectGuid);
                    bool bFoundTypeDecl = false;

                    // For an object named Axis and the input ".speed", FindSubelements resolves
                    // "Axis.speed".
                    if (this.m_objectIsStructuredType)
                        stAccessPath = m_mo.Name + "." + stSearchPath;

                    var subElementInfos = preCompileContext.FindSubelements(applGuid, stAccessPath, flags, out bFoundTypeDecl);

                    // When FindSubelements returns null, items stays empty and the completion list
                    // is empty.
                    if (subElementInfos != null)
                    {
                        IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
                        builder.Categories = this.m_getCategories;

                        items = builder.GetItems(stSearchPath, m_mo.ProjectHandle, m_mo.ObjectGuid);

                        List<IInputAssistantItem> lst = new List<IInputAssistantItem>();
                        // For each sub-element in order, keeps the first builder item whose name
                        // equals the sub-element's name, ignoring case. A sub-element with no
                        // matching item adds nothing, so the result follows sub-element order.
                        for (int ii = 0; ii < subElementInfos.Length; ii++)
                        {
                            foreach (IInputAssistantItem item in items)
                            {
                                if (String.Equals(item.Name, subElementInfos[ii].Name, StringComparison.OrdinalIgnoreCase))
                                {
                                    lst.Add(item);
                                    break;
                                }
                            }
                        }
                        items = lst.ToArray();
                    }
                }

                // Drops items that are neither selectable nor have any child items.
                IList<IInputAssistantItem> selectableItems = GetSelectable(items);


                int count = selectableItems.Count;

                icons = new Icon[count];
                texts = new string[count];
                descriptions = new string[count];

                for (int i = 0; i != count; i++)
                {
                    IInputAssistantItem2 inputAssistantItem2 = selectableItems[i] as IInputAssistantItem2;
                    icons[i] = inputAssistantItem2.Icon;
                    texts[i] = inputAssistantItem2.Name;

                    // A missing comment becomes an empty description, so no entry in the
                    // descriptions array is null.
                    if (inputAssistantItem2.Comment != null)
                        descriptions[i] = inputAssistantItem2.Comment;
                    else
                        descriptions[i] = "";
                }
            }

            /// <summary>
            /// Returns an empty list for null input. An item is kept when it is selectable or when
            /// GetItems returns at least one child for it.
            /// </summary>
            private static IList<IInputAssistantItem> GetSelectable(IEnumerable<IInputAssistantItem> items)
            {
                List<IInputAssistantItem> filteredItems = new List<IInputAssistantItem>();
                if (items == null)
                    return filteredItems;

                foreach (IInputAssistantItem item in items)
                {
                    if (!item.Selectable && item.GetItems().Length == 0)
                        continue;
                    else
                        filteredItems.Add(item);
                }
                return filteredItems;
            }
        }
    }
}
