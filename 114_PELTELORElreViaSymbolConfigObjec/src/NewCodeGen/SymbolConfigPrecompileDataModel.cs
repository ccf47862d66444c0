using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using Trace = System.Diagnostics.Trace;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// Data model that reads declarations through the precompiler, so symbols can be gathered
    /// without a full compile; the shared base class does the export work.
    /// </summary>
    internal sealed class SymbolConfigPrecompileDataModel : SymbolConfigDataModel
    {
        private readonly IPrecompileScope6 _compilerScope;
        private readonly IPreCompileContext13 _comCon;
        private readonly PrecompiledTypeUnifier _typeUnifier;
        private IList<ISignature> _allSignaturesCached;

        public SymbolConfigPrecompileDataModel(SymbolConfigObject instance, IPreCompileContext13 comcon, bool includeUnconfiguredExecutables = false) : base(instance, includeUnconfiguredExecutables)
        {
            _comCon = comcon;
            // The scope is created once with an empty object guid and is used both for visibility
            // checks in GetAllSignatures and as the wrapped Scope.
            _compilerScope = (IPrecompileScope6)comcon.CreatePrecompileScope(Guid.Empty);
            _typeUnifier = new PrecompiledTypeUnifier(comcon);
            Scope = new PrecompileScopeWrapper(_compilerScope);
            // Must run last: building the tree calls overrides that use _comCon, _compilerScope,
            // _typeUnifier and Scope, so all of them have to be set first.
            BuildDataTree();
        }

        private static IPreCompileContext GetParentContext(IPreCompileContext comcon)
        {
            // With no application guid there is no parent to ask for, and null ends the walk over
            // enclosing contexts.
            if(comcon.ApplicationGuid == Guid.Empty) { return null; }

            var parentGuid = APEnvironment.LanguageModelMgr.GetParentApplicationGuid(comcon.ApplicationGuid);
            var parentContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(parentGuid);
            return parentContext;
        }

        ///Collects all signatures that are potentially visible from this object.
        ///This includes all signatures in 
        /// - directly visible libraries (including user defined GVLs and DUTs)
        /// - the application scope
        /// - in case of devices the application scope of the parent scope
        /// - the enclosing applications (Task, AppState and AppStateTask) scopes
        /// whereby a signature is a candidate for being "visible" in this context if it 
        /// is being shadowed.
        protected override IList<ISignature> GetAllSignatures()
        {
            // The list is built once per instance; later changes to the contexts are not seen.
            if(_allSignaturesCached != null) { return _allSignaturesCached; }
            if(!CompilerVersions.GE_V35_7_10)
            {
                // Older compilers return the context's own list directly, with nothing added from
                // enclosing contexts.
                _allSignaturesCached = _comCon.AllSignatures;
                return _allSignaturesCached;
            }

            // A copy, so that appending signatures from enclosing contexts leaves the context's
            // own list untouched.
            _allSignaturesCached = new List<ISignature>(_comCon.AllSignatures);
            //limit the search space: we DO NOT descend in enclosing device/application 
            //contexts unless they are actually visible in this context:
            //this means that a signature visible in an application but with the same name 
            //as one of our visible signature IS NOT GENERATED!
            //In practice, this means that user defined GVLs and DUTs do not need to be constrained
            //to the application and can use libraries installed on a device! 
            //
            //This does not escape visible signatures,
            //so a GVL defined in a device but not shadowed in the application will be promoted 
            //and natively accessible!

            //a set of contexts where we need to search the compiler scope for signatures
            //only!
            var contextsToProcess = new UniqueQueue<IPreCompileContext>();
            //setup a worklist of enclosing device contexts: notice that this will not exceed 1!
            for(var parentContext = GetParentContext(_comCon); parentContext != null; parentContext = GetParentContext(parentContext))
            {
                contextsToProcess.EnqueueUnique(parentContext);
            }
            // Libraries of our own context are queued after the parent contexts, so parents are
            // processed first.
            AddLibrariesOfContext(contextsToProcess, _comCon);


            while(contextsToProcess.HasElements)
            {
                var context = contextsToProcess.GetElement();
                // Libraries of each processed context join the queue as well; the unique queue
                // stops cycles and repeat visits.
                AddLibrariesOfContext(contextsToProcess, context);
                foreach(var sig in context.AllSignatures)
                {
                    // Lookup is by name in our own scope, so of two signatures with the same name
                    // only the one our scope resolves to can be added.
                    var found = _compilerScope.FindSignatureGlobal(sig.Name);
                    //if we find a signature that is actually visible from this context (is shadowed), then it is visible at our 
                    //level and we add it to the list
                    if(found != null && found == sig) { _allSignaturesCached.Add(sig); }
                }

            }
            return _allSignaturesCached;
        }

        private void AddLibrariesOfContext(UniqueQueue<IPreCompileContext> contextsToProcess, IPreCompileContext context)
        {
            // Placeholders are resolved for our application guid, not that of the context being
            // walked.
            foreach(var library in ((IPreCompileContext13)context).LibraryContextsWithResolvedPlaceholders(_comCon.ApplicationGuid))
            {
                contextsToProcess.EnqueueUnique(library);
            }
        }

        ///A unique queue where duplicate Enqueues go away.
        private class UniqueQueue<T> where T : class
        {
            private readonly Queue<T> _queue;
            private readonly HashSet<T> _set;

            internal void EnqueueUnique(T element)
            {
                if(_set.Add(element)) { _queue.Enqueue(element); }
            }

            internal bool HasElements => _queue.Count > 0;
            internal T GetElement() => _queue.Dequeue();


            public UniqueQueue()
            {
                _queue = new Queue<T>();
                // Identity comparison means two distinct objects that compare equal are both kept.
                _set = new HashSet<T>(Utilities.IdentityComparer<T>.Instance);
            }
        }

        /// <inheritdoc />
        internal override ISignature6 GetBaseSignature(ISignature signature)
        {
            return (ISignature6)APEnvironment.LanguageModelMgr.GetBaseSignature((ISignature2)signature);
        }

        /// <inheritdoc />
        internal override ISignature6 GetSignature(IUserdefType userDefType)
        {
            return APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(userDefType.SignatureId);
        }

        /// <inheritdoc />
        internal override ExportedTypesSignature EnsureTypesPresent(IVariable exportedVariable, ISignature contextSignature, byte? bitOffset)
        {
            //the variable can carry an inferred type in case of generic types, so we need to use the compiled type here:
            var type = _typeUnifier.Unify(exportedVariable.CompiledType ?? exportedVariable.Type, contextSignature);
            if(SymbolConfigObject.IsValidCallProperty(exportedVariable))
            {
                // A call property never sits at a bit position.
                Trace.Assert(!bitOffset.HasValue);
                ExportedPropertySignature property;
                // One exported property signature per unified type; the first variable seen
                // decides its context and variable.
                if(ExportedPropertyTypes.TryGetValue(type, out property)) { return property; }
                property = new ExportedPropertySignature(this, type, contextSignature, exportedVariable);
                ExportedPropertyTypes.Add(property);
                AllExportedTypes.Add(property);
                property.EnsureMembersAndSubTypes();
                return property;
            }
            if(bitOffset != null)
            {
                var bitOffsetValue = bitOffset.Value;
                ExportedBitFieldSignature bitFieldSignature;
                // Bit field signatures are cached by offset alone, so every bit at the same offset
                // shares the first created signature and its type.
                if(ExportedBiITypes.TryGetValue(bitOffsetValue, out bitFieldSignature)) { return bitFieldSignature; }
                bitFieldSignature = new ExportedBitFieldSignature(this, type, contextSignature, bitOffsetValue);
                ExportedBiITypes.Add(bitOffsetValue, bitFieldSignature);
                AllExportedTypes.Add(bitFieldSignature);
                return bitFieldSignature;
            }
            return EnsureUnifiedTypesPresent(type, contextSignature);
        }

        internal override ExportedByteAddressedIOArraySignature EnsureByteAddressedArrayTypesPresent(IVariable variable,
            ISignature contextSignature)
        {
            //the variable can carry an inferred type in case of generic types, so we need to use the compiled type here:
            var type = variable.CompiledType ?? variable.Type;
            type = _typeUnifier.Unify(type, contextSignature);
            ExportedByteAddressedIOArraySignature overlappingArray;
            if(ExportedByteAddressedIOArrayTypes.TryGetValue(type, out overlappingArray)) { return overlappingArray; }
            overlappingArray = new ExportedByteAddressedIOArraySignature(this, type, contextSignature);
            // The entry is added to the cache before members are resolved, so a recursive request
            // for the same type finds it instead of recursing again.
            ExportedByteAddressedIOArrayTypes.Add(type, overlappingArray);
            overlappingArray.EnsureMembersAndSubTypes();
            AllExportedTypes.Add(overlappingArray);
            return overlappingArray;
        }

        internal override IType Unify(IType type, ISignature contextSignature)
        {
            return _typeUnifier.Unify(type, contextSignature);
        }

        /// <inheritdoc />
        internal override ISignature6 GetSignature(IVariable variable)
        {
            var userDefType = (IUserdefType)variable.Type;
            return GetSignature(userDefType);
        }

        /// <inheritdoc />
        internal override ISignature GetSignature(IEnumType2 enumType)
        {
            return APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(enumType.SignatureId);
        }

        internal override int GetSize(IType type, ISignature contextSignature)
        {
            return _comCon.CalculateTypeSize(contextSignature, type);
        }

        public override ISignature[] FindSignature(string name) => _comCon.FindSignature(name);

        internal override IType GetBaseTypeForAliasType(IType type, ISignature signature)
        {
            //the base type is the type of the only field of the alias/union:
            //a) the signature does not have to be a union at all: alias is resolved as base type
            //b) the signature may itself be a union
            var all = signature.All;
            // Only a signature with exactly one field is treated as an alias or union wrapper.
            if(all != null && all.Length == 1)
            {
                var baseType = all[0].Type;
                // A base type equal to the alias itself would loop forever while resolving, so it
                // goes to the error path.
                if(baseType != null && baseType != type) { return baseType; }
            }
            //similarly to enums we should not get here, the compiler is supposed to 
            //perform the necessary sanity checks for us!

            //oh well, sometimes the compiler registers the UNION as being its own
            //base type.

            var message = $"Could not find base type for alias {type}";
            AddMessage(message, signature, Severity.Error);
            // The message is recorded first, so it is kept even if the caller catches the
            // exception.
            throw new SymbolConfigException(message, Severity.Error);
        }

        internal override IType GetBaseTypeForEnumType(IType compiledType, ISignature signature)
        {
            //1. the signature is of an enum type: the value is the single element of the enum
            var all = signature.All;
            // Only the first element is read; an empty but non null array would throw here.
            if(all != null) { return ((ICompiledType)all[0].Type).BaseType; }
            //this should never happen, the precompiler performs this sanity check for us
            //
            //FALLBACK: deliver an error basetype (int) and move on
            return APEnvironment.LanguageModelMgr.CreateLanguageModelBuilder().CreateSimpleType(TypeClass.Int);
        }

        internal override IType GetBaseType(IType compiledType)
        {
            return ((ICompiledType)compiledType).BaseType;
        }

        internal override string CreateArrayName(IType type, ISignature contextSignature)
        {
            // Array bounds may be constants of the declaring object, so they are evaluated in that
            // signature's own scope, not the application scope.
            var scope = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(contextSignature).CreatePrecompileScope(contextSignature.ObjectGuid);
            return SymbolConfigObject.GetArrayTypePrecompile((IArrayType)type, scope);
        }

        internal override void GetArrayBorders(IArrayDimension dimension, ISignature contextSignature, out int lowerBorder, out int upperBorder)
        {
            var scope = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(contextSignature).CreatePrecompileScope(contextSignature.ObjectGuid);

            SymbolConfigObject.GetArrayBorders((IArrayDimension2)dimension, scope, out lowerBorder, out upperBorder);
        }

        internal override Func<IVariable, ILiteralValue> CreateEnumInitialValueGetter(ISignature signature)
        {
            // The scope is made once and captured, so every member of the enum is evaluated in the
            // same scope.
            var enumScope = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(signature).CreatePrecompileScope(signature.ObjectGuid);
            return member => ((IExpression2)member.Initial).Literal(enumScope);
        }

        internal override IScopeWrapper CreateSignatureScope(ISignature signature)
        {
            return new PrecompileScopeWrapper(APEnvironment.LanguageModelMgr
                .GetPrecompileContextOfSignature(signature)
                .CreatePrecompileScope(signature.ObjectGuid));
        }

        internal override void GetSubrangeBorders(ISubrangeType subRangeType, ISignature contextSignature,
            out ILiteralValue lowerBorder, out ILiteralValue upperBorder)
        {
            var scope = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(contextSignature).CreatePrecompileScope(contextSignature.ObjectGuid);

            // Both borders are evaluated as literals in the scope of the context signature, so
            // named constants resolve there.
            lowerBorder = ((IExpression2)subRangeType.LowerBorder).Literal(scope);
            upperBorder = ((IExpression2)subRangeType.UpperBorder).Literal(scope);
        }


        internal override IScopeWrapper Scope { get; }

        public override byte? GetBitOffset(IVariable4 variable, ISignature contextSignature)
        {
            var bitOffset = base.GetBitOffset(variable, contextSignature);
            if(bitOffset.HasValue) { return bitOffset; }
            // Only BIT members are counted here; other types with no offset from the base class
            // give null.
            if(((IVariable)variable).Type.Class != TypeClass.Bit) { return null; }

            //consecutive BIT members are packed into bytes: count the position within the current byte
            byte offset = 0;
            foreach(var member in contextSignature.All)
            {
                if((object)member == variable) { return offset; }
                // Example: BIT, BIT, INT, BIT gives offsets 0, 1, 0 (after the INT), 0; a ninth
                // BIT in a row wraps back to 0.
                offset = member.Type.Class == TypeClass.Bit ? (byte)((offset + 1) % 8) : (byte)0;
            }
            // 255 marks a variable not found among the members of the context signature.
            return 255;
        }


        private class PrecompileScopeWrapper : IScopeWrapper
        {
            private readonly IPrecompileScope6 _scope;

            internal PrecompileScopeWrapper(IPrecompileScope scope)
            {
                _scope = (IPrecompileScope6)scope;
            }

            public void FindDeclaration(string identifier, out IVariable[] vars, out ISignature[] sigs, out IScopeWrapper scope)
            {
                IPrecompileScope scopeReturn;
                ISignature sigReturn;
                IVariable varReturn;
                _scope.FindDeclaration(identifier, out varReturn, out sigReturn, out scopeReturn);

                // The precompile scope finds at most one variable and one signature, so each array
                // has one element or is null.
                vars = varReturn == null ? null : new[] { varReturn };
                sigs = sigReturn == null ? null : new[] { sigReturn };
                scope = scopeReturn == null ? null : new PrecompileScopeWrapper(scopeReturn);
            }

            public IScopeWrapper FindScope(string identifier)
            {
                // Older scope versions cannot look up sub scopes, so no scope is found.
                if(!(_scope is IPrecompileScope7)) { return null; }
                //accurately imitate counterintuitive code generator behavior:
                //the scopes set in runtime code gen are parsed but not hierarchically resolved, i.e., it is NOT LEGAL in generation 
                //to supply A.B for scopes!
                var expression = APEnvironment.LMServiceProvider.CreatorService.CreateLanguageModelBuilder().ParseExpression(identifier);
                //only accepts name expressions
                var subScope = (_scope as IPrecompileScope7).FindScope(expression);
                // A dotted name such as A.B is not walked step by step and yields no sub scope.
                return subScope != null ? new PrecompileScopeWrapper(subScope) : null;
            }
        }
    }
}
