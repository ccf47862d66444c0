/*
 * Generates IEC structured-text code in a language model that sets up a variable-access instance
 * declared in a GVL and tears down function blocks that are no longer declared during an online
 * change. SetRoot must be called before InitTypesAndNodes, because that method reads the tree
 * root. InitTypesAndNodes computes a checksum, runs two traversals over the node tree and the type
 * descriptions, and appends statements to the shared _initCode sequence. CreateInitPou places that
 * sequence inside a POU that runs after global init and after online change.
 * CreatePrepareOnlineChangePou compares the previously downloaded GVL signature with the current
 * declarations and emits FB_Exit calls for removed variables.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using static ELREVIA.OpcUaSymbolPublishing.APEnvironment;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
    public class LmIecVarAccess : IInitCodeStatementCreator, ILmIecVarAccess2, ILmIecVarAccess
    {
        private readonly ILanguageModelBuilder3     _lmb;
        private readonly string                     _uniqueLmLmBaseName;
        /// <summary>
        /// Sequence that collects initialization statements from both AddInitCodeStatement
        /// overloads and from InitTypesAndNodes; CreateInitPou adds it to the body of the init POU.
        /// </summary>
        private readonly ISequenceStatement         _initCode;
        /// <summary>
        /// Stays null until SetRoot is called; InitTypesAndNodes dereferences it directly.
        /// </summary>
        private IBranchTreeNode                     _treeRoot;
        private readonly InitCodeGenerator          _initCodeGen;

        private readonly string _instanceName;
        private readonly string _applicationName;

        public ITypeDescFactory                             TypeDescCollector { get; }
        public ILmIecVarAccessDeclarations                  Declarations { get; }

        public LmIecVarAccess(LmGvl lmGvl, string applicationName, string instanceName, string uniqueLmBaseName,
            ILanguageModelBuilder3 lmb, ITypeDescFactory typeDescriptions)
        {
            Declarations = lmGvl;
            TypeDescCollector = typeDescriptions;

            _lmb = lmb;
            _uniqueLmLmBaseName = uniqueLmBaseName;
            _applicationName = applicationName;
            _instanceName = instanceName;

            // The generator receives this instance together with the GVL, so init code produced
            // during traversal can be routed back into _initCode.
            _initCodeGen = new InitCodeGenerator(this, lmGvl);
            _initCode = _lmb.CreateSequenceStatement(null);
        }

        public void SetAdditionalInitCodeProvider(IIecVarAccessInitCodeProvider provider)
        {
            _initCodeGen.AdditionalInitCodeProvider = provider;
        }

        public void SetRoot(IBranchTreeNode node)
        {
            _treeRoot = node;
        }

        public void AddInitCodeStatement(IStatement stmt)
        {
            _initCode.AddStatement(stmt);
        }

        public void AddInitCodeStatement(string stSnippet)
        {
            // The snippet is parsed as ST before it is added, so invalid ST fails here rather than
            // later when the POU is built.
            _initCode.AddStatement(_lmb.ParseSTSnippet(stSnippet));
        }

        public void InitTypesAndNodes()
        {
            InitTypesAndNodes(Enumerable.Empty<IecVarAccessFeatureFlag>());
        }

        /// <summary>
        /// Each step only appends statements, so calling this twice adds the whole init block
        /// twice.
        /// </summary>
        public void InitTypesAndNodes(IEnumerable<IecVarAccessFeatureFlag> featureFlags)
        {
            // The checksum covers both the node tree and the type descriptions, and it is computed
            // before either traversal runs; it ends up in SymbolConfigCrc below.
            var checksumCalculator = new ChecksumCalculator(_treeRoot, TypeDescCollector.TypeDescriptions);
            uint symbolsChecksum = checksumCalculator.Checksum();

            // Both traversers visit the node tree first and the type descriptions second; the
            // naming pass runs completely before the init-code pass starts.
            NodeAndTypeTreeTraverser symbolConfigTraverser = new NodeAndTypeTreeTraverser(new ImplicitVariableNamesCreator(Declarations));
            symbolConfigTraverser.Visit(_treeRoot);
            symbolConfigTraverser.Visit(TypeDescCollector.TypeDescriptions);

            NodeAndTypeTreeTraverser traverser = new NodeAndTypeTreeTraverser(this._initCodeGen);
            traverser.Visit(_treeRoot);
            traverser.Visit(TypeDescCollector.TypeDescriptions);

            // Stores the address of the root node's GVL variable in _RootItf, and the init POU
            // later passes ADR(_RootItf) to Initialize.
            AddInitCodeStatement(_lmb.ParseSTSnippet(Declarations.Name + "._RootItf := ADR(" + Declarations.Name + "." + _treeRoot.ImplicitLmVariableName + ");"));

            var instanceIdentifier = Declarations.Name + "." + Declarations.IecVarAccessInstanceName;
            // Names are embedded as single-quoted ST string literals; with application "App" this
            // produces ApplicationName := ADR('App').
            AddInitCodeStatement($@"
                    {instanceIdentifier}.ApplicationName := ADR('{_applicationName}');
					{instanceIdentifier}.InstanceName := ADR('{_instanceName}');
					{instanceIdentifier}.SymbolConfigCrc := {symbolsChecksum};
                    ");

            // Resets the symbol-set fields and publishes the type list; with three type
            // descriptions, SymbolconfigNumOfTypes := 3.
            AddInitCodeStatement($@"
                    {instanceIdentifier}._bContentFeatureFlagsAreSet := TRUE;
                    {instanceIdentifier}._symbolsSets := 0;
                    {instanceIdentifier}._numberOfSymbolSets := 0;
                    {instanceIdentifier}.SymbolconfigNumOfTypes := {TypeDescCollector.TypeDescriptions.Count()};
                    {instanceIdentifier}.SymbolconfigTypeList := ADR({Declarations.Name}._typeList);
                    ");

            // Flags without a mapping are dropped as null, and the remaining constants are sorted
            // so the generated text does not depend on input order; for example, UserManagement
            // and ReadWriteOpcUa become "...SupportOPCUA OR ...UserManagement". Duplicate flags
            // are not removed and appear twice in the OR chain.
            var flags = string.Join(" OR ", featureFlags.Select(TryGetFeatureFlagCode).Where(f => f != null).OrderBy(x => x));
            // With no mappable flags, _eContentFeatureFlags is set to 0.
            if (flags.Length > 0)
            {
                // The flags are assigned rather than ORed into the existing value, so bits that
                // are no longer configured are cleared.
                AddInitCodeStatement($"{instanceIdentifier}._eContentFeatureFlags := {flags};");
            }
            else
            {
                AddInitCodeStatement($"{instanceIdentifier}._eContentFeatureFlags := 0;");
            }
        }

        /// <summary>
        /// Maps each known feature flag to its fully qualified ST enum constant; any other enum
        /// value returns null.
        /// </summary>
        private static string TryGetFeatureFlagCode(IecVarAccessFeatureFlag flag)
        {
            switch (flag)
            {
                case IecVarAccessFeatureFlag.ReadWriteOpcUa:
                    return "IecVarAccess_Interfaces.ContentFeatureFlags.SupportOPCUA";
                case IecVarAccessFeatureFlag.IncludeComment:
                    return "IecVarAccess_Interfaces.ContentFeatureFlags.IncludeComments";
                case IecVarAccessFeatureFlag.IncludeAttrs:
                    return "IecVarAccess_Interfaces.ContentFeatureFlags.IncludeAttributes";
                case IecVarAccessFeatureFlag.IncludeTypeNodeAttributes:
                    return "IecVarAccess_Interfaces.ContentFeatureFlags.IncludeTypeNodeAttributes";
                case IecVarAccessFeatureFlag.IncludeExecutables:
                    return "IecVarAccess_Interfaces.ContentFeatureFlags.IncludeExecutables";
                case IecVarAccessFeatureFlag.UseEmptyNamespaceByDefault:
                    return "IecVarAccess_Interfaces.ContentFeatureFlags.UseEmptyNamespaceByDefault";
                case IecVarAccessFeatureFlag.OPCUAInformationModel:
                    return "IecVarAccess_Interfaces.ContentFeatureFlags.OPCUAInformationModel";
                case IecVarAccessFeatureFlag.OPCUAControlBrowsingInIEC:
                    return "IecVarAccess_Interfaces.ContentFeatureFlags.OPCUAControlBrowsingInIEC";
                case IecVarAccessFeatureFlag.StringsAsUTF8:
                    return "IecVarAccess_Interfaces.ContentFeatureFlags.StringsAsUTF8";
                case IecVarAccessFeatureFlag.UserManagement:
                    return "IecVarAccess_Interfaces.ContentFeatureFlags.UserManagement";
            }
            return null;
        }

        public void CreateInitPou(ILanguageModel lm)
        {
            // The GUID is derived from the name, so the same base name yields the same POU GUID on
            // every generation.
            var initPouName = InitPouName(_uniqueLmLmBaseName);
            var initPou = _lmb.CreatePou(initPouName, LanguageModelCreationService.Instance.CreateNameBasedGuid(initPouName));

            var initPouBody = _lmb.CreateSequenceStatement(null);
            // Both slot attributes use 500, so this POU runs after global initialization and again
            // after an online change.
            initPouBody.AddStatement(Attribute("call_after_global_init_slot", "500"));
            initPouBody.AddStatement(Attribute("call_after_online_change_concurrent_slot", "500"));
            initPouBody.AddStatement(Attribute(CompileAttributes.ATTRIBUTE_IGNORE_FOR_FAST_ONLINE_CHANGE_TEST));
            var initPouInterface = _lmb.CreatePOUDeclarationStatement(null, Operator.NONE, initPouName);
            initPouBody.AddStatement(initPouInterface);
            initPou.Interface = initPouBody;

            var initPouImplBody = _lmb.CreateSequenceStatement(null);
            initPouImplBody.AddStatement(_lmb.CreatePragmaStatement2(null, "implicit on"));
            // Statement order: the GVL init function first, then the collected init code, then
            // Initialize with the root pointer, and finally VarAccLeaveAccess.
            ST($"__CALLINITFUNCTION({Declarations.Name}, FALSE);", initPouImplBody);
            initPouImplBody.AddStatement(_initCode);
            var instanceName = Declarations.Name + "." + Declarations.IecVarAccessInstanceName;
            ST(instanceName + ".Initialize(ADR(" + Declarations.Name + "._RootItf), 1);", initPouImplBody);
            ST(instanceName + ".VarAccLeaveAccess();", initPouImplBody);
            initPouImplBody.AddStatement(_lmb.CreatePragmaStatement2(null, "implicit off"));
            initPou.Body = initPouImplBody;

            initPou.EnableSystemCall = true;

            lm.AddPou(initPou);
        }

        /// <summary>
        /// Emits nothing when the application has no downloaded GVL signature, because there is
        /// nothing to tear down on a first download.
        /// </summary>
        public void CreatePrepareOnlineChangePou(ILanguageModel lm)
        {
            if (IsFirstDownload(lm)) return;

            var pouName = _uniqueLmLmBaseName + "_PrepareOnlineChange";
            var pou = _lmb.CreatePou(pouName, LanguageModelCreationService.Instance.CreateNameBasedGuid(pouName));

            var pouBody = _lmb.CreateSequenceStatement(null);
            // Runs in the slot before an online change, as the counterpart to the
            // after-online-change slot used by the init POU.
            pouBody.AddStatement(Attribute("call_before_online_change_concurrent_slot", "500"));
            pouBody.AddStatement(Attribute(CompileAttributes.ATTRIBUTE_IGNORE_FOR_FAST_ONLINE_CHANGE_TEST));
            var pouInterface = _lmb.CreatePOUDeclarationStatement(null, Operator.NONE, pouName);

            // The loop counter for the FOR statements that
            // CallFBExitForChangedOrDeletedNodesAndTypes generates for arrays.
            pouInterface.AddVariableDeclaration(VarFlag.Local, "i", TypeClass.TcInt);

            pouBody.AddStatement(pouInterface);
            pou.Interface = pouBody;

            var pouImplBody = _lmb.CreateSequenceStatement(null);
            pouImplBody.AddStatement(_lmb.CreatePragmaStatement2(null, "implicit on"));
            // Enters access on the __Copy-prefixed instance, which is paired with the
            // VarAccLeaveAccess call at the end of the init POU.
            ST("__Copy." + Declarations.Name + "." + Declarations.IecVarAccessInstanceName + ".VarAccEnterAccess();", pouImplBody);
            CallFBExitForChangedOrDeletedNodesAndTypes(pouImplBody, lm);
            pouImplBody.AddStatement(_lmb.CreatePragmaStatement2(null, "implicit off"));
            pou.Body = pouImplBody;

            pou.EnableSystemCall = true;

            lm.AddPou(pou);
        }

        /// <summary>
        /// Walks every variable of the downloaded GVL signature and emits FB_Exit(TRUE) only for
        /// variables that are no longer declared and whose type, or array element type, is a user
        /// type with an FB_Exit method.
        /// </summary>
        private void CallFBExitForChangedOrDeletedNodesAndTypes(ISequenceStatement2 body, ILanguageModel lm)
        {
            var decls = GetReferenceSymbolsDeclarations(lm.ApplicationGuid);
            // The scope resolves function-block signatures and array bound expressions against the
            // downloaded application.
            var scopeRef = LMServiceProvider.DownloadedApplicationService.GetTypificator(lm.ApplicationGuid).CreateScope(decls.Id);

            foreach (var v in decls.All)
            {
                if (Declarations.HasDeclaration(v.Name))
                {
                    // Variable is still declared -> no FB_Exit call needed
                    continue;
                }
                var type = v.CompiledType;
                // For arrays, the element type decides whether FB_Exit applies.
                var baseType = type.Class == TypeClass.TcArr ? v.CompiledType.BaseType : v.CompiledType;
                if (baseType.Class != TypeClass.TcUser) continue; // no function block
                if (!HasFBExitMethod(scopeRef, baseType)) continue; // FB_Exit was not defined

                if (type.Class != TypeClass.TcArr)
                {
                    // With GVL G and variable x, this emits "__Copy.G.x.FB_Exit(TRUE);".
                    ST("__Copy." + Declarations.Name + "." + v.OrgName + ".FB_Exit(TRUE);", body);
                    continue;
                }

                int lower, upper;
                // Arrays whose bounds cannot be resolved to a single ascending range are skipped
                // without any call; ARRAY[0..3] emits FOR i := 0 to 3 with one FB_Exit call per
                // element.
                if (!ArrayBordersFor(scopeRef, type, out lower, out upper)) continue;
                ST($"FOR i := {lower} to {upper} DO\n" +
                    "__Copy." + Declarations.Name + "." + v.OrgName + "[i].FB_Exit(TRUE);\nEND_FOR", body);
            }
        }

        private static bool HasFBExitMethod(IScope scopeRef, ICompiledType compiledType)
        {
            // The cast relies on the caller having already checked for TcUser; a signature that is
            // not found counts as having no FB_Exit.
            var sig = scopeRef[((IUserdefType)compiledType).SignatureId];
            return sig?.GetSubSignature("FB_Exit") != null;
        }

        /// <summary>
        /// Returns true only for a one-dimensional array whose two bounds both resolve and satisfy
        /// lower &lt;= upper; ARRAY[1..5] gives 1 and 5, while ARRAY[1..2,1..2] returns false. Both
        /// bounds are -1 until they are resolved.
        /// </summary>
        private static bool ArrayBordersFor(IScope scopeRef, ICompiledType compiledType, out int lowerBorder,
            out int upperBorder)
        {
            lowerBorder = -1;
            upperBorder = -1;

            var arrayType = compiledType as IArrayType;
            if (arrayType == null) return false;
            if (arrayType.Dimensions.Length != 1) return false;

            bool lowerDefined;
            lowerBorder = arrayType.Dimensions[0].LowerBorderInt(out lowerDefined, scopeRef);
            if (!lowerDefined) return false;

            bool upperDefined;
            upperBorder = arrayType.Dimensions[0].UpperBorderInt(out upperDefined, scopeRef);
            if (!upperDefined) return false;

            if (lowerBorder > upperBorder) return false;

            return true;
        }

        /// <summary>
        /// A first download means that either no compiled application set exists or it contains no
        /// signature named after the GVL.
        /// </summary>
        private bool IsFirstDownload(ILanguageModel lm)
        {
            return GetReferenceSymbolsDeclarations(lm.ApplicationGuid) == null;
        }

        private ISignature GetReferenceSymbolsDeclarations(Guid app)
        {
            var compiledApp = LMServiceProvider.DownloadedApplicationService.GetCompiledApplicationSet(app);
            if (compiledApp == null) return null;
            // The lookup uses the GVL name, so renaming the GVL makes the next download look like
            // a first download.
            var sig = compiledApp.GetSignature(Declarations.Name);
            if (sig == null) return null;
            return sig;
        }

        private IPragmaStatement Attribute(string name, string value = "")
        {
            return _lmb.CreatePragmaAttributeStatement(null, name, value);
        }

        private void ST(string code, ISequenceStatement body)
        {
            body.AddStatement(_lmb.ParseSTSnippet(code));
        }

        private static string InitPouName(string uniqueBaseName)
        {
            return uniqueBaseName + "_Init";
        }
    }
}
