/*
 * Validates one entry of a hierarchical property configuration and returns error and warning
 * messages. Each message is tied to a source position for one of the entry's editor columns.
 * Initialize stores the property tree, the entry, the project handle and the object guid, and
 * fetches the pre-compile utilities. DoChecks then runs one check group for each flag set in the
 * check types, always in the same order, and collects all messages in one list. Variable, editor
 * and mapping checks look up input variables of the visual object's interface, and type checks
 * resolve names in the context of the object's parent application.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{B2764FFF-290E-427A-B746-1B26A1E8CB28}")]
    internal class HierarchicalPropertiesConfigurationChecker : IHierarchicalPropertiesConfigurationChecker
    {
        /// <summary>
        /// Pre-compile utilities from the language model. When the cast in Initialize yields null,
        /// DoChecks returns no messages at all.
        /// </summary>
        IPreCompileUtilities5 _pcu;
        /// <summary>
        /// The whole property tree, used for property name and variable name uniqueness; when it is
        /// null, those two checks report nothing.
        /// </summary>
        IHierarchicalProperties _hierarchicalProperties;
        /// <summary>
        /// The entry being checked. Its Id places every message, and its DataEntry supplies the
        /// values whenever no string is passed to DoChecks.
        /// </summary>
        IHierarchicalPropertiesNodeBase _node;
        /// <summary>
        /// Project handle; -1 turns off interface lookups, type existence checks and text list
        /// checks.
        /// </summary>
        private int _nProj;
        /// <summary>
        /// Guid of the visual object; Guid.Empty turns off interface lookups and type existence
        /// checks.
        /// </summary>
        private Guid _gdObj;

        public HierarchicalPropertiesConfigurationChecker()
        {
        }

        /// <summary>
        /// Must run before DoChecks, because without it the pre-compile utilities stay null and no
        /// check runs. The utilities are fetched once here and reused by every later check.
        /// </summary>
        public void Initialize(IHierarchicalProperties hierarchicalProperties, IHierarchicalPropertiesNodeBase nodeToCheck, int nProj, Guid gdVisualObject)
        {
            _hierarchicalProperties = hierarchicalProperties;
            _node = nodeToCheck;
            _nProj = nProj;
            _gdObj = gdVisualObject;

            _pcu = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities5;
        }

        /// <summary>
        /// Checks the values stored in the node's data entry rather than a supplied string.
        /// </summary>
        public IEnumerable<IVisualInterfaceErrorMessage> DoChecks(CheckTypes checktype)
        {
            return DoChecks(checktype, null);
        }

        /// <summary>
        /// Each check runs only when its flag is set in checktype, so flags can be combined and the
        /// messages of all enabled checks are appended in call order. A non-null stToCheck replaces
        /// the stored value for every enabled check at once; for example, with both name flags set,
        /// the same string is checked as the property name and as the variable name. The editor
        /// type check ignores stToCheck and always reads the data entry.
        /// </summary>
        public IEnumerable<IVisualInterfaceErrorMessage> DoChecks(CheckTypes checktype, string stToCheck)
        {
            List<IVisualInterfaceErrorMessage> ret = new List<IVisualInterfaceErrorMessage>();

            // Nothing is checked when the utilities are missing, or when there is neither a stored
            // data entry nor a string to check. The result is then an empty list, never null.
            if (_pcu == null || ((_node == null || _node.DataEntry == null) && stToCheck == null))
                return ret;

            CheckPropertyName(checktype, stToCheck, ret);
            CheckVariableName(checktype, stToCheck, ret);
            CheckVariableType(checktype, stToCheck, ret);
            CheckTextId(checktype, stToCheck, ret);
            CheckDescriptionId(checktype, stToCheck, ret);
            CheckEditorType(checktype, ret);
            CheckMappingType(checktype, stToCheck, ret);

            return ret;
        }

        private void CheckPropertyName(CheckTypes checktype, string stToCheck, List<IVisualInterfaceErrorMessage> ret)
        {
            if ((checktype & CheckTypes.Property) == CheckTypes.Property)
            {
                string name = stToCheck ?? _node.DataEntry.Name;
                DoCheckUniqueName(ret, name);
            }
        }

        private void CheckVariableName(CheckTypes checktype, string stToCheck, List<IVisualInterfaceErrorMessage> ret)
        {
            if ((checktype & CheckTypes.VariableName) == CheckTypes.VariableName)
            {
                string name = stToCheck ?? _node.DataEntry.Variable;
                DoVariableNameChecks(ret, name);
            }
        }

        private void CheckVariableType(CheckTypes checktype, string stToCheck, List<IVisualInterfaceErrorMessage> ret)
        {
            // Entered when either type flag is set; DoVariableTypeChecks then decides which of the
            // two checks applies.
            if ((checktype & CheckTypes.VariableType) == CheckTypes.VariableType ||
                (checktype & CheckTypes.VariableTypeEmpty) == CheckTypes.VariableTypeEmpty)
            {
                string name = stToCheck ?? _node.DataEntry.VariableType;
                DoVariableTypeChecks(checktype, ret, name);
            }
        }

        private void CheckMappingType(CheckTypes checktype, string stToCheck, List<IVisualInterfaceErrorMessage> ret)
        {
            if ((checktype & CheckTypes.MappingType) == CheckTypes.MappingType)
            {
                // Reads the variable type, not the variable name, because the mapping check
                // compares this type with the type of the mapped interface variable.
                string name = stToCheck ?? _node.DataEntry.VariableType;
                var sourcePos = new VisualSourcePosition(_node.Id);
                sourcePos.HierarchicalPropertyEditorPosition = true;
                // Reported at column index 3, the same column that DoVariableTypeChecks uses.
                sourcePos.HierarchicalPropertyColumnIdx = 3;
                DoTypesMatch(ret, name, sourcePos.Position);
            }
        }

        private void CheckTextId(CheckTypes checktype, string stToCheck, List<IVisualInterfaceErrorMessage> ret)
        {
            if ((checktype & CheckTypes.TextId) == CheckTypes.TextId)
            {
                string name = stToCheck ?? _node.DataEntry.TextId;
                DoCheckTextListEntry(ret, name, EditorColumns.TextId);
            }
        }

        private void CheckDescriptionId(CheckTypes checktype, string stToCheck, List<IVisualInterfaceErrorMessage> ret)
        {
            if ((checktype & CheckTypes.DescriptionId) == CheckTypes.DescriptionId)
            {
                string name = stToCheck ?? _node.DataEntry.DescriptionId;
                DoCheckTextListEntry(ret, name, EditorColumns.DescriptionId);
            }
        }

        private void CheckEditorType(CheckTypes checktype, List<IVisualInterfaceErrorMessage> ret)
        {
            string stReason;
            // The reason is used only when the editor type is invalid, and it is embedded in the
            // error text.
            if ((checktype & CheckTypes.EditorType) == CheckTypes.EditorType && IsInvalidEditorType(out stReason))
            {
                var sourcePos = new VisualSourcePosition(_node.Id);
                sourcePos.HierarchicalPropertyEditorPosition = true;
                sourcePos.HierarchicalPropertyColumnIdx = 6;
                ret.Add(new VisualInterfaceErrorMessage(
                    String.Format(Strings.ConfigError_WrongEditorType, stReason),
                    sourcePos.Position,
                    Severity.Error));
            }
        }

        /// <summary>
        /// For an entry mapped to an existing variable that the interface contains, the editor must
        /// suit that interface variable. Otherwise, including when the named variable is not found,
        /// the editor is judged against the declared variable type.
        /// </summary>
        private bool IsInvalidEditorType(out string stReason)
        {
            if (_node.DataEntry.MappingType == MappingType.MapToExisting && !String.IsNullOrWhiteSpace(_node.DataEntry.Variable))
            {
                var varFromInterface = FindVarInInterface(_node.DataEntry.Variable);
                if (varFromInterface != null)
                {
                    return CheckEditorTypeFromInterfaceVar(varFromInterface, out stReason);
                }
            }

            return CheckEditorTypeFromVariableType(out stReason);
        }

        /// <summary>
        /// Returns true with a reason when the editor does not fit the interface variable. A
        /// VarInOut variable allows only the default editor. A VarInput variable allows the
        /// checkbox only for type BOOL, compared case-sensitively, and the font editor only for the
        /// font struct type, compared after upper-casing. Any other editor, or any other variable
        /// kind, passes.
        /// </summary>
        private bool CheckEditorTypeFromInterfaceVar(IVisualInterfaceVariable interfaceVar, out string stReason)
        {
            stReason = String.Empty;
            if (interfaceVar.VariableType == Operator.VarInOut &&
                _node.DataEntry.GenericValue.EditorType != EditorType.DefaultEditor)
            {
                stReason = Strings.ConfigError_InvalidEditor_VarInOut;
                return true;
            }

            if (interfaceVar.VariableType == Operator.VarInput)
            {
                if (_node.DataEntry.GenericValue.EditorType == EditorType.Checkbox && interfaceVar.Type != "BOOL")
                {
                    stReason = Strings.ConfigError_InvalidEditor_Checkbox;
                    return true;
                }

                if (_node.DataEntry.GenericValue.EditorType == EditorType.Font &&
                    interfaceVar.Type.ToUpper() != "VISUELEMS.VISUSTRUCTFONT")
                {
                    stReason = Strings.ConfigError_InvalidEditor_Font;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each case sets its reason before comparing, so the reason is filled even when the result
        /// is false; callers read it only on true. Checkbox needs BOOL, color needs DWORD, and
        /// image and text list need STRING. Each is compared case-sensitively against the
        /// upper-cased enum name, so TypeClass.Bool gives BOOL and a type written as bool fails.
        /// The font type is compared after upper-casing the declared type.
        /// </summary>
        private bool CheckEditorTypeFromVariableType(out string stReason)
        {
            stReason = String.Empty;
            switch (_node.DataEntry.GenericValue.EditorType)
            {
                case EditorType.Checkbox:
                    stReason = Strings.ConfigError_InvalidEditor_Checkbox;
                    return (_node.DataEntry.VariableType != TypeClass.Bool.ToString().ToUpper());

                case EditorType.Color:
                    stReason = Strings.ConfigError_InvalidEditor_Color;
                    return (_node.DataEntry.VariableType != TypeClass.DWord.ToString().ToUpper());

                case EditorType.Font:
                    stReason = Strings.ConfigError_InvalidEditor_Font;
                    return (_node.DataEntry.VariableType.ToUpper() != "VISUELEMS.VISUSTRUCTFONT");

                case EditorType.Image:
                case EditorType.Textlist:
                    stReason = Strings.ConfigError_InvalidEditor_TextlistImage;
                    return (_node.DataEntry.VariableType != TypeClass.String.ToString().ToUpper());

                // These editors have no type requirement and never make the editor type invalid.
                case EditorType.Text:
                case EditorType.NoneProperty:
                default:
                    return false;
            }
        }

        /// <summary>
        /// A null or empty name gives one error and stops. Otherwise the identifier, uniqueness and
        /// mapping checks run independently, so one name can collect up to three errors, all at
        /// column index 7.
        /// </summary>
        private void DoVariableNameChecks(ICollection<IVisualInterfaceErrorMessage> messages, string stToCheck)
        {
            var sourcePos = new VisualSourcePosition(_node.Id);
            sourcePos.HierarchicalPropertyEditorPosition = true;
            sourcePos.HierarchicalPropertyColumnIdx = 7;

            if (String.IsNullOrEmpty(stToCheck))
            {
                messages.Add(new VisualInterfaceErrorMessage(Strings.ConfigError_VarNameEmpty,
                    sourcePos.Position, Severity.Error));
                return;
            }

            IsValidIECIdentifier(messages, stToCheck, sourcePos.Position);
            IsVarNameUnique(messages, stToCheck, sourcePos.Position);
            ExistsMappedVariable(messages, stToCheck, sourcePos.Position);
        }

        /// <summary>
        /// Runs the language model scanner over the value and tries to match an identifier token.
        /// Only a positive returned position counts as valid; zero or a negative value gives an
        /// error.
        /// </summary>
        private void IsValidIECIdentifier(ICollection<IVisualInterfaceErrorMessage> messages, string stNewValue, long lPosition)
        {
            IToken matchedToken;
            var lmgr = (ILanguageModelManager21)APEnvironment.LanguageModelMgr;
            var scanner = lmgr.CreateScanner(stNewValue, true, true, true, true);
            int nullTerminatorPos = scanner.Match(TokenType.Identifier, true, out matchedToken);

            if (nullTerminatorPos <= 0)
            {
                messages.Add(new VisualInterfaceErrorMessage(String.Format(Strings.ConfigError_NoValidIdentifier, stNewValue),
                    lPosition, Severity.Error));
            }
        }

        /// <summary>
        /// A name clashes when another unmapped entry anywhere in the tree uses it, compared
        /// case-insensitively. For an entry that is not mapped to an existing variable, it also
        /// clashes when the interface already has an input variable of that name. Mapped entries
        /// skip this interface test, since ExistsMappedVariable requires their name to exist there.
        /// </summary>
        private void IsVarNameUnique(ICollection<IVisualInterfaceErrorMessage> messages, string stToCheck, long lPosition)
        {
            if (_hierarchicalProperties != null)
            {
                if (FindEntryByVarName(_hierarchicalProperties.Entries, stToCheck, _node) != null ||
                    (_node.DataEntry.MappingType != MappingType.MapToExisting && FindVarInInterface(stToCheck) != null))
                {
                    messages.Add(new VisualInterfaceErrorMessage(String.Format(Strings.ConfigError_NameNotUnique, stToCheck),
                        lPosition, Severity.Error));
                }
            }
        }

        /// <summary>
        /// Depth-first search. Property nodes are compared directly, root nodes are searched
        /// through their children recursively, and the first match is returned, or null if there is
        /// none. The node being checked is excluded via IsEqual, so an entry never clashes with
        /// itself.
        /// </summary>
        private IHierarchicalPropertiesNodeBase FindEntryByVarName(IEnumerable<IHierarchicalPropertiesNodeBase> entries, string stName, IHierarchicalPropertiesNodeBase excludedFromSearch)
        {
            foreach (var curEntry in entries)
            {
                if (curEntry is IHierarchicalPropertyNode)
                {
                    // Mapped variables can be in the form of 'NodeName.Variable', these need to be treated differently than manually editable variable names.
                    if (curEntry.DataEntry.MappingType == MappingType.MapToExisting
                        || !String.Equals(curEntry.DataEntry.Variable, stName, StringComparison.InvariantCultureIgnoreCase)
                        || (excludedFromSearch != null && excludedFromSearch.IsEqual(curEntry)))
                        continue;

                    return curEntry;
                }

                var rootNode = curEntry as IHierarchicalRootNode;
                if (rootNode != null)
                {
                    var node = FindEntryByVarName(rootNode.Children, stName, excludedFromSearch);
                    if (node != null)
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A mapped entry must name a variable that the interface provides; unmapped entries always
        /// pass.
        /// </summary>
        private void ExistsMappedVariable(ICollection<IVisualInterfaceErrorMessage> messages, string stNewValue, long lPosition)
        {
            if (_node.DataEntry.MappingType == MappingType.MapToExisting &&
                FindVarInInterface(stNewValue) == null)
            {
                messages.Add(new VisualInterfaceErrorMessage(String.Format(Strings.ConfigError_MappedVarDoesNotExist, stNewValue),
                    lPosition, Severity.Error));
            }
        }

        /// <summary>
        /// Returns null when no project or object is set, or when the object is not an
        /// IVisualObject9. Each call reads the object and builds a new interface service. The
        /// search name is upper-cased and compared case-sensitively, so speed becomes SPEED and
        /// matches only an interface variable named SPEED.
        /// </summary>
        private IVisualInterfaceVariable FindVarInInterface(string stVarName)
        {
            if (_nProj == -1 || _gdObj == Guid.Empty)
                return null;

            var visuObj = APEnvironment.ObjectMgr.GetObjectToRead(_nProj, _gdObj).Object as IVisualObject9;
            if (visuObj == null)
                return null;

            var interfaceService = new VisualInterfaceService();
            interfaceService.Initialize(visuObj);
            var vars = interfaceService.GetVariables(GetVariablesRequest.InputVariables);
            return vars.FirstOrDefault(viv => String.Equals(viv.Name, stVarName.ToUpper()));
        }

        /// <summary>
        /// With the VariableTypeEmpty flag, an empty type is an error and ends the checks. With the
        /// VariableType flag, the type must exist. If only VariableTypeEmpty is set, a non-empty
        /// type passes without any existence check.
        /// </summary>
        private void DoVariableTypeChecks(CheckTypes checktype, ICollection<IVisualInterfaceErrorMessage> messages, string stTypeName)
        {
            var sourcePos = new VisualSourcePosition(_node.Id);
            sourcePos.HierarchicalPropertyEditorPosition = true;
            sourcePos.HierarchicalPropertyColumnIdx = 3;

            if ((checktype & CheckTypes.VariableTypeEmpty) == CheckTypes.VariableTypeEmpty &&
                string.IsNullOrEmpty(stTypeName))
            {
                messages.Add(new VisualInterfaceErrorMessage(String.Format(Strings.ConfigError_TypeDoesNotExist, stTypeName),
                    sourcePos.Position, Severity.Error));
                return;
            }

            if ((checktype & CheckTypes.VariableType) == CheckTypes.VariableType)
            {
                DoesTypeExist(messages, stTypeName, sourcePos.Position);
            }
        }

        /// <summary>
        /// Skipped when there is no project or object, or when the object is not a visual object. A
        /// type passes when it resolves in the context of the calling object's application. Failing
        /// that, it passes only if the compiler knows it as a primitive type, so an unknown name,
        /// or a non-primitive type not visible in that context, gives an error.
        /// </summary>
        private void DoesTypeExist(ICollection<IVisualInterfaceErrorMessage> messages, string stTypeToCheck, long lPosition)
        {
            if (_nProj == -1 || _gdObj == Guid.Empty)
                return;

            if (!(APEnvironment.ObjectMgr.GetObjectToRead(_nProj, _gdObj).Object is IVisualObject))
                return;

            var sigCallingVisu = GetTypeSignatureFromCallingObject(_nProj, _gdObj, stTypeToCheck);
            var cmType = _pcu.GetCompiledType(stTypeToCheck); //is predefined type?

            if (sigCallingVisu == null)
            {
                // If not local type, check for primitive type.
                if (cmType == null || !IsPrimitiveType(cmType))
                {
                    messages.Add(new VisualInterfaceErrorMessage(String.Format(Strings.ConfigError_TypeDoesNotExist, stTypeToCheck),
                        lPosition, Severity.Error));
                }
            }
        }

        /// <summary>
        /// Resolves the type name in an evaluation context built for the object inside its parent
        /// application.
        /// </summary>
        private ISignature2 GetTypeSignatureFromCallingObject(int nProj, Guid gdObj, string stTypeName)
        {
            Guid gdApp = GetParentApp(nProj, gdObj);
            var ev = GetContext(nProj, gdApp, gdObj);
            return _pcu.FindTypeSignature2(ev, stTypeName);
        }

        /// <summary>
        /// Walks up from the object's parent, one meta stub at a time, and returns the first
        /// ancestor whose type implements IApplicationObject; the object itself is not tested. For
        /// example, an object placed directly under an application returns that application's guid
        /// after one step. Reaching a stub with no parent gives Guid.Empty.
        /// </summary>
        private Guid GetParentApp(int nProj, Guid gdObj)
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdObj);
            while (stub.ParentObjectGuid != Guid.Empty)
            {
                stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, stub.ParentObjectGuid);
                if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
                {
                    return stub.ObjectGuid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// In the primary project, the context is created from the application and the object. For
        /// any other project it needs IPreCompileUtilities2 and takes both project handles in place
        /// of the application guid, returning null if the utilities lack that interface.
        /// </summary>
        private IEvaluationContext GetContext(int nProj, Guid gdApp, Guid gdObj)
        {
            int appProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            if (nProj == appProjHandle)
            {
                return _pcu.CreateContext(gdApp, gdObj);
            }

            IPreCompileUtilities2 pcu2 = _pcu as IPreCompileUtilities2;
            return pcu2?.CreateContext2(nProj, appProjHandle, gdObj);
        }

        /// <summary>
        /// A type counts as primitive if it or its dereferenced type is primitive. Subranges and
        /// enums count when their base type does, checked recursively; for example, a subrange
        /// whose base type is INT passes because INT is primitive.
        /// </summary>
        private bool IsPrimitiveType(ICompiledType type)
        {
            if (_pcu.IsPrimitiveType(type) || _pcu.IsPrimitiveType(type.DeRefType))
                return true;

            return (type.Class == TypeClass.Subrange || type.Class == TypeClass.Enum) && IsPrimitiveType(type.BaseType);
        }

        /// <summary>
        /// Only mapped entries are compared. The type is upper-cased and compared case-sensitively
        /// with the interface variable's type, so int matches INT. A missing interface variable
        /// gives no message here; that case is reported by ExistsMappedVariable under the variable
        /// name check.
        /// </summary>
        private void DoTypesMatch(ICollection<IVisualInterfaceErrorMessage> messages, string stTypeToCheck, long lPosition)
        {
            if (_node.DataEntry.MappingType == MappingType.MapToExisting)
            {
                var varFromInterface = FindVarInInterface(_node.DataEntry.Variable);
                if (varFromInterface != null && !string.Equals(stTypeToCheck.ToUpper(), varFromInterface.Type))
                {
                    messages.Add(new VisualInterfaceErrorMessage(String.Format(Strings.ConfigError_TypeDoesNotMatch, stTypeToCheck),
                        lPosition, Severity.Error));
                }
            }
        }

        /// <summary>
        /// Skipped when there is no project. An empty id is allowed, and any other id must load a
        /// text from the project's text lists. When the loaded text is null or empty, the text
        /// returned through the out parameter becomes the warning, so the helper supplies its
        /// wording.
        /// </summary>
        private void DoCheckTextListEntry(ICollection<IVisualInterfaceErrorMessage> messages, string stTextIdToCheck, EditorColumns editorColumn)
        {
            if (_nProj == -1)
                return;

            var sourcePos = new VisualSourcePosition(_node.Id);
            sourcePos.HierarchicalPropertyEditorPosition = true;
            sourcePos.HierarchicalPropertyColumnIdx = (int) editorColumn;

            var helper = APEnvironment.CreateTextListHelper();
            string stText;
            if (stTextIdToCheck != String.Empty && String.IsNullOrEmpty(helper.LoadTextFromTextList(_nProj, stTextIdToCheck, out stText)))
            {
                messages.Add(new VisualInterfaceErrorMessage(stText, sourcePos.Position, Severity.Warning));
            }
        }

        /// <summary>
        /// Only siblings are compared. The name comparison is exact and case-sensitive, unlike the
        /// case-insensitive variable name check, and the entry itself is skipped by matching its
        /// Id.
        /// </summary>
        private void DoCheckUniqueName(ICollection<IVisualInterfaceErrorMessage> messages, string stTextIdToCheck)
        {
            if (_hierarchicalProperties != null)
            {
                // if Id is -1 we check the root node otherwise we search in the children
                var listToCheck = _node.ParentId == -1 ? _hierarchicalProperties.Entries : _hierarchicalProperties.GetEntry(_node.ParentId).Children;

                if (listToCheck.Any(n => n.Id != _node.Id && n.DataEntry.Name == stTextIdToCheck))
                {
                    var sourcePos = new VisualSourcePosition(_node.Id);
                    sourcePos.HierarchicalPropertyEditorPosition = true;
                    sourcePos.HierarchicalPropertyColumnIdx = (int) EditorColumns.Name;
                    messages.Add(new VisualInterfaceErrorMessage(String.Format(Strings.ConfigError_PropertyNameNotUnique, stTextIdToCheck),
                        sourcePos.Position, Severity.Error));
                }
            }
        }
    }
}
