/*
 * Converts the names the analyzer produces into older "classic" text forms, working on plain
 * strings. Scoped names from MetadataReaderExtensions start with a "[.assembly X]" or "[.module
 * X]" prefix: IsTypeReference detects it, GetAssemblyFrom extracts X, and ConvertTypeToOldStyle
 * and ConvertMemberToOldStyle remove it. Member text is the member's ToString followed by one ",
 * name [Optional] [DefaultParameterValue=v]" segment per parameter. A single generic
 * DumpParameters writes these segments, and the reflection and raw-metadata entry points feed it
 * through delegates, so both use the same layout.
 */
using System.Reflection;
using System.Reflection.Metadata;
using System.Text.RegularExpressions;

namespace ELREVIA.APPlugInAnalyzer.Internal;

static class NameHelper
{
    /// <summary>
    /// A null culture or token leaves nothing after its equals sign, and the version is written
    /// with Version.ToString.
    /// </summary>
    public static string GetAssemblyFullName(string name, Version version, string? culture, string? token)
    {
        // this mimics AssemblyName.FullName
        // https://docs.microsoft.com/en-us/dotnet/api/system.reflection.assemblyname.fullname?view=net-5.0
        return $"{name}, " +
            $"Version={version}, " +
            $"Culture={culture}, " +
            $"PublicKeyToken={token}";
    }

    // Component.GetTypeOf will get the type without the assembly information
    // we need it to also yield the assembly
    public static string ConvertTypeToOldStyle(string? fullName)
    {

        // in Convert.GetTypeOf the '&' is transformed to ' ByRef'
        // In a .prj file it is elsewhere, so we take it here
        // Example:
        // [System.Private.CoreLib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7cec85d7bea7798e]&
        // ELREVIA.ApiHelpers.FunctionBlockProperties.SsePropertyActions ByRef
        // [.module  Microsoft.Private.CoreFx.NETCoreApp] Microsoft.Win32.SafeHandles.SafeFileHandle ByRef

        if (fullName?.StartsWith("[") ?? false)
        {
            // Only the first ']' counts, so "[.assembly Foo] Bar.Baz ByRef" becomes "Bar.Baz
            // ByRef" once the leading space is trimmed. Text without a leading '[', including
            // null, is returned unchanged.
            int endBracketIndex = fullName.IndexOf(']');

            if (endBracketIndex > 0)
                return fullName.Substring(endBracketIndex + 1).TrimStart();

            throw new InvalidOperationException("No end bracket for assembly or module found.");
        }

        return fullName;
    }

    /// <summary>
    /// Matches '[' followed by ".module" or ".assembly", an optional space and a run of non-']'
    /// characters up to the closing ']', anywhere in the string.
    /// </summary>
    private static readonly Regex s_assemblyRegex = new Regex(@"\[(\.module|\.assembly) ?[^\]]+\]", RegexOptions.Compiled | RegexOptions.Singleline);

    public static string? ConvertMemberToOldStyle(string? member)
    {
        if (member == null)
            return null;

        // Every scope prefix is removed, not only a leading one, and then each '&' becomes "
        // ByRef". For example, "Void M([.assembly A] N.T&)" turns into "Void M( N.T ByRef)",
        // keeping the space that followed the bracket.
        member = s_assemblyRegex.Replace(member, "");
        return member.Replace("&", " ByRef");
    }

    public static bool IsTypeReference(string typeRefName)
    {
        // Any name starting with '[' counts, which is the form GetFullName gives type references
        // when withScope is set.
        return typeRefName.StartsWith("[");
    }

    /// <summary>
    /// The pattern is greedy: it removes everything from the first '[' to the last ']', so
    /// "Dictionary`2[[...],[...]]" collapses to "Dictionary`2" in one pass. Any array suffix after
    /// the arguments is removed along with them.
    /// </summary>
    private static readonly Regex s_genericTypeRegex = new Regex(@"\[.*\]", RegexOptions.Compiled | RegexOptions.Singleline);
    public static string RemoveGenericArguments(string typeFullName)
    {
        if (string.IsNullOrEmpty(typeFullName))
            return typeFullName;

        // Names without a backtick are not treated as generic and come back untouched, so an array
        // suffix such as "Foo[]" is kept.
        if (!typeFullName.Contains('`'))
            return typeFullName;

        // https://docs.microsoft.com/en-us/dotnet/api/system.reflection.typeinfo.fullname?view=netcore-3.1
        // https://docs.microsoft.com/en-us/dotnet/framework/reflection-and-codedom/specifying-fully-qualified-type-names
        // The displayed generic arguments for a constructed type include the fully qualified assembly name for each type argument. 
        // Because an open generic type can be used as a type argument, that qualified name can also include type arguments, recursively.

        // Example: System.Collections.Generic.Dictionary`2[[System.String, System.Private.CoreLib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=7cec85d7bea7798e],[ELREVIA.ApiHelpers.LibraryWithoutHeader.Helpers.PluginHelper+PluginInfo, ELREVIA.ApiHelpers.LibraryWithoutHeader, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null]]
        return s_genericTypeRegex.Replace(typeFullName, "");
    }

