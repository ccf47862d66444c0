/*
 * Counts the variables that visualizations read or write, and emits the language model a
 * visualization manager needs before compilation. FillBeforeCompileLanguageModel drives the build.
 * It instantiates and constraint-checks visualizations and strips login visualizations. It then
 * generates image pool, text list, namespace, licensing, client and registration code, calling
 * CountUsedVisualizationVariables along the way. That counter walks the start visualization and
 * each registered one, passing every variable occurrence through AddVariableIfNecessary.
 * AddVariableIfNecessary records factors in a shared context and builds a tree of VariableMapNode
 * entries addressed by index paths. Duplicates are then resolved on the tree, and the summed
 * factors are stored on the constraint checker cache.
 */
namespace PELTELOR.ElreVia.VisualObject
{
    #region Using Directives

	using System;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Linq;

	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration;
	using PELTELOR.ElreVia.VisualObject.VisualizationChecking;

	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.DeviceObject;


    using PELTELOR.ElreVia.ObjectManagerUtilities;
	using PELTELOR.ElreVia.VisualObject.NativeElement;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;


    #endregion Using Directives

	#region class VisualManagerObject
    public partial class VisualManagerObject : GenericObject2, IVisualManagerObject11
    {
        /// <summary>
        /// Replaces a dialog's variables with a single hidden pseudo variable when any variable
        /// expression starts with one of three provider prefixes. This applies when the usage type
        /// is Dialog or the object is named VUM_UserManagement_frame. The prefixes are checked in a
        /// fixed order (change password, login, user management), and the first match wins. Returns
        /// true only when a pseudo variable was added, which tells FillUsedVariables_Visualizations
        /// to skip per-variable counting for this object.
        /// </summary>
        private bool FillUsedVariables_UserMgmtDialogs(VisualUsageType vut,
                                                       VisualConstraintCheckerCache constraintCheckerCache,
                                                       UsedVisualizationVariablesContext context,
                                                       IMetaObjectStub mos,
                                                       VariableMapNode parent)
        {
            if (vut == VisualUsageType.Dialog || mos.Name.Equals("VUM_UserManagement_frame"))
            {
                // The variable list is queried again for each branch. A list whose expressions
                // match several prefixes is counted only under the earliest matching branch.
                if (constraintCheckerCache.GetVariableList(mos).Where(variableInfo => variableInfo.Exprement.ToString().StartsWith("changePasswordProvider")).Any())
                {
                    // Example: a dialog named D gets the key __SPECIAL_CHANGEPASSWORD_D, hidden,
                    // with element id -1. Because the object name is part of the key, every such
                    // dialog counts on its own.
                    AddVariableIfNecessary(context, mos, (int) VisualizationChecking.VariableFactor._5, "__SPECIAL_CHANGEPASSWORD_" + mos.Name, -1, parent, true);
                    return true;
                }
                else if (constraintCheckerCache.GetVariableList(mos).Where(variableInfo => variableInfo.Exprement.ToString().StartsWith("g_VisuLoginProviderManager")).Any())
                {
                    // Same scheme as the change password case: the object name makes the key
                    // unique per dialog.
                    AddVariableIfNecessary(context, mos, (int) VisualizationChecking.VariableFactor._5, "__SPECIAL_LOGIN_" + mos.Name, -1, parent, true);
                    return true;
                }
                else if (constraintCheckerCache.GetVariableList(mos).Where(variableInfo => variableInfo.Exprement.ToString().StartsWith("userManagementProvider")).Any())
                {
                    // This key has no object name appended, so every user management dialog maps
                    // to one AllVariables entry. A second dialog only marks it as a duplicate.
                    // Both use the same factor, so the stored value does not change.
                    AddVariableIfNecessary(context, mos, (int) VisualizationChecking.VariableFactor._20, "__SPECIAL_USERMGMTDIALOG", -1, parent, true);
                    return true;
                }
            }
            // False means no pseudo variable was added and the caller goes on to count every
            // variable normally.
            return false;
        }

