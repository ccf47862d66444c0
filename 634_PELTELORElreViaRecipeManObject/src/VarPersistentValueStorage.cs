/*
 * Keeps the values of a global variable list's persistent variables in a recipe and writes them
 * back to the running controller. SaveActualValues walks from the list to its parent object and
 * finds or creates a recipe manager there, then a recipe definition named "PersistentVariables"
 * under it. It syncs that definition's variables with the list's variables, expanded down to leaf
 * elements, makes sure a recipe "PersVars" exists, and, when the application is logged in, reads
 * the current online values into that recipe. RestoreValues follows the same lookup path but
 * creates nothing, so it only succeeds after a save has built the definition and its recipe. It
 * then writes "PersVars" back to the controller.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.GVLObject;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.MessageService;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>
    /// Implements the persistent-value storage interface through the recipe manager, using a recipe
    /// definition as the store for saved values.
    /// </summary>
    [TypeGuid("{ABD59FCC-1239-4AA7-B387-A94DFCC0F50D}")]
    public class VarPersistentValueStorage : IVarPersistentValueStorage5
    {
        /// <summary>
        /// Factory id used by SaveActualValues to create a recipe manager when the list's parent
        /// has none.
        /// </summary>
        private static readonly Guid RecipeManObjectFactory = new Guid("{E0FF89FC-3462-44FD-9A21-620B3680F5E6}");
        /// <summary>
        /// Factory id used by SaveActualValues to create the "PersistentVariables" recipe
        /// definition when the recipe manager has none.
        /// </summary>
        private static readonly Guid RecipeDefinitionObjectFactory = new Guid("{9A012DC5-D96A-468E-B79B-735DAE2DBD47}");

        /// <summary>
        /// Returns false when the application is offline or when any of the recipe manager, the
        /// "PersistentVariables" definition or its "PersVars" recipe is missing; otherwise it
        /// writes the recipe and returns true.
        /// </summary>
        public bool RestoreValues(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub gvlStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            // The parent of the variable list is the object whose guid identifies the online
            // application and whose children hold the recipe manager.
            IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, gvlStub.ParentObjectGuid);

            Guid recipeMgrGuid = Guid.Empty;
            Guid recipeDefinitionObjGuid = Guid.Empty;
            IRecipeDefinitionObject2 rdo = null;

            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(parentStub.ObjectGuid);
            // Restoring writes to the controller, so nothing is looked up unless the parent's
            // application exists and is logged in.
            if (app == null || !app.IsLoggedIn)
                return false;

            IMetaObjectStub recipeMgrMos = null;
            // Takes the first child whose type implements IRecipeManObject; recipeMgrMos keeps the
            // last stub examined, and it is used below only when a match set recipeMgrGuid.
            foreach (Guid g in parentStub.SubObjectGuids)
            {
                recipeMgrMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, g);
                if (typeof(IRecipeManObject).IsAssignableFrom(recipeMgrMos.ObjectType))
                {
                    recipeMgrGuid = g;
                    break;
                }
            }
            if (recipeMgrGuid == Guid.Empty)
                return false;

            IMetaObjectStub rdoMos = null;
            foreach (Guid g in recipeMgrMos.SubObjectGuids)
            {
                rdoMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, g);
                // Both the type and the exact name "PersistentVariables" must match, so other
                // recipe definitions under the same manager are ignored.
                if (typeof(IRecipeDefinitionObject).IsAssignableFrom(rdoMos.ObjectType) && rdoMos.Name == "PersistentVariables")
                {
                    recipeDefinitionObjGuid = g;
                    break;
                }
            }
            if (recipeDefinitionObjGuid == Guid.Empty)
                return false;

            rdo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, recipeDefinitionObjGuid).Object as IRecipeDefinitionObject2;
            bool noRecipe = false;
            // Despite its name, noRecipe ends true only when a recipe named "PersVars" exists,
            // because the loop breaks on the match and every other recipe resets the flag to
            // false.
            foreach (IRecipe rec in rdo.Recipes)
            {
                if (rec.Name == "PersVars")
                {
                    noRecipe = true;
                    break;
                }
                else
                {
                    noRecipe = false;
                }
            }
            if (!noRecipe)
                return false;
            if (rdo != null)
            {
                // Type problems are reported to the message storage before the online write.
                CheckForInvalidTypes(rdo);

                // The online access object is disposed by the using block even if the write
                // throws.
                using (IRecipeDefinitionOnlineAccess rdoa = rdo.CreateOnlineAccess())
                {
                    if (rdoa != null)
                    {
                        // Writes the values stored in the "PersVars" recipe to the controller.
                        rdoa.WriteRecipe("PersVars", 300, true);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns 0 on success, 1 when the user cancels the overwrite prompt, and -1 when the
        /// recipe manager or definition can't be found or created, or when the application is not
        /// logged in after the definition was saved.
        /// </summary>
        public int SaveActualValues(int projectHandle, Guid objectGuid, ISignature2 signature)
        {
            IMetaObject mo = null;
            IObject obj = null;

            // Only the variable list's stub comes from projectHandle; the parent, the recipe
            // manager and the definition are all looked up and created in the primary project.
            int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            Guid recipeMgrGuid = Guid.Empty;
            Guid recipeDefinitionObjGuid = Guid.Empty;

            IMetaObjectStub gvlStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, gvlStub.ParentObjectGuid);

            IMetaObjectStub recipeMgrMos = null;
            foreach (Guid g in parentStub.SubObjectGuids)
            {
                recipeMgrMos = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, g);
                if (typeof(IRecipeManObject).IsAssignableFrom(recipeMgrMos.ObjectType))
                {
                    recipeMgrGuid = g;
                    break;
                }
            }
            // The online UI service may be null, so each call to it below is made with ?. and
            // skipped when it is missing.
            IOnlineUIServices5 uiSrv = APEnvironment.OnlineUIMgrOrNull as IOnlineUIServices5;
            if (recipeMgrGuid == Guid.Empty)
            {
                // Creating the manager is wrapped in one compound undo action, so undo removes it
                // in a single step.
                IUndoManager undo = APEnvironment.ObjectMgr.GetUndoManager(primaryProjectHandle);
                try
                {
                    undo.BeginCompoundAction("CreateRecipeMgr");
                    obj = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(RecipeManObjectFactory).Create();

                    // Set RecipesInPlc to false if possible (not TwinCAT)
                    IRecipeManObject3 recipeMgr3 = obj as IRecipeManObject3;
                    if (recipeMgr3 != null)
                        recipeMgr3.RecipesInPlc = false;

                    // Online modification is allowed only around the AddObject call, and the
                    // finally block ends it and closes the undo action even if creation throws.
                    uiSrv?.BeginAllowOnlineModification();
                    recipeMgrGuid = APEnvironment.ObjectMgr.AddObject(primaryProjectHandle, parentStub.ObjectGuid, Guid.NewGuid(), obj, Strings.RecipeManObject_Name, -1);
                }
                finally
                {
                    uiSrv?.EndAllowOnlineModification();
                    undo.EndCompoundAction();
                }
            }
            // The stub is fetched again because recipeMgrMos is null or the last non-matching
            // sibling when the manager was just created.
            if (recipeMgrGuid != Guid.Empty)
                recipeMgrMos = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, recipeMgrGuid);
            else return -1;

            IMetaObjectStub rdoMos = null;
            foreach (Guid g in recipeMgrMos.SubObjectGuids)
            {
                rdoMos = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProjectHandle, g);
                if (typeof(IRecipeDefinitionObject).IsAssignableFrom(rdoMos.ObjectType) && rdoMos.Name == "PersistentVariables")
                {
                    recipeDefinitionObjGuid = g;
                    break;
                }
            }
            // Create and add a new RecipeDefinitionObject if not existent.
            if (recipeDefinitionObjGuid == Guid.Empty)
            {
                try
                {
                    uiSrv?.BeginAllowOnlineModification();
                    obj = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(RecipeDefinitionObjectFactory).Create();
                    recipeDefinitionObjGuid = APEnvironment.ObjectMgr.AddObject(primaryProjectHandle, recipeMgrGuid, Guid.NewGuid(), obj, "PersistentVariables", -1);
                }
                finally
                {
                    uiSrv?.EndAllowOnlineModification();
                }
            }
            // AddObject can fail to give a guid, and nothing can be saved without the definition.
            if (recipeDefinitionObjGuid == Guid.Empty) return -1;
            // Check if recipe exists. If exists prompt for overwrite recipe?
            mo = APEnvironment.ObjectMgr.GetObjectToRead(primaryProjectHandle, recipeDefinitionObjGuid);
            // Here noRecipe has the opposite sense from RestoreValues: it stays true unless a
            // "PersVars" recipe is found.
            bool noRecipe = true;
            foreach (IRecipe rec in ((IRecipeDefinitionObject)mo.Object).Recipes)
            {
                if (rec.Name == "PersVars")
                {
                    noRecipe = false;
                    break;
                }
                else
                {
                    noRecipe = true;
                }
            }
            if (!noRecipe)
            {
                PromptResult result = APEnvironment.MessageService.Prompt(Strings.OverwritePersistentVariables
                    , PromptChoice.YesNoCancel, PromptResult.Yes, "PromptOverwriteValues");

                // Only Cancel stops the save; both Yes and No go on and overwrite the stored
                // values.
                if (result.Equals(PromptResult.Cancel))
                    return 1;
            }
            // The progress operation is finished by the outer finally on every exit path,
            // including the -1 return for an offline application.
            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                // The definition is taken for writing here, and the inner finally always hands it
                // back with SetObject, even when the update throws.
                mo = APEnvironment.ObjectMgr.GetObjectToModify(primaryProjectHandle, recipeDefinitionObjGuid);
                IRecipeDefinitionObject2 rdo = null;
                try
                {
                    rdo = mo.Object as IRecipeDefinitionObject2;
                    // Existing variables are indexed by name; Hashtable.Add throws if two existing
                    // variables share a name.
                    Hashtable vars = new Hashtable();
                    foreach (IRecipeVariable var in rdo.Variables)
                        vars.Add(var.VariableName, var);
                    // On a first update there are no stored names, so the exact-name lookup below
                    // is skipped.
                    bool firstUpdate = vars.Count == 0;

                    // With a reference compile context the list is expanded from the compiled
                    // signature; without one, the else branch falls back to the signature passed
                    // in and the precompile context.
                    ICompileContext comCon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(parentStub.ObjectGuid);
                    if (comCon != null)
                    {
                        ISignature sig = comCon.GetSignature(gvlStub.ObjectGuid);
                        // Collects every variable name kept or created in this pass; variables
                        // whose names are not in it are removed afterwards.
                        var usedVariables = new LDictionary<string, string>();

                        RecipeVariable.ClearVariableTypesHashtables();
                        // Both static flags stay set for the whole bulk update and are cleared
                        // below and again in the finally block.
                        RecipeVariable.InUpdateCycle = true;
                        // When "PersVars" is the only recipe it is removed and noRecipe is set, so
                        // a new "PersVars" is created after the variable list has been rebuilt.
                        if (rdo.Recipes.Count == 1 && rdo.Recipes[0].Name == "PersVars")
                        {
                            rdo.Recipes.Remove(rdo.Recipes[0]);
                            noRecipe = true;
                        }
                        if (rdo.Recipes.Count == 0)
                            RecipeVariableList.UsageWithoutEditor = true;

                        foreach (IVariable elem in sig.All)
                        {
                            string elemName = elem.OrgName;
                            string sigOrgName = sig.OrgName;
                            // With a map_to attribute the mapped name is expanded instead, and
                            // sigOrgName is set to null so no list-name prefix is added or checked
                            // for it.
                            if (elem.HasAttribute("map_to"))
                            {
                                elemName = elem.GetAttributeValue("map_to");
                                sigOrgName = null;
                            }
                            // Expands the element into leaf paths; an element with no subelements
                            // comes back as its own name.
                            LList<string> variables = GetRecursiveSubelements(comCon, elemName, sigOrgName);
                            progress.NextTask(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "SavingPersistentValues"), variables.Count, String.Empty);

                            foreach (string var in variables)
                            {
                                // Leaf paths containing a double underscore are not stored.
                                if (var.Contains("__"))
                                    continue;

                                string varName = var;
                                bool remapped = false;

                                // A leaf path that doesn't start with the list name is marked as
                                // remapped; a matching stored variable is then renamed to the
                                // qualified form.
                                if (sigOrgName != null && !varName.StartsWith(sigOrgName))
                                    remapped = true;

                                bool createVariable = true;
                                if (!firstUpdate)
                                {
                                    if (vars.Contains(varName))
                                    {
                                        // Example: with list name "GVL" and leaf "x", a stored
                                        // variable named "x" is renamed to "GVL.x" and kept rather
                                        // than recreated.
                                        IRecipeVariable rv = (IRecipeVariable)vars[varName];
                                        if (remapped)
                                            rv.VariableName = sigOrgName + "." + varName;

                                        createVariable = false;
                                        usedVariables[rv.VariableName] = rv.VariableName;
                                    }
                                    else
                                        createVariable = true;
                                }

                                progress.TaskProgress(var);

                                // Second lookup by the other name form: an unprefixed leaf "x" is
                                // looked up as "GVL.x", and a prefixed leaf "GVL.x" as "x".
                                if (createVariable)
                                {
                                    remapped = false;
                                    string remappedName = varName;
                                    if (sigOrgName != null && !varName.StartsWith(sigOrgName))
                                        remappedName = sigOrgName + "." + varName;

                                    if (sigOrgName != null && varName.StartsWith(sigOrgName + "."))
                                    {
                                        // Strips the list name and dot, so "GVL.x" becomes "x"; a
                                        // stored "x" found this way is renamed to the full
                                        // "GVL.x".
                                        remappedName = varName.Substring(sigOrgName.Length + 1);
                                        remapped = true;
                                    }

                                    if (vars.ContainsKey(remappedName))
                                    {
                                        IRecipeVariable rv = (IRecipeVariable)vars[remappedName];
                                        if (remapped)
                                            rv.VariableName = varName;

                                        createVariable = false;
                                        usedVariables[rv.VariableName] = rv.VariableName;
                                    }
                                    else
                                        createVariable = true;
                                }

                                // No stored variable matched either name form, so a new one is
                                // created, always under the list-qualified name when sigOrgName is
                                // set.
                                if (createVariable)
                                {
                                    IRecipeVariable rv = rdo.CreateVariable();
                                    string rvName = varName;
                                    if (sigOrgName != null && !varName.StartsWith(sigOrgName))
                                        rvName = sigOrgName + "." + varName;

                                    rv.VariableName = rvName;

                                    rdo.Variables.Add(rv);

                                    usedVariables[rv.VariableName] = rv.VariableName;
                                    // Recording the new variable in vars lets later lookups in the
                                    // same pass find it.
                                    vars.Add(rvName, rv);
                                }
                            }
                        }

                        if (noRecipe)
                        {
                            IRecipe rec = rdo.CreateRecipe("PersVars");
                            rdo.Recipes.Add(rec);
                        }


                        RecipeVariable.InUpdateCycle = false;
                        RecipeVariableList.UsageWithoutEditor = false;

                        // Stale variables are collected first and removed in a second loop, after
                        // the enumeration of rdo.Variables has ended.
                        LList<IRecipeVariable> remove = new LList<IRecipeVariable>();
                        foreach (IRecipeVariable rv in rdo.Variables)
                            if (!usedVariables.ContainsKey(rv.VariableName))
                                remove.Add(rv);

                        foreach (IRecipeVariable rv in remove)
                            rdo.Variables.Remove(rv);
                    }
                    else
                    {
                        // In this fallback path the recipe is only added when missing, and
                        // variables are only added, never renamed or removed.
                        if (noRecipe)
                            rdo.Recipes.Add(rdo.CreateRecipe("PersVars"));
                        foreach (IVariable elem in signature.All)
                        {
                            // Struct and array elements are expanded into leaf names by the
                            // worklist loop below; scalar elements skip to the plain lookup after
                            // it.
                            if (elem.Type.Class == TypeClass.Userdef || elem.Type.Class == TypeClass.Array)
                            {

                                // workingList holds the entries to process in a round, variables
                                // collects every container entry seen, resultList collects scalar
                                // leaves, and alreadyCheckedList holds names already expanded.
                                List<IPersistentVariable> workingList = new List<IPersistentVariable>(new IPersistentVariable[] { });
                                List<IPersistentVariable> variables = new List<IPersistentVariable>();
                                List<IPersistentVariable> resultList = new List<IPersistentVariable>();
                                List<IPersistentVariable> alreadyCheckedList = new List<IPersistentVariable>();

                                IPersistentVariable persVar = APEnvironment.CreatePersistentVariable();
                                persVar.Name = elem.OrgName;
                                persVar.Type = elem.Type.ToString();
                                persVar.TypeUserdef = elem.Type.Class.ToString();

                                workingList.Add(persVar);

                                IPreCompileContext4 ctx = APEnvironment.LanguageModelMgr.GetPrecompileContext(parentStub.ObjectGuid) as IPreCompileContext4;

                                bool recursive = true;
                                // recursive is overwritten for each entry, so the last entry of
                                // workingList decides whether another round runs; the loop stops
                                // once that entry has already been expanded.
                                while (recursive)
                                {
                                    bool alreadyChecked = false;
                                    variables.AddRange(workingList.ToArray());

                                    foreach (IPersistentVariable pVar in workingList)
                                    {
                                        foreach (IPersistentVariable pVar2 in alreadyCheckedList)
                                        {
                                            if (pVar.Name == pVar2.Name)
                                            {
                                                alreadyChecked = true;
                                                break;
                                            }
                                            else
                                                alreadyChecked = false;
                                        }
                                        if (alreadyChecked)
                                        {
                                            recursive = false;
                                        }
                                        else
                                        {
                                            recursive = true;
                                            alreadyCheckedList.Add(pVar);
                                            // A user-defined type is resolved by parsing its type
                                            // name as an expression and looking it up in the
                                            // global scope; only an unambiguous single signature
                                            // is expanded.
                                            if (pVar.TypeUserdef == "Userdef")
                                            {
                                                ICompileContext cc = APEnvironment.LanguageModelMgr.GetCompileContext(parentStub.ObjectGuid);
                                                // Each continue leaves the entry marked as checked
                                                // but unexpanded, so it adds no children.
                                                if (cc == null)
                                                    continue;
                                                IScope2 globscope2 = cc.CreateGlobalIScope() as IScope2;
                                                IScanner scannerVar = APEnvironment.LanguageModelMgr.CreateScanner(pVar.Type, false, false, false, false);
                                                IParser4 parserVar = APEnvironment.LanguageModelMgr.CreateParser(scannerVar) as IParser4;
                                                if (parserVar == null || globscope2 == null)
                                                    continue;
                                                IExpression expr = parserVar.ParseExpression();
                                                ISignature[] sigs = globscope2.FindSignature(expr);
                                                ISignature sVar = null;
                                                if (sigs != null)
                                                    if (sigs.Length == 1)
                                                        sVar = sigs[0];
                                                if (sVar == null)
                                                    continue;

                                                foreach (var v in sVar.All)
                                                {
                                                    if (v.Name.StartsWith("__"))
                                                        continue;

                                                    // Member names are joined with a dot, e.g. entry "s"
                                                    // with member "a" gives "s.a".
                                                    string name = pVar.Name + "." + v.OrgName;
                                                    string typeUserdef = v.Type.Class.ToString();
                                                    string type = v.Type.ToString();

                                                    IPersistentVariable newPvar = APEnvironment.CreatePersistentVariable();
                                                    newPvar.Name = name;
                                                    newPvar.TypeUserdef = typeUserdef;
                                                    newPvar.Type = type;

                                                    // Nested structs and arrays go back into variables
                                                    // for another round; everything else is a leaf in
                                                    // resultList.
                                                    if (newPvar.TypeUserdef == "Userdef" || newPvar.Type.StartsWith("ARRAY"))
                                                        variables.Add(newPvar);
                                                    else
                                                        resultList.Add(newPvar);
                                                }
                                            }
                                            else
                                            {
                                                // Arrays are expanded from the precompile context
                                                // using the list name plus the entry name, and each
                                                // subelement name is appended to the entry name with
                                                // no separator.
                                                foreach (IIdentifierInfo elSub in ctx.FindSubelements(Guid.Empty, gvlStub.Name + "." + pVar.Name, FindSubelementsFlags.References, out bool success))
                                                {
                                                    string name = pVar.Name + elSub.Name;
                                                    string typeUserdef = elSub.Type.Class.ToString();
                                                    string type = elSub.Type.ToString();

                                                    IPersistentVariable newPvar = APEnvironment.CreatePersistentVariable();
                                                    newPvar.Name = name;
                                                    newPvar.TypeUserdef = typeUserdef;
                                                    newPvar.Type = type;

                                                    if (newPvar.TypeUserdef == "Userdef" || newPvar.Type.StartsWith("ARRAY"))
                                                        variables.Add(newPvar);
                                                    else
                                                        resultList.Add(newPvar);
                                                }
                                            }

                                        }
                                    }
                                    workingList.Clear();

                                    workingList.AddRange(variables.ToArray());
                                }
                                // Each leaf is matched first by its plain name, then with the
                                // signature name as prefix; if neither exists it is created under
                                // the last name tried, e.g. leaf "s.a" of signature "G" is created
                                // as "G.s.a".
                                foreach (IPersistentVariable pVar in resultList)
                                {
                                    if (!string.IsNullOrEmpty(pVar.Name))
                                    {
                                        bool noVar = true;
                                        String varName = pVar.Name;
                                        foreach (IRecipeVariable rVar in rdo.Variables)
                                        {
                                            if (rVar.VariableName == varName)
                                            {
                                                noVar = false;
                                                break;
                                            }
                                            else
                                                noVar = true;
                                        }

                                        if (noVar)
                                        {
                                            if (!varName.StartsWith(signature.OrgName))
                                                varName = signature.OrgName + "." + varName;

                                            foreach (IRecipeVariable rVar in rdo.Variables)
                                            {
                                                if (rVar.VariableName == varName)
                                                {
                                                    noVar = false;
                                                    break;
                                                }
                                                else
                                                    noVar = true;
                                            }
                                        }

                                        if (noVar)
                                        {
                                            IRecipeVariable rVar = rdo.CreateVariable();
                                            rVar.VariableName = varName;

                                            rdo.Variables.Add(rVar);
                                        }
                                    }
                                }

                                // The container element itself is never stored, only its leaves.
                                continue;
                            }


                            // A scalar element goes through the same two-step lookup: plain name,
                            // then signature-prefixed name, creating it under the prefixed name
                            // when both miss.
                            String signElementName = elem.OrgName;
                            {
                                bool noVar = true;
                                foreach (IRecipeVariable var in rdo.Variables)
                                {
                                    if (var.VariableName == signElementName)
                                    {
                                        noVar = false;
                                        break;
                                    }
                                    else
                                        noVar = true;
                                }

                                if (noVar)
                                {
                                    if (!signElementName.StartsWith(signature.OrgName))
                                        signElementName = signature.OrgName + "." + signElementName;

                                    foreach (IRecipeVariable var in rdo.Variables)
                                    {
                                        if (var.VariableName == signElementName)
                                        {
                                            noVar = false;
                                            break;
                                        }
                                        else
                                            noVar = true;

                                    }
                                }

                                if (noVar)
                                {
                                    IRecipeVariable rv = rdo.CreateVariable();
                                    rv.VariableName = signElementName;
                                    rdo.Variables.Add(rv);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Commits the modified definition, then clears the static update flags even if
                    // an exception ended the update early.
                    APEnvironment.ObjectMgr.SetObject(mo, true, null);

                    RecipeVariable.InUpdateCycle = false;
                    RecipeVariableList.UsageWithoutEditor = false;
                }
                IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(parentStub.ObjectGuid);
                // The definition has already been saved at this point, so an offline application
                // returns -1 with the variable list updated but no values read.
                if (app == null || !app.IsLoggedIn)
                    return -1;

                if (rdo != null)
                {
                    CheckForInvalidTypes(rdo);

                    using (IRecipeDefinitionOnlineAccess rdoa = rdo.CreateOnlineAccess())
                    {
                        if (rdoa != null)
                        {
                            // Reads the current online values of the definition's variables into
                            // the "PersVars" recipe.
                            rdoa.ReadToRecipe("PersVars", 3000, null);
                        }
                    }
                }

                return 0;
            }
            finally
            {
                progress.Finish();
            }
        }



        /// <summary>
        /// Returns the element itself when it has no subelements or only one ending in "^";
        /// otherwise each subelement is expanded recursively with no signature name, giving leaf
        /// paths depth-first in the order SubElements returns them.
        /// </summary>
        static LList<string> GetRecursiveSubelements(ICompileContext comcon, string stElem, string stSignatureName)
        {
            LList<string> llRes = new LList<string>();
            bool fDataType;
            string[] elements = comcon.SubElements(stSignatureName, stElem, out fDataType);

            if (elements == null || elements.Length == 0)
            {
                llRes.Add(stElem);
            }
            else if (elements.Length == 1 && elements[0].EndsWith("^")) // We are on a simple type
            {
                llRes.Add(stElem);
            }
            else
            {
                foreach (string stSubElem in elements)
                    llRes.AddRange(GetRecursiveSubelements(comcon, stSubElem, null));
            }

            return llRes;
        }
        /// <summary>
        /// Runs the recipe definition checker and sends any invalid-type findings to the message
        /// storage; the assert only fires in debug builds.
        /// </summary>
        static private void CheckForInvalidTypes(IRecipeDefinitionObject rdo)
        {
            System.Diagnostics.Debug.Assert(rdo != null, "rdo != null");
            RecipeDefinitionChecker rdc = new RecipeDefinitionChecker();
            rdc.CheckForInvalidTypesToMessageStorage(rdo);
        }

    }
}
