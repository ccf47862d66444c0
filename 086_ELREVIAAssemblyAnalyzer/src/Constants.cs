/*
 * Holds full type names of attributes as strings, so code can compare attribute names as text. The
 * first group is computed from framework attribute types when the class is initialized. The second
 * group is literal names in the _3S.ElreVia.Core namespaces.
 */
namespace ELREVIA.AssemblyAnalyzer
{
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	internal static class Constants
	{
		/// <summary>
		/// Type.FullName gives the namespace and type name without the assembly, for example
		/// System.Reflection.AssemblyCompanyAttribute. Because the value is computed at runtime,
		/// these fields are static readonly rather than const.
		/// </summary>
		public static readonly string TYPENAME_COMPANY = typeof(AssemblyCompanyAttribute).FullName;
		public static readonly string TYPENAME_DESC = typeof(AssemblyDescriptionAttribute).FullName;
		public static readonly string TYPENAME_COPYRIGHT = typeof(AssemblyCopyrightAttribute).FullName;
		public static readonly string TYPENAME_PRODUCT = typeof(AssemblyProductAttribute).FullName;
		public static readonly string TYPENAME_TITLE = typeof(AssemblyTitleAttribute).FullName;
		public static readonly string TYPENAME_TRADEMARK = typeof(AssemblyTrademarkAttribute).FullName;
		public static readonly string TYPENAME_TYPE_FORWARDED_TO = typeof(TypeForwardedToAttribute).FullName;
		public static readonly string TYPENAME_OPTIONAL = typeof(OptionalAttribute).FullName;
		public static readonly string TYPENAME_DEFAULT_PARAM_VALUE = typeof(DefaultParameterValueAttribute).FullName;

		/// <summary>
		/// These are const, so their text is copied into each calling assembly at compile time, and
		/// changing a value means rebuilding those callers. Each string must match the attribute's
		/// namespace-qualified name exactly, including the _3S prefix and the spelling.
		/// </summary>
		public const string TYPENAME_PLUGINGUID = "_3S.ElreVia.Core.Components.PlugInGuidAttribute";
		public const string TYPENAME_PLUGINKEY = "_3S.ElreVia.Core.Components.PlugInKeyAttribute";
		public const string TYPENAME_LICENSEPROTECTION = "_3S.ElreVia.Core.Licensing.LicenseProtectionAttribute";
		public const string TYPENAME_ALT_LICENSEPROTECTION = "_3S.ElreVia.Core.Licensing.AlternativeLicenseProtectionAttribute";
		public const string TYPENAME_PLUGINLAYER = "_3S.ElreVia.Core.Components.PlugInLayerAttribute";
		public const string TYPENAME_LICENSEAGREEMENT_RESOURCENAME = "_3S.ElreVia.Core.Components.LicenseAgreementResourceNameAttribute";
		public const string TYPENAME_ALT_LICENSE_INFO_TEXT = "_3S.ElreVia.Core.Components.AlternativeLicenseInformationTextAttribute";
		public const string TYPENAME_TYPEGUID = "_3S.ElreVia.Core.Components.TypeGuidAttribute";
		public const string TYPENAME_SYSTEMINTERFACE = "_3S.ElreVia.Core.Components.SystemInterfaceAttribute";
		public const string TYPENAME_APTYPEFORWARDFROM = "_3S.ElreVia.Core.Components.APTypeForwardedFromAttribute";
		public const string TYPENAME_RELEASED_CLASS = "_3S.ElreVia.Core.Components.ReleasedClassAttribute";
		public const string TYPENAME_RELEASED_INTERFACE = "_3S.ElreVia.Core.Components.ReleasedInterfaceAttribute";
		public const string TYPENAME_RELEASED_DELEGATE = "_3S.ElreVia.Core.Components.ReleasedDelegateAttribute";
		public const string TYPENAME_RELEASED_ENUM_MEMBER = "_3S.ElreVia.Core.Components.ReleasedEnumMemberAttribute";
		public const string TYPENAME_ADDITONAL_FILE_REFS = "_3S.ElreVia.Core.Components.AdditionalFileReferencesAttribute";
	}
}
