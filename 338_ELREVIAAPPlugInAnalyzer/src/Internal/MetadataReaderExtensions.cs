/*
 * Builds readable type names from System.Reflection.Metadata entries for type definitions, type
 * references and exported types. Each overload reads the name and namespace strings through the
 * reader and joins them with a dot. It returns the bare name when the namespace is nil. Type
 * references can also get a bracketed assembly or module prefix, which NameHelper later detects,
 * strips or slices apart. Nested exported types are resolved by walking up to their enclosing
 * type.
 */
using System.Reflection.Metadata;

namespace ELREVIA.APPlugInAnalyzer.Internal;

static class MetadataReaderExtensions
{
    public static string GetFullName(this MetadataReader metaReader, TypeDefinition typeDef)
    {
        string name = metaReader.GetString(typeDef.Name);

        if (typeDef.Namespace.IsNil)
            return name;

        string theNamespace = metaReader.GetString(typeDef.Namespace);

        return theNamespace + "." + name;
    }

    /// <summary>
    /// With withScope set, a reference to System.String scoped to assembly System.Runtime becomes
    /// "[.assembly System.Runtime] System.String". Without it, or when the scope is nil, only the
    /// dotted name comes back. A nil namespace returns the bare name before the scope is examined,
    /// so such names never get a prefix.
    /// </summary>
    public static string GetFullName(this MetadataReader metaReader, TypeReference typeRef, bool withScope = false)
    {
        string name = metaReader.GetString(typeRef.Name);

        if (typeRef.Namespace.IsNil)
            return name;

        string theNamespace = metaReader.GetString(typeRef.Namespace);

        if (!withScope || typeRef.ResolutionScope.IsNil)
            return theNamespace + "." + name;

        switch (typeRef.ResolutionScope.Kind)
        {
            case HandleKind.AssemblyReference:
            {
                AssemblyReference assemblyReference = metaReader.GetAssemblyReference((AssemblyReferenceHandle)typeRef.ResolutionScope);
                string targetAssembly = metaReader.GetString(assemblyReference.Name);
                return $"[.assembly {targetAssembly}] {theNamespace}.{name}";
            }
            case HandleKind.ModuleReference:
            {
                ModuleReference moduleReference = metaReader.GetModuleReference((ModuleReferenceHandle)typeRef.ResolutionScope);
                string targetModule = metaReader.GetString(moduleReference.Name);
                // The three spaces after ".module" make this prefix as long as "[.assembly ", so
                // GetAssemblyFrom can cut at a fixed offset of 11.
                return $"[.module   {targetModule}] {theNamespace}.{name}";
            }
            // Any other scope kind, such as a module definition or an enclosing type reference,
            // throws here, but only when the namespace was not nil.
            default:
                throw new InvalidOperationException("Unhandled resolution scope for base type");
        }
    }

    public static string GetFullName(this MetadataReader metaReader, ExportedType exportedType)
    {
        string name = metaReader.GetString(exportedType.Name);

        // An ExportedType implementation marks a nested entry. The parent's full name is built
        // recursively and joined with '+', e.g. "Ns.Parent+Child", and the child's own namespace
        // is never read.
        if (exportedType.Implementation.Kind == HandleKind.ExportedType)
        {
            var parentType = metaReader.GetExportedType((ExportedTypeHandle)exportedType.Implementation);
            string parentName = metaReader.GetFullName(parentType);
            return parentName + "+" + name;
        }

        if (exportedType.Namespace.IsNil)
            return name;

        string theNamespace = metaReader.GetString(exportedType.Namespace);

        return theNamespace + "." + name;
    }
}
