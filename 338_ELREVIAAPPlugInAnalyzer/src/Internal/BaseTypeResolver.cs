/*
 * Completes each type's inherited interfaces and members by following its base type references.
 * Assemblies are registered under their names with AddAssembly, and framework assembly names with
 * AddFrameworkAssembly, before Resolve walks every type of one assembly. For each base reference,
 * GetTypeInfo first tries to get a runtime Type. If it finds one, the base hierarchy is read by
 * reflection. Otherwise the base is looked up among the registered assemblies, completed first by
 * recursion, and its lists are copied into the derived type. _resolvedTypes remembers finished
 * types, so each is processed once across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;

namespace ELREVIA.APPlugInAnalyzer.Internal;

/// <summary>
///     Resolves base types referenced from assembly <see cref="_AssemblyInfo" />.
/// </summary>
internal class BaseTypeResolver
{
    /// <summary>
    /// Keyed by assembly name. The first assembly registered under a name is kept and later ones
    /// are ignored.
    /// </summary>
    private readonly Dictionary<string, _AssemblyInfo> _assemblies = new();
    /// <summary>
    /// Full names checked by prefix in MaybeLogError, so that a missing base from a listed
    /// framework assembly is not logged.
    /// </summary>
    private readonly HashSet<string> _frameworkAssemblies = new();
    private readonly ILogger _logger;
    /// <summary>
    /// A type is added only after all its bases are merged, so a later Resolve call for the same
    /// full name returns at once.
    /// </summary>
    private readonly Dictionary<string, _TypeInfo> _resolvedTypes = new();

    public BaseTypeResolver(ILogger logger)
    {
        _logger = logger;
    }

    public void AddAssembly(_AssemblyInfo assembly)
    {
        if (!_assemblies.ContainsKey(assembly.Name))
            _assemblies.Add(assembly.Name, assembly);
    }

    public void AddFrameworkAssembly(string assemblyFullName)
    {
        _frameworkAssemblies.Add(assemblyFullName);
    }

    public void Resolve(_AssemblyInfo assembly)
    {
        foreach (_TypeInfo type in assembly.Types)
            Resolve(type, assembly);
    }

    private void Resolve(_TypeInfo type, _AssemblyInfo assembly)
    {
        if (_resolvedTypes.ContainsKey(type.FullName))
            return;

        // A type may list several base references. Each is resolved on its own, and the reflection
        // path wins whenever a runtime Type was found.
        foreach (string baseTypeRefName in type.BaseTypeRefNames)
        {
            GetTypeInfo(baseTypeRefName, out string baseTypeFullName, out string baseAssemblyName,
                out Type reflectableType);

            if (reflectableType != null)
                ResolveWithReflectableBaseType(type, reflectableType);
            else
                ResolveWithDisassembledBaseType(type, assembly, baseTypeFullName, baseAssemblyName);
        }

        _resolvedTypes.Add(type.FullName, type);
    }

    private void ResolveWithDisassembledBaseType(_TypeInfo type, _AssemblyInfo assembly, string baseTypeFullName,
        string baseAssemblyName)
    {
        _AssemblyInfo baseAssembly;
        // An empty assembly part means the base is declared in the same assembly as the derived
        // type. An unregistered assembly name leaves baseAssembly null, and this ends in
        // MaybeLogError.
        if (string.IsNullOrEmpty(baseAssemblyName))
            baseAssembly = assembly;
        else
            _assemblies.TryGetValue(baseAssemblyName, out baseAssembly);

        // Generic arguments are removed so that a constructed generic base is matched against the
        // type list by its bare name.
        baseTypeFullName = NameHelper.RemoveGenericArguments(baseTypeFullName);
        _TypeInfo baseType = baseAssembly?.Types.FirstOrDefault(t => t.FullName == baseTypeFullName);

        if (baseType == null)
        {
            MaybeLogError(assembly, type, baseAssembly, baseAssemblyName, baseTypeFullName);
        }
        else
        {
            // The base is completed first so its own inherited interfaces and members are already
            // in its lists when they are copied. This makes the copy carry down a whole chain,
            // e.g. C : B : A gives C the interfaces of both B and A.
            Resolve(baseType, baseAssembly);
            foreach (string interfaceName in baseType.InterfaceRefNames)
            {
                // Duplicates are found by comparing old-style forms, so one interface written in
                // two name styles is added once.
                if (!ExistsInterfaceRefName(type, interfaceName))
                    type.InterfaceRefNames.Add(interfaceName);
            }

            // Add members
            if (type is _TypeWithMembersInfo ti && baseType is _TypeWithMembersInfo baseTypeWithMembers)
            {
                // Members are appended as they are, with no duplicate check. This happens only
                // when both types carry member lists.
                foreach (string member in baseTypeWithMembers.Members)
                    ti.Members.Add(member);
            }
        }
    }

    private void ResolveWithReflectableBaseType(_TypeInfo type, Type baseType)
    {
        // Maps each interface name to its defining assembly. The dictionary removes duplicate
        // interfaces across the whole reflected hierarchy.
        var itfTypes = new Dictionary<string, Assembly>();
        var membersList = new List<string>();
        ResolveWithReflectableBaseType(baseType, itfTypes, membersList);

        foreach (KeyValuePair<string, Assembly> kv in itfTypes)
        {
            if (!ExistsInterfaceRefName(type, kv.Key))
                type.InterfaceRefNames.Add("[.assembly " + kv.Value.FullName + "] " + kv.Key);
        }

        if (type is _TypeWithMembersInfo ti)
        {
            foreach (string member in membersList)
                ti.Members.Add(member);
        }
    }

    private static void ResolveWithReflectableBaseType(Type baseType, Dictionary<string, Assembly> itfTypes,
        List<string> membersList)
    {
        // Hierarchy of classes
        var hierarchyTypes = new Stack<Type>();
        // A stack drives the walk. Each popped type pushes its base class and every interface not
        // seen yet, so the class chain and all reachable interfaces are visited once the stack
        // empties.
        hierarchyTypes.Push(baseType);

        while (hierarchyTypes.Count > 0)
        {
            Type type = hierarchyTypes.Pop();

            // Base types
            if (type.BaseType != null)
                hierarchyTypes.Push(type.BaseType);

            // Normal interfaces
            foreach (Type itfType in type.GetInterfaces())
            {
                // FullName can be null, for example for a generic type built over open generic
                // parameters. The key is then built from namespace and name.
                var fullname = itfType.FullName ?? itfType.Namespace + '.' + itfType.Name;
                if (!itfTypes.ContainsKey(fullname))
                {
                    itfTypes[fullname] = itfType.Assembly;
                    hierarchyTypes.Push(itfType);
                }
            }

            // Own members
            if (type.IsClass)
            {
                // Only classes add members, so nothing is collected from interfaces. Each member
                // is stored in its classic string form.
                foreach (MemberInfo member in type.GetMembers())
                    membersList.Add(NameHelper.GetClassicMemberString(member));
            }
        }
    }

    private void GetTypeInfo(string baseTypeRefName, out string typeFullName, out string assemblyName,
        out Type reflectableType)
    {
        // The reference is split into an old-style type name and an assembly name. Reflection is
        // tried only for names that IsTypeReference accepts: first Type.GetType, then the loaded
        // assemblies matched by simple name. Otherwise reflectableType stays null and the caller
        // takes the metadata path.
        typeFullName = NameHelper.ConvertTypeToOldStyle(baseTypeRefName);
        assemblyName = NameHelper.GetAssemblyFrom(baseTypeRefName);
        reflectableType = null;

        if (NameHelper.IsTypeReference(baseTypeRefName))
        {
            reflectableType = Type.GetType(typeFullName);

            // Try to get type from assembly currently loaded
            if (reflectableType == null)
            {
                string theAssemblyName = assemblyName;
                Assembly loadedAssembly = AppDomain.CurrentDomain.GetAssemblies()
                    .FirstOrDefault(asm => asm.GetName().Name == theAssemblyName);
                if (loadedAssembly != null)
                    reflectableType = loadedAssembly.GetType(typeFullName);
            }
        }
    }

    private void MaybeLogError(_AssemblyInfo assembly, _TypeInfo type, _AssemblyInfo baseAssembly,
        string baseAssemblyName, string baseTypeFullName)
    {
        // No error is logged in three cases: a plug-in derives from a type in a GAC assembly; a
        // plug-in type with an empty TypeGuid has its base in an additional file reference; or a
        // registered framework name starts with the base assembly name. Every other miss is
        // logged.
        if (assembly.IsPlugIn() && baseAssembly != null && baseAssembly.IsGac())
            return;

        // PlugIn types in AdditionalFileReference assemblies don't need to inherit anything
        // Hack: Pseudo Component Types ends here
        if (assembly.IsPlugIn() && type.TypeGuid == Guid.Empty && assembly.IsAdditionalFileReference(baseAssemblyName))
            return;

        // Framework assembly not found in static reference list, it seems an update is missing
        if (_frameworkAssemblies.Any(asm => asm.StartsWith(baseAssemblyName)))
            return;

        _logger.LogError($"Exception while loading type {baseTypeFullName} of assembly '{baseAssemblyName}'");
    }

    private static bool ExistsInterfaceRefName(_TypeInfo type, string nameToCheck)
    {
        // Both sides are converted to old style so that differently formatted names of the same
        // interface compare equal.
        nameToCheck = NameHelper.ConvertMemberToOldStyle(nameToCheck);
        return type.InterfaceRefNames.Any(name => nameToCheck == NameHelper.ConvertMemberToOldStyle(name));
    }
}
