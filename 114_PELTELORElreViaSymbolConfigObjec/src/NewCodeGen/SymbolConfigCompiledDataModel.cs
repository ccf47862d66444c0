/*
 * Answers the symbol-configuration data model's questions from a compiled project. Signatures,
 * types, sizes, array and subrange borders and scopes all come from a compile context and one
 * compiler scope. The constructor picks that scope, wraps it, and builds the type unifier before
 * building the data tree, so any override called during the build finds these fields set. Exported
 * types are looked up by key in the base class's caches, created on a miss, and registered in the
 * list of all exported types. A nested wrapper adapts compiler scopes to the scope interface the
 * base class works with.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;

	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Application;
	using PELTELOR.ElreVia.Controls;

	internal sealed class SymbolConfigCompiledDataModel : SymbolConfigDataModel {
		private readonly ICompileContext17 _comCon;
		private readonly IScope5 _compilerScope;
		private readonly CompiledTypeUnifier _compiledTypeUnifier;

		public SymbolConfigCompiledDataModel(
			SymbolConfigObject instance,
			ICompileContext17 comcon,
			IScope scope = null,
			bool includeUnconfiguredExecutables = false
			) : base(instance, includeUnconfiguredExecutables) {

			if (comcon == null) throw new ArgumentNullException("comcon");
			_comCon = comcon;
			// Without a given scope the context's global scope is used. The cast means a
			// caller-supplied scope must implement IScope5, or construction throws
			// InvalidCastException.
			_compilerScope = (IScope5)(scope ?? _comCon.CreateGlobalIScope());
			Scope = new CompiledScopeWrapper(_compilerScope);
			_compiledTypeUnifier = new CompiledTypeUnifier(_compilerScope);
			// Runs last because it relies on Scope, the compiler scope and the unifier already
			// being assigned.
			BuildDataTree();
		}
		internal override IScopeWrapper Scope { get; }
		internal override IType Unify(IType compiledType, ISignature contextSignature) {
			return _compiledTypeUnifier.Unify((ICompiledType)compiledType, contextSignature);
		}

		protected override IList<ISignature> GetAllSignatures() {
			//all main vars
			var allSignatures = _comCon.AllSignatures;
			// On compiler versions below the checked one, only the context's own signatures are
			// returned, unchanged.
			if (!CompilerVersions.GE_V35_7_10) return allSignatures;
			//add all usedLibrarySignatures which are used by compiler scope
			var parentContext = _comCon.ParentContext;
			if (parentContext == null) return allSignatures;
			// A new list holds the appended parent signatures without altering the collection
			// returned by AllSignatures.
			var result = new List<ISignature>(allSignatures);
			// Walks every ancestor context, nearest first, until ParentContext is null.
			do {
				foreach (var parentSignature in parentContext.AllSignatures) {
					var foundSignatures = _compilerScope.FindSignature(parentSignature.Name);
					//these are the signatures declared in parent context's compile scope, not global scope
					if (foundSignatures != null && foundSignatures.Length >= 1 && foundSignatures[0] == parentSignature) {
						result.Add(parentSignature);
					}
				}
				parentContext = parentContext.ParentContext;
			} while (parentContext != null);
			return result;
		}
		internal override ISignature6 GetBaseSignature(ISignature signature) {
			var baseID = signature.BaseSignatureId;
			// -1 marks a signature with no base. Any other id is looked up in the compiler scope
			// and cast.
			return baseID == -1 ? null : (ISignature6)_compilerScope[baseID];
		}
		internal override ISignature6 GetSignature(IUserdefType userDefType) {
			//CompileScope can return signatures for library signatures when library signatures are used by current compile context and its outer cotexts
			//but this may not work in other cases, thus try to find same signature in the context signatures
			var signatureId = userDefType.SignatureId;
			var signature = _compilerScope[signatureId];
			// If neither the scope nor the context knows the id, null is returned.
			if(signature == null) { 
				signature = _comCon.GetSignatureById(signatureId);
			}
			return (ISignature6)signature;
		}
		internal override ISignature6 GetSignature(IVariable variable) {
			// The variable's type must be user-defined, otherwise this cast throws.
			IUserdefType userDefinedType = (IUserdefType)variable.Type;
			return GetSignature(userDefinedType);
		}
		// ByteAddressedVariables: unify type to get natural alignment
		internal override ExportedByteAddressedIOArraySignature EnsureByteAddressedArrayTypesPresent(IVariable variable, ISignature contextSignature) {
			var compiledType = variable.CompiledType;
			// The unified type is the cache key, so variables whose types unify to the same type
			// share one array signature.
			compiledType = _compiledTypeUnifier.Unify(compiledType, contextSignature);
			ExportedByteAddressedIOArraySignature arraySignature;
			if (ExportedByteAddressedIOArrayTypes.TryGetValue(compiledType, out arraySignature)) return arraySignature;
			arraySignature = new ExportedByteAddressedIOArraySignature(this, compiledType, contextSignature);
			// Cached before its members are built, so a nested request for the same type during
			// EnsureMembersAndSubTypes finds this signature instead of creating a second one.
			ExportedByteAddressedIOArrayTypes.Add(compiledType, arraySignature);
			arraySignature.EnsureMembersAndSubTypes();
			AllExportedTypes.Add(arraySignature);
			return arraySignature;
		}
		internal override string CreateArrayName(IType compiledType, ISignature contextSignature) {
			var baseType = GetBaseType(compiledType);
			return SymbolConfigObject.GetArrayType((ICompiledType)compiledType, _compilerScope, baseType.ToString());
		}
		internal override ExportedTypesSignature EnsureTypesPresent(IVariable exportedVariable, ISignature contextSignature, byte? bitOffset) {
			var unifiedType = _compiledTypeUnifier.Unify(exportedVariable.OriginalType, contextSignature);
			// Call properties are checked first, and the assert requires that they carry no bit
			// offset.
			if (SymbolConfigObject.IsValidCallProperty(exportedVariable)) {
				Trace.Assert(!bitOffset.HasValue);
				ExportedPropertySignature propertySignature;
				if (ExportedPropertyTypes.TryGetValue(unifiedType, out propertySignature)) return propertySignature;
				propertySignature = new ExportedPropertySignature(this, unifiedType, contextSignature, exportedVariable);
				ExportedPropertyTypes.Add(propertySignature);
				AllExportedTypes.Add(propertySignature);
				propertySignature.EnsureMembersAndSubTypes();
				return propertySignature;
			}
			if (bitOffset.HasValue) {
				var bitFieldInitValue = bitOffset.Value;
				ExportedBitFieldSignature bitSignature;
				// Bit-field signatures are keyed by bit offset alone. Any two bit-field variables
				// at offset 3 receive the same signature object.
				if (ExportedBiITypes.TryGetValue(bitFieldInitValue, out bitSignature)) return bitSignature;
				bitSignature = new ExportedBitFieldSignature(this, unifiedType, contextSignature, bitFieldInitValue);
				ExportedBiITypes.Add(bitFieldInitValue, bitSignature);
				AllExportedTypes.Add(bitSignature);
				return bitSignature;
			}
			// Everything that is neither a call property nor a bit field goes through the base
			// class's unified-type path.
			return EnsureUnifiedTypesPresent(unifiedType, contextSignature);
		}
		internal override ISignature GetSignature(IEnumType2 enumType) {
			return _compilerScope[enumType.SignatureId];
		}
		internal override int GetSize(IType type, ISignature contextSignature) {
			return ((ICompiledType)type).Size(_compilerScope);
		}
		public override ISignature[] FindSignature(string name) {
			return _compilerScope.FindSignature(name);
		}
		internal override IType GetBaseType(IType compiledType) {
			return ((ICompiledType)compiledType).BaseType;
		}
		internal override IType GetBaseTypeForAliasType(IType compiledType, ISignature signature) {
			// Alias types resolve to the compiled type's effective type.
			return ((ICompiledType3)compiledType).EffectiveType;
		}
		internal override IType GetBaseTypeForEnumType(IType compiledType, ISignature signature) {
			return GetBaseType(compiledType);
		}
		internal override void GetArrayBorders(IArrayDimension dimension, ISignature contextSignature, out int lowerBorder, out int upperBorder) {
			SymbolConfigObject.GetArrayBorders(dimension, _compilerScope, out lowerBorder, out upperBorder);
		}
		internal override Func<IVariable, ILiteralValue> CreateEnumInitialValueGetter(ISignature signature) {
			// The enum's scope is created once and captured by the returned getter, so each
			// member's initial value is evaluated as a literal in that scope.
			var enumScope = _comCon.CreateIScope(signature.Id);
			return member => member.Initial.Literal(enumScope);
		}
		internal override IScopeWrapper CreateSignatureScope(ISignature signature) {
			return new CompiledScopeWrapper(_comCon.CreateIScope(signature.Id));
		}
		internal override void GetSubrangeBorders(ISubrangeType subRangeType, ISignature contextSignature, out ILiteralValue lowerBorder, out ILiteralValue upperBorder) {
			// Both borders are evaluated in the context signature's scope, so identifiers in the
			// border expressions are resolved there.
			var exportContextScope = _comCon.CreateIScope(contextSignature.Id);
			lowerBorder = subRangeType.LowerBorder.Literal(exportContextScope);
			upperBorder = subRangeType.UpperBorder.Literal(exportContextScope);
		}

		/// <summary>
		/// Wraps every scope it hands back, so callers of IScopeWrapper only ever receive wrapped
		/// scopes.
		/// </summary>
		private class CompiledScopeWrapper : IScopeWrapper {
			private readonly IScope5 _scope;
			internal CompiledScopeWrapper(IScope scope) { _scope = (IScope5)scope; }
			public void FindDeclaration(string identifier, out IVariable[] vars, out ISignature[] sigs, out IScopeWrapper scope) {
				IScope scopeTemp;
				_scope.FindDeclaration(identifier, out vars, out sigs, out scopeTemp);
				// A missing scope stays null rather than becoming an empty wrapper.
				scope = scopeTemp == null ? null : new CompiledScopeWrapper(scopeTemp);
			}

			public IScopeWrapper FindScope(string identifier) {
				// The compiler scope finds scopes by expression, so the identifier text is first
				// parsed with a newly created language model builder.
				var expression = APEnvironment.LMServiceProvider.CreatorService.CreateLanguageModelBuilder().ParseExpression(identifier);
				var scope = _scope.FindScope(expression);
				return scope == null ? null : new CompiledScopeWrapper(scope);
			}
		}
	}
}
