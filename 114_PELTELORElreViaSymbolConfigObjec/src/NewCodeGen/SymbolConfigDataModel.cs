/*
 * Builds the in-memory model that the symbol configuration output is generated from. The
 * constructor reads settings and feature flags once from the owning SymbolConfigObject, and
 * BuildDataTree then walks the compiler's signatures to collect the variables that get symbolic
 * access. Every type those variables depend on is pulled in through the EnsureTypesPresent family.
 * Each exported type lands in one of several keyed dictionaries and also in the shared
 * AllExportedTypes list, and AllExportedTypesCount asserts that the two stay the same size.
 * BuildDataTree runs its steps in a fixed order: consistency check, top-level trees, sort ranks,
 * output offsets, pruning of parameter-only types, namespace tree, cycle check and a CRC32
 * checksum. When symbol sets are active, per-set rights are merged into bit masks that the rights
 * helpers at the end turn back into access values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{

    /// <summary> 
    /// Datastructure for visibility configuration 
    /// </summary>
    internal abstract class SymbolConfigDataModel : SymbolConfigMessageHandler
    {
        #region Private fields

        /// <summary>
        /// Every exported type is appended here in the order it was first registered. The typed
        /// dictionaries below split the same entries between them, and AllExportedTypesCount
        /// asserts that their sizes add up to this list's count.
        /// </summary>
        protected readonly LList<ExportedTypesSignature> AllExportedTypes = new LList<ExportedTypesSignature>();
        /// <summary>
        /// Lazily built copy of AllExportedTypes ordered by sort order rank. It is set back to null
        /// after the list is pruned or extended, so the next read of AllExportedTypesSorted sorts
        /// it again.
        /// </summary>
        private LList<ExportedTypesSignature> _allExportedTypesSorted;
        /// <summary>
        /// Names already handed out by GetUniqueVariableName, compared case-insensitively, so "Foo"
        /// blocks "FOO". The same set instance is passed to ConstantStringIds in the constructor.
        /// </summary>
        private readonly LHashSet<string> _usedVariableNames = new LHashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Stays null until NamespaceDerivation is first read; after that the instance created then
        /// is reused.
        /// </summary>
        private INamespaceDerivation3 _namespaceDerivation;

        #endregion

        #region Fields

        /// <summary>
        /// Gibt <c>true</c> wenn die Debug Ausgabe aktiviert ist.
        /// </summary>
        internal readonly bool DebugOutput = Common.DebugActive;

        /// <summary>
        /// These three switches depend only on the compiler version, unlike several flags set in
        /// the constructor that also require a minimum LibVersion.
        /// </summary>
        internal readonly bool FlagInheritedMembers = CompilerVersions.GE_V35_7_0;
        internal readonly bool GenerateExplicitOffsets = CompilerVersions.GE_V35_7_0;
        internal readonly bool FixForEmptyArrays = CompilerVersions.GE_V35_7_40;

        /// <summary>
        /// Constructed over _usedVariableNames, so it and GetUniqueVariableName operate on the same
        /// collection of taken names.
        /// </summary>
        internal readonly UniqueStringIdGenerator ConstantStringIds;
        /// <summary>
        /// Containers for programs and static variables, looked up by compiler signature. Their
        /// members are the roots of the namespace tree, the cycle check and the first part of the
        /// checksum.
        /// </summary>
        internal readonly KeyedSignatureList ExportedTopLevelSignatures = new KeyedSignatureList();

        /// <summary>
        /// Holds the non-structured exported types, keyed by the unified compiled type.
        /// EnsureUnifiedTypesPresent fills it, and FilterPotentiallyIngoreableParameterTypes
        /// removes entries that only served as dereferenced parameter types.
        /// </summary>
        internal readonly KeyedDict<IType, ExportedCompiledTypeSignature> ExportedBasicTypes
            = new KeyedDict<IType, ExportedCompiledTypeSignature>(s => s.CompilerType);

        internal readonly KeyedDict<IType, ExportedByteAddressedIOArraySignature> ExportedByteAddressedIOArrayTypes
            = new KeyedDict<IType, ExportedByteAddressedIOArraySignature>(s => s.CompilerType);

        /// <summary>
        /// Holds function blocks, structs and transient unions, keyed by signature.
        /// EnsureTypesPresent(ISignature6) fills it, and it is checked first so each signature is
        /// exported once.
        /// </summary>
        internal readonly KeyedDict<ISignature, ExportedUserDefTypeSignature> ExportedStructLikeUserDefTypes
           = new KeyedDict<ISignature, ExportedUserDefTypeSignature>(s => s.Signature);

        /// <summary>
        /// Holds anonymous unions, keyed by signature and checked right after the struct-like
        /// dictionary.
        /// </summary>
        internal readonly KeyedDict<ISignature, ExportedUnionTypeSignature> ExportedUnionUserDefTypes
           = new KeyedDict<ISignature, ExportedUnionTypeSignature>(s => s.Signature);

        internal readonly KeyedDict<IType, ExportedPropertySignature> ExportedPropertyTypes
            = new KeyedDict<IType, ExportedPropertySignature>(s => s.CompilerType);

        /// <summary>
        /// Holds executable signatures. AddExportedExecutableSignature uses this dictionary's count
        /// as the next callable index, so indices run 0, 1, 2 in insertion order.
        /// </summary>
        internal readonly KeyedDict<ISignature, ExportedExecutableSignature> ExportedExecutableTypes
            = new KeyedDict<ISignature, ExportedExecutableSignature>(s => s.Signature);

        /// <summary>
        /// Keyed by byte and kept in ascending key order by SortedDictionary. It counts toward
        /// AllExportedTypesCount like the other dictionaries.
        /// </summary>
        internal readonly SortedDictionary<byte, ExportedBitFieldSignature> ExportedBiITypes
            = new SortedDictionary<byte, ExportedBitFieldSignature>();

        /// <summary>
        /// Candidate types registered only because a parameter was dereferenced. Any candidate that
        /// is still referenced as a member type is taken out of this set; the rest are deleted from
        /// the model after the trees are built.
        /// </summary>
        internal readonly HashSet<ExportedTypesSignature> PotentiallyIngorableDereferencedParameterTypes
            = new HashSet<ExportedTypesSignature>();

        /// <summary>
        /// Editor configuration used to decide symbolic access. With symbol sets active it is built
        /// from the merged per-set signatures carrying rights masks; otherwise it is built from the
        /// plain selections.
        /// </summary>
        internal readonly SymbolConfigSignatureTable ConfiguredSignatures;
        internal readonly SymbolConfigSignatureTable ConfiguredTypes;

        internal readonly NameSpaceRootNode NameSpaceRoot;
        internal readonly Version LibVersion;
        internal readonly IPlcLogicObject PlcLogic;

        /// <summary>
        /// Not readonly: BuildDataTree assigns it as its checksum step, using either the V2 or the
        /// legacy algorithm depending on compiler version.
        /// </summary>
        internal uint ChecksumCrc32;
        internal readonly string AppName;
        internal readonly string ProjectName;
        /// <summary>
        /// AppName split at each dot, so "Dev.App" becomes { "Dev", "App" }.
        /// </summary>
        internal readonly string[] AppNameSplit;
        /// <summary>
        /// DataGuid and CodeGuid are assigned only when GenerateAddressInfo is set, and stay null
        /// otherwise.
        /// </summary>
        internal readonly string DataGuid;
        internal readonly string CodeGuid;

        internal readonly bool GenerateAsSeparateApplication;
        internal readonly bool GenerateAddressInfo;
        internal readonly bool SupportOpcua;
        internal readonly bool LatencyOptimizationEnabled;
        internal readonly bool SimulationModeInputsAreWriteable;

        internal readonly bool NeedAttributes;
        internal readonly bool NeedComments;
        internal readonly bool NeedTypeNodeCommentsOrAttributes;

        internal readonly bool IncludeAttributesInRuntime;
        internal readonly bool IncludeCommentsInRuntime;
        internal readonly bool IncludeTypeNodeAttributesInRuntime;

        internal readonly bool WriteAttributesForBranchNodes;

        internal readonly bool IncludeContentFeatureFlagsInRuntime;
        internal readonly bool IncludeUnconfiguredExecutables;
        internal readonly bool IncludeExecutables;

        /// <summary>
        /// Like GenerateSubrangeType and IncludeContentFeatureFlagsInRuntime, these three flags
        /// each require a minimum compiler version and, except for the first, also a minimum
        /// LibVersion; the exact pairs are set in the constructor.
        /// </summary>
        internal readonly bool PropertyFixForSp10;
        internal readonly bool ReferenceFixForSp11;
        internal readonly bool TypeMemberAttributeFixForSp11Patch1;

        internal readonly bool GenerateSubrangeType;

        internal readonly bool GenerateSortedTypeMemberList;

        internal readonly bool EmptyNamespaceByDefault;

        internal readonly SymbolConfigContentFeatureFlags EffectiveContentFeatureFlags;

        /// <summary>
        /// Built once from the effective attribute filter type and its filter data.
        /// </summary>
        internal readonly Predicate<string> AttributeNameFilter;
        internal readonly SymbolCommentFilterType EffectiveCommentFilterSelection;

        /// <summary>
        /// Created by the instance with this model as argument. BuildDataTree passes it the sorted
        /// type list to compute output offsets, which the V2 checksum later reads as ClientOffset.
        /// </summary>
        internal readonly AbstractClientSideLayoutCalculator Calculator;

        internal SymbolSetsHelper SymbolSetHelper = new SymbolSetsHelper();

        /// <summary>
        /// Scratch map used by GetSymbolSetSignaturesMerged, keyed case-insensitively by signature
        /// search name and cleared at the start of each call.
        /// </summary>
        private readonly LDictionary<string, SymbolSetSignatureWrapper> _tempDict = new LDictionary<string, SymbolSetSignatureWrapper>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Abstract members

        /// <summary>
        /// Compiler-facing operations supplied by subclasses. Within this class, tree building
        /// calls GetBaseSignature, GetSignature and Unify, while the concrete EnsureTypesPresent
        /// overloads below handle signatures and compiled types.
        /// </summary>
        internal abstract ExportedTypesSignature EnsureTypesPresent(IVariable exportedVariable, ISignature contextSignature, byte? bitOffset);

        internal abstract ExportedByteAddressedIOArraySignature EnsureByteAddressedArrayTypesPresent(IVariable variable, ISignature contextSignature);

        /// <summary>
        /// The unified type, not the raw one, is the key used for ExportedBasicTypes. Raw types
        /// that unify to the same IType therefore share one exported signature.
        /// </summary>
        internal abstract IType Unify(IType compiledType, ISignature contextSignature);

        internal abstract ISignature6 GetBaseSignature(ISignature signature);

        internal abstract ISignature6 GetSignature(IUserdefType userDefType);

        internal abstract ISignature6 GetSignature(IVariable variable);

        internal abstract ISignature GetSignature(IEnumType2 enumType);

        internal abstract int GetSize(IType type, ISignature contextSignature);

        public abstract ISignature[] FindSignature(string name);

        internal abstract IType GetBaseTypeForAliasType(IType compiledType, ISignature signature);

        internal abstract IType GetBaseTypeForEnumType(IType compiledType, ISignature signature);

        internal abstract IType GetBaseType(IType compiledType);

        internal abstract string CreateArrayName(IType compiledType, ISignature contextSignature);

        internal abstract void GetArrayBorders(IArrayDimension dimension, ISignature contextSignature, out int lowerBorder, out int upperBorder);

        internal abstract Func<IVariable, ILiteralValue> CreateEnumInitialValueGetter(ISignature signature);

        internal abstract void GetSubrangeBorders(ISubrangeType subRangeType, ISignature contextSignature, out ILiteralValue lowerBorder, out ILiteralValue upperBorder);

        internal abstract IScopeWrapper CreateSignatureScope(ISignature signature);

        internal abstract IScopeWrapper Scope { get; }

        #endregion


        #region Ctor/Dtor

        /// <summary>
        /// Reads every configuration value from the instance once. The
        /// includeUnconfiguredExecutables argument has no effect unless IncludeExecutables also
        /// comes out true.
        /// </summary>
        internal SymbolConfigDataModel(SymbolConfigObject instance, bool includeUnconfiguredExecutables = false)
            : base(instance)
        {
            // Created first, before any other setup, so the generator is bound to the shared name
            // set before anything can issue names.
            ConstantStringIds = new UniqueStringIdGenerator(_usedVariableNames);
            
            Instance.TryToInsertIecVaraccessLibrary();
            EffectiveCommentFilterSelection = Instance.EffectiveSymbolCommentFilterType;
            EffectiveContentFeatureFlags = Instance.EffectiveContentFeatureFlags;
            SymbolAttributeFilterTypes symbolAttributeFilterType = Instance.EffectiveSymbolAttributeFilterType;
            string symbolAttributeFilterData = Instance.SymbolAttributeFilterData;

            // The predicate comes from the effective filter type combined with the user's filter
            // text.
            AttributeNameFilter = Instance.GetMatcherForFilterType(symbolAttributeFilterType, symbolAttributeFilterData);

            bool generateAsSeparateApplication = Instance.GenerateAsSeparateApplication;
            if (generateAsSeparateApplication && CompilerVersions.GE_V35_10_0 && Instance.IsBelowDeviceApplication)
            {
                AddMessage(Strings.SymbolConfig_Warning_DevAppGenerateAsSeparateApp, Severity.Warning);
                generateAsSeparateApplication = false;
            }
            GenerateAsSeparateApplication = generateAsSeparateApplication;
            GenerateAddressInfo = Instance.GenerateAddressInfo;
            SupportOpcua = Instance.SupportOPCUA;
            LibVersion = Instance.LibVersion;
            LatencyOptimizationEnabled = Instance.LatencyOptimizationEnabled;

            WriteAttributesForBranchNodes = SupportOpcua 
                && CompilerVersions.GE_V35_9_0;

            PropertyFixForSp10 = CompilerVersions.GE_V35_10_0 
                && LibVersion >= new Version(3, 5, 10, 0);

            ReferenceFixForSp11 = CompilerVersions.GE_V35_11_0 
                && LibVersion >= new Version(3, 5, 11, 0);

            TypeMemberAttributeFixForSp11Patch1 = SupportOpcua 
                && CompilerVersions.GE_V35_11_10 
                && LibVersion >= new Version(3, 5, 10, 0);
            
            GenerateSubrangeType = CompilerVersions.GE_V35_11_0 
                && LibVersion >= new Version(3, 5, 11, 0);

            IncludeContentFeatureFlagsInRuntime = CompilerVersions.GE_V35_11_0 
                && LibVersion >= new Version(3, 5, 11, 0);


            // Depends on the compiler version alone; no LibVersion check.
            GenerateSortedTypeMemberList = CompilerVersions.GE_V35_12_0;
            
            // Executables need compiler and library at 3.5.11 or later plus the OpcuaMethods
            // content flag. The next line makes IncludeUnconfiguredExecutables false whenever this
            // is false.
            IncludeExecutables = CompilerVersions.GE_V35_11_0
                && LibVersion >= new Version(3, 5, 11, 0)
                && EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.OpcuaMethods);
            IncludeUnconfiguredExecutables = IncludeExecutables && includeUnconfiguredExecutables;

            // The Need flags accept either the plain or the filtered content flag, while the
            // IncludeInRuntime flags below accept only the plain one. With only
            // VariableAttributesFiltered set, NeedAttributes is true but
            // IncludeAttributesInRuntime is false.
            NeedAttributes = (EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.VariableAttributes)
                              || EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.VariableAttributesFiltered));
            NeedComments = (EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.VariableComments)
                            || EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.VariableCommentsFiltered));
            NeedTypeNodeCommentsOrAttributes = EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.TypeNodeCommentsAndAttributes)
                                            || EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.TypeNodeCommentsAndAttributesFiltered);

            IncludeAttributesInRuntime = EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.VariableAttributes);
            IncludeCommentsInRuntime = EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.VariableComments);
            // Type-node attributes go into the runtime only when variable attributes or variable
            // comments do, and the unfiltered TypeNodeCommentsAndAttributes flag is also set.
            IncludeTypeNodeAttributesInRuntime = (IncludeAttributesInRuntime || IncludeCommentsInRuntime) 
                && EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.TypeNodeCommentsAndAttributes);

            PlcLogic = Instance.GetPlcLogicObject();
            SimulationModeInputsAreWriteable = Instance.SimulationModeInputsAreWriteable;
            this.EmptyNamespaceByDefault = instance.UseEmptyNamespaceByDefault;

            #region Init Symbolsets

            //pruefen ob der SymbolSet-Support an ist
            bool symSetsUsed = false;
            if (CompilerVersions.GE_V35_13_0)
            {
                SymbolSetHelper.RegisterParentModel(this);
                SymbolSetHelper.ReinitSymbolSet();

                int cSymbolsetCount = Instance.SymbolSetNames.Count;
                if (cSymbolsetCount > 0)
                {
                    //Begrenzung der Symbolsets auf 32. Wert wird in 4 Byte in den Adressinfo geschrieben --> max. 32 in UI_32 unterzubringen.
                    if (cSymbolsetCount > 32)
                    {
                        // With more than 32 names, for example 33, this error is reported and no
                        // set is registered. symSetsUsed stays false, so the plain
                        // SelectedSignatures and SelectedTypes tables are used below.
                        string szMsg = string.Format("Number of configured SymbolsSets greater than expected ({0} > 32)", cSymbolsetCount);
                        AddMessage(szMsg, ObjectGuid, ProjectHandle, 0, 0, 1, PELTELOR.ElreVia.Core.Messages.Severity.Error);
                    }
                    else
                    {
                        // Registers each configured set name with the helper, in the order of
                        // SymbolSetNames.
                        foreach (string szSymbolSetName in Instance.SymbolSetNames)
                        {
                            SymbolSetHelper.RegisterSymbolSet(szSymbolSetName);
                        }
                        symSetsUsed = true;
                    }
                }
            }
            // Both configuration tables are always assigned, from either the symbol set data or
            // the plain selections, so later code never finds them null.
            if (symSetsUsed)
            {
                //Wrapper holen basierend auf den SymbolsetSignatures ---> enthaelt die aktuellen RechteMasken. Diese werden fuer die letztendliche Genererierung verwendet
                ConfiguredSignatures = new SymbolConfigSignatureTable(
                    GetSymbolSetSignaturesMerged(Instance.SymbolSetSelectedSignatures));

                //Wrapper initialisieren basierend auf SymbolSetTypes ---> enthaelt alle GUI relevanten Informationen
                ConfiguredTypes = new SymbolConfigSignatureTable(Instance.SymbolSetSelectedTypes);
            }
            else
            {
                ConfiguredSignatures = new SymbolConfigSignatureTable(Instance.SelectedSignatures);
                ConfiguredTypes = new SymbolConfigSignatureTable(Instance.SelectedTypes);
            }

            #endregion

            // ProjectName is the file name of the project path without its extension, so a path
            // ending in Plant.project yields "Plant".
            string path = APEnvironment.Engine.Projects.GetProjectByHandle(ProjectHandle).Path;

            ProjectName = Path.GetFileNameWithoutExtension(path);
            AppName = Instance.GetAppName();
            AppNameSplit = AppName.Split('.');

            // Both objects receive this model after all flags above are set. DataGuid and CodeGuid
            // are still null at this point, because they are assigned only afterwards.
            NameSpaceRoot = new NameSpaceRootNode(this);
            Calculator = Instance.GetOutputLayoutCalculator(this);

            if (GenerateAddressInfo)
            {
                Guid codeId, dataId;
                // Fetches the compiled code and data ids of the application and stores them as
                // strings in Guid's default hyphenated format.
                APEnvironment.LanguageModelMgr.GetCompiledIds(this.ApplicationMos.ObjectGuid, out codeId, out dataId);
                DataGuid = dataId.ToString();
                CodeGuid = codeId.ToString();
            }
        }


        #endregion

        /// <summary>
        /// Builds the whole export model; its steps must run in this order.
        /// </summary>
        protected void BuildDataTree()
        {
            #region Consistency check

            // Fetched once and used by both the consistency checker and the tree building.
            IList<ISignature> allSignatures = GetAllSignatures();
            var checker = new SymbolConfigConsistencyChecker(Instance, allSignatures);
            foreach (var problem in checker.Check())
            {
                // Consistency problems are only reported as messages, so tree building continues
                // even after errors.
                AddMessage(problem.Message, ObjectGuid, ProjectHandle, problem.Position, 0, 1, problem.Severity);
            }

            #endregion

            // Collects the top-level variables with symbolic access. This pulls every needed type
            // into the dictionaries and AllExportedTypes.
            CreateSignatureTrees(allSignatures);
           
            // Ranks must exist before AllExportedTypesSorted is first read, because that property
            // sorts by them and then caches the result.
            CalculateTypeOrder();

            try
            {
                // A SymbolConfigException from the layout calculator becomes an error message, and
                // the remaining steps still run.
                Calculator.CalculateOutputOffsets(AllExportedTypesSorted);
            }
            catch (SymbolConfigException seComp)
            {
                AddMessage(seComp.Message, Severity.Error);
            }

            // Pruning runs after offsets were calculated, and it resets the sorted cache so later
            // readers see the reduced list.
            FilterPotentiallyIngoreableParameterTypes();
            if (CompilerVersions.GE_V35_8_0 && Instance.EnableDirectIoAccessSetting)
            {
                AddExportSignatures(Instance);
            }
            // Runs after pruning and after the direct IO additions, so the namespace tree sees the
            // final set of top-level members.
            CreateNameSpaceTree();
            // Runs after the namespace tree is built; see CalculateCycles for how the walk is
            // organised.
            CalculateCycles();


            if (CompilerVersions.GE_V35_7_0)
            {
                // The V2 checksum covers members, access rights, symbol set masks, namespaces and
                // exported type layouts. The legacy one below covers only top-level signature
                // CRCs, member names and access.
                ChecksumCrc32 = CalculateCRC32V2();
            }
            else
            {
                ChecksumCrc32 = CalculateCRC32();
            }

            SymbolConfigOpcUaTargetSetting overridingSettings, oldSettings;
            // Only the warnings are kept from this call; the two returned settings are not used
            // here.
            Instance.GetOpcUaTargetSettings(out overridingSettings, out oldSettings, s => AddMessage(s, Severity.Warning));
        }

        /// <summary>
        /// The helper adds signatures to this model. When it reports that something was added, the
        /// sorted cache is cleared so the next read includes the new types.
        /// </summary>
        internal void AddExportSignatures(SymbolConfigObject Instance)
        {
            DirectIoHelper exportSignaturesHelper = new DirectIoHelper(Instance);
            if (exportSignaturesHelper.AddExportSignatures(this))
            {
                _allExportedTypesSorted = null;
            }
        }

        /// <summary>
        /// Sorts on first read and then returns the cached list. The Trace.Assert compares the
        /// cached count with the dictionary totals, so it trips if types were added after sorting
        /// without clearing the cache.
        /// </summary>
        internal IEnumerable<ExportedTypesSignature> AllExportedTypesSorted
        {
            get
            {
                if (_allExportedTypesSorted == null)
                {
                    // sort the list by sort order rank.
                    _allExportedTypesSorted = new LList<ExportedTypesSignature>(AllExportedTypes);
                    
                    // The ranks used by this comparer come from CalculateTypeOrder.
                    _allExportedTypesSorted.Sort(ExportedTypesSignature.CompareBySortOrderRank);
                }

                Trace.Assert(_allExportedTypesSorted.Count == AllExportedTypesCount);
                return _allExportedTypesSorted;
            }
        }

        /// <summary>
        /// Returns the list in registration order, after asserting that the dictionary totals still
        /// match it.
        /// </summary>
        internal IEnumerable<ExportedTypesSignature> AllExportedTypesUnsorted
        {
            get
            {
                Trace.Assert(AllExportedTypesCount == AllExportedTypes.Count);
                return AllExportedTypes;
            }
        }

        /// <summary>
        /// Sums the sizes of all seven typed dictionaries; each registered type is counted in
        /// exactly one of them. The assert checks this sum against AllExportedTypes.Count.
        /// </summary>
        internal int AllExportedTypesCount
        {
            get
            {
                int allExportedTypes = ExportedBasicTypes.Count
                                       + ExportedStructLikeUserDefTypes.Count
                                       + ExportedUnionUserDefTypes.Count
                                       + ExportedBiITypes.Count
                                       + ExportedPropertyTypes.Count
                                       + ExportedByteAddressedIOArrayTypes.Count
                                       + ExportedExecutableTypes.Count;

                Trace.Assert(allExportedTypes == AllExportedTypes.Count);
                return allExportedTypes;
            }
        }

        /// <summary>
        /// The index is the dictionary's count before the add, so the first callable gets 0 and the
        /// third gets 2. Adding to both the dictionary and the list keeps the count invariant
        /// intact.
        /// </summary>
        internal void AddExportedExecutableSignature(ExportedExecutableSignature callable)
        {
            callable.SetCallableIndex(ExportedExecutableTypes.Count);
            ExportedExecutableTypes.Add(callable);
            AllExportedTypes.Add(callable);
        }

        /// <summary>
        /// A fixed limit of 3 dimensions.
        /// </summary>
        internal int MaximumArrayDimensions
        {
            get { return 3; }
        }

        /// <summary>
        /// Both sets compare entries by reference rather than Equals. typeStack is emptied before
        /// each top-level member, so every walk starts from an empty stack. checkedTypes carries
        /// over across all members and is passed only to the 3.5.15 variant.
        /// </summary>
        private void CalculateCycles()
        {
            HashSet<ExportedTypesSignature> typeStack = new HashSet<ExportedTypesSignature>(IdentityComparer<ExportedTypesSignature>.Instance);
            HashSet<ExportedTypesSignature> checkedTypes = new HashSet<ExportedTypesSignature>(IdentityComparer<ExportedTypesSignature>.Instance);
            
            foreach (var signature in ExportedTopLevelSignatures)
            {              
                foreach (var member in signature.ExportedMembers)
                {
                    typeStack.Clear();
                    if(CompilerVersions.GE_V35_15_0)
                        member.CheckTypeRecursively2(typeStack, checkedTypes);
                    else
                        member.CheckTypeRecursively(typeStack);
                }
            }
        }

        /// <summary>
        /// Visits types in registration order, not sorted order. The visited set is cleared before
        /// each type, so each rank calculation starts fresh.
        /// </summary>
        private void CalculateTypeOrder()
        {
            HashSet<ExportedTypesSignature> calculatedTypes = new HashSet<ExportedTypesSignature>(IdentityComparer<ExportedTypesSignature>.Instance);

            //not sorted
            foreach (var parent in AllExportedTypes)
            {
                calculatedTypes.Clear();
                parent.CalculateSortOrderRank(calculatedTypes);
            }
        }

        /// <summary>
        /// Replaces every character that is not a letter or digit with '_'. It appends "_0" when
        /// the result ends with any known suffix, then appends _1, _2 and so on until the name is
        /// free. For "a.b" with "a_b" and "a_b_1" taken, the result is "a_b_2". The counter
        /// restarts at 1 on every call, and the chosen name is recorded before it is returned.
        /// </summary>
        internal string GetUniqueVariableName(string baseName)
        {
            int counter = 1;
            StringBuilder sb = new StringBuilder(baseName.Length);
            foreach (char c in baseName)
            {
                if (char.IsLetterOrDigit(c)) sb.Append(c); else sb.Append('_');
            }
            string varName = sb.ToString();
            foreach (string suffix in SuffixType.ALL_SUFFIX_STRINGS)
            {
                if (varName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    varName += "_0";
                    break;
                }
            }
            string actualName = varName;
            while (_usedVariableNames.Contains(actualName))
            {
                actualName = string.Format("{0}_{1}", varName, counter);
                counter++;
            }
            _usedVariableNames.Add(actualName);
            return actualName;
        }

        /// <summary>
        /// Only members of top-level signatures are added, in the order the signatures were
        /// registered. Types reach the tree only through these members.
        /// </summary>
        private void CreateNameSpaceTree()
        {
            foreach (var signature in ExportedTopLevelSignatures)
            {
                foreach (var variable in signature.ExportedMembers)
                {
                    NameSpaceRoot.Add(variable);
                }
            }
        }

        /// <summary>
        /// Feeds a running CRC32 in two passes. The first pass covers each top-level signature: its
        /// CRC attribute, then per member the name or variable data, ':', the access value, the
        /// symbol set masks and the namespace levels each prefixed by '.'. The second pass covers
        /// user-defined types and enums only. Changing either order changes the checksum.
        /// </summary>
        private uint CalculateCRC32V2()
        {
            CRCSum32 crcSum32 = new CRCSum32();

            foreach (var sig in ExportedTopLevelSignatures)
            {                
                UpdateTypeChecksum(crcSum32, sig.Signature);
                
                foreach (var variable in sig.ExportedMembers)
                {
                    // Members without a compiler variable contribute only their Name; those with
                    // one contribute the original name and, where enabled, attributes.
                    if (variable.Variable == null) crcSum32.CRC32Update(variable.Name);
                    else
                    {
                        UpdateMembersChecksum(crcSum32, variable.Variable);
                    }

                    crcSum32.CRC32Update((byte)':');
                    crcSum32.CRC32Update((int)variable.EffectiveAccess);

                    if (CompilerVersions.GE_V35_13_0 && variable.Model.SymbolSetHelper.SymbolSetsConfigured)
                    {
                        // The combined mask is hashed first, then each mask on its own. Read 0x1,
                        // write 0x2 and execute 0 give 0x3, then 0x1, 0x2 and 0.
                        uint uiAllSSMask = 0;
                        uiAllSSMask |= variable.NameSpaceNode.ReadMask | variable.NameSpaceNode.WriteMask | variable.NameSpaceNode.ExecuteMask;

                        crcSum32.CRC32Update((long)uiAllSSMask);
                        crcSum32.CRC32Update((long)variable.NameSpaceNode.ReadMask);
                        crcSum32.CRC32Update((long)variable.NameSpaceNode.WriteMask);
                        crcSum32.CRC32Update((long)variable.NameSpaceNode.ExecuteMask);
                    }

                    foreach (string level in variable.EffectiveNameSpace)
                    {
                        crcSum32.CRC32Update((byte)'.');
                        crcSum32.CRC32Update(level);
                    }
                }
            }

            var signatures = CompilerVersions.GE_V35_8_0 ? AllExportedTypesSorted : AllExportedTypesUnsorted;

            foreach (var exportedType in signatures)
            {                
                var exportedUserDefTypeSignature = exportedType as AbstractExportedUserDefTypeSignature;
                if (exportedUserDefTypeSignature != null)
                {
                    var sig = exportedUserDefTypeSignature.Signature;
                    UpdateTypeChecksum(crcSum32, sig);
                    crcSum32.CRC32Update((byte)':');
                    // For each member: the name or variable data, '.', the client offset from the
                    // layout calculator, '.', and the access value. A changed offset therefore
                    // changes the checksum.
                    foreach (AbstractExportedTypeMember exp in exportedUserDefTypeSignature.ExportedMembers)
                    {
                        if(exp.Variable == null)
                        {
                            crcSum32.CRC32Update(exp.Name);
                        }
                        else
                        {
                            UpdateMembersChecksum(crcSum32, exp.Variable);
                        }
                        crcSum32.CRC32Update((byte)'.');
                        crcSum32.CRC32Update(exp.ClientOffset);
                        crcSum32.CRC32Update((byte)'.');
                        crcSum32.CRC32Update((int)exp.EffectiveAccess);
                    }
                    continue;
                }
                
                // Enums contribute their signature CRC and base type class. Initial values are
                // added only with OPC UA support, and literal kinds other than signed, unsigned
                // and bool add nothing.
                ExportedEnumSignature exportedEnumSignature = exportedType as ExportedEnumSignature;
                if (exportedEnumSignature != null)
                {
                    var sig = exportedEnumSignature.Signature;
                    UpdateTypeChecksum(crcSum32, sig);
                    var baseTypeClass = exportedEnumSignature.BaseType.Class;
                    crcSum32.CRC32Update((int)baseTypeClass);
                    if (SupportOpcua)
                    {
                        foreach (var initialValue in exportedEnumSignature.InitialValues)
                        {
                            switch (initialValue.KindOf)
                            {
                                case KindOfLiteral.Signed:
                                    {
                                        crcSum32.CRC32Update(initialValue.SignedLong);
                                        break;
                                    }
                                case KindOfLiteral.Unsigned:
                                    {
                                        crcSum32.CRC32Update(initialValue.UnsignedLong);
                                        break;
                                    }
                                case KindOfLiteral.Bool:
                                    {                                        
                                        crcSum32.CRC32Update(initialValue.Bool);
                                        break;
                                    }
                            }                            
                        }
                    }
                    continue;
                }
            }

            // Exported types that are neither user-defined nor enums, such as arrays and pointers,
            // contribute nothing in the second pass.
            return crcSum32.CurrentSum;
        }

        /// <summary>
        /// Hashes the signature's CRC attribute, or an empty string if it is null. Attribute names
        /// and values are added only when type-node attributes go into the runtime and the compiler
        /// is at least 3.5.16.20. The (string) cast throws if an attribute value is not a string.
        /// </summary>
        private void UpdateTypeChecksum(CRCSum32 calculator, ISignature lmSign)
        {            
            var value = (string) lmSign.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC);
            calculator.CRC32Update(value ?? string.Empty);
            
            if (this.IncludeTypeNodeAttributesInRuntime
                && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 20))
            {
                foreach (var attr in lmSign.Attributes)
                {
                    calculator.CRC32Update(attr);                    
                    value = (string) lmSign.GetAttributeValue(attr);
                    calculator.CRC32Update(value ?? string.Empty);
                }
            }
        }

        /// <summary>
        /// Hashes the original variable name, then each attribute name and value under the same
        /// conditions as for types, but gated by IncludeAttributesInRuntime.
        /// </summary>
        private void UpdateMembersChecksum(CRCSum32 calculator, IVariable4 lmVar)
		{
			calculator.CRC32Update(lmVar.OrgName);

            if (this.IncludeAttributesInRuntime
                && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 20))
            {
                foreach (var attr in lmVar.Attributes)
                {
                    calculator.CRC32Update(attr);
                    string value = (string)lmVar.GetAttributeValue(attr);
                    calculator.CRC32Update(value ?? string.Empty);
                }
            }

		}

        /// <summary>
        /// Older checksum used before compiler 3.5.7.0. It parses each top-level signature's CRC
        /// attribute as a uint, so a missing or non-numeric attribute throws here. Member names are
        /// hashed as UTF-16 bytes, followed by the access value.
        /// </summary>
        private uint CalculateCRC32()
        {
            Crc32 crc = new Crc32();
            foreach (var sig in ExportedTopLevelSignatures)
            {
                uint allSigHash = uint.Parse((string)sig.Signature.GetAttributeValue(CompileAttributes.ATTRIBUTE_SIGNATURE_CRC));

                crc.Update((int)allSigHash);
                foreach (var variable in sig.ExportedMembers)
                {
                    crc.Update(Encoding.Unicode.GetBytes(variable.Variable.OrgName));
                    crc.Update((int)variable.EffectiveAccess);
                }
            }

            return (uint)crc.Value;
        }

        /// <summary>
        /// True if either configuration table reports modified types.
        /// </summary>
        internal bool TypesWereModified
        {
            get { return ConfiguredSignatures.TypesWereModified || ConfiguredTypes.TypesWereModified;  }
        }

        /// <summary>
        /// Created on first read from the instance and then reused for the model's lifetime.
        /// </summary>
        internal INamespaceDerivation3 NamespaceDerivation
        {
            get
            {
                if (_namespaceDerivation == null)
                {
                    _namespaceDerivation = Instance.CreateNamespaceDerivation();
                }
                return _namespaceDerivation;
            }
        }

        /// <summary>
        /// For each signature the instance accepts as top level, the collected variables that pass
        /// the access check are added with their effective rights. The TopLevelSignature is created
        /// only when the first variable or executable qualifies, so signatures with nothing to
        /// export are never registered.
        /// </summary>
        private void CreateSignatureTrees(IList<ISignature> compiledSignatures)
        {
            var list = new LList<KeyValuePair<IVariable3, ISignature>>();
            foreach (var compilerSignature in compiledSignatures.Cast<ISignature6>())
            {
                TopLevelSignature topLevelSignature = null;
                bool includeExecutables, includeProgramIndices;
                
                if (Instance.IsValidTopLevelSignature(compilerSignature, out includeExecutables, out includeProgramIndices))
                {
                    // The list is reused across signatures and is cleared before GetAllVariables
                    // fills it. It holds each variable paired with the signature that declares it.
                    list.Clear();
                    SymbolConfigObject.GetAllVariables(list, compilerSignature, GetBaseSignature);
                    foreach (var tuple in list)
                    {
                        var variable = tuple.Key;
                        var sigContaining = tuple.Value;

                        SymbolAccess symAccess;
                        if (IsTopLevelVariableWithSymbolicAccess(compilerSignature, sigContaining, variable, out symAccess))
                        {
                            if(topLevelSignature == null)
                            {
                                topLevelSignature = new TopLevelSignature(this, compilerSignature);
                                ExportedTopLevelSignatures.Add(topLevelSignature);
                            }
                            // The variable is stored with the effective access just computed.
                            topLevelSignature.AddVariable((IVariable4)variable, symAccess, false, false);
                        }
                    }

                    if (includeExecutables && IncludeExecutables)
                    {					
                        // Gets the matcher for the signature's "()" entry. A null result means no
                        // methods are configured, and then nothing is exported unless unconfigured
                        // executables are included; in that case short-circuiting keeps the null
                        // matcher from being called.
                        var methodAllowOrder    = ConfiguredSignatures.GetMemberMatcher(compilerSignature, "()");
                        //Box mit allen Methoden wird nur ins Binfile exportiert wenn Methoden configuriert sind im SymbolEditor
						if (methodAllowOrder != null  || IncludeUnconfiguredExecutables)
						{
                            if(IncludeUnconfiguredExecutables || methodAllowOrder("__Main"))
                            {
                                if (topLevelSignature == null)
                                {
                                    topLevelSignature = new TopLevelSignature(this, compilerSignature);
                                    ExportedTopLevelSignatures.Add(topLevelSignature);
                                }
                                // The POU body itself is exported as an executable member named
                                // "__Main".
                                topLevelSignature.AddExecutableMember(compilerSignature, "__Main");
                            }

					        //also add the callable methods of a program
                            if (compilerSignature.POUType == Operator.Program)
                            {
                                // Only programs get their methods added here. A null or empty
                                // SubSignatures array adds nothing.
                                var subSigns = compilerSignature.SubSignatures;
                                if (subSigns != null && subSigns.Length > 0)
                                {
                                    foreach (var subsig in subSigns.Where(subsig => IsCallableMethod(subsig)))
                                    {
                                        if (IncludeUnconfiguredExecutables || methodAllowOrder(subsig.Name))
                                        {
                                            if (topLevelSignature == null)
                                            {
                                                topLevelSignature = new TopLevelSignature(this, compilerSignature);
                                                ExportedTopLevelSignatures.Add(topLevelSignature);
                                            }

                                            // The matcher is asked with subsig.Name, but the
                                            // member is stored under subsig.OrgName.
                                            topLevelSignature.AddExecutableMember(subsig, subsig.OrgName);
                                        }
                                    }
                                }
                            }
						}
					}
				}
			}	
        }

        /// <summary>
        /// Accepts only methods that are not constructors, not hidden, cross-referenceable and not
        /// named FB_INIT, FB_EXIT or FB_REINIT (compared case-sensitively).
        /// </summary>
        internal bool IsCallableMethod(ISignature subsig)
        {
            if (subsig.POUType != Operator.Method) return false;

            // Constructor FB_INIT and destructor FB_EXIT are not accessible from visualization.
            if (subsig.GetFlag(SignatureFlag.Constructor)) return false;

            var hidingMask = GUIHidingFlags.DOT | GUIHidingFlags.CAST;
            //hide super and this since the VM has already other things on stack
            //at invocation time which cannot be ignored (V3.5 SP14 Patch 2 and V3.5 SP15)
            if (CompilerVersions.GE_V35_15_0 || (CompilerVersions.GE_V35_14_20 && !CompilerVersions.GE_V35_15_0))
                hidingMask |= GUIHidingFlags.THIS | GUIHidingFlags.SUPER;

            // filter out hidden signatures
            if (APEnvironment.LanguageModelMgr.IsHiddenSignature(subsig, hidingMask)) return false;

            // not pass-able over in a pointer
            if (subsig.GetFlag(SignatureFlag.NotCrossReferenceable)) return false;

            // intercepted functions are not callable
            if (subsig.Name == "FB_INIT" || subsig.Name == "FB_EXIT" || subsig.Name == "FB_REINIT") return false;

            // all ok
            return true;
        }

        /// <summary>
        /// Remove all directly instantiated parameter types (FB), that are only used for reference passing from the typelist. 
        /// They are currently still in, since we do not want to analyze the body of the method.
        /// </summary>
        private void FilterPotentiallyIngoreableParameterTypes()
        {
            // Does nothing when there are no candidates. Otherwise any candidate used as a member
            // type of an exported type or of a top-level variable is kept, and the rest are
            // deleted.
            if (PotentiallyIngorableDereferencedParameterTypes.Count > 0)
            {
                foreach (ExportedTypesSignature expTypeSig in AllExportedTypes)
                {
                    foreach (AbstractExportedTypeMember expTypeMember in expTypeSig.ExportedMembers)
                    {
                        PotentiallyIngorableDereferencedParameterTypes.Remove(expTypeMember.ExportedTypesSignature);
                    }
                }

                foreach (AbstractTopLevelSignature topLevelSignature in ExportedTopLevelSignatures)
                {
                    foreach (AbstractExportedVariable variable in topLevelSignature.ExportedMembers)
                    {
                        PotentiallyIngorableDereferencedParameterTypes.Remove(variable.ExportedTypesSignature);
                    }
                }

                // Every remaining candidate must be an ExportedCompiledTypeSignature, since Cast
                // throws otherwise. Each one is removed from ExportedBasicTypes by its compiled
                // type.
                foreach (ExportedCompiledTypeSignature removableType in PotentiallyIngorableDereferencedParameterTypes.Cast<ExportedCompiledTypeSignature>())
                {
                    ExportedBasicTypes.Remove(removableType.CompilerType);
                }

                // Removes the same candidates from the list and clears the sorted cache. The
                // assert then confirms that the dictionaries and the list shrank by the same
                // amount.
                AllExportedTypes.RemoveAll(PotentiallyIngorableDereferencedParameterTypes.Contains);
                _allExportedTypesSorted = null;
                Trace.Assert(AllExportedTypesCount == AllExportedTypes.Count);
            }
        }

        /// <summary>
        /// "all" is the most access the attributes and parent chain allow, and saAttribute is the
        /// access an attribute sets directly. Editor and attribute rights are combined, capped by
        /// "all", and input addresses lose write access unless simulation inputs are writeable. The
        /// method returns true for any result except NoAccess, and effectiveSa is set on every
        /// path.
        /// </summary>
        private bool IsTopLevelVariableWithSymbolicAccess(ISignature currentSignature, ISignature originatingSignature, IVariable variable, out SymbolAccess effectiveSa)
        {
            SymbolAccess saAttribute;
            SymbolAccess all = SymbolConfigObject.CheckVariableWithSymbolicAccessByAttributes(
                GetSignature, GetBaseSignature, currentSignature, originatingSignature, variable,
                ConfiguredSignatures, out saAttribute, this,
                SimulationModeInputsAreWriteable, IncludeExecutables);

            //Wenn rightClass nun auf 0 gesetzt wurde, gibt es eine attributiv blockierende Instanz im Parent-Tree drueber.
            //In diesem Fall soll diese Variable nicht exportiert werden.
            bool block = false;
            if (CompilerVersions.GE_V35_15_0 || (CompilerVersions.GE_V35_12_80 && !CompilerVersions.GE_V35_13_0) || (CompilerVersions.GE_V35_14_20 && !CompilerVersions.GE_V35_15_0))
                block = all == 0;

            if (block)
            {
                effectiveSa = SymbolAccess.NoAccess;
                return false;
            }

            SymbolAccess saEditor;
            bool saEditorIsSet = IsVariableWithSymbolicAccessByEditor(currentSignature, variable, ConfiguredSignatures, out saEditor);

            //Konjunktion von den gesetzten Editor-Rechten und von den Attribut-Rechten beruecksichtigen.
            if (saEditorIsSet && saAttribute != SymbolAccess.Unspecified)
            {
                // When both are set, the rights are intersected: editor ReadWrite with attribute
                // ReadOnly gives ReadOnly. Otherwise whichever source is set wins, and with
                // neither set the result is NoAccess.
                effectiveSa = saEditor & saAttribute;
            }
            else if (saEditorIsSet)
            {
                effectiveSa = saEditor;
            }
            else if (saAttribute != SymbolAccess.Unspecified)
            {
                effectiveSa = saAttribute;
            }
            else
            {
                effectiveSa = SymbolAccess.NoAccess;
            }

            // A warning is issued when the configured rights include any bit the maximum lacks;
            // the rights are still cut down on the next line.
            if ((effectiveSa & all) != effectiveSa) // set is limited to variables rights
            {
                var msg = string.Format(Strings.SymbolConfig_Warning_RightsHigherThanMaximum, variable.OrgName);
                AddMessage(msg, Severity.Warning);
            }

            effectiveSa &= all; // restriction from parent

            // Artikel 3762 - Make inputs non-writable
            if (effectiveSa == SymbolAccess.WriteOnly || effectiveSa == SymbolAccess.ReadWrite)
            {
                if (!SimulationModeInputsAreWriteable)
                {
                    var address = variable.Address;
                    // A variable without a direct address is never restricted here. Only addresses
                    // with an Input location are cut to at most the ReadOnly bits.
                    if (address != null && address.Location == DirectVariableLocation.Input)
                    {
                        effectiveSa &= SymbolAccess.ReadOnly;
                    }
                }
            }
            return effectiveSa != SymbolAccess.NoAccess;
        }

        /// <summary>
        /// Returns false with Unspecified when the table has no entry for the signature or for the
        /// variable. Otherwise it returns the configured access.
        /// </summary>
        private static bool IsVariableWithSymbolicAccessByEditor(ISignature signature, IVariable variable, SymbolConfigSignatureTable allSigns, out SymbolAccess saEditor)
        {
            Debug.Assert(allSigns != null);

            ISymbolConfigSignature sig = allSigns.FindSymbolSignature(signature);
            if (sig == null)
            {
                saEditor = SymbolAccess.Unspecified;
                return false;
            }
            
            ISymbolConfigVariable var = allSigns.FindSymbolVariable(sig, variable);
            if (var == null)
            {
                saEditor = SymbolAccess.Unspecified;
                return false;
            }
            saEditor = var.Access;
            return true;
        }

        /// <summary>
        /// Ensure all dependant type information from the compiler is present in the meta data tree.
        /// As a side effect, compiler signatures that are not relevant for export are removed.
        /// </summary>
        /// <param name="signature">Signature and all its subtypes and variables that is to be ensured present</param>
        public AbstractExportedUserDefTypeSignature EnsureTypesPresent(ISignature6 signature)
        {
            // Both lookups come first, so a signature already exported returns its existing entry.
            // Each new entry is stored in its dictionary before EnsureMembersAndSubTypes runs, so
            // a recursive reference back to the same signature finds it instead of creating it
            // again.
            ExportedUserDefTypeSignature structTypeSignature;
            if (ExportedStructLikeUserDefTypes.TryGetValue(signature, out structTypeSignature))
            {
                return structTypeSignature;
            }

            ExportedUnionTypeSignature unionTypeSignature;
            if (ExportedUnionUserDefTypes.TryGetValue(signature, out unionTypeSignature))
            {
                return unionTypeSignature;
            }
            // Anonymous unions become union signatures. Function blocks, structs and transient
            // unions become struct-like signatures. Any other POU type is reported and then thrown
            // as a SymbolConfigException.
            if (signature.POUType == Operator.Union && signature.GetFlag(SignatureFlag.AnonymousUnion))
            {
                unionTypeSignature = new ExportedUnionTypeSignature(this, signature);
                ExportedUnionUserDefTypes.Add(signature, unionTypeSignature);
                AllExportedTypes.Add(unionTypeSignature);
                
                unionTypeSignature.EnsureMembersAndSubTypes();
                return unionTypeSignature;
            }
            if (signature.POUType == Operator.FuncBlock
                || signature.POUType == Operator.Struct
                || (signature.POUType == Operator.Union && signature.GetFlag(SignatureFlag.Transient)))
            {
                structTypeSignature = new ExportedUserDefTypeSignature(this, signature);
                ExportedStructLikeUserDefTypes.Add(signature, structTypeSignature);
                AllExportedTypes.Add(structTypeSignature);
                structTypeSignature.EnsureMembersAndSubTypes();
                return structTypeSignature;
            }
            AddMessage("Invalid signature type.", signature, Severity.Error);
            throw new SymbolConfigException("Invalid signature type.", Severity.Error);
        }

        /// <summary>
        /// Ensure all dependant type information from the compiler is present in the meta data tree.
        /// As a side effect, compiler signatures that are not relevant for export are removed from the compiler type.
        /// </summary>
        /// <param name="compiledType">Type and all its subtypes that is to be ensured present</param>
        /// <param name="contextSignature">Context signature for the compiled type</param>
        internal ExportedTypesSignature EnsureTypesPresent(IType compiledType, ISignature contextSignature)
        {
            // Unifies first so that the dictionary lookup below uses the unified type as its key.
            IType unifiedType = Unify(compiledType, contextSignature);
            return EnsureUnifiedTypesPresent(unifiedType, contextSignature);
        }

        protected ExportedTypesSignature EnsureUnifiedTypesPresent(IType compiledType, ISignature contextSignature)
        {
            ExportedCompiledTypeSignature typeSignature;
            if (ExportedBasicTypes.TryGetValue(compiledType, out typeSignature))
            {
                return typeSignature;
            }
            // A user-defined type whose signature is not a union, alias or enum is handed to the
            // signature overload and returned directly, so it is stored in the struct or union
            // dictionaries rather than ExportedBasicTypes. A bit type here is fatal, and
            // unsupported type classes throw.
            switch (compiledType.Class)
            {
                case TypeClass.Userdef:
                    {
                        var userDefType = (IUserdefType) compiledType;
                        var sig = GetSignature(userDefType);

                        if (sig.GetFlag(SignatureFlag.Union))
                        {
                            typeSignature = new ExportedInterfaceUnionSignature(this, compiledType, contextSignature);
                        }
                        else if (sig.GetFlag(SignatureFlag.Alias))
                        {
                            typeSignature = new ExportedAliasTypeSignature(this, compiledType, sig, contextSignature);
                        }
                        else if(sig.GetFlag(SignatureFlag.Enum))
                        {
                            typeSignature = new ExportedEnumSignature(this, compiledType, sig, contextSignature);
                        }
                        else
                        {
                            return EnsureTypesPresent(sig);
                        }
                    }
                    break;
                case TypeClass.Pointer:
                            typeSignature = new ExportedPointerSignature(this, compiledType, contextSignature);
                    break;

                case TypeClass.Reference:
                            typeSignature = new ExportedReferenceSignature(this, compiledType, contextSignature);
                    break;

                case TypeClass.Enum:
                    var enumType = (IEnumType2) compiledType;
                    var enumSignature = GetSignature(enumType);
                            typeSignature = new ExportedEnumSignature(this, compiledType, enumSignature, contextSignature);
                    break;

                case TypeClass.Subrange:
                            typeSignature = new ExportedSubrangeSignature(this, compiledType, contextSignature);
                    break;
                
                case TypeClass.Array:
                            typeSignature = new ExportedArraySignature(this, compiledType, contextSignature);
                    break;

                case TypeClass.Bit:
                    throw Fatal("Bit type at the wrong position!");

                case TypeClass.Bool:
                case TypeClass.Char:
                case TypeClass.WChar:
                case TypeClass.SByte:
                case TypeClass.USByte:
                case TypeClass.Short:
                case TypeClass.UShort:
                case TypeClass.Long:
                case TypeClass.ULong:
                case TypeClass.LongLong:
                case TypeClass.ULongLong:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.LWord:
                case TypeClass.Float:
                case TypeClass.Double:
                case TypeClass.Time:
                case TypeClass.TimeOfDay:
                case TypeClass.Date:
                case TypeClass.DateAndTime:
                case TypeClass.String:
                case TypeClass.WString:
                case TypeClass.Dummy:
                case TypeClass.Execution:
                case TypeClass.Label:
                case TypeClass.Alias:
                case TypeClass.LTime:
                case TypeClass.LDate:
                case TypeClass.LTimeOfDay:
                            typeSignature = new ExportedSimpleSignature(this, compiledType, contextSignature);
                    break;

                case TypeClass.Graphic:
                case TypeClass.Generic:
                case TypeClass.Deref:
                case TypeClass.Bitset:
                case TypeClass.Nil:
                case TypeClass.StringOfChar:
                case TypeClass.ParamsList:
                case TypeClass.NamespaceRef:
                case TypeClass.Any:
                case TypeClass.LazyPointer:
                    throw new InvalidOperationException("Invalid TypeClass: " + compiledType.Class);
                default:
                    throw new ArgumentOutOfRangeException("Unknown TypeClass: "+ compiledType.Class);
            }
            // Stored in the dictionary before members are resolved so recursive references find
            // it. It is appended to AllExportedTypes only afterwards, so in that list its subtypes
            // come before it.
            ExportedBasicTypes.Add(compiledType, typeSignature);
            typeSignature.EnsureMembersAndSubTypes();
            AllExportedTypes.Add(typeSignature);
            return typeSignature;
        }

        #region Staitc handling

        /// <summary>
        /// The static-variable container for a type is created when that type's first static member
        /// arrives and is looked up by the type's signature afterwards. The type member is then
        /// redirected to the variable the container returns.
        /// </summary>
        public void AddStaticVariable(AbstractExportedUserDefTypeSignature exportedUserDefTypeSignature, ExportedTypeMember newVar, IVariable4 variable, SymbolAccess effectiveAccess)
        {
            AbstractTopLevelSignature tls;
            if (!ExportedTopLevelSignatures.TryGetValue(exportedUserDefTypeSignature.Signature, out tls))
            {
                tls = new StaticVariableSignature(this, exportedUserDefTypeSignature.Signature);
                ExportedTopLevelSignatures.Add(tls);
            }
            var redirectedToStatic = ((StaticVariableSignature)tls).AddVariable(variable, effectiveAccess);
            newVar.RedirectToStaticVar = redirectedToStatic;
        }
        #endregion

        #region Executables

        /// <summary>
        /// Programs and functions yield executables only if they were already registered as top
        /// level. Function blocks are registered on demand, which can add types to the model. Every
        /// other case returns NO_EXECUTABLE_SIGS.
        /// </summary>
        internal IEnumerable<ExportedExecutableSignature> CreateCallablesFor(ISignature6 compilerSignature)
        {
            if (compilerSignature.POUType == Operator.Program || compilerSignature.POUType == Operator.Function)
            {
                AbstractTopLevelSignature tls;
                if (ExportedTopLevelSignatures.TryGetValue(compilerSignature, out tls))
                {
                    return tls.ExportedExecutables.Select(var=>var.ExportedTypesSignature).Cast<ExportedExecutableSignature>();
                }
            }
            if (compilerSignature.POUType == Operator.FuncBlock)
            {
                var buffer = EnsureTypesPresent(compilerSignature).ExportedExecutables;
                return buffer.Select(var => var.ExportedTypesSignature).Cast<ExportedExecutableSignature>();
            }
            return ExportElement.NO_EXECUTABLE_SIGS;
        }
        #endregion
        #region Offset computation
        /// <summary>
        /// Tries to determine the bit offset for this variable.
        /// </summary>
        /// <param name="variable">the variable</param>
        /// <param name="contextSignature">the context signature used for resolving the variable</param>
        /// <returns>Returns <c>null</c> if the variable has no bit offset, the actual bit offset otherwise</returns>
        public virtual byte? GetBitOffset(IVariable4 variable, ISignature contextSignature)
        {
            // A bit data location takes precedence. Otherwise, for a bit-sized direct address, the
            // last address component modulo 8 is used, so a last component of 13 gives bit 5.
            // Anything else yields null.
            if(variable.DataLocation != null && variable.DataLocation.IsBitLocation)
            {
                return variable.DataLocation.BitNr;
            }

            if (variable.Address != null && variable.Address.Size == DirectVariableSize.Bit)
            {
                var val = variable.Address.Components[variable.Address.Components.Length - 1];
                return (byte) (val%8);
            }
            
            return null;
        }
        #endregion
        #region helper signature trees
        /// <summary>
        /// Merges signatures from all symbol sets into one wrapper per signature search name,
        /// matched case-insensitively. Each variable is cloned, tagged with its set name and given
        /// that set's rights before merging. Entries without a set name, and signatures without
        /// variables, add nothing. Every entry must be a SymbolSignature, since the clone is made
        /// through that type.
        /// </summary>
        private IList<ISymbolConfigSignature3> GetSymbolSetSignaturesMerged(IList<ISymbolConfigSignature3> instanceList)
        {
            _tempDict.Clear();
            
            foreach (ISymbolConfigSignature3 sig in instanceList)
            {
                //erste initialisierung mit dem 1. Set
                SymbolSetSignatureWrapper symbolsetSigWrapper = 
                    new SymbolSetSignatureWrapper((SymbolSignature)((sig as SymbolSignature).Clone()));

                foreach (ISymbolConfigVariable var in sig.Variables)
                {
                    if (sig.SymbolSetName != null)
                    {
                        SymbolSetVariableWrapper symbolsetVarWrapper = new SymbolSetVariableWrapper((SymbolVariable)((var as SymbolVariable).Clone()));
                        symbolsetVarWrapper.SymbolSetName = sig.SymbolSetName;
                        symbolsetVarWrapper.SetSymbolSetRights(this, var);
                     
                        //wenn signatur bereits im Tempcont vorhanden. Variablen ergaenzen
                        string szSigKey = SymbolConfigSignatureTable.GetSignatureSearchName(sig);                        
                        // Only the first wrapper created for a key is stored. Later signatures
                        // with the same key merge their variables into it, and their own wrappers
                        // are discarded.
                        if (_tempDict.ContainsKey(szSigKey))
                        {
                            _tempDict[szSigKey].AddOrMergeVariable(this, symbolsetVarWrapper);
                        }
                        else //sofern noch nicht vorhanden, Signatur + Variable in cont aufnehmen
                        {
                            symbolsetSigWrapper.AddOrMergeVariable(this, symbolsetVarWrapper);
                            _tempDict.Add(szSigKey, symbolsetSigWrapper);
                        }
                    }                 
                }
            }

            //store resulting list and also the referenced types from the different SymbolSets + merged variables which are still referenced by select boxes
            foreach (SymbolSetSignatureWrapper symbolsetSigWrapper in _tempDict.Values)
            {
                // Merged rights are finalised for every stored wrapper before any variable list is
                // rebuilt.
                symbolsetSigWrapper.SetMergedVariableRights();
            }

            LList<ISymbolConfigSignature3> list = new LList<ISymbolConfigSignature3>();
            foreach (SymbolSetSignatureWrapper symbolsetSigWrapper in _tempDict.Values)
            {
                // Replaces each wrapper's variable list with the merged variables from its
                // dictionary, so every name appears once, carrying combined rights.
                symbolsetSigWrapper.Variables.Clear();
                symbolsetSigWrapper.Variables.AddRange(symbolsetSigWrapper.DictSymSetVariables.Values);
                list.Add(symbolsetSigWrapper);
            }
            
            return list;
        }

        /// <summary>
        /// Looks a variable up by its context signature. An executable without a variable is looked
        /// up by name under its parent's signature. If neither lookup finds a symbol set wrapper,
        /// all three masks are 0.
        /// </summary>
        internal void GetSymbolSetRights(NameSpaceLeafNode node, out uint uiRead, out uint uiWrite, out uint uiExec)
        {
            //aktuelle rights -> ueber alle Symbolsets hinweg
            IVariable var = node.Variable.Variable;
            ISignature ctxSignature = node.Variable.ContextSignature;
            SymbolSetVariableWrapper symbolsetVarWrapper = null;

            if(var != null && ctxSignature != null)
            {
                symbolsetVarWrapper = ConfiguredSignatures.FindSymbolVariable(ctxSignature, var) as SymbolSetVariableWrapper;
            }                        
            //var callable specific
            else if(node.Variable is ExportedExecutableVariable)
            {
                var expExecVar = node.Variable as ExportedExecutableVariable;
                ctxSignature = node.Variable.Parent.Signature; //from top level sig / type node
                symbolsetVarWrapper = ConfiguredSignatures.FindExecutableSymbolVariableByName(ctxSignature, expExecVar.Name) as SymbolSetVariableWrapper;
            }
            if (symbolsetVarWrapper != null)
            {
                uiRead = symbolsetVarWrapper.SymbolsetRead;
                uiWrite = symbolsetVarWrapper.SymbolsetWrite;
                uiExec = symbolsetVarWrapper.SymbolsetExecute;
            }
            else
            {
                uiRead = 0;
                uiWrite = 0;
                uiExec = 0;
            }
        }
        /// <summary>
        /// Each mask that shares a bit with the current set adds its right. Set 0x4 with read 0x6,
        /// write 0x1 and execute 0 gives ReadOnly only. A current set of 0 always yields NoAccess.
        /// </summary>
        internal void GetSymbolSetEffectiveAccess(uint uiCurrentSet, uint uiRead, uint uiWrite, uint uiExec, out SymbolAccess saEffektiveRightsForSet)
        {
            saEffektiveRightsForSet = SymbolAccess.NoAccess;
            // pruefen, ob var fuer das uiCurrentSet Read/Write/Execute freigegeben ist
            // Bit-Konjunktion
            if (uiCurrentSet != 0)
            {
                if ((uiCurrentSet & uiRead) != 0)
                {
                    saEffektiveRightsForSet |= SymbolAccess.ReadOnly;
                }
                if ((uiCurrentSet & uiWrite) != 0)
                {
                    saEffektiveRightsForSet |= SymbolAccess.WriteOnly;
                }
                if ((uiCurrentSet & uiExec) != 0)
                {
                    saEffektiveRightsForSet |= SymbolAccess.Invoke;
                }
            }
        }

        /// <summary>
        /// Returns the symbol set mask of the signature behind the branch node's position variable.
        /// </summary>
        internal uint GetSymbolSetMaskForNode(NameSpaceBranchNode node)
        {
            return GetSymbolSetMaskFromSet(node.PositionVariable.ContextSignature);
        }

        /// <summary>
        /// Returns 0 for a null signature or one without a symbol set wrapper, which is the case
        /// whenever symbol sets are not in use.
        /// </summary>
        private uint GetSymbolSetMaskFromSet(ISignature sign)
        {
            if (sign == null) return 0;            
            SymbolSetSignatureWrapper sigWrapper = ConfiguredSignatures.FindSymbolSignature(sign) as SymbolSetSignatureWrapper;
            if (sigWrapper != null)
            {
                return sigWrapper.SignatureSymbolSetMask;
            }
            return 0;
        }
        #endregion
    }
}
