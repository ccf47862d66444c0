using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.InputAssistant;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Access item (pragma item).
    /// </summary>
    class AccessInputAssistantItem : InputAssistantItemBase
    {
        IType _baseType;

        /// <summary>The selector will be assigned to all of the child nodes as well.</summary>
        private ISelector Selector { get { return _selector; } }

        /// <summary>BaseType of the linked ISignature.</summary>
        public IType BaseType { get { return _baseType; } }

        /// <summary>The name of the type, here the name of the base type.</summary>
        public override string Type { get { return _baseType.ToString(); } }

        bool _bSelectable;

        /// <summary>True -> the item can be selected in-place.</summary>
        public override bool Selectable { get { return _bSelectable; } set { _bSelectable = value; } }

        /// <summary>The comment to be displayed in the tooltip.</summary>
        public override string Comment { get { return string.Empty; } }

        /// <summary>The documentation of the item, here it's always empty.</summary>
        public override string HtmlDocumentation { get { return string.Empty; } }

        ISignature _signTopLevel;

        System.Drawing.Icon _icon;

        /// <summary>Icon to display.</summary>
        public override System.Drawing.Icon Icon { get { return _icon; } }

        ISelector _selector;

        /// <summary>If so: Access must be first prefixed by the name of a gv, because there exist global variables with the same name.</summary>
        public override string GVLPrefix { get { return this.GetFlag(ItemFlags.IAIF_USE_GLOBAL_PREFIX_IN_QUALIFIED_ACCESS) ? _signTopLevel.OrgName : null; } }

        /// <summary>Constructor.</summary>
        /// <param name="iapcc">Pre compile context.</param>
        /// <param name="baseType">The already looked up type.</param>
        /// <param name="stName">The name of the item.</param>
        /// <param name="stQualifiedName">The qualified name of the item. It must have the right case.</param>
        /// <param name="bSelectable">True -> the item is selectable in-place.</param>
        /// <param name="bDynamic">True -> only dynamic child nodes can be expanded.</param>
        /// <param name="signTopLevel">The surrounding signature of 'baseType', normally a function block or global variable.</param>
        /// <param name="icon">Icon to display for constants and variables. If null, a default icon is used.</param>
        /// <param name="selector">Used as a filter to select the children of this item.</param>
        /// <param name="assistantScope">Context to search for signatures.</param>
        public AccessInputAssistantItem(IAPreCompileContext iapcc, IType baseType, string stName, string stQualifiedName, bool bSelectable, bool bDynamic, ISignature signTopLevel, System.Drawing.Icon icon, ISelector selector, InputAssistantScope assistantScope)
            : base(iapcc, stName, stQualifiedName, bDynamic)
        {
            // The base type must not be null here, because its class is read right away;
            // FillChildren checks it anyway.
            _baseType = baseType;
            _bSelectable = bSelectable;
            _signTopLevel = signTopLevel;
            _selector = selector;

            // Constants and variables take the given icon; dereferencing types take the icon of
            // the signature they resolve to.
            if (_baseType.Class == TypeClass.CONSTANT || _baseType.Class == TypeClass.VARIABLE)
            {
                if (icon != null)
                {
                    _icon = icon;
                }
                else
                {
                    _icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.InputAssistant.Resources.VarSmall.ico");
                }
            }
            else if (_baseType.Class == TypeClass.DEREFERENCING)
            {
                IPreCompileContext iapccCurrent = null;
                // The context found by the lookup is not used; only the signature matters for
                // choosing the icon.
                ISignature sign = assistantScope.FindSignature(iapcc.PCC, _baseType, out iapccCurrent);
                if (sign != null)
                {
                    _icon = assistantScope.GetIcon(sign);
                }
            }

            // Any other type class, or a dereference whose signature is not found, falls back to
            // the shared variable icon, so Icon is never null after construction.
            if (_icon == null)
            {
                _icon = VariableInputAssistantItem.s_iconVar;
            }
        }

        /// <summary>Adds IntelliSenseItems.</summary>
        /// <param name="stAccessPath">The path of this AccessInputAssistantItem: The name of this item,
        /// possibly followed by further '.' and names that must be looked up (named access like 'output.various.bit0').</param>
        /// <param name="items">The collection that is filled.</param>
        public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
        {
            if (stAccessPath != null)
            {
                string[] pathParts = stAccessPath.Split('.');
                // Brackets and caret are trimmed so that an array or pointer item still matches a
                // path written without them; the exact test below still decides whether to
                // descend.
                string stFirstPath = pathParts[0].TrimEnd('[', ']', '^');
                string stName = Name.TrimEnd('[', ']', '^');

                // Names compare case-insensitively, since the path comes from typed input.
                if (stFirstPath.ToUpper() == stName.ToUpper())
                {
                    string stRestPath;
                    bool bAppendAllChildren = false;

                    // Only an exact match, including brackets or caret, descends into the
                    // children; a match after trimming alone adds nothing.
                    if (pathParts[0].ToUpper() == Name.ToUpper())
                    {
                        if (pathParts.Length > 1)
                        {
                            // Drops the first segment and its dot, so "output.various.bit0" leaves
                            // "various.bit0" for the children to match against their own names.
                            stRestPath = stAccessPath.Remove(0, pathParts[0].Length + 1);
                        }
                        else
                        {
                            // With no further segment every child is offered directly; the rest
                            // path is then only a placeholder and is not passed on.
                            stRestPath = ".";
                            bAppendAllChildren = true;
                        }

                        // go down my children
                        foreach (IInputAssistantItem2 iai in this.GetItems())
                        {
                            if (iai != null)
                            {
                                if (bAppendAllChildren == true)
                                {
                                    // An entry already collected under the same name is kept, so
                                    // the first match wins over later duplicates.
                                    if (items.ContainsKey(iai.Name) == false)
                                    {
                                        items[iai.Name] = iai;
                                    }
                                }
                                else
                                {
                                    // Each child checks the remaining path against its own name
                                    // and recurses, so one call walks the whole dotted path.
                                    iai.AddIntelliSenseItems(stRestPath, items);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Children are the members of the BaseType.</summary>
        public override void FillChildren()
        {
            if (_baseType != null)
            {
                // The walker adds this item's children from the members of the base type, passing
                // the same selector on so every descendant uses the same filter.
                Selector.Walker.FillVariableComponents(this, _baseType, _iapcc, _bDynamic, _signTopLevel, this.Selector);
            }
        }

        /// <summary>Returns true for itemflag IAIF_USE_GLOBAL_PREFIX_IN_QUALIFIED_ACCESS if the top level signature is a global variable list,
        /// and for IAIF_QUALIFIED_ONLY if that global variable list additionally has the qualified_only attribute.</summary>
        /// <param name="itemFlag">Flags, see IAIF_USE_GLOBAL_PREFIX_IN_QUALIFIED_ACCESS and IAIF_QUALIFIED_ONLY.</param>
        /// <returns>True -> the flag applies, false -> it doesn't.</returns>
        public override bool GetFlag(ItemFlags itemFlag)
        {
            // A top-level signature that is a global variable list forces the list name as prefix,
            // because global variables with the same name can exist elsewhere.
            if (itemFlag == ItemFlags.IAIF_USE_GLOBAL_PREFIX_IN_QUALIFIED_ACCESS && this._signTopLevel.POUType == Operator.OP_GVL)
            {
                return true;
            }

            // Qualified-only access needs both a global variable list and the qualified_only
            // attribute on it; either alone returns false.
            if (itemFlag == ItemFlags.IAIF_QUALIFIED_ONLY &&
                this._signTopLevel.POUType == Operator.OP_GVL &&
                this._signTopLevel.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
            {
                return true;
            }

            return false;
        }
    }
}