        /// <summary>
        /// Counts each variable reported for the object. For each expression it first resolves
        /// frame placeholders when a frame reference is on the parameter stack. It then registers
        /// user-defined types for HTML5 or native controls and asks the tag count helper whether
        /// the variable belongs to a special control. Each occurrence is then recorded through
        /// AddVariableIfNecessary, with hide always passed as false here.
        /// </summary>
        private void CheckAllVariables(VisualConstraintCheckerCache constraintCheckerCache,
                                       UsedVisualizationVariablesContext context,
                                       IMetaObjectStub mos,
                                       VariableMapNode parent,
                                       SpecialControlTagCountHelper tagCountHelper)
        {
            // Tag Handling
            foreach (IVisualVariableInfo variableInfo in constraintCheckerCache.GetVariableList(mos))
            {
                // The unreplaced expression text is kept because it is passed, together with the
                // old variable, to VarInputVariableInfo for native and HTML5 controls.
                string stOriginalVariableName = variableInfo.Exprement.ToString();
                string stVariableName = stOriginalVariableName;

                // Stays null unless HandleFramePlaceholderReplacements sets it. A non-null value
                // is what causes a VarInputVariableInfo to be created below.
                string stOldVariable = null;
                bool isHtml5Control = variableInfo.IsHtml5Control;
                // Placeholders can only be replaced inside a frame, where at least one reference
                // is on the parameter stack. At top level the name stays as written.
                if (context.ParameterStack.Count >= 1)
                {
                    HandleFramePlaceholderReplacements(context, variableInfo, isHtml5Control, ref stVariableName,
                                                       out stOldVariable);
                }

                // The as cast yields null for infos that do not implement IVisualVariableInfo2. In
                // that case the native control and special control checks are skipped.
                IVisualVariableInfo2 variableInfo2 = variableInfo as IVisualVariableInfo2;

                if (isHtml5Control || (variableInfo2 != null && variableInfo2.IsNativeControl))
                {
                    VarInputVariableInfo input = null;
                    if (stOldVariable != null)
                    {
                        input = new VarInputVariableInfo(mos, stOriginalVariableName, stOldVariable);
                    }
                    // Called with the possibly replaced name, so types are registered under the
                    // path resolved for this frame instance.
                    CheckForUserdefTypeToRegister(context, stVariableName, input, mos, variableInfo);
                }

                // Defaults used when the info does not implement IVisualVariableInfo2; factor is
                // then overwritten with variableInfo.Factor below.
                int factor = 0;
                bool hide = false;
                bool bForceCountDup = false;
                bool specialControl = false;

                if (variableInfo2 != null)
                {
                    // The helper reports the special control factor and whether duplicates must be
                    // force-counted through out parameters.
                    specialControl= tagCountHelper.CheckForSpecialControl(variableInfo2, stVariableName, out factor, out bForceCountDup);
                    
                }

                // Example: a special control reporting factor 3 with forced duplicate counting
                // keeps 3. A special control without forced counting, or any ordinary variable,
                // falls back to variableInfo.Factor.
                if (!specialControl || !bForceCountDup)
                {
                    factor = variableInfo.Factor;
                }
                // The element id from the info is stored on the map node; CalculateVariableFactor
                // later passes it to IsElemHandled.
                AddVariableIfNecessary(context, mos, factor, stVariableName, variableInfo.VisualElementId, parent, hide, bForceCountDup);
            }   
        }

        /// <summary>
        /// Decides how one visualization object contributes variables, using early exits in a fixed
        /// order. A numeric keypad adds one hidden pseudo variable; otherwise special dialogs are
        /// tried, then user management dialogs. Only when none of these applies is every variable
        /// counted. isSpecialDialog is set for the keypad and special dialog cases, but stays false
        /// for user management dialogs even though they also return early.
        /// </summary>
        private void FillUsedVariables_Visualizations(VisualConstraintCheckerCache constraintCheckerCache, UsedVisualizationVariablesContext context, IMetaObjectStub mos, VariableMapNode parent, SpecialControlTagCountHelper tagCountHelper, out bool isSpecialDialog)
        {
            isSpecialDialog = false;
            // The usage type is derived from the object read through the object manager, not from
            // the stub passed in.
            var pouKind = ((IObjectManager) APEnvironment.ObjectMgr).GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
            VisualUsageType vut = Utilities.DeriveUsageType(pouKind);

            // Special Handling for NUMPAD KEYPAD control
            if (vut == VisualUsageType.NumKeypad)
            {
                isSpecialDialog = true;
                // The key carries the object name, so each keypad counts separately. This pseudo
                // variable uses element id 0, unlike the -1 of the user management pseudo
                // variables.
                AddVariableIfNecessary(context, mos, (int) VisualizationChecking.VariableFactor._5,
                                       "__SPECIAL_NUMPAD_KEYPAD_" + mos.Name, 0, parent, true);
                return;
            }

            // A true result ends handling before the user management checks are reached.
            if (FillUsedVariables_SpecialDialogs(vut, context, mos, parent))
            {
                isSpecialDialog = true;
                return;
            }

            // A match here returns without setting isSpecialDialog.
            if (FillUsedVariables_UserMgmtDialogs(vut, constraintCheckerCache, context, mos, parent))
            {
                return;
            }

            // Only visualizations that none of the special cases claimed reach per-variable
            // counting.
            CheckAllVariables(constraintCheckerCache, context, mos, parent, tagCountHelper);
        }

