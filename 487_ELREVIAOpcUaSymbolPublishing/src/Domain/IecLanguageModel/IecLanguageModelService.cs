namespace ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
    using ELREVIA.OpcUaDataModel.Domain.OpcUaInformationModel;
    using System;
    using System.Globalization;
    using System.Linq;
    /// <summary>
    /// Standardization of Iec-convention
    /// </summary>
    public class IecLanguageModelService
    {
        /// <summary>Get the node id parsed from <see cref="ISignature"/> attribute value 'opcua.mapping.nodeid'</summary>
        /// <param name="sign">a valid <see cref="PELTELOR.ElreVia.Core.LanguageModel.ISignature"/></param>
        /// <param name="model"><see cref="IInformationModel"/></param>
        /// <returns>if the attribute is found the node id, otherwise string.empty</returns>
        public string OpcUaTypeIdFor(ISignature sign, IInformationModel model)
        {
            // Stays empty when the attribute is absent; callers test with IsNullOrEmpty.
            string nodeId = string.Empty;
            if (sign.HasAttribute("opcua.mapping.nodeid"))
            {
                var attr = sign.GetAttributeValue("opcua.mapping.nodeid");
                nodeId = model.ToNodeId(attr);
            }
            return nodeId;
        }

        /// <summary>
        /// Checks if the compiled type of the given <see cref="IVariable"/> is a <see cref="TypeClass.UserDef"/> type.
        /// </summary>
        /// <param name="iecVar">IEC-variable instance</param>
        /// <param name="scope"><see cref="IScope5"/></param>
        /// <param name="typeSign">if return is 'true' <see cref="ISignature"/></param>
        /// <returns>true if <see cref="IType.Class"/> value is <see cref="TypeClass.UserDef"/></returns>
        public bool IsUserDefType(IVariable iecVar, IScope5 scope, out ISignature typeSign)
        {
            typeSign = null;
            if (iecVar?.CompiledType == null)
            {
                return false;
            }
            return this.IsUserDefType(iecVar.CompiledType, scope, out typeSign);
        }

        /// <summary>
        /// Checks if the compiled type of a given <see cref="IVariable"/> is a <see cref="TypeClass.UserDef"/> type.
        /// </summary>
        /// <param name="ctype"><see cref="ICompiledType"/> instance</param>
        /// <param name="scope"><see cref="IScope5"/></param>
        /// <param name="typeSign">if return is 'true' <see cref="ISignature"/></param>
        /// <returns>true if <see cref="IType.Class"/> value is <see cref="TypeClass.UserDef"/></returns>
        public bool IsUserDefType(ICompiledType ctype, IScope5 scope, out ISignature typeSign)
        {
            typeSign = null;
            // Subrange, enum and string types are not unwrapped here; callers that want the base
            // type call BaseTypeFor first.
            if (ctype == null || ctype.Class != TypeClass.UserDef) /// TypeClass.UserDef is derived from structure and function blocks.
            {
                return false;
            }

            if (!(ctype is IUserdefType2 userDefType))
            {
                return false;
            }
            // The signature id is resolved in the given scope, so the same type can fail to
            // resolve when the scope is wrong.
            typeSign = scope[userDefType.SignatureId];
            return typeSign != null;
        }

        /// <summary>
        /// Is the <see cref="ICompiledType"/> a <see cref="TypeClass.Subrange"/>
        /// </summary>
        /// <param name="ctyp">candidate</param>
        /// <returns>if <see cref="ICompiledType"/> is <see cref="TypeClass.Subrange"/>the base type is returned,
        /// otherwise this give <see cref="ICompiledType"/> is returned</returns>
        public ICompiledType BaseTypeFor(ICompiledType ctyp)
        {
            if (ctyp == null)
            {
                return null;
            }
            if (ctyp.Class == TypeClass.Subrange || ctyp.Class == TypeClass.Enum || ctyp.Class == TypeClass.String)
            {
                return ctyp.BaseType;
            }
            else
            {
                return ctyp;
            }
        }

        /// <summary>
        /// Return the signatur of the given <param name="iecPrecompileSignatureId"/>
        /// </summary>
        /// <param name="iecPrecompileSignatureId">pre compiled signature id</param>
        /// <param name="gdApp">current application</param>
        /// <returns>valid signature, otherwise null</returns>
        public ISignature SignatureForId(IecPrecompileSignatureId iecPrecompileSignatureId, Guid gdApp)
        {
            ILMPreCompileService preSvc = APEnvironment.LMServiceProvider.PreCompileService;
            ILMPreCompileSet preComSet;
            if (string.IsNullOrEmpty(iecPrecompileSignatureId.LibraryId))
            {
                // Without a library id, an application-scoped signature is looked up in the
                // precompile set of gdApp; pool and library scope fall back to the set for
                // Guid.Empty.
                preComSet = iecPrecompileSignatureId.Scope == DeclarationScope.Application ? preSvc.GetPreCompileSet(gdApp) : preSvc.GetPreCompileSet(Guid.Empty);
            }
            else
            {
                preComSet = preSvc.GetLibraryPrecompileSet(iecPrecompileSignatureId.LibraryId);
            }
            // Returns null when no precompile set is found, and also when that set does not
            // contain the POU.
            return preComSet?.GetSignature(iecPrecompileSignatureId.POUName);
        }

        /// <summary>
        /// Returns the pre-compiled version of the type of the symbolically selected variable - or null if no such variable exists.
        /// The declaringSign and declaredVar parameters return the pre-compiled "variant" of the signature and declared variable. They are given
        /// out even if there is no IEC type for the variable (such as for enum literals).
        /// </summary>
        /// <param name="varId">Identifier for a variable (or variable-like construct)</param>
        /// <param name="gdApp">current application</param>
        /// <param name="declaringSign"></param>
        /// <param name="declaredVar"></param>
        /// <returns>the type</returns>
        public IType IecTypeForVariable(IecPrecompileVariableId varId, Guid gdApp, out ISignature declaringSign, out IVariable declaredVar)
        {
            // declaringSign and declaredVar are set even when the variable has no IEC type; only
            // the returned type is null in that case.
            declaringSign = SignatureForId(varId.DeclarationLocation, gdApp);
            declaredVar = null;
            if (declaringSign != null)
            {
                declaredVar = declaringSign[varId.Name];
            }
            return declaredVar?.Type;
        }

        /// <summary>
        /// Gives the symbolic path to the given variable - this can be used for being able to set a breakpoint
        /// at the beginning of the variable initialization later.
        /// </summary>
        /// <param name="varId"></param>
        /// <param name="gdApplication"></param>
        /// <returns></returns>
        public string IecVariablePath(IecPrecompileVariableId varId, Guid gdApplication)
        {
            // For example, POUName "FB_A" and Name "x" give "FB_A.x"; a library variable gets its
            // namespace put in front, as in "Lib.FB_A.x".
            string path = varId.DeclarationLocation.POUName + "." + varId.Name;
            if (!string.IsNullOrEmpty(varId.DeclarationLocation.LibraryId))
            {
                // If no library table is found, NamespaceFor returns empty, and the path then
                // begins with a bare ".".
                path = NamespaceFor(varId.DeclarationLocation.LibraryId, gdApplication) + "." + path;
            }
            return path;
        }

        /// <summary>
        /// Returns the current <see cref="IVariable"/> of the given parameters of their names.
        /// </summary>
        /// <param name="varId">the variable of we're searching</param>
        /// <param name="globalScope">the global scope</param>
        /// <param name="lmb">the language model builder</param>
        /// <returns>the <see cref="IVariable"/> or null</returns>
        public IVariable CompiledVariableForPrecompileId(IecPrecompileVariableId varId, IScope5 globalScope, ILanguageModelBuilder lmb)
        {
            IScope5 scope = globalScope;
            if (!string.IsNullOrEmpty(varId.DeclarationLocation.LibraryId))
            {
                IExpression library = lmb.CreateVariableExpression(null, varId.DeclarationLocation.LibraryId);
                // Library variables are resolved in the scope of that library, found by treating
                // the library id as a variable expression.
                scope = (IScope5)globalScope.FindScope(library);
            }
            // Variables of the application or pool scope are looked up directly in globalScope.
            return CompiledSignatureForPrecompileId(varId.DeclarationLocation, scope)?[varId.Name];
        }

        /// <summary>
        /// Returns the current <see cref="ISignature"/> of the given parameters of their names.
        /// </summary>
        /// <param name="precomId">the pre compiled signature</param>
        /// <param name="scope">the current scope</param>
        /// <returns>the <see cref="ISignature"/> or null</returns>
        private ISignature CompiledSignatureForPrecompileId(IecPrecompileSignatureId precomId, IScope5 scope)
        {
            ISignature sign = SignatureForId(precomId, ((ICompileContextCommon)(scope.ApplicationContext)).ApplicationGuid);
            if (sign == null)
            {
                return null;
            }
            var ctx = (_ICompileContext)scope.ApplicationContext;
            // The precompiled signature is used only to get the search name; the signature
            // actually returned comes from the compiled application set.
            var searchName = ((_ISignature)sign).GetSearchName(ctx);
            return ((ILMCompiledApplicationSet)scope.ApplicationContext).GetSignature(searchName);
        }
        internal string NamespaceFor(string stLibraryId, Guid gdApplication)
        {
            ILibraryTable4 libTable = null;
            if (!string.IsNullOrEmpty(stLibraryId))
            {
                ILMPreCompileSet preSet = APEnvironment.LMServiceProvider.PreCompileService.GetPreCompileSet(gdApplication);
                libTable = preSet?.GetLibraryTable(gdApplication) as ILibraryTable4;
                if (libTable != null)
                {
                    return libTable.GetLocalLibraryNamespaceRecursive((IPreCompileContext)preSet, stLibraryId);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Converts literal expression to string, otherwise an empty string.
        /// </summary>
        /// <param name="initial"><see cref="IExpression"/> instance</param>
        /// <returns>value as string</returns>
        internal string InitialValueLiteralToString(IExpression initial)
        {
            // A missing initial value counts as zero.
            if (initial == null) { return "0"; }
            // Expressions that are not literals, and literals without a value, are returned as
            // their source text.
            if (!(initial is ILiteralExpression literal) || literal.LiteralValue is null) { return initial.ToString(); }
            ILiteralValue value = literal.LiteralValue;
            switch (literal.LiteralValue.KindOf)
            {
                case KindOfLiteral.Integer:
                    // Integers are written with a 64-bit type prefix and the invariant culture;
                    // for example, 5 becomes "LINT#5".
                    return string.Format(CultureInfo.InvariantCulture, "LINT#{0}", value.SignedLong);
                case KindOfLiteral.UnsignedInteger:
                    return string.Format(CultureInfo.InvariantCulture, "ULINT#{0}", value.UnsignedLong);
                case KindOfLiteral.Bool:
                    // Booleans are written as "1" or "0" with no type prefix.
                    return value.Bool ? "1" : "0";
            }
            // Any other literal kind, such as a real or a string, gives an empty string.
            return string.Empty;
        }

        /// <summary>
        /// The single instance of the service
        /// </summary>
        public static IecLanguageModelService Instance { get; } = new IecLanguageModelService();

        /// <summary>
        /// The private constructor makes Instance the only object of this class.
        /// </summary>
        private IecLanguageModelService()
        { }
    }
}
