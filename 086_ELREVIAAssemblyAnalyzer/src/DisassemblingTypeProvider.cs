/*
 * Turns metadata signatures into type-name strings: the System.Reflection.Metadata decoder walks a
 * signature and calls these methods from the innermost type outward, each getting the strings
 * already built for its elements and returning the composed one. Type definitions and references
 * give the leaf names, specifications are decoded again with this same provider, and generic
 * parameters come from the generic context when it holds them. BuildAssemblyQualifiedName switches
 * both reference names and generic instantiations to the assembly-qualified form.
 */
namespace ELREVIA.AssemblyAnalyzer
{
	using System;
	using System.Collections.Immutable;
	using System.Linq;
	using System.Reflection.Metadata;

	/// <summary>
	/// Decodes signatures into type names as strings. Referenced types carry their scope in
	/// brackets, e.g. "[System.Runtime]System.Nullable`1&lt;[CmpCore]_3S.ElreVia.Core.TargetId&gt;";
	/// with BuildAssemblyQualifiedName they are written as assembly-qualified names instead, e.g.
	/// "G`1[[A, X]], Y". Nested types are separated by '/'.
	/// </summary>
	internal class DisassemblingTypeProvider : ISignatureTypeProvider<string, DisassemblingGenericContext>
	{
		public bool BuildAssemblyQualifiedName { get; set; }

		public bool HasGenericTemplateParameters { get; set; }

		public string GetPrimitiveType(PrimitiveTypeCode typeCode)
		{
			switch (typeCode)
			{
				case PrimitiveTypeCode.TypedReference:
					return "System.TypedReference";
				case PrimitiveTypeCode.IntPtr:
					return "System.IntPtr";
				case PrimitiveTypeCode.UIntPtr:
					return "System.UIntPtr";
				default:
					// Other codes' member names equal the System type names, e.g. Int32 gives
					// "System.Int32".
					return "System." + typeCode;
			}
		}

		public string GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind)
		{
			TypeDefinition definition = reader.GetTypeDefinition(handle);
			string name = reader.GetString(definition.Name);
			// Nested types have no namespace of their own, so the declaring chain supplies it:
			// Inner in Outer in namespace N gives "N.Outer/Inner".
			if (definition.IsNested)
				return GetTypeFromDefinition(reader, definition.GetDeclaringType(), rawTypeKind) + "/" + name;
			return definition.Namespace.IsNil ? name : reader.GetString(definition.Namespace) + "." + name;
		}

		public string GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind)
		{
			TypeReference reference = reader.GetTypeReference(handle);
			string name = reader.GetString(reference.Name);
			if (!reference.Namespace.IsNil)
				name = reader.GetString(reference.Namespace) + "." + name;

			EntityHandle scope = reference.ResolutionScope;
			if (scope.IsNil)
				return name;
			// A reference scoped by another type reference is nested; any other kind, such as the
			// current module, leaves the name without a scope.
			switch (scope.Kind)
			{
				case HandleKind.TypeReference:
					return GetTypeFromReference(reader, (TypeReferenceHandle)scope, rawTypeKind) + "/" + name;
				case HandleKind.AssemblyReference:
					AssemblyReference assemblyReference = reader.GetAssemblyReference((AssemblyReferenceHandle)scope);
					if (BuildAssemblyQualifiedName)
						return name + ", " + Helper.GetAssemblyFullName(reader, assemblyReference);
					// The short form puts the assembly's simple name in brackets before the type
					// name, e.g. "[System.Runtime]System.Int32".
					return "[" + reader.GetString(assemblyReference.Name) + "]" + name;
				case HandleKind.ModuleReference:
					return "[.module " + reader.GetString(reader.GetModuleReference((ModuleReferenceHandle)scope).Name) + "]" + name;
				default:
					return name;
			}
		}

		public string GetTypeFromSpecification(MetadataReader reader, DisassemblingGenericContext genericContext, TypeSpecificationHandle handle, byte rawTypeKind)
		{
			// Decoding with this provider routes instantiations, arrays and generic parameters
			// inside the specification back through these methods.
			return reader.GetTypeSpecification(handle).DecodeSignature(this, genericContext);
		}

		public string GetSZArrayType(string elementType)
		{
			return elementType + "[]";
		}

		public string GetArrayType(string elementType, ArrayShape shape)
		{
			// Only the rank is kept: rank 2 gives "[,]", rank 1 gives "[]"; sizes and lower bounds
			// are not written.
			return elementType + "[" + new string(',', Math.Max(shape.Rank - 1, 0)) + "]";
		}

		public string GetByReferenceType(string elementType)
		{
			return elementType + "&";
		}

		public string GetPointerType(string elementType)
		{
			return elementType + "*";
		}

		public string GetPinnedType(string elementType)
		{
			return elementType + " pinned";
		}

		public string GetModifiedType(string modifier, string unmodifiedType, bool isRequired)
		{
			return unmodifiedType + (isRequired ? " modreq(" : " modopt(") + modifier + ")";
		}

		public string GetFunctionPointerType(MethodSignature<string> signature)
		{
			return "method " + signature.ReturnType + " *(" + string.Join(", ", signature.ParameterTypes) + ")";
		}

		public string GetGenericInstantiation(string genericType, ImmutableArray<string> typeArguments)
		{
			if (!BuildAssemblyQualifiedName)
				return genericType + "<" + string.Join(",", typeArguments) + ">";

			// "G`1, Y" with argument "A, X" gives "G`1[[A, X]], Y".
			int comma = genericType.IndexOf(", ", StringComparison.Ordinal);
			// A type from a definition has no ", " part, so the assembly part is empty: "G`1" with
			// "A, X" gives "G`1[[A, X]]".
			string name = comma < 0 ? genericType : genericType.Substring(0, comma);
			string assembly = comma < 0 ? string.Empty : genericType.Substring(comma);
			return name + "[" + string.Join(",", typeArguments.Select(argument => "[" + argument + "]")) + "]" + assembly;
		}

		public string GetGenericMethodParameter(DisassemblingGenericContext genericContext, int index)
		{
			// Without a context, or with an index past its names, the IL form stays, e.g. "!!0"
			// for the first method parameter.
			if (genericContext != null && index < genericContext.MethodParameters.Length)
				return genericContext.MethodParameters[index];
			return "!!" + index;
		}

		public string GetGenericTypeParameter(DisassemblingGenericContext genericContext, int index)
		{
			if (genericContext != null && index < genericContext.TypeParameters.Length)
				return genericContext.TypeParameters[index];
			return "!" + index;
		}
	}
}
