/*
 * Holds full attribute type names as strings, so they can be compared to names read from metadata
 * by plain string equality. The framework attribute names come from the types themselves through
 * typeof, so they follow the runtime's own spelling. The remaining names are literal strings
 * because those attribute types are not referenced by this code. All members are fixed once the
 * type is initialized.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ELREVIA.APPlugInAnalyzer.Internal;

internal static class AttributeNames
{
    /// <summary>
    /// For these non-nested types, typeof(...).FullName gives Namespace.Name, such as
    /// System.Reflection.AssemblyTitleAttribute. These are static readonly rather than const
    /// because FullName is only known at run time.
    /// </summary>
    public static readonly string Company = typeof(AssemblyCompanyAttribute).FullName;
    public static readonly string Description = typeof(AssemblyDescriptionAttribute).FullName;
    public static readonly string Copyright = typeof(AssemblyCopyrightAttribute).FullName;
    public static readonly string Product = typeof(AssemblyProductAttribute).FullName;
    public static readonly string Title = typeof(AssemblyTitleAttribute).FullName;
    public static readonly string Trademark = typeof(AssemblyTrademarkAttribute).FullName;
    public static readonly string TypeForwardedTo = typeof(TypeForwardedToAttribute).FullName;
    public static readonly string Optional = typeof(OptionalAttribute).FullName;
    public static readonly string DefaultParameterValue = typeof(DefaultParameterValueAttribute).FullName;

    /// <summary>
    /// Literal names cannot be checked against a type here, so they must match the attribute type's
    /// namespace and name exactly, character for character.
    /// </summary>
    public const string PlugInGuid = "PELTELOR.ElreVia.Core.Components.PlugInGuidAttribute";
    public const string PlugInKey = "PELTELOR.ElreVia.Core.Components.PlugInKeyAttribute";
    public const string LicenseProtection = "PELTELOR.ElreVia.Core.Licensing.LicenseProtectionAttribute";

    public const string AlternativeLicenseProtection =
        "PELTELOR.ElreVia.Core.Licensing.AlternativeLicenseProtectionAttribute";

    public const string PlugInLayer = "PELTELOR.ElreVia.Core.Components.PlugInLayerAttribute";
    public const string LicenseAgreementResourceName = "PELTELOR.ElreVia.Core.Components.LicenseAgreementResourceNameAttribute";

    public const string AlternativeLicenseInformationText =
        "PELTELOR.ElreVia.Core.Components.AlternativeLicenseInformationTextAttribute";

    public const string TypeGuid = "PELTELOR.ElreVia.Core.Components.TypeGuidAttribute";
    public const string SystemInterface = "PELTELOR.ElreVia.Core.Components.SystemInterfaceAttribute";
    public const string APTypeForwardedFrom = "PELTELOR.ElreVia.Core.Components.APTypeForwardedFromAttribute";

    public const string ReleasedClass = "PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute";
    public const string ReleasedInterface = "PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute";
    public const string ReleasedDelegate = "PELTELOR.ElreVia.Core.Components.ReleasedDelegateAttribute";
    public const string ReleasedEnumMember = "PELTELOR.ElreVia.Core.Components.ReleasedEnumMemberAttribute";

    public const string AdditionalFileReferences = "PELTELOR.ElreVia.Core.Components.AdditionalFileReferencesAttribute";
}
