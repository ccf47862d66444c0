/*
 * Provides an input assistant entry for a visualization interface variable or for an identifier
 * nested below one. A top-level item wraps an IVisualInterfaceVariable, and a child item wraps an
 * IIdentifierInfo together with its parent's qualified name. Name, Type, Icon and InputsOutputs
 * all check the variable first and the identifier second. GetItems produces the next level by
 * asking InputAssistantUtilities for the members of QualifiedName. When a variable type was given,
 * it filters that next level through a callback helper. DocumentationItem is the fixed record that
 * InputsOutputs yields.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElem
{
	public class VisualizationVariableInputAssistantItem : 
        IInputAssistantItem5, IInputAssistantItemSupportsDocumentation
    {
        /// <summary>
        /// Top-level form without a type filter, so GetItems returns every child identifier.
        /// </summary>
        public VisualizationVariableInputAssistantItem(IVisualInterfaceVariable variable, int projectHandle, Guid objectGuid)
        {
            _bSelectable = true;
            _variable = variable;
            _ident = null;
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>
        /// Top-level form with a type filter: GetItems keeps only children whose type matches
        /// stVariableType, given the in-out flag.
        /// </summary>
        public VisualizationVariableInputAssistantItem(IVisualInterfaceVariable variable, int projectHandle, Guid objectGuid, string stVariableType, bool bVarInOut)
        {
            _bSelectable = true;
            _variable = variable;
            _ident = null;
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;
            _stVariableType = stVariableType;
            _bVarInOut = bVarInOut;
        }

        /// <summary>
        /// Child form: stParent is the parent item's QualifiedName, and null or empty means top
        /// level.
        /// </summary>
        public VisualizationVariableInputAssistantItem(IIdentifierInfo ident, int projectHandle, Guid objectGuid, string stParent)
        {
            _bSelectable = true;
            _variable = null;
            _ident = ident;
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;
            _stParent = stParent;
        }

        #region Static
        /// <summary>
        /// Returns an empty string for a missing variable or type. A Bit type yields "BIT", and a
        /// reference type gets "REFERENCE TO " in front of its own type text.
        /// </summary>
        public static string GetTypeString(IVariable variable)
        {
            if (variable == null || variable.Type == null)
                return string.Empty;

            if (TypeClass.Bit == variable.Type.Class)
                return "BIT";

            if (TypeClass.Reference == variable.Type.Class)
                return "REFERENCE TO " + variable.Type.ToString();

            return variable.Type.ToString();
        }
        #endregion

        #region private helper
        /// <summary>
        /// For parent "visu.a" this gives "visu.a.", so a child named b has the QualifiedName
        /// "visu.a.b".
        /// </summary>
        private string Path { get { return String.IsNullOrEmpty(_stParent) ? "" : _stParent + "."; } }
        #endregion

        #region IInputAssistantItem Members

        /// <summary>
        /// Gets the qualified name of the identifier.
        /// </summary>
        public string QualifiedName { get { return Path + Name; } }
        /// <summary>
        /// Gets the name of the identifier.
        /// </summary>
        public string Name
        {
            get
            {
                // The IVisualInterfaceVariable1 check comes first, so OrgName takes precedence
                // over Name when it is available.
                if (_variable is IVisualInterfaceVariable1)
                    return ((IVisualInterfaceVariable1)_variable).OrgName;
                if (_variable != null)
                    return _variable.Name;
                if (_ident != null)
                    return _ident.Name;
                return string.Empty;
            }
        }
        /// <summary>
        /// Gets the comment.
        /// </summary>
        public string Comment
        {
            get { return string.Empty; }
        }


        public string HtmlDocumentation
        {
            get { return null; }
        }

        /// <summary>
        /// Returns a list of items located on the next level of the hierarchy.
        /// </summary>
        public IInputAssistantItem[] GetItems()
        {
            // Only IdentifierInfoIntellisenseItem results become children; any other kinds of
            // entry are dropped.
            List<InputAssistantUtilities.IIntellisenseItem> items = InputAssistantUtilities.GetIntellisenseItems(QualifiedName, _projectHandle, _objectGuid, false);
            List<IInputAssistantItem> intelliSenseItems = new List<IInputAssistantItem>();
            // No type filter was given, so every identifier found becomes a child.
            if (string.IsNullOrEmpty(_stVariableType))
            {
                foreach (InputAssistantUtilities.IdentifierInfoIntellisenseItem item in items.OfType<InputAssistantUtilities.IdentifierInfoIntellisenseItem>())
                {
                    intelliSenseItems.Add(new VisualizationVariableInputAssistantItem(item.IdentifierInfo, _projectHandle, _objectGuid, QualifiedName));
                }
                return intelliSenseItems.ToArray();
            }
            ICallbackHelper callbackHelper = APEnvironment.CreateCallbackHelper();
            // The helper must be initialized with the required type and in-out flag before
            // TypeMatchesUsedType is called. Children are built with the four-argument constructor
            // and so have no type; the filter applies only one level below the top.
            callbackHelper.InitAndResetFromLastCallback(_stVariableType, _bVarInOut);
            foreach (InputAssistantUtilities.IdentifierInfoIntellisenseItem item in items.OfType<InputAssistantUtilities.IdentifierInfoIntellisenseItem>())
            {
                // Compares the candidate's type text with the required type.
                if (callbackHelper.TypeMatchesUsedType(item.IdentifierInfo.Type.ToString()))
                {
                    intelliSenseItems.Add(new VisualizationVariableInputAssistantItem(item.IdentifierInfo, _projectHandle, _objectGuid, QualifiedName));
                }
            }
            return intelliSenseItems.ToArray(); 
        }

        #region icons
        /// <summary>
        /// Static fields, so every item shares these icons.
        /// </summary>
        public static Icon s_iconVarInput = InputIcons.InputBoxSmallIcon;
        public static Icon s_iconVarOutput = InputIcons.VarOutputSmallIcon;
        public static Icon s_iconInOut = InputIcons.VarInOutSmallIcon;
        public static Icon s_iconVar = InputIcons.VarSmallIcon;
        #endregion

        /// <summary>
        /// Icon
        /// </summary>
        public Icon Icon
        {
            get
            {
                // Neither source is set: no icon.
                if (_variable == null && _ident == null)
                    return null;

                if (_variable != null)
                {
                    // Maps the declared variable kind to an icon; any other kind gets the plain
                    // variable icon.
                    if (Operator.InOut == _variable.VariableType) return s_iconInOut;
                    if (Operator.VarInput == _variable.VariableType) return s_iconVarInput;
                    if (Operator.VarOutput == _variable.VariableType) return s_iconVarOutput;
                    return s_iconVar;
                }
                if (_ident != null)
                {
                    // An identifier without a variable gets no icon. Otherwise the flags are
                    // tested in the order Input, Output, InOut, and the first one set wins.
                    if (_ident.Variable == null) return null;
                    if (_ident.Variable.GetFlag(VarFlag.Input)) return s_iconVarInput;
                    if (_ident.Variable.GetFlag(VarFlag.Output)) return s_iconVarOutput;
                    if (_ident.Variable.GetFlag(VarFlag.InOut)) return s_iconInOut;
                    return s_iconVar;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is selectable.
        /// </summary>
        public bool Selectable { get { return _bSelectable; } set { _bSelectable = value; } }
        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        public string Type
        {
            get
            {
                // The interface variable supplies its type text directly, while an identifier goes
                // through GetTypeString.
                if (_variable != null) return _variable.Type;
                if (_ident != null) return GetTypeString(_ident.Variable);
                return string.Empty;
            }
        }

        /// <summary>
        /// Adds special items to an intellisense item list.
        /// </summary>
        /// <param name="stAccessPath">The current access path.</param>        
        /// <param name="items">A list of available items.</param>
        public void AddIntelliSenseItems(string stAccessPath, Dictionary<string, IInputAssistantItem> items)
        {
            // The first item added under a name is kept; a later item with the same Name does not
            // replace it.
            if (items.ContainsKey(Name) == false)
                items[Name] = this;
        }

        /// <summary>
        /// Gets a value indicating whether a flag is set for the item.
        /// </summary>
        public bool GetFlag(ItemFlags itemFlag)
        {
            return false;
        }

        public string GVLPrefix
        {
            get { return String.Empty; }
        }

        public IDirectVariable Address
        {
            get { return null; }
        }

        #endregion

        #region members

        private IVisualInterfaceVariable _variable;
        private IIdentifierInfo _ident;
        private int _projectHandle;
        private Guid _objectGuid;
        private bool _bSelectable = true;
        /// <summary>
        /// Set only by the type-filter constructor; null on every other item, which turns filtering
        /// off in GetItems.
        /// </summary>
        private readonly string _stVariableType;
        private readonly bool _bVarInOut;
        /// <summary>
        /// The child constructor replaces this default with the parent path.
        /// </summary>
        private string _stParent = String.Empty;

        #endregion

        public IPreCompileContext PreCompileContext
        {
            get { return null; }
        }

        public string Namespace
        {
            get { return null; }
        }

        public string Documentation
        {
            get { return "Interface variables"; }
        }

        public IEnumerable<IDocumentationItem> InputsOutputs
        {
            get
            {
                // Stays Local when the identifier has no variable, so that case still yields one
                // item.
                VarFlag vfKind = VarFlag.Local;

                if (_variable != null)
                {
                    if (Operator.InOut == _variable.VariableType)
                        vfKind = VarFlag.InOut;
                    else if (Operator.VarInput == _variable.VariableType)
                        vfKind = VarFlag.Input;
                    else if (Operator.VarOutput == _variable.VariableType)
                        vfKind = VarFlag.Output;
                    else
                        vfKind = VarFlag.Local;
                }
                else if (_ident != null)
                {
                    if (_ident.Variable != null)
                    {
                        if (_ident.Variable.GetFlag(VarFlag.Input))
                            vfKind = VarFlag.Input;
                        else if (_ident.Variable.GetFlag(VarFlag.Output))
                            vfKind = VarFlag.Output;
                        else if (_ident.Variable.GetFlag(VarFlag.InOut))
                            vfKind = VarFlag.InOut;
                        else
                            vfKind = VarFlag.Local;
                    }
                }
                else
                {
                    // With neither source the sequence is empty. As an iterator, the kind is
                    // worked out again each time the sequence is enumerated.
                    yield break;
                }

                // Exactly one entry, built from the current Name and Type, with empty comment and
                // initial value.
                yield return new DocumentationItem(Name, Type, vfKind, "", "");
            }
        }

        public string Origin
        {
            get { return ""; }
        }
    }

    /// <summary>
    /// Set only by its constructor; the private setters keep it unchanged afterwards.
    /// </summary>
    internal sealed class DocumentationItem : IDocumentationItem
    {
        public string Name { get; private set; }
        public string Type { get; private set; }
        public VarFlag KindOf { get; private set; }
        public string Comment { get; private set; }
        public string Initial { get; private set; }

        internal DocumentationItem(string stName, string stType, VarFlag eKindOf, string stComment, string stInitial)
        {
            this.Name = stName;
            this.Type = stType;
            this.KindOf = eKindOf;
            this.Comment = stComment;
            this.Initial = stInitial;
        }
    }
}