    public static string GetClassicMemberString(MemberInfo member)
    {
        IEnumerable<ParameterInfo>? parameters;

        // Constructors and methods contribute their parameters, and properties contribute their
        // index parameters. Fields, events and other members get none, so only member.ToString()
        // is returned.
        if (member is ConstructorInfo constructor)
            parameters = constructor.GetParameters();
        else if (member is MethodInfo method)
            parameters = method.GetParameters();
        else if (member is PropertyInfo property)
            parameters = property.GetIndexParameters();
        else parameters = null;

        var sb = new System.Text.StringBuilder(member.ToString());

        DumpParameters(parameters, sb);
        return sb.ToString();
    }

    public static void DumpParameters(IEnumerable<ParameterInfo>? parameterInfos, System.Text.StringBuilder sb)
    {
        DumpParameters(parameterInfos, sb,
            p => p.Name,
            p => p.GetCustomAttributes(typeof(System.Runtime.InteropServices.OptionalAttribute), false)?.Any() ?? false,
            p =>
            {
                // Optional and default information comes from OptionalAttribute and
                // DefaultParameterValueAttribute here. A default whose value is null counts as
                // present and prints with an empty value.
                var attr = p.GetCustomAttributes(typeof(System.Runtime.InteropServices.DefaultParameterValueAttribute), false)?.OfType<System.Runtime.InteropServices.DefaultParameterValueAttribute>().FirstOrDefault();
                return (attr != null, attr?.Value?.ToString());
            }
);
    }

    public static void DumpParameters(MethodDefinition methDef, System.Text.StringBuilder sb, MetadataReader metaReader)
    {
        // Parameter rows with sequence number 0 describe the return value rather than an argument,
        // so they are dropped. The Optional and HasDefault flags stand in for the attributes the
        // reflection overload reads.
        DumpParameters(
            methDef.GetParameters().Select(p => metaReader.GetParameter(p)).Where(p => p.SequenceNumber != 0),
            sb,
            p => metaReader.GetString(p.Name),
            p => p.Attributes.HasFlag(ParameterAttributes.Optional),
            p => (p.Attributes.HasFlag(ParameterAttributes.HasDefault), GetDefaultValue(p, metaReader))
        );
    }


    static void DumpParameters<TParameter>(
        IEnumerable<TParameter>? parameters,
        System.Text.StringBuilder sb,
        Func<TParameter, string> getParameterNameFunc,
        Func<TParameter, bool> isOptionalFunc,
        Func<TParameter, (bool hasDefault, string? defaultValue)> hasDefaultFunc)
    {
        // A null list appends nothing. An optional parameter x defaulting to 5 appends ", x
        // [Optional] [DefaultParameterValue=5]"; the leading comma separates it from the member
        // text already in sb.
        if (parameters == null)
            return;

        // Dump the parameter list
        foreach (TParameter param in parameters)
        {
            string name = getParameterNameFunc(param);
            sb.Append($", {name}");

            if (isOptionalFunc(param))
                sb.Append(" [Optional]");

            var (hasDefault, defaultValue) = hasDefaultFunc(param);
            if (hasDefault)
                sb.Append($" [DefaultParameterValue={defaultValue}]");
        }
    }

    private static string? GetDefaultValue(Parameter param, MetadataReader metaReader)
    {
        // A nil constant handle means no stored default and yields null. Otherwise the blob is
        // decoded by its type code, and numbers are formatted with ToString in the current
        // culture. A null-reference default becomes the text "null", and any type code not listed
        // throws.
        var cH = param.GetDefaultValue();
        if (!cH.IsNil)
        {
            var C = metaReader.GetConstant(cH);
            var r = metaReader.GetBlobReader(C.Value);
            switch (C.TypeCode)
            {
                case ConstantTypeCode.Int32:
                    return r.ReadInt32().ToString();
                case ConstantTypeCode.Int64:
                    return r.ReadInt64().ToString();
                case ConstantTypeCode.Int16:
                    return r.ReadInt16().ToString();
                case ConstantTypeCode.UInt32:
                    return r.ReadUInt32().ToString();
                case ConstantTypeCode.UInt64:
                    return r.ReadUInt64().ToString();
                case ConstantTypeCode.UInt16:
                    return r.ReadUInt16().ToString();
                case ConstantTypeCode.SByte:
                    return r.ReadSByte().ToString();
                case ConstantTypeCode.Byte:
                    return r.ReadByte().ToString();
                case ConstantTypeCode.Boolean:
                    return r.ReadBoolean().ToString();
                case ConstantTypeCode.Single:
                    return r.ReadSingle().ToString();
                case ConstantTypeCode.NullReference:
                    return "null";
                case ConstantTypeCode.String:
                    return r.ReadConstant(C.TypeCode)?.ToString();
                case ConstantTypeCode.Double:
                    return r.ReadDouble().ToString();
                case ConstantTypeCode.Char:
                    return r.ReadChar().ToString();
                default:
                    throw new InvalidOperationException($"<Unhandled type code: {C.TypeCode}>");
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the text between the fixed 11-character prefix and the first ']'. In "[.assembly
    /// Foo] X.Y" the ']' sits at index 14, which gives "Foo". A name without a leading '[' gives an
    /// empty string, and a '[' with no ']' throws.
    /// </summary>
    public static string GetAssemblyFrom(string fullName)
    {
        if (fullName?.StartsWith("[") ?? false)
        {
            int endBracketIndex = fullName.IndexOf(']');

            if (endBracketIndex > 0)
                return fullName.Substring(11, endBracketIndex - 11);

            throw new InvalidOperationException("No end bracket for assembly or module found.");
        }

        return string.Empty;
    }
}
