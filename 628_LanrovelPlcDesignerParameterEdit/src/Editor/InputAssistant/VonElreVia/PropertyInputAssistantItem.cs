/*
 * Describes one property or transition entry in the input assistant, built from the signature of
 * the POU that contains it. The constructor fixes the type label, icon and selectability. GetFlag
 * derives the function-block flags from the top-level POU type and one of its attributes, and
 * GVLPrefix reads one of those flags to decide whether the block name is used as prefix.
 * AddIntelliSenseItems puts the entry into a shared name-keyed dictionary at the root access path,
 * and uses a namespace-qualified key when the plain name is already taken.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Drawing;
   
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.MessageService;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin.Editor.InputAssistant.VonElreVia
{
    /// <summary>
    /// Repräsentiert einen Eintrag in der Input-Assistant. Ein Funktionsblockmotheden
    /// Eintrag enthält alle benötigten Informationen zur Deklaration einer Funktion oder 
    /// Funktionsblockmethode.
    /// </summary>
    internal class PropertyInputAssistantItem : InputAssistantItemBase, IInputAssistantItemSupportsDocumentation 
    {
        /// <summary>
        /// Signature of the enclosing POU; GetFlag and GVLPrefix read its type, attributes and
        /// original name without a null check.
        /// </summary>
        private ISignature _signTopLevel;
        private String _stType;
        private System.Drawing.Icon _icon;
        private bool _bSelectable;

        /// <inheritdoc/>
        public override bool Selectable
        {
            get { return _bSelectable; }
            set { _bSelectable = value; }
        }

        /// <inheritdoc/>
        public override string Comment
        {
            get { return string.Empty; }
        }

        /// <inheritdoc/>
        public override string HtmlDocumentation
        {
            get { return null; }
        }

        /// <inheritdoc/>
        public override String Type
        {
            get { return _stType; }
        }

        /// <inheritdoc/>
        public override Icon Icon
        {
            get { return _icon; }
        }

        /// <inheritdoc/>
        public override String GVLPrefix
        {
            // Returns the top-level signature's original name exactly when GetFlag reports
            // FbNameAutoPrefixed, that is when the top-level POU is a function block; otherwise no
            // prefix is given.
            get
            {
                // verhindert auch GVL-Prefix für Bausteine
                if (GetFlag(ItemFlags.FbNameAutoPrefixed))
                    return _signTopLevel.OrgName;
                return null;
            }
        }

        #region IInputAssistantItemSupportsDocumentation Members

        /// <inheritdoc/>
        public string Documentation
        {
            // Documentation is just the qualified name of the entry.
            get { return QualifiedName; }
        }

        /// <inheritdoc/>
        public IEnumerable<IDocumentationItem> InputsOutputs
        {
            get { return null; }
        }
        #endregion

        public  PropertyInputAssistantItem( InputAssistantScope assistantScope, IAPreCompileContext iapcc, 
            ISignature signTopLevel, ISVNode svNode, String stName, String stQualifiedName, 
            bool bSelectable, bool bTransition) 
            : base(iapcc, stName, stQualifiedName, false)
        {
            _signTopLevel = signTopLevel;

            // Only selectable entries get a type label, and non-selectable ones report a null
            // Type. Transitions get the localized "Transition" resource text, all others the
            // operator text for FB_METHOD.
            if (bTransition)
            {
                _stType = bSelectable ? APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Transition") : null;
            }
            else
                _stType = bSelectable ? Common.GetOperatorText(PELTELOR.ElreVia.Core.LanguageModel.Operator.FB_METHOD) : null;

            // The scope chooses the icon from the node, so equal node kinds show the same icon.
            _icon = assistantScope.GetIcon(svNode);
            _bSelectable = bSelectable;
        }


        public override void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
        {
            // A null path adds nothing. Only the root path (empty or ".") lists this entry, so
            // deeper member paths never add it.
            if (stAccessPath == null)
                return;
            if (stAccessPath != string.Empty && stAccessPath != ".")
                return;

            #region Last wins introduction 
            // The first entry under a plain name keeps that key; this one takes it only while it
            // is still free.
            if (!items.ContainsKey(Name))
            {
                items[Name] = this;
                return;
            }
            // (in principle this is an unresolvable conflict)
            // however, be tolerant and don't add 
            // if the item is identical to the one that we've found last
            if (!String.IsNullOrEmpty(Namespace))
            {
                // Example: Name "Get" in namespace "Lib" tries the key "Lib.Get". It is skipped if
                // that key exists or if it equals the namespace-qualified name of the entry
                // already under "Get". A previous entry that is not IInputAssistantItem4 leaves
                // the old name empty, so then only the key check applies.
                string stFullName = Namespace + "." + Name;
                string stOldFullName = String.Empty;
                var itemPrev = items[Name] as IInputAssistantItem4;
                if (itemPrev != null)
                    stOldFullName = itemPrev.Namespace + "." + itemPrev.Name;
                if (!items.ContainsKey(stFullName) && stFullName != stOldFullName)
                {
                    items[stFullName] = this;
                }
            }
            #endregion
        }

        /// <inheritdoc/>
        public override void FillChildren()
        {
            // hat keine Kinder
        }

        /// <inheritdoc/>
        public override bool GetFlag(ItemFlags itemFlag)
        {
            // FbNameAutoPrefixed holds for every function-block top level, and FbNameAutoQualified
            // additionally needs the qualified-only attribute. Every other flag, and any
            // non-function-block POU, gives false.
            if (itemFlag == ItemFlags.FbNameAutoPrefixed)
            {
                if (_signTopLevel.POUType == Operator.FUNCTION_BLOCK)
                    return true;
            }

            if (itemFlag == ItemFlags.FbNameAutoQualified)
            {
                if (_signTopLevel.POUType == Operator.FUNCTION_BLOCK &&
                    _signTopLevel.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY))
                    return true;
            }

            return false;
        }
    }
}