        /// <summary>
        /// Bookkeeping for one variable occurrence. AllVariables maps a name to its factor, and a
        /// first occurrence inserts the factor. A repeat without bForceCountDup records the name
        /// once in DuplicateVariables and may raise the stored factor. A repeat with bForceCountDup
        /// adds to a companion key ending in '#'. When a parent is given, a child node is appended
        /// and its index path is stored, so CalculateVariableFactor can later find every occurrence
        /// in the tree.
        /// </summary>
        static void AddVariableIfNecessary(UsedVisualizationVariablesContext context,
                                    IMetaObjectStub mos,
                                    int factor,
                                    string varNameReplaced,
                                    int elementId,
                                    VariableMapNode parent,
                                    bool hide,
                                    bool bForceCountDup = false)
        {
            if (!context.AllVariables.ContainsKey(varNameReplaced))
            {
                context.AllVariables.Add(varNameReplaced, factor);
            }
            else
            {
                if (!bForceCountDup)
                {
                    // The check keeps each name at most once in DuplicateVariables, so
                    // CalculateVariableFactor handles every duplicated name once.
                    if (!context.DuplicateVariables.Contains(varNameReplaced))
                    {
                        context.DuplicateVariables.Add(varNameReplaced);
                    }
                    // Example: stored 5 and new 20 gives 20; stored 20 and new 5 keeps 20. A new
                    // factor equal to VariableFactor._1 never changes the stored value.
                    if (factor != (int) VariableFactor._1 && factor != (int) context.AllVariables[varNameReplaced])
                    {
                        context.AllVariables[varNameReplaced] = Math.Max((int)context.AllVariables[varNameReplaced], factor);
                    }
                }
                // Special control handling: treat it as additional variable while
                // patching the variable name.
                else if (context.AllVariables.Contains(varNameReplaced) && factor > (int)VariableFactor._0)
                {
                    // Decrement by one
                    factor--;; 
                    // Postfix Varname with '#', to discern factor'ed variables
                    if (context.AllVariables.Contains(varNameReplaced + "#"))
                    {
                        // Example: a first forced repeat with factor 4 creates name# with 3, and a
                        // second forced repeat with factor 4 raises it to 6. The base entry keeps
                        // its first factor, and both keys add to the final sum.
                        context.AllVariables[varNameReplaced + "#"] = (int)context.AllVariables[varNameReplaced + "#"] + factor;
                    }
                    else
                    {
                        context.AllVariables.Add(varNameReplaced + "#", factor);
                    }
                }                       
            }

            // Without a parent, only the totals in AllVariables and DuplicateVariables change and
            // no tree node or path is recorded.
            if (parent != null)
            {
                // The child's path is the parent's path plus the parent's current child count,
                // taken before AddChild. Example: a parent at {2, 0} with three children gives {2,
                // 0, 3}. VariableMapVistor later resolves this path by ElementAt at each level.
                var idxStack = parent.IdxStack.Concat(new int[] { parent.Children.Count() }).ToArray();
                VisualizationVariableInfoType type = VisualizationVariableInfoType.Variable;

                // In the forced repeat case the node receives the already decremented factor.
                VariableMapNode childNode = new VariableMapNode(mos, varNameReplaced, factor, elementId,
                                                                       parent, idxStack, hide, type);
                parent.AddChild(childNode);
                // One name can collect many paths, one per occurrence; CalculateVariableFactor
                // walks them in insertion order.
                if (!context.VariablesIdxStack.ContainsKey(varNameReplaced))
                {
                    context.VariablesIdxStack.Add(varNameReplaced, new List<int[]>());
                }
                context.VariablesIdxStack[varNameReplaced].Add(idxStack);
            }            
        }

        /// <summary>
        /// Resolves interface placeholders in an expression against the parameters of the innermost
        /// frame reference on the stack. xReplaced is true only when the trimmed result differs
        /// from the trimmed original expression text. ParameterStack must not be empty, because
        /// Peek runs outside the try.
        /// </summary>
        static string FillUsedVariables_Visualizations_ReplaceInterfaceParameterForFullPath(UsedVisualizationVariablesContext context,
                                                                                            IVisualVariableInfo variableInfo,
                                                                                            string stVariableName,                                                        
                                                                                            out bool xReplaced)
        {
            // The as cast gives null for other reference types. Dereferencing that null inside the
            // try then lands in the catch.
            FrameVisualizationReferenceInfo frvi = context.ParameterStack.Peek() as FrameVisualizationReferenceInfo;

            try
            {
                ExprementPlaceholderReplacer replacer = new ExprementPlaceholderReplacer(frvi.VisualizationParameters);
                replacer.ReplacePlaceholders(variableInfo.Exprement);
                stVariableName = replacer.Result;
                xReplaced = !stVariableName.Trim().Equals(variableInfo.Exprement.ToString().Trim());
            }
            catch
            {
                // Any failure reports no replacement; the returned name is whatever stVariableName
                // held when the exception occurred.
                xReplaced = false;
            }
            
            return stVariableName;
        }

