/*
 * Collects the parts of one variable declaration (name, textual type, scope, initial value,
 * address, flags, comment) and writes it into the declaration section of a chosen project object.
 * It is primed in one of three ways: from declaration info for a new variable, from identifier
 * info for an existing variable, or from the invoking object alone for a blank declaration. Each
 * way fills the fields, then builds the list of candidate target objects and picks one from it.
 * Assigning Scope2 rebuilds that list and re-picks the target. Apply validates every item, then
 * either hands the change to the automatic refactoring (add, rename or move) or edits the
 * declaration object directly. Finally it opens the target's editor and commits every object it
 * opened for modification.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.AutoDeclare
{
    [TypeGuid("{3974FBFC-65D3-4183-9827-3F1CBDDA5FA2}")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "No refactoring possible because of released interfaces")]
    public class AutoDeclare
        : IAutoDeclare7
    {
        #region Fields

        /// <summary>
        /// The object the declaration was started from. TargetSettings starts its upward search
        /// here, UpdateObjectList uses it for the fallback object and for the application lookup in
        /// global scope, and the blank path uses it to detect a GVL.
        /// </summary>
        private IMetaObjectStub _invokedBy = null;
        /// <summary>
        /// Non-null only on the new-declaration path. When it is set, it takes priority over
        /// _identifierInfo in Initialize, UpdateObjectList and UpdateSelectedObject.
        /// </summary>
        private IDeclarationInfo _declarationInfo = null; // only the DerivedType may be used before calling Initialize(IMetaObjectStub, IDeclarationInfo, string). Use Type (property) instead. 
        /// <summary>
        /// Set only when an existing identifier is edited. While it is null, IsAddOperation is
        /// true, so Apply treats the declaration as new.
        /// </summary>
        private IIdentifierInfo _identifierInfo = null;
        /// <summary>
        /// The object that currently holds the edited identifier. Comparing it with
        /// SelectedObject.ObjectGuid tells a move to another object apart from an edit in place.
        /// </summary>
        private Guid _identifierInfoObjectGuid = Guid.Empty;

        private string _stName = string.Empty;

        // The variable type must be provided in its textual form.
        private string _stType = string.Empty;

        /// <summary>
        /// Candidate target objects, rebuilt from scratch by UpdateObjectList. Their order matters,
        /// because UpdateSelectedObject falls back to the first entry.
        /// </summary>
        private List<ExistingAutoDeclareObject> _objectList = new List<ExistingAutoDeclareObject>();
        /// <summary>
        /// Starts as None, which leaves the object list empty until a real scope is assigned.
        /// </summary>
        private VarDeclarationScope2 _scope = VarDeclarationScope2.None;
        /// <summary>
        /// Can be null. It is also allowed to stay outside _objectList when that list is empty,
        /// because UpdateSelectedObject only replaces it when a first entry exists.
        /// </summary>
        private ExistingAutoDeclareObject _selectedObject = null;
        private string _stInitValue = string.Empty;
        private string _stAddress = string.Empty;
        private bool _bConstant = false;
        private bool _bRetain = false;
        /// <summary>
        /// Besides the declaration flag, this decides in global and access scope whether only
        /// persistent GVLs or only non-persistent GVLs are offered as targets.
        /// </summary>
        private bool _bPersistent = false;
        private string _stComment = string.Empty;
        /// <summary>
        /// Both capability flags default to true. Initialize overwrites them from the target
        /// settings before InitializeType and IsSupportedType read them.
        /// </summary>
        private bool _bLIntDataTypes = true;
        private bool _bLRealDataTypes = true;
        /// <summary>
        /// Set only by the five-argument constructor. When it is null, InitializeType skips
        /// namespace qualification of user-defined types.
        /// </summary>
        private IPreCompileContext _pcc = null;
        /// <summary>
        /// Stays null until a public Initialize completes. While it is null, IsAddOperation is true
        /// and OriginalName is empty.
        /// </summary>
        private OldDeclarationState _originalDeclaration = null;
        /// <summary>
        /// Set only by the five-argument constructor. It is exposed through Position.
        /// </summary>
        private ISourcePosition _position = null;

        #endregion

        #region ctor
        /// <summary>
        /// Leaves every field at its default: no invoker, scope None and an empty object list. One
        /// of the public Initialize overloads is expected to follow before the instance is used.
        /// </summary>
        public AutoDeclare()
        {
        }

        /// <summary>
        /// Prepares a new declaration from declaration info and records the original state for
        /// later comparison.
        /// </summary>
        public AutoDeclare(IPreCompileContext pcc, IMetaObjectStub invokedBy, IDeclarationInfo declarationInfo, string stPreselectedType, ISourcePosition position)
        {
            // _pcc has to be stored before Initialize runs, because InitializeType reads it to
            // qualify user-defined types with their namespace.
            _pcc = pcc;
            _position = position;
            Initialize(invokedBy, declarationInfo, stPreselectedType);
        }

        /// <summary>
        /// Prepares the editing of an existing identifier that lives in the object
        /// identifierInfoObjectGuid.
        /// </summary>
        public AutoDeclare(IMetaObjectStub invokedBy, IIdentifierInfo identifierInfo, Guid identifierInfoObjectGuid)
        {
            Initialize(invokedBy, identifierInfo, identifierInfoObjectGuid);
        }

        /// <summary>
        /// Prepares a blank declaration. No OldDeclarationState is created here, so the instance
        /// stays an add operation and OriginalName stays empty.
        /// </summary>
        public AutoDeclare(IMetaObjectStub invokedBy)
        {
            if (invokedBy == null)
                throw new ArgumentNullException(nameof(invokedBy));

            _invokedBy = invokedBy;
            // Both info fields are null here, so the private Initialize takes its blank branch:
            // Local scope, or Global when the invoker is a GVL.
            Initialize();
        }

        /// <summary>
        /// Validates the arguments, stores them and fills the fields. The OldDeclarationState is
        /// built only after the fields hold their initial values, and it is later compared with the
        /// edited state.
        /// </summary>
        public void Initialize(IMetaObjectStub invokedBy, IDeclarationInfo declarationInfo, string stPreselectedType)
        {
            if (invokedBy == null)
                throw new ArgumentNullException(nameof(invokedBy));

            if (declarationInfo == null)
                throw new ArgumentNullException(nameof(declarationInfo));

            _invokedBy = invokedBy;
            _declarationInfo = declarationInfo;
            // A non-null stPreselectedType replaces the type derived by InitializeType.
            Initialize(stPreselectedType);
            // Built last, so that it is created from the fully initialized fields. Building it
            // earlier would make it see empty values.
            _originalDeclaration = new OldDeclarationState(this);
        }

        /// <summary>
        /// identifierInfoObjectGuid is not validated. Guid.Empty is accepted and simply matches no
        /// object.
        /// </summary>
        public void Initialize(IMetaObjectStub invokedBy, IIdentifierInfo identifierInfo, Guid identifierInfoObjectGuid)
        {
            if (invokedBy == null)
                throw new ArgumentNullException(nameof(invokedBy));

            if (identifierInfo == null)
                throw new ArgumentNullException(nameof(identifierInfo));

            _invokedBy = invokedBy;
            _identifierInfo = identifierInfo;
            _identifierInfoObjectGuid = identifierInfoObjectGuid;
            Initialize();
            // Created after the fields are filled from identifierInfo. From here on IsAddOperation
            // is false.
            _originalDeclaration = new OldDeclarationState(this);
        }
        #endregion

        /// <summary>
        /// Returns true if this is an add operation, false if it is a replace operation.
        /// </summary>
        private bool IsAddOperation => _originalDeclaration == null || _identifierInfo == null;

        #region IAutoDeclare Members

        public IMetaObjectStub InvokedBy => _invokedBy;

        /// <summary>
        /// Every assignment, even of the unchanged value, rebuilds the candidate list and re-picks
        /// the target.
        /// </summary>
        public VarDeclarationScope2 Scope2
        {
            get => _scope;
            set
            {
                _scope = value;
                // The list has to be rebuilt first, because UpdateSelectedObject checks the
                // selection against the new list and falls back to its first entry.
                UpdateObjectList();
                UpdateSelectedObject();
            }
        }

        public IEnumerable<IAdditionalFBInitParameter> AdditionalFBInitParameters { get; set; }

        #region Scope Mapping
        /// <summary>
        /// Instance, Library and INode have no counterpart in the older enum and fall through to
        /// None. So for Instance scope the Scope getter reports None.
        /// </summary>
        internal static VarDeclarationScope MapScope2ToScope(VarDeclarationScope2 scope2)
        {
            switch (scope2)
            {
                case VarDeclarationScope2.None:      return VarDeclarationScope.None;
                case VarDeclarationScope2.Local:     return VarDeclarationScope.Local;
                case VarDeclarationScope2.Input:     return VarDeclarationScope.Input;
                case VarDeclarationScope2.Output:    return VarDeclarationScope.Output;
                case VarDeclarationScope2.InOut:     return VarDeclarationScope.InOut;
                case VarDeclarationScope2.External:  return VarDeclarationScope.External;
                case VarDeclarationScope2.Temp:      return VarDeclarationScope.Temp;
                case VarDeclarationScope2.Global:    return VarDeclarationScope.Global;
                case VarDeclarationScope2.Access:    return VarDeclarationScope.Access;
                default:                             return VarDeclarationScope.None;
            }
        }

        /// <summary>
        /// Any value without a case here becomes None. A Scope assignment goes through the Scope2
        /// setter, so it also rebuilds the object list.
        /// </summary>
        internal static VarDeclarationScope2 MapScopeToScope2(VarDeclarationScope scope)
        {
            switch (scope)
            {
                case VarDeclarationScope.None:      return VarDeclarationScope2.None;
                case VarDeclarationScope.Local:     return VarDeclarationScope2.Local;
                case VarDeclarationScope.Input:     return VarDeclarationScope2.Input;
                case VarDeclarationScope.Output:    return VarDeclarationScope2.Output;
                case VarDeclarationScope.InOut:     return VarDeclarationScope2.InOut;
                case VarDeclarationScope.External:  return VarDeclarationScope2.External;
                case VarDeclarationScope.Temp:      return VarDeclarationScope2.Temp;
                case VarDeclarationScope.Global:    return VarDeclarationScope2.Global;
                case VarDeclarationScope.Access:    return VarDeclarationScope2.Access;
                default:                            return VarDeclarationScope2.None;
            }
        }
        #endregion

        /// <summary>
        /// A view of Scope2 translated through the mapping methods. It holds no state of its own.
        /// </summary>
        public VarDeclarationScope Scope
        {
            get => MapScope2ToScope(Scope2);
            set => Scope2 = MapScopeToScope2(value);
        }

        public void SetName(string stName)
        {
            Name = stName;
        }

        /// <summary>
        /// Null is rejected and an empty string is allowed. Whether a name is valid is judged
        /// later, by Check through the target's declaration object.
        /// </summary>
        public string Name
        {
            get { return _stName; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _stName = value;
            }
        }

        public void SetType(string stType)
        {
            Type = stType;
        }

        /// <summary>
        /// Holds the type as text. InitializeType can assign it several times in a row, and the
        /// last assignment wins.
        /// </summary>
        public string Type
        {
            get { return _stType; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _stType = value;
            }
        }

        /// <summary>
        /// Returns a new array on each call, so callers cannot change the internal list through it.
        /// </summary>
        public IAutoDeclareObject[] ObjectList => _objectList.ToArray();

        public IAutoDeclareObject SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                // Only ExistingAutoDeclareObject instances are kept; any other implementation
                // leaves the selection null. The value is not checked against ObjectList.
                _selectedObject = value as ExistingAutoDeclareObject;
            }
        }

        public void SetInitValue(string stInitValue)
        {
            InitValue = stInitValue;
        }

        public string InitValue
        {
            get { return _stInitValue; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _stInitValue = value;
            }
        }

        public void SetAddress(string stAddress)
        {
            Address = stAddress;
        }

        public string Address
        {
            get { return _stAddress; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _stAddress = value;
            }
        }

        /// <summary>
        /// Persistent is assigned last but does not rebuild the object list. The
        /// persistent/non-persistent GVL filter only sees the new value at the next Scope2
        /// assignment or UpdateObjectList call.
        /// </summary>
        public void SetFlags(bool bPersistent, bool bRetain, bool bConstant)
        {
            _bConstant = bConstant;
            _bRetain = bRetain;
            Persistent = bPersistent;
        }

        public bool Constant
        {
            get { return _bConstant; }
            set { _bConstant = value; }
        }

        public bool Retain
        {
            get { return _bRetain; }
            set { _bRetain = value; }
        }

        public bool Persistent
        {
            get { return _bPersistent; }
            set { _bPersistent = value; }
        }

        public void SetComment(string stComment)
        {
            Comment = stComment;
        }

        public string Comment
        {
            get { return _stComment; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _stComment = value;
            }
        }

        /// <summary>
        /// Tells whether the automatic refactoring is allowed to handle the change. This is the
        /// case only when interface variables (Input, InOut, Output) are affected, because these
        /// change how callers see the object.
        /// </summary>
        public bool IsRefactorableOperation
        {
            get
            {
                if (SelectedObject == null)
                    return false;

                // A new variable qualifies only when it is declared in an interface scope.
                // Instance maps to None through Scope, so it never qualifies.
                if (IsAddOperation)
                    return Scope == VarDeclarationScope.Input || Scope == VarDeclarationScope.InOut || Scope == VarDeclarationScope.Output;

                // Renamed in the same object and the same scope: this is a pure rename. Past
                // IsAddOperation, _originalDeclaration is non-null, so the following dereferences
                // are valid.
                if (_identifierInfoObjectGuid == SelectedObject.ObjectGuid)
                {
                    if (!_originalDeclaration.HasDifferentScope && _originalDeclaration.HasDifferentName)
                        return true;
                }

                if (_identifierInfoObjectGuid != SelectedObject.ObjectGuid || _originalDeclaration.HasDifferentScope)
                {
                    // If the scope was changed or the object GUID was changed, the variable was declared in another object.
                    bool bOriginalScopeIsRefactorableOperation = _originalDeclaration.Scope2 == VarDeclarationScope2.Input || _originalDeclaration.Scope2 == VarDeclarationScope2.InOut || _originalDeclaration.Scope2 == VarDeclarationScope2.Output;
                    // Example: an Input of object A that is moved to Local in object B gives true
                    // through the original scope. A Local that stays Local while the object
                    // changes gives false.
                    bool bNewScopeIsRefactorableOperation = Scope == VarDeclarationScope.Input || Scope == VarDeclarationScope.InOut || Scope == VarDeclarationScope.Output;
                    return bOriginalScopeIsRefactorableOperation || bNewScopeIsRefactorableOperation;
                }
                // Reached when the object and the scope are unchanged and the name is unchanged as
                // well, for example when only the type or the comment was edited.
                return false;
            }
        }

        /// <summary>
        /// Follows the same case split as IsRefactorableOperation. It reports the global
        /// refactoring switch that belongs to the case, either auto rename or auto add/remove.
        /// </summary>
        public bool IsRefactoringEnabled
        {
            get
            {
                if (!IsRefactorableOperation)
                    return false;

                if (IsAddOperation)
                    return Refactoring.AutoAddRemoveVariableEnabled;

                if (_identifierInfoObjectGuid == SelectedObject.ObjectGuid)
                {
                    if (!_originalDeclaration.HasDifferentScope && _originalDeclaration.HasDifferentName)
                        return Refactoring.AutoRenameVariableEnabled;
                }

                if (_identifierInfoObjectGuid != SelectedObject.ObjectGuid || _originalDeclaration.HasDifferentScope)
                {
                    // If the scope was changed or the object GUID was changed, the variable was declared in another object.
                    return Refactoring.AutoAddRemoveVariableEnabled;
                }
                return false;
            }
            // Writes the global switch of the matching case, so the choice carries over to later
            // declarations. When the operation cannot be refactored, the value is dropped.
            set
            {
                if (!IsRefactorableOperation)
                    return;

                if (IsAddOperation)
                {
                    Refactoring.AutoAddRemoveVariableEnabled = value;
                    return;
                }

                if (_identifierInfoObjectGuid == SelectedObject.ObjectGuid && !_originalDeclaration.HasDifferentScope && _originalDeclaration.HasDifferentName)
                {
                    Refactoring.AutoRenameVariableEnabled = value;
                    return;
                }

                if (_identifierInfoObjectGuid != SelectedObject.ObjectGuid || _originalDeclaration.HasDifferentScope)
                    // If the scope was changed or the object GUID was changed, the variable was declared in another object.
                    Refactoring.AutoAddRemoveVariableEnabled = value;
            }
        }

        public void Apply()
        {
            // Each item is validated in turn, and the first one with an error stops Apply with an
            // AutoDeclareException before anything is modified.
            ThrowIfFailed(GetItemError(AutoDeclareItems.Name));
            ThrowIfFailed(GetItemError(AutoDeclareItems.Type));
            ThrowIfFailed(GetItemError(AutoDeclareItems.Scope));
            ThrowIfFailed(GetItemError(AutoDeclareItems.Object));
            ThrowIfFailed(GetItemError(AutoDeclareItems.InitValue));
            ThrowIfFailed(GetItemError(AutoDeclareItems.Address));
            ThrowIfFailed(GetItemError(AutoDeclareItems.Comment));

            // oldVarDeclObject receives the object opened for the selected target, and
            // newVarDeclObject receives the source object of a direct move. Both are committed in
            // the finally block, including after an early return.
            IMetaObject oldVarDeclObject = null;
            IMetaObject newVarDeclObject = null;

            try
            {
                // Built from the current state of this instance, so all later checks and edits use
                // the same snapshot.
                VarDeclaration declaration = new VarDeclaration(this);

                // DontRefactor is the default and leads to the direct edit further below. This
                // covers operations that cannot be refactored, disabled switches and a refactoring
                // that declines.
                AutomaticRefactoringQueryResult queryResult = AutomaticRefactoringQueryResult.DontRefactor;
                if (IsRefactorableOperation && IsRefactoringEnabled)
                {
                    if (IsAddOperation)
                    {
                        if (Refactoring.AutoAddRemoveVariableEnabled)
                            queryResult = Refactoring.TryAdd(SelectedObject, declaration);
                    }
                    else if (_identifierInfoObjectGuid == SelectedObject.ObjectGuid && !_originalDeclaration.HasDifferentScope && _originalDeclaration.HasDifferentName)
                    {
                        if (Refactoring.AutoRenameVariableEnabled)
                        {
                            // A rename that also changes other properties, such as the type, needs
                            // a second step. The handler replaces the whole declaration in the
                            // project the refactoring produces.
                            EventHandler<RefactoringExecutionEventArgs> eventHandler = null;
                            if (_originalDeclaration.HasDifferentProperties)
                            {
                                eventHandler = CreateReplaceVariableHandler(SelectedObject, declaration);
                                APEnvironment.RefactoringService.RefactoringPerformed += eventHandler;
                            }
                            try
                            {
                                // The rename uses the name recorded at initialization as the old
                                // name and the edited name as the new name.
                                queryResult = Refactoring.TryRename(SelectedObject, _originalDeclaration.Name, declaration.Name);
                            }
                            finally
                            {
                                // Removed in finally, so that the handler cannot fire for an
                                // unrelated later refactoring, even when TryRename throws.
                                if (eventHandler != null)
                                    APEnvironment.RefactoringService.RefactoringPerformed -= eventHandler;
                            }
                        }
                    }
                    else if (_identifierInfoObjectGuid != SelectedObject.ObjectGuid || _originalDeclaration.HasDifferentScope)
                    {
                        // A move needs the source object and the identifier's current name, so
                        // that the old declaration can be removed there and the new one added in
                        // the selected object.
                        if (Refactoring.AutoAddRemoveVariableEnabled)
                            queryResult = Refactoring.TryMove(_identifierInfoObjectGuid, _identifierInfo.Name, SelectedObject, declaration);
                    }
                }

                // Any other result means the refactoring took over, so the declaration objects are
                // left untouched here.
                if (queryResult == AutomaticRefactoringQueryResult.DontRefactor)
                {
                    if (_identifierInfo?.Variable != null) // Not a new declaration
                    {
                        // Same object: the declaration is replaced in place, looked up by its
                        // current name. This also covers a scope change without a move.
                        if (SelectedObject.ObjectGuid == _identifierInfoObjectGuid)
                        {
                            // An object without IVarDeclObject2 ends Apply quietly and no editor
                            // is opened. Whatever was opened is still committed in finally.
                            if (!(OpenVarDeclObject(SelectedObject.ObjectGuid, true, out oldVarDeclObject) is IVarDeclObject2 varDeclObj2))
                                return;

                            varDeclObj2.ReplaceDeclaration(_identifierInfo.Name, declaration);
                        }
                        else
                        {
                            // The destination is opened first. If it is not suitable, the source
                            // is never opened, because the || stops early.
                            if (!(OpenVarDeclObject(SelectedObject.ObjectGuid, true, out oldVarDeclObject) is IVarDeclObject2 destVarDeclObj2) ||
                                !(OpenVarDeclObject(_identifierInfoObjectGuid, true, out newVarDeclObject) is IVarDeclObject2 sourceVarDeclObj2))
                                return;

                            // Declare the variable in the destination object
                            destVarDeclObj2.Declare(declaration);

                            // Remove the declaration from the source object
                            sourceVarDeclObj2.RemoveDeclaration(_identifierInfo.Name);
                        }
                    }
                    else
                    {
                        // For a new variable, a declaration with the same name is replaced. When
                        // ReplaceDeclaration reports false, the code falls back to Declare.
                        IVarDeclObject2 varDeclObj2 = OpenVarDeclObject(SelectedObject.ObjectGuid, true, out oldVarDeclObject) as IVarDeclObject2;

                        if (!varDeclObj2.ReplaceDeclaration(declaration.Name, declaration))
                        {
                            varDeclObj2.Declare(declaration);
                        }
                    }
                }

                // The stub is looked up in the primary project, like every other lookup that uses
                // ProjectHandle.
                IMetaObjectStub selectedObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, SelectedObject.ObjectGuid);
                Debug.Assert(selectedObjectStub != null);
                Type selectedObjectType = selectedObjectStub.ObjectType;
                Type[] selectedObjectViewAttachments = selectedObjectStub.EmbeddedObjectTypes;

                // The editor is chosen from the object type together with its embedded object
                // types, so that the default editor view for that combination is used.
                Guid idEditorViewToUse = ((IEngine)APEnvironment.Engine).Frame.ViewFactoryManager.GetDefaultEditorViewFactory(selectedObjectType, selectedObjectViewAttachments);

                // The editor that was in front before is remembered and brought back after the
                // target editor opens. If no editor was in front, nothing is restored.
                IEditorView evPreset = ((IEngine)APEnvironment.Engine).Frame.EditorViewInFront;
                try
                {
                    // The preselected online state applies only while the editor opens.
                    // EndPreselectOnlineState runs in finally, so the preselection is ended even
                    // when opening throws.
                    APEnvironment.OnlineUIMgr.BeginPreselectOnlineState(new OnlineState());
                    ((IEngine)APEnvironment.Engine).Frame.OpenEditorView(selectedObjectStub, idEditorViewToUse, null);
                }
                finally
                {
                    APEnvironment.OnlineUIMgr.EndPreselectOnlineState();
                }

                if (evPreset != null)
                    ((IEngine)APEnvironment.Engine).Frame.EditorViewInFront = evPreset;
            }
            finally
            {
                // Objects obtained for modification are committed with the modified flag set,
                // whether Apply finished, returned early or threw.
                if (oldVarDeclObject != null)
                    APEnvironment.ObjectMgr.SetObject(oldVarDeclObject, true, null);
                if (newVarDeclObject != null)
                    APEnvironment.ObjectMgr.SetObject(newVarDeclObject, true, null);
            }
        }

        /// <summary>
        /// Builds the RefactoringPerformed handler used by a rename. It opens the selected object
        /// in the project the refactoring writes to, replaces the declaration with the full new
        /// one, and commits the object. Any exception is reported through MarkAsFailure and not
        /// thrown further.
        /// </summary>
        private EventHandler<RefactoringExecutionEventArgs> CreateReplaceVariableHandler(IAutoDeclareObject selectedObject, VarDeclaration declaration)
        {
            return (sender, args) =>
            {
                try
                {
                    bool bModified = false;
                    // The object is fetched from args.DestinationProject, not from ProjectHandle,
                    // so the replacement lands in the project the refactoring produced.
                    IMetaObject selectedVarDeclMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(args.DestinationProject, selectedObject.ObjectGuid);
                    Debug.Assert(selectedVarDeclMetaObject != null);

                    try
                    {
                        IObject selectedObject2 = selectedVarDeclMetaObject.Object;
                        IEmbeddedObject[] embeddedObjects = selectedObject2.EmbeddedObjects;
                        if (embeddedObjects == null || embeddedObjects.Length == 0)
                            return;

                        // Only the first embedded IVarDeclObject2 is edited. When the object has
                        // none, nothing changes.
                        IVarDeclObject2 varDeclObj2 = embeddedObjects.OfType<IVarDeclObject2>().FirstOrDefault();
                        if (varDeclObj2 == null)
                            return;

                        // Looked up by declaration.Name, which is the name after the rename.
                        // TryRename is passed that same name as its new name.
                        varDeclObj2.ReplaceDeclaration(declaration.Name, declaration);
                        bModified = true;
                    }
                    finally
                    {
                        // Commits with bModified false when no declaration object was found or
                        // replaced. Passing this identifies the caller to the object manager.
                        APEnvironment.ObjectMgr.SetObject(selectedVarDeclMetaObject, bModified, this);
                    }
                }
                catch (Exception e)
                {
                    args.MarkAsFailure(selectedObject.ObjectGuid, e);
                }
            };
        }
        
        /// <summary>
        /// Returns null when the selected object can take the declaration, and a localized message
        /// otherwise. Apply and GetItemError rely on null meaning no error.
        /// </summary>
        public string GetObjectError()
        {
            if (SelectedObject == null)
                return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "NoObjectSelected");

            // Opened only for reading. The meta object is discarded, so this check commits
            // nothing.
            if (OpenVarDeclObject(SelectedObject.ObjectGuid, false, out _) == null)
                return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "IncompatibleObjectSelected");

            return null;
        }

        /// <summary>
        /// Every item except Object is checked by the target's declaration object. The item's enum
        /// name is passed as the property name, for example AutoDeclareItems.Type is passed as
        /// "Type". Unknown items report no error.
        /// </summary>
        public string GetItemError(AutoDeclareItems item)
        {
            switch (item)
            {
                case AutoDeclareItems.Scope:
                case AutoDeclareItems.Name:
                case AutoDeclareItems.Type:
                case AutoDeclareItems.InitValue:
                case AutoDeclareItems.Address:
                case AutoDeclareItems.Comment:
                    return Check(Enum.GetName(typeof(AutoDeclareItems), item));
                case AutoDeclareItems.Object:
                    return GetObjectError();
                default:
                    return null;
            }
        }

        #endregion

        /// <summary>
        /// Returns no error when there is no target or the target has no IVarDeclObject2. Those
        /// cases are left to the Object item, which GetObjectError reports.
        /// </summary>
        private string Check(string stProperty)
        {
            if (SelectedObject != null)
            {
                IVarDeclObject2 varDeclObj = OpenVarDeclObject(SelectedObject.ObjectGuid, false, out _) as IVarDeclObject2;
                if (varDeclObj != null)
                {
                    VarDeclaration decl = new VarDeclaration(this);
                    return varDeclObj.CheckVarDeclaration(decl, stProperty);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first embedded object that implements IVarDeclObject, or null. metaObject is
        /// set in either case, so a caller that opened for modification has to commit it even when
        /// the result is null.
        /// </summary>
        internal static IVarDeclObject OpenVarDeclObject(Guid objectGuid, bool bToModify, out IMetaObject metaObject)
        {
            if (bToModify)
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, objectGuid);
            else
                metaObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, objectGuid);

            Debug.Assert(metaObject != null);
            IObject obj = metaObject.Object;
            Debug.Assert(obj != null);
            IEmbeddedObject[] embeddedObjects = obj.EmbeddedObjects;

            if (embeddedObjects != null)
            {
                foreach (object embeddedObject in embeddedObjects)
                {
                    if (embeddedObject is IVarDeclObject)
                    {
                        return (IVarDeclObject)embeddedObject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Tells whether an object can hold declarations: actions and transitions qualify through
        /// their type, any other object through an embedded type that implements IVarDeclObject.
        /// Any exception during the lookup counts as false.
        /// </summary>
        private static bool CheckVarDeclObject(Guid objectGuid)
        {
            try
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
                Debug.Assert(mos != null);

                // Actions and transitions together with their embedded objects belong to the POU
                // They do not know anything about their POU, that's why a check with their own type is necessary first
                if (typeof(IActionObject).IsAssignableFrom(mos.ObjectType))
                    return true;

                // Transitions are accepted for the same reason as actions, which the comment above
                // gives.
                if (typeof(ITransitionObject).IsAssignableFrom(mos.ObjectType))
                    return true;

                Type[] embeddedObjectTypes = mos.EmbeddedObjectTypes;

                if (embeddedObjectTypes != null)
                {
                    foreach (Type t in embeddedObjectTypes)
                    {
                        // The interface is matched by its full name through ReflectionHelper, not
                        // by type identity.
                        if (ReflectionHelper.CheckImplementsInterface(t, typeof(IVarDeclObject).FullName))
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// A null message means the item passed. Any other string, including an empty one, throws.
        /// </summary>
        private static void ThrowIfFailed(string stMessage)
        {
            if (stMessage != null)
            {
                throw new AutoDeclareException(stMessage);
            }
        }

        /// <summary>
        /// Turns the derived type into text. Array types get the placeholder '0..__UPPERBOUND__' in
        /// place of each '*', bit types become BOOL, and references become their base type.
        /// User-defined types may be prefixed with their namespace, and 64-bit types are narrowed
        /// when the target lacks them. Without a derived type the type is empty.
        /// </summary>
        private void InitializeType()
        {
            if (_declarationInfo.DerivedType != null)
            {
                IType type = _declarationInfo.DerivedType;
                Type = _declarationInfo.DerivedType.ToString();

                if (TypeClass.Array == _declarationInfo.DerivedType.Class)
                {
                    Type = Type.Replace("*", "0..__UPPERBOUND__");
                }
                else if (_declarationInfo.DerivedType.Class == TypeClass.Bit)
                {
                    Type = "BOOL";
                }
                else if (_declarationInfo.DerivedType.Class == TypeClass.Reference)
                {
                    Type = ((IReferenceType)_declarationInfo.DerivedType).Base.ToString();
                    // The checked type is switched to the reference's base type as well, so the
                    // user-defined type check below looks at the referenced type.
                    type = ((IReferenceType)_declarationInfo.DerivedType).Base;
                }

                // Qualification is attempted only with a precompile context and only for
                // user-defined types.
                if (_pcc != null && type.Class == TypeClass.Userdef)
                {
                    IUserdefType newUserDef = type as IUserdefType;
                    if (APEnvironment.LanguageModelUtilities.PreCompileUtils is IPreCompileUtilities10 preCompileUtils)
                    {
                        // When the library may only be used qualified, the namespace is prefixed.
                        // For example, namespace "Lib" and type "T" give "Lib.T".
                        if (preCompileUtils.IsQualifiedOnly(newUserDef, (_pcc as IPreCompileContext12), out string stNamespace))
                        {
                            Type = stNamespace + "." + type?.ToString();
                        }
                    }
                    else
                    {
                        IPreCompileContext12 newPCC = _pcc as IPreCompileContext12;
                        ILibraryTable3 libTable = newPCC?.LibraryTable as ILibraryTable3;

                        // The fallback looks up signatures by the derived type's text and acts
                        // only on exactly one match. An ambiguous or empty result leaves the type
                        // unqualified.
                        ISignature[] signatures = _pcc.FindSignature(_declarationInfo.DerivedType.ToString());
                        if (signatures != null && signatures.Length == 1)
                        {
                            ISignature signature = signatures[0];

                            string stNamespace = string.Empty;
                            if (libTable != null && !string.IsNullOrEmpty(signature.LibraryPath))
                            {
                                if (libTable.GetQualifiedOnly(_pcc, signature.LibraryPath))
                                    stNamespace = libTable.GetNamespaceOfLibrary(signature.LibraryPath, newPCC);

                                if (!string.IsNullOrEmpty(stNamespace))
                                    Type = stNamespace + "." + _declarationInfo.DerivedType;
                            }
                        }
                    }
                }

                // These checks use the class of the derived type, not of a reference's base type.
                // The replacements are enum member names: an LINT on a target without 64-bit
                // integers becomes "DInt", and a namespace prefix set above is dropped.
                if (!_bLIntDataTypes)
                {
                    switch (_declarationInfo.DerivedType.Class)
                    {
                        case TypeClass.LWord: Type = TypeClass.DWord.ToString(); break;
                        case TypeClass.ULInt: Type = TypeClass.UDInt.ToString(); break;
                        case TypeClass.LInt: Type = TypeClass.DInt.ToString(); break;
                        case TypeClass.LTime: Type = TypeClass.Time.ToString(); break;
                    }
                }

                // Without LREAL support, LREAL becomes "Real", which is the TypeClass member name.
                if (!_bLRealDataTypes && _declarationInfo.DerivedType.Class == TypeClass.LReal)
                {
                    Type = TypeClass.Real.ToString();
                }
            }
            else
            {
                Type = string.Empty;
            }
        }

        /// <summary>
        /// Reads the target capability flags first, because InitializeType depends on them. It then
        /// fills scope, name, type and attributes from declaration info, identifier info or
        /// defaults, in that order of preference, and ends by rebuilding the candidates and the
        /// selection.
        /// </summary>
        private void Initialize(string stPreselectedType = null)
        {
            ITargetSettings targetSettings = TargetSettings;
            _bLIntDataTypes = LocalTargetSettings.LintDataTypes.GetBoolValue(targetSettings);
            _bLRealDataTypes = LocalTargetSettings.LRealDataType.GetBoolValue(targetSettings);

            if (_declarationInfo != null)
            {
                // Only Input, Output, CONFIG and Instance get their own scope. Every other flag,
                // including InOut, falls back to Local on this path.
                switch (_declarationInfo.VarFlag)
                {
                    case VarFlag.Input: Scope2 = VarDeclarationScope2.Input; break;
                    case VarFlag.Output: Scope2 = VarDeclarationScope2.Output; break;
                    case VarFlag.CONFIG: Scope2 = VarDeclarationScope2.Global; break;
                    case VarFlag.Instance: Scope2 = VarDeclarationScope2.Instance; break;
                    default: Scope2 = VarDeclarationScope2.Local; break;
                }

                Name = _declarationInfo.Name ?? string.Empty;

                if (stPreselectedType != null)
                    Type = stPreselectedType;
                else
                    InitializeType();
            }
            else if (_identifierInfo != null)
            {
                // The flags are tested in a fixed order, and the first match wins. For example, a
                // variable carrying both InOut and Input becomes InOut.
                if (_identifierInfo.Variable != null)
                {
                    if (_identifierInfo.Variable.GetFlag(VarFlag.CONFIG))
                        Scope2 = VarDeclarationScope2.Global;
                    else if (_identifierInfo.Variable.GetFlag(VarFlag.InOut))
                        Scope2 = VarDeclarationScope2.InOut;
                    else if (_identifierInfo.Variable.GetFlag(VarFlag.Input))
                        Scope2 = VarDeclarationScope2.Input;
                    else if (_identifierInfo.Variable.GetFlag(VarFlag.Output))
                        Scope2 = VarDeclarationScope2.Output;
                    else if (_identifierInfo.Variable.GetFlag(VarFlag.Temp))
                        Scope2 = VarDeclarationScope2.Temp;
                    else if (_identifierInfo.Variable.GetFlag(VarFlag.Instance))
                        Scope2 = VarDeclarationScope2.Instance;
                    else if (_identifierInfo.Variable.GetFlag(VarFlag.External))
                        Scope2 = VarDeclarationScope2.External;
                    else
                        Scope2 = VarDeclarationScope2.Local;
                }
                else
                {
                    // An identifier without a variable is treated as Local.
                    Scope2 = VarDeclarationScope2.Local;
                }

                Name = _identifierInfo.Name ?? string.Empty;


                if (stPreselectedType != null)
                {
                    Type = stPreselectedType;
                }
                else
                {
                    Type = _identifierInfo.Type != null ? _identifierInfo.Type.ToString() : string.Empty;
                }

                // Missing address, comment or initial value become empty strings, because the
                // properties reject null.
                Address = _identifierInfo.Variable?.Address != null ? _identifierInfo.Variable.Address.ToString() : string.Empty;
                Comment = _identifierInfo.Comment ?? string.Empty;
                Constant = _identifierInfo.Variable != null && _identifierInfo.Variable.GetFlag(VarFlag.Constant);
                InitValue = _identifierInfo.Variable?.Initial != null ? _identifierInfo.Variable.Initial.ToString() : string.Empty;
                // Persistent is set when either the RetainInstance flag or the RetainPersistent
                // flag is present.
                Persistent = _identifierInfo.Variable != null && (_identifierInfo.Variable.GetFlag(VarFlag.RetainInstance) || _identifierInfo.Variable.GetFlag(VarFlag.RetainPersistent));
                Retain = _identifierInfo.Variable != null && _identifierInfo.Variable.GetFlag(VarFlag.RETAIN);
            }
            else
            {
                // The Scope assignment already rebuilds the list through Scope2. The list is
                // rebuilt again at the end of this method anyway.
                Scope = VarDeclarationScope.Local;
                if (_invokedBy != null)
                {
                    if (typeof(IGVLObject).IsAssignableFrom(_invokedBy.ObjectType))
                        Scope = VarDeclarationScope.Global;
                }
                Name = string.Empty;
                Type = string.Empty;
                Address = string.Empty;
                Comment = string.Empty;
                Constant = false;
                InitValue = string.Empty;
                Persistent = false;
                Retain = false;
            }

            // Drops the leading "STRUCT" but keeps the parentheses. For example, "STRUCT(a:=1)"
            // becomes "(a:=1)", because index 6 is the opening parenthesis.
            if (InitValue.StartsWith("STRUCT(") && InitValue.EndsWith(")"))
                InitValue = InitValue.Substring(6, InitValue.Length - 6);

            // Rebuilt after every field is set. The Scope2 assignments above ran before Persistent
            // had its final value, and the global-scope GVL filter depends on Persistent.
            UpdateObjectList();
            UpdateSelectedObject();
        }

        /// <summary>
        /// Walks up from the invoker to its application, and falls back to the primary project's
        /// active application. From the application it walks up to the enclosing device and looks
        /// up the settings by the device identification. When no invoker or no device is found, the
        /// result is null.
        /// </summary>
        private ITargetSettings TargetSettings
        {
            get
            {
                if (InvokedBy == null)
                    return null;

                IMetaObjectStub current = InvokedBy;
                Guid appGuid = Guid.Empty;

                while (current != null)
                {
                    if (typeof(IApplicationObject).IsAssignableFrom(current.ObjectType))
                    {
                        appGuid = current.ObjectGuid;
                        break;
                    }
                    // A top-level object ends the walk without an application, which triggers the
                    // active-application fallback below.
                    if (current.ParentObjectGuid == Guid.Empty)
                    {
                        break;
                    }
                    current = APEnvironment.ObjectMgr.GetMetaObjectStub(current.ProjectHandle, current.ParentObjectGuid);
                }

                if (appGuid == Guid.Empty)
                {
                    IProject project = ((IEngine)APEnvironment.Engine).Projects.PrimaryProject;
                    appGuid = project?.ActiveApplication ?? Guid.Empty;
                }

                Guid devGuid = Guid.Empty;

                if (appGuid != Guid.Empty)
                {
                    current = APEnvironment.ObjectMgr.GetMetaObjectStub(InvokedBy.ProjectHandle, appGuid);
                    while (current != null)
                    {
                        if (typeof(IDeviceObject).IsAssignableFrom(current.ObjectType))
                        {
                            devGuid = current.ObjectGuid;
                            break;
                        }
                        if (current.ParentObjectGuid == Guid.Empty)
                        {
                            break;
                        }
                        current = APEnvironment.ObjectMgr.GetMetaObjectStub(current.ProjectHandle, current.ParentObjectGuid);
                    }
                }

                if (devGuid != Guid.Empty)
                {
                    // The device object is loaded only for reading, to get its identification. An
                    // object that is not a device object yields null.
                    IMetaObject devMo = APEnvironment.ObjectMgr.GetObjectToRead(InvokedBy.ProjectHandle, devGuid);

                    if (devMo?.Object is IDeviceObject devObj)
                    {
                        IDeviceIdentification devIdent = devObj.DeviceIdentification;

                        return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devIdent);
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Mirrors the narrowing done in InitializeType. Without 64-bit integer support, LWORD,
        /// LTIME, LINT and ULINT are rejected, and without LREAL support, LREAL is rejected.
        /// </summary>
        public bool IsSupportedType(Operator opDataType)
        {
            if (!_bLIntDataTypes &&
                (opDataType == Operator.LWord ||
                 opDataType == Operator.LTime ||
                 opDataType == Operator.LInt ||
                 opDataType == Operator.ULInt))
            {
                return false;
            }

            if (!_bLRealDataTypes &&
                (opDataType == Operator.LReal))
            {
                return false;
            }

            return true;
        }

        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be fixed with FENVAVEL-90266")]
        public void UpdateObjectList()
        {
            // Cleared first, so every call rebuilds the whole list for the current _scope. None
            // leaves it empty.
            _objectList.Clear();
            switch (_scope)
            {
                case VarDeclarationScope2.None:
                    break;

                case VarDeclarationScope2.Local:
                case VarDeclarationScope2.Input:
                case VarDeclarationScope2.Output:
                case VarDeclarationScope2.InOut:
                case VarDeclarationScope2.External:
                case VarDeclarationScope2.Temp:
                case VarDeclarationScope2.Instance:
                    // The starting object comes from the declaration info, else the identifier's
                    // object, else the invoker. Objects that cannot hold declarations produce
                    // null, and the list then stays empty.
                    ExistingAutoDeclareObject currentObject = null;
                    if (_declarationInfo != null)
                    {
                        currentObject = CreateAutoDeclareObject(_declarationInfo.ObjectGuid);
                    }
                    else if (_identifierInfo != null)
                    {
                        currentObject = CreateAutoDeclareObject(_identifierInfoObjectGuid);
                    }
                    else
                    {
                        currentObject = CreateAutoDeclareObject(_invokedBy.ObjectGuid);
                    }
                    if (currentObject == null)
                        break;

                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, currentObject.ObjectGuid);
                    Debug.Assert(mos != null);
                    // Instance variables are offered only for methods and property accessors. For
                    // any other object the list stays empty.
                    if (_scope == VarDeclarationScope2.Instance)
                    {
                        if (!typeof(IPOUMethodObject).IsAssignableFrom(mos.ObjectType) && !typeof(IPropertyAccessorObject).IsAssignableFrom(mos.ObjectType))
                            break;

                        _objectList.Add(currentObject);
                        break;
                    }

                    // Actions and transitions are not offered themselves, because their
                    // declarations belong to their POU.
                    if (!typeof(IActionObject).IsAssignableFrom(mos.ObjectType) && !typeof(ITransitionObject).IsAssignableFrom(mos.ObjectType))
                    {
                        _objectList.Add(currentObject);
                    }

                    // From an action, method, transition or accessor the walk goes up to the
                    // owning POU, and for an accessor through its property. For example, method M
                    // in function block FB1 gives [M, FB1], and action A in program P gives [P].
                    if ((typeof(IActionObject).IsAssignableFrom(mos.ObjectType)
                        || typeof(IPOUMethodObject).IsAssignableFrom(mos.ObjectType)
                        || typeof(IPropertyAccessorObject).IsAssignableFrom(mos.ObjectType)
                        || typeof(ITransitionObject).IsAssignableFrom(mos.ObjectType))
                        && mos.ParentObjectGuid != Guid.Empty)
                    {
                        mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                        Debug.Assert(mos != null);
                        if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType))
                        {
                            currentObject = CreateAutoDeclareObject(mos.ObjectGuid);
                            if (currentObject == null)
                                break;
                            _objectList.Add(currentObject);
                        }
                        else if (typeof(IPropertyObject).IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid != Guid.Empty)
                        {
                            mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                            Debug.Assert(mos != null);
                            if (typeof(IPOUObject).IsAssignableFrom(mos.ObjectType))
                            {
                                currentObject = CreateAutoDeclareObject(mos.ObjectGuid);
                                if (currentObject == null)
                                    break;
                                _objectList.Add(currentObject);
                            }
                        }
                    }
                    break;

                case VarDeclarationScope2.Global:
                case VarDeclarationScope2.Access:
                    // The invoker's own application and whether that application sits inside
                    // another application decide which GVLs are visible.
                    Guid appObjectGuid = GetApplicationGuid(_invokedBy.ProjectHandle, _invokedBy.ObjectGuid);
                    bool bParentAppExists = HasParentApp(_invokedBy.ProjectHandle, appObjectGuid);
                    Guid[] objListGuids = APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);
                    Debug.Assert(objListGuids != null);
                    foreach (Guid guid in objListGuids)
                    {
                        IMetaObjectStub mosCurrent = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, guid);
                        Debug.Assert(mosCurrent != null);

                        bool bIsCorrectGVLType = false;
                        // Persistent declarations go only to persistent GVLs. Non-persistent ones
                        // go only to GVLs that are not persistent.
                        if (_bPersistent)
                        {
                            bIsCorrectGVLType = typeof(IPersistentGVLObject).IsAssignableFrom(mosCurrent.ObjectType);
                        }
                        else
                        {
                            bIsCorrectGVLType = typeof(IGVLObject).IsAssignableFrom(mosCurrent.ObjectType) && !typeof(IPersistentGVLObject).IsAssignableFrom(mosCurrent.ObjectType);
                        }

                        if (bIsCorrectGVLType)
                        {
                            Guid currentAppObjGuid = GetApplicationGuid(ProjectHandle, guid);
                            // Without nesting, a GVL is accepted when it belongs to the invoker's
                            // application or to no application at all.
                            if (!bParentAppExists)
                            {
                                if (currentAppObjGuid != appObjectGuid && currentAppObjGuid != Guid.Empty)
                                {
                                    bIsCorrectGVLType = false;
                                }
                            }
                            else
                            {
                                // With nested applications, a GVL is accepted when its
                                // application's dotted name is a string prefix of the invoker's
                                // application name. GVLs outside any application, or an invoker
                                // without an application, are accepted.
                                if (currentAppObjGuid != Guid.Empty && appObjectGuid != Guid.Empty)
                                {
                                    string invokedByAppFullName = APEnvironment.ObjectMgr.GetDottedFullName(_invokedBy.ProjectHandle, appObjectGuid);
                                    string currentAppFullName = APEnvironment.ObjectMgr.GetDottedFullName(ProjectHandle, currentAppObjGuid);
                                    if (!invokedByAppFullName.StartsWith(currentAppFullName))
                                    {
                                        bIsCorrectGVLType = false;
                                    }
                                }
                            }

                            if (bIsCorrectGVLType)
                            {
                                ExistingAutoDeclareObject customObject = CreateAutoDeclareObject(mosCurrent.ObjectGuid);
                                if (customObject != null)
                                {
                                    // Insertion keeps an order. customId is the index to insert
                                    // before, and -1 means append.
                                    int customId = -1;
                                    foreach (var listObject in _objectList)
                                    {
                                        IMetaObjectStub mosCurt = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, listObject.ObjectGuid);

                                        if (currentAppObjGuid == Guid.Empty)
                                        {
                                            // A GVL outside any application goes before the first
                                            // top-level entry whose name sorts after it, ignoring
                                            // case. Otherwise it is appended.
                                            if (!(mosCurt.ParentObjectGuid == Guid.Empty && string.Compare(customObject.Name, listObject.Name, true) < 0))
                                                continue;
                                            customId = _objectList.IndexOf(listObject);
                                            break;
                                        }

                                        // Append itself => Put it first
                                        if (mosCurt.ParentObjectGuid == Guid.Empty)
                                        {
                                            // An application-bound GVL goes before the first
                                            // top-level entry, so project-level GVLs stay behind
                                            // application ones.
                                            customId = _objectList.IndexOf(listObject);
                                            break;
                                        }

                                        string[] currentNamePath = APEnvironment.ObjectMgr.GetObjectNamePath(ProjectHandle, guid);
                                        string[] listNamePath = APEnvironment.ObjectMgr.GetObjectNamePath(ProjectHandle, listObject.ObjectGuid);

                                        // A deeper name path goes first. At equal depth, the name
                                        // that sorts earlier, ignoring case, goes first.
                                        if (currentNamePath.Length > listNamePath.Length)
                                        {
                                            customId = _objectList.IndexOf(listObject);
                                            break;
                                        }
                                        if (currentNamePath.Length == listNamePath.Length && String.Compare(mosCurrent.Name, mosCurt.Name, true) < 0)
                                        {
                                            customId = _objectList.IndexOf(listObject);
                                            break;
                                        }
                                    }
                                    if (customId == -1)
                                        _objectList.Add(customObject);
                                    else
                                        _objectList.Insert(customId, customObject);
                                }
                            }
                        }
                    }
                    break;

                // Library and INode scopes offer only the current selection, when there is one.
                case VarDeclarationScope2.Library:
                case VarDeclarationScope2.INode:
                    if (_selectedObject != null)
                        _objectList.Add(_selectedObject);
                    break;
            }
        }

        /// <summary>
        /// The search starts at the parent, not at the object itself. Passed an application, this
        /// therefore returns the enclosing application, or Guid.Empty when there is none.
        /// </summary>
        private static Guid GetApplicationGuid(int nProjectHandle, Guid objGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
            while (mos.ParentObjectGuid != Guid.Empty)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    return mos.ObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Only the direct parent is checked. Guid.Empty as input gives false without any lookup.
        /// </summary>
        private static bool HasParentApp(int nProjectHandle, Guid objGuid)
        {
            if (objGuid == Guid.Empty)
                return false;

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);

            if (mos.ParentObjectGuid != Guid.Empty)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);

                if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Without a selection, it picks the declaring object, with the declaration info's GVL
        /// taking precedence when it is set, or the identifier's object. A selection that is not in
        /// the list is then replaced by the first list entry. With an empty list, the previous
        /// selection is kept.
        /// </summary>
        public void UpdateSelectedObject()
        {
            if (_selectedObject == null)
            {
                if (_declarationInfo != null)
                {
                    _selectedObject = CreateAutoDeclareObject(_declarationInfo.ObjectGuid);
                    if (_declarationInfo is IDeclarationInfo3 declarationInfo3)
                    {
                        Guid gvlGuid = declarationInfo3.GVLGuid;
                        if (gvlGuid != Guid.Empty)
                            _selectedObject = CreateAutoDeclareObject(gvlGuid);
                    }
                }
                else if (_identifierInfo != null)
                {
                    _selectedObject = CreateAutoDeclareObject(_identifierInfoObjectGuid);
                }
            }

            if (_selectedObject == null || !_objectList.Contains(_selectedObject))
            {
                if (_objectList.Count > 0)
                    _selectedObject = _objectList[0];
            }
        }

        /// <summary>
        /// Every static lookup in this class goes through the primary project's handle.
        /// </summary>
        internal static int ProjectHandle
        {
            get
            {
                Debug.Assert(((IEngine)APEnvironment.Engine).Projects.PrimaryProject != null);
                return ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle;
            }
        }

        /// <summary>
        /// Returns null for objects that cannot hold declarations. Otherwise it builds a display
        /// name by appending the ancestors as "Parent: Child" in brackets, and stops at the first
        /// application that is not nested in another one. For example, method M in FB1 in an
        /// application under a device gives "M [Application: FB1]".
        /// </summary>
        private static ExistingAutoDeclareObject CreateAutoDeclareObject(Guid objectGuid)
        {
            if (CheckVarDeclObject(objectGuid))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
                Debug.Assert(mos != null);

                string objectName = GetLocalizedName(mos);

                string parentName = string.Empty;
                while (mos.ParentObjectGuid != Guid.Empty)
                {
                    mos = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, mos.ParentObjectGuid);
                    Debug.Assert(mos != null);
                    if (parentName.Length == 0)
                        parentName = GetLocalizedName(mos);
                    else
                        parentName = string.Format("{0}: {1}", GetLocalizedName(mos), parentName);

                    if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                    {
                        if (mos.ParentObjectGuid != Guid.Empty)
                        {
                            // Continue only if this application is a child of another application.
                            IMetaObjectStub newMos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
                            if (!typeof(IApplicationObject).IsAssignableFrom(newMos.ObjectType))
                            {
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }

                if (parentName.Length > 0)
                    objectName = string.Format("{0} [{1}]", objectName, parentName);

                return new ExistingAutoDeclareObject(objectGuid, objectName);
            }

            return null;
        }

        /// <summary>
        /// The full object is loaded only when its type provides a localized display name.
        /// Otherwise the stub name is used.
        /// </summary>
        private static string GetLocalizedName(IMetaObjectStub mos)
        {
            Debug.Assert(mos != null);
            if (typeof(IHasLocalizedDisplayName).IsAssignableFrom(mos.ObjectType))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                Debug.Assert(mo != null);
                return ((IHasLocalizedDisplayName)mo.Object).LocalizedDisplayName;
            }

            return mos.Name;
        }
        /// <summary>
        /// Combines the three boolean flags into one value. For example, Constant together with
        /// Retain gives Constant | Retain.
        /// </summary>
        internal VarDeclarationFlags Flags
        {
            get
            {
                VarDeclarationFlags flags = VarDeclarationFlags.None;
                if (Constant)
                    flags |= VarDeclarationFlags.Constant;
                if (Retain)
                    flags |= VarDeclarationFlags.Retain;
                if (Persistent)
                    flags |= VarDeclarationFlags.Persistent;
                return flags;
            }
        }

        /// <summary>
        /// Empty for blank or uninitialized instances, which have no OldDeclarationState.
        /// </summary>
        public string OriginalName
        {
            get
            {
                if (_originalDeclaration != null)
                    return _originalDeclaration.Name;

                return string.Empty;
            }
        }

        public ISourcePosition Position => _position;
    }
}
