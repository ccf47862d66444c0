/*
 * Wraps one IVariable as an input-assistant entry. The constructor stores the variable, the
 * top-level signature and the selector, and computes the displayed type string once, putting
 * CONSTANT in front for constants. Icon and Documentation are worked out from the variable's flags
 * each time they are read, unless SetIcon or SetDocumentation stored an override first.
 * AddIntelliSenseItems either adds this item to a dictionary keyed by the name the user would
 * type, using a namespace- or GVL-qualified key when the short name is taken, or passes a dotted
 * path on to child items. FillChildren asks the selector's walker to fill those children from the
 * variable's type.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    internal class VariableInputAssistantItem : InputAssistantItemBase, IVariableInputAssistantItem
    {
        /// <summary>
        /// Icons picked by the Icon getter from the variable's declaration flags; input and output
        /// have their own resources, while all the other slots below point to Resources_VarSmall.
        /// </summary>
        internal static System.Drawing.Icon s_iconVarInput = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources.ResourcesEditor.Resources_VarInputSmall;

        internal static System.Drawing.Icon s_iconVarOutput = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources.ResourcesEditor.Resources_VarOutputSmall;

        internal static System.Drawing.Icon s_iconInOut = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources.ResourcesEditor.Resources_VarSmall;

        internal static System.Drawing.Icon s_iconStatic = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources.ResourcesEditor.Resources_VarSmall;

        internal static System.Drawing.Icon s_iconTemp = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources.ResourcesEditor.Resources_VarSmall;
        private static System.Drawing.Icon s_iconEnum = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources.ResourcesEditor.Resources_VarSmall;

        private static System.Drawing.Icon s_iconTransition = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources.ResourcesEditor.Resources_VarSmall;
        private static System.Drawing.Icon s_iconProperty = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources.ResourcesEditor.Resources_VarSmall;

        public static System.Drawing.Icon s_iconVar = Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.Resources.ResourcesEditor.Resources_VarSmall;
        /// <summary>
        /// Override set by SetIcon; when it is non-null, Icon returns it without looking at the
        /// variable.
        /// </summary>
        private System.Drawing.Icon _icon;
        /// <summary>
        /// Signature of the enclosing top-level declaration; GetFlag and GVLPrefix read its members
        /// and the constructor does not check it for null.
        /// </summary>
        private ISignature _signTopLevel;
        private IVariable _variable;
        /// <summary>
        /// Display type fixed in the constructor; if Common.GetTypeString gives "INT" for a
        /// constant, this holds "CONSTANT INT".
        /// </summary>
        private string _stType;
        private ISelector _selector;
        /// <summary>
        /// Set by SetDocumentation; a null or empty value makes GetDocumentation build the text
        /// instead.
        /// </summary>
        private string _stDocumentation;

        private ISelector Selector
        {
            get
            {
                return _selector;
            }
        }

        /// <summary>
        /// Read straight from the variable, which the constructor guarantees is non-null.
        /// </summary>
        public override string Comment
        {
            get
            {
                return _variable.Comment;
            }
        }

        public override string HtmlDocumentation
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The first matching case wins in the order input, output, in-out, static, temp,
        /// qualified, then property attributes, so a variable flagged both input and output shows
        /// the input icon.
        /// </summary>
        public override System.Drawing.Icon Icon
        {
            get
            {
                if (_icon != null)
                {
                    return _icon;
                }

                if (_variable == null)
                {
                    return null;
                }

                if (_variable.GetFlag(VarFlag.Input))
                {
                    return s_iconVarInput;
                }
                else if (_variable.GetFlag(VarFlag.Output))
                {
                    return s_iconVarOutput;
                }
                else if (_variable.GetFlag(VarFlag.InOut))
                {
                    return s_iconInOut;
                }
                else if (_variable.GetFlag(VarFlag.Static))
                {
                    return s_iconStatic;
                }
                else if (_variable.GetFlag(VarFlag.Temp))
                {
                    return s_iconTemp;
                }
                else if (_variable.GetFlag(VarFlag.Qualified))
                {
                    return s_iconEnum;
                }
                else if (_variable.HasAttribute(CompileAttributes.ATTRIBUTE_PROPERTY))
                {
                    if (_variable.HasAttribute(CompileAttributes.ATTRIBUTE_TRANSITION))
                    {
                        return s_iconTransition;
                    }
                    else
                    {
                        return s_iconProperty;
                    }
                }
                else
                {
                    return s_iconVar;
                }
            }
        }

        /// <summary>
        /// Eintrag ist auswählbar (z.B. der überdefinierte Implicit Converter in der ST_CallStatement
        /// darf nicht ausgewählt werden).
        /// </summary>
        private bool _bSelectable = true;
        public override bool Selectable
        {
            get
            {
                return _bSelectable;
            }
            set
            {
                _bSelectable = value;
            }
        }

        /// <summary>
        /// Returns the string computed in the constructor, including any CONSTANT prefix.
        /// </summary>
        public override string Type
        {
            get
            {
                return _stType;
            }
        }

        public override IDirectVariable Address
        {
            get
            {
                return _variable.Address;
            }
        }

        public IVariable Variable
        {
            get
            {
                return _variable;
            }
        }

        /// <summary>
        /// Returns the origin of a variable, e.g. the name of the embedded object. If <c>_stOrigin</c> is <c>null</c>,
        /// the current intelli-sense library path is returned
        /// </summary>
        public override string Origin
        {
            // An empty origin is treated the same as null, so both fall back to the library path
            // of the precompile context.
            get
            {
                if (string.IsNullOrEmpty(_stOrigin))
                {
                    return _iapcc.LibraryPath;
                }
                else
                {
                    return _stOrigin;
                }
            }
        }

        /// <summary>
        /// Only top-level items have a prefix, the original-case name of the top-level signature;
        /// with GetFlag as written here, that is the case only when the signature is a DUT.
        /// </summary>
        public override String GVLPrefix
        {
            get
            {
                if (GetFlag(ItemFlags.IS_TOP_LEVEL))
                {
                    return _signTopLevel.OrgName;
                }

                return null;
            }
        }

        /// <summary>
        /// Built again on each read by GetDocumentation unless an override was set.
        /// </summary>
        public string Documentation
        {
            get
            {
                return GetDocumentation();
            }
        }

        public IEnumerable<IDocumentationItem> InputsOutputs
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Only iapcc and variable are checked for null; the selector and top-level signature are
        /// stored as given, and bDynamic is only passed to the base constructor.
        /// </summary>
        public VariableInputAssistantItem(IAPreCompileContext iapcc,
                IVariable variable,
                string stName,
                string stQualifiedName,
                bool bSelectable,
                ISignature signTopLevel,
                ISelector selector,
                bool bDynamic
                ) : base(iapcc, stName, stQualifiedName, bDynamic)
        {
            if (iapcc == null)
            {
                throw new ArgumentNullException("pcc");
            }

            if (variable == null)
            {
                throw new ArgumentNullException("variable");
            }

            _selector = selector;
            _bSelectable = bSelectable;
            _signTopLevel = signTopLevel;

            _variable = variable;
            _stType = Common.GetTypeString(variable);

            if (_variable.GetFlag(VarFlag.Constant))
            {
                // Insert at index 0 puts the qualifier in front, so "INT" becomes "CONSTANT INT".
                _stType = _stType.Insert(0, "CONSTANT ");
            }
        }

        /// <summary>
        /// Replaces the generated documentation; passing null or an empty string brings generation
        /// back.
        /// </summary>
        internal void SetDocumentation(string stDocumentation)
        {
            _stDocumentation = stDocumentation;
        }

        /// <summary>
        /// Replaces the flag-based icon; passing null brings the flag-based choice back.
        /// </summary>
        internal void SetIcon(System.Drawing.Icon icon)
        {
            _icon = icon;
        }

        /// <summary>
        /// Existing entries in items are never overwritten, so the item added first under a key
        /// keeps it and a later item with the same name can only appear under a qualified key. A
        /// null path adds nothing.
        /// </summary>
        public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
        {
            if (stAccessPath == null)
            {
                return;
            }

            //if item string is empty or only a dot is written
            if (stAccessPath == string.Empty || stAccessPath == ".")
            {
                //add the variable with qualified name, if the variable can be qualified
                if (!items.ContainsKey(Name))
                {
                    // The short name is still free, so the item is keyed by its plain name.
                    items[Name] = this;
                }
                //if the variable is inherited from an interface or a gvl, add the variable with namespace qualified name
                else if (!string.IsNullOrEmpty(Namespace) || !string.IsNullOrEmpty(GVLPrefix))
                {
                    // The short name is taken, so a qualified key is built: Namespace "Lib",
                    // GVLPrefix "GVL" and Name "x" give "Lib.GVL.x", and with no namespace the key
                    // is "GVL.x".
                    string stItemName = string.Empty;

                    //namespace names are always accessed as prefix, even implicit namespaces
                    if (!string.IsNullOrEmpty(Namespace))
                    {
                        stItemName = Namespace + ".";

                        //only add GVLPrefix, if namespace was filled
                        if (!string.IsNullOrEmpty(GVLPrefix))
                        {
                            stItemName += GVLPrefix + ".";
                        }

                        stItemName += Name;
                    }
                    else   //namespace is empty, but GVLPrefix is not! Put GVLPrefix before variable name
                    {
                        stItemName = GVLPrefix + "." + Name;
                    }

                    //check if item already has namespace in contained dictionary. If it has, get the qualified name
                    string stOldItemName = string.Empty;
                    // The item that holds the short name gets a qualified name built from its own
                    // namespace, GVL prefix and name; if it is not an IInputAssistantItem4,
                    // stOldItemName stays empty.
                    IInputAssistantItem4 item = items[Name] as IInputAssistantItem4;

                    if (item != null)
                    {
                        stOldItemName = item.Namespace + ".";

                        IInputAssistantItem5 item5 = item as IInputAssistantItem5;

                        if (item5 != null)
                        {
                            if (!string.IsNullOrEmpty(item5.GVLPrefix))
                            {
                                // The stored entry's GVL prefix is appended to the old name.
                                stOldItemName += item5.GVLPrefix + ".";
                            }
                        }

                        stOldItemName += item.Name;
                    }

                    //add the variable with qualified name only if the item name with namespace does
                    //not exist in the hashtable 
                    if (!items.ContainsKey(stItemName) && stItemName != stOldItemName)
                    {
                        items[stItemName] = this;
                    }
                }
            }
            else
            {
                // Dotted path: for "fb.x" with Name "fb", the rest becomes "x"; for "fb." it
                // becomes "", and for plain "fb" it stays ".", and both of those make each child
                // add itself under its own name.
                string[] staAccessPath = stAccessPath.Split(new char[] { '.' });
                // Trailing index and dereference marks are stripped, so "arr[]" compares as "arr";
                // in that case the next branch passes the whole path, such as "arr[].x", to the
                // children unchanged.
                string stFirstPath = staAccessPath[0].TrimEnd(new char[] { '[', ']', '^' });
                string stRestPath = ".";

                //first item has a dot at th end. Stop here, and add the leftover path to children
                if (staAccessPath[0].ToUpper() == Name.ToUpper())
                {
                    if (staAccessPath.Length > 1)
                    {
                        stRestPath = stAccessPath.Remove(0, staAccessPath[0].Length + 1);
                    }
                }
                else if (Name.ToUpper() == stFirstPath.ToUpper())
                {
                    stRestPath = stAccessPath;
                }
                else
                {
                    // The path does not start with this item's name, so none of its children are
                    // offered.
                    return;
                }

                // Each non-null child gets the remaining path and adds its entries to the same
                // dictionary.
                foreach (IInputAssistantItem2 item in GetItems())
                {
                    if (item != null)
                    {
                        item.AddIntelliSenseItems(stRestPath, items);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the selector's walker with this item as the parent and with the variable's type,
        /// the context, the dynamic flag and the top-level signature; a variable without a type
        /// gets no children.
        /// </summary>
        public override void FillChildren()
        {
            if (Variable.Type != null)
            {
                Selector.Walker.FillVariableComponents(this, Variable.Type, _iapcc, _bDynamic, _signTopLevel, Selector);
            }
        }

        /// <summary>
        /// Only two flags can be true: IS_TOP_LEVEL when the top-level signature is a DUT, and
        /// VALID_WITH_ENUM_PREFIX when that DUT also has the qualified-only attribute; every other
        /// flag returns false.
        /// </summary>
        public override bool GetFlag(ItemFlags itemFlag)
        {
            if (itemFlag == ItemFlags.IS_TOP_LEVEL && _signTopLevel.POUType == Operator.DUT)
            {
                return true;
            }
            else if (itemFlag == ItemFlags.VALID_WITH_ENUM_PREFIX)
            {
                //this hack implements enum support in Pou's.

                if (_signTopLevel.POUType == Operator.DUT && _signTopLevel.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds text shaped like a declaration: an input x with Type "INT", no address and an
        /// initial value that prints as 5 gives "x: INT := 5(VAR_INPUT)", then an empty line, then
        /// the variable's comment.
        /// </summary>
        private string GetDocumentation()
        {
            if (!string.IsNullOrEmpty(_stDocumentation))
            {
                return _stDocumentation;
            }

            string stDocumentation = string.Empty;

            string stDeclarationType = "";

            // Order decides the label: global is checked first and in-out comes before input, so a
            // variable flagged both in-out and input is labelled VAR_IN_OUT; temp variables have
            // no label of their own and get VAR.
            if (_variable.GetFlag(VarFlag.Global))
            {
                stDeclarationType = "VAR_GLOBAL";
            }
            else if (_variable.GetFlag(VarFlag.InOut))
            {
                stDeclarationType = "VAR_IN_OUT";
            }
            else if (_variable.GetFlag(VarFlag.Input))
            {
                stDeclarationType = "VAR_INPUT";
            }
            else if (_variable.GetFlag(VarFlag.Output))
            {
                stDeclarationType = "VAR_OUTPUT";
            }
            else if (_variable.GetFlag(VarFlag.Static))
            {
                stDeclarationType = "VAR_STAT";
            }
            else
            {
                stDeclarationType = "VAR";
            }

            // Qualifiers are added in the fixed order CONSTANT, RETAIN, PERSISTENT, for example
            // "VAR_GLOBAL RETAIN PERSISTENT".
            if (_variable.GetFlag(VarFlag.Constant))
            {
                stDeclarationType += " CONSTANT";
            }

            if (_variable.GetFlag(VarFlag.Retain))
            {
                stDeclarationType += " RETAIN";
            }

            if (_variable.GetFlag(VarFlag.Persistent))
            {
                stDeclarationType += " PERSISTENT";
            }

            LStringBuilder stb = new LStringBuilder();

            stb.Append(_variable.OrgName);

            if (_variable.Address != null)
            {
                stb.Append(" AT " + _variable.Address.ToString());
            }

            stb.Append(": " + _stType);

            if (_variable.Initial != null)
            {
                stb.Append(" := " + _variable.Initial.ToString());
            }

            // The declaration kind in parentheses follows the type or initial value with no space
            // in between.
            stb.AppendLine("(" + stDeclarationType + ")");
            stb.AppendLine();
            stb.AppendLine(_variable.Comment);

            return stb.ToString();
        }
    }
}