        /// <summary>
        /// Builds a key from the POU name plus, inside a frame, each parameter assignment of the
        /// top frame reference in order. The same visualization reached with different parameters
        /// therefore counts as a separate visit. The first call for a key records it and returns
        /// false, and later calls with the same key return true. Example: Visu1 with assignments
        /// a=x and b=y gives the key Visu1[0]a|x[1]b|y.
        /// </summary>
        private bool AlreadyVisited(string stPouName, UsedVisualizationVariablesContext context)
        {
            StringBuilder sb = new StringBuilder(stPouName);
            if (context.ParameterStack.Count >= 1)
            {
                IFrameVisualizationReferenceInfo top = context.ParameterStack.Peek();
                int i = 0;
                foreach (IFrameParameterAssignmentInfo a in top.VisualizationParameters)
                {
                    // The running index is part of the key, so the same assignments in a different
                    // order produce a different key.
                    sb.AppendFormat("[{0}]{1}|{2}", i, a.Parameter, a.Value);
                    ++i;
                }
            }

            var key = sb.ToString();
            if (!context.VisitedReferences.ContainsKey(key))
            {
                context.VisitedReferences.Add(key, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a program named __NativeElementUserDefTypes whose guid is derived by name from
        /// the plugin guid, this object's guid and a fixed string. Repeated builds therefore get
        /// the same guid. NativeElementUserDefTypesLanguagemodel then fills the program from the
        /// context, including the user-defined types collected while counting.
        /// </summary>
        private void GenerateNativeElementUserDefTypes(UsedVisualizationVariablesContext context)
        {
            const string _programName = "__NativeElementUserDefTypes";

            IProgramBuilder visuProgram = APEnvironment.CreateProgramBuilder();
            (visuProgram as IHasVarDeclaration).Initialize(context.LMH.Builder6,
                                                           GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid,
                                                                                          MetaObject.ObjectGuid,
                                                                                          "__NativeElementUserDefTypesProgramGuid"),
                                                           MetaObject.ObjectGuid);
            (visuProgram as IHasVarDeclaration).Name = _programName;

            // The helper is bound to this manager's project and object, as the program builder
            // above is.
            ILanguageModelBuilderHelper builderHelper= APEnvironment.CreateLanguageModelBuilderHelper();
            builderHelper.Initialize(context.LMH.Builder6,
					    this._metaObject.ProjectHandle,
                                            this._metaObject.ObjectGuid);

            NativeElementUserDefTypesLanguagemodel nativeTypes = new NativeElementUserDefTypesLanguagemodel(context,
                                                                                                            context.LMH, 
                                                                                                            builderHelper,
                                                                                                            visuProgram);
            nativeTypes.Create();
        }

        /// <summary>
        /// Runs the full variable count. A root node for the manager collects the start
        /// visualization's variables, and each registered visualization gets its own top-level
        /// node. A node is added to AllVariablesMap only when it has children, so idxStack[0] of
        /// every recorded path is a valid index into that list. Afterwards duplicates are resolved,
        /// the tree may be dumped, and the summed factors become UsedVariablesCount with Version 1.
        /// When countOnly is false and native element types were collected, a program for those
        /// types is generated as well.
        /// </summary>
        internal UsedVisualizationVariablesContext CountUsedVisualizationVariables(VisuRegistrationCollection visuRegistrationCollection, 
                                                                                   VisualConstraintCheckerCache constraintCheckerCache,
                                                                                   LanguageModelHelper lmh,
                                                                                   bool countOnly)
        {
            var tagCountHelper = new SpecialControlTagCountHelper();

            var appMetaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            Guid applicationGuid = Utilities.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            UsedVisualizationVariablesContext context = new UsedVisualizationVariablesContext(lmh, 
                                                                                              applicationGuid,
                                                                                              _metaObject.ProjectHandle,
                                                                                              _metaObject.ObjectGuid);
            // The root has an empty name and the path {0}. That path matches its index in
            // AllVariablesMap, because it is the first entry added.
            VariableMapNode root = new VariableMapNode(appMetaObjStub, "", 0, 0, null, new int[] { 0 }, false,
                                                                 VisualizationVariableInfoType.VisualizationManager);

            // Get START App Visu Variables
            FillUsedVariables(
                visuRegistrationCollection,
                constraintCheckerCache,
                new VisuRegistrationObject(_metaObject, VisualUsageType.Visualization, applicationGuid),
                false,
                ref context, root, countOnly, tagCountHelper);
            // An empty root is left out. Later nodes take the current map count as their first
            // index, so they still line up with their positions in the list.
            if (root.Children.Any())
            {
                context.AllVariablesMap.Add(root);
            }
            /////////////////////////////////

            foreach (VisuRegistrationObject obj in visuRegistrationCollection.VisusToRegister)
            {
                var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(obj.ProjectHandle, obj.ObjectGuid);
                // The first path element is the index this node will occupy if it is added below.
                VariableMapNode childNode = new VariableMapNode(mos, "", 0, 0, null, new int[] { context.AllVariablesMap.Count }, false,
                                                                VisualizationVariableInfoType.Visualization);
                // Excluded visualizations still get a node but no children, so they never enter
                // the map and contribute no variables.
                if (!Utilities.IsExcludedFromBuild(mos))
                {
                    FillUsedVariables(visuRegistrationCollection, constraintCheckerCache, obj, true, ref context, childNode, countOnly, tagCountHelper);
                }
                if (childNode.Children.Any())
                {
                    context.AllVariablesMap.Add(childNode);
                }
            }      

            // Must run after the whole walk, since it needs every occurrence's path from
            // VariablesIdxStack and the finished tree.
            CalculateMultipleOccurringVariableFactor(context, tagCountHelper);            
            DumpUsedVisualizationVariable(context);
            // Factors are summed as long and then stored as ulong. Each name, and each '#'
            // companion key, contributes its combined factor once.
            long usedVariablesCount = 0;
            // If the manager itself is excluded from build, the stored count stays 0 even though
            // the walk above ran.
            if (!Utilities.IsExcludedFromBuild(appMetaObjStub))
            {
                foreach (var iter in context.AllVariables.Values)
                {
                    usedVariablesCount += (int)iter;
                }
            }
            constraintCheckerCache.UsedVariablesCount = (ulong)usedVariablesCount;
            constraintCheckerCache.Version = 1;

            // The types are collected during FillUsedVariables. Count-only runs skip program
            // generation.
            if (!countOnly && context.NativeElementUserDefTypes.Count > 0)
            {
                GenerateNativeElementUserDefTypes(context);
            }

            return context;
        }

        /// <summary>
        /// Resolves each name recorded as a duplicate, in the order of DuplicateVariables.
        /// </summary>
        private void CalculateMultipleOccurringVariableFactor(UsedVisualizationVariablesContext context,
                                                              SpecialControlTagCountHelper tagCountHelper)
        {
            foreach (string stDuplicatedVariable in context.DuplicateVariables)
            {
                CalculateVariableFactor(context, stDuplicatedVariable, tagCountHelper);
            }
        }

        /// <summary>
        /// Walks all occurrences of a name in path order and keeps Tags only on the occurrence with
        /// the highest value seen so far. Whenever a strictly higher one appears, the previous
        /// holder is set to 0. Equal or lower occurrences are set to 0 unless the helper reports
        /// their element as handled. Example with IsElemHandled returning false: tags 2, 5, 5
        /// become 0, 5, 0. A name with no recorded paths is left untouched.
        /// </summary>
        private void CalculateVariableFactor(UsedVisualizationVariablesContext context, string variableName, SpecialControlTagCountHelper tagCountHelper)
        {
            List<int[]> idxStackList;

            if (context.VariablesIdxStack.TryGetValue(variableName, out idxStackList))
            {
                // Check where max appear, and skip first one
                int maxUsedCount = -1;
                int[] maxIdxStack = null;

                foreach (int[] idxStack in idxStackList)
                {
                    // idxStack[0] selects the top-level node in AllVariablesMap; the remaining
                    // elements are the path below it.
                    var variableMap = VariableMapVistor(context.AllVariablesMap[idxStack[0]], GetChildIdxStack(idxStack));

                    if (variableMap.Tags > maxUsedCount)
                    {
                        maxUsedCount = variableMap.Tags;
                        //if variable has been found a second time set the tag count of the previous node to zero                        
                        if (maxIdxStack != null)
                        {
                            VariableMapVistor(context.AllVariablesMap[maxIdxStack[0]], GetChildIdxStack(maxIdxStack)).Tags = 0;
                        }
                        maxIdxStack = idxStack;
                    }
                    else if (!tagCountHelper.IsElemHandled(variableMap.ElementId, variableName, variableMap.Tags))
                    {
                        variableMap.Tags = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Follows the path one index per level. Recursion stops when the path is used up or the
        /// node has no children, and the deepest node reached is returned. An index beyond a node's
        /// child count makes ElementAt throw.
        /// </summary>
        private IVisualizationVariableInfo VariableMapVistor(IVisualizationVariableInfo visualizationVariable, int[] idxStack)
        {
            // If idxStack is empty or root variable is empty stop recursion and return       
            if (idxStack.Length != 0 && visualizationVariable.Children.Any())
            {
                return VariableMapVistor(visualizationVariable.Children.ElementAt(idxStack[0]), GetChildIdxStack(idxStack));
            } 
            
            return visualizationVariable;
        }

        /// <summary>
        /// Returns a new array without the first element, or an empty array for length 0 or 1.
        /// Example: {0, 3, 1} gives {3, 1}. The input is never modified.
        /// </summary>
        private int[] GetChildIdxStack(int[] idxStack)
        {
            int[] childIdxStack;
            // Get childIndex stack without first element
            if (idxStack.Length > 1)
            {
                childIdxStack = new int[idxStack.Length - 1];
                Array.Copy(idxStack, 1, childIdxStack, 0, idxStack.Length - 1);
            }
            else
            {
                childIdxStack = new int[] {};
            }
            return childIdxStack;
        }

        /// <summary>
        /// Writes one tab-separated line per node in depth-first order, each parent before its
        /// children. The Factor column shows Tags, so the dump reflects the values after duplicate
        /// resolution.
        /// </summary>
        private void VariableMapDumpVisitor(List<IVisualizationVariableInfo> variableMapList, StreamWriter sw)
        {
            foreach (var variableMap in variableMapList)
            {
                sw.WriteLine(string.Format("Visualization\t{0}\tVariablename\t{1}\tFactor\t{2}", GetQualifiedVariablePath(variableMap), variableMap.VariableName, variableMap.Tags));
                VariableMapDumpVisitor(variableMap.Children.ToList(), sw);
            }            
        }

        /// <summary>
        /// Joins VisualizationPath values with dots, from the top ancestor down to this node.
        /// Top-level nodes are created with a null parent, which ends the recursion.
        /// </summary>
        private string GetQualifiedVariablePath(IVisualizationVariableInfo variableMap)
        {
            if (variableMap.Parent != null)
            {
                return string.Format("{0}.{1}", GetQualifiedVariablePath(variableMap.Parent), variableMap.VisualizationPath);
            }
            return variableMap.VisualizationPath;
        }

        /// <summary>
        /// Writes only when s_DumpUsedVisuVariables yields a non-empty path. The file is opened
        /// through AuthFile and written as UTF-16, and both streams are disposed by the using
        /// blocks.
        /// </summary>
        private void DumpUsedVisualizationVariable(UsedVisualizationVariablesContext context)
        {
            var dumpVisuFile = s_DumpUsedVisuVariables.Value;
            if (!string.IsNullOrEmpty(dumpVisuFile))
            {
                using (AuthFileStream afs = AuthFile.OpenWrite(dumpVisuFile))
                using (StreamWriter sw = new StreamWriter(afs, System.Text.Encoding.Unicode))
                {
                    VariableMapDumpVisitor(context.AllVariablesMap, sw);
                }
            }
        }

        /// <summary>
        /// Generates the language model written before compilation for this manager. Visualizations
        /// are first instantiated and checked, and login visualizations are dropped. Image pool and
        /// text list parts, the namespace table, the constraint error GVL and the file protection
        /// GVL follow. For non-light targets it then writes licensing, the client manager, static
        /// drawing commands, the variable count, common GVLs, the after-init program and the
        /// registration POUs. The integrated case returns right after the client manager GVL, and
        /// the finally block ends the cache's checks whenever a cache was created.
        /// </summary>
        private void FillBeforeCompileLanguageModel(LanguageModelMixture lmmixture,
                                                    ILibraryIdentifiers idents,
                                                    long lNecessaryProfileId,
                                                    bool bForIntegratedVisu)
        {
            System.Diagnostics.Debug.Assert(idents != null);
            TimeMeasurement optTimer = null;
            // Timing is enabled by the VISUMANAGER_MEASURETIME compiler define. Otherwise optTimer
            // stays null and every measurement step is skipped.
            bool performTimeMeasurement = DoTimeMeasurement();
            if (performTimeMeasurement)
            {
                optTimer = new TimeMeasurement("VisualManagerObject.FillBeforeCompileLanguageModel");
            }

            VisuRegistrationCollection lstVisuRegistrationObjects = new VisuRegistrationCollection();

            IAvailableTargetConstraintsProvider2 constraintsProvider = null;
            VisualConstraintCheckerCache constraintCheckerCache = null;
            try
            {
                VisuInstantiationAndConstraintChecking(bForIntegratedVisu,
                                                       lstVisuRegistrationObjects,
                                                       out constraintsProvider,
                                                       out constraintCheckerCache,
                                                       optTimer);

                // Login visualizations are removed from both lists before any later step reads
                // them.
                RemoveAllLoginVisu(lstVisuRegistrationObjects);

                // Target visu light does not store graphic commands and thus does not need image pools and text lists. 
                TargetVisuLight _targetVisuLight = new TargetVisuLight(_metaObject.ProjectHandle, this._metaObject.ObjectGuid);
                // A light target skips image pools, text lists, the namespace table and everything
                // inside the later not-light block.
                bool bIsVisuLight = _targetVisuLight.IsTargetVisuLight();

                // Let's start with the generation. Do the easiest parts first, such as instantiating the language model for image pools and text lists. These don't depend on anything.
                if (!bForIntegratedVisu && !bIsVisuLight)
                {
                    if (CompilerVersions.GE_V35_7)
                    {
                        DoInstantiateImagePoolsTextListsAndSettings(lmmixture, idents);
                    }
                    else
                    {
                        FillBothStandardAndBeforeCompile_Obsolete(lmmixture, idents);
                    }
                }

                if (bIsVisuLight)
                {
                    // for target visu light we create a constant string array with the text list and image pool names
                    IEnumerable<IMetaObjectStub> visuMgrChildrenStubs = GetAllImagePoolsAndTextLists();
                    TargetVisuLightHelper.GenerateVisuPrgForTargetVisuLight(this.MessageGuidPragma, 
                                                                            lmmixture.LMHelp, 
                                                                            this._metaObject, 
                                                                            visuMgrChildrenStubs, 
                                                                            true);
                }

                INamespacesMappingTable namespacesTable = null;
                List<string> imagePoolCommandGuidConstants = new List<string>();
                List<string> textListCommandGuidConstants = new List<string>();
                List<string> cmdGuidConstants_forStandardVisu = new List<string>();

                // only when we have no target visu light we generate these stuff
                if (!bIsVisuLight)
                {
                    // Reuses the cached searcher when the mapping singleton holds one.
                    NamespacesSearcher searcher = ProjectHandleToNamespaceMapping.Singleton.CachedSearcher != null ? ProjectHandleToNamespaceMapping.Singleton.CachedSearcher : new NamespacesSearcher();
                    // If none of the three conditions holds, namespacesTable stays null and is
                    // passed on as null.
                    if (_features.CompactNamespaceTable)
                    {
                        namespacesTable = new CompactNamespaceMappingTable(searcher);
                    }
                    else if (VisualizationProfileVersions.GE_V35_10 && CompilerVersions.GE_V35_10_10)
                    {
                        // V3.5.10.0 Profile
                        namespacesTable = new NamespacesMappingTable(searcher);
                    }
                    else if (VisualizationProfileVersions.GE_V35_8)
                    {
                        namespacesTable = new NamespacesMappingTableOld(searcher);
                    }

                    InstantiateImagePoolsAndTextlists(null,
                                                      imagePoolCommandGuidConstants,
                                                      textListCommandGuidConstants, 
                                                      cmdGuidConstants_forStandardVisu,
                                                      true,
                                                      constraintCheckerCache, 
                                                      constraintsProvider, 
                                                      namespacesTable);
                }

                // Needs both a provider and a cache, which are set only when CheckConstraints ran.
                if (CompilerVersions.GE_V34 && constraintsProvider != null && constraintCheckerCache != null)
                {
                    constraintCheckerCache.GetVisualConstraintErrorsGVL(lmmixture.XmlWriter,
                                                                        this.MessageGuidPragma,
                                                                        _bIsVisualizationUsedInInternalMode);
                }

                ClientsCollection clientsCollection = new ClientsCollection(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                WebvisuFileAccessProtection fileAccessProtection = new WebvisuFileAccessProtection(_metaObject.Object as VisualManagerObject, _VisuUserMgmt, clientsCollection);

                // The file protection GVL is written only when the protection object reports a
                // declaration.
                if (fileAccessProtection.HasDeclaration())
                {
                    DeclarationHelper declHelper = new DeclarationHelper(true);
                    declHelper.QualifiedOnly = true;

                    fileAccessProtection.GetDeclaration(declHelper);

                    Guid fileProtectionGvl = GuidHelper.CreateNameBasedGuid(MyPluginGuid, _metaObject.ObjectGuid, WebServerFileProtectionGVLName);
                    TextualLanguageModelUtils.WriteGlobalVarList(lmmixture.XmlWriter, fileProtectionGvl, WebServerFileProtectionGVLName, declHelper, this.MessageGuidPragma, string.Empty, VisuSignatureFlag.LinkAlways);
                }

                // We do not currently support WebVisus in target visu light
                if (!bIsVisuLight)
                {
                    // The license GVL is written only for integrated builds that have at least one
                    // web client.
                    if (CompilerVersions.GE_V35 && clientsCollection.GetWebVisus().Count > 0 && bForIntegratedVisu)
                    {
                        CreateLicenseGVL(lmmixture.XmlWriter, this.MessageGuidPragma);
                    }
                    
                    string visuGlobalClientManagerVersion;
                    if (CompilerVersions.GE_V35 && HasVisuGlobalClientManagerLib(out visuGlobalClientManagerVersion))
                    {
                        // The third argument is true only outside integrated builds when there is
                        // something to register, the same condition that guards the registration
                        // POUs below.
                        CreateGlobalClientManagerGVL(lmmixture.XmlWriter, 
                                                     this.MessageGuidPragma,
                                                     (!bForIntegratedVisu  &&  (lstVisuRegistrationObjects.VisusToRegister.Count > 0  ||  imagePoolCommandGuidConstants.Count > 0)) ? true : false,
                                                     textListCommandGuidConstants,
                                                     idents,
                                                     visuGlobalClientManagerVersion);
                    }

                    // In the integrated visu case, everything below this line is not needed.
                    if (bForIntegratedVisu)
                    {
                        // Returns before the variable count, so integrated builds never set
                        // UsedVariablesCount; the finally block still runs.
                        return;
                    }

                    if (CompilerVersions.GE_V35_1 && constraintCheckerCache != null)
                    {
                        constraintCheckerCache.GetStaticElementDrawingCommandsGVL(lmmixture.LMHelp,
                                                                             this.MessageGuidPragma,
                                                                             _bIsVisualizationUsedInInternalMode,
                                                                             lstVisuRegistrationObjects.UsedVisus);
                    }
                    // Determine variables to watch. The variable count is needed *before* writing the global lists.
                    CountUsedVisualizationVariables(lstVisuRegistrationObjects, constraintCheckerCache, lmmixture.LMHelp, false);

                    // Reads the count that CountUsedVisualizationVariables has just stored, so
                    // this call must stay after it.
                    CreateSuperGlobalLicensingGVL(lmmixture, constraintCheckerCache.UsedVariablesCount);

                    if (constraintCheckerCache != null)
                    {
                        ICollection<TargetVisuClientInfo> targetClients = clientsCollection.GetTargetVisus();
                        ICollection<WebVisuClientInfo> webClients = clientsCollection.GetWebVisus();
                        ICollection<HMIClientInfo> remoteTargetClients = clientsCollection.GetRemoteTargetVisus();
                        CreateSuperGlobalCommonGVL(lmmixture,
                                                   targetClients.Count,
                                                   webClients.Count,
                                                   remoteTargetClients.Count,
                                                   constraintCheckerCache);
                    }

                    // Create reserved PRG
                    if (CompilerVersions.GE_V35_4)
                    {
                        const string strProgramVisuInit = "Visu__VisualManager__AfterInitProgram";
                        // The program name is fixed, and its guid comes from _guidAfterInit.
                        WriteAfterInitPou(lmmixture, strProgramVisuInit, _guidAfterInit, clientsCollection, idents);
                    }

                    if (CompilerVersions.GE_V35_5)
                    {
                        CreateCommonVisuManagerGVL(lmmixture.XmlWriter,
                                                   this.MessageGuidPragma,
                                                   constraintCheckerCache,
                                                   namespacesTable,
                                                   idents);
                    }

                    // Generate FB_VisuRegister and FB_VisuDeRegister POUs.
                    if (lstVisuRegistrationObjects.VisusToRegister.Count > 0 || imagePoolCommandGuidConstants.Count > 0)
                    {
                        // Generated when there are visualizations to register or image pool
                        // commands. Otherwise the language model for the registration FB and its
                        // GVL is removed, so no output from an earlier build remains.
                        VisuRegistrationCodeGeneration visuRegCodeGeneration = new VisuRegistrationCodeGeneration(_fbDescRegistration,
                                                                                                                  _guidVisuRegisterGVL,
                                                                                                                  lstVisuRegistrationObjects,
                                                                                                                  this.MessageGuidPragma,
                                                                                                                  false,
                                                                                                                  imagePoolCommandGuidConstants.ToArray(),
                                                                                                                  textListCommandGuidConstants.ToArray(),
                                                                                                                  cmdGuidConstants_forStandardVisu.ToArray(),
                                                                                                                  true,
                                                                                                                  idents,
                                                                                                                  lNecessaryProfileId);
                        lmmixture.XmlWriter.WriteRaw(visuRegCodeGeneration.LanguageModelEntry);
                    } else {
                        LanguageModelUtils.RemoveLanguageModelOfFbDesc(_fbDescRegistration, this.MetaObject.ProjectHandle);
                        LanguageModelUtils.RemoveLanguageModelOfObject(this.MetaObject.ProjectHandle, _guidVisuRegisterGVL);
                    }
                }
                // <- End of NOT BIsVisuLight


                if(optTimer != null)
                {
                    optTimer.MeasureStep("Finished");
                }
            }
            finally
            {
                if (constraintCheckerCache != null)
                {
                    // Runs on every exit path, including early return and exceptions, once
                    // CheckConstraints has produced a cache.
                    constraintCheckerCache.EndChecks();
                }
            }
        }

        /// <summary>
        /// Each pass removes at most one login entry, so each loop repeats until a pass finds none.
        /// </summary>
        private void RemoveAllLoginVisu(VisuRegistrationCollection visuRegistrationCollection)
        {
            while (RemoveLoginVisu(visuRegistrationCollection.VisusToRegister)) ;
            while (RemoveLoginVisu(visuRegistrationCollection.UsedVisus)) ;
        }

        /// <summary>
        /// Stops iterating immediately after Remove, because continuing a foreach over a modified
        /// List throws. Returns whether an entry was removed.
        /// </summary>
        private bool RemoveLoginVisu(List<VisuRegistrationObject> visuRegList)
        {
            bool removed = false;
            foreach (VisuRegistrationObject visuRegObject in visuRegList)
            {
                if (visuRegObject.Usage == VisualUsageType.Login)
                {
                    visuRegList.Remove(visuRegObject);
                    removed = true;
                    break;
                }
            }
            return removed;
        }

        /// <summary>
        /// Fills the registration collection and, when constraints are checked, the provider and
        /// cache. When CompilerVersions.GE_V34 holds, visualizations are instantiated for
        /// integrated or target use. Constraints are then checked, except for integrated builds
        /// when CompilerVersions.LT_V35_1_20 is false, where the watcher's cache is cleared
        /// instead. Otherwise only CompatibilityInstantiation runs, and both out values stay null.
        /// </summary>
        internal void VisuInstantiationAndConstraintChecking(bool bForIntegratedVisu,
                                                             VisuRegistrationCollection visuRegistrationCollection,
                                                             out IAvailableTargetConstraintsProvider2 provider,
                                                             out VisualConstraintCheckerCache constraintCheckerCache,
                                                             TimeMeasurement optTimer)
        {
            System.Diagnostics.Debug.Assert(visuRegistrationCollection != null);
            System.Diagnostics.Debug.Assert(visuRegistrationCollection.VisusToRegister != null);
            System.Diagnostics.Debug.Assert(visuRegistrationCollection.UsedVisus != null);

            // Out values start as null so callers can test them; only CheckConstraints sets them.
            provider = null;
            constraintCheckerCache = null;

            if (CompilerVersions.GE_V34)
            {
                if (bForIntegratedVisu)
                {
                    IntegratedVisuInstantiation(visuRegistrationCollection.VisusToRegister);
                }
                else
                {
                    TargetVisualizationInstantiation(visuRegistrationCollection);
                }

                if(optTimer != null)
                {
                    optTimer.MeasureStep("Instantiation of Visualizations");
                }

                // In the integrated visu case, visu constraint checks are already done when building a STG_Visualization.lib file.
                if (CompilerVersions.LT_V35_1_20  ||  !bForIntegratedVisu)
                {
                   CheckConstraints(visuRegistrationCollection, out provider, out constraintCheckerCache);
                }
                else
                {
                    VisualObjectEventWatcher.ClearVisualConstraintCheckerCache();
                }

                if(optTimer != null)
                {
                    optTimer.MeasureStep("Checking Constraints");
                }
            }
            else
            {
                // for a target without the 'TargetVisualizationCheck' parameter, don't instantiate the visualition only the static defined LinesList
                CompatibilityInstantiation(visuRegistrationCollection.VisusToRegister);
            }
        }

        /// <summary>
        /// Scans the object's properties for a build property whose compiler defines contain
        /// VISUMANAGER_MEASURETIME, and returns true at the first match. Properties that are not
        /// build properties, or that have null defines, are skipped.
        /// </summary>
        private bool DoTimeMeasurement()
        {
            foreach (IObjectProperty oProp in _metaObject.Properties)
            {
                IBuildProperty bp = oProp as IBuildProperty;
                if (bp != null && bp.CompilerDefines != null && bp.CompilerDefines.Contains("VISUMANAGER_MEASURETIME"))
                {
                    return true;
                }
            }

            return false;
        }
    }
	#endregion
}
