/*
 * Collects the variables that generated input-handling code needs and gives each one a unique
 * generated name. Collect (from visual elements) and CollectFromHotkeys (from a hotkey
 * configuration) walk each input event or hotkey. They get or create a per-method variable set and
 * route every action's declarations either into that set or, for actions that declare
 * function-block variables, into an object-wide action table. When collecting ends, naming passes
 * run: method variables with initial values get single "genv" names, the others are packed into
 * per-type "arrgenv" arrays per method, and function-block variables get "genvInput" names. All
 * names come from one case-insensitive counter table seeded with the already declared variables,
 * so a name is never handed out twice or equal to a seeded one. Several steps branch on
 * CompilerVersions flags, which decide whether arrays are used, how temporary variables share
 * slots and whether methods are walked in name order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using System.Linq;
using Operator = PELTELOR.ElreVia.Core.LanguageModel.Operator;
using PELTELOR.ElreVia.VisualObject.Hotkeys;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Subclasses supply only MethodByHotkey, which picks the handler method that receives a
    /// hotkey's declarations; all other collecting and naming lives here.
    /// </summary>
    internal abstract class InputHandlingVariableDeclarationTable_Base
    {
        #region private fields
        /// <summary>
        /// Maps each base name or identifier handed out so far to the next numeric suffix to try
        /// for it; keys compare case-insensitively, so "GENV" and "genv" count as the same name.
        /// </summary>
        private readonly Dictionary<string, Int32> _declaredVars = new Dictionary<string, Int32>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// dictionary with key = method name value = variables
        /// </summary>
        private readonly Dictionary<string, InputHandlingMethodVariables> _methods2Variables = new Dictionary<string, InputHandlingMethodVariables>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Function-block variables per action, kept per object rather than per method; filled by
        /// AddInputActionDeclarations, named by AssignDeclaredFbVariableNames and read back through
        /// GetVariablesToDeclare and FBVariablesForActions.
        /// </summary>
        protected readonly Dictionary<IInputAction, IVariableToDeclare[]> _action2FbVariables = new Dictionary<IInputAction, IVariableToDeclare[]>();
        /// <summary>
        /// When true, Collect looks up each element's input configuration without the context's
        /// description trees.
        /// </summary>
        private bool _bProcessSubElements;
        /// <summary>
        /// Names of methods in which at least one function-block variable has the type "__LAZY";
        /// queried by UsingInstanceLazies.
        /// </summary>
        private readonly HashSet<string> _methodsWithLazies = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        #endregion

        #region constructor
        /// <summary>
        /// Seeds the name table so no generated name equals an existing variable; a name listed
        /// twice also reserves its first suffixed form, e.g. "x" twice reserves "x" and "x1".
        /// </summary>
        public InputHandlingVariableDeclarationTable_Base(IEnumerable<VarInfo> alreadyDeclaredVars)
        {            
            if (alreadyDeclaredVars == null) { throw new ArgumentNullException("alreadyDeclaredVars"); }
            foreach (VarInfo var in alreadyDeclaredVars)
            {
                DeclareUnique(var.name);
            }            
        }
        #endregion

        #region properties
        /// <summary>
        /// Only affects calls of Collect made afterwards.
        /// </summary>
        internal void SetProcessSubElements(bool bProcessSubElements)
        {
            _bProcessSubElements = bProcessSubElements;
        }

        /// <summary>
        /// Lookup is case-insensitive. An unknown method yields a fresh empty set that is not
        /// stored, so anything added to it is lost; AssureMethodAvailable is the variant that
        /// stores.
        /// </summary>
        public InputHandlingMethodVariables this [string stMethod]
        {            
            get
            {
                InputHandlingMethodVariables variables;
                // if the visual element or its predecessors are not event listener for mouse events then 
                // no declarations are found 
                return _methods2Variables.TryGetValue(stMethod, out variables) ? variables : new InputHandlingMethodVariables();
            }
        }

        public Dictionary<IInputAction, IVariableToDeclare[]> Action2FbVariables
        {
            get { return _action2FbVariables; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Both arguments are required. The method name of each input event selects, creating when
        /// needed, the variable set that all of that event's actions add to, using the context's
        /// project handle and object guid. After all elements, names are assigned once for
        /// everything collected so far, followed by the function-block names.
        /// </summary>
        public void Collect(IEnumerable<IVisualElem> vel, CodeGenContext cgContext)
        {
            if (vel == null) { throw new ArgumentNullException("vel"); }
            if (cgContext == null) { throw new ArgumentNullException("cgContext"); }

            foreach (IVisualElem elem in vel)
            {
                IInputConfiguration cfg = null;
                if (_bProcessSubElements)
                    cfg = Utilities.GetInputConfiguration(elem);
                else
                    cfg = Utilities.GetInputConfiguration(elem, cgContext.DescriptionTrees);

                foreach (IInputEvent evt in cfg.InputEvents)
                {
                    InputHandlingMethodVariables vars = AssureMethodAvailable(evt.MethodName);                    

                    foreach (IInputAction action in evt.Actions)
                    {
                        AddDeclarations(vars, action, cgContext.VisualObject.MetaObject.ProjectHandle, cgContext.VisualObject.MetaObject.ObjectGuid, elem, evt.MethodName);
                    }
                }
            }

            // The _Before3301 variant gives temporary variables no shared slots, passes no names
            // to equivalent variables and walks methods in dictionary order.
            if (CompilerVersions.LT_V33_0_10)
            {
                AssignDeclaredVariableNames_Before3301();
            }
            else
            {
                AssignDeclaredVariableNames();
            }
            AssignDeclaredFbVariableNames();
        }

        /// <summary>
        /// A null configuration returns before any naming pass runs. Each hotkey's declarations go
        /// to the method MethodByHotkey returns for it, so several hotkeys can share one variable
        /// set.
        /// </summary>
        public void CollectFromHotkeys(IHotkeysConfiguration configuration, IMetaObject moCalling)
        {
            if (configuration == null)
            {
                return;
            }
            var visElemFinder = new VisualElementForHotkeysFinder(moCalling);
            foreach (var hotkeyInput in configuration.ConfiguredHotkeys)
            {
                string methodName = MethodByHotkey(hotkeyInput.Hotkey);
                InputHandlingMethodVariables vars = AssureMethodAvailable(methodName);

                var executeStandardAction = hotkeyInput.InputAction as IExecuteStandardAction;
                var executeMouseAction = hotkeyInput.InputAction as PELTELOR.ElreVia.VisualEditor.Hotkeys.ExecuteMouseInputAction;
                if (executeStandardAction != null && executeStandardAction.InputAction != null)
                {
                    var action2 = executeStandardAction.InputAction as IInputAction2;
                    // An action that is not IInputAction2 is treated as needing an element
                    // instance; such actions are skipped when no element matches the hotkey's
                    // ElementId, while actions that need none are added even with a null element.
                    bool requiresVisualElemInstance = action2 == null || action2.RequiresElementInstance;
                    IVisualElem visElem = visElemFinder.GetOptionalVisualElement(hotkeyInput.ElementId);
                    if (!requiresVisualElemInstance || visElem != null)
                        AddDeclarations(vars, executeStandardAction.InputAction, moCalling.ProjectHandle, moCalling.ObjectGuid, visElem, methodName);
                }
                else if (executeMouseAction != null && executeMouseAction.CodeGenerationHelp != null &&
                         executeMouseAction.CodeGenerationHelp is ExecuteMouseEventsDummyInputAction)
                {
                    // Mouse input actions contribute only through their
                    // ExecuteMouseEventsDummyInputAction helper, and always with no visual
                    // element.
                    AddDeclarations(vars, (ExecuteMouseEventsDummyInputAction)executeMouseAction.CodeGenerationHelp, moCalling.ProjectHandle, moCalling.ObjectGuid, null, methodName);
                }
            }
            // Here the current naming variant runs regardless of LT_V33_0_10; function-block
            // variables are named by this call only when GE_V35_8 is set.
            AssignDeclaredVariableNames();
            if (CompilerVersions.GE_V35_8)
            {
                AssignDeclaredFbVariableNames();
            }
        }

        // Variables to declare:
        // - In this object
        // - In the listener event methods
        protected void AddDeclarations(InputHandlingMethodVariables vars, IInputAction action, int nProjectHandle, Guid gdOwningObject, IVisualElem optionalVisualElem, string stMethodName)
        {
            // An action may implement both interfaces and then contributes method-local
            // declarations as well as function-block declarations.
            if (action is IInputActionHasDeclaration2)
            {
                vars.AddInputActionDeclarations((IInputActionHasDeclaration2)action, nProjectHandle, gdOwningObject, optionalVisualElem); 
            }
            // Function-block declarations go to the object-wide table, not to vars; the method
            // name is only used to record lazies.
            if (action is IInputActionHasDeclaration4)
            {
                AddInputActionDeclarations((IInputActionHasDeclaration4)action, nProjectHandle, gdOwningObject, optionalVisualElem, stMethodName); 
            }
        }

        /// <summary>
        /// True only after a collecting call has seen a "__LAZY" function-block variable for that
        /// method; the name compares case-insensitively.
        /// </summary>
        public bool UsingInstanceLazies(string stMethodName)
        {
            return _methodsWithLazies.Contains(stMethodName);
        }
        
        public IVariableToDeclare[] GetVariablesToDeclare(IInputAction action)
        {
            IVariableToDeclare[] result;
            // Actions with no entry, including ones whose GetFbVariablesToDeclare returned null,
            // get an empty array rather than null.
            if (!_action2FbVariables.TryGetValue(action, out result))
            {
                result = new IVariableToDeclare[0];
            }
            return result;
        }

        /// <summary>
        /// Get all VarInfos for the function block variables declared for the input actions.
        /// </summary>
        /// <param name="varType">Variable kind to set on every returned info.</param>
        /// <returns>Infos for internally generated variables.</returns>
        public IEnumerable<VarInfo> FBVariablesForActions(Operator varType)
        {
            // The sequence is lazy, so copying and sorting happen when enumeration starts and use
            // the names assigned by then; sorting makes the output order independent of the
            // table's enumeration order.
            var vars = new List<IVariableToDeclare[]>(_action2FbVariables.Values);
            vars.Sort(CompareVarArrays);
            foreach (var declarations in vars)
            {
                foreach (IVariableToDeclare declaration in declarations)
                {
                    VarInfo varInfo = VarInfo.Create();
                    // Only the first name and first initial value of each declaration are used, so
                    // a declaration with Count above one still yields a single VarInfo.
                    varInfo.name = declaration.VariableNames[0];
                    varInfo.type = declaration.Type;
                    varInfo.vartype = varType;
                    // A missing or empty first initial value leaves InitValueString unset.
                    if (declaration.InitialValues != null && !string.IsNullOrEmpty(declaration.InitialValues[0]))
                    {
                        varInfo.InitValueString = declaration.InitialValues[0];
                    }                    
                    yield return varInfo;
                }
            }
        }

        #endregion

        #region private/protected methods
        
        /// <summary>
        /// CollectFromHotkeys calls this once per configured hotkey to choose the variable set its
        /// declarations go to.
        /// </summary>
        protected abstract string MethodByHotkey(IHotkey hotkey);

        /// <summary>
        /// Sort variables so that arrays always end up at the same memory addresses regardless of declaration order.
        /// </summary>
        /// <param name="lhs">Left hand side declarations of an action.</param>
        /// <param name="rhs">Right hand side declarations of an action.</param>
        /// <returns>Value less than zero if <paramref name="lhs"/> precedes <paramref name="rhs"/> sorting order, zero if both are equal, greater than zero otherwise.</returns>
        private int CompareVarArrays(IVariableToDeclare[] lhs, IVariableToDeclare[] rhs)
        {
            // A null array sorts before any non-null one.
            if (lhs == null && rhs == null) { return 0; }
            if (lhs == null) { return -1; }
            if (rhs == null) { return 1; }

            // Shorter arrays come first (lengths 2 and 3 give -1), then element Counts decide,
            // then names pairwise with the culture-sensitive string.CompareTo. Example: same
            // shape, names "genvInput2" and "genvInput1", gives a positive result, so rhs sorts
            // first.
            if (lhs.Length != rhs.Length) { return lhs.Length - rhs.Length; }

            for (int i = 0; i < lhs.Length; i++)
            {
                IVariableToDeclare varLhs = lhs[i];
                IVariableToDeclare varRhs = rhs[i];
                if (varLhs.Count != varRhs.Count) { return varLhs.Count - varRhs.Count; }
                // Expects VariableNames to hold at least Count entries, as the naming passes
                // assign them.
                for (int j = 0; j < varLhs.Count; j++)
                {
                    string stNameLhs = varLhs.VariableNames[j];
                    string stNameRhs = varRhs.VariableNames[j];
                    int result = stNameLhs.CompareTo(stNameRhs);
                    if (result != 0) { return result; }
                }
            }
            return 0;
        }

        private void AddInputActionDeclarations(IInputActionHasDeclaration4 action, int nProjectHandle, Guid gdOwningObject, IVisualElem elem, string stMethodName)
        {
            // Each action may be registered only once; the assert fires only in debug builds, and
            // in release builds Dictionary.Add throws on a second registration.
            Debug.Assert(!(_action2FbVariables.ContainsKey((IInputAction)action)));
            if (action != null)
            {
                var vars = action.GetFbVariablesToDeclare(nProjectHandle, gdOwningObject, elem);
                if (vars != null)
                {
                    foreach (var eVariableToDeclare in vars)
                    {
                        // The comparison is case-sensitive, so only exactly "__LAZY" marks the
                        // method.
                        if (eVariableToDeclare.Type.Equals("__LAZY"))
                        {
                            _methodsWithLazies.Add(stMethodName);
                        }
                    }
                    // A null result stores nothing, so GetVariablesToDeclare later returns an
                    // empty array for that action.
                    _action2FbVariables.Add((IInputAction)action, vars);
                }
            }
        }

        private void AssignDeclaredFbVariableNames()
        {
            // Names are drawn in table enumeration order, Count names per declaration. Example:
            // Count 2 then Count 1, with no earlier "genvInput" names, gives
            // {"genvInput","genvInput1"} and {"genvInput2"}.
            var varNames = new List<IVariableToDeclare>();
            foreach (var varAry in _action2FbVariables.Values)
            {
                foreach (var variableToDeclare in varAry)
                {
                    varNames.Add(variableToDeclare);
                }
            }
            foreach (var variableToDeclare in varNames)
            {
                var names = new string[variableToDeclare.Count];
                for (int i = 0; i < variableToDeclare.Count; ++i)
                {
                    names[i] = DeclareUnique("genvInput");
                }
                variableToDeclare.VariableNames = names;
            }
        }

        /// <summary>
        /// Variables with initial values get individual "genv" names; the others are packed per
        /// method and per type into one "arrgenv" array each. Names are written to each variable
        /// and to all its equivalent variables in the same method, so equivalents share storage.
        /// </summary>
        protected void AssignDeclaredVariableNames()
        {
            var dictArrayVars = new Dictionary<InputHandlingMethodVariables, List<IVariableToDeclare>>();
            var valuedVars = CollectVarToDeclareCandidatesForArray(dictArrayVars);

            foreach (var methVars in valuedVars)
            {
                foreach (var var in methVars.Value)
                {
                    // Each valued variable with Count n draws n fresh names, e.g. Count 2 after
                    // one earlier "genv" gives "genv1" and "genv2".
                    string[] stNames = new string[var.Count];
                    for (int i = 0; i < var.Count; i++)
                    {
                        stNames[i] = DeclareUnique("genv");
                    }
                    foreach (var declaration in methVars.Key.GetAllEquivalentVariables(var))
                    {
                        declaration.VariableNames = stNames;
                    }
                }
            }

            // Arrays are built in AllMethods order, sorted by method name under GE_V35_1, so the
            // same array names land on the same methods from run to run.
            foreach (InputHandlingMethodVariables mthVars in AllMethods)
            {
                List<IVariableToDeclare> lstArrayVars;
                if (dictArrayVars.TryGetValue(mthVars, out lstArrayVars))
                {
                    var arrayDeclarations = BuildArrayDeclarationTable(lstArrayVars);
                    foreach (var arrayDeclaration in arrayDeclarations)
                    {
                        string stType = arrayDeclaration.Key;
                        IEnumerable<IVariableToDeclare> varsOfSameType = arrayDeclaration.Value;
                        
                        // Temporary variables all start at index 0 and each takes nMaxTempLength
                        // slots, so they overlap in the leading elements. Example: temporaries
                        // with Count 2 and 3 plus one other with Count 2 give the temporaries
                        // arrgenv[0..2], the other arrgenv[3] and arrgenv[4], and bounds 0..4.
                        var tempVars = varsOfSameType.Where(v => v is IVariableToDeclare2 && ((IVariableToDeclare2) v).IsTemporaryVariable);
                        varsOfSameType = varsOfSameType.Except(tempVars);

                        string stArray = DeclareUnique("arrgenv");
                        int iIndex = 0;
                        int nMaxTempLength = 0;
                        if (tempVars.Any())
                        {
                            // A temporary variable with a smaller Count still gets nMaxTempLength
                            // names.
                            nMaxTempLength = tempVars.Max(v => v.Count);
                        }
                        foreach (IVariableToDeclare var in tempVars)
                        {
                            iIndex = 0;                            
                            iIndex = DeclareVariableNames(mthVars, stArray, iIndex, var, nMaxTempLength);
                        }
                        // After the last temporary variable iIndex equals nMaxTempLength, or 0 if
                        // there is none, so the other variables start right after the shared
                        // slots.
                        foreach (IVariableToDeclare var in varsOfSameType)
                        {                            
                            iIndex = DeclareVariableNames(mthVars, stArray, iIndex, var, var.Count);
                        }

                        // The upper bound is the last index used; with no temporary variables the
                        // array has exactly the sum of the Counts as elements.
                        mthVars.AddArrayDecl(new InputHandlingArrayDeclaration(stType, stArray, 0, iIndex - 1));
                    }
                }
            }
        }

        /// <summary>
        /// Gives var nrElements consecutive elements of stArray starting at iIndex, marks it as
        /// array-backed, copies the same names to every equivalent variable of the method and
        /// returns the first index after them.
        /// </summary>
        private static int DeclareVariableNames(InputHandlingMethodVariables mthVars, string stArray, int iIndex, IVariableToDeclare var, int nrElements)
        {
            string[] stNames = new string[nrElements];
            for (int i = 0; i < nrElements; i++)
            {
                stNames[i] = string.Format("{0}[{1}]", stArray, iIndex++);
            }
            var.VariableNames = stNames;
            var.ArrayDeclaration = InputHandlingArrayDeclaration.UsesArrayDeclarationSignal;
            foreach (var declaration in mthVars.GetAllEquivalentVariables(var))
            {
                declaration.VariableNames = stNames;
            }
            return iIndex;
        }

        /// <summary>
        /// The variables of all methods. From V35.1 on, the methods are enumerated sorted by their names.
        /// </summary>
        internal IEnumerable<InputHandlingMethodVariables> AllMethods
        {
            get
            {
                // Sorting by name, case-insensitively, makes the order independent of the order in
                // which methods were added.
                if (CompilerVersions.GE_V35_1)
                {
                    var sorted = new SortedDictionary<string, InputHandlingMethodVariables>(_methods2Variables, StringComparer.OrdinalIgnoreCase);
                    foreach (var methodDeclarations in sorted.Values)
                    {
                        yield return methodDeclarations;
                    }
                }
                else
                {
                    foreach (var methodDeclarations in _methods2Variables.Values)
                    {
                        yield return methodDeclarations;
                    }
                }
            }
        }

        /// <summary>
        /// Names reach only the variable itself, not its equivalents, and each array candidate
        /// takes its own consecutive indices with no shared temporary slots.
        /// </summary>
        private void AssignDeclaredVariableNames_Before3301()
        {
            var dictArrayVars = new Dictionary<InputHandlingMethodVariables, List<IVariableToDeclare>>();
            var nonArrayVars = new List<IVariableToDeclare>();

            CollectVarToDeclareCandidatesForArray_Before3301(nonArrayVars, dictArrayVars);
            
            foreach (IVariableToDeclare var in nonArrayVars)
            {
                string[] stNames = new string[var.Count];
                for (int i = 0; i < var.Count; i++)
                {
                    stNames[i] = DeclareUnique("genv");
                }
                var.VariableNames = stNames;
            }

            // Methods are walked in dictionary order here, whatever GE_V35_1 says.
            foreach (InputHandlingMethodVariables mthVars in _methods2Variables.Values)
            {
                List<IVariableToDeclare> lstArrayVars;
                if (dictArrayVars.TryGetValue(mthVars, out lstArrayVars))
                {
                    var arrayDeclarations = BuildArrayDeclarationTable(lstArrayVars);
                    foreach (var arrayDeclaration in arrayDeclarations)
                    {
                        string stType = arrayDeclaration.Key;
                        List<IVariableToDeclare> varsOfSameType = arrayDeclaration.Value;

                        // Example: "INT" variables with Count 1 and Count 2 get arrgenv[0], then
                        // arrgenv[1] and arrgenv[2], with bounds 0..2.
                        string stArray = DeclareUnique("arrgenv");
                        int iIndex = 0;
                        for (int i = 0; i < varsOfSameType.Count; i++)
                        {
                            IVariableToDeclare var = varsOfSameType[i];
                            string[] stNames = new string[var.Count];
                            for (int j = 0; j < var.Count; j++)
                            {
                                stNames[j] = string.Format("{0}[{1}]", stArray, iIndex++);
                            }
                            var.VariableNames = stNames;
                            var.ArrayDeclaration = InputHandlingArrayDeclaration.UsesArrayDeclarationSignal;
                        }
                        mthVars.AddArrayDecl(new InputHandlingArrayDeclaration(stType, stArray, 0, iIndex - 1));
                    }
                }
            }
        }

        /// <summary>
        /// Build a hash table that maps types names to variable declarations. E.g. "LREAL" => { lrValue0, lrValue1 }.
        /// </summary>
        /// <param name="varsToDeclare">Possible var declarations.</param>
        /// <returns>All vars with different types.</returns>
        private Dictionary<string, List<IVariableToDeclare>> BuildArrayDeclarationTable(ICollection<IVariableToDeclare> varsToDeclare)
        {
            // Types compare case-insensitively, so "int" and "INT" share one array; within a type
            // the input order is kept.
            var result = new Dictionary<string, List<IVariableToDeclare>>(StringComparer.OrdinalIgnoreCase);
            foreach (IVariableToDeclare var in varsToDeclare)
            {
                List<IVariableToDeclare> lst;
                if(!result.TryGetValue(var.Type, out lst))
                {
                    lst = new List<IVariableToDeclare>();
                    result.Add(var.Type, lst);
                }
                lst.Add(var);
            }
            return result;
        }

        /// <summary>
        /// Get-or-create with case-insensitive names, so "OnClick" and "onclick" share one set.
        /// </summary>
        protected InputHandlingMethodVariables AssureMethodAvailable(string stMethod)
        {
            InputHandlingMethodVariables vars;
            if (!_methods2Variables.TryGetValue(stMethod, out vars))
            {
                vars = new InputHandlingMethodVariables();
                _methods2Variables.Add(stMethod, vars);
            }
            return vars;
        }

        private void CollectVarToDeclareCandidatesForArray_Before3301(List<IVariableToDeclare> lstNonArrayVars, Dictionary<InputHandlingMethodVariables, List<IVariableToDeclare>> dictArrayVars)
        {
            Debug.Assert(lstNonArrayVars != null);
            Debug.Assert(dictArrayVars != null);
            // When GE_V32_0_4 is not set, no variable becomes an array element and every one gets
            // separate "genv" names.
            bool bWithArrays = CompilerVersions.GE_V32_0_4;
            foreach (InputHandlingMethodVariables mthVars in _methods2Variables.Values)
            {
                foreach (IVariableToDeclare var in mthVars.AllVariablesToDeclare)
                {
                    // Only variables whose InitialValues is null become array candidates.
                    if (bWithArrays && var.InitialValues == null)
                    {
                        List<IVariableToDeclare> lst;
                        if (!dictArrayVars.TryGetValue(mthVars, out lst))
                        {
                            lst = new List<IVariableToDeclare>();
                            dictArrayVars.Add(mthVars, lst);
                        }
                        lst.Add(var);
                    }
                    else
                    {
                        lstNonArrayVars.Add(var);
                    }
                }
            }
        }

        /// <summary>
        /// Variables with no InitialValues go into dictArrayVars as array candidates; the rest are
        /// grouped per method in the returned collection. Under GE_V35_1 that collection is a list,
        /// which keeps insertion order, and the adapter lets the same code fill either kind.
        /// </summary>
        private IEnumerable<KeyValuePair<InputHandlingMethodVariables, List<IVariableToDeclare>>> CollectVarToDeclareCandidatesForArray(Dictionary<InputHandlingMethodVariables, List<IVariableToDeclare>> dictArrayVars)
        {
            Debug.Assert(dictArrayVars != null, "dictArrayVars != null");
            IEnumerable<KeyValuePair<InputHandlingMethodVariables, List<IVariableToDeclare>>> valuedVars;

            // use ordered dictionary in case of V35.1 and newer
            if (CompilerVersions.GE_V35_1) 
            {
                valuedVars = new List<KeyValuePair<InputHandlingMethodVariables, List<IVariableToDeclare>>>();
            }
            else
            {
                valuedVars = new Dictionary<InputHandlingMethodVariables, List<IVariableToDeclare>>();
            }
            var valuedVarsAdapter = new ListOrDictionaryAdapter<InputHandlingMethodVariables, List<IVariableToDeclare>>(valuedVars);

            foreach (InputHandlingMethodVariables mthVars in _methods2Variables.Values)
            {
                foreach (IVariableToDeclare var in mthVars.AllVariablesToDeclare)
                {
                    if (var.InitialValues == null)
                    {
                        List<IVariableToDeclare> lst;
                        if (!dictArrayVars.TryGetValue(mthVars, out lst))
                        {
                            lst = new List<IVariableToDeclare>();
                            dictArrayVars.Add(mthVars, lst);
                        }
                        lst.Add(var);
                    }
                    else
                    {
                        List<IVariableToDeclare> lst;
                        if (!valuedVarsAdapter.TryGetValue(mthVars, out lst))
                        {
                            lst = new List<IVariableToDeclare>();
                            valuedVarsAdapter.Add(mthVars, lst);
                        }
                        lst.Add(var);
                    }
                }
            }

            return valuedVars;
        }

        /// <summary>
        /// The list form keeps insertion order and finds keys by reference in linear time; the
        /// dictionary form uses the dictionary's own key lookup.
        /// </summary>
        private class ListOrDictionaryAdapter<T, V> where T : class
        {
            private Dictionary<T, V> _baseDict;
            private List<KeyValuePair<T, V>> _baseList;
            internal ListOrDictionaryAdapter(IEnumerable<KeyValuePair<T, V>> baseColl)
            {
                Debug.Assert(baseColl != null, "baseColl != null");
                _baseDict = baseColl as Dictionary<T, V>;
                _baseList = baseColl as List<KeyValuePair<T, V>>;
                Debug.Assert(_baseDict != null || _baseList != null, "_baseDict != null || _baseList != null");
            }
            internal void Add(T key, V value) 
            { 
                if (_baseDict != null)
                {
                    _baseDict.Add(key, value);
                }
                else
                {
                    _baseList.Add(new KeyValuePair<T, V>(key, value));
                }
            }
            internal bool TryGetValue(T key, out V value)
            {
                if (_baseDict != null)
                {
                    return _baseDict.TryGetValue(key, out value);
                }
                else
                {
                    // List.Find returns the default pair when nothing matches, which the
                    // comparison below detects.
                    KeyValuePair<T, V> foundElement = 
                        _baseList.Find(
                            delegate(KeyValuePair<T, V> toCompare) 
                            { return ReferenceEquals(toCompare.Key, key); });
                    if (default(KeyValuePair<T, V>).Equals(foundElement))
                    {
                        value = default(V);
                        return false;
                    }
                    value = foundElement.Value;
                    return true;
                }
            }
            /// <summary>
            /// Exposes whichever collection was wrapped.
            /// </summary>
            internal IEnumerable<KeyValuePair<T, V>> Base
            {
                get
                {
                    if (_baseDict != null)
                    {
                        return _baseDict;
                    }
                    else
                    {
                        return _baseList;
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns stVar itself when unused, else the first free stVar plus number, starting at the
        /// stored counter. Example: "genv" gives "genv"; again gives "genv1" with counter 2; if
        /// "genv2" was already declared, a third call skips to "genv3".
        /// </summary>
        protected string DeclareUnique(string stVar)
        {
            int iNr;
            if (!_declaredVars.TryGetValue(stVar, out iNr))
            {
                _declaredVars.Add(stVar, 1);
                return stVar;
            }
            while (_declaredVars.ContainsKey(GetIdentifier(stVar, iNr)))
            {
                iNr++;
            }
            // The recursive call registers the suffixed name itself, so a later request for that
            // exact name gets its own suffix.
            string sRes = DeclareUnique(GetIdentifier(stVar, iNr));
            _declaredVars[stVar] = iNr + 1;
            return sRes;
        }

        /// <summary>
        /// Plain concatenation, e.g. "arrgenv" and 1 give "arrgenv1".
        /// </summary>
        private string GetIdentifier(string stVar, int iNr)
        {
            return string.Format("{0}{1}", stVar, iNr);
        }
        #endregion
    }
}
